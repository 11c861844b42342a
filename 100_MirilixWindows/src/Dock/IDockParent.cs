/*
 * Defines a dock container that hosts tabs: its dock style and side, visibility, collapse state,
 * floating and tab mover flags, the active tab, tab removal, drag-and-drop of data, and tab
 * alerts. Three enums follow for dock positions, bottom dock front and back states, and dock
 * sides.
 */
using System.Windows.Forms;
using Mirilix.Framework.Dock;

namespace Mirilix.Windows.Dock
{
	public interface IDockParent
	{
        DockStyle ParentDock { get; }
        bool DockVisible { get; set; }
		DockTab ActiveTab { get; set; }

        void Collapse();
        void UnCollapse();

        void RemoveTab(DockTab pDockTab);

		DockSideEnu DockSide { get; }
		
        bool HasTabMover { get; }
		
        bool Floating { get; }
		
        bool Collapsed { get; }


        /// <summary>
        /// Both drag methods take the standard WinForms drag arguments plus a flag for processing
        /// files, and return a bool to the caller.
        /// </summary>
        bool DragEnterData(object sender, DragEventArgs e, bool pProcessFiles);

        bool DragDropData(object sender, DragEventArgs e, bool pProcessFiles);

        void Alert(DockTab dockTab);

        void DoBottomButtonsClicked(bool v);
	}

    #region DockPosition

    public enum DockPosition
    {
        Left,
        Right,
        Bottom,
        Floating
    }
    #endregion

    #region BottomDockState

    /// <summary>
    /// Each value pairs a front or back state for the left and the right side, covering all four
    /// combinations.
    /// </summary>
    public enum BottomDockState
    {
        LeftFrontRightFront,
        LeftBackRightFront,
        LeftFrontRightBack,
        LeftBackRightBack
    }
    #endregion
    #region DockSideEnu
    /// <summary>
    /// Unlike DockPosition, this has None in place of Floating.
    /// </summary>
    public enum DockSideEnu
    {
        Left,
        Right,
        Bottom,
        None
    }
    #endregion
}
