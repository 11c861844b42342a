extern alias revu100;
using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Redline.Dialogs.Preferences;
using Xunit;

namespace Mirilix.Tests.Part040
{
    // The add tool set dialog (040's, built in 100 with the program's tool chest).
    [Collection("Redline.Core")]
    public class AddToolSetJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t040-toolset-" + Guid.NewGuid().ToString("N"));

        public AddToolSetJobs()
        {
            Assert.NotNull(RedlineContainer.Host);
            Directory.CreateDirectory(Path.Combine(m_sDir, "sub"));
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A new set kept by a path relative to the profile, in a subfolder browsed to (the file
        /// dialog's folder is put in place of the browse), is found in that subfolder. The relative
        /// form keeps Windows separators, read here as the host's.
        /// </summary>
        [Fact]
        public void ARelativeSetInABrowsedSubfolderResolvesAgainstTheProfileFolder()
        {
            using (var dialog = new DialogAddToolSet(m_sDir))
            {
                ((CheckBox)dialog.Controls.Find("checkBoxRelativePath", true)[0]).Checked = true;
                typeof(DialogAddToolSet).GetField("mLocationBase", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dialog, Path.Combine(m_sDir, "sub"));
                ((TextBox)dialog.Controls.Find("textBoxTitle", true)[0]).Text = "Steel";

                Assert.Equal(Path.Combine(m_sDir, "sub", "Steel.btx"), dialog.FullPath.Replace('\\', Path.DirectorySeparatorChar));
            }
        }
    }
}
