using System;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Utilities.GUI.Support;
using System.Drawing;
using Mirilix.Core.Utilities;
using System.IO;

namespace Mirilix.Framework.View
{
    /// <summary>
    /// Grid whose custom painting shortens URL and path cells with an ellipsis instead of letting
    /// the text be cut off.
    /// </summary>
    public class BBDataGridView : DataGridView
    {
        public static string EllipsisChars = "...";

        /// <summary>
        /// Dictates what DataGridView paint override to use for custom cell painting
        /// </summary>
        public bool CustomCellPainting;

        /// <summary>
        /// When CustomCellPainting == true, this value will eplicitly state where the ellipsis
        /// directing the user to use the columns hover tooltip will be placed
        /// </summary>
        public EllipsisFormat EllipsisPosition;

        public BBDataGridView()
            : base()
        {
            BackgroundColor = ColorUtil.BB_COLOR_TABLE.PanelBackground;

            if (Redline.Core != null)
                Redline.Core.OnColorUpdate += delegate { BackgroundColor = ColorUtil.BB_COLOR_TABLE.PanelBackground; };
        }

        /// <summary>
        /// Determines whether the string looks like a path with a file extension
        /// </summary>
        protected bool IsFile(string inputString)
        {
            if (string.IsNullOrEmpty(inputString))
                return false;
            if (inputString.Contains("/") || inputString.Contains("\\"))
            {
                try
                {
                    string extension = Path.GetExtension(inputString);
                    if (!String.IsNullOrEmpty(extension))
                        return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
            return false;
        }

        /// <summary>
        /// Overrides the default cell painting implementation to using ellipses (...) rather than font-size reduction if the string is too large for the given cell.
        /// Can add additional containment checks to narrow down when the override should execute (e.g. only execute on last index column cells)
        /// </summary>
        /// <param name="e"></param>
        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            base.OnCellPainting(e);

            if (!CustomCellPainting)
                return;
            // Header rows use a negative row index and keep the default painting.
            if (e.RowIndex < 0)
                return;

            string url = e.FormattedValue.ToString();
            // The encoded string is used only for the URL or file test; the raw formatted value is
            // what gets measured and drawn.
            url = WebUtil.BBUrlPathEncode(url);

            if (WebUtil.IsUrl(url) || IsFile(url))
            {
                // Clear up the entire cell first
                e.PaintBackground(e.CellBounds, true);

                string formattedValue = e.FormattedValue.ToString();
                Size valueSize = TextRenderer.MeasureText(e.Graphics, formattedValue, e.CellStyle.Font);

                // Text that fits is left for the default painting, but the background has already
                // been repainted.
                if (valueSize.Width <= e.CellBounds.Width)
                    return;

                //Binary Search to reduce the string to the desired length with ellipses
                int start = 0;
                int end = formattedValue.Length;
                int range = end;
                String newText = string.Empty;

                // The step halves each pass, so start grows toward the longest kept length that
                // still fits.
                while (range > 1)
                {
                    //Determine the range of the string to act on
                    range -= range/2;
                    int left = start + range;
                    int right = end;
                    if (left <= right)
                    {
                        //Adjust the left and write indexes of the string based on the positional nature of the ellipses
                        if (EllipsisPosition == EllipsisFormat.Middle)
                        {
                            // Middle splits the kept characters between head and tail; Left keeps
                            // only the tail, so the ellipsis leads.
                            right -= left/2;
                            left -= left / 2;
                        }
                        else
                        {
                            right -= left;
                            left = 0;
                        }

                        //generate the new string
                        string s = formattedValue.Substring(0, left) + EllipsisChars + formattedValue.Substring(right);
                        valueSize = TextRenderer.MeasureText(e.Graphics, s, e.CellStyle.Font);

                        //Derive the corresponding modifications of the binary search
                        if (valueSize.Width <= e.CellBounds.Width)
                        {
                            start += range;
                            newText = s;
                        }
                    }
                }

                //if the string is generally too long for the space, just use ellipses
                if (start == 0)
                    newText = EllipsisChars;

                TextFormatFlags flags = TextFormatFlags.VerticalCenter;
                TextRenderer.DrawText(e.Graphics, newText, e.CellStyle.Font, e.CellBounds, e.CellStyle.ForeColor, flags);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Specifies the position of the ellipses
        /// </summary>
        public enum EllipsisFormat
        {
            Left,
            Middle
        }

    }
}
