using System.Data.Entity;
using System.Data.SqlClient;
using Me.Micr.Company;

namespace Me.Micr.System
{
    /// <summary>
    /// The add-in's tables in the GP system database. It works over the connection it is given,
    /// already switched to the system database, and disposes it with itself.
    /// </summary>
    [DbConfigurationType(typeof(MicrDbConfiguration))]
    public class SystemModel : DbContext
    {
        public SystemModel(SqlConnection connection)
            : base(connection, true)
        {
        }

        public virtual DbSet<MePowerApprovalEmail> MePowerApprovalEmail { get; set; }

        public virtual DbSet<MeAttachment> MeAttachments { get; set; }

        public virtual DbSet<MeGlobalSetup> MeGlobalSetup { get; set; }
    }
}
