/*
 * Exercises the payments connector from the command line. It prints whether the connector started
 * and the message that check gave, then encrypts the first argument (or an empty string) under
 * each of the two cyphers and prints each result beside its decryption. When a second argument is
 * given, it is used as a connection string to list the companies.
 */
using System;
using Zalvario.Meep.Connector;

namespace ConnectorExample
{
    /// <summary>
    /// Starts the payments connector and prints its state; encrypts and decrypts the first
    /// argument; given a connection string as the second, lists the configured companies.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            string message;
            // The out message is printed whether the check passed or not, so a failed start shows
            // its reason beside the two flags.
            var ready = Connector.VerifyConnectorState(out message);
            Console.WriteLine("Initialized: " + Connector.IsInitialized + "; state verified: " + ready + " " + message);

            var text = args.Length > 0 ? args[0] : "";
            foreach (var cypher in new[] { Cryptographer.Code.TripleDes128, Cryptographer.Code.Aes256 })
            {
                var cryptographer = new Cryptographer(cypher);
                var encrypted = cryptographer.Encrypt(text);
                Console.WriteLine(cypher + ": " + encrypted + " -> " + cryptographer.Decrypt(encrypted));
            }

            if (args.Length > 1)
            {
                // A failure while reading companies is printed with its message and not rethrown,
                // so the run still ends normally.
                try
                {
                    foreach (var company in CompanyConfiguration.GetCompanies(args[1]))
                    {
                        Console.WriteLine(company.CompanyId + " " + company.CompanyName + " " + company.DatabaseName);
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Companies: " + ex.Message);
                }
            }
        }
    }
}
