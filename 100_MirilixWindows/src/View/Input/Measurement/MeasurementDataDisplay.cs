using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.View.Input.Measurement
{
    /// <summary>
    /// Panel in the upper-left corner of the canvas that shows a measuring tool's values while it
    /// draws: a header, then one row per value with its name. The tool picks one of its label sets
    /// and hands the values in the same order.
    /// </summary>
    public class MeasurementDataDisplay : UserControl
    {
        private const int MARGIN = 4;
        private const int CANVAS_OFFSET = 8;

        private readonly InputManager m_oInputManager;
        private readonly string[][] m_aLabelSets;
        private readonly Label m_lblHeader;
        private readonly List<Label> m_listNames = new List<Label>();
        private readonly List<Label> m_listValues = new List<Label>();
        private DocumentCanvas m_oCanvas;
        private int m_iLabelSet;

        public MeasurementDataDisplay(DocumentCanvas pCanvas, InputManager pInputManager, string pHeader, string[][] pLabelSets)
        {
            m_oInputManager = pInputManager;
            m_aLabelSets = pLabelSets ?? new string[0][];
            Visible = false;
            BorderStyle = BorderStyle.FixedSingle;
            if (BBTheme.Theme != null)
            {
                BackColor = BBTheme.Theme.RecessedUIColor;
            }

            m_lblHeader = new Label();
            m_lblHeader.AutoSize = true;
            m_lblHeader.Text = pHeader ?? string.Empty;
            m_lblHeader.Font = new Font(m_lblHeader.Font, FontStyle.Bold);
            Controls.Add(m_lblHeader);

            int rows = 0;
            foreach (string[] set in m_aLabelSets)
            {
                rows = Math.Max(rows, set?.Length ?? 0);
            }
            for (int i = 0; i < rows; i++)
            {
                var name = new Label { AutoSize = true };
                var value = new Label { AutoSize = true };
                m_listNames.Add(name);
                m_listValues.Add(value);
                Controls.Add(name);
                Controls.Add(value);
            }

            ChangeView(pCanvas);
            UpdateLabels(0);
        }

        /// <summary>
        /// Shows the label set of the given index; an index the display does not have leaves the
        /// names as they are.
        /// </summary>
        public void UpdateLabels(int pIndex)
        {
            if (pIndex < 0 || pIndex >= m_aLabelSets.Length || m_aLabelSets[pIndex] == null)
            {
                return;
            }

            m_iLabelSet = pIndex;
            string[] names = m_aLabelSets[pIndex];
            for (int i = 0; i < m_listNames.Count; i++)
            {
                m_listNames[i].Text = i < names.Length ? names[i] : string.Empty;
            }
            LayoutRows();
        }

        /// <summary>
        /// The values in the order of the current label set; a row without a value is left
        /// empty. The panel shows once a value is there.
        /// </summary>
        public void UpdateData(string[] pData)
        {
            for (int i = 0; i < m_listValues.Count; i++)
            {
                m_listValues[i].Text = pData != null && i < pData.Length ? pData[i] ?? string.Empty : string.Empty;
            }
            LayoutRows();
            Show();
        }

        /// <summary>
        /// Moves the panel to the given canvas, e.g. when the view is switched.
        /// </summary>
        public void ChangeView(DocumentCanvas pCanvas)
        {
            m_oCanvas = pCanvas;
            Parent = pCanvas;
            Location = new Point(CANVAS_OFFSET, CANVAS_OFFSET);
        }

        private void LayoutRows()
        {
            int y = MARGIN;
            m_lblHeader.Location = new Point(MARGIN, y);
            y += m_lblHeader.Height + MARGIN;

            string[] names = m_aLabelSets.Length > 0 ? m_aLabelSets[m_iLabelSet] : new string[0];
            int nameWidth = 0;
            for (int i = 0; i < m_listNames.Count; i++)
            {
                nameWidth = Math.Max(nameWidth, m_listNames[i].PreferredWidth);
            }

            int width = m_lblHeader.PreferredWidth;
            for (int i = 0; i < m_listNames.Count; i++)
            {
                // Rows past the current set's names stay hidden.
                bool visible = i < names.Length;
                m_listNames[i].Visible = visible;
                m_listValues[i].Visible = visible;
                if (!visible)
                {
                    continue;
                }

                m_listNames[i].Location = new Point(MARGIN, y);
                m_listValues[i].Location = new Point(MARGIN + nameWidth + MARGIN, y);
                width = Math.Max(width, nameWidth + MARGIN + m_listValues[i].PreferredWidth);
                y += Math.Max(m_listNames[i].Height, m_listValues[i].Height);
            }

            ClientSize = new Size(width + 2 * MARGIN, y + MARGIN);
            if (m_oCanvas != null && Visible)
            {
                m_oCanvas.Invalidate(new Rectangle(Location, Size));
            }
        }

        /// <summary>
        /// Keys pressed while the panel has the focus go on to the tool.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            m_oInputManager?.KeyDown(e);
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            m_oInputManager?.KeyUp(e);
            base.OnKeyUp(e);
        }
    }
}
