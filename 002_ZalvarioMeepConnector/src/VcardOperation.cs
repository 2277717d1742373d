/*
 * Drives processing of virtual-card operation files. ProcessAllPendingFiles runs the handler's
 * pending-file step for every company and throws on the first reported message.
 * ProcessPendingFiles does the same for one company. Only if that step returns true does it feed
 * each file from the company's retry folder through the handler, one at a time.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Linq;

namespace Zalvario.Meep.Connector
{
    public class VcardOperation
    {
        /// <summary>
        /// Receive Vcard managment operation file
        /// </summary>
        public static void ProcessAllPendingFiles(string connectionString)
        {
            foreach (var company in CompanyConfiguration.GetCompanies(connectionString).ToList())
            {
                string message;
                Connector.VcardHandler.ProcessPendingOperationFiles(connectionString, company, out message);
                if (!string.IsNullOrEmpty(message))
                    throw new System.Exception(message);
            }
        }
        /// <summary>
        /// Receive Vcard managment operation file
        /// </summary>
        public static bool ProcessPendingFiles(string connectionString, string dbName, out string message)
        {
            var builder = new SqlConnectionStringBuilder(connectionString) { InitialCatalog = dbName };
            connectionString = builder.ToString();
            var company = new CompanyConfiguration { DatabaseName = dbName };
            company.GetCompanyDetails(connectionString, dbName);
            if (!Connector.VcardHandler.ProcessPendingOperationFiles(connectionString, company, out message))
                return false;
            // The message from the pending-file step is replaced by the retry step's message.
            return ProcessRetryFiles(connectionString, company, out message);
        }
        /// <summary>
        /// Receive file still in the retry folder (i.e. errored files from the first attempt
        /// </summary>
        public static bool ProcessRetryFiles(string connectionString, CompanyConfiguration company, out string message)
        {
            try
            {
                // message starts as null and the loop does not assign it, so the method returns
                // true unless an exception escapes. The first exception stops the loop and its
                // message is returned with false.
                message = null;
                foreach (var filePath in company.GetRetryFiles(company.InPathVcardOperations))
                {
                    // Each stream is disposed before the next file is opened, and only the file
                    // name, not the full path, goes to the handler.
                    using (var fStream = new FileStream(filePath, FileMode.Open))
                        Connector.VcardHandler.ProcessOperationFile(connectionString, company, fStream, Path.GetFileName(filePath));
                }
                return string.IsNullOrWhiteSpace(message);
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }
    }
}
