/*
 * Holds one user-defined column as a row in the dialog's list. A row is built either from a
 * document column item, which makes it Loaded and clean, or from the name, type and data entered
 * in the dialog, which makes it Added and dirty with no document item. The name, type and data
 * setters mark the row dirty so IsDirty sees the change.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using DradeZa.Columns;
using Mirilix.Properties;

namespace Mirilix.Framework.Dialogs.Markup.Column
{
	public partial class DialogManageColumns : Dialog
	{
		/// <summary>
		/// Decides what UpdateDocumentUserDefinedColumns does with a row: Loaded rows are updated
		/// or deleted in the document, Added rows are added.
		/// </summary>
		private enum BSIColumnItemLoadStatus
		{
			Loaded,
			Added
		}

		private class BSIUserDefinedItemListItem : ListViewItem
		{
			private DialogManageColumns.BSIColumnItemLoadStatus mLoadStatus;

			private BSIColumnItem mBSIColumnItem;

			private string mItemName;

			private DialogManageColumns.BSIColumnItemTypeItem mItemType;

			private Dictionary<string, string> mData;

			private bool mDirty;

			public string ItemName
			{
				get
				{
					return this.mItemName;
				}
				set
				{
					this.mItemName = value;
					base.Text = this.mItemName;
					this.mDirty = true;
				}
			}

			public BSIColumnItem.BSIColumnItemType Type
			{
				get
				{
					return this.mItemType.Type;
				}
				set
				{
					this.mItemType = DialogManageColumns.FindBSIColumnItemByType(value);
					// SubItems[1] is the type column that both constructors add, and it shows the
					// type's localized label.
					base.SubItems[1].Text = this.mItemType.ToString();
					this.mDirty = true;
				}
			}

			public BSIColumnItem BSIColumnItem
			{
				get
				{
					return this.mBSIColumnItem;
				}
			}

			public DialogManageColumns.BSIColumnItemLoadStatus LoadStatus
			{
				get
				{
					return this.mLoadStatus;
				}
			}

			public bool Dirty
			{
				get
				{
					return this.mDirty;
				}
				set
				{
					this.mDirty = value;
				}
			}

			public Dictionary<string, string> Data
			{
				get
				{
					return this.mData;
				}
				set
				{
					this.mData = value;
					this.mDirty = true;
				}
			}

            public BSIUserDefinedItemListItem(BSIColumnItem pItem)
            {
                this.mBSIColumnItem = pItem;
                this.mLoadStatus = DialogManageColumns.BSIColumnItemLoadStatus.Loaded;
                this.mItemName = this.mBSIColumnItem.Name;
                this.mItemType = DialogManageColumns.FindBSIColumnItemByType(this.mBSIColumnItem.Type);
                base.Text = this.mItemName;
                base.SubItems.Add(this.mItemType.ToString());
                // Data starts as the document item's data, and later edits replace the whole
                // dictionary through the Data setter.
                this.mData = pItem.GetData();
                this.mDirty = false;
            }

            public BSIUserDefinedItemListItem(string pName, BSIColumnItem.BSIColumnItemType pType, Dictionary<string, string> pData)
            {
                this.mBSIColumnItem = null;
                this.mLoadStatus = DialogManageColumns.BSIColumnItemLoadStatus.Added;
                this.mItemName = pName;
                this.mItemType = DialogManageColumns.FindBSIColumnItemByType(pType);
                base.Text = this.mItemName;
                base.SubItems.Add(this.mItemType.ToString());
                this.mData = pData;
                this.mDirty = true;
            }
		}
	}
}
