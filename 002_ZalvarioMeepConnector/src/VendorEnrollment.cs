/*
 * Imports pending vendor enrollments through Connector.VendorManagement. One method walks every
 * company and throws at the first non-empty message; the other handles a single database whose
 * company configuration is loaded first.
 */
using System;
using System.Data.SqlClient;
using System.Linq;

namespace Zalvario.Meep.Connector
{
    public class VendorEnrollment
    {
        public static void GetAllUpdates(string connectionString, bool changesOnly)
        {
            foreach (var company in CompanyConfiguration.GetCompanies(connectionString).ToList())
            {
                string message;
                Connector.VendorManagement.ImportPendingEnrollments(connectionString, company, changesOnly, out message);
                if (!string.IsNullOrEmpty(message))
                    throw new Exception(message);
            }
        }
        ///<summary>Imports pending vendor enrollments for specified database </summary>
        public static bool ImportPendingEnrollments(string connectionString, string dbName, bool changesOnly, out string message)
        {
            // The connection string is passed unchanged; only the company configuration carries
            // dbName to GetCompanyDetails and the import.
            var company = new CompanyConfiguration { DatabaseName = dbName };
            company.GetCompanyDetails(connectionString, dbName);
            return Connector.VendorManagement.ImportPendingEnrollments(connectionString, company, changesOnly, out message);
        }
    }
}
