using System.Data;
using System.Data.SqlClient;
using Zalvario.Gp.Company;

namespace Zalvario.Financial
{
    /// <summary>
    /// A checkbook from CM00100, with the bank and the company address that its checks print.
    /// </summary>
    public class Checkbook
    {
        /// <summary>
        /// Null when the checkbook names no bank or an unknown one.
        /// </summary>
        public Bank Bank { get; private set; }

        /// <summary>
        /// The checkbook's company address (CM00100.LOCATNID); null when it names none or an
        /// unknown one.
        /// </summary>
        public CompanyAddress CompanyAddress { get; private set; }

        /// <summary>
        /// Null when no checkbook has the ID. The connection must be open.
        /// </summary>
        internal static Checkbook Get(SqlConnection connection, string checkbookId)
        {
            string bankId;
            string locationId;

            using (var command = new SqlCommand("SELECT RTRIM(BANKID) AS BANKID, RTRIM(LOCATNID) AS LOCATNID FROM CM00100 WHERE CHEKBKID = @CHEKBKID", connection))
            {
                command.Parameters.Add("@CHEKBKID", SqlDbType.VarChar, 15).Value = checkbookId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    bankId = (string)reader["BANKID"];
                    locationId = (string)reader["LOCATNID"];
                }
            }

            return new Checkbook
            {
                Bank = bankId.Length == 0 ? null : Bank.Get(connection, bankId),
                CompanyAddress = locationId.Length == 0 ? null : CompanyAddress.Get(connection, locationId)
            };
        }
    }
}
