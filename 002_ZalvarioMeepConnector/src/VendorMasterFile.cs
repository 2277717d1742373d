/*
 * Generates a vendor master file by forwarding to Connector.VendorManagement once the connector is
 * confirmed initialized; unlike the sibling classes, Generate is an instance method.
 */
using System.Data.SqlClient;
using System.IO;

namespace Zalvario.Meep.Connector
{
    public class VendorMasterFile
    {
        ///<summary>Generates a Vendor Master File</summary>
        public bool Generate(string connectionString, string dbName, bool changesOnly, out string errorMessage)
        {
            if (!Connector.IsInitialized)
            {
                errorMessage = Connector.StatusMessage;
                return false;
            }
            return Connector.VendorManagement.GenerateMasterFile(connectionString, dbName, changesOnly, out errorMessage);
        }
    }
}
