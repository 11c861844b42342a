extern alias altatia;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using altatia::Mirilix.AltaTia;
using Mirilix.Interop.sldworks;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.AltaTia
{
    public partial class AddinTests
    {
        // The SolidWorks plug-in's file attachment tab shows the attachments kept in the active
        // drawing, and writes its list back into the drawing's data, which the host then saves
        // with the model.
        [Fact]
        public void SwFileAttachTab_ShowsTheDrawingsAttachments_AndSavesThemBackIntoTheModel()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            StandInModel drawing = Drawing(host);
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));
            string[] attachments = { "1", "Bracket model", "/tmp/Bracket.SLDPRT", "0.1", "0.2", "Sheet1", "Bracket.SLDPRT", "Default", "step" };
            plugin.GetActiveDoc().SetNativeData("Attachs", attachments);

            using (var tab = new SwFileAttachTab())
            {
                tab.Init(plugin);
                tab.LoadSettings();
                plugin.GetActiveDoc().SetNativeData("Attachs", new string[0]);

                tab.SaveSettings();
            }

            Assert.Equal(attachments, plugin.GetActiveDoc().GetNativeData("Attachs"));
            drawing.Save();
            var next = new SwPlugin();
            Assert.True(next.Initialize(host));
            Assert.Equal(attachments, next.GetActiveDoc().GetNativeData("Attachs"));
        }

        // The same tab in the framework's settings dialog: an attachment deleted there is gone from the
        // drawing's data after OK, and the next dialog lists the one left.
        [Fact]
        public void SwFileAttachTab_InTheDialog_DeletesAnAttachmentFromTheDrawing()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            Drawing(host);
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));
            string[] kept = { "0", "Spec", "/tmp/spec.txt", "0.3", "0.4", "Sheet2", "", "", "" };
            plugin.GetActiveDoc().SetNativeData("Attachs", new[] { "0", "Notes", "/tmp/notes.txt", "0.1", "0.2", "Sheet1", "", "", "" }.Concat(kept).ToArray());

            SettingsDialog.ShowAndOk(plugin, typeof(SwFileAttachTab), tab =>
            {
                var list = SettingsDialog.Find<ListView>(tab, "listView");
                Assert.Equal(2, list.Items.Count);
                list.Items[0].Selected = true;
                SettingsDialog.Find<Button>(tab, "buttonDelete").PerformClick();
            });
            Assert.Equal(kept, plugin.GetActiveDoc().GetNativeData("Attachs"));

            SettingsDialog.ShowAndOk(plugin, typeof(SwFileAttachTab), tab =>
                Assert.Single(SettingsDialog.Find<ListView>(tab, "listView").Items));
        }

        // A drawing that refers to two models.
        private class ModelsDrawing : StandInModel, ModelDoc2
        {
            public ModelsDrawing() : base("/tmp/Frame.SLDDRW", (int)swDocumentTypes_e.swDocDRAWING) { }
            public new object GetDependencies2(bool Traverseflag, bool Searchflag, bool AddReadOnlyInfo) =>
                new[] { "Arm", "/tmp/Arm.SLDPRT", "Base", "/tmp/Base.SLDPRT" };
        }

        // A model attachment in the tab's Add dialog: choosing the other model and then the first
        // again lists the first model's configurations.
        [Fact]
        public void SwFileAttachForm_ListsTheConfigurationsOfTheModelChosenAgain()
        {
            using var jobOptions = new InstalledJobOptions();
            var host = new Host();
            var drawing = host.Add(new ModelsDrawing());
            drawing.Sheets.Add("Sheet1");
            drawing.CurrentSheet = "Sheet1";
            host.Active = drawing;
            host.Add(new StandInModel("/tmp/Arm.SLDPRT", (int)swDocumentTypes_e.swDocPART)).Configurations.Add("Long");
            host.Add(new StandInModel("/tmp/Base.SLDPRT", (int)swDocumentTypes_e.swDocPART)).Configurations.Add("Wide");
            var configurations = new Dictionary<string, string[]> { { "Arm", new[] { "Default", "Long" } }, { "Base", new[] { "Default", "Wide" } } };
            var plugin = new SwPlugin();
            Assert.True(plugin.Initialize(host));

            string first = null;
            string[] listed = null;
            SettingsDialog.ShowAndOk(plugin, typeof(SwFileAttachTab), tab =>
            {
                EventHandler choose = null;
                choose = (s, e) =>
                {
                    var form = Application.OpenForms.OfType<SwFileAttachForm>().FirstOrDefault(f => f.Visible);
                    if (form == null) return;
                    Application.Idle -= choose;
                    SettingsDialog.Find<ComboBox>(form, "comboBoxMode").SelectedIndex = (int)SwFileAttachTab.FileAttachmentMode.Model;
                    var models = SettingsDialog.Find<ComboBox>(form, "comboBoxModel");
                    first = models.Text;
                    models.SelectedIndex = 1;
                    models.SelectedIndex = 0;
                    listed = SettingsDialog.Find<ComboBox>(form, "comboBoxConfiguration").Items.Cast<string>().ToArray();
                    SettingsDialog.Find<Button>(form, "buttonCancel").PerformClick();
                };
                Application.Idle += choose;
                SettingsDialog.Find<Button>(tab, "buttonAdd").PerformClick();
            });

            Assert.Equal(configurations[first], listed);
        }
    }
}
