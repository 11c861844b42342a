using System.Collections.Generic;
using System.Windows.Forms;

namespace Mirilix.Core.Utilities.UI;

public class ListViewWithHideableCheckBoxes : ListViewDoubleClick
{
	#region Fields

	private HashSet<ListViewItem> _hiddenListViewItems;
	private HashSet<ListViewItem> _hiddenCheckedListViewItems = new HashSet<ListViewItem>();

	private bool _isInWmCreate;

	#endregion

	public ListViewWithHideableCheckBoxes()
	{
		// Checkboxes are forced on and double-click checking off, so the base class swallows
		// double clicks.
		CheckBoxes = true;
		DoubleClickDoesCheck = false;
		_hiddenListViewItems = new HashSet<ListViewItem>();
	}

	protected override void WndProc(ref Message m)
	{
		// Message 1 is WM_CREATE. The flag is true only while the base class handles it.
		if (m.Msg == 1)
		{
			_isInWmCreate = true;
			base.WndProc(ref m);
			_isInWmCreate = false;
		}
		else
		{
			base.WndProc(ref m);
		}
	}


	/// <summary>
	///		There are certain cases where we want to change the state-images before the
	///		ListViewItem is added to the parent (like in OnWmCreate). When the parent changes,
	///		the state-image is wiped out, since the current version of .NET doesn't allow
	/// </summary>
	public bool IsInWmCreate
	{
		get
		{
			return _isInWmCreate;
		}
	}

	public void SetCheckboxVisibility(ListViewItem lvi, bool visible)
	{
		bool isChecked = IsCheckboxVisible( lvi ) ? lvi.Checked : _hiddenCheckedListViewItems.Contains( lvi );
		_hiddenCheckedListViewItems.Remove( lvi );
		if ( visible )
		{
			_hiddenListViewItems.Remove( lvi );
		}
		// Hidden items get state image 3 and shown items their kept checked state. The sets
		// track hidden items by reference.
		lvi.StateImageIndex = visible ? ( isChecked ? 1 : 0 ) : 3;
		if ( !visible )
		{
			_hiddenListViewItems.Add( lvi );
			if ( isChecked )
			{
				_hiddenCheckedListViewItems.Add( lvi );
			}
		}
	}

	public bool IsCheckboxVisible( ListViewItem lvi )
	{
		return !_hiddenListViewItems.Contains( lvi );
	}

	protected override void OnItemCheck(ItemCheckEventArgs ice)
	{
		// A change on an item with a hidden checkbox is reverted to CurrentValue, so its checked
		// state never changes.
		ListViewItem lvi = Items[ice.Index];
		if ( !IsCheckboxVisible( lvi ) )
		{
			// restore checked value
			ice.NewValue = ice.CurrentValue;
		}

		base.OnItemCheck( ice );
	}
}
