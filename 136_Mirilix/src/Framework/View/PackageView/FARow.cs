/*
 * Wraps either one file attachment or one package folder, chosen by the constructor, as a row of
 * the package list. It supplies the name, description, sizes, dates and preview image, taking each
 * from whichever object is set. Values a folder lacks come back as -1 or an empty string, and its
 * preview is a folder resource image. SetIndex places the row using FAColumn's shared metrics. The
 * selection and mouse-over flags pick the brush that FAColumn's draw methods fill the row with.
 */
using System;
using System.Text;
using System.Drawing;

using Mirilix.Core.Graphics;
using DradeZa;
using Mirilix.Utilities.GUI;

using PDFGraphics = DradeZa.PDFGraphicsWin.GDI.PDFBitmapGDI;

namespace Mirilix.Framework.View.PackageView
{
    public class FARow
    {
        internal static SolidBrush brush_special = new SolidBrush(Color.FromArgb(220, 220, 220));
        internal static SolidBrush brush_selected = new SolidBrush(Color.FromArgb(204, 223, 240));
        internal static SolidBrush brush_selectedmouseover = new SolidBrush(Color.FromArgb(212, 222, 230));

        private enum FARowSelect
        {
            none = 0,
            over,
            selected
        }

        private PackageFolder m_pPackageFolder;
        private FileAttachment m_pFileAttachment;
        private int m_nIndex;
        private BBRectangle m_pRectangle;
        /// <summary>
        /// bSelected and bMouseOver together pick one of four backgrounds in BackBrush.
        /// </summary>
        private bool bSelected;
        private bool bMouseOver;

        public FARow(FileAttachment pFileAttachment)
        {
            m_pFileAttachment = pFileAttachment;
            m_pPackageFolder = null;
            bSelected = false;
            bMouseOver = false;
            m_pRectangle = BBRectangle.Empty;
        }

        public FARow(PackageFolder pPackageFolder)
        {
            m_pFileAttachment = null;
            m_pPackageFolder = pPackageFolder;
            bSelected = false;
            bMouseOver = false;
            m_pRectangle = BBRectangle.Empty;
        }

        public void SetIndex(int pIndex, int pRowWidth)
        {
            // The hit rectangle uses FAColumn.RowHeight as it is at call time, so rows must be
            // indexed again after the row size changes. Index 3 with unscaled medium rows gets y =
            // 190 + 25 + 3 * 54 = 377, and x starts at SortBarHeight.
            m_nIndex = pIndex;
            m_pRectangle = new BBRectangle(FAColumn.SortBarHeight, FAColumn.TitleBarY + FAColumn.TitleHeight + (pIndex * FAColumn.RowHeight), pRowWidth, FAColumn.RowHeight);
        }

        /// <summary>
        /// Returns true only when the pointer crosses the row's edge, so a caller can repaint just
        /// the rows that changed; the local variable shadows the field, hence the this qualifier.
        /// </summary>
        public bool UpdateMouseOver(BBPoint pMousePosition)
        {
            bool bMouseOver = m_pRectangle.Contains(pMousePosition);
            if (bMouseOver != this.bMouseOver)
            {
                this.bMouseOver = bMouseOver;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Zero or negative sizes give an empty string, and sizes under 1 KB are raised so that 500
        /// bytes reads 1 KB. KB uses integer division, so 1536 bytes also reads 1 KB. The
        /// thresholds are strict: exactly 1,048,576 bytes shows as 1024 KB, and exactly
        /// 1,073,741,824 shows in MB.
        /// </summary>
        private string FormatFileSize(long pnFileSize)
        {
            StringBuilder formatedText = new StringBuilder();
            if (pnFileSize > 0)
            {
                if (pnFileSize < 1024)
                {
                    pnFileSize = 1024;
                }
                if (pnFileSize > 1073741824)
                    formatedText.AppendFormat("{0:N} GB", (double)pnFileSize / ((double)1024 * 1024 * 1024));
                else if (pnFileSize > 1048576) // 1024 * 1024
                    formatedText.AppendFormat("{0:N} MB", (double)pnFileSize / (1024 * 1024));
                else
                    // KB (no decimal places)
                    formatedText.AppendFormat("{0:N0} KB", pnFileSize / 1024);
            }
            return formatedText.ToString();
        }

        public bool IsFileAttachment
        {
            get { return m_pFileAttachment != null; }
        }

        public FileAttachment FileAttachment
        {
            get { return m_pFileAttachment; }
        }

        public bool IsPackageFolder
        {
            get { return m_pPackageFolder != null; }
        }

        public PackageFolder PackageFolder
        {
            get { return m_pPackageFolder; }
        }

        public string FileName
        {
            get
            {
                if (m_pFileAttachment != null)
                    return m_pFileAttachment.FileName;
                else if (m_pPackageFolder != null)
                    return m_pPackageFolder.Name;
                // A row built from a null argument has neither object and falls through to here.
                return "";
            }
        }

        public string Description
        {
            get
            {
                if (m_pFileAttachment != null)
                    return m_pFileAttachment.Description;
                else if (m_pPackageFolder != null)
                    return m_pPackageFolder.Description;
                return "";
            }
        }

        public bool NeedsPreview
        {
            get
            {
                if (m_pFileAttachment != null)
                    return m_pFileAttachment.NeedsPreview;
                return false;
            }
        }

        public Bitmap Preview
        {
            get
            {
                if (m_pFileAttachment != null)
                {
                    // Only a preview of type PDFBitmapGDI, imported as PDFGraphics, yields a
                    // bitmap; any other preview object, or none, gives null.
                    PDFGraphics pPDB = m_pFileAttachment.Preview as PDFGraphics;
                    if (pPDB == null)
                        return null;
                    return pPDB.Bitmap;
                }
                else
                {
                    // Any row without an attachment gets the shared folder image.
                    return Mirilix.Properties.Resources.folder_50x50;
                }
            }
        }

        public int FileSize
        {
            get
            {
                if (m_pFileAttachment != null)
                    return m_pFileAttachment.FileSize;
                // -1 marks a row without an attachment.
                return -1;
            }
        }

        public string FileSizeFormated
        {
            get
            {
                if (m_pFileAttachment != null)
                    return FormatFileSize(m_pFileAttachment.FileSize);
                return "";
            }
        }

        public int CompressedFileSize
        {
            get
            {
                if (m_pFileAttachment != null)
                    return m_pFileAttachment.CompressedFileSize;
                return -1;
            }
        }

        public string CompressedFileSizeFormated
        {
            get
            {
                if (m_pFileAttachment != null)
                    return FormatFileSize(m_pFileAttachment.CompressedFileSize);
                return "";
            }
        }

        public DateTime ModDate
        {
            get
            {
                if (m_pFileAttachment != null)
                    return m_pFileAttachment.ModDate;
                else if (m_pPackageFolder != null)
                    return m_pPackageFolder.ModDate;
                return DateTime.MinValue;
            }
        }

        public string ModDateFormated
        {
            get
            {
                DateTime dt = DateTime.MinValue;
                if (m_pFileAttachment != null)
                    dt = m_pFileAttachment.ModDate;
                else if (m_pPackageFolder != null)
                    dt = m_pPackageFolder.ModDate;
                // The 'g' format is the current culture's short date and short time; a row with
                // neither object shows DateTime.MinValue in that form.
                return dt.ToString("g");
            }
        }

        public int Index
        {
            get { return m_nIndex; }
        }
        
        public bool Selected
        {
            get { return bSelected; }
            set { bSelected = value; }
        }
        public bool MouseOver
        {
            get { return bMouseOver; }
            set { bMouseOver = value; }
        }

        public BBRectangle Rectangle
        {
            get { return m_pRectangle; }
        }

        public Brush BackBrush
        {
            get
            {
                // A selected row is shaded differently when the pointer is over it; an unselected
                // row turns light gray under the pointer and is otherwise white.
                if (bSelected)
                {
                    return bMouseOver ? brush_selectedmouseover : brush_selected;
                }
                return bMouseOver ? brush_special : Brushes.White;
            }
        }
    }
}
