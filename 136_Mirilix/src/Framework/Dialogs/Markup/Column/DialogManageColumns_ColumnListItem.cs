/*
 * Holds one row of the display-order list and implements DockTabMarkup.IColumnItem, so the caller
 * reads the key, visibility and order through ColumnData.
 */
using Mirilix.Framework.Tabs;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Mirilix.Framework.Dialogs.Markup.Column
{
	public partial class DialogManageColumns : Dialog
	{
		private class ColumnListItem : ListViewItem, DockTabMarkup.IColumnItem
		{
			private string _Key;

			private bool _BuiltIn;

			/// <summary>
			/// Index into the user-defined list for user-defined columns, and -1 for built-in ones.
			/// </summary>
			private int _DisplayOrder;

			public string Key
			{
				get
				{
					return this._Key;
				}
			}

			/// <summary>
			/// Visible reports the row's checkbox state, which the user toggles.
			/// </summary>
			public bool Visible
			{
				get
				{
					return this.Checked;
				}
			}

			public bool BuiltIn
			{
				get
				{
					return this._BuiltIn;
				}
			}

			public int DisplayOrder
			{
				get
				{
					return this._DisplayOrder;
				}
			}

			public ColumnListItem(string pText, string pKey, string pDisplayType, bool pBuiltIn, bool pVisible, int pDisplayOrder)
			{
				base.Text = pText;
				this._Key = pKey;
				this._BuiltIn = pBuiltIn;
				this.Checked = pVisible;
				this._DisplayOrder = pDisplayOrder;
				base.SubItems.Add(pDisplayType);
			}
		}
	}
}
