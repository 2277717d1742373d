/*
 * Checks that the connector add-in answers the two void warnings with OK on the void payments and
 * void vouchers forms while the suppression global is on. It also checks that other messages, and
 * the same warnings once suppression is off, get no response.
 */
using Microsoft.Dexterity.Applications;
using Microsoft.Dexterity.Applications.ZalvarioEnhancedEPayments;
using Microsoft.Dexterity.Bridge;
using Xunit;

namespace Program.Tests
{
    public class VoidWarningTests
    {
        [Fact]
        public void VoidWarningsAreAnsweredOkWhileSuppressed()
        {
            // The message texts are filled in by number before Initialize. The dialog texts below
            // are compared against these texts.
            Functions.GetGpMessage.Messages[11512] = "Some payments have been reconciled.";
            Functions.GetGpMessage.Messages[11519] = "Some payments were made by credit card.";
            new MeepConnectorInterface.GPAddIn().Initialize();
            var payments = Dynamics.Forms.PmVoidPayments.PmVoidPayments;
            var vouchers = Dynamics.Forms.PmVoidVouchers.PmVoidVouchers;

            Globals.MeepSuppressVoidMessages = true;
            Assert.Equal(DialogResponse.Ok, payments.ShowModalDialog("Some payments have been reconciled."));
            Assert.Equal(DialogResponse.Ok, vouchers.ShowModalDialog("Some payments were made by credit card."));
            // A message that is neither of the two registered warnings is left unanswered even
            // while suppression is on.
            Assert.Equal(DialogResponse.None, vouchers.ShowModalDialog("Void the selected vouchers?"));

            Globals.MeepSuppressVoidMessages = false;
            // Once the global is off, the same reconciled-payments warning is no longer answered.
            Assert.Equal(DialogResponse.None, payments.ShowModalDialog("Some payments have been reconciled."));
        }
    }
}
