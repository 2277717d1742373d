using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Zalvario.Gp.Company;

namespace Zalvario.Purchasing
{
    /// <summary>
    /// A payables document (a voucher, or a check, which GP calls a payment) read from whichever
    /// of GP's tables holds it: work (PM10300 for computer checks in a batch, PM10000 for other
    /// documents), open (PM20000) or history (PM30200).
    /// </summary>
    public class PmDocument
    {
        /// <summary>
        /// The columns every source returns, under GP's names. DCSTATUS is 1 for work, 2 for open
        /// and 3 for history, as GP numbers them in MC020103.
        /// </summary>
        private const string WorkPaymentSelect = @"SELECT 1 AS DCSTATUS, RTRIM(d.PMNTNMBR) AS VCHRNMBR, CAST(6 AS smallint) AS DOCTYPE,
                RTRIM(d.DOCNUMBR) AS DOCNUMBR, RTRIM(d.VENDORID) AS VENDORID, RTRIM(d.BACHNUMB) AS BACHNUMB,
                RTRIM(d.BCHSOURC) AS BCHSOURC, RTRIM(d.CHEKBKID) AS CHEKBKID, RTRIM(d.CURNCYID) AS CURNCYID, d.DOCDATE,
                d.PSTGDATE, d.CHEKTOTL AS DOCAMNT, d.CHEKTOTL, d.DISTKNAM, d.CURTRXAM, d.VOIDED, RTRIM(d.COMMENT1) AS TRXDSCRN,
                0 AS TEN99AMNT, 0 AS FRTAMNT, 0 AS MSCCHAMT, 0 AS PRCHAMNT, 0 AS TAXAMNT, 0 AS TRDISAMT, '' AS PYMTRMID,
                '' AS PORDNMBR, '' AS SHIPMTHD, '' AS TAXSCHID, '' AS TRXSORCE, RTRIM(d.VNDCHKNM) AS VNDCHKNM,
                RTRIM(d.AMWDSNBR) AS AMWDSNBR, RTRIM(d.ADDRESS1) AS ADDRESS1, RTRIM(d.ADDRESS2) AS ADDRESS2,
                RTRIM(d.ADDRESS3) AS ADDRESS3, RTRIM(d.CITY) AS CITY, RTRIM(d.STATE) AS STATE, RTRIM(d.ZIPCODE) AS ZIPCODE
            FROM PM10300 d";

        private const string WorkVoucherSelect = @"SELECT 1 AS DCSTATUS, RTRIM(d.VCHNUMWK) AS VCHRNMBR, d.DOCTYPE,
                RTRIM(d.DOCNUMBR) AS DOCNUMBR, RTRIM(d.VENDORID) AS VENDORID, RTRIM(d.BACHNUMB) AS BACHNUMB,
                RTRIM(d.BCHSOURC) AS BCHSOURC, RTRIM(d.CHEKBKID) AS CHEKBKID, RTRIM(d.CURNCYID) AS CURNCYID, d.DOCDATE,
                d.PSTGDATE, d.DOCAMNT, d.DOCAMNT AS CHEKTOTL, d.DISTKNAM, d.CURTRXAM, 0 AS VOIDED, RTRIM(d.TRXDSCRN) AS TRXDSCRN,
                d.TEN99AMNT, d.FRTAMNT, d.MSCCHAMT, d.PRCHAMNT, d.TAXAMNT, d.TRDISAMT, RTRIM(d.PYMTRMID) AS PYMTRMID,
                RTRIM(d.PORDNMBR) AS PORDNMBR, RTRIM(d.SHIPMTHD) AS SHIPMTHD, RTRIM(d.TAXSCHID) AS TAXSCHID, '' AS TRXSORCE,
                RTRIM(ISNULL(v.VNDCHKNM, '')) AS VNDCHKNM, '' AS AMWDSNBR, " + RemitToAddressColumns + @"
            FROM PM10000 d
            LEFT JOIN PM00200 v ON v.VENDORID = d.VENDORID
            LEFT JOIN PM00300 a ON a.VENDORID = d.VENDORID AND a.ADRSCODE = d.VADCDTRO";

        private const string PostedSelect = @"SELECT {0} AS DCSTATUS, RTRIM(d.VCHRNMBR) AS VCHRNMBR, d.DOCTYPE,
                RTRIM(d.DOCNUMBR) AS DOCNUMBR, RTRIM(d.VENDORID) AS VENDORID, RTRIM(d.BACHNUMB) AS BACHNUMB,
                RTRIM(d.BCHSOURC) AS BCHSOURC, RTRIM(d.CHEKBKID) AS CHEKBKID, RTRIM(d.CURNCYID) AS CURNCYID, d.DOCDATE,
                d.PSTGDATE, d.DOCAMNT, d.DOCAMNT AS CHEKTOTL, d.DISTKNAM, d.CURTRXAM, d.VOIDED, RTRIM(d.TRXDSCRN) AS TRXDSCRN,
                d.TEN99AMNT, d.FRTAMNT, d.MSCCHAMT, d.PRCHAMNT, d.TAXAMNT, d.TRDISAMT, RTRIM(d.PYMTRMID) AS PYMTRMID,
                RTRIM(d.PORDNMBR) AS PORDNMBR, RTRIM(d.SHIPMTHD) AS SHIPMTHD, RTRIM(d.TAXSCHID) AS TAXSCHID,
                RTRIM(d.TRXSORCE) AS TRXSORCE, RTRIM(d.VNDCHKNM) AS VNDCHKNM, '' AS AMWDSNBR, " + RemitToAddressColumns + @"
            FROM {1} d
            LEFT JOIN PM00300 a ON a.VENDORID = d.VENDORID AND a.ADRSCODE = d.VADCDTRO";

        private const string RemitToAddressColumns = @"RTRIM(ISNULL(a.ADDRESS1, '')) AS ADDRESS1,
                RTRIM(ISNULL(a.ADDRESS2, '')) AS ADDRESS2, RTRIM(ISNULL(a.ADDRESS3, '')) AS ADDRESS3, RTRIM(ISNULL(a.CITY, '')) AS CITY,
                RTRIM(ISNULL(a.STATE, '')) AS STATE, RTRIM(ISNULL(a.ZIPCODE, '')) AS ZIPCODE";

        private const short OpenStatus = 2;

        private const short HistoryStatus = 3;

        private static readonly string OpenSelect = string.Format(PostedSelect, OpenStatus, "PM20000");

        private static readonly string HistorySelect = string.Format(PostedSelect, HistoryStatus, "PM30200");

        private short _status;

        /// <summary>
        /// The document's number in GP: the payment number of a check, the voucher number of any
        /// other document.
        /// </summary>
        public string VoucherNumber { get; private set; }

        public DocumentType DocumentType { get; private set; }

        public DocumentState DocumentState { get; private set; }

        /// <summary>
        /// The document number; the check number for a check.
        /// </summary>
        public string DocumentNumber { get; private set; }

        public string VendorId { get; private set; }

        public string BatchNumber { get; private set; }

        public string BatchSource { get; private set; }

        public string CheckbookId { get; private set; }

        public string CurrencyId { get; private set; }

        public DateTime DocumentDate { get; private set; }

        public DateTime PostingDate { get; private set; }

        /// <summary>
        /// The document amount; for a check still in its batch, the check total.
        /// </summary>
        public decimal DocumentAmount { get; private set; }

        /// <summary>
        /// The amount of the check: PM10300.CHEKTOTL in a batch, the document amount once posted.
        /// </summary>
        public decimal CheckTotal { get; private set; }

        public decimal DiscountTakenAmount { get; private set; }

        /// <summary>
        /// The amount still open on the document (CURTRXAM).
        /// </summary>
        public decimal OutstandingAmount { get; private set; }

        public bool Voided { get; private set; }

        /// <summary>
        /// The description: TRXDSCRN, or the check comment (COMMENT1) for a check in a batch.
        /// </summary>
        public string TransactionDescription { get; private set; }

        public decimal Ten99Amount { get; private set; }

        public decimal FreightAmount { get; private set; }

        public decimal MiscChargesAmount { get; private set; }

        public decimal PurchasesAmount { get; private set; }

        public decimal TaxAmount { get; private set; }

        public decimal TradeDiscountAmount { get; private set; }

        public string PaymentTermsId { get; private set; }

        public string PurchaseOrderNumber { get; private set; }

        public string ShippingMethod { get; private set; }

        public string TaxScheduleId { get; private set; }

        /// <summary>
        /// GP's audit trail code; empty for work documents, which get one when posted.
        /// </summary>
        public string TrxSource { get; private set; }

        public string VendorCheckName { get; private set; }

        /// <summary>
        /// The check amount as GP wrote it out for a check in a batch (PM10300.AMWDSNBR); empty
        /// for any other document.
        /// </summary>
        public string AmountinWordsandNumbers { get; private set; }

        /// <summary>
        /// The address the check goes to: as printed for a check in a batch, else the vendor's
        /// current copy of the remit-to address the document names (PM00300).
        /// </summary>
        public string Address1 { get; private set; }

        public string Address2 { get; private set; }

        public string Address3 { get; private set; }

        public string City { get; private set; }

        public string State { get; private set; }

        public string ZipCode { get; private set; }

        /// <summary>
        /// Set by LoadApplyInformation; empty until then and for documents other than checks.
        /// </summary>
        public List<PmWorkPaymentApply> PaymentAppliedTo { get; private set; } = new List<PmWorkPaymentApply>();

        /// <summary>
        /// Set by LoadDistributions; empty until then.
        /// </summary>
        public List<PmDistribution> Distributions { get; private set; } = new List<PmDistribution>();

        /// <summary>
        /// Set by GetMultiCurrencyInfo; null until then and for documents in the functional
        /// currency.
        /// </summary>
        public MultiCurrencyInfo MultiCurrencyInfo { get; private set; }

        public bool IsMultiCurrencyDocument
        {
            get { return MultiCurrencyInfo != null; }
        }

        /// <summary>
        /// Finds a document in the work, then open, then history tables, loading nothing more.
        /// Null when there is none. The connection is opened when closed and left open.
        /// </summary>
        public static PmDocument Get(SqlConnection connection, DocumentType documentType, string voucherNumber)
        {
            return Get(connection, documentType, voucherNumber, null, false, false, false, null);
        }

        /// <summary>
        /// Finds a document in the work, then open, then history tables and loads what the flags
        /// ask for. A non-blank batch number and source narrow the search in the work tables only,
        /// so a posted document is found whatever batch it was posted in. Null when there is none.
        /// The connection is opened when closed and left open.
        /// </summary>
        public static PmDocument Get(SqlConnection connection, DocumentType documentType, string voucherNumber, string batchNumber,
            bool loadDistributions, bool loadApplyInformation, bool loadMultiCurrencyInfo, string batchSource)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            string workSql = documentType == DocumentType.Check
                ? WorkPaymentSelect + " WHERE d.PMNTNMBR = @VCHRNMBR"
                : WorkVoucherSelect + " WHERE d.VCHNUMWK = @VCHRNMBR AND d.DOCTYPE = @DOCTYPE";
            workSql += " AND (@BACHNUMB = '' OR d.BACHNUMB = @BACHNUMB) AND (@BCHSOURC = '' OR d.BCHSOURC = @BCHSOURC)";

            const string postedWhere = " WHERE d.VCHRNMBR = @VCHRNMBR AND d.DOCTYPE = @DOCTYPE";

            string sql = "SELECT TOP (1) * FROM (" + workSql
                + " UNION ALL " + OpenSelect + postedWhere
                + " UNION ALL " + HistorySelect + postedWhere
                + ") x ORDER BY DCSTATUS";

            PmDocument document;
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@VCHRNMBR", SqlDbType.VarChar, 21).Value = voucherNumber ?? string.Empty;
                command.Parameters.Add("@DOCTYPE", SqlDbType.SmallInt).Value = (short)documentType;
                command.Parameters.Add("@BACHNUMB", SqlDbType.VarChar, 15).Value = batchNumber?.Trim() ?? string.Empty;
                command.Parameters.Add("@BCHSOURC", SqlDbType.VarChar, 15).Value = batchSource?.Trim() ?? string.Empty;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    document = Read(reader);
                }
            }

            document.Load(connection, loadDistributions, loadApplyInformation, loadMultiCurrencyInfo);
            return document;
        }

        /// <summary>
        /// The checks of a batch in check number order: for Batch, those in PM10300 under the
        /// batch's source and number; for Posted, the payments in the open and history tables
        /// posted under the batch number. Each is loaded as the flags ask. The connection is opened
        /// when closed and left open.
        /// </summary>
        public static List<PmDocument> GetByBatch(SqlConnection connection, Batch batch, DocumentState documentState,
            bool loadDistributions, bool loadApplyInformation, bool loadMultiCurrencyInfo)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            string sql;
            if (documentState == DocumentState.Batch)
            {
                sql = WorkPaymentSelect + " WHERE d.BCHSOURC = @BCHSOURC AND d.BACHNUMB = @BACHNUMB ORDER BY DOCNUMBR, VCHRNMBR";
            }
            else
            {
                const string postedWhere = " WHERE d.BACHNUMB = @BACHNUMB AND d.DOCTYPE = @DOCTYPE";
                sql = OpenSelect + postedWhere + " UNION ALL " + HistorySelect + postedWhere + " ORDER BY DOCNUMBR, VCHRNMBR";
            }

            var documents = new List<PmDocument>();
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@BCHSOURC", SqlDbType.VarChar, 15).Value = batch.BatchSource ?? string.Empty;
                command.Parameters.Add("@BACHNUMB", SqlDbType.VarChar, 15).Value = batch.BatchNumber ?? string.Empty;
                command.Parameters.Add("@DOCTYPE", SqlDbType.SmallInt).Value = (short)DocumentType.Check;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                        documents.Add(Read(reader));
                }
            }

            foreach (PmDocument document in documents)
                document.Load(connection, loadDistributions, loadApplyInformation, loadMultiCurrencyInfo);

            return documents;
        }

        /// <summary>
        /// Loads the document's originating currency amounts from MC020103 into its
        /// MultiCurrencyInfo and returns them; null when the document is null or has none. The
        /// connection is opened when closed and left open.
        /// </summary>
        public static MultiCurrencyInfo GetMultiCurrencyInfo(SqlConnection connection, PmDocument document)
        {
            if (document == null)
                return null;

            if (connection.State != ConnectionState.Open)
                connection.Open();

            document.MultiCurrencyInfo = MultiCurrencyInfo.Get(connection, document.DocumentType, document.VoucherNumber);
            return document.MultiCurrencyInfo;
        }

        /// <summary>
        /// Loads what the payment was applied to from PM10201, which GP keeps for checks both in
        /// and after their batch. The connection is opened when closed and left open.
        /// </summary>
        public void LoadApplyInformation(SqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            PaymentAppliedTo = PmWorkPaymentApply.GetByPayment(connection, VoucherNumber);
        }

        /// <summary>
        /// Loads the document's GL distributions. The connection is opened when closed and left
        /// open.
        /// </summary>
        public void LoadDistributions(SqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            Distributions = PmDistribution.GetByDocument(connection, DocumentType, VoucherNumber, _status == HistoryStatus);
        }

        private void Load(SqlConnection connection, bool loadDistributions, bool loadApplyInformation, bool loadMultiCurrencyInfo)
        {
            if (loadDistributions)
                LoadDistributions(connection);
            if (loadApplyInformation)
                LoadApplyInformation(connection);
            if (loadMultiCurrencyInfo)
                GetMultiCurrencyInfo(connection, this);
        }

        private static PmDocument Read(SqlDataReader reader)
        {
            short status = Convert.ToInt16(reader["DCSTATUS"]);

            return new PmDocument
            {
                _status = status,
                DocumentState = status == OpenStatus || status == HistoryStatus ? DocumentState.Posted : DocumentState.Batch,
                VoucherNumber = (string)reader["VCHRNMBR"],
                DocumentType = (DocumentType)Convert.ToInt16(reader["DOCTYPE"]),
                DocumentNumber = (string)reader["DOCNUMBR"],
                VendorId = (string)reader["VENDORID"],
                BatchNumber = (string)reader["BACHNUMB"],
                BatchSource = (string)reader["BCHSOURC"],
                CheckbookId = (string)reader["CHEKBKID"],
                CurrencyId = (string)reader["CURNCYID"],
                DocumentDate = (DateTime)reader["DOCDATE"],
                PostingDate = (DateTime)reader["PSTGDATE"],
                DocumentAmount = Convert.ToDecimal(reader["DOCAMNT"]),
                CheckTotal = Convert.ToDecimal(reader["CHEKTOTL"]),
                DiscountTakenAmount = Convert.ToDecimal(reader["DISTKNAM"]),
                OutstandingAmount = Convert.ToDecimal(reader["CURTRXAM"]),
                Voided = Convert.ToInt16(reader["VOIDED"]) != 0,
                TransactionDescription = (string)reader["TRXDSCRN"],
                Ten99Amount = Convert.ToDecimal(reader["TEN99AMNT"]),
                FreightAmount = Convert.ToDecimal(reader["FRTAMNT"]),
                MiscChargesAmount = Convert.ToDecimal(reader["MSCCHAMT"]),
                PurchasesAmount = Convert.ToDecimal(reader["PRCHAMNT"]),
                TaxAmount = Convert.ToDecimal(reader["TAXAMNT"]),
                TradeDiscountAmount = Convert.ToDecimal(reader["TRDISAMT"]),
                PaymentTermsId = (string)reader["PYMTRMID"],
                PurchaseOrderNumber = (string)reader["PORDNMBR"],
                ShippingMethod = (string)reader["SHIPMTHD"],
                TaxScheduleId = (string)reader["TAXSCHID"],
                TrxSource = (string)reader["TRXSORCE"],
                VendorCheckName = (string)reader["VNDCHKNM"],
                AmountinWordsandNumbers = (string)reader["AMWDSNBR"],
                Address1 = (string)reader["ADDRESS1"],
                Address2 = (string)reader["ADDRESS2"],
                Address3 = (string)reader["ADDRESS3"],
                City = (string)reader["CITY"],
                State = (string)reader["STATE"],
                ZipCode = (string)reader["ZIPCODE"]
            };
        }
    }
}
