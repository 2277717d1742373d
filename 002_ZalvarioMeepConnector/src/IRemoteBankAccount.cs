namespace Zalvario.Meep.Connector
{
    using System.ComponentModel.Composition;
    using System.Data.SqlClient;

    /// <summary>
    /// Remote Bank Accounts.
    /// </summary>
    [InheritedExport(typeof(IRemoteBankAccount))]
    public interface IRemoteBankAccount
    {
        /// <summary>
        /// Update remote bank checkbooks on Dynamics GP.
        /// </summary>
        /// <param name="command">Open port connection.</param>
        void UpdateCheckbooks(SqlCommand command);

        /// <summary>
        /// Rebuilds the bank accounts table associated with another database.
        /// </summary>
        /// <param name="company">Company information.</param>
        /// <param name="command">SQL connection.</param>
        void RebuildRemoteBankAccountsTable(CompanyConfiguration company, SqlCommand command);
    }
}
