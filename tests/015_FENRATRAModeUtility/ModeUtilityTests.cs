using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace Mirilix.Tests.FENRATRAModeUtility
{
    /// <summary>The mode utility window, driven without showing it (its Load reads HKLM and needs an administrator).</summary>
    public class ModeUtilityTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }
        private static void SetField(object o, string name, object v) { o.GetType().GetField(name, Any).SetValue(o, v); }

        [Fact]
        public void ShowsTheCurrentModeAndOffersOnlyTheOthers()
        {
            using (var form = new FENRATRA_Mode_Utility.FENRATRA_Mode_Utility())
            {
                SetField(form, "m_sCurrentMode", "1");
                Internals.Call(form, "updateDisplay");
                Internals.Call(form, "updateButtons");
                Assert.Equal("Service Mode", ((Label)Field(form, "labelModeDisplay")).Text);
                Assert.False(((RadioButton)Field(form, "radioButtonBasicSvc")).Enabled);
                Assert.True(((RadioButton)Field(form, "radioButtonInteractive")).Enabled);
                Assert.True(((RadioButton)Field(form, "radioButtonAdvancedSvc")).Enabled);
                var ok = (Button)Field(form, "buttonOK");
                var apply = (Button)Field(form, "buttonApply");
                Assert.False(ok.Enabled || apply.Enabled);
                // With nothing chosen, OK/Apply change nothing.
                Assert.False((bool)Internals.Call(form, "changeMode"));

                // Choosing another mode enables OK and Apply.
                ((RadioButton)Field(form, "radioButtonAdvancedSvc")).Checked = true;
                Assert.True(ok.Enabled && apply.Enabled);

                // A mode the utility does not know is shown as such, and the options stay as they were.
                SetField(form, "m_sCurrentMode", "7");
                Internals.Call(form, "updateDisplay");
                Internals.Call(form, "updateButtons");
                Assert.Equal("Unknown", ((Label)Field(form, "labelModeDisplay")).Text);
                Assert.False(((RadioButton)Field(form, "radioButtonBasicSvc")).Enabled);
            }
        }

        [Fact]
        public void InstallUtilArgumentsCarryTheAccountWithQuotesEscaped()
        {
            using (var form = new FENRATRA_Mode_Utility.FENRATRA_Mode_Utility())
            {
                SetField(form, "m_sConversionServerFolder", @"C:\Server");
                SetField(form, "m_sSvcUser", "svc");
                SetField(form, "m_sSvcPassword", "pa\"ss\\");
                Internals.Call(form, "prepareSvcArgs");
                string host = System.Environment.MachineName;
                Assert.Equal("/i /unattended \"/username=" + host + "\\svc\" \"/password=pa\\\"ss\\\\\" /LogFile \"C:\\Server\\BBPrintSvc.exe\"",
                    (string)Field(form, "m_sInstallUtilArgs"));

                // With logging asked for, InstallUtil writes its own log: no bare /LogFile, for installing and uninstalling.
                form.EnableInstallUtilLogging();
                Internals.Call(form, "prepareSvcArgs");
                Assert.Equal("/i /unattended \"/username=" + host + "\\svc\" \"/password=pa\\\"ss\\\\\" \"C:\\Server\\BBPrintSvc.exe\"",
                    (string)Field(form, "m_sInstallUtilArgs"));
                Assert.Equal("/u /u /unattended \"C:\\Server\\BBPrintSvc.exe\"", (string)Field(form, "m_sUninstallUtilArgs"));
            }
        }
    }
}
