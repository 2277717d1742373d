/*
 * Exposes static virtual-card entry points that forward to Connector.VcardHandler. If the
 * connector is not initialized, the single-company methods return its status message. Otherwise
 * they point the connection string's initial catalog at the given database, load that company's
 * configuration, and pass both to the handler. UpdateAllPendingStatusChanges instead walks every
 * company returned by CompanyConfiguration.GetCompanies.
 */
using System.Data.SqlClient;
using System.Linq;

namespace Zalvario.Meep.Connector
{
    /// <summary>
    /// Defines the virtual card operations of the payment add-in
    /// </summary>
    public class Vcard
    {
        ///<summary>Cancels the card.</summary>
        public static string CancelCard(string connectionString, string dbName, int pmtRcdId)
        {
            // No initialization check here: a null handler makes the method return null instead of
            // throwing.
            return Connector.VcardHandler?.CancelCard(connectionString, dbName, pmtRcdId);
        }

        public static void UpdateAllPendingStatusChanges(string connectionString)
        {
            // When not initialized this returns without any message or exception.
            if (!Connector.IsInitialized) return;

            foreach (var company in CompanyConfiguration.GetCompanies(connectionString).ToList())
            {
                string message;
                Connector.VcardHandler.ProcessPendingStatusChanges(connectionString, company, out message);
                // Any non-empty message aborts the loop with an exception, so companies after the
                // failing one are not processed in that call.
                if (!string.IsNullOrEmpty(message))
                    throw new System.Exception(message);
            }
        }

        /// <summary>
        /// Check vCard for any processing file status updates
        /// </summary>
        public static bool ProcessPendingStatusChanges(string connectionString, string dbName, out string message)
        {
            if (!Connector.IsInitialized)
            {
                message = Connector.StatusMessage;
                return false;
            }

            // Rewriting the initial catalog makes the handler's connection open the company
            // database rather than the one in the incoming string.
            var builder = new SqlConnectionStringBuilder(connectionString) { InitialCatalog = dbName };
            connectionString = builder.ToString();
            var company = new CompanyConfiguration { DatabaseName = dbName };
            company.GetCompanyDetails(connectionString, dbName);
            return Connector.VcardHandler.ProcessPendingStatusChanges(connectionString, company, out message);
        }
        ///<summary>Obtains vCard operation status from vCard Inbound file</summary>
        public static void ImportStatusChanges(string connectionString, string dbName, int fileId, int bankId, out string message)
        {
            if (!Connector.IsInitialized)
            {
                message = Connector.StatusMessage;
                return;
            }

            var builder = new SqlConnectionStringBuilder(connectionString) { InitialCatalog = dbName };
            connectionString = builder.ToString();
            var company = new CompanyConfiguration { DatabaseName = dbName };
            company.GetCompanyDetails(connectionString, dbName);
            Connector.VcardHandler.ImportStatusChanges(connectionString, company, fileId, bankId, out message);
        }
    }
}
