using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;

namespace Mirilix.Windows.Tabs.Search
{
    /// <summary>
    /// Lists the colours of the visual search selection, each with a check box and a swatch: the
    /// ticked colours are the ones the colour filter of the visual search keeps.
    /// </summary>
    public class DialogRefineColors : Form
    {
        private readonly ListView m_oColorList;
        private readonly ImageList m_oSwatches;
        private readonly List<Tuple<BBColor, bool>> m_oColors;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="pColors">The selection's colours, each with whether the search keeps it</param>
        public DialogRefineColors(List<Tuple<BBColor, bool>> pColors)
        {
            m_oColors = pColors;

            Text = CoreLoc.Translated.StrRefineColors;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            MinimizeBox = false;
            MaximizeBox = false;
            ShowInTaskbar = false;
            ClientSize = new Size(260, 300);

            m_oSwatches = new ImageList { ImageSize = new Size(16, 16), ColorDepth = ColorDepth.Depth32Bit };
            m_oColorList = new ListView
            {
                Dock = DockStyle.Fill,
                View = System.Windows.Forms.View.List,
                CheckBoxes = true,
                SmallImageList = m_oSwatches
            };
            for (int i = 0; i < pColors.Count; i++)
            {
                BBColor color = pColors[i].Item1;
                Bitmap swatch = new Bitmap(16, 16);
                using (Graphics g = Graphics.FromImage(swatch))
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(color.A, color.R, color.G, color.B)))
                {
                    g.FillRectangle(brush, 1, 1, 14, 14);
                    g.DrawRectangle(Pens.Gray, 0, 0, 15, 15);
                }
                m_oSwatches.Images.Add(swatch);
                m_oColorList.Items.Add(new ListViewItem(BBColor.ToColorString(color), i) { Checked = pColors[i].Item2 });
            }

            Button buttonOK = new Button { Text = CoreLoc.Translated.StrOK, DialogResult = DialogResult.OK };
            Button buttonCancel = new Button { Text = CoreLoc.Translated.StrCancel, DialogResult = DialogResult.Cancel };
            FlowLayoutPanel panelButtons = new FlowLayoutPanel
            {
                Dock = DockStyle.Bottom,
                FlowDirection = FlowDirection.RightToLeft,
                AutoSize = true,
                Padding = new Padding(4)
            };
            panelButtons.Controls.Add(buttonCancel);
            panelButtons.Controls.Add(buttonOK);

            Controls.Add(m_oColorList);
            Controls.Add(panelButtons);
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
        }

        /// <summary>
        /// The colours in their first order, each with whether its box is ticked.
        /// </summary>
        public List<Tuple<BBColor, bool>> SelectedColors
        {
            get
            {
                List<Tuple<BBColor, bool>> colors = new List<Tuple<BBColor, bool>>(m_oColors.Count);
                for (int i = 0; i < m_oColors.Count; i++)
                {
                    colors.Add(new Tuple<BBColor, bool>(m_oColors[i].Item1, m_oColorList.Items[i].Checked));
                }
                return colors;
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_oSwatches.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
