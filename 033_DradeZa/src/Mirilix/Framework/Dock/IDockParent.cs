using System;
using System.Windows.Forms;

namespace Mirilix.Framework.Dock
{
	#region DockSide Enum

	/// <summary>
	/// DockSide enumeration that identifies the side within the parent in which the tab is docked
	/// </summary>
	public enum DockSideEnu
	{
		/// <summary>
		/// Left = 0 is the default. None is last, so an unset DockSideEnu means Left, not None.
		/// </summary>
		Left,
		Right,
		Bottom,
		None,
	}
	#endregion //DockSide Enum

	/// <summary>
    /// IDockContainer interface for sub-containers of the main docking frame
    /// </summary>
    public interface IDockParent
    {
		DockStyle ParentDock
		{
			get;
		}

		bool DockVisible
		{
			get;
			set;
		}

		DockTab ActiveTab
		{
			get;
			set;
		}

		DockSideEnu DockSide
		{
			get;
		}

		bool Floating
		{
			get;
		}

		bool Collapsed
		{
			get;
		}

		/// <summary>
		/// Whether the parent shows a tab mover over the top right corner of its active tab, where
		/// a tab keeps a margin of one header size clear.
		/// </summary>
		bool HasTabMover
		{
			get;
		}

		/// <summary>
		/// Collapse and UnCollapse change the Collapsed state, which has no setter of its own.
		/// </summary>
		void Collapse();

		void UnCollapse();

		void RemoveTab(DockTab pDockTab);

		/// <summary>
		/// pProcessFiles is passed to both enter and drop. Give the same value to each, so that an
		/// enter which accepts data is followed by a drop handled the same way.
		/// </summary>
		bool DragEnterData(object sender, DragEventArgs e, bool pProcessFiles);
		bool DragDropData(object sender, DragEventArgs e, bool pProcessFiles);
		void Alert(DockTab dockTab);
    }

	/// <summary>
    /// Public interface for the IDockSlideable
    /// </summary>
    public interface IDockSlidable
    {
        void ResizeContainers();
    }
}
