using System.Data;
using System.Data.SqlClient;

namespace Zalvario.Sys
{
    /// <summary>
    /// Where a GP company keeps its data: the company database itself and the system database
    /// that serves it.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// GP's system database name before GP 2013 let it be chosen at install; used when SY00100
        /// holds no row.
        /// </summary>
        private const string DefaultSystemDatabaseName = "DYNAMICS";

        /// <summary>
        /// The company database the connection is on, which is also GP's company ID (INTERID).
        /// </summary>
        public string DatabaseName { get; private set; }

        /// <summary>
        /// The system database of the company, from SY00100.DBNAME.
        /// </summary>
        public string SystemDatabaseName { get; private set; }

        /// <summary>
        /// Reads the configuration of the company database that the connection points at. The
        /// connection is opened when closed and left open.
        /// </summary>
        public static Configuration Get(SqlConnection connection)
        {
            if (connection.State != ConnectionState.Open)
                connection.Open();

            using (var command = new SqlCommand("SELECT TOP (1) RTRIM(DBNAME) FROM SY00100", connection))
            {
                string systemDatabaseName = command.ExecuteScalar() as string;

                return new Configuration
                {
                    DatabaseName = connection.Database,
                    SystemDatabaseName = string.IsNullOrWhiteSpace(systemDatabaseName) ? DefaultSystemDatabaseName : systemDatabaseName
                };
            }
        }
    }
}
