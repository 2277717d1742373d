/*
 * Holds string constants in nested static classes: queue user ids, batch ids and statuses, check
 * audit category and field labels, checkbook series codes, and field labels named for PDF file and
 * folder names. These are public const fields, so their values are copied into any assembly that
 * references them at compile time, and changing one means rebuilding those callers. Several values
 * repeat across groups with the same text.
 */
using System;

namespace Micr.BatchProcessing
{
    public static class Constants
    {
        public const string PAYABLES = "PAYABLES";

        public const string BLANK = "BLANK";

        /// <summary>
        /// This has the same text as QueueTypeUserIds.PMBATCH, but the two are separate
        /// declarations, so editing one leaves the other unchanged.
        /// </summary>
        public const string PMBATCH = "PMBATCH";

        public const string USINGDATEFIELD = "USINGDATEFIELD";

        #region queueTypeUserIds

        /// <summary>
        /// There are five ids, and PMBATCH repeats the outer Constants.PMBATCH text.
        /// </summary>
        public static class QueueTypeUserIds
        {
            public const string CDNPAYROLL = "CDNPAYROLL";

            public const string PMBATCH = "PMBATCH";

            public const string PMREMITTANCE = "PMREMITTANCE";

            public const string PMREPRINT = "PMREPRINT";

            public const string UPRREPRINT = "UPRREPRINT";
        }
        #endregion

        /// <summary>
        /// This is the only status listed; its value keeps the mixed case and underscore exactly as
        /// written.
        /// </summary>
        public static class BatchStatuses
        {
            public const string XPM_Cchecks = "XPM_Cchecks";
        }

        /// <summary>
        /// This has the same text as CheckAuditDetailCategories.GeneralInformation, so the two hold
        /// equal strings.
        /// </summary>
        public static class CategoryNames
        {
            public const string GeneralInformation = "General Information";
        }

        #region Check Audit details

        /// <summary>
        /// These are field labels in display form, with spaces and capitals. If passed to
        /// StubCache.HasField, they must match a layout label exactly, including case.
        /// </summary>
        public static class CheckAuditApplyDetailFieldNames
        {
            public const string AmountPaid = "Amount Paid";

            public const string CreditAmount = "Credit Amount";

            public const string CreditDocumentAmount = "Credit Document Amount";

            public const string DiscountDate = "Discount Date";

            public const string DiscountTakenAmount = "Discount Taken Amount";

            public const string DiscountTakenTotal = "Discount Taken Total";

            public const string DocumentAmount = "Document Amount";

            public const string DocumentDate = "Document Date";

            public const string DocumentNumber = "Document Number";

            public const string DueDate = "Due Date";

            public const string EnhancedNetCheckAmount = "Enhanced Net Check Amount";

            public const string GstDiscountAmount = "GST Discount Amount";

            public const string NetCheckAmount = "Net Check Amount";

            public const string NetPaidAmount = "Net Paid Amount";

            /// <summary>
            /// The parenthetical suffix is part of the label, so a lookup must include it in full.
            /// </summary>
            public const string NewAmountPaidTechKnowledge18381 = "New Amount Paid (Tech Knowledge 18381)";

            public const string NewDocumentAmountTechKnowledge18381 = "New Document Amount (Tech Knowledge 18381)";

            public const string OutstandingAmount = "Outstanding Amount";

            public const string PaidTotal = "Paid Total";

            public const string PpsAmountDeducted = "PPS Amount Deducted";

            public const string PurchasesAmount = "Purchases Amount";

            public const string TotalDocumentAmount = "Total Document Amount";

            public const string TradeDiscountAmount = "Trade Discount Amount";

            public const string TransactionDescription = "Transaction Description";

            public const string TransactionLongDescription = "Transaction Long Description";

            public const string VoucherNumber = "Voucher Number";

            public const string WriteOffAmount = "Write Off Amount";

            public const string WriteOffTotal = "Write Off Total";

        }

        /// <summary>
        /// None of these categories contains a colon, which StubCache needs, since it splits labels
        /// at the colon into category and field name.
        /// </summary>
        public static class CheckAuditDetailCategories
        {
            public const string GlDistribution = "GL Distribution";

            public const string LogicalFields = "Logical Fields";

            public const string Payment = "Payment";

            public const string Vendor = "Vendor";

            public const string Voucher = "Voucher";

            public const string GeneralInformation = "General Information";
        }

        /// <summary>
        /// Most entries are the apply detail labels with "Voucher " in front, for example "Amount
        /// Paid" becomes "Voucher Amount Paid". The first three keep the apply detail text
        /// unchanged.
        /// </summary>
        public static class CheckAuditDistributionDetailFieldNames
        {
            public const string EnhancedNetCheckAmount = "Enhanced Net Check Amount";

            public const string NewAmountPaidTechKnowledge18381 = "New Amount Paid (Tech Knowledge 18381)";

            public const string NewDocumentAmountTechKnowledge18381 = "New Document Amount (Tech Knowledge 18381)";

            public const string VoucherAmountPaid = "Voucher Amount Paid";

            public const string VoucherCreditAmount = "Voucher Credit Amount";

            public const string VoucherCreditDocumentAmount = "Voucher Credit Document Amount";

            public const string VoucherDiscountDate = "Voucher Discount Date";

            public const string VoucherDiscountTakenAmount = "Voucher Discount Taken Amount";

            public const string VoucherDiscountTakenTotal = "Voucher Discount Taken Total";

            public const string VoucherDocumentAmount = "Voucher Document Amount";

            public const string VoucherDocumentDate = "Voucher Document Date";

            public const string VoucherDocumentNumber = "Voucher Document Number";

            public const string VoucherGstDiscountAmount = "Voucher GST Discount Amount";

            public const string VoucherNetCheckAmount = "Voucher Net Check Amount";

            public const string VoucherNetPaidAmount = "Voucher Net Paid Amount";

            public const string VoucherOutstandingAmount = "Voucher Outstanding Amount";

            public const string VoucherPaidTotal = "Voucher Paid Total";

            public const string VoucherPpsAmountDeducted = "Voucher PPS Amount Deducted";

            public const string VoucherTotalDocumentAmount = "Voucher Total Document Amount";

            public const string VoucherTransactionDescription = "Voucher Transaction Description";

            /// <summary>
            /// Adding the prefix to "Voucher Number" gives the doubled word in this value.
            /// </summary>
            public const string VoucherVoucherNumber = "Voucher Voucher Number";

            public const string VoucherWriteOffAmount = "Voucher Write Off Amount";

            public const string VoucherWriteOffTotal = "Voucher Write Off Total";
        }

        /// <summary>
        /// Both check and cheque spellings appear as separate entries, so "Cheque Number" and
        /// "Check Number" are different strings and an exact lookup by one will not find the other.
        /// </summary>
        public static class CheckAuditDocumentDetailFieldNames
        {
            public const string Line1 = "Line 1";

            public const string Line2 = "Line 2";

            public const string SignatureFile1 = "Signature File 1";

            public const string SignatureFile2 = "Signature File 2";

            public const string AmountInWordsWithWordWrapping = "Amount in Words with Word Wrapping";

            public const string ChequeNumber = "Cheque Number";

            public const string CheckNumber = "Check Number";

            public const string CheckTotal = "Check Total";

            public const string DocumentDate = "Document Date";

            public const string EftOrRegularCheckTotal = "EFT or Regular Check Total";

            public const string PaymentNumber = "Payment Number";

            /// <summary>
            /// Address labels put a pipe between the base label and the part, here 1. The pipe is
            /// plain text in the value, not a separator StubCache uses, since it splits only at
            /// colons.
            /// </summary>
            public const string PaymentAddress1 = "Payment Address|1";

            public const string PaymentAddress2 = "Payment Address|2";

            public const string PaymentAddress3 = "Payment Address|3";

            /// <summary>
            /// The part after the pipe can be a word such as CityStateZip, not only a line number.
            /// </summary>
            public const string PaymentAddressCityStateZip = "Payment Address|CityStateZip";

            public const string NetCheckAmount = "Net Check Amount";

            public const string VendorCheckName = "Vendor Check Name";

            public const string VendorId = "Vendor ID";

            public const string TransactionDescription = "Transaction Description";

            public const string DiscountTakenTotal = "Discount Taken Total";

            public const string OutstandingAmount = "Outstanding Amount";

            public const string DocumentNumber = "Document Number";
        }

        /// <summary>
        /// Company address labels use the same pipe form as the payment address labels in the
        /// document detail group.
        /// </summary>
        public static class CheckAuditGenInfoFieldNames
        {
            public const string TransitNumber = "Transit Number";

            public const string CompanyLocationName = "Company Location Name";

            public const string BankName = "Bank Name";

            public const string CompanyAddress1 = "Company Address|1";

            public const string CompanyAddress2 = "Company Address|2";

            public const string CompanyAddress3 = "Company Address|3";

            public const string CompanyAddressCityStateZip = "Company Address|CityStateZip";
        }

        public static class CheckAuditGlDistributionFieldNames
        {
            public const string AccountAlias = "Account Alias";

            public const string AccountDescription = "Account Description";

            public const string AccountNumber = "Account Number";

            public const string AccountUserDefined1 = "Account User Defined 1";

            public const string AccountUserDefined2 = "Account User Defined 2";

            /// <summary>
            /// This has the same text as CheckAuditApplyDetailFieldNames.CreditAmount, so
            /// StubCache.HasField could tell the two apart only through its category argument.
            /// </summary>
            public const string CreditAmount = "Credit Amount";

            public const string DebitAmount = "Debit Amount";

            public const string DistributionReference = "Distribution Reference";

            public const string IntercompanyId = "Intercompany ID";

            public const string OriginatingCreditAmount = "Originating Credit Amount";

            public const string OriginatingDebitAmount = "Originating Debit Amount";

            /// <summary>
            /// C# identifiers cannot hold a hyphen, so the name runs the words together while the
            /// value keeps the hyphen.
            /// </summary>
            public const string MultiCurrencyDebitMinusCreditAmount = "Multi-Currency Debit Minus Credit Amount";
        }

        public static class CheckAuditVoucherFieldNames
        {

            public const string DocumentType = "Document Type";

            public const string FreightAmount = "Freight Amount";

            public const string MiscChargesAmount = "Misc Charges Amount";

            public const string PaymentTermsId = "Payment Terms ID";

            public const string PostingDate = "Posting Date";

            public const string PurchaseOrderNumber = "Purchase Order Number";

            public const string PurchasesAmount = "Purchases Amount";

            public const string ShippingMethod = "Shipping Method";

            public const string TaxAmount = "Tax Amount";

            public const string TaxScheduleId = "Tax Schedule ID";

            /// <summary>
            /// C# identifiers cannot begin with a digit, so the name spells out the number that the
            /// value starts with.
            /// </summary>
            public const string Ten99Amount = "1099 Amount";

            public const string TradeDiscountAmount = "Trade Discount Amount";

            public const string TrxSource = "TRX Source";
        }
        #endregion

        /// <summary>
        /// These batch ids are upper case with no spaces, unlike the display-form labels above.
        /// </summary>
        public static class DefinedBatchIds
        {
            public const string MISCELLANEOUS = "MISCELLANEOUS";

            public const string TRXCHECK = "TRXCHECK";
        }

        #region Application list

        /// <summary>
        /// These are three-letter series codes, and each identifier gives the readable name for its
        /// code.
        /// </summary>
        public static class CheckbookSeries
        {
            public const string CanadaPayroll = "CPY";

            public const string UsPayroll = "UPR";

            public const string Payables = "PUR";
        }

        #endregion

        #region Transaction types

        public static class TransactionTypes
        {
            public const string MiscellaneousCheck = "Miscellaneous Check";
        }

        #endregion

        #region PDF Filename and Folder Field info

        /// <summary>
        /// These are labels named for the PDF file name. The folder group below declares the same
        /// eight member names, with equal values except ChequebookId.
        /// </summary>
        public static class FieldsForPdfFilename
        {
            public const string ChequeNumber = "Cheque Number";

            public const string CheckNumber = "Check Number";

            public const string VendorIdOrEmployeeId = "Vendor ID or Employee ID";

            public const string CompanyId = "Company ID";

            /// <summary>
            /// This string has to be in the PDF form field property value. Not checkbook_id
            /// This field is on the Chequebook Definition window in Check Layout Editor.
            /// </summary>
            public const string ChequebookId = "ChequebookId";

            /// <summary>
            /// Checkbook ID has a space, unlike ChequebookId above, so the two differ in more than
            /// the check and cheque spelling.
            /// </summary>
            public const string CheckbookId = "Checkbook ID";

            public const string BatchNumber = "Batch Number";

            public const string Date = "Date";
        }

        /// <summary>
        /// The members are the same as FieldsForPdfFilename but in a different order, and the order
        /// has no effect on const values.
        /// </summary>
        public static class FieldsForPdfFolder
        {
            public const string CompanyId = "Company ID";

            public const string CheckbookId = "Checkbook ID";

            /// <summary>
            /// Unlike FieldsForPdfFilename.ChequebookId, this value has a space, so the two
            /// constants are different strings.
            /// </summary>
            public const string ChequebookId = "Chequebook ID";

            public const string BatchNumber = "Batch Number";

            public const string Date = "Date";

            public const string ChequeNumber = "Cheque Number";

            public const string CheckNumber = "Check Number";

            /// <summary>
            /// This has the same text as in the file name group, but changing it here does not
            /// update that copy.
            /// </summary>
            public const string VendorIdOrEmployeeId = "Vendor ID or Employee ID";
        }
        #endregion
    }
}
