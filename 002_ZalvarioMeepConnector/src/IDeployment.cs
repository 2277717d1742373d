using System.ComponentModel.Composition;

namespace Zalvario.Meep.Connector
{
    /// <summary>Interface defining deployment operations</summary>
    [InheritedExport]
    public interface IDeployment
    {
        /// <summary>Create databases, stored procedures, windows service, etc. as needed for current configuration</summary>
        bool CreateResources(string connectionString, out string message);
    }
}
