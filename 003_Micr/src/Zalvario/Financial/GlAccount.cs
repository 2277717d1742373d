using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Financial
{
    /// <summary>
    /// A general ledger account, from the account master GL00100 and the account index master
    /// GL00105.
    /// </summary>
    public class GlAccount
    {
        public string AccountAlias { get; private set; }

        public string AccountDescription { get; private set; }

        /// <summary>
        /// The account number as GP shows it, segments joined by the separator (GL00105.ACTNUMST).
        /// </summary>
        public string AccountNumberString { get; private set; }

        public string UserDefined1 { get; private set; }

        public string UserDefined2 { get; private set; }

        /// <summary>
        /// Null when no account has the index. The connection must be open.
        /// </summary>
        internal static GlAccount Get(SqlConnection connection, int accountIndex)
        {
            const string sql = @"SELECT RTRIM(a.ACTALIAS) AS ACTALIAS, RTRIM(a.ACTDESCR) AS ACTDESCR, RTRIM(ISNULL(i.ACTNUMST, '')) AS ACTNUMST,
                    RTRIM(a.USERDEF1) AS USERDEF1, RTRIM(a.USERDEF2) AS USERDEF2
                FROM GL00100 a
                LEFT JOIN GL00105 i ON i.ACTINDX = a.ACTINDX
                WHERE a.ACTINDX = @ACTINDX";

            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@ACTINDX", SqlDbType.Int).Value = accountIndex;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    return new GlAccount
                    {
                        AccountAlias = (string)reader["ACTALIAS"],
                        AccountDescription = (string)reader["ACTDESCR"],
                        AccountNumberString = (string)reader["ACTNUMST"],
                        UserDefined1 = (string)reader["USERDEF1"],
                        UserDefined2 = (string)reader["USERDEF2"]
                    };
                }
            }
        }
    }
}
