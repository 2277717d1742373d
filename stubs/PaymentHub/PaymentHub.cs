// Stand-in for the payment hub's provider: the hub is an outside payment service that can't be
// had here, so every operation answers that it is not available.
using System;
using System.Data.SqlClient;
using System.IO;

namespace Zalvario.Meep.Connector.PaymentHub
{
    /// <summary>
    /// The provider's operations, each answering that the payment hub is not available.
    /// </summary>
    public class PaymentHub : IDeployment, IPaymentProcessor, IVendorManagement, IRemoteBankAccount, IVcardHandler
    {
        public const string NotAvailable = "The payment hub is not available";

        public bool CreateResources(string connectionString, out string message)
        {
            message = NotAvailable;
            return false;
        }

        public bool SendFile(string connectionString, string dbName, int fileId, out string result, out string filePath)
        {
            result = NotAvailable;
            filePath = null;
            return false;
        }

        public bool ProcessResponse(string connectionString, string dbName, int fileId, out string errorMessage)
        {
            errorMessage = NotAvailable;
            return false;
        }

        public bool CanDoActionInStatus(BatchAction action, FileStatus fileStatus, out bool withPrompt)
        {
            withPrompt = false;
            return false;
        }

        public bool ImportPendingEnrollments(string connectionString, CompanyConfiguration company, bool changesOnly, out string message)
        {
            message = NotAvailable;
            return false;
        }

        public bool GenerateMasterFile(string connectionString, string dbName, bool changesOnly, out string errorMessage)
        {
            errorMessage = NotAvailable;
            return false;
        }

        public void UpdateCheckbooks(SqlCommand command)
        {
            throw new InvalidOperationException(NotAvailable);
        }

        public void RebuildRemoteBankAccountsTable(CompanyConfiguration company, SqlCommand command)
        {
            throw new InvalidOperationException(NotAvailable);
        }

        public string CancelCard(string connectionString, string dbName, int pmtRcdId)
        {
            return NotAvailable;
        }

        public bool ProcessPendingStatusChanges(string connectionString, CompanyConfiguration company, out string message)
        {
            message = NotAvailable;
            return false;
        }

        public void ImportStatusChanges(string connectionString, CompanyConfiguration company, int fileId, int bankId, out string message)
        {
            message = NotAvailable;
        }

        public bool ProcessPendingOperationFiles(string connectionString, CompanyConfiguration company, out string message)
        {
            message = NotAvailable;
            return false;
        }

        public void ProcessOperationFile(string connectionString, CompanyConfiguration company, Stream stream, string fileName)
        {
            throw new InvalidOperationException(NotAvailable);
        }

        public bool ProcessPendingInvoiceFiles(string connectionString, CompanyConfiguration company, out string message)
        {
            message = NotAvailable;
            return false;
        }

        public bool ProcessRetryInvoiceFiles(string connectionString, CompanyConfiguration company, out string message)
        {
            message = NotAvailable;
            return false;
        }
    }
}
