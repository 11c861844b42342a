extern alias revu100;
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using revu100::Mirilix.Windows.Tabs.Studio.Views.Controls;
using Xunit;

namespace Mirilix.Tests.Part100
{
    /// <summary>
    /// The busy spinner of the collaboration tab's chat panel (Views.Controls.Spinner).
    /// </summary>
    public class StudioSpinnerTests
    {
        private static void Pump(int pMilliseconds)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (watch.ElapsedMilliseconds < pMilliseconds)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        private static string Picture(Control pControl)
        {
            using (Bitmap bitmap = new Bitmap(pControl.Width, pControl.Height))
            {
                pControl.DrawToBitmap(bitmap, new Rectangle(0, 0, pControl.Width, pControl.Height));
                var text = new System.Text.StringBuilder();
                for (int y = 0; y < bitmap.Height; y += 2)
                    for (int x = 0; x < bitmap.Width; x += 2)
                        text.Append(bitmap.GetPixel(x, y).ToArgb().ToString("X8"));
                return text.ToString();
            }
        }

        [Fact]
        public void A_shown_spinner_turns_and_a_hidden_one_stands_still()
        {
            using (Form form = new Form())
            using (Spinner spinner = new Spinner())
            {
                form.ClientSize = new Size(80, 80);
                spinner.BackColor = Color.White;
                spinner.SetBounds(0, 0, 64, 64);
                form.Controls.Add(spinner);
                form.Show();
                Pump(50);

                string first = Picture(spinner);
                Pump(600);
                Assert.NotEqual(first, Picture(spinner));

                spinner.Visible = false;
                Pump(50);
                string hidden = Picture(spinner);
                Pump(350);
                Assert.Equal(hidden, Picture(spinner));
            }
        }
    }
}
