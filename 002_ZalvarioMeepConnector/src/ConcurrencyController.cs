/*
 * Provides a lock on payment-file work that spans processes. It inserts a marker row into
 * tempdb..DEX_LOCK, keyed by the current database name plus .dbo.MEEP_PaymentFile, and deletes it
 * on release. The row outlives the connection that inserted it, so it stays until
 * ReleaseExclusiveAccess runs.
 */
using System.Data.SqlClient;

namespace Zalvario.Meep.Connector
{
    public class ConcurrencyController
    {
        /// <summary>
        /// Written into the lock row as session_id; its value is interpolated into the SQL text.
        /// </summary>
        public static int SessionId { get; set; }

        private const  string TableName = ".dbo.MEEP_PaymentFile";

        public static bool GetExclusiveAccess(string connectionString)
            {
            // The insert happens only when no row for this name exists, and SELECT @@ROWCOUNT then
            // reports 1 for a new lock or 0 when one is already held; for database TWO the key is
            // TWO.dbo.MEEP_PaymentFile.
            var sql = "insert into tempdb..DEX_LOCK (session_id, row_id, table_path_name)" + System.Environment.NewLine +
                    $"select {SessionId}, 0, db_name()+@tablename" + System.Environment.NewLine +
                    "where not exists (select * from tempdb..DEX_LOCK where table_path_name = db_name()+@tablename)" + System.Environment.NewLine +
                    " SELECT @@ROWCOUNT" + System.Environment.NewLine;
            using (var cn = ConnectionFactory.GetConnection(connectionString))
            {
                using (var cmd = cn.CreateCommand())
                {
                    cn.Open();
                    cmd.CommandText = sql;
                    cmd.Parameters.AddWithValue("@tablename", TableName);
                    return (int)cmd.ExecuteScalar() == 1;
                }
            }
        }

        public static void ReleaseExclusiveAccess(string connectionString)
        {
            // Deletes every row for the name, whichever session_id inserted it.
            var sql = "delete from tempdb..DEX_LOCK where table_path_name = db_name()+@tablename" + System.Environment.NewLine;
            using (var cn = ConnectionFactory.GetConnection(connectionString))
            {
                using (var cmd = cn.CreateCommand())
                {
                    cn.Open();
                    cmd.CommandText = sql;
                    cmd.Parameters.AddWithValue("@tablename", TableName);
                    cmd.ExecuteNonQuery();
                }
            }
        }

    }
}
