using System;
using System.Drawing;
using System.Windows.Forms;

namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// Interface for the item preview container class.
    /// </summary>
    public interface IItemPreviewContainer
    {
        /// <summary>
        /// Read by the preview panel to decide whether arrow key presses reach DoKeyDown and
        /// DoKeyUp.
        /// </summary>
        bool EnableArrowKeyEvents { get; }
        /// <summary>
        /// Called when a selection has changed. Can have the same value if a different file is clicked twice. We should refresh to compenstate for this.
        /// </summary>
        void SelectionChanged(object sender, bool pSelected);

        /// <summary>
        /// Shows a tool tip for the given base item.
        /// </summary>
        void ShowToolTip(IBaseItem pBaseItem);

        /// <summary>
        /// Shows a tool tip for the given string.
        /// </summary>
        void ShowToolTip(String pText, Point pShowPosition);

        /// <summary>
        /// Performs actions when the mouse is moved.
        /// </summary>
        void DoMouseMove();

        /// <summary>
        /// Performs actions when the key is pressed.
        /// </summary>
        void DoKeyDown(KeyEventArgs e);

        /// <summary>
        /// Performs actions when the key is released.
        /// </summary>
        void DoKeyUp(KeyEventArgs e);

        /// <summary>
        /// Performs actions when the mouse enters the preview bounds.
        /// </summary>
        void PreviewMouseEnter();

        /// <summary>
        /// Performs actions when the mouse leaves the preview bounds.
        /// </summary>
        void PreviewMouseLeave();
    }
}
