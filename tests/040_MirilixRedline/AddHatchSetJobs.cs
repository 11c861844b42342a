extern alias revu100;
using System;
using System.IO;
using System.Windows.Forms;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Redline.DockTabs.PropertyPanels.Hatch;
using Xunit;

namespace Mirilix.Tests.Part040
{
    // The add hatch set dialog (040's, built in 100 with the program's hatch sets).
    [Collection("Redline.Core")]
    public class AddHatchSetJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t040-hatchset-" + Guid.NewGuid().ToString("N"));

        public AddHatchSetJobs()
        {
            Assert.NotNull(RedlineContainer.Host);
            Directory.CreateDirectory(m_sDir);
        }

        public void Dispose()
        {
            Directory.Delete(m_sDir, true);
        }

        /// <summary>
        /// A new set's file is named after the title typed, without the characters a file name
        /// cannot hold, in the profile folder the dialog starts in.
        /// </summary>
        [Fact]
        public void ANewSetsFileIsNamedAfterItsTitle()
        {
            using (var dialog = new DialogAddHatchSet(m_sDir))
            {
                var title = (TextBox)dialog.Controls.Find("textBoxTitle", true)[0];
                title.Text = "Steel/Mesh";

                Assert.True(dialog.New);
                Assert.Equal("Steel/Mesh", dialog.Title);
                Assert.Equal(Path.Combine(m_sDir, "SteelMesh.bhx"), dialog.FullPath);
            }
        }
    }
}
