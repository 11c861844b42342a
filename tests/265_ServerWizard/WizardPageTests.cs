using System.Reflection;
using System.Windows.Forms;
using Server_Wizard;
using Xunit;

namespace Mirilix.Tests.ServerWizard
{
    /// <summary>The server wizard's pages, driven without showing them: the welcome page's choice of pathway and the
    /// watched-folder output page's choices, written into the wizard's data.</summary>
    public class WizardPageTests
    {
        private const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private static object Field(object o, string name) { return o.GetType().GetField(name, Any).GetValue(o); }

        [Fact]
        public void WelcomePageLeadsToTheChosenPathway()
        {
            var data = new SrvWizData();
            var welcome = new BBWelcome(null, data);
            var watched = new BBWatched1(welcome, data);
            var printer = new BBFinishPrinter(welcome, data);
            var reporting = new BBReporting1(welcome, data);
            welcome.AddChild(printer); welcome.AddChild(watched); welcome.AddChild(reporting);

            Assert.False(((Button)Field(welcome, "buttonNext")).Enabled);   // nothing chosen yet
            ((RadioButton)Field(welcome, "radioButtonPrinter")).Checked = true;
            Assert.True(((Button)Field(welcome, "buttonNext")).Enabled);
            Assert.Same(printer, welcome.GetChild);
            ((RadioButton)Field(welcome, "radioButtonWebReporting")).Checked = true;
            Assert.Same(reporting, welcome.GetChild);
            ((RadioButton)Field(welcome, "radioButtonAPI")).Checked = true;
            Assert.Null(welcome.GetChild);   // the API finish page is not among these children
        }

        [Fact]
        public void OutputPageWritesTheOutputChoice()
        {
            var data = new SrvWizData();
            var page = new BBWatched2(null, data);
            string parent = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "In");
            var box = (TextBox)Field(page, "textBoxOutputFolder");
            box.Text = System.IO.Path.Combine(parent, "Out");

            // a subfolder of each source folder: only the folder's name is kept
            ((RadioButton)Field(page, "radioButtonSubFolder")).Checked = true;
            page.UpdateData();
            Assert.Equal("sub", Field(data, "OutputChoice"));
            Assert.Equal("Out", Field(data, "OutputFolderPath"));

            // the same folder as the source needs no output path: the typed one is dropped
            ((RadioButton)Field(page, "radioButtonSameFolder")).Checked = true;
            page.UpdateData();
            Assert.Equal("same", Field(data, "OutputChoice"));
            Assert.Equal("", Field(data, "OutputFolderPath"));

            // a mirrored tree needs the full path again: the parent is joined back on once
            ((RadioButton)Field(page, "radioButtonMirror")).Checked = true;
            page.UpdateData();
            Assert.Equal("mirror", Field(data, "OutputChoice"));
            Assert.Equal(parent + "\\Out", Field(data, "OutputFolderPath"));
        }

        [Fact]
        public void ADriveRootChosenForTheOutputSurvivesTheSubfolderChoice()
        {
            var data = new SrvWizData();
            var page = new BBWatched2(null, data);
            string root = System.IO.Path.GetPathRoot(System.IO.Path.GetTempPath());
            ((TextBox)Field(page, "textBoxOutputFolder")).Text = root;

            ((RadioButton)Field(page, "radioButtonSubFolder")).Checked = true;
            ((RadioButton)Field(page, "radioButtonMirror")).Checked = true;
            page.UpdateData();
            Assert.Equal(root, Field(data, "OutputFolderPath"));
        }
    }
}
