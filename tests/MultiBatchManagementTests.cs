/*
 * Tests the batch-management add-in against Dynamics forms. The class fixture writes two settings,
 * sets the user id and initializes the add-in once before any test in the class runs. The tests
 * then toggle the MppProcessing global to check that error messages and listed dialogs are
 * answered automatically. They also cover printer-name resolution and the indented trace log
 * written beside the add-in assembly. The processing flag is shared state that persists between
 * tests, so each test that depends on it sets it first.
 */
using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Microsoft.Dexterity.Applications;
using Microsoft.Dexterity.Bridge;
using Xunit;
using Zalvario.MultiBatchManagement;

namespace Program.Tests
{
    /// <summary>
    /// The batch-management add-in, created and initialized once as GP does, with printer
    /// redirect correction and tracing on. The printers come from the local cupsd (.ci/run).
    /// </summary>
    public class MultiBatchManagementFixture
    {
        public MultiBatchManagementFixture()
        {
            // The settings are saved before Initialize so the add-in sees redirect correction and
            // tracing already on when it starts.
            SetSetting("MMM_PrinterRedirectCorrection", "true");
            SetSetting("MMM_Tracing", "TRUE");
            Dynamics.Globals.UserId.Value = "sa";
            new GPAddIn().Initialize();
        }

        /// <summary>
        /// Writes a setting into the host's config, as an administrator edits it.
        /// </summary>
        public static void SetSetting(string key, string value)
        {
            var config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            // Removing the key first makes the new value replace any earlier entry.
            config.AppSettings.Settings.Remove(key);
            config.AppSettings.Settings.Add(key, value);
            config.Save(ConfigurationSaveMode.Modified);
            // Without the refresh, later AppSettings reads in this process would return the cached
            // section and miss the saved value.
            ConfigurationManager.RefreshSection("appSettings");
        }
    }

    public class MultiBatchManagementTests : IClassFixture<MultiBatchManagementFixture>
    {
        private const string EftMessage = "The EFT file already exists. Do you want to replace it?";

        /// <summary>
        /// Returns true only if the OK button was clicked while Open was running. The handler is
        /// removed afterwards so a later call cannot set this call's flag.
        /// </summary>
        private static bool ShowErrorMessage(string text)
        {
            var window = Dynamics.Forms.SyErrorMessage.SyErrorMessage;
            var pressed = false;
            EventHandler press = (sender, e) => pressed = true;
            window.OkButton.ClickAfterOriginal += press;
            window.LocalMessageString1.Value = text;
            window.LocalMessageString2.Value = " Continue?";
            window.Open();
            window.OkButton.ClickAfterOriginal -= press;
            return pressed;
        }

        [Fact]
        public void ErrorMessageIsAnsweredWithOkOnlyWhileProcessing()
        {
            MultiBatchManagement.Globals.MppProcessing.Value = false;
            // With processing off, nothing presses OK, so the window closes without the handler
            // firing.
            Assert.False(ShowErrorMessage("Posting is not complete."));

            MultiBatchManagement.Globals.MppProcessing.Value = true;
            Assert.True(ShowErrorMessage("Posting is not complete."));


            // A host whose config simulates processing: a new application domain with that config.
            var config = Path.Combine(Path.GetTempPath(), "simulate-processing.config");
            File.WriteAllText(config, "<configuration><appSettings><add key=\"MMM_Simulate_Processing_Mode\" value=\"TRUE\" /></appSettings></configuration>");
            // The new domain reads the simulate-processing setting from its own config file rather
            // than from the host's config. MppProcessing is not set in that domain.
            var setup = new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config };
            var host = AppDomain.CreateDomain("Simulated processing", null, setup);
            // The callback runs in the other domain, so its result comes back through domain data,
            // which GetData reads here before the domain is unloaded.
            host.DoCallBack(ShowErrorMessageInNewHost);
            Assert.True((bool)host.GetData("pressed"));
            AppDomain.Unload(host);
        }

        private static void ShowErrorMessageInNewHost()
        {
            new GPAddIn().Initialize();
            AppDomain.CurrentDomain.SetData("pressed", ShowErrorMessage("Posting is not complete."));
        }

        [Fact]
        public void ListedDialogsGetTheirButtonWhileProcessing()
        {
            var eft = Dynamics.Forms.CmEftGenerateFiles.CmEftGenerateFiles;
            var safePay = SafePay.Forms.MePpTransactions.MePpTransactions;
            var checks = ZalvarioMicr.Forms.PmPrintComputerChecks.PmPrintComputerChecks;

            MultiBatchManagement.Globals.MppProcessing.Value = true;
            // Matching ignores case and looks for the listed text within the message, so a
            // lower-cased EFT message with a "Batch PAY01: " prefix is still answered with
            // Button1.
            Assert.Equal(DialogResponse.Button1, eft.ShowModalDialog("Batch PAY01: " + EftMessage.ToLower()));
            Assert.Equal(DialogResponse.Button1, safePay.ShowModalDialog("PROCESS THE MARKED TRANSACTIONS NOW?"));
            Assert.Equal(DialogResponse.Button1, checks.ShowModalDialog("Are you sure that you want to end printing?"));
            // Only messages listed for a given form are answered. An alignment prompt and the
            // end-printing text shown on the EFT form both get no response.
            Assert.Equal(DialogResponse.None, checks.ShowModalDialog("Print the alignment form?"));
            Assert.Equal(DialogResponse.None, eft.ShowModalDialog("Are you sure that you want to end printing?"));

            // With processing off, even listed messages are left for the user.
            MultiBatchManagement.Globals.MppProcessing.Value = false;
            Assert.Equal(DialogResponse.None, eft.ShowModalDialog(EftMessage));
            Assert.Equal(DialogResponse.None, checks.ShowModalDialog("Are you sure that you want to end printing?"));
        }

        [Fact]
        public void RedirectedPrinterNamesResolveToInstalledPrinters()
        {
            var procedure = MultiBatchManagement.Forms.MppCompanyPrinters.Procedures.GetMmmPrinterInformation;
            // A redirect suffix is removed and the name is mapped to an installed printer. Text
            // after "-->" is trimmed and lower-cased. Empty input stays empty, and an unknown name
            // comes back trimmed but otherwise unchanged.
            Assert.Equal("branch_checks_printer", procedure.Invoke("checks_printer (redirect 3)"));
            Assert.Equal("hp_laserjet_4000", procedure.Invoke(" Office --> HP_LaserJet "));
            Assert.Equal("", procedure.Invoke(""));
            Assert.Equal("no_such_printer", procedure.Invoke("no_such_printer "));

            var about = MultiBatchManagement.Forms.MppAbout.About;
            about.LocalInfoField3.Value = "Revision 12";
            about.Open();
            // With redirect correction on, as set in the fixture, opening About appends "+PR" to
            // the info field.
            Assert.Equal("Revision 12+PR", about.LocalInfoField3.Value);

            MultiBatchManagement.Forms.MppCompanyPrinters.Main.Open();
            // Opening the printers window writes the resolved printer name to the log, quoted and
            // between tabs.
            Assert.Contains("\t'hp_laserjet_4000'\t", ReadLog());
        }

        [Fact]
        public void TraceGoesToTheLogBesideTheAssemblyInIndentedBlocks()
        {
            MultiBatchManagement.Globals.MppProcessing.Value = false;
            ShowErrorMessage("Traced message.");

            var lines = ReadLog().Split('\n');
            // The last Start row is used so earlier runs in the same log do not match. Rows inside
            // a Start/End block are indented four spaces, and the End row is not indented.
            var start = Array.FindLastIndex(lines, l => l.Contains("\tStart\tDynamics_SyErrorMessage_OpenBeforeOriginal\t"));
            Assert.StartsWith("    ", lines[start + 2]);
            Assert.Contains("\tMessage presented: 'Traced message. Continue?'\t", lines[start + 2]);
            Assert.Contains("\tEnd\tDynamics_SyErrorMessage_OpenBeforeOriginal\t", lines[start + 3]);
            Assert.False(lines[start + 3].StartsWith(" "));
            // Rows are stamped on a 24-hour clock, so afternoon rows sort after morning ones.
            Assert.Equal("2026-12-14 15:04:05.0000", new DateTime(2026, 12, 14, 15, 4, 5).ToString(Tools.NOW_DATETIME));
        }

        private static string ReadLog()
        {
            // The flush pushes buffered trace output to the file first. FileShare.ReadWrite lets
            // this stream open the log while the trace listener still holds it for writing.
            Trace.Flush();
            using (var stream = new FileStream(typeof(GPAddIn).Assembly.Location + ".log", FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                return new StreamReader(stream).ReadToEnd();
            }
        }
    }
}
