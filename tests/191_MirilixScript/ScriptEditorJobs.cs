using System.IO;
using System.Linq;
using System.Windows.Forms;
using DradeZa.Dependencies;
using Mirilix.Script;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Script
{
    // The script editor's box (ScriptEditBox: monospace font from the font service, its help list and search
    // dialog created with it), its go-to-line and search dialogs and its document (ScriptDocument: the file behind
    // the box); created and driven, not shown. Text is not
    // typed in here: the box's Text and Rtf setters stop its repainting through user32's SendMessage
    // (RefreshDisable), which Mono on Linux does not have.
    public class ScriptEditorJobs
    {
        public ScriptEditorJobs()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
        }

        [Fact]
        public void EmptyScriptGivesGoToLineAOneLineRangeAndSearchNoMatch()
        {
            using (ScriptEditBox box = new ScriptEditBox())
            using (DialogGoToLine goToLine = new DialogGoToLine())
            using (DialogScriptSearch search = new DialogScriptSearch())
            {
                goToLine.Init(box);
                NumericUpDown line = (NumericUpDown)goToLine.Controls.Find("numericUpDownLineNumber", true).Single();
                Assert.Equal(0, line.Minimum);
                Assert.Equal(1, line.Maximum);

                search.Init(box);
                ((TextBox)search.Controls.Find("textBoxFindText", true).Single()).Text = "Save";
                search.FindNext();
                Assert.Equal(0, box.SelectionStart);
                Assert.Equal(0, box.SelectionLength);
            }
        }
    
        [Fact]
        public void ScriptDocumentSavesTheBoxToItsExistingFileWithoutAsking()
        {
            string path = Path.Combine(Path.GetTempPath(), "script-" + System.Guid.NewGuid().ToString("N") + ".bci");
            File.WriteAllText(path, "old");
            try
            {
                using (ScriptEditBox box = new ScriptEditBox())
                using (ScriptDocument document = new ScriptDocument(path, box))
                {
                    int changes = 0;
                    document.OnTextChange += () => changes++;
                    // Nothing typed since the document took the box: no save question.
                    Assert.True(document.CheckSave());

                    Assert.True(document.SaveFile(false));
                    Assert.Equal("", File.ReadAllText(path));
                    Assert.Equal(1, changes);
                    Assert.False(document.IsDirty);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }
    }
}
