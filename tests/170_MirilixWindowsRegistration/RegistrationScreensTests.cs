using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Tests.CoreRegistration;
using Mirilix.Windows.Registration.Dependencies;
using Xunit;

namespace Mirilix.Tests.WindowsRegistration
{
    // The Windows screens of 170 as the host's WinFactory hands them to the registration, behind 072's current
    // dialog interfaces. No screen is shown: each path here returns before its modal loop, and every key is made up
    // and NOT valid.
    [Collection("Registration")]
    public class RegistrationScreensTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static IRegistrationUIProvider Provider()
        {
            Factory.Create(new WinFactory());
            return Factory.Worker.GetRegistrationUIProvider();
        }

        [Fact]
        public void WinFactory_screens_send_an_unregistered_copy_back_to_registration()
        {
            IRegistration host = RegistrationHost.Registration;
            IRegistrationUIProvider provider = Provider();
            Assert.IsType<Mirilix.Windows.Registration.Dependencies.WinRegistrationUIProvider>(provider);

            IDataLicense license = RegistrationHost.NewLicense(new EmptyRegistry());
            Assert.True(license.TrialRemainingUses <= 0);      // no trial was ever started

            using (var registration = (Form)provider.CreateRegistrationDialog(host, ((RegistrationAPI)host).Brand))
                Assert.IsType<Mirilix.Windows.Registration.FormRegistration2>(registration);
            using (var finish = (Form)provider.CreateFinishRegistrationDialog(host, ((RegistrationAPI)host).Brand, ""))
            {
                // an unregistered copy is sent back to registration
                Assert.Equal(BBRegDialogResult.Retry, ((IRegistrationFinishDialog)finish).ShowModal(null, false, true, license));
            }
            using (var authorize = (Form)provider.CreateAuthorationSelectionDialog(host, ((RegistrationAPI)host).Brand, "en"))
            {
                // nothing to authorize before registration
                Assert.Equal(BBRegDialogResult.Abort, ((IAuthorizationDialog)authorize).ShowModal(null, false, license, ""));
            }
            Assert.Equal("False", license.Registered);
            Assert.Equal("False", license.Authorized);
            Assert.Equal(DataLicenseScreens.REGISTRATION, license.CurrentScreen);
        }

        [Fact]
        public void Registration_screen_refuses_a_key_the_key_coder_rejects()
        {
            IDataLicense license = RegistrationHost.NewLicense(new EmptyRegistry());
            using (var dialog = new Mirilix.Windows.Registration.FormRegistration2())
            {
                dialog.License = license;
                dialog.Licenses = new List<IDataLicense> { license };
                Type t = typeof(Mirilix.Windows.Registration.FormRegistration2);
                var serial = (TextBox)t.GetField("textBoxSerailNumber", Any).GetValue(dialog);
                var key = (TextBox)t.GetField("textBoxProductKey", Any).GetValue(dialog);
                serial.Text = "1234567";
                key.Text = "ABCDE-1234567";

                Internals.Call(dialog, "buttonRegister_Click", dialog, EventArgs.Empty);

                Assert.Equal("False", license.Registered);
                Assert.Equal(DialogResult.None, dialog.DialogResult);   // the screen does not close as registered
                Assert.False(serial.Enabled);                          // it holds for the refusal delay
            }
        }
    }
}
