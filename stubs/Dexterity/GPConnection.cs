// Stand-in for GP's connection library (GPConnNet): it logs a SQL connection into Dynamics GP
// once the product's key is accepted. The key check is a licence check and this stand-in always
// refuses it, so no connection is ever logged in.
using System.Data.SqlClient;

namespace Microsoft.Dexterity
{
    public class GPConnection
    {
        /// <summary>
        /// Bit 1 is set once a connection is logged in; it never is here.
        /// </summary>
        public int ReturnCode { get; private set; }

        public bool LoginCompatibilityMode { get; set; }

        public static void Startup()
        {
        }

        /// <summary>
        /// Checks the product's key; refused.
        /// </summary>
        public int Init(string productName, string productKey)
        {
            return ReturnCode = 0;
        }

        public void Connect(SqlConnection connection, string dataServer, string loginName, string password)
        {
        }
    }
}
