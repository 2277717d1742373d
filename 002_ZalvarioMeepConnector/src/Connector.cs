/*
 * Holds the process-wide provider services and discovers them once, in the static constructor, by
 * MEF composition over assemblies in the connector's own folder. Loading succeeds only when
 * exactly one IDeployment export exists and its assembly version matches this assembly's in the
 * first three parts. Then the other services are taken from the same container and IsInitialized
 * is set. Every failure leaves IsInitialized false with a reason in StatusMessage, which
 * VerifyConnectorState turns into a message for callers.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Dexterity.Applications;

namespace Zalvario.Meep.Connector
{
    public static class Connector
    {
        static readonly string ConfigFileName;
        /// <summary>
        /// File pattern for the MEF catalog; LoadConfiguration may replace it from the config file
        /// before the catalog is built.
        /// </summary>
        static string          Assemblies;

        [Import] public static IVendorManagement    VendorManagement    { get; set; }
        [Import] public static IDeployment          Deployment          { get; set; }
        [Import] public static IRemoteBankAccount   RemoteBankAccount   { get; set; }
        [Import] public static IPaymentProcessor    PaymentProcessor    { get; set; }
        [Import] public static IVcardHandler        VcardHandler        { get; set; }

        [Import] public static bool     IsInitialized    { get; set; } = false;

        public static string StatusMessage { get; set; }
        /// <summary>
        /// Name of the system database; CompanyConfiguration.GetCurrencyInfo returns false while it
        /// is blank.
        /// </summary>
        public static string SystemDatabase   { get; set; }

        static Connector()
        {
            ConfigFileName = "MeepConnector_Config_Global.txt";
            Assemblies     = "Zalvario.Meep.Connector*.dll";

            try
            {
                DiagnosticLog.Initialize();
                var currentDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);

                // Runs before the catalog is created, so a Provider value can change which
                // assemblies are scanned.
                LoadConfiguration(currentDir);

                var catalog = new DirectoryCatalog(currentDir, Assemblies);
                var container = new CompositionContainer(catalog);
                var deployments = container.GetExportedValues<IDeployment>().ToList();

                if (!deployments.Any())
                {
                    StatusMessage = "No Provider Detected";
                    return;
                }
                if (deployments.Count == 1)
                {
                    string statMsg;
                    var deployment = deployments.First();
                    if (VerifyVersionCompatability(deployment, out statMsg))
                    {
                        Deployment = deployments.First();
                        // GetExportedValue throws unless exactly one export of the type exists;
                        // such an exception lands in the catch below with IsInitialized still
                        // false.
                        VendorManagement    = container.GetExportedValue<IVendorManagement>();
                        RemoteBankAccount   = container.GetExportedValue<IRemoteBankAccount>();
                        PaymentProcessor    = container.GetExportedValue<IPaymentProcessor>();
                        VcardHandler        = container.GetExportedValue<IVcardHandler>();

                        IsInitialized = true;
                    }
                    else
                    {
                        StatusMessage = statMsg;
                    }
                }
                else
                {
                    StatusMessage = "MEEP Error: Multiple providers detected.";
                }
            }
            catch (Exception e)
            {
                // Exceptions are logged and reduced to their message, so a failure here does not
                // escape the static constructor as a TypeInitializationException.
                new DiagnosticLog(e) { IncidentOrigin = "MEEP Connector Initialization" }.Log();
                StatusMessage = e.Message;
            }
        }

        private static void LoadConfiguration(string path)
        {
            var configPath = Path.Combine(path, ConfigFileName);
            string value;
            // The global:: prefix is needed because this class's Deployment property would
            // otherwise hide the Deployment type.
            if (File.Exists(configPath) && global::Zalvario.Meep.Connector.Deployment.ReadConfigFile(configPath).TryGetValue("Provider", out value))
            {
                Assemblies = value;
            }
        }

        /// <summary>
        /// Returns false with a reason when initialization failed or no payment processor was set,
        /// and true with an empty message otherwise.
        /// </summary>
        public static bool VerifyConnectorState(out string message)
        {
            if (!IsInitialized)
            {
                message = "Connector not initialized, message: " + StatusMessage;
                return false;
            }
            if (PaymentProcessor == null)
            {
                message = "Payment processor not initialized, message: " + StatusMessage;
                return false;
            }
            message = "";
            return true;
        }
        
        private static bool VerifyVersionCompatability(IDeployment connector, out string message)
        {
            var assemblyVersion = Assembly.GetAssembly(connector.GetType()).GetName().Version.ToString();
            assemblyVersion = assemblyVersion.Substring(0, assemblyVersion.LastIndexOf('.'));
            var localVersion = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            localVersion = localVersion.Substring(0, localVersion.LastIndexOf('.'));
            if (assemblyVersion == localVersion)
            {
                message = "";
                return true;
            }
            message = "Your Enhanced Electronic Payments installation is not the same version as your Payment Hub installation. Please contact Zalvario Customer Success to update your installation before processing any further payments. Please update the connectors and rerun table maintenance.";
            return false;
        }
    }
}
