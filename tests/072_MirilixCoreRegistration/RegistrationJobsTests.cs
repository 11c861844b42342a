using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration;
using Mirilix.Core.Registration.Dependencies;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Brand;
using Mirilix.Core.Utilities.IO;
using Mirilix.Licensing.Client;
using Xunit;

namespace Mirilix.Tests.CoreRegistration
{
    /// <summary>
    /// A registry that holds nothing: a machine with no licence. What the code writes is kept in
    /// memory only, never in a real registry.
    /// </summary>
    internal sealed class EmptyRegistry : IBBRegistry
    {
        public readonly Dictionary<string, object> Written = new Dictionary<string, object>();

        public object GetValue(string keyName, string valueName, object defaultValue) { return defaultValue; }
        public object GetValue64(BBRegistryHive hive, string subKeyName, string valueName, object defaultValue) { return defaultValue; }
        public void SetValue(string keyName, string valueName, object value) { Written[keyName + "\\" + valueName] = value; }
        public void SetValue(string keyName, string valueName, object value, BBRegistryValueKind valueKind) { Written[keyName + "\\" + valueName] = value; }
        public void SetValue64(BBRegistryHive hive, string subKeyName, string valueName, object value, BBRegistryValueKind valueKind) { Written[subKeyName + "\\" + valueName] = value; }
    }

    /// <summary>Records the messages the registration shows instead of opening a modal box.</summary>
    internal sealed class RecordingMsgBox : IUIMsgBox
    {
        public readonly List<string> Shown = new List<string>();

        public BBRegDialogResult MsgBox(object pOwner, string strMsg, IUIMsgBoxEnums.MSGBOX_BUTTONS buttons = IUIMsgBoxEnums.MSGBOX_BUTTONS.OK, IUIMsgBoxEnums.MSGBOX_ICON icon = IUIMsgBoxEnums.MSGBOX_ICON.NONE, int iHelpID = 10)
        {
            Shown.Add(strMsg);
            return BBRegDialogResult.OK;
        }

        public void ShowHelp(object pWindow, int pHelpId) { }
    }

    /// <summary>
    /// The registration of the process, made once as a host makes it: RegistrationAPI.Create with
    /// the licensing provider pointed at the refusing stand-in on loopback and a registry with no
    /// licence. RegistrationCoreVM then runs against that same model.
    /// </summary>
    internal static class RegistrationHost
    {
        public static readonly RefusingServer Server = new RefusingServer(403, "{\"Message\":\"Refused\",\"ExceptionMessage\":\"no licence for this device\"}");
        public static readonly EmptyRegistry Registry = new EmptyRegistry();
        public static readonly ILogger Log;
        public static readonly IRegistration Registration;

        static RegistrationHost()
        {
            var log = new DiskLogger();
            log.Open(Path.Combine(Path.GetTempPath(), "mirilix-tests", "Registration.log"), "Mirilix", "2026", "Registration tests", "1", null);
            Log = log;
            var provider = new Provider("authority", "client-1", "http://unused.invalid/", null, null, Server.BaseUri);
            Registration = RegistrationAPI.Create(ApplicationContextType.eAppRevu, new BrandManager("21.0.0.1"), new FileSourceFactory(),
                Path.Combine(Path.GetTempPath(), "mirilix-tests"), "en", Log, false, provider, Registry);
        }

        public static readonly Assembly Reg = typeof(RegistrationAPI).Assembly;

        /// <summary>
        /// A licence in memory, as the dialogs are given it, over a registry of its own (what the
        /// code saves on a refusal stays there).
        /// </summary>
        public static IDataLicense NewLicense(EmptyRegistry registry)
        {
            Type t = Reg.GetType("Mirilix.Core.Registration.DataLicense", true);
            return (IDataLicense)Activator.CreateInstance(t, BindingFlags.Instance | BindingFlags.NonPublic, null,
                new object[] { true, Log, ((RegistrationAPI)Registration).Brand, registry }, null);
        }
    }

    [Collection("Registration")]
    public class RegistrationJobsTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly int[] ProductCodes = { (int)ProductCodeEnum.Extreme, (int)ProductCodeEnum.Pro, (int)ProductCodeEnum.Standard };

        [Fact]
        public void Core_view_model_made_as_the_framework_makes_it_reports_an_unregistered_copy()
        {
            IRegistration host = RegistrationHost.Registration;
            var reg = new RegistrationCoreVM(false, false, ApplicationContextType.eAppOther);
            reg.SetLog(RegistrationHost.Log);

            EnumLicenseStatus status;
            int best = reg.FindBestCode(ProductCodes[0], ProductCodes, out status);
            Assert.Equal(ProductCodes[0], best);
            Assert.Equal(EnumLicenseStatus.ELS_NO_LICENSE, status);
            Assert.False(reg.IsRegistered(ProductCodes));
            Assert.False(reg.ProcessIsRegistered(ProductCodes));
            Assert.Equal("", reg.GetSerialNumber(ProductCodes));
            Assert.Equal(EditionEnum.Unknown, reg.FindEdition((ProductCodeEnum)best, status));
            Assert.False(reg.Ping(ProductCodes));

            Assert.False(host.Model.IsRegistered());
            Assert.False(host.Model.IsRegisteredOrInTrial());
            Assert.Equal("", host.Model.GetSerialNumber());
            // nothing was stored on the way
            Assert.Empty(RegistrationHost.Registry.Written);
        }

        [Fact]
        public void Registration_dialog_refuses_a_key_the_key_coder_rejects_with_its_message()
        {
            IRegistration host = RegistrationHost.Registration;
            var msgBox = new RecordingMsgBox();
            typeof(RegistrationAPI).GetField("m_dialogMsgBox", Any).SetValue(host, msgBox);

            IDataLicense license = RegistrationHost.NewLicense(new EmptyRegistry());
            using (var dialog = new Mirilix.Core.Registration.Dialogs.FormRegistration2(host, ((RegistrationAPI)host).Brand))
            {
                typeof(Mirilix.Core.Registration.Dialogs.FormRegistration2).GetField("m_dataLicense", Any).SetValue(dialog, license);
                var serial = (System.Windows.Forms.TextBox)typeof(Mirilix.Core.Registration.Dialogs.FormRegistration2).GetField("textBoxSerailNumber", Any).GetValue(dialog);
                var key = (System.Windows.Forms.TextBox)typeof(Mirilix.Core.Registration.Dialogs.FormRegistration2).GetField("textBoxProductKey", Any).GetValue(dialog);
                var progress = (System.Windows.Forms.ProgressBar)typeof(Mirilix.Core.Registration.Dialogs.FormRegistration2).GetField("progressBar", Any).GetValue(dialog);
                serial.Text = "1234567";
                key.Text = "ABCDE-1234567";

                Internals.Call(dialog, "buttonRegister_Click", dialog, EventArgs.Empty);

                Assert.Equal("False", license.Registered);
                Assert.False(serial.Enabled);       // the refusal holds the dialog for the delay
                Assert.Empty(msgBox.Shown);

                for (int i = 0; i <= progress.Maximum + 1 && serial.Enabled == false; i++)
                    Internals.Call(dialog, "timerInvalidDelay_Tick", dialog, EventArgs.Empty);

                Assert.True(serial.Enabled);
                Assert.Equal(new[] { GetResource("WARN_INVALID_REGISTRATION") }, msgBox.Shown.ToArray());
            }
            Assert.Equal("False", license.Registered);
            Assert.Equal("False", license.Authorized);
        }

        [Fact]
        public void Authorisation_against_the_refusing_service_leaves_the_copy_unauthorised()
        {
            IRegistration host = RegistrationHost.Registration;
            IDataLicense license = RegistrationHost.NewLicense(new EmptyRegistry());
            license.GetType().GetProperty("SerialNumber", Any).SetValue(license, "9812345");
            int before = RegistrationHost.Server.Requests.Count;

            // the path the authorization dialog takes, without its progress window
            BBRegDialogResult result = host.DoWebAuthorization(null, license, false, "", false);

            Assert.Equal(BBRegDialogResult.OK, result);     // no window: the licence tells the outcome
            Assert.True(RegistrationHost.Server.Requests.Count > before, "no request reached the stand-in");
            Assert.Equal("False", license.Authorized);
            Assert.Equal("False", license.Registered);
            Assert.False(host.Model.IsRegistered());
        }

        [Fact]
        public void Ping_against_the_refusing_service_is_not_ok_and_revokes_nothing()
        {
            IRegistration host = RegistrationHost.Registration;
            IDataLicense license = RegistrationHost.NewLicense(new EmptyRegistry());
            license.GetType().GetProperty("SerialNumber", Any).SetValue(license, "9812345");
            Type pingType = RegistrationHost.Reg.GetType("Mirilix.Core.Registration.WebAPI.WebCommandPing", true);
            object ping = Activator.CreateInstance(pingType, Any, null, new object[] { host.Model, false, ((RegistrationAPI)host).Brand.ProductYear }, null);
            host.Model.ELPingResetStatus();
            int before = RegistrationHost.Server.Requests.Count;

            // the code behind the ping's check: sent for an authorized licence only, which no test makes
            bool done = (bool)pingType.GetMethod("DoTask", Any).Invoke(ping, new object[] { license });

            Assert.False(done);
            Assert.True(RegistrationHost.Server.Requests.Count > before, "no request reached the stand-in");
            Assert.NotEqual("Success", pingType.GetProperty("Status", Any).GetValue(ping).ToString());
            Assert.False(host.Model.IsELPingRevoked);
            Assert.False(host.Model.Ping());                 // no stored licence: nothing to ping
            Assert.False(host.Model.IsRegistered());
        }

        private static string GetResource(string name)
        {
            Type t = RegistrationHost.Reg.GetType("Mirilix.Core.Registration.Properties.Resources", true);
            return (string)t.GetProperty(name, Any).GetValue(null);
        }
    }
}
