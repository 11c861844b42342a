using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using DradeZa;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Debug dialog that saves the active document the given number of times in a row and lists
    /// how long each save took and whether it succeeded. The dialog stays open after a run, so
    /// runs can be repeated; Cancel closes it.
    /// </summary>
    public class DialogSaveBombardment : Dialog
    {
        private Label labelSaveCount;
        private NumericUpDown numericUpDownSaveCount;
        private TextBox textBoxResults;

        public DialogSaveBombardment()
        {
            InitializeComponent();
            this.Text = "Save Bombarder";
            this.buttonOK.Text = "Run";
            this.buttonCancel.Text = "Close";
            this.buttonOK.Click += ButtonOK_Click;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // The dialog stays open to show the results.
            this.DialogResult = DialogResult.None;

            Document document = Redline.Core.ActiveDocumentContext?.Document;
            if (document == null)
            {
                textBoxResults.AppendText("Save Bombarder requires an active Document." + Environment.NewLine);
                return;
            }

            int saveCount = (int)numericUpDownSaveCount.Value;
            int failures = 0;
            Stopwatch total = Stopwatch.StartNew();
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                for (int i = 1; i <= saveCount; i++)
                {
                    Stopwatch watch = Stopwatch.StartNew();
                    bool saved = document.Save(APreferences.Keg.DocumentSaveMode);
                    watch.Stop();
                    if (!saved)
                    {
                        failures++;
                    }
                    textBoxResults.AppendText(string.Format(CultureInfo.InvariantCulture, "Save {0}: {1} ({2:0.000} s){3}",
                        i, saved ? "saved" : "failed", watch.Elapsed.TotalSeconds, Environment.NewLine));
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            total.Stop();
            textBoxResults.AppendText(string.Format(CultureInfo.InvariantCulture, "{0} saves of {1}, {2} failed, {3:0.000} s in all{4}",
                saveCount, document.FileName, failures, total.Elapsed.TotalSeconds, Environment.NewLine));
        }

        private void InitializeComponent()
        {
            this.labelSaveCount = new Label();
            this.numericUpDownSaveCount = new NumericUpDown();
            this.textBoxResults = new TextBox();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownSaveCount).BeginInit();
            this.SuspendLayout();
            //
            // labelSaveCount
            //
            this.labelSaveCount.AutoSize = true;
            this.labelSaveCount.Location = new System.Drawing.Point(12, 14);
            this.labelSaveCount.Name = "labelSaveCount";
            this.labelSaveCount.Text = "Saves:";
            //
            // numericUpDownSaveCount
            //
            this.numericUpDownSaveCount.Location = new System.Drawing.Point(80, 12);
            this.numericUpDownSaveCount.Minimum = 1;
            this.numericUpDownSaveCount.Maximum = 10000;
            this.numericUpDownSaveCount.Value = 10;
            this.numericUpDownSaveCount.Name = "numericUpDownSaveCount";
            this.numericUpDownSaveCount.Size = new System.Drawing.Size(80, 20);
            //
            // textBoxResults
            //
            this.textBoxResults.Location = new System.Drawing.Point(12, 44);
            this.textBoxResults.Multiline = true;
            this.textBoxResults.ReadOnly = true;
            this.textBoxResults.ScrollBars = ScrollBars.Vertical;
            this.textBoxResults.Name = "textBoxResults";
            this.textBoxResults.Size = new System.Drawing.Size(360, 200);
            //
            // buttonOK and buttonCancel
            //
            this.buttonOK.Location = new System.Drawing.Point(216, 256);
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Location = new System.Drawing.Point(297, 256);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            //
            // DialogSaveBombardment
            //
            this.ClientSize = new System.Drawing.Size(384, 291);
            this.Controls.Add(this.labelSaveCount);
            this.Controls.Add(this.numericUpDownSaveCount);
            this.Controls.Add(this.textBoxResults);
            this.Name = "DialogSaveBombardment";
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownSaveCount).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
