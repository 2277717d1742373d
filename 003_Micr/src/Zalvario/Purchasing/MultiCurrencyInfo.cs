using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Purchasing
{
    /// <summary>
    /// A payables document's amounts in its originating currency, from MC020103. GP keeps such a
    /// row only for documents in a currency other than the functional one.
    /// </summary>
    public class MultiCurrencyInfo
    {
        public decimal OriginatingPurchasesAmount { get; private set; }

        public decimal OriginatingTradeDiscountAmount { get; private set; }

        public decimal OriginatingFreightAmount { get; private set; }

        public decimal OriginatingMiscChargesAmount { get; private set; }

        public decimal OriginatingTaxAmount { get; private set; }

        public decimal Originating1099Amount { get; private set; }

        /// <summary>
        /// Null when the document has no multicurrency row. The connection must be open.
        /// </summary>
        internal static MultiCurrencyInfo Get(SqlConnection connection, DocumentType documentType, string voucherNumber)
        {
            const string sql = @"SELECT OPURAMT, ORTDISAM, ORFRTAMT, OMISCAMT, ORTAXAMT, OR1099AM
                FROM MC020103
                WHERE VCHRNMBR = @VCHRNMBR AND DOCTYPE = @DOCTYPE";

            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@VCHRNMBR", SqlDbType.VarChar, 21).Value = voucherNumber;
                command.Parameters.Add("@DOCTYPE", SqlDbType.SmallInt).Value = (short)documentType;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    return new MultiCurrencyInfo
                    {
                        OriginatingPurchasesAmount = (decimal)reader["OPURAMT"],
                        OriginatingTradeDiscountAmount = (decimal)reader["ORTDISAM"],
                        OriginatingFreightAmount = (decimal)reader["ORFRTAMT"],
                        OriginatingMiscChargesAmount = (decimal)reader["OMISCAMT"],
                        OriginatingTaxAmount = (decimal)reader["ORTAXAMT"],
                        Originating1099Amount = (decimal)reader["OR1099AM"]
                    };
                }
            }
        }
    }
}
