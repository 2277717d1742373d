using System.Data.Entity;
using System.Data.Entity.SqlServer;
using Me.Micr.System;

namespace Me.Micr.Company
{
    /// <summary>
    /// Entity Framework setup in code, because GP gives an add-in no configuration file. CompanyModel
    /// and SystemModel both name this class with [DbConfigurationType]. Entity Framework allows one
    /// configuration per AppDomain, so any other context loaded in the same GP session must name it
    /// too.
    /// </summary>
    public class MicrDbConfiguration : DbConfiguration
    {
        public MicrDbConfiguration()
        {
            SetProviderServices(SqlProviderServices.ProviderInvariantName, SqlProviderServices.Instance);

            // The tables belong to the product's install, so Entity Framework must never create,
            // check or migrate a database.
            SetDatabaseInitializer<CompanyModel>(null);
            SetDatabaseInitializer<SystemModel>(null);
        }
    }
}
