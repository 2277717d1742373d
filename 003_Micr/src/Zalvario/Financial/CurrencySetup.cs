using System;
using System.Data;
using System.Data.SqlClient;
using Zalvario.Sys;

namespace Zalvario.Financial
{
    /// <summary>
    /// A currency and how GP formats its amounts, from MC40200 in the system database.
    /// </summary>
    public class CurrencySetup
    {
        public short CurrencyIndex { get; private set; }

        public string CurrencySymbol { get; private set; }

        public CurrencySymbolPlacement CurrencySymbolPlacement { get; private set; }

        /// <summary>
        /// Whether a space separates the currency symbol from the amount.
        /// </summary>
        public bool IncludeSpace { get; private set; }

        public NegativeSymbol NegativeSymbol { get; private set; }

        public NegativeSymbolPlacement NegativeSymbolPlacement { get; private set; }

        public NegativeSymbolAmountPlacement NegativeSymbolAmountPlacement { get; private set; }

        public DecimalSymbol DecimalSymbol { get; private set; }

        public DecimalPlacesCurrency DecimalPlacesCurrency { get; private set; }

        public ThousandsSymbol ThousandsSymbol { get; private set; }

        /// <summary>
        /// Reads the currency through a company connection: MC40200 is read from the company's
        /// system database named in SY00100. Null when the ID is blank or not set up. The
        /// connection is opened when closed and left open.
        /// </summary>
        public static CurrencySetup Get(SqlConnection connection, string currencyId)
        {
            if (string.IsNullOrWhiteSpace(currencyId))
                return null;

            string systemDatabase = "[" + Configuration.Get(connection).SystemDatabaseName.Replace("]", "]]") + "]";

            string sql = @"SELECT CURRNIDX, RTRIM(CRNCYSYM) AS CRNCYSYM, CYSYMPLC, INCLSPAC, NEGSYMBL, NEGSMPLC, NGSMAMPC,
                    DECSYMBL, DECPLCUR, THOUSSYM
                FROM " + systemDatabase + @".dbo.MC40200
                WHERE CURNCYID = @CURNCYID";

            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@CURNCYID", SqlDbType.VarChar, 15).Value = currencyId;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    return new CurrencySetup
                    {
                        CurrencyIndex = Convert.ToInt16(reader["CURRNIDX"]),
                        CurrencySymbol = (string)reader["CRNCYSYM"],
                        CurrencySymbolPlacement = (CurrencySymbolPlacement)Convert.ToInt16(reader["CYSYMPLC"]),
                        IncludeSpace = Convert.ToInt16(reader["INCLSPAC"]) != 0,
                        NegativeSymbol = (NegativeSymbol)Convert.ToInt16(reader["NEGSYMBL"]),
                        NegativeSymbolPlacement = (NegativeSymbolPlacement)Convert.ToInt16(reader["NEGSMPLC"]),
                        NegativeSymbolAmountPlacement = (NegativeSymbolAmountPlacement)Convert.ToInt16(reader["NGSMAMPC"]),
                        DecimalSymbol = (DecimalSymbol)Convert.ToInt16(reader["DECSYMBL"]),
                        DecimalPlacesCurrency = (DecimalPlacesCurrency)Convert.ToInt16(reader["DECPLCUR"]),
                        ThousandsSymbol = (ThousandsSymbol)Convert.ToInt16(reader["THOUSSYM"])
                    };
                }
            }
        }
    }
}
