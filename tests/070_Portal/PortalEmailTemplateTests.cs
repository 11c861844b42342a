using System;
using System.Web.UI.WebControls;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The e-mail template editor (emailtemplatedata.ascx): a template with no name or no text is refused
    /// with a message beside each empty field, before the database is asked; a filled one goes on to the database
    /// and stops here where the server's settings (read from its settings file, which names the database) are asked for.</summary>
    public class PortalEmailTemplateTests
    {
        private class TemplateEditor : emailtemplatedata
        {
            public TemplateEditor(string name, string text)
            {
                txtTemplateName = new TextBox { Text = name };
                txtTemplateText = new TextBox { Text = text };
                txtTemplateSubject = new TextBox();
                htmlContentCheckBox = new CheckBox();
                lblNameMessage = new Label();
                lblTextMessage = new Label();
                lblErrorMessage = new Label();
            }

            public void Update() { btnUpdate_Click(this, EventArgs.Empty); }
            public string NameMessage { get { return lblNameMessage.Text; } }
            public string TextMessage { get { return lblTextMessage.Text; } }
        }

        [Fact]
        public void ATemplateWithBlankNameAndTextIsRefusedWithBothMessages()
        {
            var editor = new TemplateEditor("  ", "");
            editor.Update();
            Assert.Equal("Name can't be emtpy.", editor.NameMessage);
            Assert.Equal("Text can't be emtpy.", editor.TextMessage);
        }

        [Fact]
        public void ATemplateWithNameAndTextGoesOnToTheDatabase()
        {
            var editor = new TemplateEditor("Welcome", "Hello");
            Assert.ThrowsAny<Exception>(() => editor.Update());
            Assert.Equal(string.Empty, editor.NameMessage);
            Assert.Equal(string.Empty, editor.TextMessage);
        }
    }
}
