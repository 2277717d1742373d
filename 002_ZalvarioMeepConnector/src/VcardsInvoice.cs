/*
 * Processes virtual-card invoice files through Connector.VcardHandler. One method walks every
 * company and throws at the first non-empty message. The other handles a single database,
 * processing retry invoice files only after the pending ones succeed.
 */
using System.Linq;
using System.Data.SqlClient;

namespace Zalvario.Meep.Connector
{
    public class VcardsInvoice
    {
        public static void ProcessAllPendingFiles(string connectionString)
        {
            foreach (var company in CompanyConfiguration.GetCompanies(connectionString).ToList())
            {
                string message;
                Connector.VcardHandler.ProcessPendingInvoiceFiles(connectionString, company, out message);
                if (!string.IsNullOrEmpty(message))
                    throw new System.Exception(message);
            }
        }
        public static bool ProcessPendingFiles(string connectionString, string dbName, out string message)
        {
            var builder = new SqlConnectionStringBuilder(connectionString) { InitialCatalog = dbName };
            connectionString = builder.ToString();
            var company = new CompanyConfiguration { DatabaseName = dbName };
            company.GetCompanyDetails(connectionString, dbName);
            // A false result returns at once; otherwise the retry step's message replaces this
            // one.
            if (!Connector.VcardHandler.ProcessPendingInvoiceFiles(connectionString, company, out message))
                return false;
            return Connector.VcardHandler.ProcessRetryInvoiceFiles(connectionString, company, out message);
        }
    }
}
