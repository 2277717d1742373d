/*
 * Fetches the first stub file cache row whose attachment id and stub file name both match, or null
 * if none does, over a connection that lives only for this call.
 */
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using Me.Micr.Company;

namespace Micr.BatchProcessing
{
    /// <summary>
    /// The suppression only silences the CA1506 rule during code analysis and has no runtime
    /// effect.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "This class does everything.")]
    public class BatchProcessor
    {
        internal static MeStubFileCache GetMeStubFileCache(string connectionString, string attachmentId, string checkStbFileName)
        {
            using (SqlConnection conn = new SqlConnection(connectionString))
            {
                using (CompanyModel db = new CompanyModel(conn))
                {
                    try
                    {
                        // The connection is opened inside try, so finally closes it even if the
                        // query throws. FirstOrDefault runs the query before finally, so the row's
                        // columns are read while the connection is still open.
                        conn.Open();
                        return db.MeStubFileCache
                            .Where(sfc => sfc.AttachmentId == attachmentId && sfc.MeCheckStbFile == checkStbFileName)
                            .FirstOrDefault();
                    }
                    finally
                    {
                        if (conn.State == ConnectionState.Open) conn.Close();
                    }
                }
            }
        }
    }
}
