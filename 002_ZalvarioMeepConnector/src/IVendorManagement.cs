namespace Zalvario.Meep.Connector
{
    using System.ComponentModel.Composition;

    /// <summary>
    /// Provides the methods for consuming and handling files for Vendor Performance Network.
    /// </summary>
    [InheritedExport(typeof(IVendorManagement))]
    public interface IVendorManagement
    {
        /// <summary>
        /// Import vendor enrollments.
        /// </summary>
        /// <param name="connectionString">Connection string.</param>
        /// <param name="company">Company configuration.</param>
        /// <param name="changesOnly">If true it will only update vendors having at least one change.</param>
        /// <param name="message">Result message.</param>
        /// <returns>True if successful.</returns>
        bool ImportPendingEnrollments(string connectionString, CompanyConfiguration company, bool changesOnly, out string message);

        /// <summary>
        /// Generates a master file.
        /// </summary>
        /// <param name="connectionString">Connection string to Meep DB.</param>
        /// <param name="dbName">Dynamics GP database to export from.</param>
        /// <param name="changesOnly">If true, it will only export vendors having at least one change.</param>
        /// <param name="errorMessage">Result message.</param>
        /// <returns>True if successfully exported.</returns>
        bool GenerateMasterFile(string connectionString, string dbName, bool changesOnly, out string errorMessage);
    }
}
