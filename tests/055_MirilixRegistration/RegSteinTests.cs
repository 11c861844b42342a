using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Mirilix.Core.Utilities.UI;
using Mirilix.Registration;
using Xunit;

namespace Mirilix.Tests.Registration
{
    // The older registration line (RegStein) on a machine with no licence. Every key used here is
    // made up and refused by the key coder; the licensing service is the refusing stand-in. The
    // Sequencer's licence check (029's job tests) shows its message through the same static box.
    [Collection("Sequencer")]
    public class RegSteinTests
    {
        private static readonly Assembly Reg = typeof(RegStein).Assembly;
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        private sealed class NoOwner : IWin32Window
        {
            public IntPtr Handle { get { return IntPtr.Zero; } }
        }

        // Takes the messages RegStein would show, instead of showing them.
        private sealed class RecordingMsgBox : BBMsgBox
        {
            public readonly List<string> Seen = new List<string>();

            public override DialogResult MsgBox(IWin32Window pOwner, string pMsg)
            {
                Seen.Add(pMsg);
                return DialogResult.OK;
            }
        }

        private static RecordingMsgBox RecordMessages()
        {
            new RegStein();
            var box = new RecordingMsgBox();
            typeof(RegStein).GetField("sBBMsgBox", Any).SetValue(null, box);
            return box;
        }

        // An empty licence record, as RegStein makes one before reading a licence file.
        private static object NewLicense()
        {
            Type type = Reg.GetType("Mirilix.Registration.DataLicense", true);
            return Activator.CreateInstance(type, Any, null, new object[] { false }, null);
        }

        private static object Field(object target, string name)
        {
            return target.GetType().GetField(name, Any).GetValue(target);
        }

        [Fact]
        public void With_no_licence_RegStein_reports_the_copy_unregistered_and_shows_no_registration()
        {
            RecordingMsgBox box = RecordMessages();
            var rs = new RegStein();
            int code = (int)ProductCodeEnum.Pro;

            Assert.False(rs.IsRegistered(code));
            Assert.False(rs.ProcessIsRegistered(code));
            Assert.Equal(EnumLicenseStatus.ELS_NO_LICENSE, rs.LicenseExists(code));
            Assert.Equal("", rs.GetSerialNumber(code));
            Assert.Equal(code, rs.FindBestCode(code, new[] { (int)ProductCodeEnum.Standard }));

            // No licence file: the missing-file message and "do not continue".
            Assert.False(rs.ShowInProcess(new NoOwner(), true, new[] { code }, false));
            Assert.Single(box.Seen);
        }

        [Fact]
        public void A_key_the_key_coder_refuses_is_refused_by_the_registration_screen_with_its_message()
        {
            RecordingMsgBox box = RecordMessages();
            object license = NewLicense();
            Assert.False((bool)Internals.Call(Internals.New(Reg, "Mirilix.Registration.KeyCoder.ProductKey"), "Load", "00000-0000000"));

            using (var form = new FormRegistration2())
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(license.GetType()));
                list.Add(license);
                typeof(FormRegistration2).GetField("mDataLicenseList", Any).SetValue(form, list);
                typeof(FormRegistration2).GetField("DataRecord", Any).SetValue(form, license);
                ((TextBox)Field(form, "textBoxSerial")).Text = "1234567";
                ((TextBox)Field(form, "textBoxAuthentic")).Text = "00000-0000000";

                Internals.Call(form, "buttonContinue_Click", form, EventArgs.Empty);

                // Refused: the inputs are locked until the wait ends, then the code's message.
                Assert.False(((TextBox)Field(form, "textBoxSerial")).Enabled);
                var timer = (System.Windows.Forms.Timer)Field(form, "timerAnimation");
                for (int i = 0; i < 100 && timer.Enabled; i++)
                {
                    Internals.Call(form, "timerAnimation_Tick", form, EventArgs.Empty);
                }
                Assert.False(timer.Enabled);
                Assert.Equal(new[] { "No valid license was found." }, box.Seen);
                Assert.True(((TextBox)Field(form, "textBoxSerial")).Enabled);
            }
            Assert.False((bool)Internals.Call(license, "get_Registered"));
            Assert.False((bool)Internals.Call(license, "get_WebAuthMode"));
            Assert.Equal("", (string)Internals.Call(license, "get_UserKey"));
        }

        [Fact]
        public void Ping_and_web_authorization_against_the_refusing_service_end_not_registered()
        {
            RecordMessages();
            FieldInfo address = Reg.GetType("Mirilix.Registration.DataLicense", true).GetField("ServerAddress", Any);
            object before = address.GetValue(null);
            using (var server = new RefusingServer(403, "{\"error\":\"refused\"}"))
            {
                address.SetValue(null, server.BaseUri.ToString());
                try
                {
                    var rs = new RegStein();
                    int code = (int)ProductCodeEnum.Pro;
                    Assert.False(rs.Ping(new[] { code }));

                    // An unregistered licence is not pinged.
                    object license = NewLicense();
                    Reg.GetType("Mirilix.Registration.ProcessPing", true).GetMethod("Process", Any).Invoke(null, new object[] { license, false, true });
                    Assert.Empty(server.Requests);

                    // The web authorization, offered online, asks the service, which refuses.
                    Type flags = Reg.GetType("Mirilix.Registration.DataLicenseDisplayAuthFlags", true);
                    Internals.Call(license, "SetDisplayAuth", Enum.Parse(flags, "ONLINE"), true);
                    object process = Internals.New(Reg, "Mirilix.Registration.ProcessWebAuth");
                    object result = null;
                    var worker = new Thread(() => result = Internals.Call(process, "ProcessShow", null, license, false));
                    worker.SetApartmentState(ApartmentState.STA);
                    worker.Start();
                    Assert.True(worker.Join(60000), "the authorization did not end");

                    Assert.Equal(DialogResult.Abort, (DialogResult)result);
                    // The request step that the progress window runs, on the values ProcessShow took.
                    Assert.Equal(DialogResult.Abort, (DialogResult)Internals.Call(process, "RetrievalWebAuthenticate", new object[] { null }));
                    Assert.Contains(server.Requests, r => r.Path == "/authorize");
                    Assert.False((bool)Internals.Call(license, "get_WebAuthMode"));
                    Assert.False(rs.IsRegistered(code));
                }
                finally
                {
                    address.SetValue(null, before);
                }
            }
        }
    

        [Fact]
        public void The_authorization_screens_send_a_licence_whose_keys_were_not_accepted_back_to_registration()
        {
            RecordMessages();
            Type screens = Reg.GetType("Mirilix.Registration.DataLicenseScreens", true);
            object registration = Enum.Parse(screens, "REGISTRATION");
            foreach (Func<object, object> show in new Func<object, object>[]
            {
                l => Internals.Call(new FormSoftwareAuthorize2(), "ShowDialog", new NoOwner(), l),
                l => Internals.Call(new FormAuthManual2(), "DoIt", new NoOwner(), l),
            })
            {
                object license = NewLicense();
                Internals.Call(license, "set_CheckForScreen", Enum.Parse(screens, "AUTHORIZATION"));
                Assert.Equal(DialogResult.Retry, (DialogResult)show(license));
                Assert.Equal(registration, Internals.Call(license, "get_CheckForScreen"));
            }

            // The finish screen sends a licence that is not authorized back to authorization.
            object unauthorized = NewLicense();
            Assert.Equal(DialogResult.Retry, (DialogResult)Internals.Call(new FormFinishReg2(), "ShowDialog", new NoOwner(), unauthorized, false));
            Assert.Equal(Enum.Parse(screens, "AUTHORIZATION"), Internals.Call(unauthorized, "get_CheckForScreen"));
        }
    }
}
