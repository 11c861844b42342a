using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Cleanse;

namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// Maps the colours of one BRX stamp's appearance onto new colours. Init collects the colours
    /// through the stamp's colour process; OK runs the process with the chosen colours, and the
    /// caller rebuilds the stamp. Cancel leaves the stamp as it was.
    /// </summary>
    public class DialogColorProcessing2 : Mirilix.Framework.Dialogs.Dialog
    {
        private static readonly int COLOR_PROCESSING_ID = UniqueID.Get();

        private PDFCleanseColorProcess m_oProcess;
        private bool m_bProcessEnded;

        public DialogColorProcessing2()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Returns false, and the dialog is not to be shown, when the stamp's appearance gives no
        /// colour process.
        /// </summary>
        public bool Init(AnnotationBRXStamp pStamp)
        {
            m_oProcess = pStamp.ProcessColorBegin(COLOR_PROCESSING_ID);
            if (m_oProcess == null)
            {
                return false;
            }

            foreach (CleanseColorItem item in m_oProcess.ColorDictionary.Values)
            {
                var listItem = new ListViewItem(new[] { ColorText(item.SourceColor), string.Empty }) { Tag = item, UseItemStyleForSubItems = false };
                listItem.SubItems[0].BackColor = item.SourceColor.Color;
                listViewColors.Items.Add(listItem);
            }
            return listViewColors.Items.Count > 0;
        }

        private static string ColorText(BBColor pColor)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}", pColor.R, pColor.G, pColor.B);
        }

        /// <summary>
        /// The chosen colour replaces every selected source colour.
        /// </summary>
        private void buttonChange_Click(object sender, EventArgs e)
        {
            List<ListViewItem> selected = listViewColors.SelectedItems.Cast<ListViewItem>().ToList();
            if (selected.Count == 0)
            {
                return;
            }

            using (var colorDialog = new ColorDialog { Color = selected[0].SubItems[0].BackColor, FullOpen = true })
            {
                if (colorDialog.ShowDialog(this) != DialogResult.OK)
                {
                    return;
                }
                foreach (ListViewItem listItem in selected)
                {
                    var item = (CleanseColorItem)listItem.Tag;
                    item.SetNewColor(colorDialog.Color.ToArgb());
                    listItem.SubItems[1].Text = ColorText(item.DestColor);
                    listItem.SubItems[1].BackColor = item.DestColor.Color;
                }
            }
        }

        /// <summary>
        /// OK runs the process when a colour was changed; any other close cancels it.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || m_oProcess == null)
            {
                return;
            }

            bool anySet = m_oProcess.ColorDictionary.Values.Any(item => item.IsSet);
            if (this.DialogResult == DialogResult.OK && anySet)
            {
                m_oProcess.RunProcess();
            }
            else
            {
                m_oProcess.CancelProcess();
                if (this.DialogResult == DialogResult.OK)
                {
                    this.DialogResult = DialogResult.Cancel;
                }
            }
            m_bProcessEnded = true;
        }

        /// <summary>
        /// A process begun by Init but never shown or closed is cancelled here.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (m_oProcess != null && !m_bProcessEnded)
                {
                    m_oProcess.CancelProcess();
                }
                components?.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.listViewColors = new ListView();
            this.columnSource = new ColumnHeader();
            this.columnDest = new ColumnHeader();
            this.buttonChange = new Button();
            this.SuspendLayout();

            // listViewColors
            this.listViewColors.Columns.AddRange(new[] { this.columnSource, this.columnDest });
            this.listViewColors.FullRowSelect = true;
            this.listViewColors.HideSelection = false;
            this.listViewColors.Location = new Point(12, 12);
            this.listViewColors.Name = "listViewColors";
            this.listViewColors.Size = new Size(260, 200);
            this.listViewColors.View = System.Windows.Forms.View.Details;
            this.listViewColors.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.listViewColors.DoubleClick += this.buttonChange_Click;

            // columnSource
            this.columnSource.Text = CoreLoc.Translated.StrOriginal;
            this.columnSource.Width = 125;

            // columnDest
            this.columnDest.Text = CoreLoc.Translated.StrReplaceWith;
            this.columnDest.Width = 125;

            // buttonChange
            this.buttonChange.Location = new Point(12, 220);
            this.buttonChange.Name = "buttonChange";
            this.buttonChange.Size = new Size(90, 23);
            this.buttonChange.Text = CoreLoc.Translated.StrChange;
            this.buttonChange.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonChange.Click += this.buttonChange_Click;

            // DialogColorProcessing2
            this.ClientSize = new Size(284, 290);
            this.Controls.Add(this.listViewColors);
            this.Controls.Add(this.buttonChange);
            this.Name = "DialogColorProcessing2";
            this.Text = CoreLoc.Translated.StrColorProcessing;
            this.Controls.SetChildIndex(this.buttonChange, 0);
            this.Controls.SetChildIndex(this.listViewColors, 0);
            this.Controls.SetChildIndex(this.buttonOK, 0);
            this.Controls.SetChildIndex(this.buttonCancel, 0);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private IContainer components = null;
        private ListView listViewColors;
        private ColumnHeader columnSource;
        private ColumnHeader columnDest;
        private Button buttonChange;
    }
}
