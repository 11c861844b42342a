using System.Windows.Forms;
using Mirilix.Utilities.GUI;
using Xunit;

namespace Mirilix.Tests.WindowsUI
{
    // The search box of the main window's feature search and the markup list (TextBoxSearch, the edit field of
    // BBTextBox.Search, subclasses its parent to paint the hint): created on a shown form under Xvfb, it takes
    // typed text; ConvertToSearchBox gives a plain text box of the form the same look.
    public class SearchBoxJobs
    {
        [Fact]
        public void A_search_box_on_a_shown_form_takes_text_and_a_plain_box_is_converted()
        {
            using (var form = new Form())
            {
                var search = new TextBoxSearch();
                var plain = new TextBox();
                form.Controls.Add(search);
                form.Controls.Add(plain);
                form.Show();
                Application.DoEvents();

                Assert.True(search.IsHandleCreated);

                search.Text = "walls";
                TextBoxSearch.ConvertToSearchBox(plain, "Find");
                plain.Text = "doors";
                form.Refresh();
                Application.DoEvents();

                Assert.Equal("walls", search.Text);
                Assert.Equal("doors", plain.Text);
            }
        }
    }
}
