/*
 * Plays the part of Dynamics GP for the add-ins copied beside it. It first sets the user ID and
 * two message texts and hooks the error window's OK button. It then creates and initializes every
 * add-in class found in the DLLs of its own folder. After that it reads console lines until input
 * ends: the first word of each line picks a global to set or an event to raise, and the rest of
 * the line is that command's argument. Each command prints what the add-ins left behind.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.Dexterity.Applications;
using Microsoft.Dexterity.Applications.ZalvarioEnhancedEPayments;
using Microsoft.Dexterity.Bridge;

namespace GpHost
{
    /// <summary>
    /// Does Dynamics GP's part for the add-ins beside it: creates and initializes them, then
    /// raises the events named by the input lines and prints what came back.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Printed for any first word that no case below matches, an empty line included.
        /// </summary>
        private const string Usage = "Lines: processing on|off; suppress on|off; error <text>; dialog <window> <text>; printer <name>; open CompanyPrinters|About";

        public static void Main()
        {
            // These values are set before any add-in is initialized, so they are already in place
            // when Initialize runs.
            Dynamics.Globals.UserId.Value = "sa";
            var gpMessages = Functions.GetGpMessage.Messages;
            // These are the only texts that GetGpMessage can return here; any other message number
            // gives an empty string from the stub.
            gpMessages[11512] = "One or more of the selected payments have been reconciled. Continue?";
            gpMessages[11519] = "One or more of the selected payments were made by credit card. Continue?";
            var okPressed = false;
            // Only a click raised on this button sets the flag, for example through
            // ButtonField.RunValidate. The error command clears it just before Open, so what it
            // prints tells whether such a click came during that one Open.
            Dynamics.Forms.SyErrorMessage.SyErrorMessage.OkButton.ClickAfterOriginal += (sender, e) => okPressed = true;

            var folder = AppDomain.CurrentDomain.BaseDirectory;
            foreach (var file in Directory.GetFiles(folder, "*.dll"))
            {
                // IsClass leaves out the interface itself. CreateInstance needs a public
                // parameterless constructor on each matching class. Loading a file whose types
                // can't be resolved throws, and nothing here catches it.
                foreach (var type in Assembly.LoadFrom(file).GetTypes().Where(t => typeof(IDexterityAddIn).IsAssignableFrom(t) && t.IsClass))
                {
                    ((IDexterityAddIn)Activator.CreateInstance(type)).Initialize();
                    Console.WriteLine("Initialized " + type.FullName);
                }
            }

            string line;
            while ((line = Console.ReadLine()) != null)
            {
                // The count of 2 splits off only the first word. For "dialog PmVoidPayments Void
                // these?", words[0] is "dialog" and rest is "PmVoidPayments Void these?".
                var words = line.Split(new[] { ' ' }, 2);
                var rest = words.Length > 1 ? words[1] : "";
                switch (words[0])
                {
                    case "processing":
                        // Only the exact argument "on" gives true; "On", "yes" or nothing at all
                        // give false.
                        MultiBatchManagement.Globals.MppProcessing.Value = rest == "on";
                        break;
                    case "suppress":
                        Globals.MeepSuppressVoidMessages = rest == "on";
                        break;
                    case "error":
                        var errorWindow = Dynamics.Forms.SyErrorMessage.SyErrorMessage;
                        errorWindow.LocalMessageString1.Value = rest;
                        // The form is one shared instance, so the second string is cleared to keep
                        // text from an earlier command out of it.
                        errorWindow.LocalMessageString2.Value = "";
                        okPressed = false;
                        errorWindow.Open();
                        Console.WriteLine(okPressed ? "OK pressed" : "Left to the user");
                        break;
                    case "dialog":
                        var parts = rest.Split(new[] { ' ' }, 2);
                        // Window throws for a name it doesn't list, and nothing here catches that
                        // exception. The printed response is None unless an add-in's
                        // BeforeModalDialog handler set one.
                        Console.WriteLine("Response: " + Window(parts[0]).ShowModalDialog(parts.Length > 1 ? parts[1] : ""));
                        break;
                    case "printer":
                        // The rest of the line goes in as the in-out printer name, and the value
                        // printed is whatever the after-original handlers left in it.
                        var printer = MultiBatchManagement.Forms.MppCompanyPrinters.Procedures.GetMmmPrinterInformation.Invoke(rest);
                        Console.WriteLine("Printer: '" + printer + "'");
                        break;
                    case "open":
                        if (rest == "About")
                        {
                            var about = MultiBatchManagement.Forms.MppAbout.About;
                            // The field is set to a known value before Open, so the printed value
                            // shows whether an add-in changed it while the window's open events
                            // ran.
                            about.LocalInfoField3.Value = "Revision";
                            about.Open();
                            Console.WriteLine("About: " + about.LocalInfoField3.Value);
                        }
                        else
                        {
                            // Any argument other than "About", an empty one included, opens
                            // Company Printers.
                            MultiBatchManagement.Forms.MppCompanyPrinters.Main.Open();
                            Console.WriteLine("Company Printers opened");
                        }
                        break;
                    default:
                        Console.WriteLine(Usage);
                        break;
                }
            }
        }

        /// <summary>
        /// Maps each window name that the dialog command accepts to that window's single stub
        /// instance.
        /// </summary>
        private static WindowBase Window(string name)
        {
            switch (name)
            {
                case "CmEftGenerateFiles": return Dynamics.Forms.CmEftGenerateFiles.CmEftGenerateFiles;
                case "PmVoidPayments": return Dynamics.Forms.PmVoidPayments.PmVoidPayments;
                case "PmVoidVouchers": return Dynamics.Forms.PmVoidVouchers.PmVoidVouchers;
                case "MePpTransactions": return SafePay.Forms.MePpTransactions.MePpTransactions;
                case "PmPrintComputerChecks": return ZalvarioMicr.Forms.PmPrintComputerChecks.PmPrintComputerChecks;
                default: throw new ArgumentException("Unknown window " + name);
            }
        }
    }
}
