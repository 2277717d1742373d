using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Purchasing
{
    /// <summary>
    /// How a payment applies to one document, as GP's check run lays it out for the stub: a row
    /// of the payment apply work table PM10201, which GP keeps after the payment posts.
    /// </summary>
    public class PmWorkPaymentApply
    {
        /// <summary>
        /// The voucher number of the document paid (APTVCHNM).
        /// </summary>
        public string VoucherNumber { get; private set; }

        /// <summary>
        /// The type of the document paid (APTODCTY).
        /// </summary>
        public DocumentType DocumentType { get; private set; }

        public string DocumentNumber { get; private set; }

        public DateTime DocumentDate { get; private set; }

        public DateTime DocumentDueDate { get; private set; }

        public DateTime DiscountDate { get; private set; }

        public string TransactionDescription { get; private set; }

        /// <summary>
        /// GP's payables tables keep no long transaction description beside PM10201, so this is
        /// always null.
        /// </summary>
        public string LongDescription { get; private set; }

        /// <summary>
        /// Whether the row is marked to print on the check stub (Selected_To_Print).
        /// </summary>
        public bool SelectedToPrint { get; private set; }

        public decimal DocumentAmount { get; private set; }

        public decimal TotalDocumentAmount { get; private set; }

        public decimal AmountPaid { get; private set; }

        public decimal PaidTotal { get; private set; }

        public decimal NegativeTotal { get; private set; }

        public decimal CreditAmount { get; private set; }

        public decimal CreditDocumentAmount { get; private set; }

        public decimal DiscountTakenAmount { get; private set; }

        public decimal DiscountTakenTotal { get; private set; }

        public decimal WriteOffAmount { get; private set; }

        public decimal WriteOffTotal { get; private set; }

        public decimal PpsAmountDeducted { get; private set; }

        public decimal GstDiscountAmount { get; private set; }

        public decimal OutstandingAmount { get; private set; }

        public decimal NetPaidAmount { get; private set; }

        public decimal NetCheckAmount { get; private set; }

        /// <summary>
        /// The apply rows of a payment, in the order GP wrote them. The connection must be open.
        /// </summary>
        internal static List<PmWorkPaymentApply> GetByPayment(SqlConnection connection, string paymentNumber)
        {
            const string sql = @"SELECT RTRIM(APTVCHNM) AS APTVCHNM, APTODCTY, RTRIM(DOCNUMBR) AS DOCNUMBR, DOCDATE, DocDueDate, DISCDATE,
                    RTRIM(TRXDSCRN) AS TRXDSCRN, Selected_To_Print, DOCAMNT, TotDocAmt, AMNTPAID, PdTot, NegTot, CRDTAMNT,
                    CrdDocAmt, DISTKNAM, DiscTknTot, WROFAMNT, WrOffTot, PPSAMDED, GSTDSAMT, Outstanding_Amount,
                    Net_Paid_Amount, NetCkAmt
                FROM PM10201
                WHERE PMNTNMBR = @PMNTNMBR
                ORDER BY DEX_ROW_ID";

            var applies = new List<PmWorkPaymentApply>();
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@PMNTNMBR", SqlDbType.VarChar, 21).Value = paymentNumber;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        applies.Add(new PmWorkPaymentApply
                        {
                            VoucherNumber = (string)reader["APTVCHNM"],
                            DocumentType = (DocumentType)Convert.ToInt16(reader["APTODCTY"]),
                            DocumentNumber = (string)reader["DOCNUMBR"],
                            DocumentDate = (DateTime)reader["DOCDATE"],
                            DocumentDueDate = (DateTime)reader["DocDueDate"],
                            DiscountDate = (DateTime)reader["DISCDATE"],
                            TransactionDescription = (string)reader["TRXDSCRN"],
                            SelectedToPrint = Convert.ToInt16(reader["Selected_To_Print"]) != 0,
                            DocumentAmount = (decimal)reader["DOCAMNT"],
                            TotalDocumentAmount = (decimal)reader["TotDocAmt"],
                            AmountPaid = (decimal)reader["AMNTPAID"],
                            PaidTotal = (decimal)reader["PdTot"],
                            NegativeTotal = (decimal)reader["NegTot"],
                            CreditAmount = (decimal)reader["CRDTAMNT"],
                            CreditDocumentAmount = (decimal)reader["CrdDocAmt"],
                            DiscountTakenAmount = (decimal)reader["DISTKNAM"],
                            DiscountTakenTotal = (decimal)reader["DiscTknTot"],
                            WriteOffAmount = (decimal)reader["WROFAMNT"],
                            WriteOffTotal = (decimal)reader["WrOffTot"],
                            PpsAmountDeducted = (decimal)reader["PPSAMDED"],
                            GstDiscountAmount = (decimal)reader["GSTDSAMT"],
                            OutstandingAmount = (decimal)reader["Outstanding_Amount"],
                            NetPaidAmount = (decimal)reader["Net_Paid_Amount"],
                            NetCheckAmount = (decimal)reader["NetCkAmt"]
                        });
                    }
                }
            }

            return applies;
        }
    }
}
