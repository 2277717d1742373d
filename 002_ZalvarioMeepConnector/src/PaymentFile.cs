using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace Zalvario.Meep.Connector
{
    /// <summary>
    /// One row of dbo.MEEP_PaymentFile joined to its checkbook setup row, with static helpers that
    /// read it, change its status, and pass send and response work to the loaded payment processor.
    /// </summary>
    public class PaymentFile
    {
        ///<summary> The status of the file in MEEP </summary>
        public FileStatus Status { get; set; }

        ///<summary> The file owner </summary>
        public string Owner { get; set; }

        ///<summary> The GP Payables Management Original batch number </summary>
        public string OriginalBatch { get; set; }

        ///<summary> The GP Payables Management Original batch source </summary>
        public string OriginalBatchSource { get; set; }

        ///<summary> The GP Payables Management Payment file batch number </summary>
        public string PaymentBatch { get; set; }

        ///<summary> The GP Payables Management Payment file batch source </summary>
        public string PaymentBatchSource { get; set; }

        ///<summary> The GP Payables Management Vcard file batch number </summary>
        public string VcardBatch { get; set; }

        ///<summary> The GP Payables Management Vcard file batch source </summary>
        public string VcardBatchSource { get; set; }

        ///<summary> The payment file name </summary>
        public string PaymentFileName { get; set; }

        /// <summary>
        /// The remote batch identifier returned by the Meep DLL
        /// </summary>
        public int RemoteBatchId { get; set; }

        ///<summary> The remote batch id string </summary>
        public string RemoteBatchIdString { get; set; }

        ///<summary> The vcard vendor payment type </summary>
        public int VcardVendorPaymentType { get; set; }
        ///<summary> The vcard vendor payment number </summary>
        public string VcardVendorPaymentNumber { get; set; }
        ///<summary> The check book ID </summary>
        public string CheckbookId { get; set; }
        ///<summary> The remote bank account ID of the check book </summary>
        public int BankAccount { get; set; }
        ///<summary> The vcard account type </summary>
        public VcardAccountType VcardAccountType { get; set; }

        ///<summary> Gets/sets vcard status message </summary>
        public string MessageText { get; set; }

        ///<summary>Gets the record corresponding to the specified file ID </summary>
        public static PaymentFile GetById(string connectionString, int fileId)
        {
            // Opens and disposes its own connection. The overload below uses the caller's
            // connection instead.
            using (var sqlConx = ConnectionFactory.GetConnection(connectionString))
            {
                sqlConx.Open();
                return Get(sqlConx, "MEEP_PmtFileRcdId", fileId);
            }
        }
        ///<summary>Gets the record corresponding to the specified file ID </summary>
        public static PaymentFile GetById(SqlConnection sqlConx, int fileId)
        {
            return Get(sqlConx, "MEEP_PmtFileRcdId", fileId);
        }

        /// <summary>
        /// Returns the first row where the named column equals value. The column name goes into the
        /// SQL text as is; only the value is sent as a parameter.
        /// </summary>
        public static PaymentFile Get(SqlConnection sqlConnection, string column, object value)
        {
            // SqlSelection ends in a newline, so the where clause starts on its own line. Its
            // inner join to MEEP_ConfigCheckbook_SETP means a file whose checkbook has no setup
            // row is not found either, which is why the message below names both.
            var sql = SqlSelection 
                + "where pf." + column + " = @value" + Environment.NewLine;

            using (var command = sqlConnection.CreateCommand())
            {
                command.CommandText = sql;
                command.Parameters.AddWithValue("@value", value);

                using (var reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        var paymentFile = new PaymentFile(reader);
                        reader.Close();
                        return paymentFile;
                    }
                    reader.Close();
                    // No match always throws rather than returning null, so callers need not check
                    // for null.
                    throw new Exception("Invalid file or checkbook ID");
                }
            }
        }
        public static PaymentFile GetByPaymentFileName(string connectionString, string paymentFileName)
        {
            using (var sqlConx = ConnectionFactory.GetConnection(connectionString))
            {
                sqlConx.Open();
                return Get(sqlConx, "MEEP_PaymentFileName", paymentFileName);
            }
        }

        ///<summary>Sends the payment file with the specified file ID </summary>
        public static bool Send(string connectionString, string dbName, int fileId, out string result)
        {
            string filePath;
            return Send(connectionString, dbName, fileId, out result, out filePath);
        }
        ///<summary>Sends the payment file with the specified file ID </summary>
        public static bool Send(string connectionString, string dbName, int fileId, out string result, out string filePath)
        {
            // Every out value is set before returning false, so callers can show result as the
            // reason.
            if (!Connector.IsInitialized)
            {
                filePath = "";
                result = Connector.StatusMessage;
                return false;
            }
            return Connector.PaymentProcessor.SendFile(connectionString, dbName, fileId, out result, out filePath);
        }
        ///<summary>Processes the payment file's response file </summary>
        public static bool ProcessResponse(string connectionString, string dbName, int fileId, out string errorMessage)
        {
            if (!Connector.IsInitialized)
            {
                errorMessage = Connector.StatusMessage;
                return false;
            }
            return Connector.PaymentProcessor.ProcessResponse(connectionString, dbName, fileId, out errorMessage);
        }
        
        /// <summary>Gets a value indicating whether the specified action can be done in the specified file status</summary>
        public bool CanDoActionInStatus(BatchAction action, FileStatus fileStatus, out bool withPrompt)
        {
            // Set first because the out argument is never assigned when PaymentProcessor is null
            // and ?? supplies false.
            withPrompt = false;
            return Connector.PaymentProcessor?.CanDoActionInStatus(action, fileStatus, out withPrompt) ?? false;
        }

        /// <summary>
        /// Opens its own connection and delegates. Errors are logged, never thrown.
        /// </summary>
        public static void UpdateStatus(string connectionString, int fileId, FileStatus status, string message)
        {
            using (var conx = ConnectionFactory.GetConnection(connectionString))
            {
                conx.Open();
                UpdateStatus(conx, fileId, status, message);
            }
        }
        public static void UpdateStatus(SqlConnection conx, int fileId, FileStatus status, string message)
        {
            // SELECT @@ROWCOUNT hands the number of updated rows back to ExecuteScalar as an int.
            var sql =
                "update dbo.MEEP_PaymentFile" + Environment.NewLine +
                "    set MEEP_FileStatus = @Status" + Environment.NewLine +
                "      , ERMSGTXT = @Message" + Environment.NewLine +
                " WHERE MEEP_PmtFileRcdId = @fileId" + Environment.NewLine +
                " SELECT @@ROWCOUNT" + Environment.NewLine;
            try
            {
                using (var command = conx.CreateCommand())
                {
                    // Lets callers pass a connection that is still closed.
                    if (conx.State != System.Data.ConnectionState.Open)
                    {
                        conx.Open();
                    }
                    command.CommandText = sql;
                    command.Parameters.AddWithValue("@Status", (int)status);
                    // Cut to at most 255 characters, so a 300-character message keeps its first
                    // 255. A null message throws here, before the update runs, and ends up in the
                    // log below.
                    command.Parameters.AddWithValue("@Message", message.Substring(0, Math.Min(255, message.Length)));
                    command.Parameters.AddWithValue("@fileId", fileId);
                    var rowCount = (int)command.ExecuteScalar();
                    // Exactly one row must match the file ID. Zero or several rows count as an
                    // error.
                    if (rowCount != 1)
                    {
                        throw new Exception( string.Format("Unexpected response when updating status of payment file ID {0} to {1}:{2} rows affected.", fileId, status, rowCount));
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are written to the diagnostic log and swallowed, so callers get no
                // signal that the status was not saved.
                new DiagnosticLog { CreatedUser = CompanyConfiguration.GpUser, IncidentOrigin = System.Reflection.MethodBase.GetCurrentMethod().Name, IncidentCode = 0, IncidentText = ex.Message }.Log();
            }
        }
        /// <summary>
        /// Writes the message only while the file is still in the given status. Zero rows is
        /// accepted because the status may already have moved on; more than one row is logged as an
        /// error.
        /// </summary>
        public static void ConditionallyUpdateStatusMessage(SqlConnection conx, int fileId, FileStatus status, string message)
        {
            var sql =
                "update dbo.MEEP_PaymentFile" + Environment.NewLine +
                "    set ERMSGTXT = @Message" + Environment.NewLine +
                " WHERE MEEP_PmtFileRcdId = @fileId and MEEP_FileStatus = @Status" + Environment.NewLine +
                " SELECT @@ROWCOUNT" + Environment.NewLine;
            try
            {
                using (var command = conx.CreateCommand())
                {
                    if (conx.State != System.Data.ConnectionState.Open)
                    {
                        conx.Open();
                    }
                    command.CommandText = sql;
                    command.Parameters.AddWithValue("@Status", (int)status);
                    command.Parameters.AddWithValue("@Message", message.Substring(0, Math.Min(255, message.Length)));
                    command.Parameters.AddWithValue("@fileId", fileId);
                    var rowCount = (int)command.ExecuteScalar();
                    if (rowCount > 1)
                    {
                        throw new Exception(string.Format("Unexpected response when updating status of payment file ID {0} to {1}:{2} rows affected.", fileId, status, rowCount));
                    }
                }
            }
            catch (Exception ex)
            {
                new DiagnosticLog { CreatedUser = CompanyConfiguration.GpUser, IncidentOrigin = System.Reflection.MethodBase.GetCurrentMethod().Name, IncidentCode = 0, IncidentText = ex.Message }.Log();
            }
        }

        /// <summary>
        /// Returns files in Sent status, keyed by payment file name. Two Sent files with the same
        /// name make Dictionary.Add throw ArgumentException.
        /// </summary>
        private static Dictionary<string, PaymentFile> PendingFiles(string connectionString)
        {
            using (var sqlConx = ConnectionFactory.GetConnection(connectionString))
            {
                var batches = new Dictionary<string, PaymentFile>();
                var sql = SqlSelection + $"where pf.MEEP_FileStatus = {(int)FileStatus.Sent}" + Environment.NewLine;
                using (var command = sqlConx.CreateCommand())
                {
                    sqlConx.Open();
                    command.CommandText = sql;
                    using (var reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            var batch = new PaymentFile(reader);
                            batches.Add(batch.PaymentFileName, batch);
                        }
                        reader.Close();
                    }
                }
                return batches;
            }
        }

        #region internal
        ///<summary></summary>
        public PaymentFile() { }

        ///<summary></summary>
        public PaymentFile(SqlDataReader reader)
        {
            // Column names are the aliases set in SqlSelection, so renaming one there needs the
            // same change here. MEEP_FileStatus and MEEP_VcardAccountType arrive as shorts, so
            // they are cast to short before the enum.
            this.PmtFileRcdId = (int)reader["PmtFileRcdId"];

            this.Status = (FileStatus)(short)reader["Status"];
            this.Owner = ((string)reader["Owner"]).Trim();
            this.OriginalBatch = ((string)reader["OriginalBatch"]).Trim();
            this.OriginalBatchSource = ((string)reader["OriginalBatchSource"]).Trim();
            this.PaymentBatch = ((string)reader["PaymentBatch"]).Trim();
            this.PaymentBatchSource = ((string)reader["PaymentBatchSource"]).Trim();
            this.VcardBatch = ((string)reader["VcardBatch"]).Trim();
            this.VcardBatchSource = ((string)reader["VcardBatchSource"]).Trim();
            this.PaymentFileName = ((string)reader["PaymentFileName"]).Trim();
            this.RemoteBatchId = (int)reader["RemoteBatchId"];
            this.RemoteBatchIdString = ((string)reader["RemoteBatchIdString"]).Trim();
            this.VcardVendorPaymentType = (short)reader["VcardVendorPaymentType"];
            this.CheckbookId = ((string)reader["CheckbookId"]).Trim();
            this.BankAccount = (int)reader["BankAccount"];
            this.MessageText = ((string)reader["MessageText"]).Trim();
            this.VcardAccountType = (VcardAccountType)(short)reader["VcardAccountType"];
        }

        /// <summary>
        /// The aliases here must match the names the reader constructor reads.
        /// </summary>
        private static readonly string SqlSelection =
            "SELECT PmtFileRcdId = MEEP_PmtFileRcdId, [Status]=MEEP_FileStatus, [Owner]=MEEP_FileOwner" + System.Environment.NewLine +
            ", OriginalBatch=pf.BACHNUMB, OriginalBatchSource=pf.BCHSOURC" + System.Environment.NewLine +
            ", PaymentBatch=pf.MEEP_PaymentBatchNumber, PaymentBatchSource=pf.MEEP_PaymentBatchSource" + System.Environment.NewLine +
            ", VcardBatch=pf.MEEP_VcardBatchNumber, VcardBatchSource=pf.MEEP_VcardBatchSource" + System.Environment.NewLine +
            ", PaymentFileName=pf.MEEP_PaymentFileName" + System.Environment.NewLine +
            ", RemoteBatchId=pf.MEEP_RemoteBatchId, RemoteBatchIdString=pf.MEEP_RemoteBatchIdString" + System.Environment.NewLine +
            ", VcardVendorPaymentType=pf.MEEP_VendorPaymentType--VcardVendorPaymentNumber=pf.MEEP_VendorPaymentNumber" + System.Environment.NewLine +
            ", CheckbookId=pf.CHEKBKID, BankAccount=cb.MEEP_Bank_Account_Id" + System.Environment.NewLine +
            ", MessageText=pf.ERMSGTXT" + System.Environment.NewLine + 
            ", VcardAccountType=cb.MEEP_VcardAccountType" + System.Environment.NewLine +
            "FROM dbo.MEEP_PaymentFile pf" + System.Environment.NewLine +
            "JOIN dbo.MEEP_ConfigCheckbook_SETP cb on cb.CHEKBKID = pf.CHEKBKID" + System.Environment.NewLine;

        private const string ProcessPaymentResponseFile = "Process Payment Response File";

        private const string SendPaymentFile = "Send Payment File";

        /// <summary>Gets the GP PM Payment File batch record identifier.</summary>
        public int PmtFileRcdId { get; set; }

        ///<summary> Gets/sets the response file path </summary>
        public string ResponseFilePath { private get; set; }

        ///<summary> Gets/sets the ACH file path </summary>
        public string AchFilePath { private get; set; }

        /// <summary> Gets/sets the positive pay file path </summary>
        public string PositivePayFilePath { private get; set; }
        #endregion
    }
}
