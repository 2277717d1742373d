/*
 * Hooks a Dexterity host application in three ways: while Is_MMM_Processing is true it answers
 * modal dialogs and error messages on several forms automatically, and when enabled it rewrites
 * printer names returned by a printer lookup procedure to a printer installed on this PC. The
 * constructor reads appSettings once, for the redirect flag and key and for whether to attach a
 * text-file trace listener that every Tools.ME_Trace call then writes to. Initialize attaches all
 * handlers, and it must run first. Each dialog handler passes its product number to
 * Compare_BeforeModalDialog, which rebuilds the message table from the embedded XML on every call,
 * while resolved printer names are cached for the life of the instance in printerRedirect.
 */
using Microsoft.Dexterity.Applications;
using Microsoft.Dexterity.Applications.MultiBatchManagementDictionary;
using Microsoft.Dexterity.Bridge;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.Drawing.Printing;
using System.IO;
using System.Xml;

namespace Zalvario.MultiBatchManagement
{
    [SupportedDexPlatforms(Microsoft.Dexterity.Bridge.DexPlatforms.DesktopClient |
                           Microsoft.Dexterity.Bridge.DexPlatforms.WebClient)]
    public class GPAddIn : IDexterityAddIn
    {
        /// <summary>
        /// Assigned only when tracing is enabled in the constructor; otherwise left null.
        /// </summary>
        private readonly string         MMM_TRACING_DLL_NAME;
        private readonly string         MMM_TRACING_DLL_VERSION;
        /// <summary>
        /// Lower-cased marker searched for in lower-cased printer names; it is "(redirect" when the
        /// redirect key is blank and empty when the redirect feature is off.
        /// </summary>
        private readonly string         MMM_REDIRECT_VALUE;
        
        // Product numbers (by default: SANSCOL product = 0).
        private const Int32 DYNAMICS_PRODUCT_ID = 0;
        /// <summary>
        /// Matched against the Dictionary id attribute in the embedded XML when the
        /// MePpTransactions dialog hook looks up messages.
        /// </summary>
        private const Int32 SAFEPAY_PRODUCT_ID  = 1235;
        /// <summary>
        /// Matched against the Dictionary id attribute for messages raised on the
        /// PmPrintComputerChecks form.
        /// </summary>
        private const Int32 MICR_PRODUCT_ID     = 9008;

        // Configuration variables for Launch.config.
        private const String CONFIG_SIMULATE_PROCESSING_MODE  = "MMM_Simulate_Processing_Mode";
        /// <summary>
        /// Read with ToUpper but without Trim, so only the exact text "true" in any letter case
        /// turns tracing on.
        /// </summary>
        private const String CONFIG_TRACING                   = "MMM_Tracing";
        private const String CONFIG_PRINTER_REDIRECT          = "MMM_PrinterRedirectCorrection";
        /// <summary>
        /// Optional override for MMM_REDIRECT_VALUE; it is trimmed and lower-cased before use.
        /// </summary>
        private const String CONFIG_REDIRECT_KEY              = "MMM_RedirectIdentifier";

        // Printer related variables.
        private Dictionary<string, string> printerRedirect = new Dictionary<string, string>() { };
        /// <summary>
        /// Fixed in the constructor; it decides both whether the printer and About hooks are
        /// attached and whether the About window gets its suffix.
        /// </summary>
        bool activatePrinterRedirectCorrection;

        // Tracing.
        private TextWriterTraceListener textTraceListener;
        /// <summary>
        /// Per-instance cache mapping a lower-cased, trimmed printer name to the name handed back
        /// to the host, so each distinct name is resolved against installed printers at most once.
        /// </summary>
        private List<string> traceStack = new List<string>();

        /// <summary>
        /// Constructor to instantiate complex global variables.
        /// </summary>
        public GPAddIn()
        {
            // Read Configurations from Launch.config --------------------------
            activatePrinterRedirectCorrection = ReadSetting(CONFIG_PRINTER_REDIRECT).Item2.Trim().ToLower() == "true";

            // Set the Printer's "Redirect Identifier" per Launch.config.
            if (activatePrinterRedirectCorrection)
            {
                // ReadSetting never returns a null Item2, so a missing key gives an empty string
                // here and falls back to the default marker.
                var config_RedirectKey           = ReadSetting(CONFIG_REDIRECT_KEY).Item2.Trim().ToLower();
                // A non-empty marker is required: IndexOf with an empty string returns 0, which
                // would cut every printer name to nothing in the redirect handler.
                MMM_REDIRECT_VALUE               = (String.IsNullOrEmpty(config_RedirectKey)) ? "(redirect" : config_RedirectKey;
            }
            else
            {
                MMM_REDIRECT_VALUE               = String.Empty;
            }

            // Create Tracing File, if requested.
            if (ReadSetting(CONFIG_TRACING).Item2.ToUpper() == "TRUE")
            {
                var st = new StackTrace();
                // Frame 0 is this constructor, so the module is the one holding this class.
                MMM_TRACING_DLL_NAME             = st.GetFrames()[0].GetMethod().Module.Name;
                MMM_TRACING_DLL_VERSION          = typeof(GPAddIn).Assembly.GetName().Version.ToString();
                // The log sits beside the assembly under its full file name plus ".log", e.g.
                // "Zalvario.MultiBatchManagement.dll.log".
                textTraceListener                = new TextWriterTraceListener(String.Format("{0}.log", st.GetFrames()[0].GetMethod().Module.FullyQualifiedName));
                // Trace.Listeners is process-wide, so from here on every Trace.WriteLine issued
                // through Tools.ME_Trace also lands in this file.
                Trace.Listeners.Add(textTraceListener);
            }
        }

        /// <summary>
        /// Determines is MPP is processing to execute diferent events.
        /// </summary>
        private bool Is_MMM_Processing
        {
            get
            {
                // Starts from the host dictionary's processing flag; the config setting below can
                // only force it to true.
                var isMppProcessing = Microsoft.Dexterity.Applications.MultiBatchManagement.Globals.MppProcessing.Value;

                // READ @ Launch.config
                var configName_Simulate  = string.Empty;
                // ReadSetting already absorbs ConfigurationErrorsException, so this catch handles
                // any other failure, and that failure forces false even when the host flag was
                // true.
                try
                {

                    if (ReadSetting(CONFIG_SIMULATE_PROCESSING_MODE).Item2.ToUpper() == "TRUE")
                    {
                        configName_Simulate  = "(Set TRUE by CONFIG)";
                        isMppProcessing      = true;
                    }

                }
                catch (Exception)
                {
                    configName_Simulate  = "(Set FALSE by Exception)";
                    isMppProcessing      = false;
                }

                // Evaluated on each read, so every handler that checks the state also logs it
                // together with the reason for any override.
                Tools.ME_Trace(String.Format("Is_MMM_Processing == {0} {1}", isMppProcessing.ToString(), configName_Simulate));
                return isMppProcessing;
            }
        }

        /// <summary>
        /// Initialize Dynamics AddIn.
        /// </summary>
        public void Initialize()
        {
            // Start logs the calling method's name and then indents; the matching End unindents
            // first, so nested calls appear as nested blocks in the log.
            Tools.ME_Trace(Tools.TraceIndent.Start);

            Boolean isMMM_Processing = Is_MMM_Processing;

            // Hold / Resume event EVERY 'OK' button click from Dynamics GP.
            Microsoft.Dexterity.Applications.Dynamics.Forms.SyErrorMessage.SyErrorMessage.OpenBeforeOriginal += new System.ComponentModel.CancelEventHandler(Dynamics_SyErrorMessage_OpenBeforeOriginal);
            // Only the CmEftGenerateFiles form's dialogs are matched against the product 0
            // messages.
            Microsoft.Dexterity.Applications.Dynamics.Forms.CmEftGenerateFiles.CmEftGenerateFiles.BeforeModalDialog += new EventHandler<BeforeModalDialogEventArgs>(Dynamics_BeforeModalDialog);

            // Safe Pay
            try
            {
                // Keeping the dictionary-specific references inside their own methods means a
                // type-load failure surfaces when that method is compiled on call, inside this
                // try, instead of stopping Initialize as a whole.
                SafePayInitialize();
            }
            catch (Exception ex)
            {
                Tools.ME_Trace(String.Format("Safe Pay dll not found. Error message:\t'{0}'", ex.Message));
            }

            // MICR
            try
            {
                // Runs whether or not the previous block threw, so either optional dictionary can
                // be hooked without the other.
                MicrInitialize();
            }
            catch (Exception ex)
            {
                Tools.ME_Trace(String.Format("MICR dll not found. Error message:\t'{0}'", ex.Message));
            }

            Tools.ME_Trace(Tools.TraceIndent.End);
        }

        /// <summary>
        /// Initializes Safe Pay - if dll exists.
        /// </summary>
        private void SafePayInitialize()
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);
            // After this hook is attached, dialogs opened from MePpTransactions are checked
            // against the product 1235 messages.
            Microsoft.Dexterity.Applications.SafePay.Forms.MePpTransactions.MePpTransactions.BeforeModalDialog += new EventHandler<BeforeModalDialogEventArgs>(SafePay_Transactions_BeforeModalDialog);
            Tools.ME_Trace("Safe Pay dll Found. Safe Pay event triggerss are attached.");
            Tools.ME_Trace(Tools.TraceIndent.End);
        }

        /// <summary>
        /// Initializes MICR - if dll exists.
        /// </summary>
        private void MicrInitialize()
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            // MICR changes.
            Microsoft.Dexterity.Applications.ZalvarioMicr.Forms.PmPrintComputerChecks.PmPrintComputerChecks.BeforeModalDialog += new EventHandler<BeforeModalDialogEventArgs>(PmPrintComputerChecks_BeforeModalDialog);

            // Redirect Printer changes
            if (activatePrinterRedirectCorrection)
            {
                // Runs after the host procedure has filled its parameters, so the handler sees the
                // printer name already chosen and may replace it.
                Microsoft.Dexterity.Applications.MultiBatchManagement.Forms.MppCompanyPrinters.Procedures.GetMmmPrinterInformation.InvokeAfterOriginal  += new MppCompanyPrintersForm.GetMmmPrinterInformationProcedure.InvokeEventHandler(GetMmmPrinterInformation_InvokeAfterOriginal);
                // Only logs installed printers for diagnosis; it never cancels the open.
                Microsoft.Dexterity.Applications.MultiBatchManagement.Forms.MppCompanyPrinters.Main.OpenBeforeOriginal         += new System.ComponentModel.CancelEventHandler(CompanyPrinters_Main_OpenBeforeOriginal);
                Microsoft.Dexterity.Applications.MultiBatchManagement.Forms.MppAbout.About.OpenAfterOriginal                   += new EventHandler(About_OpenAfterOriginal);
            }

            Tools.ME_Trace("Zalvario MICR dll Found. MICR event triggers are attached.");
            Tools.ME_Trace(Tools.TraceIndent.End);
        }

        // ------------------------------
        // START::Redirected Printer Event.
        // ------------------------------
        /// <summary>
        /// Forces 'About' MMM window to display specific as last revision.
        /// </summary>
        void About_OpenAfterOriginal(object sender, EventArgs e)
        {
            if (activatePrinterRedirectCorrection)
            {
                // Appended each time the window opens, after the original open script has filled
                // the field.
                Microsoft.Dexterity.Applications.MultiBatchManagement.Forms.MppAbout.About.LocalInfoField3.Value += "+PR";
            }
        }

        /// <summary>
        /// Traces the printers installed on the PC for the current user.
        /// </summary>
        void CompanyPrinters_Main_OpenBeforeOriginal(object sender, EventArgs e)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            // Rows for individual printers are written without flushing; the End marker that
            // follows flushes them all together.
            Tools.ME_Trace(String.Format("{0}'s Printer List:", Microsoft.Dexterity.Applications.Dynamics.Globals.UserId.Value));
            foreach (var printer in PrinterSettings.InstalledPrinters)
            {
                Tools.ME_Trace(false, "'" + printer + "'");
            }

            Tools.ME_Trace(Tools.TraceIndent.End);
        }
        
        /// <summary>
        /// Forces real printer device name currently installed on the PC.
        /// </summary>
        void GetMmmPrinterInformation_InvokeAfterOriginal(object sender, MppCompanyPrintersForm.GetMmmPrinterInformationProcedure.InvokeEventArgs e)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            // Holds the trimmed name as received, kept for the exact-or-redirected log line at the
            // end.
            var printedPrinter   = e.inoutParam5.Trim();
            // The lower-cased key makes both the cache and the matching below case-insensitive.
            var printedPrinterKY = printedPrinter.ToLower();

            // Letting go "UnFound" printers.
            if (!String.IsNullOrEmpty(printedPrinterKY))
            {
                var printedPc = string.Empty;
                // A cached name skips straight to the assignment below, so later lookups do not
                // scan the installed printers again.
                if (!printerRedirect.TryGetValue(printedPrinterKY, out printedPc))
                {
                    // Save the found printer to only process once per DEX session.
                    printerRedirect.Add(printedPrinterKY, e.inoutParam5.Trim());

                    // Comparing "user custom printers" with "real local installed printers".
                    #region ME_Content.
                    var userPrinterName = printedPrinterKY;
                    // Example: "Office Laser (Redirect 3)" becomes "office laser (redirect 3)"
                    // here; the marker is found at 13, leaving "office laser".
                    var position        = userPrinterName.IndexOf(MMM_REDIRECT_VALUE);
                    if (position >= 0)
                    {
                        userPrinterName = userPrinterName.Substring(0, position).Trim();
                    }
                    var INDICATOR_FOR_REDIRECT  = "-->";
                    // Keeps only the text after "-->"; for example "pc7 --> hp 400" becomes "hp
                    // 400".
                    position                    = userPrinterName.IndexOf(INDICATOR_FOR_REDIRECT);
                    if (position >= 0)
                    {
                        userPrinterName         = userPrinterName.Substring(position + INDICATOR_FOR_REDIRECT.Length).Trim();
                    }
                    #endregion

                    // Starts below any real index, so the first installed printer containing the
                    // name is always taken.
                    var previousMatchedLocation = -1;
                    foreach (string pc in PrinterSettings.InstalledPrinters)
                    {
                        // Installed printers whose name contains the user's printer name.
                        if (pc.ToLower().Contains(userPrinterName))
                        {
                            // Keeps the match found furthest into the installed printer name.
                            var tmpPosition = pc.ToLower().IndexOf(userPrinterName);
                            // Because the comparison is strictly greater, a later printer whose
                            // match sits at the same index does not replace an earlier one.
                            // Example: with "hp 400", "\\srv\hp 400" (match at 6) replaces "hp 400
                            // local" (match at 0).
                            if (tmpPosition > previousMatchedLocation)
                            {
                                previousMatchedLocation = tmpPosition;
                                printerRedirect.Remove(printedPrinterKY);
                                // With no match, the cache keeps the trimmed original name, so the
                                // host receives its own name back without surrounding spaces.
                                printerRedirect.Add(printedPrinterKY, pc.Trim());
                            }
                        }
                    }
                }
                // Applies the cached or newly resolved name. An empty incoming name skips this
                // step and leaves the parameter unchanged.
                e.inoutParam5 = printerRedirect[printedPrinterKY];
            }

            // Equal only when no redirect happened and the incoming name had no surrounding
            // whitespace.
            if (printedPrinter == e.inoutParam5)
            {
                Tools.ME_Trace(String.Format("{0}'s Exact Printer found: '{1}'", Microsoft.Dexterity.Applications.Dynamics.Globals.UserId.Value, printedPrinter));
            }
            else
            {
                Tools.ME_Trace(String.Format("{0}'s Printer '{1}' redirected to '{2}'", Microsoft.Dexterity.Applications.Dynamics.Globals.UserId.Value, printedPrinter, e.inoutParam5));
            }

            Tools.ME_Trace(Tools.TraceIndent.End);
        }
        // ------------------------------
        // END::Redirected Printer Event.
        // ------------------------------

        /// <summary>
        /// Forces press 'OK' on Dynamic's error message.
        /// </summary>
        void Dynamics_SyErrorMessage_OpenBeforeOriginal(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            // The two message parts are joined with nothing in between, and the result is used
            // only for the trace text.
            String coreMessage = String.Format("{0}{1}", 
                Microsoft.Dexterity.Applications.Dynamics.Forms.SyErrorMessage.SyErrorMessage.LocalMessageString1.Value, 
                Microsoft.Dexterity.Applications.Dynamics.Forms.SyErrorMessage.SyErrorMessage.LocalMessageString2.Value);
            var traceMessage = String.Format("Message presented: '{0}'", coreMessage);

            // Outside processing, the message window opens normally and needs the user's input.
            if (Is_MMM_Processing)
            {
                // Runs the OK button's validate script as if the button were pressed; the open
                // itself is not cancelled.
                Microsoft.Dexterity.Applications.Dynamics.Forms.SyErrorMessage.SyErrorMessage.OkButton.RunValidate();
                traceMessage = String.Format("Message auto-handled: '{0}'", coreMessage);
            }

            Tools.ME_Trace(traceMessage);
            Tools.ME_Trace(Tools.TraceIndent.End);
        }

        /// <summary>
        /// Checks for 'modal' messages by Product ID ('Dictionary ID').
        /// NOTE: All needs to be 'TEXT', 'TRIMED', and 'UPPERCASE'.
        /// </summary>
        void Dynamics_BeforeModalDialog(object sender, BeforeModalDialogEventArgs e)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            var message     = e.Message;
            var traceText   = String.Format("Message presented: '{0}'", message);
            // Leaves e.Response untouched unless a configured message matched, so unmatched
            // dialogs are shown as usual.
            var tupleAction = Compare_BeforeModalDialog(DYNAMICS_PRODUCT_ID, e.Message);
            if (tupleAction.Item1)
            {
                // Setting Response answers the dialog with that button in place of the user.
                e.Response  = tupleAction.Item2;
                traceText   = String.Format("Message auto-handled. Button: {0}; Message: '{1}'", tupleAction.Item2.ToString(), message);
            }

            Tools.ME_Trace(traceText);
            Tools.ME_Trace(Tools.TraceIndent.End);
        }

        /// <summary>
        /// Checks for 'modal' messages by Product ID ('Dictionary ID').
        /// NOTE: All needs to be 'TEXT', 'TRIMED', and 'UPPERCASE'.
        /// </summary>
        void SafePay_Transactions_BeforeModalDialog(object sender, BeforeModalDialogEventArgs e)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            var message     = e.Message;
            var traceText   = String.Format("Message presented: '{0}'", message);
            // Same flow as the product 0 handler, but with the message set selected by
            // SAFEPAY_PRODUCT_ID.
            var tupleAction = Compare_BeforeModalDialog(SAFEPAY_PRODUCT_ID, e.Message);
            if (tupleAction.Item1)
            {
                e.Response = tupleAction.Item2;   // DialogResponse.[Button1|Button2;etc... | AbortRetryIgnore | Cancel; etc...]
                traceText = String.Format("Message auto-handled. Button: {0}; Message: '{1}'", tupleAction.Item2.ToString(), message);
            }

            Tools.ME_Trace(traceText);
            Tools.ME_Trace(Tools.TraceIndent.End);
        }

        /// <summary>
        /// Checks for 'modal' messages by Product ID ('Dictionary ID').
        /// NOTE: All needs to be 'TEXT', 'TRIMED', and 'UPPERCASE'.
        /// </summary>
        void PmPrintComputerChecks_BeforeModalDialog(object sender, BeforeModalDialogEventArgs e)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            var message     = e.Message;
            var traceText   = String.Format("Message presented: '{0}'", message);
            // Same flow again, with the message set selected by MICR_PRODUCT_ID.
            var tupleAction = Compare_BeforeModalDialog(MICR_PRODUCT_ID, e.Message);
            if (tupleAction.Item1)
            {
                e.Response = tupleAction.Item2;   // DialogResponse.[Button1|Button2;etc... | AbortRetryIgnore | Cancel; etc...]
                traceText = String.Format("Message auto-handled. Button: {0}; Message: '{1}'", tupleAction.Item2.ToString(), message);
            }

            Tools.ME_Trace(traceText);
            Tools.ME_Trace(Tools.TraceIndent.End);
        }

        /// <summary>
        /// Returns (true, button) when processing is active and the message contains one of the
        /// configured texts for the product; otherwise it returns false.
        /// </summary>
        private Tuple<Boolean, DialogResponse> Compare_BeforeModalDialog(Int32 IN_ProductID, String IN_Message)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);
            Tools.ME_Trace(String.Format("Product ID '{0}': ?? Suppress message '{1}' ??", IN_ProductID.ToString(), IN_Message));
            
            // true  => Processed and suppressed on the MsgBox before being handled by the second BeforeModalDialog_&_OpenBeforeOriginal event.
            // false => Should show the message and and have it handled by the second BeforeModalDialog_&_OpenBeforeOriginal event.
            var traceMessage     = String.Format("No messages to compare for Product ID: '{0}'", IN_ProductID.ToString());
            // The -1 response is never applied, because every caller reads Item2 only when Item1
            // is true.
            var tupleReturnValue = new Tuple<Boolean, DialogResponse>(false, (DialogResponse)(-1));

            // Outside processing the XML is not loaded at all, and the result stays false.
            if (Is_MMM_Processing)
            {
                // XPath SELECT.
                var dictXML = LoadResourceXMLMessages(IN_ProductID);

                // LoadResourceXMLMessages always returns a dictionary, so a product with no
                // entries simply leaves the loop empty.
                if (dictXML != null)
                {
                    traceMessage     = String.Format("Message not found to auto-handle: '{0}'", IN_Message);
                    // Keys were upper-cased when loaded, so containment is checked without regard
                    // to case. Example: "Batch is EMPTY." matches a key "IS EMPTY".
                    var upperMessage = IN_Message.ToUpper();
                    foreach (var xmlPair in dictXML)
                    {
                        // The loop has no break, so when several texts match, the last one
                        // enumerated decides the button.
                        if (upperMessage.Contains(xmlPair.Key))
                        {
                            tupleReturnValue = new Tuple<Boolean, DialogResponse>(true, xmlPair.Value);
                            traceMessage     = String.Format("Message auto-handled. Button: {0}; Message: '{1}'", xmlPair.Value.ToString(), IN_Message);
                        }
                    }
                }
            }

            Tools.ME_Trace(traceMessage);
            Tools.ME_Trace(Tools.TraceIndent.End);
            // Exceptions from loading or parsing the XML are not caught here and reach the calling
            // dialog handler.
            return tupleReturnValue;
        }

        /// <summary>
        /// Reads from the XML resource all the MMM User defined messages that are
        /// auto-handled, with the button that answers them.
        /// NOTE: Case Insensitive.
        /// </summary>
        public Dictionary<String, DialogResponse> LoadResourceXMLMessages(Int32 IN_DictionaryID)
        {
            Tools.ME_Trace(Tools.TraceIndent.Start);

            var returnDictMessages = new Dictionary<String, DialogResponse>();
            var doc = new XmlDocument();
            // With no resolver, the document loads without fetching any external DTD or entity.
            doc.XmlResolver = null;

            // Parsed from the embedded string resource on every call, so nothing is cached between
            // dialogs.
            doc.Load(new StringReader(Zalvario.MultiBatchManagement.Properties.Resources.StringList));
            // Example: product 1235 selects /Application/Dictionary[@id='1235']/Message.
            var nodeList = doc.SelectNodes(String.Format("/Application/Dictionary[@id='{0}']/Message", IN_DictionaryID));
            foreach (XmlNode node in nodeList)
            {
                // A Message node without a DialogText or DialogResponse child makes the indexer
                // return null, and reading InnerText then throws NullReferenceException.
                var dialogText = node["DialogText"].InnerText;  // The message... What is being shown.
                // NOTE: Always 'Capitalized': 'Button1', 'AbortRetryIgnore'.
                var dialogButton   = String.Format("Button{0}", node["DialogResponse"].InnerText);  // The response from the first 'BeforeModalDialog' event for that message.
                // The parse ignores case, but a name that matches no DialogResponse member throws
                // ArgumentException. Example: a response text of "2" becomes "Button2".
                var parsedResponse = (Microsoft.Dexterity.Bridge.DialogResponse)Enum.Parse(typeof(DialogResponse), dialogButton, true);
                Tools.ME_Trace(String.Format("Action: {0}\tMessage: '{1}'", dialogButton, dialogText));
                // Two messages whose texts differ only in case collide here, and Add throws
                // ArgumentException.
                returnDictMessages.Add(dialogText.ToUpper(), parsedResponse);
            }

            Tools.ME_Trace(Tools.TraceIndent.End);
            return returnDictMessages;
        }

        /// <summary>
        /// Static wrapper for the ConfigurationManager.
        /// </summary>
        private static Tuple<bool, string> ReadSetting(string key)
        {
            // Item1 reports whether the configuration could be read, while Item2 is never null;
            // the callers in this class use only Item2.
            var result = new Tuple<bool, string>(false, "");

            try
            {
                var appSettings = ConfigurationManager.AppSettings;
                var value = appSettings[key];
                // A missing key is reported as read successfully with an empty value, so callers
                // cannot tell it apart from a blank setting.
                if (value == null)
                {
                    // Leave as default value
                    value = "";
                }

                // Reached whenever AppSettings could be read, whether or not the key exists.
                result = new Tuple<bool, string>(true, value);
            }
            catch (ConfigurationErrorsException)
            {
                // Stick with default value
            }

            // On a configuration error the result is (false, ""), which callers treat the same as
            // a disabled setting.
            return result;
        }
    }
}
