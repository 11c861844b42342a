extern alias revu100;
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Windows.Forms;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using Mirilix.Redline.DockTabs.PropertyPanels.Hatch;
using Mirilix.Tests.Framework;
using revu100::Mirilix.Windows.Profiles;
using revu100::Mirilix.Windows.Tabs.PropertyPanels.Hatch;
using Xunit;
using DialogHatchEditor = revu100::Mirilix.Redline.DockTabs.PropertyPanels.Hatch.DialogHatchEditor;
using RevuProgram = revu100::Mirilix.Windows.Revu;

namespace Mirilix.Tests.Part040
{
    // The hatch pattern editor (040's, built in 100 with the program's hatch sets).
    [Collection("Redline.Core")]
    public class HatchEditorJobs : IDisposable
    {
        private readonly string m_sDir = Path.Combine(Path.GetTempPath(), "t040-hatcheditor-" + Guid.NewGuid().ToString("N"));
        private const string m_sPath = "Site.bhx";

        // The running program, as far as hatch sets read it: its profile folder, where a set's
        // relative path is kept.
        public HatchEditorJobs()
        {
            Assert.NotNull(RedlineContainer.Host);
            Directory.CreateDirectory(m_sDir);
            var profiles = (ProfileManager)FormatterServices.GetUninitializedObject(typeof(ProfileManager));
            typeof(ProfileManager).GetField("m_sProfilePath", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(profiles, m_sDir);
            var program = (RevuProgram)FormatterServices.GetUninitializedObject(typeof(RevuProgram));
            GC.SuppressFinalize(program);
            typeof(RevuProgram).GetField("m_oProfileManager", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(program, profiles);
            RevuProgram.Application = program;
        }

        public void Dispose()
        {
            RevuProgram.Application = null;
            Directory.Delete(m_sDir, true);
        }

        private static void Mouse(Control pControl, string pMethod, int pX, int pY)
        {
            typeof(Control).GetMethod(pMethod, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(pControl, new object[] { new MouseEventArgs(MouseButtons.Left, 1, pX, pY, 0) });
        }

        /// <summary>
        /// A line dragged across the grid and a large dot clicked on it land in the selected
        /// pattern, snapped to the grid, and OK writes them into the set's file.
        /// </summary>
        [Fact]
        public void APatternDrawnInTheEditorIsSavedIntoTheHatchSet()
        {
            var stored = new HatchSet("Site", m_sPath);
            stored.AddPattern("Grid");
            stored.Save();
            var set = new HatchSet(m_sPath);

            using (var dialog = new DialogHatchEditor(null, set))
            {
                dialog.Show();
                var list = (ListView)dialog.Controls.Find("listViewPatterns", true)[0];
                list.Items[0].Selected = true;
                var editor = (HatchEditorControl)dialog.Controls.Find("hatchEditorControl", true)[0];
                Assert.Equal("Grid", editor.Hatch.Name);

                // The 240 pixel control holds a 239 pixel cell; the grid is in eighths.
                editor.Interaction = HatchEditorControl.HatchInteractionEnum.Line;
                Mouse(editor, "OnMouseDown", 2, 121);
                Mouse(editor, "OnMouseUp", 238, 119);
                editor.Interaction = HatchEditorControl.HatchInteractionEnum.DotLarge;
                Mouse(editor, "OnMouseDown", 61, 178);

                dialog.Controls.OfType<Button>().First(b => b.DialogResult == DialogResult.OK).PerformClick();
            }

            var elements = new HatchSet(m_sPath)["Grid"].ToList();
            var line = Assert.IsType<HatchPattern.HatchLine>(elements[0]);
            Assert.Equal(0f, line.Start.X);
            Assert.Equal(0.5f, line.Start.Y);
            Assert.Equal(1f, line.End.X);
            Assert.Equal(0.5f, line.End.Y);
            var dot = Assert.IsType<HatchPattern.HatchDot>(elements[1]);
            Assert.Equal(HatchPattern.DotSizeEnum.Large, dot.Size);
            Assert.Equal(0.25f, dot.Location.X);
            Assert.Equal(0.25f, dot.Location.Y);
        }
    }
}
