using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography.X509Certificates;
using System.Windows.Forms;
using Mirilix.Framework.Support.Security;
using Xunit;

namespace Mirilix.Tests.Framework
{
    // The export of a digital ID's certificate (136's DialogExportCertificate, Mirilix.Framework.Dialogs.Signatures):
    // a password-protected digital ID file is logged into, and its certificate is saved to a file chosen in the save dialog.
    [Collection("Redline.Core")]
    public class ExportCertificateJobs : IDisposable
    {
        // A self-signed "CN=Test Exporter, O=Mirilix" with its key, in a PKCS#12 file under the password "x".
        private const string DigitalID =
            "MIIGGQIBAzCCBd8GCSqGSIb3DQEHAaCCBdAEggXMMIIFyDCCAscGCSqGSIb3DQEHBqCCArgwggK0AgEAMIICrQYJKoZIhvcN" +
            "AQcBMBwGCiqGSIb3DQEMAQMwDgQIvU/rUucpruQCAggAgIICgPst32l+peK/DVrrnfWQw48nOBkUKuV191sfkba+f9Zz2JAt" +
            "1ZOoKOp35Tzd/h0R2kDP0boXrvCNdcLpCAJnSAdpgjKqRxJnwqQAgVPTzPeVJxXTypL6PZBszPzqiFR/KW5sJsaQG3kXyh3Z" +
            "MkEssyAKXEyBVT5izjX7hBJnwR9r7YYn4+TJg/BGDai/amn49J6fVn1BFa6jQSiYxI3Y5D4uZaJnd5f626SnNauJi4ZhDug+" +
            "u+uJYW2TYtcdJIlNjfGBoOgJam8IT25Hur5H1TQ6QJf7FUrPksiG38va8TBIE16B/pgSlcOFUu7QoejmjqnSO25OsVYjhYMK" +
            "wLg6C9eycsySmLZxO0eMzNKfnFyQwd6btWX+2TS6oiWrX//zllqO/t9jUy37Ol4T8dB53L4of82+6pSWorA1LxPH115DUVrv" +
            "ScIK1zBySlHajCN649xGmkgUGHmsXRuuwldOJjafjNDOewSg3owj5+/gAw0S6Kee1PUr4k+8loXAZfhOoglzfGpd4tB5vo1Y" +
            "0wG0+x2w88zLSC1FX3kUjbNrUQ/0LcZsmAoJw5/YsgYYHQNxrhYRlZdMfgrp/oR3damcg/3Rut0/P8AAMdERduRA8e5brk4z" +
            "EUDjY+oSg139VRKQdULzx86YpkIe33WkUTzxDvrW/sWErG621CN7MZjNJDjKnlMB8jbWrGgL5IX62L0jf22dLOGEbzoSzRqr" +
            "XRZlhMv82mgFpmkAt6fSPuB17KXPnqU6nmeJ0aBtOE3//oyAxT7FA3rvHKw4PMMeYQRYmZ5tf4nI/dnEgdmePb/U2bekQefF" +
            "6HWddfGhL9zcSVpID+E0xwV2Grq6NfjdafH3EjgwggL5BgkqhkiG9w0BBwGgggLqBIIC5jCCAuIwggLeBgsqhkiG9w0BDAoB" +
            "AqCCAqYwggKiMBwGCiqGSIb3DQEMAQMwDgQI8NRNliMvl2ICAggABIICgJ4xvm8rd+UGlvaySGelhh2/lbalW52kG09uswjf" +
            "3A0shq4hkKZ5ZP8x+f9A6xfo8rYn5qU/uLBKfGMy7otQsyZLlNCVBBcagqUtNUXiMWChVu3FM7xwjvAqI2u06M+EOOUUU8Vp" +
            "IPYCFsHD2LTRKaVe/hCS9M7QdSjz9seFrZXab/q5rpS3R1O7hid5bXA1DgFB47qFx0f/wmFj+kxG6aVJfWxVF77LH7YYHQ8b" +
            "1NAeiupayhHfElyfkPTcKxQycT7eMpTBuqk9IG4whZ5XFL5/TgmA3UvxhKJTQEoRV7dixWu46N94B/znxYvFy0+8NYt/BKok" +
            "dm9k9cAUe9iOBtYFHzjv25KjIdEpO+kXXACOW1TjEgHYuTCOzorxoVWM5xb3iyl80baV5gLX643YR/bBLfjaj3u7v5H86pUo" +
            "yExFM1erKTDaZCRVhiMOrNgswlJUS534TqZKuxNW/8PlYloQrouLQEmmO1tfD3e2Dqec/BgTQ43m23KZkLQduW66MRGa9OIS" +
            "JDHzZ9q5UhaMZEz0ttJvPr4Ls+8o5APtTrsMsnqxFnbic1RNP6sAAdwVmhxUmbJJKV0vSqrlC2jFVSnf7L4/zlR4AheCGPTT" +
            "b2sLds7h1YbfLpnvMA87CfeuyvA8zs+RdFnUqW/NVe40WVMr9mkKj6u4I0RWaOu5goQAc3YGHbhCj3i+TxvPuWKFnowdkJil" +
            "ITJgDbQIC3YrELa3+AZD1Zx/bNPUf6WMyN+i1TIY8q00Yg2UNtwVz/T1TQaXJzFuxepfcZgSDvKfxl3iMY9OrcNGnK2/3cmb" +
            "x+WZR68lmS6pxaDSIqpLqimbahmlJsHQrg3igpNvIsVP498xJTAjBgkqhkiG9w0BCRUxFgQU6RF7N1X4Kus4QD7rOb9j0B/G" +
            "C0QwMTAhMAkGBSsOAwIaBQAEFJv0TigYrhEdXUSyY/gtlPPTWbFaBAi9fZcr6YdR5gICCAA=";

        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t136-exportcert-" + Guid.NewGuid().ToString("N"));

        public ExportCertificateJobs()
        {
            Assert.NotNull(RedlineContainer.Host);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void TheCertificateOfADigitalIDIsSavedToTheFileChosen()
        {
            string pfx = Path.Combine(m_sDir, "id.pfx");
            File.WriteAllBytes(pfx, Convert.FromBase64String(DigitalID));
            var id = new DigitalIDManager.DigitalIDPFX(new DigitalIDManager(), pfx);
            Assert.True(id.Login("x"));
            string target = Path.Combine(m_sDir, "exported.cer");

            Type type = typeof(DigitalIDManager).Assembly.GetType("Mirilix.Framework.Dialogs.Signatures.DialogExportCertificate", true);
            using (Form dialog = (Form)Activator.CreateInstance(type, true))
            {
                type.GetMethod("SetID").Invoke(dialog, new object[] { id });
                dialog.Shown += (s, e) =>
                {
                    // The save dialog that OK opens is answered with the target file (any other window is closed).
                    Timer answer = new Timer { Interval = 100 };
                    int ticks = 0;
                    answer.Tick += (t, a) =>
                    {
                        Form save = Application.OpenForms.Cast<Form>().LastOrDefault(f => f != dialog && f.Visible);
                        ComboBox name = save?.Controls.OfType<ComboBox>().FirstOrDefault(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown);
                        if (name == null && ++ticks < 50)
                            return;
                        answer.Stop();
                        if (name == null)
                        {
                            save?.Close();
                            return;
                        }
                        name.Text = target;
                        save.AcceptButton.PerformClick();
                    };
                    answer.Start();
                    ((RadioButton)dialog.Controls.Find("radioButtonFile", true)[0]).Checked = true;
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
            }
            Assert.Equal(id.Certificate.RawData, File.ReadAllBytes(target));
            Assert.Equal("Test Exporter", new X509Certificate2(target).GetNameInfo(X509NameType.SimpleName, false));
        }
    }
}
