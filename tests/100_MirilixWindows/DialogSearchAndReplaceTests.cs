extern alias revu100;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using Mirilix.Windows;
using revu100::Mirilix.Windows.Tabs.Search;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The search tab's replace dialog: the text typed there replaces the search terms when OK is pressed; an
    // empty replacement, or one that is the search terms again, is refused with an error message.
    public class DialogSearchAndReplaceTests
    {
        [Fact]
        public void A_new_replacement_text_is_taken_on_OK()
        {
            var messages = new Messages();
            using (var dialog = new DialogSearchAndReplace("door", messages))
            {
                Type(dialog, "window");
                PressOK(dialog);

                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.Equal("window", dialog.ReplacementText);
                Assert.Equal(DialogSearchAndReplace.FontReplaceModeEnum.None, dialog.FontMode);
                Assert.Empty(messages.Errors);
            }
        }

        [Fact]
        public void An_empty_or_unchanged_replacement_is_refused()
        {
            var messages = new Messages();
            using (var dialog = new DialogSearchAndReplace("door", messages))
            {
                PressOK(dialog);
                Type(dialog, "door");
                PressOK(dialog);

                Assert.Equal(DialogResult.None, dialog.DialogResult);
                Assert.Equal(new[] { CoreLoc.Translated.ErrStrPleaseChooseReplacementText, CoreLoc.Translated.ErrStrReplacementTextMustBeDifferent }, messages.Errors);
            }
        }

        private static IEnumerable<Control> All(Control pParent)
        {
            foreach (Control child in pParent.Controls)
            {
                yield return child;
                foreach (Control grandChild in All(child))
                    yield return grandChild;
            }
        }

        private static void Type(Form pDialog, string pText)
        {
            All(pDialog).OfType<TextBox>().Single().Text = pText;
        }

        private static void PressOK(Form pDialog)
        {
            Button ok = (Button)pDialog.AcceptButton;
            typeof(Button).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(ok, new object[] { System.EventArgs.Empty });
        }

        private class Messages : IShowMessage
        {
            public readonly List<string> Errors = new List<string>();
            public void DoErrorMessage(string pMsg) { Errors.Add(pMsg); }
            public void DoErrorMessage(string pMsg, IWin32Window pParentWindow) { Errors.Add(pMsg); }
            public void DoErrorMessage(string pMsg, string pHelpURL) { Errors.Add(pMsg); }
            public void DoWarningMessage(string pMsg) { }
            public void DoWarningMessage(string pMsg, string pHelpURL) { }
            public void DoMessage(string pMsg) { }
        }
    }
}
