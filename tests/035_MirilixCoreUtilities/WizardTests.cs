using System.Windows.Forms;
using Mirilix.Utilities.GUI.Wizard;
using Xunit;

namespace Mirilix.Tests.CoreUtilities
{
    // The core's step-by-step wizard form (194), shown under Xvfb and driven through its buttons.
    public class WizardTests
    {
        private sealed class Page : IWizardPage
        {
            private readonly UserControl _control = new UserControl();
            private readonly bool _activates;
            public Page(string title, bool activates = true) { Title = title; _activates = activates; }
            public string Title { get; set; }
            public UserControl GetControl() => _control;
            public IWizard Wizard => null;
            public void OnShow() { }
            public void OnSetup() { }
            public void OnTeardown() { }
            public bool OnActivate() => _activates;
            public void OnDeactivate() { }
            public bool OnNext() => true;
            public bool OnBack() => true;
            public bool OnCancel() => true;
        }

        [Fact]
        public void Wizard_StepsForwardSkippingPagesThatDoNotActivate()
        {
            using (var wizard = new Wizard())
            {
                wizard.Title = "Setup";
                wizard.Pages.Add(new Page("Start"));
                wizard.Pages.Add(new Page("Skipped", activates: false));
                wizard.Pages.Add(new Page("Done"));
                wizard.Show();
                Application.DoEvents();

                Assert.Equal("Setup - Start", wizard.Text);
                Assert.False(wizard.WizardBackButton.Enabled);
                Assert.Equal("Next >", wizard.WizardNextButton.Text);

                wizard.WizardNextButton.PerformClick();
                Application.DoEvents();

                Assert.Equal("Setup - Done", wizard.Text);
                Assert.True(wizard.WizardBackButton.Enabled);
                Assert.Equal("Finish", wizard.WizardNextButton.Text);

                wizard.WizardNextButton.PerformClick();
                Assert.Equal(DialogResult.OK, wizard.DialogResult);
            }
        }
    }
}
