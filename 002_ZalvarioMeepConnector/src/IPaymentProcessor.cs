using System.ComponentModel.Composition;

namespace Zalvario.Meep.Connector
{
    /// <summary> Interface defining payment processing operations </summary>
    [InheritedExport]
    public interface IPaymentProcessor
    {
        /// <summary>
        /// Sends the batch if in pending state
        /// </summary>
        bool SendFile(string connectionString, string dbName, int fileId, out string result, out string filePath);

        /// <summary>
        /// Manually processes a single response file from a data center supplied batch
        /// </summary>
        bool ProcessResponse(string connectionString, string dbName, int fileId, out string errorMessage);

        /// <summary>Gets a value indicating whether the specified action can be done in the specified file status</summary>
        bool CanDoActionInStatus(BatchAction action, FileStatus fileStatus, out bool withPrompt);
    }
}
