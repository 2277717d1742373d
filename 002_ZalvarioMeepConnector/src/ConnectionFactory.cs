/*
 * Builds SqlConnection objects for a connection string, routing SQL logins through a shared
 * GPConnection that is set up on first use. Both branches return the connection closed, so callers
 * open it themselves.
 */
using System.Data.SqlClient;
using Microsoft.Dexterity;

namespace Zalvario.Meep.Connector
{
    public static class ConnectionFactory
    {
        /// <summary>
        /// Created lazily by the first GetConnection and shared by all later calls.
        /// </summary>
        static GPConnection _gpConnObj;

        static void Initialize()
        {
            GPConnection.Startup();
            _gpConnObj = new GPConnection();

            _gpConnObj.Init("Zalvario", "<GP_CONNECTION_KEY>");

            _gpConnObj.LoginCompatibilityMode = false;
        }

        public static SqlConnection GetConnection(string connectionString)
        {
            if (_gpConnObj == null) { Initialize(); }
                var sqlConnection = new SqlConnection();
                var csb = new SqlConnectionStringBuilder(connectionString);

                // Windows authentication skips the GP login step, so the string is used as given.
                if (csb.IntegratedSecurity)
                {
                    sqlConnection.ConnectionString = connectionString;
                }
                else
                {
                    sqlConnection.ConnectionString = connectionString;

                    // set connection to GP compatability mode
                    _gpConnObj.LoginCompatibilityMode = true;

                    // login to GP
                    _gpConnObj.Connect(sqlConnection, csb.DataSource, csb.UserID, csb.Password);

                    // Bit 0x0001 of ReturnCode must be set after Connect; otherwise an exception
                    // is thrown and no connection is returned.
                    if ((_gpConnObj.ReturnCode & 0x0001) != 0x0001)
                    {
                        throw new System.Exception("Connection to Dynamics GP failed");
                    }

                    // The connection left by the GP login is closed so this branch also hands back
                    // a closed connection; LoginCompatibilityMode stays true on the shared object
                    // afterwards.
                    sqlConnection.Close();
                }
                return sqlConnection;
        }

    }
}
