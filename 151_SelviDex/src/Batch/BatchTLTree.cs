/*
 * Displays a plot file as a row in a batch tree list and keeps its error messages. Refresh fills
 * four text columns: the file name, the file path and two blanks. It then calls UpdateStatusImage,
 * which takes the small icon for the file extension and passes it to BatchImages together with the
 * current Status. BatchImages builds a wider bitmap with the icon shifted right and a status badge
 * drawn on the left, and caches one such bitmap per status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Drawing;
using Mirilix.Plugins.UI.WinForms.TreeListView;
using SelviDex.Properties;
using Mirilix.Core.Utilities;

namespace SelviDex.Batch
{
    /// <summary>
    /// Implements IBatchTLNode for a file-level row, so the file-only members below return fixed
    /// values.
    /// </summary>
    public class BatchTLTree : TLTree, IBatchTLNode
    {
        PlotFileData m_oPlotFile;
        List<string> m_oErrorMessage;
        BatchImages m_oImages;

        /// <summary>
        /// Setting Status does not redraw; call UpdateStatusImage afterwards to show the new badge.
        /// </summary>
        public BatchIconStatus Status { get; set; }
        public bool SortDirection { get; set; }
        public SortOnEnum SortType { get; set; }

        public BatchTLTree(PlotFileData pPlotFile)
            : base(pPlotFile.FileExt, true)
        {
            m_oPlotFile = pPlotFile;
            this.m_oErrorMessage = new List<string>();
            Status = BatchIconStatus.Normal;
            m_oImages = new BatchImages();

            // If the plot file's Tag holds an earlier BatchTLTree, its sort settings are copied so
            // the new node keeps them; otherwise they stay at their defaults.
            if (pPlotFile.Tag is BatchTLTree originalNode)
            {
                SortDirection = originalNode.SortDirection;
                SortType = originalNode.SortType;
            }

            // Runs last so the subitems and image exist as soon as construction ends.
            Refresh();
        }

        public int LineType
        {
            get
            {
                return 1;
            }
        }

        public PlotFileData PlotFile
        {
            get
            {
                return m_oPlotFile;
            }
        }

        /// <summary>
        /// A file row has no drawing attached, so this is always null.
        /// </summary>
        public CADDrawingData CADDrawing
        {
            get
            {
                return null;
            }
        }

        public uint ID
        {
            get
            {
                return m_oPlotFile.ID;
            }
        }

        public int Index
        {
            get
            {
                return ChildIndex;
            }
        }

        public TLNode ParentNode
        {
            get
            {
                return Parent;
            }
        }
       
        public void Refresh()
        {
            // Adds only the missing columns, so calling Refresh again never adds more than four.
            while (SubItemCount < 4)
            {
                AddSubItem(new TLSubItemTextbox(string.Empty, false));
            }

            UpdateSubItem(0, m_oPlotFile.FileName);
            UpdateSubItem(1, m_oPlotFile.FilePath);
            // Columns 2 and 3 are blanked on every refresh, which erases any text put there since
            // the last one.
            UpdateSubItem(2, string.Empty);
            UpdateSubItem(3, string.Empty);

            this.UpdateStatusImage();
        }

        void UpdateSubItem(int index, string text)
        {
            TLSubItemTextbox subItem = null;
            // The subitem at index must be a TLSubItemTextbox; otherwise the cast yields null and
            // setting Text throws.
            subItem = GetSubItem(index) as TLSubItemTextbox;
            subItem.Text = text;
        }       

        public void UpdateStatusImage()
        {
            var index = BatchUtilities.Iconinator.GetIconIndex(false, m_oPlotFile.FileExt);
            var iconImage = BatchUtilities.Iconinator.IconImageListSmall.Images[index.SmallIcon];

            // The result comes from this node's own cache, so repeated calls with the same Status
            // reuse one bitmap.
            Image = m_oImages.GetIconImage(iconImage, Status);
        }

        /// <summary>
        /// The getter joins all stored messages with CRLF, so ["a","b"] gives "a\r\nb" and an empty
        /// list gives "". The setter appends instead of replacing, ignores null or empty values and
        /// keeps duplicates.
        /// </summary>
        public string ErrorMessage
        {
            get
            {
                if (m_oErrorMessage.Count > 0)
                {
                    // Set after the first message, so a separator goes before every message except
                    // the first.
                    bool comma = false;
                    StringBuilder builder = new StringBuilder();
                    foreach (string message in m_oErrorMessage)
                    {
                        if (comma)
                        {
                            builder.Append("\r\n");
                        }

                        comma = true;
                        builder.Append(message);
                    }

                    return builder.ToString();
                }
                else
                {
                    return "";
                }
            }

            set
            {
                if (value != null && value.Length > 0)
                {
                    this.m_oErrorMessage.Add(value);
                }
            }
        }

        public void ClearErrors()
        {
            if (m_oErrorMessage.Count > 0)
            {
                m_oErrorMessage.Clear();
            }
        }
    }

    class BatchImages
    {
        /// <summary>
        /// Blank strip kept to the left of the file icon for the status badge.
        /// </summary>
        private const int BATCH_ICON_WIDTH = 20;

        public Dictionary<BatchIconStatus, Action<Image, Graphics>> ImageActions { get; private set; }
        Dictionary<BatchIconStatus, Image> Images { get; set; }

        internal BatchImages()
        {
            ImageActions = new Dictionary<BatchIconStatus, Action<Image, Graphics>>();
            Images = new Dictionary<BatchIconStatus, Image>();

            // Normal draws nothing, leaving the shifted icon with an empty strip.
            ImageActions.Add(BatchIconStatus.Normal, (Image icon, Graphics status) => { });
            ImageActions.Add(BatchIconStatus.Opened, DrawOpenedImage);
            ImageActions.Add(BatchIconStatus.Missing, DrawMissingFileImage);
            ImageActions.Add(BatchIconStatus.BatchError, DrawErrorImage);
            ImageActions.Add(BatchIconStatus.OpenBatchError, DrawErrorOpenImage);
            ImageActions.Add(BatchIconStatus.OpenedConverted, DrawOpenConvertedImage);
            ImageActions.Add(BatchIconStatus.Converted, DrawConvertedSuccessImage);
            // ClosedConverted uses the same badge as Converted.
            ImageActions.Add(BatchIconStatus.ClosedConverted, DrawConvertedSuccessImage);
        }

        /// <summary>
        /// x depends only on the missing-file badge width, whatever badge is drawn: width 16 gives
        /// 16/2-4 = 4. y centres the badge: icon height 16 and badge height 10 give 8-5 = 3. Both
        /// are clamped at 0.
        /// </summary>
        private static Point GetStatusIconLocation(Image iconImage, Image statusIcon)
        {
            int x = Math.Max(((Resources.batch_file_missing.Size.Width/2) - 4), 0);
            int y = Math.Max(iconImage.Size.Height / 2 - statusIcon.Size.Height / 2, 0);
           
            var l = new Point(x, y);
            return l;
        }

        private static void DrawOpenedImage(Image iconImage, Graphics g)
        {
            var l = GetStatusIconLocation(iconImage, Resources.batch_file_open);
            g.DrawImage(Resources.batch_file_open, l);
        }

        private static void DrawMissingFileImage(Image iconImage, Graphics g)
        {
            var l = GetStatusIconLocation(iconImage, Resources.batch_file_missing);
            g.DrawImage(Resources.batch_file_missing, l);
        }

        private static void DrawErrorImage(Image iconImage, Graphics g)
        {
            var l = GetStatusIconLocation(iconImage, Resources.batch_conversion_error);
            g.DrawImage(Resources.batch_conversion_error, l);
        }

        private static void DrawErrorOpenImage(Image iconImage, Graphics g)
        {
            var l = GetStatusIconLocation(iconImage, Resources.batch_conversion_error_open);
            g.DrawImage(Resources.batch_conversion_error_open, l);
        }

        private static void DrawOpenConvertedImage(Image iconImage, Graphics g)
        {
            var l = GetStatusIconLocation(iconImage, Resources.batch_conversion_success_open);
            g.DrawImage(Resources.batch_conversion_success_open, l);
        }

        private static void DrawConvertedSuccessImage(Image iconImage, Graphics g)
        {           
            var l = GetStatusIconLocation(iconImage, Resources.batch_conversion_success);
            g.DrawImage(Resources.batch_conversion_success, l);
        }     

        public Image GetIconImage(Image iconImage, BatchIconStatus status)
        {
            Image result;

            // The cache key is the status only, so once a status is cached the iconImage passed on
            // later calls is ignored.
            if (!Images.TryGetValue(status, out result))
            {
                // A 16x16 icon gives a 36x16 bitmap.
                result = new Bitmap(iconImage.Size.Width + BATCH_ICON_WIDTH, iconImage.Size.Height);
                var maskedImage = result;

                using (var g = Graphics.FromImage(maskedImage))
                {
                    g.DrawImage(iconImage, new Point(BATCH_ICON_WIDTH, 0));

                    // A status with no action, or with a null one, still gets the shifted icon,
                    // and that result is cached too.
                    if (ImageActions.TryGetValue(status, out Action<Image, Graphics> drawAction) && drawAction != null)
                    {
                        drawAction(maskedImage, g);
                    }
                }
                Images.Add(status, maskedImage);          
            }

            return result;
        }
    }
}
