/*
 * Reads a company's address and registration details for the database named by dbName, plus its
 * MEEP subdomain and admin email when the MEEP setup table exists. GetCompany runs two commands on
 * the caller's connection, which must already be open, since nothing here opens or closes it. The
 * first command checks whether the setup table exists and decides how the second query is built.
 * The second is the detail query, whose first row fills a new CompanyInfo.
 */
using System.Data.SqlClient;

namespace Zalvario.Meep.Connector
{
    public class CompanyInfo
    {
        public short CompanyID { get; set; }
        public string CompanyName { get; set; }
        public string ContactName { get; set; }

        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string AddressLine3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string ZipCode { get; set; }
        public string Phone1 { get; set; }
        public string Fax { get; set; }
        public string DunsNumber { get; set; }
        public string TaxId { get; set; }

        /// <summary>
        /// PhoneNumber and Extension are recomputed from Phone1 through Utils on each read.
        /// </summary>
        public string PhoneNumber => Utils.PhonePart(Phone1);
        public string Extension   => Utils.ExtensionPart(Phone1);

        public string SubdomainName { get; set; }
        public string AdminEmail { get; set; }
        public string SiteName { get; set; }

        public int SiteAccountNumber { get; set; }

        public static CompanyInfo GetCompany(SqlConnection sqlConnection, string dbName)
        {
            using (var cmd = sqlConnection.CreateCommand())
            {
                // test to see if ssetup table exists.
                var sql = @"SELECT COUNT(*) FROM INFORMATION_SCHEMA.TABLES WHERE TABLE_NAME = 'MEEP_CompanyStatus_SETP'";
                // INFORMATION_SCHEMA.TABLES lists the connection's current database and matches
                // the name in any schema; the count decides whether the LEFT JOIN and its columns
                // are emitted, so the query never references a table that does not exist.
                cmd.CommandText = sql;
                var meepSetupPresent = ((int) cmd.ExecuteScalar()) > 0;

                // Without the setup table both MEEP columns are the literal '', and ISNULL covers
                // companies with no status row, so the string casts below never meet DBNull for
                // them; SY03500 is cross-joined with the company row selected by INTERID.
                sql = 
                      "SELECT CompanyId = co.CMPANYID, CompanyName = co.CMPNYNAM, ContactName=ADRCNTCT, AddressLine1 = co.ADDRESS1, AddressLine2 = co.ADDRESS2, AddressLine3 = co.ADDRESS3" + System.Environment.NewLine +
                      "\t, City = co.CITY, [State] = co.[STATE], ZipCode = co.ZIPCODE, Phone1 = co.PHONE1, Fax = co.FAXNUMBR, DunsNumber = co.DUNS_Number, TaxId = co.TAXREGTN " + System.Environment.NewLine +
                      "\t, SubdomainName = " + (meepSetupPresent ? "ISNULL(mcs.MEEP_SubdomainName, '')" : "''") + ", AdminEmail = " + (meepSetupPresent ? "ISNULL(mcs.MEEP_AdminEmail, '')" : "''") + " " + System.Environment.NewLine +
                      "\t, SiteName = reg.SITENAME, SiteAccountNumber = reg.SiteAccountNumber " + System.Environment.NewLine +
                      "FROM dbo.SY03500 reg, dbo.SY01500 co " + System.Environment.NewLine +
                      (meepSetupPresent ? "LEFT JOIN dbo.MEEP_CompanyStatus_SETP mcs ON mcs.CMPANYID = co.CMPANYID " + System.Environment.NewLine : string.Empty) +
                      "WHERE INTERID = @DbName";
                cmd.CommandText = sql;
                // The command object is reused: the new text replaces the existence query, and the
                // parameter is added only now because that first query takes none.
                cmd.Parameters.AddWithValue("@DbName", dbName);
                using (var dr = cmd.ExecuteReader())
                {
                    // Only the first matching row is used; null is returned when no company has
                    // that INTERID.
                    if (dr.Read())
                    {
                        var info = new CompanyInfo {CompanyID = (short) dr["CompanyId"]};
                        // copy values from rdr into info.
                        info.CompanyName = ((string) dr["CompanyName"]).Trim();
                        info.ContactName = ((string)dr["ContactName"]).Trim();
                        info.AddressLine1 = ((string) dr["AddressLine1"]).Trim();
                        info.AddressLine2 = ((string) dr["AddressLine2"]).Trim();
                        info.AddressLine3 = ((string) dr["AddressLine3"]).Trim();
                        info.City = ((string) dr["City"]).Trim();
                        info.State = ((string) dr["State"]).Trim();
                        info.ZipCode = ((string) dr["ZipCode"]).Trim();
                        info.Phone1 = ((string) dr["Phone1"]).Trim();
                        info.Fax = ((string) dr["Fax"]).Trim();
                        info.DunsNumber = ((string) dr["DunsNumber"]).Trim();
                        info.TaxId = ((string) dr["TaxId"]).Trim();
                        info.SubdomainName = ((string)dr["SubdomainName"]).Trim();
                        info.AdminEmail = ((string)dr["AdminEmail"]).Trim();
                        info.SiteName = ((string)dr["SiteName"]).Trim();
                        // SiteAccountNumber is cast straight to int, so the column must be a
                        // non-null int.
                        info.SiteAccountNumber = (int)dr["SiteAccountNumber"];

                        dr.Close();
                        return info;
                    }
                    dr.Close();
                    return null;
                }
            }
        }
    }
}
