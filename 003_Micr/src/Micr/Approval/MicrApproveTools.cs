/*
 * Finds the stored approval email body for a sender and recipient pair and writes it as an .html
 * file in the temp folder. It returns the path and the file's UTF-8 byte count through out
 * parameters. If no row matches or the body is empty, it returns early with an empty path and zero
 * length, and writes nothing. Dispose is empty and the method is static, so callers need no
 * instance.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using Zalvario.Common;
using Me.Micr.System;
using System.IO;
using Zalvario.Meep.Connector;

namespace Micr.Approval
{
    internal class MicrApproveTools : IDisposable
    {
        public static void EmailBodyToFile(string connectionString, string fromUserId, string toUserId,
            out string destinationFileName, out int fileLength)
        {
            // These are set before any early return because out parameters must be assigned on
            // every path.
            destinationFileName = string.Empty;
            fileLength = 0;
            using (SqlConnection conn = ConnectionFactory.GetConnection(connectionString))
            {
                if (conn.State != System.Data.ConnectionState.Open) conn.Open();
                using (SystemModel db = new SystemModel(conn))
                {
                    // FirstOrDefault has no ordering, so if several rows match, which one is used
                    // depends on the query result.
                    MePowerApprovalEmail approvalEmail = db.MePowerApprovalEmail
                        .Where(email => email.UserId == fromUserId && email.EmailRecipient == toUserId)
                        .FirstOrDefault();

                    if (approvalEmail == null) return;

                    String emailBody = approvalEmail.EmailBody;
                    if (String.IsNullOrEmpty(emailBody)) return;
                    // The bytes File.WriteAllText writes: it encodes as UTF-8 with no byte order mark.
                    fileLength = System.Text.Encoding.UTF8.GetByteCount(emailBody);
                    // Names are unique per sender and recipient to the minute. WriteAllText
                    // overwrites any file with the same name.
                    string curDate = DateTime.Now.ToString("yyyyMMdd_HHmm");
                    // The ids are joined with no separator, so "AB" + "C" and "A" + "BC" give the
                    // same file name prefix.
                    destinationFileName = fromUserId + toUserId;
                    destinationFileName = Path.Combine(Path.GetTempPath(), destinationFileName + "_Approval_" + curDate + ".html");
                    File.WriteAllText(destinationFileName, emailBody);
                }
            }
        }

        #region Implementation of IDisposable

        public void Dispose()
        {
        }

        #endregion
    }

}
