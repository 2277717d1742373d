using System;
using System.Data;
using System.Data.SqlClient;
using Zalvario.Financial;

namespace Zalvario.Gp.Company
{
    /// <summary>
    /// A GP transaction batch, from the batch header SY00500, with the checkbook and currency
    /// details it prints with.
    /// </summary>
    public class Batch
    {
        public string BatchNumber { get; set; }

        public string BatchSource { get; set; }

        public string CheckbookId { get; set; }

        public DateTime BatchDate { get; set; }

        public string CurrencyId { get; set; }

        /// <summary>
        /// GP's index of CurrencyId (MC40200.CURRNIDX), set by LoadCurrencySetup; 0 while the
        /// currency is unknown.
        /// </summary>
        public short CurrencyIndex { get; private set; }

        /// <summary>
        /// The batch's time of day as GP keeps it (SY00500.TIME1): a time on 1900-01-01.
        /// </summary>
        public DateTime Time { get; set; }

        /// <summary>
        /// Set by LoadCheckbook; null until then, or when CheckbookId names no checkbook.
        /// </summary>
        public Checkbook Checkbook { get; private set; }

        /// <summary>
        /// Set by LoadCurrencySetup; null until then, or when CurrencyId is blank or unknown.
        /// </summary>
        public CurrencySetup CurrencySetup { get; private set; }

        /// <summary>
        /// Set by LoadMultiCurrencySetp; null until then, or when the company has no multicurrency
        /// setup.
        /// </summary>
        public MultiCurrencySetup MultiCurrencySetup { get; private set; }

        /// <summary>
        /// Reads the batch header and loads its checkbook, currency setup and multicurrency setup.
        /// Null when there is no such batch. The connection is opened when closed and left open.
        /// </summary>
        public static Batch Get(SqlConnection connection, string batchSource, string batchNumber)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            const string sql = @"SELECT RTRIM(BACHNUMB) AS BACHNUMB, RTRIM(BCHSOURC) AS BCHSOURC, RTRIM(CHEKBKID) AS CHEKBKID,
                    BACHDATE, RTRIM(CURNCYID) AS CURNCYID, TIME1
                FROM SY00500
                WHERE BCHSOURC = @BCHSOURC AND BACHNUMB = @BACHNUMB";

            Batch batch;
            using (var command = new SqlCommand(sql, connection))
            {
                command.Parameters.Add("@BCHSOURC", SqlDbType.VarChar, 15).Value = batchSource ?? string.Empty;
                command.Parameters.Add("@BACHNUMB", SqlDbType.VarChar, 15).Value = batchNumber ?? string.Empty;

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (!reader.Read())
                        return null;

                    batch = new Batch
                    {
                        BatchNumber = (string)reader["BACHNUMB"],
                        BatchSource = (string)reader["BCHSOURC"],
                        CheckbookId = (string)reader["CHEKBKID"],
                        BatchDate = (DateTime)reader["BACHDATE"],
                        CurrencyId = (string)reader["CURNCYID"],
                        Time = (DateTime)reader["TIME1"]
                    };
                }
            }

            batch.LoadCurrencySetup(connection);
            batch.LoadCheckbook(connection);
            batch.LoadMultiCurrencySetp(connection);

            return batch;
        }

        /// <summary>
        /// Loads the checkbook named by CheckbookId, with its bank and company address. The
        /// connection is opened when closed and left open.
        /// </summary>
        public void LoadCheckbook(SqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            Checkbook = string.IsNullOrWhiteSpace(CheckbookId) ? null : Checkbook.Get(connection, CheckbookId);
        }

        /// <summary>
        /// Loads the setup of CurrencyId and takes CurrencyIndex from it, 0 when there is none.
        /// </summary>
        public void LoadCurrencySetup(SqlConnection connection)
        {
            CurrencySetup = CurrencySetup.Get(connection, CurrencyId);
            CurrencyIndex = CurrencySetup?.CurrencyIndex ?? 0;
        }

        /// <summary>
        /// Loads the company's multicurrency setup. The connection is opened when closed and left
        /// open.
        /// </summary>
        public void LoadMultiCurrencySetp(SqlConnection connection)
        {
            MultiCurrencySetup = MultiCurrencySetup.Get(connection);
        }
    }
}
