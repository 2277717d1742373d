using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Financial
{
    /// <summary>
    /// A bank from GP's bank master, SY04100.
    /// </summary>
    public class Bank
    {
        public string BankName { get; private set; }

        /// <summary>
        /// The bank's routing (transit) number, SY04100.TRNSTNBR.
        /// </summary>
        public string TransitNumber { get; private set; }

        /// <summary>
        /// Null when no bank has the ID. The connection must be open.
        /// </summary>
        internal static Bank Get(SqlConnection connection, string bankId)
        {
            using (var command = new SqlCommand("SELECT RTRIM(BANKNAME) AS BANKNAME, RTRIM(TRNSTNBR) AS TRNSTNBR FROM SY04100 WHERE BANKID = @BANKID", connection))
            {
                command.Parameters.Add("@BANKID", SqlDbType.VarChar, 15).Value = bankId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    return new Bank
                    {
                        BankName = (string)reader["BANKNAME"],
                        TransitNumber = (string)reader["TRNSTNBR"]
                    };
                }
            }
        }
    }
}
