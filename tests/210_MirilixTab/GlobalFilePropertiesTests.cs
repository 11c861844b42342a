using System;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Tab;
using Xunit;

namespace Mirilix.Tests.SwFilePropertiesTab
{
    // The SolidWorks plug-in's global file-properties settings (the templates a new document takes), driven
    // without showing the form: OK writes them to the user's registry and the next form reads them back.
    public class GlobalFilePropertiesTests
    {
        public GlobalFilePropertiesTests()
        {
            // The program's start sets the core's factories (brand, logger, registry) first; the form's
            // registry path takes the brand's product year.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
        }

        static T Find<T>(Form f, string name) where T : Control => (T)f.Controls.Find(name, true)[0];

        [Fact]
        public void OkSavesTheTemplatesAndTheNextFormReadsThemBack()
        {
            try
            {
                using (var form = new FormGlobalSettings())
                {
                    Find<CheckBox>(form, "checkBoxEnableGlobalSettings").Checked = true;
                    Find<CheckBox>(form, "checkBoxUseDefaultTemplateForAll").Checked = false;
                    Find<CheckBox>(form, "checkBoxDefaultDrawing").Checked = true;
                    Find<TextBox>(form, "textBoxDefaultDrawing").Text = "drawing.prtdot";
                    Find<TextBox>(form, "textBoxDefaultPart").Text = "ignored.prtdot";   // its box is off
                    Find<CheckBox>(form, "checkBoxDefaultPart").Checked = false;          // which clears it
                    typeof(Button).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(Find<Button>(form, "buttonOK"), new object[] { EventArgs.Empty });
                }
                using (var again = new FormGlobalSettings())
                {
                    Assert.True(Find<CheckBox>(again, "checkBoxEnableGlobalSettings").Checked);
                    Assert.False(Find<CheckBox>(again, "checkBoxUseDefaultTemplateForAll").Checked);
                    Assert.True(Find<CheckBox>(again, "checkBoxDefaultDrawing").Checked);
                    Assert.Equal("drawing.prtdot", Find<TextBox>(again, "textBoxDefaultDrawing").Text);
                    Assert.Equal("", Find<TextBox>(again, "textBoxDefaultPart").Text);
                    Assert.False(Find<TextBox>(again, "textBoxDefaultPart").Enabled);
                }
            }
            finally
            {
                Microsoft.Win32.Registry.CurrentUser.DeleteSubKeyTree(FormGlobalSettings.REG_FILE_PROPERTIES, false);
            }
        }
    }
}
