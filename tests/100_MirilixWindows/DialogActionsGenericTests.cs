extern alias revu100;
using System.IO;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Dependencies;
using revu100::Mirilix.Windows.Dialogs.Actions;
using Xunit;

namespace Mirilix.Tests.Part100
{
    public class DialogActionsGenericTests
    {
        private static T Find<T>(Form pDialog, string pName) where T : Control
        {
            return (T)pDialog.Controls.Find(pName, true)[0];
        }

        private static DialogResult Run(DialogActionsGeneric pDialog, System.Action pFill)
        {
            pDialog.Shown += (s, e) =>
            {
                pFill();
                Find<Button>(pDialog, "buttonOK").PerformClick();
            };
            return pDialog.ShowDialog();
        }

        /// <summary>
        /// The actions dialog for many markups, opened as the search tab opens it: typing a link
        /// selects the hyperlink action, and OK closes with a URI action on that link.
        /// </summary>
        [Fact]
        public void TypingALinkChoosesTheHyperlinkActionAndOKReturnsIt()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            using (var dialog = new DialogActionsGeneric())
            {
                DialogResult result = Run(dialog, () => Find<TextBox>(dialog, "textBoxHyperlink").Text = "https://example.com/spec");
                Assert.Equal(DialogResult.OK, result);
                Assert.True(Find<RadioButton>(dialog, "radioButtonHyperlink").Checked);
                Assert.Equal(AAction.ActionTypeEnu.URI, dialog.Action);
                Assert.Equal("https://example.com/spec", dialog.Hyperlink);
            }
        }

        /// <summary>
        /// With the open-file action on an existing file, OK closes with a Launch action on that
        /// path and reports the relative-path choice.
        /// </summary>
        [Fact]
        public void AnExistingFileGivesALaunchActionWithTheRelativeChoice()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string file = Path.GetTempFileName();
            try
            {
                using (var dialog = new DialogActionsGeneric())
                {
                    DialogResult result = Run(dialog, () =>
                    {
                        Find<TextBox>(dialog, "textBoxFilePath").Text = file;
                        Find<RadioButton>(dialog, "radioButtonOpenFile").Checked = true;
                        Find<CheckBox>(dialog, "checkBoxRelativePath").Checked = true;
                    });
                    Assert.Equal(DialogResult.OK, result);
                    Assert.Equal(AAction.ActionTypeEnu.Launch, dialog.Action);
                    Assert.Equal(file, dialog.FilePath);
                    Assert.True(dialog.Relative);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
