using Mirilix.Windows.Support;
using System;
using System.Drawing;
using System.Windows.Forms;
using DradeZa.Util;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Windows.UI.Themes;

namespace Mirilix.Windows.Tabs.PageSet
{
    /// <summary>
    /// A collapsible header row in the page set list, grouping the pages of one category.
    /// </summary>
    public class CategoryItem : PageSetItem
    {
        public bool m_bCollapsed;

        /// <summary>
        /// A fixed 35-pixel height, scaled for the display DPI.
        /// </summary>
        internal static int CATEGORY_HEIGHT => FormsUtil.ScaleUIHiRes(35);

        /// <summary>
        /// Ctor.
        /// </summary>
        public CategoryItem(PageSetBEXFile pPageSetBEXFile, string pCategory, int pCategoryIndex) : base()
        {
            m_oPageSetBEXFile = pPageSetBEXFile;
            m_sCategory = pCategory;
            m_iCategoryIndex = pCategoryIndex;
            m_bCategoryItem = true;
            // Starts at the top of the list. Update moves it below the item before it.
            m_oSelectionBox.Y = 0;
            m_bCollapsed = false;
        }

        public override Rectangle UpdatePosition(bool pShowDocumentLabel, Rectangle pThumbnailBox, bool pShowPageImage = true)
        {
            // Category rows have no thumbnail layout. Their box is set in Update instead.
            return new Rectangle();
        }

        /// <summary>
        /// Draws the item.
        /// </summary>
        internal override bool Draw(PaintEventArgs e, Font pFont, int pOffset, bool pDrawCursor, bool pDrawPageImage)
        {
            // Copy the selection box
            Rectangle rect = new Rectangle(SelectionBox.X, SelectionBox.Y, SelectionBox.Width, SelectionBox.Height);

            // Apply the offset
            rect.Offset(0, -pOffset);

            // Check if the control has been collapsed
            if (rect.Width == 0)
            {
                // A zero-width box means the header is not laid out, so nothing is drawn. True is
                // still returned.
                return true;
            }

            #region Draw Mouse Over

            // Draw the mouse over rectangle
            if (m_bMouseOver)
            {
                DrawMouseOverRectangle(e, rect);
            }

            #endregion

            #region Draw Text

            // Determine Text Bounds
            int spaceForArrow = FormsUtil.ScaleUIHiRes(25);
            // The text starts 25 scaled pixels in, leaving room for the arrow.
            int left = rect.Left + spaceForArrow;
            Rectangle boundsRect = new Rectangle(left, rect.Top, rect.Right - left, rect.Height);

            Color foreColor = BBTheme.Theme.PrimaryTextColor;
            // An empty or null category name is shown as the translated "Uncategorized".
            string text = String.IsNullOrEmpty(m_sCategory) ? CoreLoc.Translated.StrUncategorized : m_sCategory;

            // Draw text
            using (var font = BBTheme.Theme.FontFactory.CreateMenuFont())
                TextRenderer.DrawText(e.Graphics, text, font, boundsRect, foreColor, LISTVIEW_DOCUMENT_FORMAT);
            
            #endregion

            #region Draw Arrows
            
            DrawArrows(e, rect);

            #endregion

            return true;
        }

        private void DrawArrows(PaintEventArgs e, Rectangle pCategoryBox)
        {
            // padding for the arrows
            int padding = (pCategoryBox.Height - FormsUtil.ImageScalingSize.Height) / 2;

            // get the correct arrow image
            Image arrowImage;
            if (m_bCollapsed)
            {
                arrowImage = BBTheme.Theme.Images.RightArrow;
            }
            else
            {
                arrowImage = BBTheme.Theme.Images.DownArrow;
            }

            // get the arrow x and y positions
            int imageX = pCategoryBox.X + padding;
            int imageY = pCategoryBox.Top + padding;

            // create the image rectangle
            Rectangle imageRect = new Rectangle(imageX, imageY, FormsUtil.ImageScalingSize.Width, FormsUtil.ImageScalingSize.Height);

            // draw the arrow
            e.Graphics.DrawImage(arrowImage, imageRect);
        }

        /// <summary>  
        /// Checks to see if the mouse is hovering over the item and  
        /// updates the state accordingly.   
        /// </summary>  
        /// <param name="pMouseLocation">Mouse Location</param>  
        /// <returns>True if this method changes the MouseOver state.</returns>  
        internal override bool CheckMouseOverState(Point pMouseLocation)
        {
            bool mouseOver = m_bMouseOver;
            // Uses the box without the scroll offset, so callers must pass the location in list
            // coordinates.
            m_bMouseOver = m_oSelectionBox.Contains(pMouseLocation);
            return (m_bMouseOver != mouseOver);
        }

        /// <summary>
        /// Updates the position of this item and the pages preceding it.
        /// </summary>
        public override void Update(PageSetItem pPageSetItem, PageSetItem pCategoryItemPrev, bool pUpdateY)
        {
            if (pPageSetItem == null)
                return; // should never happen!

            if (pUpdateY)
            {
                // Update the Y position of the selection box
                if (pPageSetItem.m_bIsVisible)
                {
                    // Placed one border width plus one pixel below the previous item. If that item
                    // is hidden, it goes below the previous category header instead.
                    m_oSelectionBox.Y = pPageSetItem.SelectionBox.Bottom + BORDER_WIDTH + 1;
                }
                else 
                {
                    // If the previous item is hidden and there is no previous category, Y keeps
                    // its current value.
                    if (pCategoryItemPrev != null)
                        m_oSelectionBox.Y = pCategoryItemPrev.SelectionBox.Bottom + BORDER_WIDTH + 1;
                }
            }
            else
                m_oSelectionBox.Y = 0;

            // Update the X position and width of the selection box
            m_oSelectionBox.X = pPageSetItem.SelectionBox.Left;
            // Takes the X position and width from the item before it, so the header spans the same
            // column.
            m_oSelectionBox.Width = pPageSetItem.SelectionBox.Width;

            // Update the height of the selection boxes
            m_oSelectionBox.Height = CATEGORY_HEIGHT;

            // Always update the document label box so that it is in the correct position
            this.DocumentLabelBox = pPageSetItem.DocumentLabelBox;
        }

        /// <summary>
        /// Gets or sets whether the page is selected.
        /// </summary>
        public override bool Selected
        {
            get
            {
                return m_bSelected;
            }
            set
            {
                m_bSelected = value;
                // Selecting a header toggles collapse rather than marking it selected for use.
                // Every true assignment flips it again.
                if (value)
                {
                    // Toggle the collapse value of the item
                    m_bCollapsed = !m_bCollapsed;

                    // rebuild the pageset list
                    if (m_oPageSetBEXFile.m_bRebuildPageSetList)
                    {
                        m_oPageSetBEXFile.m_bRebuildPageSetList = false;
                        m_oPageSetBEXFile.RebuildPageSet(false, true);
                        m_oPageSetBEXFile.m_bRebuildPageSetList = true;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the associated preview thumbnail is previewing the item.
        /// </summary>
        public override bool IsPreviewed
        {
            get
            {
                // Category headers are never previewed, and assignments are ignored.
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether the item is collapsed.
        /// </summary>
        public bool IsCollapsed
        {
            get
            {
                return m_bCollapsed;
            }
            set
            {
                // Sets the state directly, without rebuilding the list.
                m_bCollapsed = value;
            }
        }
    }
}
