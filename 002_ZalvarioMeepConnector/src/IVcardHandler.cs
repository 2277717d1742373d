namespace Zalvario.Meep.Connector
{
    using System.ComponentModel.Composition;
    using System.IO;

    /// <summary>
    /// Handles the information related to VCARDS files import and processing.
    /// </summary>
    [InheritedExport(typeof(IVcardHandler))]
    public interface IVcardHandler
    {
        /// <summary>
        /// Cancel a Payment Batch enqueued for generate a VCARD operation file.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="dbName">Dynamics GP dynamics name.</param>
        /// <param name="pmtRcdId">Payment to record the status change on.</param>
        /// <returns>Empty string if successful, an error message if fail.</returns>
        string CancelCard(string connectionString, string dbName, int pmtRcdId);

        /// <summary>
        /// Checks for pending VCARD status changes.
        /// </summary>
        /// <param name="connectionString">Connection to Meep database.</param>
        /// <param name="company">Company configuration information.</param>
        /// <param name="message">Result message.</param>
        /// <returns>True if the process completes with no errors.</returns>
        bool ProcessPendingStatusChanges(string connectionString, CompanyConfiguration company, out string message);

        /// <summary>
        /// Imports status changes from the provider site for a particular registered file.
        /// </summary>
        /// <param name="connectionString">Meep DB connectionString.</param>
        /// <param name="company">Company related to the feed.</param>
        /// <param name="fileId">Operation File Id.</param>
        /// <param name="bankId">Bank Source Account Id.</param>
        /// <param name="message">Processing Message.</param>
        void ImportStatusChanges(string connectionString, CompanyConfiguration company, int fileId, int bankId, out string message);

        /// <summary>
        /// Processes operation files pending to be uploaded to the provider site.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="company">Company Configuration.</param>
        /// <param name="message">Error message.</param>
        /// <returns>True process successfully completed.</returns>
        bool ProcessPendingOperationFiles(string connectionString, CompanyConfiguration company, out string message);

        /// <summary>
        /// Process an operation file.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="company">Company configuration.</param>
        /// <param name="stream">File stream.</param>
        /// <param name="fileName">File Name.</param>
        void ProcessOperationFile(string connectionString, CompanyConfiguration company, Stream stream, string fileName);

        /// <summary>
        /// Process VCARD Invoice Files pending to be generated.
        /// </summary>
        /// <param name="connectionString">Meep DB connection string.</param>
        /// <param name="company">Company Configuration.</param>
        /// <param name="message">Resulting message.</param>
        /// <returns>True if the process completes successfully.</returns>
        bool ProcessPendingInvoiceFiles(string connectionString, CompanyConfiguration company, out string message);

        /// <summary>
        /// Regenerate invoice files.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="company">Company Configuration.</param>
        /// <param name="message">Resulting message.</param>
        /// <returns>True if process successfully completes.</returns>
        bool ProcessRetryInvoiceFiles(string connectionString, CompanyConfiguration company, out string message);
    }
}
