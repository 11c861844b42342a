using System;
using System.Diagnostics;
using System.Globalization;
using System.Windows.Forms;
using DradeZa;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// Debug dialog that fills the active page of the active document with a grid of rectangle
    /// and ellipse markups, the given number of passes in a row, and lists how long each pass took
    /// and how many markups it added. Each pass is one batch, so one undo removes it. The dialog
    /// stays open after a run, so runs can be repeated; Close closes it.
    /// </summary>
    public class DialogAnnotationBombardment : Dialog
    {
        /// <summary>
        /// Gap in page units around the grid and between its cells.
        /// </summary>
        private const float SPACING = 2.5f;

        private Label labelColumns;
        private NumericUpDown numericUpDownColumns;
        private Label labelRows;
        private NumericUpDown numericUpDownRows;
        private Label labelPasses;
        private NumericUpDown numericUpDownPasses;
        private TextBox textBoxResults;

        public DialogAnnotationBombardment()
        {
            InitializeComponent();
            this.Text = "Annotation Bombarder";
            this.buttonOK.Text = "Run";
            this.buttonCancel.Text = "Close";
            this.buttonOK.Click += ButtonOK_Click;
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // The dialog stays open to show the results.
            this.DialogResult = DialogResult.None;

            var documentContext = Redline.Core.ActiveDocumentContext;
            Document document = documentContext?.Document;
            if (document == null)
            {
                textBoxResults.AppendText("Annotation Bombarder requires an active Document." + Environment.NewLine);
                return;
            }

            Page page = document.DocCatalog.Pages[documentContext.ActivePageIndex];
            int columns = (int)numericUpDownColumns.Value;
            int rows = (int)numericUpDownRows.Value;
            int passes = (int)numericUpDownPasses.Value;

            // The cells share the crop box evenly, SPACING apart.
            BBRectangleF cropBox = page.CropBox;
            float cellWidth = (cropBox.Width - SPACING) / columns - SPACING;
            float cellHeight = (cropBox.Height - SPACING) / rows - SPACING;

            int total = 0;
            Stopwatch totalWatch = Stopwatch.StartNew();
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                for (int pass = 1; pass <= passes; pass++)
                {
                    int added = 0;
                    Stopwatch watch = Stopwatch.StartNew();
                    Redline.Core.BatchAnnotationManager.Begin(document, "Annotation Bombardment");
                    try
                    {
                        for (int y = 0; y < rows; y++)
                        {
                            for (int x = 0; x < columns; x++)
                            {
                                // Rectangles and ellipses take turns, cell by cell in row order.
                                AnnotationTypeEnu type = (x + y * columns) % 2 == 0 ? AnnotationTypeEnu.Square : AnnotationTypeEnu.Circle;
                                var annotation = page.Annotations.Add(type) as AnnotationRectBase;
                                if (annotation == null)
                                {
                                    continue;
                                }
                                annotation.RectangleF = new BBRectangleF(cropBox.X + SPACING + x * (cellWidth + SPACING), cropBox.Y + SPACING + y * (cellHeight + SPACING), cellWidth, cellHeight);
                                added++;
                            }
                        }
                        Redline.Core.BatchAnnotationManager.End(document);
                    }
                    catch (Exception exception)
                    {
                        Redline.Core.BatchAnnotationManager.Cancel(document);
                        textBoxResults.AppendText(string.Format(CultureInfo.InvariantCulture, "Pass {0}: failed ({1}){2}", pass, exception.Message, Environment.NewLine));
                        break;
                    }
                    watch.Stop();
                    total += added;
                    textBoxResults.AppendText(string.Format(CultureInfo.InvariantCulture, "Pass {0}: {1} markups ({2:0.000} s){3}",
                        pass, added, watch.Elapsed.TotalSeconds, Environment.NewLine));
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
            }
            totalWatch.Stop();
            Redline.Core.DoViewRefresh(document);
            textBoxResults.AppendText(string.Format(CultureInfo.InvariantCulture, "{0} markups on page {1} of {2}, {3:0.000} s in all{4}",
                total, page.Index + 1, document.FileName, totalWatch.Elapsed.TotalSeconds, Environment.NewLine));
        }

        private void InitializeComponent()
        {
            this.labelColumns = new Label();
            this.numericUpDownColumns = new NumericUpDown();
            this.labelRows = new Label();
            this.numericUpDownRows = new NumericUpDown();
            this.labelPasses = new Label();
            this.numericUpDownPasses = new NumericUpDown();
            this.textBoxResults = new TextBox();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownColumns).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownRows).BeginInit();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownPasses).BeginInit();
            this.SuspendLayout();
            //
            // labelColumns
            //
            this.labelColumns.AutoSize = true;
            this.labelColumns.Location = new System.Drawing.Point(12, 14);
            this.labelColumns.Name = "labelColumns";
            this.labelColumns.Text = "Columns:";
            //
            // numericUpDownColumns
            //
            this.numericUpDownColumns.Location = new System.Drawing.Point(80, 12);
            this.numericUpDownColumns.Minimum = 1;
            this.numericUpDownColumns.Maximum = 100;
            this.numericUpDownColumns.Value = 5;
            this.numericUpDownColumns.Name = "numericUpDownColumns";
            this.numericUpDownColumns.Size = new System.Drawing.Size(80, 20);
            //
            // labelRows
            //
            this.labelRows.AutoSize = true;
            this.labelRows.Location = new System.Drawing.Point(12, 40);
            this.labelRows.Name = "labelRows";
            this.labelRows.Text = "Rows:";
            //
            // numericUpDownRows
            //
            this.numericUpDownRows.Location = new System.Drawing.Point(80, 38);
            this.numericUpDownRows.Minimum = 1;
            this.numericUpDownRows.Maximum = 100;
            this.numericUpDownRows.Value = 5;
            this.numericUpDownRows.Name = "numericUpDownRows";
            this.numericUpDownRows.Size = new System.Drawing.Size(80, 20);
            //
            // labelPasses
            //
            this.labelPasses.AutoSize = true;
            this.labelPasses.Location = new System.Drawing.Point(12, 66);
            this.labelPasses.Name = "labelPasses";
            this.labelPasses.Text = "Passes:";
            //
            // numericUpDownPasses
            //
            this.numericUpDownPasses.Location = new System.Drawing.Point(80, 64);
            this.numericUpDownPasses.Minimum = 1;
            this.numericUpDownPasses.Maximum = 1000;
            this.numericUpDownPasses.Value = 1;
            this.numericUpDownPasses.Name = "numericUpDownPasses";
            this.numericUpDownPasses.Size = new System.Drawing.Size(80, 20);
            //
            // textBoxResults
            //
            this.textBoxResults.Location = new System.Drawing.Point(12, 96);
            this.textBoxResults.Multiline = true;
            this.textBoxResults.ReadOnly = true;
            this.textBoxResults.ScrollBars = ScrollBars.Vertical;
            this.textBoxResults.Name = "textBoxResults";
            this.textBoxResults.Size = new System.Drawing.Size(360, 200);
            //
            // buttonOK and buttonCancel
            //
            this.buttonOK.Location = new System.Drawing.Point(216, 308);
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.Location = new System.Drawing.Point(297, 308);
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            //
            // DialogAnnotationBombardment
            //
            this.ClientSize = new System.Drawing.Size(384, 343);
            this.Controls.Add(this.labelColumns);
            this.Controls.Add(this.numericUpDownColumns);
            this.Controls.Add(this.labelRows);
            this.Controls.Add(this.numericUpDownRows);
            this.Controls.Add(this.labelPasses);
            this.Controls.Add(this.numericUpDownPasses);
            this.Controls.Add(this.textBoxResults);
            this.Name = "DialogAnnotationBombardment";
            this.StartPosition = FormStartPosition.CenterParent;
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownColumns).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownRows).EndInit();
            ((System.ComponentModel.ISupportInitialize)this.numericUpDownPasses).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
