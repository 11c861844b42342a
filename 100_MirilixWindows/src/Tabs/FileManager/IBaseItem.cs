using System;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// Delegate used for mouse events including scroll offset.
    /// </summary>
    public delegate void MouseEventScorllHandler(object sender, MouseEventArgs e, int pScrollOffset);

    /// <summary>
    /// Interface for base items.
    /// </summary>
    public interface IBaseItem
    {
        /// <summary>
        /// Several path forms are exposed side by side; callers pick the one they need, so keep
        /// each getter's meaning stable when implementing.
        /// </summary>
        string Path { get; }
        string Name { get; }
        string LocalPath { get; }
        string FullPathSimple { get; }
        string FullPath { get; }
        /// <summary>
        /// The number of buttons added through AddButton; valid indices for RemoveButtonAt run from
        /// 0 to ButtonCount - 1.
        /// </summary>
        int ButtonCount { get; }
        /// <summary>
        /// Setting this should be reported to the container through
        /// IItemPreviewContainer.SelectionChanged so the panel can redraw.
        /// </summary>
        bool Selected { get; set; }
        /// <summary>
        /// The mouse and tool tip methods take a separate scroll offset, so hit tests combine these
        /// bounds with that offset.
        /// </summary>
        Rectangle Bounds { get; }
        /// <summary>
        /// Attempts to show a related tool tip.
        /// </summary>
        void ShowToolTip(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset, bool pClearActivate);

        /// <summary>
        /// Shows the item's context menu.
        /// </summary>
        void ShowContextMenu(object sender, MouseEventArgs e, int pScrollOffset);

        /// <summary>
        /// Removes a button at the specified index.
        /// </summary>
        void RemoveButtonAt(int pIndex);

        /// <summary>
        /// Prevents an item from being drawn.
        /// </summary>
        void NoDraw();

        /// <summary>
        /// Closes all context menus.
        /// </summary>
        void CloseContextMenus();

        /// <summary>
        /// Adds the specified button to the item.
        /// </summary>
        void AddButton(ItemButton pItemButton);

        /// <summary>
        /// Redeclared next to Equals so implementations override both together; items that are
        /// equal must return the same hash code.
        /// </summary>
        int GetHashCode();

        /// <summary>
        /// Draws the base item to the requested location.
        /// </summary>
        /// <param name="pGraphics">The pGraphics object to draw on.</param>
        /// <param name="pFont">The font used to draw the initial items.</param>
        /// <param name="pFontBold">The font used to draw the bold items.</param>
        /// <param name="pOffset">The pOffset from the top.</param>
        /// <param name="pRowHeight">The pRowHeight of the object we are drawing.</param>
        /// <param name="pDrawRect">The pDrawRect of the panel</param>
        int Draw(Graphics pGraphics, Font pFont, Font pFontBold, int pOffset, int pRowHeight, Rectangle pDrawRect);

        /// <summary>
        /// Handles the dragging event for an item.
        /// </summary>
        bool MouseDrag(Control pControl, MouseEventArgs e, int pScrollOffset);

        /// <summary>
        /// Must agree with GetHashCode, since items may be compared or stored in hashed
        /// collections.
        /// </summary>
        bool Equals(Object obj);

        /// <summary>
        /// Checks for a mouse-up event on the item.
        /// </summary>
        bool CheckMouseUp(object sender, MouseEventArgs e, int pScrollOffset);

        /// <summary>
        /// Checks for a mouse-over event on the item.
        /// </summary>
        bool CheckMouseOverChanged(IItemPreviewContainer pPanel, Point pMousePosition, int pScrollOffset);

        /// <summary>
        /// Gets the location the tool tip should be shown at for the item.
        /// </summary>
        Point GetToolTipShowPoint(int pScrollOffset);

    }

    /// <summary>
    /// Interface for hyperlink items.
    /// </summary>
    public interface IHyperlinkItem
    {
        /// <summary>
        /// True if the item is getting the hyperlink of its full path.
        /// </summary>
        bool GettingHyperlink { get; set; }

        /// <summary>
        /// The full path of the item.
        /// </summary>
        string FullPath { get; }
    }

}
