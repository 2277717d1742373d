/*
 * Automatically answers two void-related message dialogs on the void payments and void vouchers
 * windows. Initialize attaches one shared handler to both windows' BeforeModalDialog events. While
 * the global suppression flag is set, that handler compares each dialog's text with two messages
 * fetched by number and, on a match, sets the response to Ok.
 */
namespace MeepConnectorInterface
{
    using System;
    using Microsoft.Dexterity.Bridge;
    using Microsoft.Dexterity.Applications.ZalvarioEnhancedEPayments;

    public class GPAddIn : Microsoft.Dexterity.Bridge.IDexterityAddIn
    {
        public const int MSG_CONTAIN_RECONCILED_PAYMENTS = 11512;
        public const int MSG_CONTAIN_CC_PAYMENTS = 11519;

        public void Initialize()
        {
            Microsoft.Dexterity.Applications.Dynamics.Forms.PmVoidPayments.PmVoidPayments.BeforeModalDialog += new System.EventHandler<Microsoft.Dexterity.Bridge.BeforeModalDialogEventArgs>(MeepVcardManagement_BeforeModalDialog);
            Microsoft.Dexterity.Applications.Dynamics.Forms.PmVoidVouchers.PmVoidVouchers.BeforeModalDialog += new System.EventHandler<Microsoft.Dexterity.Bridge.BeforeModalDialogEventArgs>(MeepVcardManagement_BeforeModalDialog);
        }


        private void MeepVcardManagement_BeforeModalDialog(object sender, Microsoft.Dexterity.Bridge.BeforeModalDialogEventArgs e)
        {
            if (Globals.MeepSuppressVoidMessages)
            {
                // The message text is looked up by number each time a dialog opens, and the
                // comparison is on the exact text. Any other dialog passes through unanswered.
                if (e.Message == Functions.GetGpMessage.Invoke((FieldReadOnly<Int16>)MSG_CONTAIN_RECONCILED_PAYMENTS) ||
                    e.Message == Functions.GetGpMessage.Invoke((FieldReadOnly<Int16>)MSG_CONTAIN_CC_PAYMENTS))
                {
                    e.Response = DialogResponse.Ok;
                }
            }
        }
    }
}
