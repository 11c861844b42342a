extern alias revu100;
using System.Windows.Forms;
using Mirilix.Core.Localization;
using revu100::Mirilix.Windows.Tabs.Studio;
using revu100::Mirilix.Windows.Tabs.Studio.Dialogs;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The name prompt of the collaboration tab (DialogSpecifyText, checked by Validations).
    /// </summary>
    public class DialogSpecifyTextTests
    {
        [Fact]
        public void A_new_folders_name_typed_and_accepted_is_read_back_after_OK()
        {
            using (var dialog = new DialogSpecifyText("New Folder", "Name"))
            {
                dialog.ValidateInputEvent += Validations.ValidateFolderName;
                dialog.Shown += (s, e) =>
                {
                    ((TextBox)dialog.Controls.Find("textBoxInput", true)[0]).Text = "Drawings 2026";
                    ((Button)dialog.Controls.Find("buttonOK", true)[0]).PerformClick();
                };

                Assert.Equal(DialogResult.OK, dialog.ShowDialog());
                Assert.Equal("Drawings 2026", dialog.InputText);
            }
        }

        [Fact]
        public void A_folder_name_no_file_name_may_hold_is_refused_with_the_invalid_name_message()
        {
            using (var dialog = new DialogSpecifyText("New Folder", "Name"))
            {
                dialog.ValidateInputEvent += Validations.ValidateFolderName;
                dialog.InputText = "plans/old";

                string message;
                Assert.False(dialog.ValidateInput(out message));
                Assert.Equal(CoreLoc.Translated.StrInvalidName, message);
            }
        }

        [Fact]
        public void A_session_name_of_spaces_is_refused_and_any_other_text_is_taken()
        {
            string message;
            Assert.False(Validations.ValidateSessionName("   ", out message));
            Assert.Equal(CoreLoc.Translated.StrEnterNameForSession, message);
            Assert.True(Validations.ValidateSessionName("Review / week 3", out message));
        }

        [Fact]
        public void An_invitees_address_must_have_the_form_of_an_email_address()
        {
            Assert.True(Validations.ValidateEmailAddress("me@x.com"));
            Assert.False(Validations.ValidateEmailAddress("me at x.com"));
            Assert.False(Validations.ValidateEmailNotEmpty(" "));
        }
    }
}
