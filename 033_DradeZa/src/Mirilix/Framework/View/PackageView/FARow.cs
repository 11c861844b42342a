/*
 * Wraps one entry of the package list, either a file attachment or a package folder, and exposes
 * the values that FAColumn draws and sorts by. When the item is a folder, the properties fall back
 * to folder values, empty text or sentinel numbers. Each constructor sets one of the two
 * references, and IsFileAttachment and IsPackageFolder test which one. SetIndex gives the row its
 * list position and its hit rectangle from FAColumn's shared layout values. UpdateMouseOver and
 * the Selected setter change the hover and selection flags that BackBrush turns into the cell
 * background.
 */
using DradeZa;
using Mirilix.Properties;
using System;
using System.Drawing;
using System.Text;

namespace Mirilix.Framework.View.PackageView
{
    public class FARow
    {
        /// <summary>
        /// BackBrush uses this brush for a hovered row that is not selected.
        /// </summary>
        internal static SolidBrush cSelectedMouseOverBrush = new SolidBrush(Color.FromArgb(220, 220, 220));
        internal static SolidBrush cSelectedBrush = new SolidBrush(Color.FromArgb(204, 223, 240));
        internal static SolidBrush cSelectedAndMouseOverBrush = new SolidBrush(Color.FromArgb(212, 222, 230));

        #region Class Members
        /// <summary>
        /// Each constructor sets one of these and nulls the other. If its argument is null, both
        /// are null and the properties return their empty or minimum values.
        /// </summary>
        private PackageFolder cPackageFolder;
        private FileAttachment cFileAttachment;
        /// <summary>
        /// List position, 0 until SetIndex runs. FAColumn.DrawRow multiplies it by the row height
        /// to place the cell.
        /// </summary>
        private int cIndex;

        // to draw
        Rectangle cRectangle;
        /// <summary>
        /// Together with cMouseOver, this chooses the background brush in BackBrush.
        /// </summary>
        bool cSelected;
        bool cMouseOver;

        private enum FARowSelect
        {
            none = 0,
            over = 1,
            selected = 2,
        }

        public FARow(FileAttachment pFileAttachment)
        {
            cFileAttachment = pFileAttachment;
            cPackageFolder = null;
            
            cSelected = false;
            cMouseOver = false;
            cRectangle = Rectangle.Empty;
            cRectangle = Rectangle.Empty;
        }

        public FARow(PackageFolder pPackageFolder)
        {
            cFileAttachment = null;
            cPackageFolder = pPackageFolder;

            cSelected = false;
            cMouseOver = false;
            cRectangle = Rectangle.Empty;
            cRectangle = Rectangle.Empty;
        }

        #endregion

        #region Class Public Functions
        /// <summary>
        /// Stores the position and builds the hit rectangle at y = sTopBorder + header height +
        /// index * row height. That is where FAColumn.DrawRow paints the row once UpdateLeftPoint
        /// has placed the headers at sTopBorder. The row height is read now, so after SetRowSize
        /// the rows need SetIndex again for the hit area to match what is drawn.
        /// </summary>
        public void SetIndex(int pIndex, int pRowWidth)
        {
            cIndex = pIndex;

            cRectangle = 
                new Rectangle(
                    FAColumn.sLeftBorder, 
                    FAColumn.sTopBorder + FAColumn.sColumnHeaderHeight + pIndex * FAColumn.sRowHeight, 
                    pRowWidth, 
                    FAColumn.sRowHeight);
        }

        /// <summary>
        /// Returns true only when the hover state flips, so a caller can repaint just on a change.
        /// Before SetIndex the rectangle is empty and the row never reports hover.
        /// </summary>
        public bool UpdateMouseOver(Point pMousePosition)
        {
            bool lIsNowMouseOver = cRectangle.Contains(pMousePosition);

            if (lIsNowMouseOver != cMouseOver)
            {
                cMouseOver = lIsNowMouseOver;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Returns an empty string for zero or negative sizes, and rounds 1 to 1023 bytes up to 1
        /// KB. The thresholds are strict, so exactly 1048576 bytes shows as 1024 KB with the
        /// culture's grouping. KB uses integer division, so 1536 bytes shows as 1 KB.
        /// </summary>
        private string ConvertFileSizeToString(long pSize)
        {
            StringBuilder sb = new StringBuilder();

            if (pSize > 0)
            {
                if (pSize < 1024)
                {
                    pSize = 1024;
                }

                if (pSize > 1073741824)
                {
                    // The N format gives two decimals; for example, 1610612736 bytes shows as 1.50
                    // GB.
                    sb.AppendFormat("{0:N} GB", pSize / 1073741824.0);
                }
                else if (pSize > 1048576)
                {
                    sb.AppendFormat("{0:N} MB", pSize / 1048576.0);
                }
                else
                {
                    // We only want to show KB
                    sb.AppendFormat("{0:N0} KB", (pSize / 1024));
                }
            }
            return sb.ToString();
        }
        #endregion

        #region Class Members // For display mostly

        public bool IsFileAttachment
        {
            get
            {
                return (cFileAttachment != null);
            }
        }

        /// <summary>
        /// Is blank if wrapped folder
        /// </summary>
        public FileAttachment FileAttachment
        {
            get
            {
                return cFileAttachment;
            }
        }

        public bool IsPackageFolder
        {
            get
            {
                return (cPackageFolder != null);
            }
        }

        /// <summary>
        /// Is blank if wrapped file attachment
        /// </summary>
        public PackageFolder PackageFolder
        {
            get
            {
                return cPackageFolder;
            }
        }

        public String FileName
        {
            get
            {
                if (cFileAttachment == null)
                {
                    if (cPackageFolder == null)
                    {
                        return "";
                    }
                    else
                    {
                        return cPackageFolder.Name;
                    }
                }
                else
                {
                    return cFileAttachment.FileName;
                }
            }
        }

        public string Description
        {
            get
            {
                if (cFileAttachment == null)
                {
                    if (cPackageFolder == null)
                    {
                        return "";
                    }
                    else
                    {
                        return cPackageFolder.Description;
                    }
                }
                else
                {
                    return cFileAttachment.Description;
                }
            }
        }

        public bool NeedsPreview
        {
            get
            {
                if (cFileAttachment == null)
                {
                    return false;
                }
                else
                {
                    return cFileAttachment.NeedsPreview;
                }
            }
        }

		/// <summary>
		/// When returning bitmap objects, be sure to call Dispose
		/// </summary>
        public Bitmap Preview
        {
            get
            {
                if (cFileAttachment == null)
                {
					// Folders, and a row that wraps neither item, get the folder resource image.
					Bitmap folderImg = Resources.folder_50x50;
                    return folderImg;
                }
                else
                {
                    return cFileAttachment.Preview;
                }
            }
        }

        public int FileSize
        {
            get
            {
                if (cFileAttachment == null)
                {
                    // -1 marks a row with no file. Folders therefore tie with each other in the
                    // size sort and fall through to the name.
                    return -1;
                }
                else
                {
                    return cFileAttachment.FileSize;
                }
            }
        }

        public String FileSizeFormated
        {
            get
            {
                if (cFileAttachment == null)
                {
                    // Folders get empty size text, not a formatted -1.
                    return "";
                }
                else
                {
                    return ConvertFileSizeToString(cFileAttachment.FileSize);
                }
            }
        }

        public int CompressedFileSize
        {
            get
            {
                if (cFileAttachment == null)
                {
                    return -1;
                }
                else
                {
                    return cFileAttachment.CompressedFileSize;
                }
            }
        }

        public String CompressedFileSizeFormated
        {
            get
            {
                if (cFileAttachment == null)
                {
                    return "";
                }
                else
                {
                    return ConvertFileSizeToString(cFileAttachment.CompressedFileSize);
                }
            }
        }

        public DateTime ModDate
        {
            get
            {
                if (cFileAttachment == null)
                {
                    if (cPackageFolder == null)
                    {
                        // A row with neither item gets DateTime.MinValue and so compares earliest
                        // by date.
                        return DateTime.MinValue;
                    }
                    else
                    {
                        return cPackageFolder.ModDate;
                    }
                }
                else
                {
                    return cFileAttachment.ModDate;
                }
            }
        }

        public string ModDateFormated
        {
            get
            {
                // Uses the same fallback as ModDate and formats it with the culture's short date
                // and short time pattern ("g").
                return (cFileAttachment != null 
                    ? cFileAttachment.ModDate 
                    : (cPackageFolder != null 
                    ? cPackageFolder.ModDate 
                    : DateTime.MinValue)).ToString("g");
            }
        }

        public int Index
        {
            get
            {
                return cIndex;
            }
        }

        public bool Selected
        {
            get
            {
                return cSelected;
            }
            set
            {
                cSelected = value;
            }
        }

        public bool MouseOver
        {
            get
            {
                return cMouseOver;
            }
            set
            {
                cMouseOver = value;
            }
        }

        public Rectangle Rectangle
        {
            get
            {
                return cRectangle;
            }
        }

        public Brush BackBrush
        {
            get
            {
                // The brush follows this order: selected and hovered, selected only, hovered only,
                // otherwise white.
                if(cSelected)
                {
                    if(cMouseOver)
                    {
                        return cSelectedAndMouseOverBrush;
                    }

                    return cSelectedBrush;
                }
                else
                {
                    if (cMouseOver)
                    {
                        return cSelectedMouseOverBrush;
                    }

                    return Brushes.White;
                }
            }
        }
        #endregion
    }
}
