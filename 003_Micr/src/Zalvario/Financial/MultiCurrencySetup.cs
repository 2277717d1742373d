using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Financial
{
    /// <summary>
    /// The company's multicurrency setup, from MC40000.
    /// </summary>
    public class MultiCurrencySetup
    {
        /// <summary>
        /// The company's functional currency ID, MC40000.FUNLCURR.
        /// </summary>
        public string FunctionalCurrency { get; private set; }

        /// <summary>
        /// The setup of the functional currency; null when that currency is not in MC40200.
        /// </summary>
        public CurrencySetup CurrencySetup { get; private set; }

        /// <summary>
        /// Null when the company has no multicurrency setup row. The connection is opened when
        /// closed and left open.
        /// </summary>
        public static MultiCurrencySetup Get(SqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            string functionalCurrency;
            using (var command = new SqlCommand("SELECT TOP (1) RTRIM(FUNLCURR) FROM MC40000", connection))
            {
                functionalCurrency = command.ExecuteScalar() as string;
            }

            if (functionalCurrency == null)
                return null;

            return new MultiCurrencySetup
            {
                FunctionalCurrency = functionalCurrency,
                CurrencySetup = CurrencySetup.Get(connection, functionalCurrency)
            };
        }
    }
}
