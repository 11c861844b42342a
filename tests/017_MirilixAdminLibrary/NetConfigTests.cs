using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Admin.Library;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.AdminLibrary
{
    /// <summary>
    /// The managed configuration folder as the administrator's folder picker sets it: the folder already managed,
    /// picked again (the picker gives it without the trailing backslash), keeps its files when "copy all" would be
    /// chosen.
    /// </summary>
    public class NetConfigTests : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "netconfig-" + Guid.NewGuid().ToString("N"));

        public NetConfigTests()
        {
            SetLog(WinUtilitiesFactory.Create(true).GetLogger());
            Directory.CreateDirectory(Path.Combine(m_sDir, "Stamps"));
        }

        private static void SetLog(Mirilix.Core.Logger.ILogger pLogger)
        {
            AdminManager.log = pLogger;
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        [Fact]
        public void PickingTheManagedFolderAgainKeepsItsFiles()
        {
            string stamp = Path.Combine(m_sDir, "Stamps", "Approved.brx");
            File.WriteAllText(stamp, "approved");
            ManageNetConfig net = new AdminManager(null) { Silent = true }.ManageNetConfig;
            net.SetManagedFolder(m_sDir + "\\", true); // managed already: its stamps are in Stamps\

            using (var copyAll = new Timer { Interval = 50 })
            {
                copyAll.Tick += (s, e) =>
                {
                    foreach (Form dialog in Application.OpenForms.OfType<FormCopyFiles>().Where(f => f.Visible).ToList())
                        ((Button)dialog.Controls.Find("buttonCopy", true)[0]).PerformClick();
                    foreach (Form box in Application.OpenForms.Cast<Form>().Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                        box.BeginInvoke((Action)box.Close);
                };
                copyAll.Start();
                net.SetManagedFolder(m_sDir, false);
            }

            Assert.True(File.Exists(stamp));
            Assert.Equal("approved", File.ReadAllText(stamp));
        }
    }
}
