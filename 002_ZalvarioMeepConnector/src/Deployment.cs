/*
 * Installs the database objects the connector relies on, and reads a key=value settings file.
 * CreateResources opens a connection, installs the batch-delete and file-status triggers, then
 * hands the rest of the work to Connector.Deployment. Each Create* builder assembles T-SQL text
 * and passes it to CreateTrigger, CreateProcedure or CreateTable, which run it on the caller's
 * connection: triggers and procedures are dropped and recreated, while tables are created only
 * when absent. The generated procedures and the status trigger share ME_RecordNumbering as a
 * counter store, each reserving a block of ids under its own key before inserting rows.
 * ReadConfigFile is independent of the database code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Meep.Connector
{
    public class Deployment
    {
        /// <summary>
        /// These procedure names appear in the CREATE PROCEDURE text, in the drop and grant
        /// statements built by CreateProcedure, and can be used by callers to execute the
        /// procedures.
        /// </summary>
        public static readonly string GenerateUnappliedRecords = "MEEP_GenerateUnappliedRecords";
        public static readonly string CreateBulkPayment = "MEEP_CreateBulkPayment";

        /// <summary>
        /// Returns true on success. On failure it returns false, with message set from the
        /// innermost single level of the exception: the inner exception's message if there is one,
        /// otherwise the outer message.
        /// </summary>
        public static bool CreateResources(string connectionString, out string message)
        {
            try
            {
                // With no Connector.Deployment configured, nothing is installed at all, not even
                // the two triggers below, and the call still reports success with an empty
                // message.
                if (Connector.Deployment == null)
                {
                    message = "";
                    return true;
                }

                using (var conx = ConnectionFactory.GetConnection(connectionString))
                {
                    // The trigger helpers run commands on the connection as given and never open
                    // it, so it must be open before they are called.
                    conx.Open();
                    CreateTriggerBatchDelete(conx);
                    CreateTriggerLogFileStatusChange(conx);
                }

                // The triggers are already in place by this point, so if this delegated call fails
                // or throws, they stay installed even though false is returned.
                return Connector.Deployment.CreateResources(connectionString, out message);
            }
            catch (Exception ex)
            {
                message = ex.InnerException?.Message ?? ex.Message;
                return false;
            }
        }
        /// <summary>
        /// Builds a trigger that fires after rows are deleted from dbo.SY00500. Payment files whose
        /// BACHNUMB and BCHSOURC match a deleted row are flagged MEEP_Historical = 1. The
        /// MEEP_Historical = 0 condition limits the update to files not yet flagged.
        /// </summary>
        protected static void CreateTriggerBatchDelete(SqlConnection conx)
        {
            var sqlText = "Create Trigger MEEP_BatchDelete" + Environment.NewLine +
                          "on dbo.SY00500 after Delete" + Environment.NewLine +
                          "as" + Environment.NewLine +
                          "Begin" + Environment.NewLine +
                          "   update meep set MEEP_Historical = 1" + Environment.NewLine +
                          "	from dbo.MEEP_PaymentFile meep " + Environment.NewLine +
                          "	join deleted d on d.BACHNUMB = meep.BACHNUMB " + Environment.NewLine +
                          "	 and d.BCHSOURC = meep.BCHSOURC" + Environment.NewLine +
                          "	 and meep.MEEP_Historical = 0" + Environment.NewLine +
                          "end";
            CreateTrigger(conx, "MEEP_BatchDelete", sqlText);
        }

        protected static void CreateGenerateUnappliedRecords(SqlConnection conx)
        {
            var sqlText = "CREATE PROCEDURE dbo." + GenerateUnappliedRecords + " (@fileId int, @errorMessage varchar(255) output) as" + Environment.NewLine +
                                "" + Environment.NewLine +
                                "declare @tmp table (PmtRctId int, NetAmt numeric (19,5), PMNTNMBR char(21), KeyField char(21), rowNumber int)" + Environment.NewLine +
                                "insert @tmp " + Environment.NewLine +
                                "  select pmt.MEEP_PmtRcdId, pmt.MEEP_PaymentAmount - isnull(sum(dtl.NetCkAmt), 0)" + Environment.NewLine +
                                "       , pmt.VCHRNMBR, left(isnull(max(KEYFIELD), ''), 20)+'~', ROW_NUMBER() over (order by pmt.MEEP_PmtRcdId)" + Environment.NewLine +
                                "from MEEP_Payment pmt" + Environment.NewLine +
                                "left join MEEP_PaymentDetail dtl on pmt.MEEP_PmtRcdId = dtl.MEEP_PmtRcdId" + Environment.NewLine +
                                "where pmt.MEEP_PmtFileRcdId = @fileId" + Environment.NewLine +
                                "group by pmt.MEEP_PmtRcdId, pmt.MEEP_PaymentAmount, pmt.VCHRNMBR" + Environment.NewLine +
                                "having pmt.MEEP_PaymentAmount <> isnull(sum(dtl.NetCkAmt), 0)" + Environment.NewLine +
                                "" + Environment.NewLine +
                                "declare @dtlIdBase int, @dtlCount int" + Environment.NewLine +
                                "select @dtlCount = count(*) from @tmp" + Environment.NewLine +
                                "if @dtlCount = 0" + Environment.NewLine +
                                "  RETURN" + Environment.NewLine + 
                                "" + Environment.NewLine +
                                "BEGIN TRANSACTION" + Environment.NewLine +
                                "BEGIN TRY" + Environment.NewLine +
                                "update dbo.ME_RecordNumbering set @dtlIdBase = ME_RecordId-1, ME_RecordId = ME_RecordId+@dtlCount where ME_NumberingKey = 'VCCPmtDtlID'" + Environment.NewLine +
                                "if @dtlIdBase is null" + Environment.NewLine +
                                "begin" + Environment.NewLine +
                                "    set @dtlIdBase = 0" + Environment.NewLine +
                                "    INSERT INTO dbo.ME_RecordNumbering (ME_NumberingKey, ME_RecordId) VALUES ('VCCPmtDtlID', @dtlCount+1)" + Environment.NewLine +
                                "end" + Environment.NewLine +
                                "" + Environment.NewLine +
                                "" + Environment.NewLine +
                                "INSERT INTO dbo.MEEP_PaymentDetail" + Environment.NewLine +
                                "           (MEEP_PmtDtlRcdId, MEEP_PmtRcdId, DiscTknTot, NetCkAmt, PdTot, NegTot, CrdDocAmt, TotDocAmt" + Environment.NewLine +
                                "           , WrOffTot, CrdtDesc, TRXDSCRN, PrtOnStb, PMNTNMBR, KEYFIELD, APFVCHNM, APTVCHNM, APFRDCTY" + Environment.NewLine +
                                "           , APTODCTY, DOCNUMBR, DOCDATE, AMNTPAID, CRDTAMNT, DocDueDate, DOCAMNT, DISCDATE, DISTKNAM" + Environment.NewLine +
                                "           , WROFAMNT, PPSAMDED, GSTDSAMT, CURNCYID, Outstanding_Amount, Net_Paid_Amount, VCHRNMBR" + Environment.NewLine +
                                "           , DOCTYPE, Selected_To_Print, CURRNIDX, MEEP_FunctionalAmount, MEEP_OriginatingAmount)" + Environment.NewLine +
                                "     SELECT" + Environment.NewLine +
                                "             MEEP_PmtDtlRcdId = @dtlIdBase + tmp.rowNumber, MEEP_PmtRcdId = tmp.PmtRctId" + Environment.NewLine +
                                "           , DiscTknTot = 0, NetCkAmt = tmp.NetAmt, PdTot = tmp.NetAmt, NegTot = tmp.NetAmt " + Environment.NewLine +
                                "           , CrdDocAmt = 0, TotDocAmt = 0, WrOffTot = 0, CrdtDesc = '', TRXDSCRN = '', PrtOnStb = 0" + Environment.NewLine +
                                "           , PMNTNMBR = tmp.PMNTNMBR, KEYFIELD = tmp.KeyField, APFVCHNM = '', APTVCHNM = '', APFRDCTY = 0, APTODCTY = 0 " + Environment.NewLine +
                                "           , DOCNUMBR = 'Unapplied', DOCDATE = '1900-01-01', AMNTPAID = tmp.NetAmt, CRDTAMNT = 0, DocDueDate = '1900-01-01'" + Environment.NewLine +
                                "           , DOCAMNT = 0, DISCDATE = '1900-01-01', DISTKNAM = 0, WROFAMNT = 0, PPSAMDED = 0, GSTDSAMT = 0 " + Environment.NewLine +
                                "           , CURNCYID  = '', Outstanding_Amount = 0, Net_Paid_Amount = 0, VCHRNMBR = 0, DOCTYPE = 0 " + Environment.NewLine +
                                "           , Selected_To_Print = 0, CURRNIDX = 0, MEEP_FunctionalAmount = 0, MEEP_OriginatingAmount = 0" + Environment.NewLine +
                                "from @tmp tmp" + Environment.NewLine +
                                "" + Environment.NewLine +
                                "    COMMIT TRANSACTION" + Environment.NewLine +
                                "END TRY" + Environment.NewLine +
                                "BEGIN CATCH" + Environment.NewLine +
                                "    ROLLBACK TRANSACTION" + Environment.NewLine +
                                "    select @errorMessage = ERROR_MESSAGE()" + Environment.NewLine +
                                "END CATCH" + Environment.NewLine;
            // CreateProcedure drops any existing procedure of this name first, so redeploying
            // replaces the old body.
            CreateProcedure(conx, GenerateUnappliedRecords, sqlText);
        }

        /// <summary>
        /// Builds a procedure that gathers every Bulk-funded payment of a file into one
        /// MEEP_VcardsInvoice header plus one detail row per payment. The header takes the file's
        /// checkbook and the bank account configured for that checkbook, the summed payment amount,
        /// and the latest payment date. The Bulk and Ready values are embedded as integers from the
        /// enums when the text is built, so changing those enum values changes the SQL on the next
        /// deployment. If the file has no Bulk payments, the procedure exits before opening a
        /// transaction.
        /// </summary>
        protected static void CreateProcedureCreateBulkPayment(SqlConnection conx)
        {
            // Each counter update stores the next free id. The update assigns the pre-update value
            // to the variable and then advances the counter. Example: if VCCInvRcdId holds 7,
            // @invId becomes 7 and the counter becomes 8. If VCCInvDtlRcdId holds 20 and there are
            // 3 payments, @dtlIdBase becomes 19, the details get ids 20 to 22, and the counter
            // moves to 23. When a key row is missing, the update matches nothing and leaves the
            // variable null. The fallback then seeds the key so the ids start at 1 and the counter
            // holds the next free value.
            var sqlText = "CREATE PROCEDURE dbo." + CreateBulkPayment + " (@fileId int, @errorMessage varchar(255) output) as" + Environment.NewLine +
                    "declare @invId int, @dtlIdBase int, @dtlCount int" + Environment.NewLine +
                    "" + Environment.NewLine +
                    $"set @dtlCount = (select count(*) from dbo.MEEP_Payment pd WHERE pd.MEEP_PmtFileRcdId = @fileId and pd.MEEP_FundingType = {(int)FundingType.Bulk})" + Environment.NewLine +
                    "if @dtlCount <= 0 RETURN" + Environment.NewLine +
                    "" + Environment.NewLine +
                    "BEGIN TRANSACTION" + Environment.NewLine +
                    "BEGIN TRY" + Environment.NewLine +
                    "    update dbo.ME_RecordNumbering set @invId = ME_RecordId, ME_RecordId = ME_RecordId+1 where ME_NumberingKey = 'VCCInvRcdId'" + Environment.NewLine +
                    "    if @invId is null" + Environment.NewLine +
                    "    begin" + Environment.NewLine +
                    "        set @invId = 1" + Environment.NewLine +
                    "        INSERT INTO dbo.ME_RecordNumbering (ME_NumberingKey, ME_RecordId) VALUES ('VCCInvRcdId', 2)" + Environment.NewLine +
                    "    end" + Environment.NewLine +
                    "    update dbo.ME_RecordNumbering set @dtlIdBase = ME_RecordId-1, ME_RecordId = ME_RecordId+@dtlCount where ME_NumberingKey = 'VCCInvDtlRcdId'" + Environment.NewLine +
                    "    if @dtlIdBase is null" + Environment.NewLine +
                    "    begin" + Environment.NewLine +
                    "        set @dtlIdBase = 0" + Environment.NewLine +
                    "        INSERT INTO dbo.ME_RecordNumbering (ME_NumberingKey, ME_RecordId) VALUES ('VCCInvDtlRcdId', @dtlCount+1)" + Environment.NewLine +
                    "    end" + Environment.NewLine +
                    "" + Environment.NewLine +
                    "    INSERT INTO dbo.MEEP_VcardsInvoice" + Environment.NewLine +
                    "               ( MEEP_VcardInvRcdId, CHEKBKID, MEEP_Bank_Account_Id, MEEP_VcardInvoiceStatus, MEEP_VcardInvoiceDate" + Environment.NewLine +
                    "               , MEEP_PaymentAmount, MEEP_VendorPaymentDate, MEEP_VendorPaymentType, MEEP_VendorPaymentNumber)" + Environment.NewLine +
                    "    SELECT MEEP_VcardInvRcdId = @invId" + Environment.NewLine +
                    "         , CHEKBKID = pf.CHEKBKID" + Environment.NewLine +
                    "         , MEEP_Bank_Account_Id = ckb.MEEP_Bank_Account_Id" + Environment.NewLine +
                    $"         , MEEP_VcardInvoiceStatus = {(int) VcardsInvoiceStatus.Ready}" + Environment.NewLine +
                    "         , MEEP_VcardInvoiceDate = '1900-01-01'" + Environment.NewLine +
                    "         , MEEP_PaymentAmount = SUM (pd.MEEP_PaymentAmount)" + Environment.NewLine +
                    "         , MEEP_VendorPaymentDate = MAX (pd.MEEP_PaymentDate)" + Environment.NewLine +
                    "         , MEEP_VendorPaymentType = 0" + Environment.NewLine +
                    "         , MEEP_VendorPaymentNumber = ''" + Environment.NewLine +
                    "    FROM dbo.MEEP_PaymentFile pf" + Environment.NewLine +
                    "    JOIN dbo.MEEP_ConfigCheckbook_SETP ckb on ckb.CHEKBKID = pf.CHEKBKID" + Environment.NewLine +
                    "    JOIN dbo.MEEP_Payment pd on pd.MEEP_PmtFileRcdId = pf.MEEP_PmtFileRcdId" + Environment.NewLine +
                    $"    WHERE pf.MEEP_PmtFileRcdId = @fileId and pd.MEEP_FundingType = {(int)FundingType.Bulk}" + Environment.NewLine +
                    "    GROUP BY pf.CHEKBKID, ckb.MEEP_Bank_Account_Id" + Environment.NewLine +
                    "" + Environment.NewLine +
                    "    if @@ROWCOUNT <> 0 " + Environment.NewLine +
                    "    INSERT INTO dbo.MEEP_VcardsInvoiceDetail" + Environment.NewLine +
                    "              ( MEEP_VcardInvDtlRcdId, MEEP_VcardInvRcdId, MEEP_PmtRcdId, MEEP_VcardTrxId" + Environment.NewLine +
                    "              , MEEP_VcardTrxAmount, MEEP_VcardTrxDate)" + Environment.NewLine +
                    "    SELECT MEEP_VcardInvDtlRcdId = @dtlIdBase+ROW_NUMBER() OVER (ORDER by pd.MEEP_PmtRcdId)" + Environment.NewLine +
                    "         , MEEP_VcardInvRcdId = @invId" + Environment.NewLine +
                    "         , MEEP_PmtRcdId = pd.MEEP_PmtRcdId" + Environment.NewLine +
                    "         , MEEP_VcardTrxId = pd.MEEP_TransactionId" + Environment.NewLine +
                    "         , MEEP_VcardTrxAmount = pd.MEEP_PaymentAmount" + Environment.NewLine +
                    "         , MEEP_VcardTrxDate = pd.MEEP_PaymentDate" + Environment.NewLine +
                    "    FROM dbo.MEEP_Payment pd" + Environment.NewLine +
                    $"    WHERE pd.MEEP_PmtFileRcdId = @fileId and pd.MEEP_FundingType = {(int)FundingType.Bulk}" + Environment.NewLine +
                    "    COMMIT TRANSACTION" + Environment.NewLine +
                    "END TRY" + Environment.NewLine +
                    "BEGIN CATCH" + Environment.NewLine +
                    "    ROLLBACK TRANSACTION" + Environment.NewLine +
                    "    select @errorMessage = ERROR_MESSAGE()" + Environment.NewLine +
                    "END CATCH" + Environment.NewLine;
            CreateProcedure(conx, CreateBulkPayment, sqlText);
        }

        /// <summary>
        /// Builds a trigger that fires after inserts or updates on dbo.PM00200. It adds a
        /// MEEP_VendorEnrollment row for each affected vendor that has no enrollment row yet and
        /// appears in PM00300. The new row gets configuration 1, status 2, limit 0, not suspended,
        /// and today's date. The double convert with style 101 removes the time of day from the
        /// date.
        /// </summary>
        protected static void CreateDefaultTriggerVendorInsert(SqlConnection conx)
        {
            var sqlText = @"CREATE TRIGGER [dbo].[MEEP_VendorInsert] ON [dbo].[PM00200]
                            AFTER INSERT, UPDATE
                            AS
                            BEGIN
	                            INSERT INTO dbo.MEEP_VendorEnrollment (
		                            MEEP_ConfigurationId,
		                            VENDORID,
		                            MEEP_EnrollmentStatus,
		                            MEEP_StatusDate,
		                            MEEP_VendorVcardLimit,
		                            MEEP_Suspended)
	                            SELECT MEEP_ConfigurationId = 1,
		                            i.VENDORID,
		                            MEEP_EnrollmentStatus = 2,
		                            MEEP_StatusDate = convert(DATETIME, convert(VARCHAR, getdate(), 101), 101),
		                            MEEP_VendorVcardLimit = 0,
		                            MEEP_Suspended = 0
	                            FROM inserted i
	                            WHERE i.VENDORID NOT IN (
			                            SELECT VENDORID
			                            FROM dbo.MEEP_VendorEnrollment)
		                            AND i.VENDORID IN (
			                            SELECT DISTINCT VENDORID
			                            FROM PM00300)
                            END";

            CreateTrigger(conx, "MEEP_VendorInsert", sqlText);
        }

        /// <summary>
        /// Builds a trigger on dbo.MEEP_PaymentFile that writes one MEEP_FileStatus history row for
        /// each inserted or updated file whose status changed. An insert has no deleted row, so its
        /// old status counts as 0 through ISNULL; a file inserted with status 0 is therefore not
        /// logged. Ids come from the VCCFilStsID counter. The key is seeded with 1 if absent, then
        /// advanced by the number of changes. Example: if the counter holds 5 and two files
        /// changed, they get ids 5 and 6 and the counter becomes 7. Date and time are stored
        /// separately: the date with no time, and the time on 1900-01-01. The user is the login
        /// name with any text up to a backslash removed, cut to 15 characters.
        /// </summary>
        protected static void CreateTriggerLogFileStatusChange(SqlConnection conx)
        {
            var sqlText = "Create Trigger MEEP_LogFileStatusChange" + Environment.NewLine +
                          "on dbo.MEEP_PaymentFile after Insert, Update as" + Environment.NewLine +
                          "BEGIN" + Environment.NewLine +
                          "declare @baseRcdId int, @chgCount int" + Environment.NewLine +
                          "" + Environment.NewLine +
                          "declare @tmp Table (FilRcdId int, FileStatus int, rowNumber int)" + Environment.NewLine +
                          "insert into @tmp (FilRcdId, FileStatus, rowNumber)" + Environment.NewLine +
                          " select i.MEEP_PmtFileRcdId, i.MEEP_FileStatus, ROW_NUMBER() over (order by i.MEEP_PmtFileRcdId)" + Environment.NewLine +
                          "from inserted i left join deleted d on d.MEEP_PmtFileRcdId = i.MEEP_PmtFileRcdId " + Environment.NewLine +
                          "                  where ISNULL(d.MEEP_FileStatus, 0) != i.MEEP_FileStatus" + Environment.NewLine +
                          "" + Environment.NewLine +
                          "select @chgCount = (select COUNT(*) from @tmp)" + Environment.NewLine +
                          "set @baseRcdId = 0" + Environment.NewLine +
                          "INSERT INTO dbo.ME_RecordNumbering (ME_NumberingKey, ME_RecordId) " + Environment.NewLine +
                          "  select 'VCCFilStsID', 1" + Environment.NewLine +
                          "  where not exists (select * from dbo.ME_RecordNumbering where ME_NumberingKey = 'VCCFilStsID')" + Environment.NewLine +
                          "update dbo.ME_RecordNumbering set @baseRcdId = ME_RecordId-1, ME_RecordId = ME_RecordId+@chgCount where ME_NumberingKey = 'VCCFilStsID'" + Environment.NewLine +
                          "" + Environment.NewLine +
                          "insert into dbo.MEEP_FileStatus (MEEP_FileStsRcdId, MEEP_PmtFileRcdId, MEEP_FileStatus, MEEP_StatusDate, MEEP_StatusTime, MEEP_StatusUser)" + Environment.NewLine +
                          "select @baseRcdId+rowNumber, FilRcdId, FileStatus, convert (datetime, convert (varchar, getdate(), 101), 101)" + Environment.NewLine +
                          "     , convert (datetime, '1900-01-01 '+convert (varchar, getdate(), 108), 120), left(stuff(SUSER_NAME(), 1, charindex('\\', SUSER_NAME()),''), 15)" + Environment.NewLine +
                          " from @tmp" + Environment.NewLine +
                          "END" + Environment.NewLine;

            CreateTrigger(conx, "MEEP_LogFileStatusChange", sqlText);
        }
        /// <summary>
        /// Builds a trigger that deletes the MEEP_VendorEnrollment rows of every vendor removed
        /// from dbo.PM00200.
        /// </summary>
        protected static void CreateDefaultTriggerVendorDelete(SqlConnection conx)
        {
            var sqlText = "Create Trigger MEEP_VendorDelete" + Environment.NewLine +
                          "on dbo.PM00200 after Delete" + Environment.NewLine +
                          "as" + Environment.NewLine +
                          "Begin" + Environment.NewLine +
                          "   delete dbo.MEEP_VendorEnrollment" + Environment.NewLine +
                          "	where VENDORID in (select VENDORID from deleted d)" + Environment.NewLine +
                          "end";
            CreateTrigger(conx, "MEEP_VendorDelete", sqlText);
        }

        /// <summary>
        /// Replaces a trigger in two steps: drop it by name if it exists, then run the CREATE text.
        /// The statements run as separate commands because CREATE TRIGGER must be the first
        /// statement in its batch. If the CREATE fails after the drop, the trigger is left absent.
        /// </summary>
        protected static void CreateTrigger(SqlConnection conx, string triggerName, string sqlText)
        {
            string dropText = $"if exists (select * from sys.triggers where name = '{triggerName}') drop trigger {triggerName}";

            using (var drCommand = conx.CreateCommand())
            {
                drCommand.CommandText = dropText;
                drCommand.ExecuteNonQuery();
                drCommand.CommandText = sqlText;
                drCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Replaces a procedure in the same drop-then-create way as CreateTrigger, then grants
        /// EXECUTE to DYNGRP again. The grant is needed because dropping the procedure removes its
        /// earlier permissions.
        /// </summary>
        protected static void CreateProcedure(SqlConnection conx, string sprocName, string sqlText)
        {
            string dropText = $"if exists (select * from sys.procedures where name = '{sprocName}') drop procedure {sprocName}";
            string grant = "Grant EXECUTE on " + sprocName + " to DYNGRP";

            using (var drCommand = conx.CreateCommand())
            {
                drCommand.CommandText = dropText;
                drCommand.ExecuteNonQuery();
                drCommand.CommandText = sqlText;
                drCommand.ExecuteNonQuery();
                drCommand.CommandText =  grant;
                drCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates a table only if no table of that name exists, so an existing table and its data
        /// are left as they are. The caller's CREATE text is wrapped in an if/Begin/End block.
        /// Unlike the trigger and procedure helpers, this one opens the connection itself when it
        /// is not already open.
        /// </summary>
        protected static void CreateTable(SqlConnection conx, string tableName, string sqlText)
        {
            string guardText = "if not exists (select * from sys.tables where name = '" + tableName + "')" + Environment.NewLine;
            string beginText = "Begin" + Environment.NewLine;
            string endText = "End" + Environment.NewLine;
            string grant = "Grant SELECT, UPDATE, INSERT, DELETE on " + tableName + " to DYNGRP";

            using (var drCommand = conx.CreateCommand())
            {
                if (conx.State != ConnectionState.Open)
                {
                    conx.Open();
                }

                drCommand.CommandText = guardText + beginText + sqlText + endText;
                drCommand.ExecuteNonQuery();
                // The grant runs on every call, whether or not the table was just created.
                drCommand.CommandText = grant;
                drCommand.ExecuteNonQuery();
            }

        }

        /// <summary>
        /// Reads settings from a file in the same folder as the executing assembly. A missing file
        /// yields an empty dictionary, not an error.
        /// </summary>
        public static Dictionary<string, string> ReadConfigFile(string fileName)
        {
            var map = new Dictionary<string, string>();
            var path = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            var fullName = Path.Combine(path ?? "", fileName);
            if (File.Exists(fullName))
            {
                map = File.ReadAllLines(fullName)
                    .Select(x =>
                    {
                        // The key may not contain '=', ';' or whitespace, and it must be followed
                        // directly by optional spaces and '='. As a result, lines such as "; a=b"
                        // or "a b=c" do not match and are skipped. The value is everything after
                        // the '=' and its leading spaces, with any trailing spaces kept. Example:
                        // "  Server = db01 " gives key "Server" and value "db01 ". The key part
                        // can be empty, so "=x" gives key "".
                        var matches = new Regex(@"^\s*([^=\;\s]*)\s*=\s*(.*)$").Matches(x);
                        return matches.Count > 0 ? new[] { matches[0].Groups[1].Value, matches[0].Groups[2].Value } : null;
                    })
                    .Where(x => x != null)
                    .ToDictionary(x => x[0], x => x[1]);
            }
            return map;
        }
    }
}
