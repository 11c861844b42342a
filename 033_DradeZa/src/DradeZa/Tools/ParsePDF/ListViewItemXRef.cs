/*
 * Shows one PDF cross-reference entry as a list row with its index, generation, position and
 * one-character item type. The row is tinted by the /Type name of the dictionary the entry
 * resolves to.
 */
using System.Drawing;
using System.Windows.Forms;
using DradeZa.PDFTypes;

namespace DradeZa.Tools.ParsePDF
{
    internal class ListViewItemXRef : ListViewItem
    {
        /// <summary>
        /// Used for dictionary types with no case below. It equals SystemColors.Window unless
        /// reassigned, and while it does, such rows stay eligible for recolouring on later calls.
        /// </summary>
        public static Color DefaultColor = SystemColors.Window;

        private PDFXRef xref;

        /// <summary>
        /// A null entry gives a row that has only the text "&lt;null&gt;" and no sub-items.
        /// </summary>
        internal ListViewItemXRef(PDFXRef pXRef)
        {
            xref = pXRef;
            if (xref != null)
            {
                Text = xref.Index.ToString();
                SubItems.Add(xref.Generation.ToString());
                SubItems.Add(xref.Position.ToString());
                SubItems.Add(new string(xref.ItemType, 1));
                UpdateBackColor();
                return;
            }
            Text = "<null>";
        }

        internal PDFXRef XRef
        {
            get { return xref; }
        }

        public void UpdateColor()
        {
            UpdateBackColor();
        }

        private void UpdateBackColor()
        {
            // A colour is applied only while the row still has the window colour, so a row tinted
            // once is not changed again. A null entry, a non-dictionary object or a dictionary
            // without a /Type name keeps its current colour.
            if (BackColor == SystemColors.Window)
            {
                PDFObject pdfObject = xref != null ? xref.GetObject() : null;
                if (pdfObject is PDFDictionary)
                {
                    PDFName typeName = ((PDFDictionary)pdfObject)["Type"] as PDFName;
                    if (typeName != null)
                    {
                        switch (typeName.Value)
                        {
                            case "Catalog":
                                BackColor = Color.Red;
                                break;
                            case "Pages":
                                BackColor = Color.LightSeaGreen;
                                break;
                            case "Page":
                                BackColor = Color.LightGreen;
                                break;
                            case "Content":
                                BackColor = Color.HotPink;
                                break;
                            case "Annot":
                                BackColor = Color.Yellow;
                                break;
                            case "Font":
                                BackColor = Color.Magenta;
                                break;
                            case "FontDescriptor":
                                BackColor = Color.DarkMagenta;
                                break;
                            default:
                                BackColor = DefaultColor;
                                break;
                        }
                    }
                }
            }
        }
    }
}
