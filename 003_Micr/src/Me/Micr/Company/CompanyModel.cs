using System.Data.Entity;
using System.Data.SqlClient;

namespace Me.Micr.Company
{
    /// <summary>
    /// The add-in's tables in a company database. The context works over the connection it is
    /// given and never disposes it: a closed connection is opened for each operation and closed
    /// again, an open one is left open. MoveLogToBatch and UpdatePaymentCheckNumber use one
    /// entity's column names against the other audit log tables, so BatchNumber, CheckbookId and
    /// DocumentNumber map to the same columns in every one of them.
    /// </summary>
    [DbConfigurationType(typeof(MicrDbConfiguration))]
    public class CompanyModel : DbContext
    {
        public CompanyModel(SqlConnection connection)
            : base(connection, false)
        {
        }

        public virtual DbSet<MeStubFileCache> MeStubFileCache { get; set; }

        public virtual DbSet<MeBatchApprovalWf> BatchApprovals { get; set; }

        public virtual DbSet<MeCheckStubSetup> MeCheckStubSetups { get; set; }

        public virtual DbSet<MeCheckAudit> MeCheckAudit { get; set; }

        public virtual DbSet<MeCheckAuditHist> MeCheckAuditHist { get; set; }

        public virtual DbSet<MeCheckAuditHdr> MeCheckAuditHdr { get; set; }

        public virtual DbSet<MeCheckAuditHdrHist> MeCheckAuditHdrHist { get; set; }

        public virtual DbSet<MeCheckAuditGenInfo> MeCheckAuditGenInfo { get; set; }

        public virtual DbSet<MeCheckAuditGenInfoHist> MeCheckAuditGenInfoHist { get; set; }

        public virtual DbSet<MeCheckAuditDetail> MeCheckAuditDetail { get; set; }

        public virtual DbSet<MeCheckAuditDetailHist> MeCheckAuditDetailHist { get; set; }

        public virtual DbSet<MeCheckAuditCurrencyDetail> MeCheckAuditCurrencyDetail { get; set; }

        public virtual DbSet<MeCheckAuditCurrencyDetailHist> MeCheckAuditCurrencyDetailHist { get; set; }

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            // GP amounts are numeric(19,5). Without this, decimal parameters go out as (18,2) and
            // lose the last three places.
            modelBuilder.Properties<decimal>().Configure(p => p.HasPrecision(19, 5));

            // MoveLogToBatch changes a pending log's checkbook ID, so CHEKBKID is no key column of
            // MeCheckAudit; its history twin keeps the key that MeCheckAuditColumns gives it.
            modelBuilder.Entity<MeCheckAudit>().HasKey(a => new { a.QueueId, a.BatchNumber, a.UserId });
        }
    }
}
