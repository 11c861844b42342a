using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Mirilix.StampEditor;
using Mirilix.Utilities.Stamp;
using Xunit;

namespace Mirilix.Tests.Part149
{
    // The WinForms stamp editor as its Main starts it after the licence check: the form opens an
    // empty stamp, text is typed and placed with a click, the stamp is saved and the form closed.
    public class StampEditorTests : IDisposable
    {
        private readonly string m_sFile = Path.Combine(Path.GetTempPath(), "editor149-" + Guid.NewGuid().ToString("N") + ".brx");

        public void Dispose()
        {
            if (File.Exists(m_sFile)) File.Delete(m_sFile);
        }

        private static void Set(object target, string field, object value)
        {
            typeof(FormStampEditor).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
        }

        private static T Get<T>(object target, string field)
        {
            return (T)typeof(FormStampEditor).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(target);
        }

        [Fact]
        public void PlacesTextOnTheStampAndSavesIt()
        {
            using (FormStampEditor form = new FormStampEditor(new string[0], "", new[] { 505, 204, 370, 400 }))
            {
                form.Show();
                Application.DoEvents();

                Get<TextBox>(form, "textBoxStampText").Text = "PAID";
                Internals.Call(form, "buttonPlaceText_Click", null, EventArgs.Empty);
                Assert.Equal(1, Get<int>(form, "m_PlaceMode"));
                Internals.Call(form, "panelStampContainer_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 10, 100, 0));
                Assert.Equal(0, Get<int>(form, "m_PlaceMode"));
                Assert.Equal(1, Get<ListView>(form, "listView").Items.Count);

                Set(form, "m_Loaded", true);
                Set(form, "m_stampFilePath", m_sFile);
                Internals.Call(form, "menuItemFileSave_Click", null, EventArgs.Empty);
                Assert.False(Get<bool>(form, "m_Modified"));
                form.Close();
            }

            TSAnnotation stamp = TSAnnotation.LoadFromFile(m_sFile);
            TSText text = stamp.TSObjects.OfType<TSText>().Single();
            Assert.Equal("PAID", text.Text);
            Assert.Equal(10, text.X);
            Assert.Equal(128 - 100, text.Y);
        }

        // Placing text with an empty text box stays in select mode.
        [Fact]
        public void EmptyTextIsNotPlaced()
        {
            using (FormStampEditor form = new FormStampEditor(new string[0], "", new[] { 505, 204, 370, 400 }))
            {
                form.Show();
                Application.DoEvents();
                Internals.Call(form, "buttonPlaceText_Click", null, EventArgs.Empty);
                Assert.Equal(0, Get<int>(form, "m_PlaceMode"));
                Internals.Call(form, "panelStampContainer_MouseDown", null, new MouseEventArgs(MouseButtons.Left, 1, 10, 100, 0));
                Assert.Equal(0, Get<ListView>(form, "listView").Items.Count);
                form.Close();
            }
        }
    }
}
