using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Utilities.Stamp;
using SelviDex.GUI;
using Server_Config_Tool;
using Xunit;

namespace Mirilix.Tests.Part264
{
    /// <summary>
    /// The server tool's stamp editor (the watched folder's stamp dialog): shown with a stamp file, it loads the
    /// stamp through 151's PubDocStamp into the plug-in framework's StampPreview and draws it; the rotation box
    /// reloads it turned.
    /// </summary>
    public class StampEditorTests : IDisposable
    {
        private readonly string m_sFile = Path.Combine(Path.GetTempPath(), "stamp264-" + Guid.NewGuid().ToString("N") + ".brx");

        public void Dispose()
        {
            if (File.Exists(m_sFile)) File.Delete(m_sFile);
        }

        [Fact]
        public void TheChosenStampIsPreviewedAndTurnedWithTheRotation()
        {
            TSAnnotation stamp = new TSAnnotation(new RectangleF(0, 0, 80, 40));
            stamp.AddObject(new TSRectangle(stamp.NextAvailableIndex, new RectangleF(5, 5, 70, 30), 1, Color.Blue, Color.Red, true));
            Assert.True(stamp.SaveToFile(m_sFile));

            using (var editor = new FormSubStamp(1f, "1"))
            {
                editor.Stamp = m_sFile;
                editor.Show();
                Application.DoEvents();
                var preview = (StampPreview)editor.Controls.Find("stampPreviewConfigEditor", true).Single();
                using (Bitmap drawn = preview.PreviewBitmap)
                {
                    Assert.Equal(new Size(80, 40), drawn.Size);
                    Assert.Equal(Color.Red.ToArgb(), drawn.GetPixel(40, 20).ToArgb());
                }

                ((NumericUpDown)editor.Controls.Find("numericUpDownRotation", true).Single()).Value = 90;
                using (Bitmap turned = preview.PreviewBitmap)
                    Assert.Equal(new Size(40, 80), turned.Size);
                editor.Close();
            }
        }
    }
}
