/*
 * Loads per-company integration settings from SQL Server and builds the folder layout the
 * connector reads and writes. GetCompanies first reads the id and database name of each company
 * whose status row equals 5. For each one it calls GetCompanyDetails, which fills the currency and
 * configuration fields from that company's own database, and it yields only companies that have a
 * configuration row. GetCompanyDetails calls GetCurrencyInfo first on the same connection, and
 * both methods close the connection after reading, so the next step can reopen it.
 * UserHasDirectoryWriteRights and GetRetryFiles are file-system helpers that take a path such as
 * one of the folder properties.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Security.Principal;
using Microsoft.Win32;
using System.Security.AccessControl;
using System;

namespace Zalvario.Meep.Connector
{
    public class CompanyConfiguration
    {
        /// <summary>
        /// Static, so every instance shares it: each successful GetCompanyDetails overwrites it
        /// with the SQL login name from SYSTEM_USER, and the last company read wins.
        /// </summary>
        public static string GpUser { get; set; }
        
        public int    ConfigId { get; set; }
        public string CompanyName { get; set; }
        public short  CompanyId { get; set; }
        public string FunctionalCurrencyCode { get; set; }
        public string DatabaseName { get; set; }

        public string AdminEmail { get; set; }
        public string SubdomainName { get; set; }
        public string AccessKey { get; set; }
        public string BaseFolder { get; set; }
        public string BaseUrl { get; set; }
        public string CheckbookForCheck { get; set; }
        public string CheckbookForEft { get; set; }
        public string CheckbookForVcard { get; set; }

        /// <summary>
        /// Each folder path is recomputed from BaseFolder on every read, e.g. BaseFolder C:\Meep
        /// gives C:\Meep\OutVendors; a null BaseFolder, as before GetCompanyDetails has filled it,
        /// makes Path.Combine throw ArgumentNullException.
        /// </summary>
        public string OutPathVendorMaster      => Path.Combine(BaseFolder, "OutVendors");
        public string OutPathPaymentFile       => Path.Combine(BaseFolder, "OutPayments");
        public string InPathVendorEnrollm      => Path.Combine(BaseFolder, "InVendors");
        public string InPathProcessedFiles     => Path.Combine(BaseFolder, "InPayments");   
        public string InPathAchIn              => Path.Combine(BaseFolder, "AchFiles");   
        public string InPathPositivePay        => Path.Combine(BaseFolder, "PositivePay");   
        public string InPathVcardOperations    => Path.Combine(BaseFolder, "VcardOperations");   
        public string InPathVcardInvoices      => Path.Combine(BaseFolder, "VcardInvoices");   
        public string InPathVcardStatusChanges => Path.Combine(BaseFolder, "VcardStatusChanges");
        public string OutPathCardswipes        => Path.Combine(BaseFolder, "CardSwipes");

        /// <summary>
        /// Iterator method: nothing runs until enumeration starts, and each new enumeration repeats
        /// the list query and every detail query.
        /// </summary>
        public static IEnumerable<CompanyConfiguration> GetCompanies(string connectionString)
        {
            var companies = new List<CompanyConfiguration>();

            var sql = $"SELECT CompanyId=stp.CMPANYID, CompanyStatus=stp.MEEP_CompanyStatus    , CompanyName=cmp.CMPNYNAM, DatabaseName=cmp.INTERID" +
                        Environment.NewLine + "FROM dbo.MEEP_CompanyStatus_SETP stp " +
                        Environment.NewLine + "join dbo.SY01500 cmp on cmp.CMPANYID = stp.CMPANYID " +
                        Environment.NewLine + "WHERE stp.MEEP_CompanyStatus = 5";
            // All rows are buffered into the list and this connection is disposed before details
            // are fetched, so only one connection is open at a time.
            using (var cn = ConnectionFactory.GetConnection(connectionString))
            {
                using (var cmd = cn.CreateCommand())
                {
                    cn.Open();
                    cmd.CommandText = sql; 
                    using (var dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            // The casts assume a smallint id and non-null strings; a NULL column
                            // arrives as DBNull and the cast throws InvalidCastException.
                            var record = new CompanyConfiguration
                            {
                                CompanyId    = (short) dr["CompanyId"],
                                CompanyName  = ((string) dr["CompanyName"]).Trim(),
                                DatabaseName = ((string) dr["DatabaseName"]).Trim()
                            };
                            companies.Add(record);
                        }
                        dr.Close();
                    }
                }
            }

            // A company is yielded only when its database has a configuration row, and the others
            // are skipped silently; an exception from one company's lookup ends the whole
            // enumeration.
            foreach (var item in companies)
                {
                    if(item.GetCompanyDetails(connectionString, item.DatabaseName) == true)
                        {
                            yield return item;
                        }
                }
        }

        /// <summary>
        /// Opens a fresh connection just for this lookup and disposes it afterwards; the return
        /// value tells whether a configuration row was found.
        /// </summary>
        public bool GetCompanyDetails(string connectionString, string databaseName)
        {
            using (var cn = ConnectionFactory.GetConnection(connectionString))
            {
               return GetCompanyDetails(cn, databaseName);
            }
        }

        /// <summary>
        /// Fills this instance from the first row of MEEP_Configuration_SETP in databaseName and
        /// returns false, leaving these fields unchanged, when that table has no rows.
        /// </summary>
        public bool GetCompanyDetails(SqlConnection sqlConnection, string databaseName)
        {   // Method for operating against GP.
            // SqlConnection.Open throws on a connection that is already open, so the unconditional
            // Open below relies on this call closing the connection whenever it runs its query.
            // Its result is ignored, so FunctionalCurrencyCode keeps its prior value when no
            // currency row is found or SystemDatabase is blank.
            GetCurrencyInfo(sqlConnection, databaseName);
            
            // The table is addressed by a bracket-quoted three-part name, e.g. databaseName TWO
            // gives [TWO].dbo.MEEP_Configuration_SETP, so the query works from whatever database
            // the connection starts in.
            var sql = "SELECT AdminEmail=MEEP_ReplyToEmail, SubdomainName=MEEP_SubdomainName, AccessKey=MEEP_EncryptionKey, BaseUrl = com.MEEP_PortalApiBaseUrl " + Environment.NewLine  +
                        ", ConfigId = com.MEEP_ConfigurationId " + Environment.NewLine  +
                       ", CheckbookForCheck = com.MEEP_DefCheckbookCheck " + Environment.NewLine +
                       ", CheckbookForEft = com.MEEP_DefCheckbookEft " + Environment.NewLine +
                       ", CheckbookForVcard = com.MEEP_DefCheckbookVcard " + Environment.NewLine +
                      ", BaseFolder=MEEP_IntegrBaseFolder" + Environment.NewLine +
                      ", SqlUser=SYSTEM_USER" + Environment.NewLine +
                      "FROM " + QuoteName(databaseName) + ".dbo.MEEP_Configuration_SETP com" + Environment.NewLine
                    ;
            using (var cmd = sqlConnection.CreateCommand())
            {
                sqlConnection.Open();
                cmd.CommandText = sql;
                using (var dr = cmd.ExecuteReader())
                {
                    // Only the first row is read; a NULL in any of these columns throws
                    // InvalidCastException at its cast.
                    if (dr.Read())
                    {
                        this.ConfigId      = (int)dr["ConfigId"];
                        this.AdminEmail    = ((string)dr["AdminEmail"]).Trim();
                        this.SubdomainName = ((string)dr["SubdomainName"]).Trim();
                        this.BaseUrl       = ((string)dr["BaseUrl"]).Trim();
                        this.AccessKey     = ((string)dr["AccessKey"]).Trim();
                        this.BaseFolder    = ((string)dr["BaseFolder"]).Trim();
                        this.CheckbookForCheck = ((string)dr["CheckbookForCheck"]).Trim();
                        this.CheckbookForEft   = ((string)dr["CheckbookForEft"]).Trim();
                        this.CheckbookForVcard   = ((string)dr["CheckbookForVcard"]).Trim();
                        GpUser             = ((string)dr["SqlUser"]).Trim();

                        // Reader and connection are closed explicitly on both paths, so the caller
                        // always gets the connection back closed once a query has run.
                        dr.Close();
                        sqlConnection.Close();
                        return true;
                    }

                    dr.Close();
                    sqlConnection.Close();
                    return false;
                }
            }
        }

        /// <summary>
        /// Finds the ISO code of the company's functional currency by joining the company's MC40000
        /// row to MC40200 in Connector.SystemDatabase; returns false when SystemDatabase is blank
        /// or no row matches.
        /// </summary>
        public bool GetCurrencyInfo(SqlConnection sqlConnection, string databaseName)
        {   // Method for operating against GP.

            var sql = "SELECT IsoCode=ISOCURRC" + Environment.NewLine +
                    "FROM " + QuoteName(databaseName) + ".dbo.MC40000 fcy" + Environment.NewLine +
                    "JOIN " + QuoteName(Connector.SystemDatabase) + ".dbo.MC40200 cy on cy.CURNCYID = fcy.FUNLCURR" + Environment.NewLine;

                    // QuoteName maps a null name to [], so building the text before this check
                    // cannot throw; returning here leaves the connection in whatever state it was
                    // in.
                    if(string.IsNullOrWhiteSpace(Connector.SystemDatabase))
                    {
                        return false;
                    }
            using (var cmd = sqlConnection.CreateCommand())
            {
                // Opens only when needed, unlike GetCompanyDetails, so a caller may also pass a
                // connection it has already opened.
                if (sqlConnection.State != System.Data.ConnectionState.Open)
                {
                    sqlConnection.Open();
                }
               
                cmd.CommandText = sql;
                using (var dr = cmd.ExecuteReader())
                {
                    if (dr.Read())
                    {
                        FunctionalCurrencyCode = ((string)dr["IsoCode"]).Trim();

                        dr.Close();
                        sqlConnection.Close();
                        return true;
                    }

                    dr.Close();
                    sqlConnection.Close();
                    return false;
                }
            }
        } 

        /// <summary>
        /// Wraps a name as a SQL Server bracketed identifier, doubling each closing bracket so it
        /// cannot end the identifier early: AB]C becomes [AB]]C], and null becomes [].
        /// </summary>
        private static string QuoteName(string name)
        {
            return "[" + (name ?? string.Empty).Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Decides from the directory's ACL, counting explicit and inherited rules, whether the
        /// current Windows identity may write; a missing directory, or an
        /// UnauthorizedAccessException while reading the ACL, yields false.
        /// </summary>
        public static bool UserHasDirectoryWriteRights(string path)
        {
            var writeAllow = false;

            if (!Directory.Exists(path)) { return false; }

            try
            {
                var accessControlList = new DirectoryInfo(path).GetAccessControl();
                var accessRules = accessControlList.GetAccessRules(true, true, typeof (NTAccount));
                var principal = new WindowsPrincipal(WindowsIdentity.GetCurrent());

                foreach (var rule in accessRules)
                {
                    var fileSystemAccessRule = rule as FileSystemAccessRule;
                    if (fileSystemAccessRule == null)
                        continue;

                    // Any bit of the composite Write right counts, so a rule that grants only one
                    // of its component rights still matches.
                    if ((fileSystemAccessRule.FileSystemRights & FileSystemRights.Write) > 0)
                    {

                        var ntAccount = ((AuthorizationRule)rule).IdentityReference as NTAccount;
                        if (ntAccount == null)
                        {
                            continue;
                        }

                        // Rules whose account is not a role of the current identity are ignored.
                        if (!principal.IsInRole(ntAccount.Value)) continue;
                        // A matching Deny returns false at once, even if an earlier Allow already
                        // set writeAllow, so a deny wins regardless of rule order.
                        if (fileSystemAccessRule.AccessControlType == AccessControlType.Deny)
                        {
                            return false;
                        }
                        writeAllow = true;
                    }
                }
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
           // True only when at least one matching Allow rule was seen and no matching Deny rule.
           return writeAllow;
        }

        /// <summary>
        /// Iterator that renames each file in path that starts with _retry_ to its name without the
        /// prefix and yields the new full path; each move happens only as the caller's enumeration
        /// reaches that file.
        /// </summary>
        public IEnumerable<string> GetRetryFiles(string path)
        {
            foreach (var retryFile in Directory.GetFiles(path, "_retry_*"))
            {
                var fileName = Path.GetFileName(retryFile);
                // short-cut by tossing _retry_ in a string.
                var dest = Path.Combine(path, fileName.Substring(7));
                // If a file with the target name already exists, the retry file stays where it is
                // and is not yielded, so nothing is overwritten.
                if (!File.Exists(dest))
                {
                    File.Move(retryFile, dest);
                    yield return dest;
                }
            }
        }

    }
}
