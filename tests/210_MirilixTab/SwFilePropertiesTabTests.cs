extern alias altatia;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.Win32;
using Mirilix.Interop.sldworks;
using Mirilix.Tab;
using altatia::Mirilix.AltaTia;
using Xunit;

namespace Mirilix.Tests.AltaTia
{
    public partial class AddinTests
    {
        // A part of the stand-in SolidWorks that keeps its custom properties, at model level ("")
        // and by configuration.
        private class PropertiesModel : StandInModel, ModelDoc2
        {
            public readonly Dictionary<string, Dictionary<string, string>> Properties = new Dictionary<string, Dictionary<string, string>>();
            public PropertiesModel(string pathName) : base(pathName, (int)swDocumentTypes_e.swDocPART) { }
            public Dictionary<string, string> Of(string configuration) =>
                Properties.TryGetValue(configuration, out var p) ? p : Properties[configuration] = new Dictionary<string, string>();
            public new object GetCustomInfoNames2(string Configuration) => Of(Configuration).Keys.ToArray();
            public new void set_CustomInfo2(string Configuration, string FieldName, string Value) => Of(Configuration)[FieldName] = Value;
            public new bool AddCustomInfo3(string Configuration, string FieldName, int FieldType, string FieldValue) { Of(Configuration)[FieldName] = FieldValue; return true; }
            public new string GetCustomInfoValue(string Configuration, string FieldName) => Of(Configuration).TryGetValue(FieldName, out var v) ? v : "";
        }

        // The file properties tab in the framework's settings dialog, file properties on and no template
        // yet: Customize opens the template editor, which imports the part's custom property, gets one
        // more (a required number) and saves the template; the tab shows its fields filled from the part.
        // OK writes the edited fields into the part, and the next dialog shows them from there.
        [Fact]
        public void SwFilePropertiesTab_MakesATemplateAndWritesItsFieldsIntoThePart()
        {
            string folder = Path.Combine(Path.GetTempPath(), "FileProperties-" + Guid.NewGuid().ToString("N"));
            using (var key = Registry.CurrentUser.CreateSubKey(FormGlobalSettings.REG_FILE_PROPERTIES))
            {
                key.SetValue("EnableFileProperties", "True");
                key.SetValue(FormGlobalSettings.KEY_TEMPLATE_FOLDER, folder);
            }
            using var jobOptions = new InstalledJobOptions();
            try
            {
                var host = new Host();
                var part = new PropertiesModel("/tmp/Bracket.SLDPRT");
                host.Add(part);
                host.Active = part;
                part.Of("")["Description"] = "Bracket";
                var plugin = new SwPlugin();
                Assert.True(plugin.Initialize(host));

                SettingsDialog.ShowAndOk(plugin, typeof(Mirilix.Tab.SwFilePropertiesTab), tab =>
                {
                    Assert.IsType<Label>(SettingsDialog.Find<Panel>(tab, "panelMain").Controls[0]);
                    EventHandler edit = null;
                    edit = (s, e) =>
                    {
                        var form = Application.OpenForms.OfType<FormCustomizeFileProperties>().FirstOrDefault(f => f.Visible);
                        if (form == null) return;
                        Application.Idle -= edit;
                        SettingsDialog.Find<TextBox>(form, "textBoxTemplateName").Text = "Parts";
                        SettingsDialog.Find<Button>(form, "buttonImport").PerformClick();
                        SettingsDialog.Find<TextBox>(form, "textBoxTitle").Text = "Weight";
                        SettingsDialog.Find<TextBox>(form, "textBoxName").Text = "Weight";
                        SettingsDialog.Find<ComboBox>(form, "comboBoxType").SelectedIndex = (int)Mirilix.Tab.SwFilePropertiesTab.PropertyTypeEnum.Number;
                        SettingsDialog.Find<CheckBox>(form, "checkBoxRequired").Checked = true;
                        SettingsDialog.Find<Button>(form, "buttonAdd").PerformClick();
                        SettingsDialog.Find<Button>(form, "buttonOK").PerformClick();
                    };
                    Application.Idle += edit;
                    SettingsDialog.Find<Button>(tab, "buttonCustomize").PerformClick();

                    TextBox[] boxes = FieldBoxes(tab);
                    Assert.Equal(new[] { "Bracket", "0" }, boxes.Select(b => b.Text));
                    boxes[0].Text = "Bracket B";
                    boxes[1].Text = "2.5";
                });

                Assert.Equal("Bracket B", part.Of("")["Description"]);
                Assert.Equal("2.5", part.Of("")["Weight"]);
                Assert.Equal(Path.Combine(folder, "Parts.xml"), plugin.GetActiveDoc().GetNativeData("FileProperties")[0]);

                part.Of("")["Weight"] = "3";
                SettingsDialog.ShowAndOk(plugin, typeof(Mirilix.Tab.SwFilePropertiesTab), tab =>
                {
                    Assert.Equal(new[] { "Bracket B", "3" }, FieldBoxes(tab).Select(b => b.Text));
                    SettingsDialog.Find<ComboBox>(tab, "comboBoxConfiguration").SelectedItem = "Default";
                });

                // The configuration chosen last is the one the tab shows when it opens again.
                SettingsDialog.ShowAndOk(plugin, typeof(Mirilix.Tab.SwFilePropertiesTab), tab =>
                    Assert.Equal("Default", SettingsDialog.Find<ComboBox>(tab, "comboBoxConfiguration").Text));
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(FormGlobalSettings.REG_FILE_PROPERTIES, false);
                if (Directory.Exists(folder)) Directory.Delete(folder, true);
            }
        }

        // The text boxes of the template's fields, in the order the tab lays them out.
        static TextBox[] FieldBoxes(Control tab) =>
            SettingsDialog.Find<Panel>(tab, "panelMain").Controls.Cast<Control>()
                .OrderBy(f => f.Top).Select(f => f.Controls.OfType<TextBox>().Single()).ToArray();
    }
}
