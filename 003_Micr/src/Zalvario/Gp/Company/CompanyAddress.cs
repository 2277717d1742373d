using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Gp.Company
{
    /// <summary>
    /// One of the company's addresses, from the company location master SY00600.
    /// </summary>
    public class CompanyAddress
    {
        public string LocationName { get; private set; }

        public string Address1 { get; private set; }

        public string Address2 { get; private set; }

        public string Address3 { get; private set; }

        public string City { get; private set; }

        public string State { get; private set; }

        public string ZipCode { get; private set; }

        /// <summary>
        /// Reads the address with the location (company address) ID for the company whose
        /// database the connection is on, the company ID coming from SY00100. Null when there is
        /// none. The connection must be open.
        /// </summary>
        internal static CompanyAddress Get(SqlConnection connection, string locationId)
        {
            const string sql = @"SELECT RTRIM(LOCATNNM) AS LOCATNNM, RTRIM(ADDRESS1) AS ADDRESS1, RTRIM(ADDRESS2) AS ADDRESS2,
                    RTRIM(ADDRESS3) AS ADDRESS3, RTRIM(CITY) AS CITY, RTRIM(STATE) AS STATE, RTRIM(ZIPCODE) AS ZIPCODE
                FROM SY00600
                WHERE LOCATNID = @LOCATNID
                    AND CMPANYID = (SELECT TOP (1) CMPANYID FROM SY00100)";

            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@LOCATNID", SqlDbType.VarChar, 15).Value = locationId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    return new CompanyAddress
                    {
                        LocationName = (string)reader["LOCATNNM"],
                        Address1 = (string)reader["ADDRESS1"],
                        Address2 = (string)reader["ADDRESS2"],
                        Address3 = (string)reader["ADDRESS3"],
                        City = (string)reader["CITY"],
                        State = (string)reader["STATE"],
                        ZipCode = (string)reader["ZIPCODE"]
                    };
                }
            }
        }
    }
}
