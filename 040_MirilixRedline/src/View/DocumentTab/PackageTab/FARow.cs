/*
 * Holds one row of the package file list, which wraps either a file attachment or a package folder
 * and exposes its name, description, sizes, date and preview for display. The constructor that is
 * used decides which of the two references is set, and every property checks the attachment first,
 * then the folder, then falls back to an empty value. The owning list calls SetIndex to give the
 * row its on-screen rectangle, and then calls UpdateMouseOver as the mouse moves. BackBrush
 * combines the selection and hover flags to choose the fill colour.
 */
using System;
using System.Text;
using System.Windows.Forms;
using System.Drawing;

using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics.Rendering;

using Mirilix.Redline.Properties;
using Mirilix.Redline.View;

namespace Mirilix.Redline.View.DocumentTab.PackageTab
{
    public class FARow
    {
        /// <summary>
        /// Only one of these two references is set by either constructor; the other stays null, and
        /// the Is* properties test for that.
        /// </summary>
        private PackageFolder m_oPackageFolder;
        private FileAttachment m_oFileAttachment;
        private int m_nIndex;
        /// <summary>
        /// Stays empty until SetIndex runs, so hit tests in UpdateMouseOver fail for a row that has
        /// not been placed yet.
        /// </summary>
        private Rectangle m_oRectangle;
        private bool m_bSelected;
        private bool m_bMouseOver;

        /// <summary>
        /// The three shared brushes are used by BackBrush: NORMAL for a row under the mouse that is
        /// not selected, HIGHLIGHT for a selected row, and HIGHLIGHTSEL for a selected row under
        /// the mouse.
        /// </summary>
        internal static SolidBrush CNT_BACKCOLOR_NORMAL = new SolidBrush(Color.FromArgb(220, 220, 220));
        internal static SolidBrush CNT_BACKCOLOR_HIGHLIGHT = new SolidBrush(Color.FromArgb(204, 223, 240));
        internal static SolidBrush CNT_BACKCOLOR_HIGHLIGHTSEL = new SolidBrush(Color.FromArgb(212, 222, 230));

        public FARow(FileAttachment pFileAttachment)
        {
            m_oFileAttachment = pFileAttachment;
            m_oPackageFolder = null;
            m_bSelected = false;
            m_bMouseOver = false;
            m_oRectangle = Rectangle.Empty;
            m_oRectangle = Rectangle.Empty;
        }

        public FARow(PackageFolder pPackageFolder)
        {
            m_oFileAttachment = null;
            m_oPackageFolder = pPackageFolder;
            m_bSelected = false;
            m_bMouseOver = false;
            m_oRectangle = Rectangle.Empty;
            m_oRectangle = Rectangle.Empty;
        }

        /// <summary>
        /// Rows stack downward from a fixed origin, one column height apart: index 0 starts at y
        /// 215, and index 3 starts three row heights lower.
        /// </summary>
        public void SetIndex(int pIndex, int pRowWidth)
        {
            m_nIndex = pIndex;
            m_oRectangle = new Rectangle(30, 215 + (pIndex * FAColumn.FAColumnDefaultHeight), pRowWidth, FAColumn.FAColumnDefaultHeight);
        }

        /// <summary>
        /// Returns true only when the hover state flips, so the caller can repaint just on entering
        /// or leaving the row rather than on every mouse move.
        /// </summary>
        public bool UpdateMouseOver(Point pMousePosition)
        {
            bool bMouseOver = m_oRectangle.Contains(pMousePosition);
            if (bMouseOver != m_bMouseOver)
            {
                m_bMouseOver = bMouseOver;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Zero or negative sizes give an empty string. Anything from 1 to 1024 bytes is raised to
        /// 1024 so it shows as "1 KB". KB uses integer division, so 1536 bytes gives "1 KB". MB and
        /// GB use a double with the culture's default N precision, so 2,621,440 bytes gives "2.50
        /// MB" where two decimals are the default.
        /// </summary>
        private String FormatSize(long pSizeInBytes)
        {
            StringBuilder sb = new StringBuilder();

            if (pSizeInBytes > 0)
            {
                if (pSizeInBytes <= 1024)
                    pSizeInBytes = 1024;

                if (pSizeInBytes > 1024 * 1024 * 1024)
                {
                    sb.AppendFormat("{0:N} GB", (Double)pSizeInBytes / (1024 * 1024 * 1024));
                }
                else if (pSizeInBytes > 1024 * 1024)
                {
                    sb.AppendFormat("{0:N} MB", (Double)pSizeInBytes / (1024 * 1024));
                }
                else
                {
                    sb.AppendFormat("{0:N0} KB", pSizeInBytes / 1024);
                }
            }

            return sb.ToString();
        }

        #region Properties

        public bool IsFileAttachment { get { return ((m_oFileAttachment == null) ? false : true); } }
        public FileAttachment FileAttachment { get { return m_oFileAttachment; } }
        public bool IsPackageFolder { get { return ((m_oPackageFolder == null) ? false : true); } }
        public PackageFolder PackageFolder { get { return m_oPackageFolder; } }
        public String FileName
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    if (m_oPackageFolder == null)
                        return "";

                    return m_oPackageFolder.Name;
                }

                return m_oFileAttachment.FileName;
            }
        }
        public String Description
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    if (m_oPackageFolder == null)
                        return "";

                    return m_oPackageFolder.Description;
                }

                return m_oFileAttachment.Description;
            }
        }

        public bool NeedsPreview
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    return false;
                }

                return m_oFileAttachment.NeedsPreview;
            }
        }

        /// <summary>
        /// Every non-attachment row, folder or empty, gets the shared folder icon from resources
        /// instead of a generated preview.
        /// </summary>
        public Bitmap Preview
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    return Resources.RedlineFolder24;
                }

                return m_oFileAttachment.Preview;
            }
        }

        /// <summary>
        /// A value of -1 marks rows without an attachment, so callers can tell folders apart from
        /// zero-byte files.
        /// </summary>
        public Int32 FileSize
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    return -1;
                }

                return m_oFileAttachment.FileSize;
            }
        }
        public String FileSizeFormated
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    return "";
                }

                return FormatSize(m_oFileAttachment.FileSize);
            }
        }
        
        public Int32 CompressedFileSize
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    return -1;
                }

                return (int)m_oFileAttachment.CompressedFileSize;
            }
        }
        public String CompressedFileSizeFormated
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    return "";
                }

                return FormatSize(m_oFileAttachment.CompressedFileSize);
            }
        }

        public DateTime ModDate
        {
            get
            {
                if (m_oFileAttachment == null)
                {
                    if (m_oPackageFolder == null)
                        return DateTime.MinValue;

                    return m_oPackageFolder.ModDate;
                }

                return m_oFileAttachment.ModDate;
            }
        }
        /// <summary>
        /// Uses the same attachment, then folder, then DateTime.MinValue order as ModDate,
        /// formatted with the general short date and short time pattern "g".
        /// </summary>
        public String ModDateFormated
        {
            get
            {
                return (((m_oFileAttachment != null) ?
                    m_oFileAttachment.ModDate :
                    (m_oPackageFolder != null) ?
                    m_oPackageFolder.ModDate :
                    DateTime.MinValue).ToString("g"));
            }
        }
        public int Index { get { return m_nIndex; } }
        public bool Selected
        {
            get { return m_bSelected; }
            set
            {
                m_bSelected = value;
            }
        }
        public bool MouseOver
        {
            get { return m_bMouseOver; }
            set { m_bMouseOver = value; }
        }

        public Rectangle Rectangle { get { return m_oRectangle; } }

        /// <summary>
        /// Unselected rows that are not under the mouse use the system white brush, so only the
        /// three static brushes are ever shared between rows.
        /// </summary>
        public Brush BackBrush
        {
            get
            {
                return m_bSelected ? (m_bMouseOver ? CNT_BACKCOLOR_HIGHLIGHTSEL as Brush : CNT_BACKCOLOR_HIGHLIGHT as Brush) : (m_bMouseOver ? CNT_BACKCOLOR_NORMAL as Brush : Brushes.White);
            }
        }
        #endregion

        private enum FARowSelect
        {
            none,
            over,
            selected,
        }
    }
}
