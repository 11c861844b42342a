extern alias Nav2014;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using RenderModeEnum = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum;
using View3DAddType = DradeZa.PDFGraphics3D.View3DAddType;
using Settings2014 = Nav2014::NavisworksRibbon2014.Settings.ThreeDSettings;

namespace Mirilix.Tests.Part030
{
    public class Navisworks2014SettingsDialogTests
    {
        private static T Field<T>(object o, string name) =>
            (T)o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(o);

        [Fact]
        public void SettingsDialog_OkBuildsTheChosenSettingsAndSaveKeepsThem()
        {
            // The ribbon's handler sets up the utilities before its settings command opens the dialog.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            DradeZa.Dependencies.WinPDFFactoryBase.Create(true);
            using (var dialog = new Nav2014::NavisworksRibbon2014.Dialogs.Dialog3DSettings())
            {
                // Init lists the PDF printer's paper sizes, and this machine has no such printer: the
                // controls are set as the user would set them.
                Field<ComboBox>(dialog, "comboBoxAddStandardViews").SelectedIndex = 1;
                Field<ComboBox>(dialog, "comboBoxDefaultRenderingMode").SelectedIndex = 13;
                Field<TextBox>(dialog, "textBoxWidth").Text = "7";
                Field<TextBox>(dialog, "textBoxHeight").Text = "5";
                dialog.GetType().GetMethod("buttonOK_Click", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(dialog, new object[] { null, System.EventArgs.Empty });
                Assert.NotEqual(DialogResult.Cancel, dialog.DialogResult);
                dialog.SaveSettings();
            }

            var saved = new Settings2014();
            saved.Load();
            Assert.Equal(View3DAddType.Top, saved.View3DAddType);
            Assert.Equal(RenderModeEnum.eShadedWEdgesHiddenEdgesMaterialLinesOff, saved.RenderMode);
            Assert.Equal(7f, saved.Width, 2);
            Assert.Equal(5f, saved.Height, 2);
        }
    }
}
