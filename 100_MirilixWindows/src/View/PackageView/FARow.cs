/*
 * Wraps either a file attachment or a package folder as one row of a list, giving text, size, date
 * and preview values for display along with the row's own hover and selection state. SetIndex
 * places the row by stacking it under a header using FAColumn's offsets and row height.
 * UpdateMouseOver hit-tests against that rectangle, and BackBrush combines hover and selection
 * into a fill colour. When the row holds a folder, the file-only properties return -1, an empty
 * string or a folder icon.
 */
using System;
using System.Text;
using System.Drawing;
using DradeZa;
using Mirilix.Core.Graphics;
namespace Mirilix.Windows.View.PackageView
{
    public class FARow
    {
        /// <summary>
        /// These three brushes are static, so every row shares the same instances. This one is the
        /// fill for a row under the mouse that is not selected.
        /// </summary>
        internal static SolidBrush BRUSH_OVER = new SolidBrush(Color.FromArgb(220, 220, 220));
        internal static SolidBrush BRUSH_SELECT = new SolidBrush(Color.FromArgb(204, 223, 240));
        internal static SolidBrush BRUSH_OVER_SELECT = new SolidBrush(Color.FromArgb(212, 222, 230));

        #region  < C'tor >
        /// <summary>
        /// Each constructor sets exactly one of the two wrapped references and leaves the other
        /// null. The rectangle stays BBRectangle.Empty until SetIndex gives the row a position.
        /// </summary>
        public FARow(FileAttachment pFileAttachment)
        {
            m_oFileAttachment = pFileAttachment;
            m_oPackageFolder = null;

            m_bSelected = false;
            m_bMouseOver = false;

            m_rRect = BBRectangle.Empty;
        }

        /// <summary>
        /// A folder row reports false for IsFileAttachment, so its size properties give -1 or an
        /// empty string.
        /// </summary>
        public FARow(PackageFolder pPackageFolder)
        {
            m_oFileAttachment = null;
            m_oPackageFolder = pPackageFolder;

            m_bSelected = false;
            m_bMouseOver = false;

            m_rRect = BBRectangle.Empty;
        }
        #endregion

        #region  < Public Methods >
        /// <summary>
        /// Rows stack directly below the header. For index 3 the top edge is HEADER_YOFFSET +
        /// HEADER_HEIGHT + 3 * ROW_HEIGHT, which is three row heights under the header's bottom.
        /// The width comes from the caller, so it must be set again when the list is resized.
        /// </summary>
        public void SetIndex(int pIndex, int pRowWidth)
        {
            m_iIndex = pIndex;
            m_rRect = new BBRectangle(
                FAColumn.HEADER_XOFFSET,
                FAColumn.HEADER_YOFFSET + FAColumn.HEADER_HEIGHT + (pIndex * FAColumn.ROW_HEIGHT),
                pRowWidth,
                FAColumn.ROW_HEIGHT);
        }
        /// <summary>
        /// Returns true only when the hover state flips, so the caller can repaint on changes
        /// alone. A second call with the same point returns false.
        /// </summary>
        public bool UpdateMouseOver(BBPoint pMousePosition)
        {
            bool bOver = m_rRect.Contains(pMousePosition);
            if (bOver != m_bMouseOver)
            {
                m_bMouseOver = bOver;
                return true;
            }
            return false;
        }

        /// <summary>
        /// A zero or negative size gives an empty string. Sizes from 1 to 1023 bytes are raised to
        /// 1024 so they show as "1 KB".
        /// </summary>
        private string FormatSizeOfBytes(long pSize)
        {
            StringBuilder sb = new StringBuilder();
            const long KB = 1024;
            const long MB = KB * 1024;
            const long GB = MB * 1024;


            if (pSize > 0)
            {
                if (pSize < KB)
                    pSize = KB;
                // The comparisons are strictly greater-than. Exactly 1,048,576 bytes is therefore
                // not above MB and shows as "1,024 KB". The KB branch uses integer division, so
                // 1536 bytes shows as "1 KB". 5,242,880 bytes takes the MB branch and prints with
                // the culture's default two decimals.
                if (pSize > GB)
                    sb.AppendFormat("{0:N} GB", Convert.ToDouble(pSize) / Convert.ToDouble(GB));
                else if (pSize > MB)
                    sb.AppendFormat("{0:N} MB", Convert.ToDouble(pSize) / Convert.ToDouble(MB));
                else
                    sb.AppendFormat("{0:N0} KB", pSize / KB);

            }
            return sb.ToString();
        }
        #endregion

        #region  < Enums >
        private enum FARowSelect
        {
            none,
            over,
            selected
        }
        #endregion

        #region < Properties >
        public bool IsFileAttachment
        {
            get
            {
                return m_oFileAttachment != null;
            }
        }
        public FileAttachment FileAttachment
        {
            get
            {
                return m_oFileAttachment;
            }
        }
        public bool IsPackageFolder
        {
            get
            {
                return m_oPackageFolder != null;
            }
        }
        public PackageFolder PackageFolder
        {
            get
            {
                return m_oPackageFolder;
            }
        }
        /// <summary>
        /// The attachment's name wins, then the folder's name, then an empty string when neither is
        /// set.
        /// </summary>
        public string FileName
        {
            get 
            {
                if (m_oFileAttachment == null)
                {
                    if (m_oPackageFolder == null)
                        return "";
                    else
                        return m_oPackageFolder.Name;
                }
                else
                    return m_oFileAttachment.FileName; 
            }
        }

        public string Description
        {
            get 
            {
                if (m_oFileAttachment == null)
                {
                    if (m_oPackageFolder == null)
                        return "";
                    else
                        return m_oPackageFolder.Description;
                }
                else
                    return m_oFileAttachment.Description;
            }
        }

        /// <summary>
        /// Folder rows never ask for a preview.
        /// </summary>
        public bool NeedsPreview
        {
            get
            {
                return m_oFileAttachment == null ? false : m_oFileAttachment.NeedsPreview;
            }
        }

        /// <summary>
        /// An attachment's preview is returned only when it is a PDFBitmapGDI; any other type or a
        /// missing preview gives null. Folder rows get the bundled folder image instead.
        /// </summary>
        public Bitmap Preview
        {
            get
            {
                if (m_oFileAttachment != null)
                {
                    PDF.PDFGraphicsWin.GDI.PDFBitmapGDI oGDIBitmap = m_oFileAttachment.Preview as PDF.PDFGraphicsWin.GDI.PDFBitmapGDI;
                    
                    return oGDIBitmap == null ? null : oGDIBitmap.Bitmap;
                }
                else
                    return Mirilix.Windows.Properties.Resources.folder_50x50; 
            }
        }

        /// <summary>
        /// -1 marks a row that holds no attachment, which keeps it apart from a real zero-byte
        /// file.
        /// </summary>
        public int FileSize
        {
            get 
            {
                if (m_oFileAttachment == null)
                    return -1;
                else
                    return m_oFileAttachment.FileSize;
            }
        }

        /// <summary>
        /// Because FormatSizeOfBytes returns an empty string for zero, an empty file displays the
        /// same blank text as a folder.
        /// </summary>
        public string FileSizeFormated
        {
            get
            {
                if (m_oFileAttachment == null)
                    return "";
                else
                    return FormatSizeOfBytes(m_oFileAttachment.FileSize);
            }
        }

        public int CompressedFileSize
        {
            get
            {
                if (m_oFileAttachment == null)
                    return -1;
                else
                    return m_oFileAttachment.CompressedFileSize;
            }
        }

        public string CompressedFileSizeFormated
        {
            get 
            {
                if (m_oFileAttachment == null)
                    return "";
                else
                    return FormatSizeOfBytes(m_oFileAttachment.CompressedFileSize);
            }
        }
        
        public DateTime ModDate
        {
            get
            {
                if (m_oFileAttachment == null)
                    if (m_oPackageFolder == null)
                        return DateTime.MinValue;
                    else
                        return m_oPackageFolder.ModDate;
                else
                    return m_oFileAttachment.ModDate; 
            }
        }

        /// <summary>
        /// Uses the same order as ModDate: the attachment first, then the folder, then
        /// DateTime.MinValue. The "g" format gives the short date and short time of the current
        /// culture.
        /// </summary>
        public string ModDateFormated
        {
            get
            {
                return (m_oFileAttachment != null ? m_oFileAttachment.ModDate :
                    m_oPackageFolder != null ? m_oPackageFolder.ModDate : DateTime.MinValue).ToString("g"); 
            }
        }

        public int Index
        {
            get 
            {
                return m_iIndex;
            }
        }

        public bool Selected
        {
            get
            {
                return m_bSelected;
            }
            set
            {
                m_bSelected = value;
            }
        }

        public bool MouseOver
        {
            get
            {
                return m_bMouseOver;
            }
            set
            {
                m_bMouseOver = value;
            }
        }

        public BBRectangle Rectangle
        {
            get 
            {
                return m_rRect;
            }
        }

        /// <summary>
        /// Selected and hovered gives BRUSH_OVER_SELECT. Selected only gives BRUSH_SELECT, hovered
        /// only gives BRUSH_OVER, and neither gives the system white brush.
        /// </summary>
        public Brush BackBrush
        {
            get
            {
                if (m_bSelected)
                {
                    if (!m_bMouseOver)
                        return BRUSH_SELECT;
                    return BRUSH_OVER_SELECT;
                }
                else if (!m_bMouseOver)
                    return Brushes.White;
                return BRUSH_OVER;

            }
        }
        #endregion

        #region < Member Variables >
        /// <summary>
        /// Exactly one of these two references is non-null for a constructed row. The Is*
        /// properties test them to tell which kind of row this is.
        /// </summary>
        private PackageFolder m_oPackageFolder;
        private FileAttachment m_oFileAttachment;
        /// <summary>
        /// Stays 0 until SetIndex is called.
        /// </summary>
        private int m_iIndex;
        private BBRectangle m_rRect;
        private bool m_bSelected;
        private bool m_bMouseOver;
        #endregion
    }
}
