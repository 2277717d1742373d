/*
 * Refreshes a company's remote bank accounts. If the connector is not initialized, it stops and
 * returns the connector's status message. Otherwise it loads the company configuration for the
 * database named as the connection string's initial catalog, then runs the rebuild and the
 * checkbook update through one shared command.
 */
using System;
using System.Data.SqlClient;

namespace Zalvario.Meep.Connector
{
    public class RemoteBankAccount
    {
        ///<summary>Rebuilds the remote bank accounts and updates the checkbooks </summary>
        public static bool Refresh(string connectionString, out string message)
        {
            if (!Connector.IsInitialized)
            {
                message = Connector.StatusMessage;
                return false;
            }
            try
            {
                var builder = new SqlConnectionStringBuilder(connectionString);
                var company = new CompanyConfiguration { DatabaseName = builder.InitialCatalog };
                company.GetCompanyDetails(connectionString, builder.InitialCatalog);

                using (var sqlConx = ConnectionFactory.GetConnection(connectionString))
                using (var command = sqlConx.CreateCommand())
                {
                    sqlConx.Open();
                    // The rebuild runs before the checkbook update on the same open connection; an
                    // exception from either step is returned as the message with false.
                    Connector.RemoteBankAccount.RebuildRemoteBankAccountsTable(company, command);
                    Connector.RemoteBankAccount.UpdateCheckbooks(command);
                }
                message = "";
                return true;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return false;
            }
        }
    }
}
