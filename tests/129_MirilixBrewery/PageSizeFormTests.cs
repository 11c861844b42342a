using System.Windows.Forms;
using Mirilix.Brewery.Printer;
using Xunit;

namespace Mirilix.Tests.Brewery
{
    public class PageSizeFormTests
    {
        private static T Find<T>(Form f, string name) where T : Control
        {
            return (T)f.Controls.Find(name, true)[0];
        }

        // Screen: the "add page size" dialog accepts a valid size and stores it as portrait.
        [Fact]
        public void AddPageSizeDialogAcceptsSizeAndStoresItPortrait()
        {
            using (var form = new FormManagePageAdd())
            {
                form.Show();
                Assert.False(string.IsNullOrEmpty(form.Text));
                Find<TextBox>(form, "textBoxFormName").Text = "Tabloid";
                Find<RadioButton>(form, "radioButtonEnglish").Checked = true;
                Find<TextBox>(form, "textBoxWidth").Text = "17";
                Find<TextBox>(form, "textBoxHeight").Text = "11";

                Find<Button>(form, "buttonOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("11", Find<TextBox>(form, "textBoxWidth").Text);
                Assert.Equal("17", Find<TextBox>(form, "textBoxHeight").Text);
            }
        }
    }
}
