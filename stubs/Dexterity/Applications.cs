// Stand-in for Dynamics GP's application assemblies: the forms, procedures, functions and
// globals of the dictionaries that the add-ins use, with only what the add-ins touch.
using System;
using System.Collections.Generic;
using Microsoft.Dexterity.Bridge;

namespace Microsoft.Dexterity.Applications
{
    using DynamicsDictionary;
    using MultiBatchManagementDictionary;
    using SafePayDictionary;
    using ZalvarioMicrDictionary;

    /// <summary>
    /// The Dynamics dictionary (product 0).
    /// </summary>
    public static class Dynamics
    {
        public static class Forms
        {
            public static SyErrorMessageForm SyErrorMessage { get; } = new SyErrorMessageForm();

            public static CmEftGenerateFilesForm CmEftGenerateFiles { get; } = new CmEftGenerateFilesForm();

            public static PmVoidPaymentsForm PmVoidPayments { get; } = new PmVoidPaymentsForm();

            public static PmVoidVouchersForm PmVoidVouchers { get; } = new PmVoidVouchersForm();
        }

        public static class Globals
        {
            /// <summary>
            /// This holds only what the host sets. In GP this global carries the logged-in user's
            /// ID.
            /// </summary>
            public static Field<string> UserId { get; } = new Field<string>();
        }
    }

    /// <summary>
    /// The multi-batch management dictionary.
    /// </summary>
    public static class MultiBatchManagement
    {
        public static class Forms
        {
            public static MppCompanyPrintersForm MppCompanyPrinters { get; } = new MppCompanyPrintersForm();

            public static MppAboutForm MppAbout { get; } = new MppAboutForm();
        }

        public static class Globals
        {
            public static Field<bool> MppProcessing { get; } = new Field<bool>();
        }
    }

    /// <summary>
    /// The SafePay dictionary (product 1235).
    /// </summary>
    public static class SafePay
    {
        public static class Forms
        {
            public static MePpTransactionsForm MePpTransactions { get; } = new MePpTransactionsForm();
        }
    }

    /// <summary>
    /// The MICR dictionary (product 9008).
    /// </summary>
    public static class ZalvarioMicr
    {
        public static class Forms
        {
            public static PmPrintComputerChecksForm PmPrintComputerChecks { get; } = new PmPrintComputerChecksForm();
        }
    }
}

namespace Microsoft.Dexterity.Applications.DynamicsDictionary
{
    public class SyErrorMessageForm
    {
        public SyErrorMessageWindow SyErrorMessage { get; } = new SyErrorMessageWindow();

        public class SyErrorMessageWindow : WindowBase
        {
            public Field<string> LocalMessageString1 { get; } = new Field<string>();

            public Field<string> LocalMessageString2 { get; } = new Field<string>();

            public ButtonField OkButton { get; } = new ButtonField();
        }
    }

    public class CmEftGenerateFilesForm
    {
        public WindowBase CmEftGenerateFiles { get; } = new WindowBase();
    }

    public class PmVoidPaymentsForm
    {
        public WindowBase PmVoidPayments { get; } = new WindowBase();
    }

    public class PmVoidVouchersForm
    {
        public WindowBase PmVoidVouchers { get; } = new WindowBase();
    }
}

namespace Microsoft.Dexterity.Applications.MultiBatchManagementDictionary
{
    public class MppCompanyPrintersForm
    {
        public WindowBase Main { get; } = new WindowBase();

        public MppCompanyPrintersProcedures Procedures { get; } = new MppCompanyPrintersProcedures();

        public class MppCompanyPrintersProcedures
        {
            public GetMmmPrinterInformationProcedure GetMmmPrinterInformation { get; } = new GetMmmPrinterInformationProcedure();
        }

        public class GetMmmPrinterInformationProcedure
        {
            public delegate void InvokeEventHandler(object sender, InvokeEventArgs e);

            public event InvokeEventHandler InvokeAfterOriginal;

            /// <summary>
            /// Runs the procedure and returns its printer name as the add-ins leave it.
            /// </summary>
            public string Invoke(string inoutParam5)
            {
                // No procedure script runs here. The argument comes back unchanged unless an
                // after-original handler rewrites it. In GP, the procedure's own code runs first
                // and the after-original handlers see its result.
                var e = new InvokeEventArgs { inoutParam5 = inoutParam5 };
                InvokeAfterOriginal?.Invoke(this, e);
                return e.inoutParam5;
            }

            public class InvokeEventArgs : EventArgs
            {
                public string inoutParam5 { get; set; }
            }
        }
    }

    public class MppAboutForm
    {
        public AboutWindow About { get; } = new AboutWindow();

        public class AboutWindow : WindowBase
        {
            public Field<string> LocalInfoField3 { get; } = new Field<string>();
        }
    }
}

namespace Microsoft.Dexterity.Applications.SafePayDictionary
{
    public class MePpTransactionsForm
    {
        public WindowBase MePpTransactions { get; } = new WindowBase();
    }
}

namespace Microsoft.Dexterity.Applications.ZalvarioMicrDictionary
{
    public class PmPrintComputerChecksForm
    {
        public WindowBase PmPrintComputerChecks { get; } = new WindowBase();
    }
}

namespace Microsoft.Dexterity.Applications.ZalvarioEnhancedEPayments
{
    /// <summary>
    /// The enhanced e-payments dictionary's globals; the host sets them.
    /// </summary>
    public static class Globals
    {
        public static bool MeepSuppressVoidMessages { get; set; }
    }

    public static class Functions
    {
        public static GetGpMessageFunction GetGpMessage { get; } = new GetGpMessageFunction();

        public class GetGpMessageFunction
        {
            /// <summary>
            /// GP's message table by number; the host fills it.
            /// </summary>
            public Dictionary<short, string> Messages { get; } = new Dictionary<short, string>();

            public string Invoke(FieldReadOnly<short> messageNumber)
            {
                string text;
                return Messages.TryGetValue(messageNumber.Value, out text) ? text : "";
            }
        }
    }
}
