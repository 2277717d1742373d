/*
 * xUnit tests for the payments connector. They cover the connector's start and its delegation to
 * the provider beside it, which answers that the payment hub is not available. They also cover
 * both cyphers and the clear code, the Utils helpers, parsing of the config file, renaming of
 * retry files, event-log entries from diagnostics and from a failed start, and the connection
 * factory's handling of SQL logins.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using Zalvario.Meep.Connector;

namespace Program.Tests
{
    public class ConnectorTests
    {
        /// <summary>
        /// The text that the stub provider gives for every hub operation; it is compared exactly.
        /// </summary>
        private const string HubNotAvailable = "The payment hub is not available";

        private static string NewFolder()
        {
            // A new folder for each call, named with 32 hex digits, keeps tests from sharing
            // files. The folders are not removed afterwards.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(folder);
            return folder;
        }

        [Fact]
        public void ConnectorStartsWithTheProviderBesideItAndDelegatesToIt()
        {
            string message;
            // The out message is passed as the assertion's failure text, so a failed start reports
            // its reason.
            Assert.True(Connector.VerifyConnectorState(out message), message);
            Assert.True(Connector.IsInitialized);

            string result, filePath;
            Assert.False(PaymentFile.Send("Server=gp", "TWO", 7, out result, out filePath));
            Assert.Equal(HubNotAvailable, result);
            Assert.False(PaymentFile.ProcessResponse("Server=gp", "TWO", 7, out message));
            Assert.Equal(HubNotAvailable, message);
            bool withPrompt;
            Assert.False(new PaymentFile().CanDoActionInStatus(BatchAction.Resend, FileStatus.SendingFailed, out withPrompt));
            Assert.Equal(HubNotAvailable, Vcard.CancelCard("Server=gp", "TWO", 7));
            Assert.False(new VendorMasterFile().Generate("Server=gp", "TWO", true, out message));
            Assert.Equal(HubNotAvailable, message);

            var company = new CompanyConfiguration { BaseFolder = NewFolder() };
            // A retry file in the operations folder gives ProcessRetryFiles something to hand on,
            // so the provider's refusal is what the test sees.
            Directory.CreateDirectory(company.InPathVcardOperations);
            File.WriteAllText(Path.Combine(company.InPathVcardOperations, "_retry_ops1.csv"), "1");
            Assert.False(VcardOperation.ProcessRetryFiles("Server=gp", company, out message));
            Assert.Equal(HubNotAvailable, message);
        }

        [Fact]
        public void CryptographerRoundTripsUnderEachCypher()
        {
            foreach (var cypher in new[] { Cryptographer.Code.TripleDes128, Cryptographer.Code.Aes256 })
            {
                var cryptographer = new Cryptographer(cypher);
                var encrypted = cryptographer.Encrypt("Account 0012-3456 ");
                Assert.NotEqual("Account 0012-3456 ", encrypted);
                Assert.Equal("Account 0012-3456 ", cryptographer.Decrypt(encrypted));
            }

            // Under the Clear code, Encrypt returns the text unchanged while Decrypt trims it: "
            // key " goes in and "key" comes out.
            var clear = new Cryptographer(Cryptographer.Code.Clear);
            Assert.Equal(" key ", clear.Encrypt(" key "));
            Assert.Equal("key", clear.Decrypt(" key "));
        }

        [Fact]
        public void UtilsSplitsParsesSerializesAndFormats()
        {
            // A 14-digit value "55512345670012" splits into its first 10 digits as the phone and
            // its last 4 as the extension, with the leading zeros dropped ("0012" gives "12"). A
            // shorter value is returned whole as the phone, a 13-digit value gives an empty
            // extension, and all zeros give an empty phone.
            Assert.Equal("5551234567", Utils.PhonePart("55512345670012"));
            Assert.Equal("555123", Utils.PhonePart("555123"));
            Assert.Equal("", Utils.PhonePart("00000000000000"));
            Assert.Equal("12", Utils.ExtensionPart("55512345670012"));
            Assert.Equal("", Utils.ExtensionPart("5551234567001"));

            Uri baseUrl;
            string path;
            Assert.True(Utils.ParseUrl("https://hub.example.com/api/v2/files", out baseUrl, out path));
            Assert.Equal("https://hub.example.com/", baseUrl.ToString());
            Assert.Equal("/api/v2/files", path);
            // A URL that isn't https, such as ftp, is refused, and baseUrl is left null.
            Assert.False(Utils.ParseUrl("ftp://hub.example.com/api", out baseUrl, out path));
            Assert.Null(baseUrl);

            var company = new CompanyConfiguration { CompanyId = 2, CompanyName = "Fabrikam Société", BaseFolder = "/srv/meep" };
            // The XML round trip has to keep non-ASCII text and the numeric ID.
            var copy = company.ToXElement<CompanyConfiguration>().FromXElement<CompanyConfiguration>();
            Assert.Equal("Fabrikam Société", copy.CompanyName);
            Assert.Equal(2, copy.CompanyId);

            // '/' becomes '_' while the space stays. GP's empty date, 1900-01-01, formats as "",
            // and any other date formats with the given pattern.
            Assert.Equal("2026_12_14 batch", "2026/12/14 batch".ToFileName());
            Assert.Equal("", new DateTime(1900, 1, 1).DexDateToString("yyyy-MM-dd"));
            Assert.Equal("2026-12-14", new DateTime(2026, 12, 14).DexDateToString("yyyy-MM-dd"));
        }

        [Fact]
        public void ConfigFileAndRetryFilesFollowTheirRules()
        {
            var folder = NewFolder();
            var configFile = Path.Combine(folder, "MeepConnector_Config_Global.txt");
            // These five lines yield three entries. The ';' line and the line with no '=' are
            // skipped. The key is trimmed and so is the start of the value, but trailing spaces
            // stay ("30  "). Only the first '=' splits a line, so "Filter=a=b" gives "a=b".
            File.WriteAllLines(configFile, new[] { ";Provider=Old*.dll", "  Provider = Zalvario.Meep.Connector.Hub*.dll", "Filter=a=b", "no setting", "Timeout=30  " });
            var map = Deployment.ReadConfigFile(configFile);
            Assert.Equal(3, map.Count);
            Assert.Equal("Zalvario.Meep.Connector.Hub*.dll", map["Provider"]);
            Assert.Equal("a=b", map["Filter"]);
            Assert.Equal("30  ", map["Timeout"]);
            // A missing file gives an empty map rather than an exception.
            Assert.Empty(Deployment.ReadConfigFile(Path.Combine(folder, "missing.txt")));

            File.WriteAllText(Path.Combine(folder, "_retry_a.csv"), "a");
            File.WriteAllText(Path.Combine(folder, "_retry_b.csv"), "new b");
            File.WriteAllText(Path.Combine(folder, "b.csv"), "b");
            // "_retry_a.csv" is renamed to "a.csv" because no "a.csv" exists. "_retry_b.csv" is
            // left in place because "b.csv" already exists, and the old "b.csv" keeps its content.
            // Only renamed paths are returned.
            var moved = new CompanyConfiguration().GetRetryFiles(folder).ToList();
            Assert.Equal(new[] { Path.Combine(folder, "a.csv") }, moved);
            Assert.Equal("a", File.ReadAllText(Path.Combine(folder, "a.csv")));
            Assert.Equal("b", File.ReadAllText(Path.Combine(folder, "b.csv")));
            Assert.True(File.Exists(Path.Combine(folder, "_retry_b.csv")));
        }

        [Fact]
        public void DiagnosticsAndAFailedStartReachTheEventLog()
        {
            // A unique text lets this entry be told apart from earlier runs' entries in the shared
            // log.
            var text = "Diagnostic " + Guid.NewGuid();
            DiagnosticLog.Initialize();
            new DiagnosticLog { IncidentText = text, IncidentCode = 42 }.Log();

            // A connector beside a config file that repeats a key fails to start.
            var folder = NewFolder();
            var connectorFile = Path.Combine(folder, "Zalvario.Meep.Connector.dll");
            // Loaded with LoadFile from its own folder, the copy is a separate assembly with its
            // own statics. It starts beside the config file that repeats a key instead of the
            // test's own, so it fails to start while the test's Connector stays as it is.
            File.Copy(typeof(Connector).Assembly.Location, connectorFile);
            File.WriteAllLines(Path.Combine(folder, "MeepConnector_Config_Global.txt"), new[] { "Provider=A*.dll", "Provider=B*.dll" });
            var failedConnector = Assembly.LoadFile(connectorFile).GetType(typeof(Connector).FullName);
            var status = (string)failedConnector.GetProperty("StatusMessage").GetValue(null);
            Assert.False((bool)failedConnector.GetProperty("IsInitialized").GetValue(null));

            // Reading the "Zalvario" log requires that log to exist on the machine. Both the
            // diagnostic and the failed start's status message are looked for among its Error
            // entries.
            var entries = new EventLog("Zalvario").Entries.Cast<EventLogEntry>().ToList();
            var entry = entries.Single(e => e.Message == text);
            Assert.Equal(EventLogEntryType.Error, entry.EntryType);
            Assert.Equal(Utils.MeepDictionary, entry.CategoryNumber);
            Assert.Contains(entries, e => e.Message == status && e.EntryType == EventLogEntryType.Error);
        }

        [Fact]
        public void ConnectionsRefuseSqlLoginsAndHandBackIntegratedSecurity()
        {
            // Assert.Throws needs exactly Exception, not a subclass. A connection string with a
            // SQL login is refused with that exact message.
            var refused = Assert.Throws<Exception>(() => ConnectionFactory.GetConnection("Server=gp;Database=TWO;User ID=sa;Password=secret"));
            Assert.Equal("Connection to Dynamics GP failed", refused.Message);

            var connectionString = "Server=gp;Database=TWO;Integrated Security=True";
            // With integrated security, the connection comes back unopened and with the connection
            // string unchanged.
            var connection = ConnectionFactory.GetConnection(connectionString);
            Assert.Equal(connectionString, connection.ConnectionString);
            Assert.Equal(ConnectionState.Closed, connection.State);
        }
    }
}
