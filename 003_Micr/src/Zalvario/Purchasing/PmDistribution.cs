using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Zalvario.Financial;

namespace Zalvario.Purchasing
{
    /// <summary>
    /// A GL distribution of a payables document, from PM10100 (work and open documents) or
    /// PM30600 (history).
    /// </summary>
    public class PmDistribution
    {
        private int _accountIndex;

        public DistributionType DistributionType { get; private set; }

        public ControlType ControlType { get; private set; }

        public string VendorId { get; private set; }

        public decimal DebitAmount { get; private set; }

        public decimal CreditAmount { get; private set; }

        public decimal OriginatingDebitAmount { get; private set; }

        public decimal OriginatingCreditAmount { get; private set; }

        public string DistributionReference { get; private set; }

        /// <summary>
        /// The intercompany ID of the line; always empty for history, as PM30600 keeps none.
        /// </summary>
        public string IntercompanyId { get; private set; }

        /// <summary>
        /// The GL account the line posts to (DSTINDX); null when the index names no account. The
        /// connection is opened when closed and left open.
        /// </summary>
        public GlAccount GetDistributionAccount(SqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            return GlAccount.Get(connection, _accountIndex);
        }

        /// <summary>
        /// The distributions of a document in sequence order, from PM30600 when it is in history
        /// and from PM10100 otherwise. The connection must be open.
        /// </summary>
        internal static List<PmDistribution> GetByDocument(SqlConnection connection, DocumentType documentType, string voucherNumber, bool history)
        {
            const string columns = @"DISTTYPE, CNTRLTYP, RTRIM(VENDORID) AS VENDORID, DSTINDX, DEBITAMT, CRDTAMNT, ORDBTAMT, ORCRDAMT,
                    RTRIM(DistRef) AS DistRef";

            string sql = history
                ? "SELECT " + columns + ", '' AS INTERID FROM PM30600 WHERE VCHRNMBR = @VCHRNMBR AND DOCTYPE = @DOCTYPE ORDER BY DSTSQNUM"
                : "SELECT " + columns + ", RTRIM(INTERID) AS INTERID FROM PM10100 WHERE VCHRNMBR = @VCHRNMBR AND CNTRLTYP = @CNTRLTYP ORDER BY DSTSQNUM";

            var distributions = new List<PmDistribution>();
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@VCHRNMBR", SqlDbType.VarChar, 21).Value = voucherNumber;
                command.Parameters.Add("@DOCTYPE", SqlDbType.SmallInt).Value = (short)documentType;
                command.Parameters.Add("@CNTRLTYP", SqlDbType.SmallInt).Value =
                    (short)(documentType == DocumentType.Check ? ControlType.Payment : ControlType.Ordinary);

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        distributions.Add(new PmDistribution
                        {
                            _accountIndex = (int)reader["DSTINDX"],
                            DistributionType = (DistributionType)Convert.ToInt16(reader["DISTTYPE"]),
                            ControlType = (ControlType)Convert.ToInt16(reader["CNTRLTYP"]),
                            VendorId = (string)reader["VENDORID"],
                            DebitAmount = (decimal)reader["DEBITAMT"],
                            CreditAmount = (decimal)reader["CRDTAMNT"],
                            OriginatingDebitAmount = (decimal)reader["ORDBTAMT"],
                            OriginatingCreditAmount = (decimal)reader["ORCRDAMT"],
                            DistributionReference = (string)reader["DistRef"],
                            IntercompanyId = (string)reader["INTERID"]
                        });
                    }
                }
            }

            return distributions;
        }
    }
}
