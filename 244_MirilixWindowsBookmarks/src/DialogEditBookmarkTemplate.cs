/*
 * Edits a bookmark template in a dialog: its title, leaf colour, relative-path flag and a tree of
 * named children. The constructor copies the template into the controls and mirrors each child as
 * a BookmarkNode that keeps its item, so adding, moving, deleting, renaming and mode changes in
 * the tree write into the template at once. OK copies the title, colour and path flag back and
 * calls Save; Cancel calls the template's Load. If the template's file is read-only, add,
 * add-child, modify and delete show a warning instead, while moves and mode changes still apply.
 * RefreshDisplay keeps the buttons in step with the selection.
 */
using Mirilix.Core.Localization.Properties;
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Mirilix.Windows.Bookmarks.Template;
using Mirilix.Framework.Dialogs;
using Mirilix.Utilities.GUI.DropDown;
using Mirilix.Windows.Utilities.UI.Support;

namespace Mirilix.Windows.Bookmarks
{
	using Redline = Mirilix.Framework.Redline;

	public class DialogEditBookmarkTemplate : Dialog
	{
		/// <summary>
		/// Shared with the caller; every tree edit changes this object directly, not a copy held by
		/// the dialog.
		/// </summary>
		private BookmarkTemplate                 _bookmarkTemplate;

		/// <summary>
		/// Read once in the constructor from the file's attribute and not checked again while the
		/// dialog is open.
		/// </summary>
		private bool								_isReadOnly;

		/// <summary>
		/// A tree node bound to one template item; its constructor builds the whole subtree by
		/// recursion through GenerateChildrenListFromItem, because the base constructor takes the
		/// child nodes as an array.
		/// </summary>
		private class BookmarkNode : TreeNode
		{
			private BookmarkTemplateChild m_oItem;

			public BookmarkNode( BookmarkTemplateChild pItem )
				: base( pItem.Name, GenerateChildrenListFromItem( pItem ) )
			{
				m_oItem = pItem;
			}

			public BookmarkTemplateChild Item
			{
				get
				{
					return m_oItem;
				}
			}
		}

		#region Auto UI segment
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.GroupBox groupBoxBookmarkTemplate;
		private System.Windows.Forms.Button buttonDelete;
		private System.Windows.Forms.Button buttonModify;
		private System.Windows.Forms.Button buttonAdd;
		private System.Windows.Forms.Label labelLeafColor;
		private System.Windows.Forms.Button buttonLeafColor;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.TextBox textBoxTitle;
		private System.Windows.Forms.Label labelTitle;
		private System.Windows.Forms.Button buttonDown;
		private System.Windows.Forms.Button buttonUp;
		private System.Windows.Forms.Button buttonAddChild;
		private System.Windows.Forms.CheckBox checkBoxDynamic;
		private System.Windows.Forms.CheckBox checkBoxRelativePath;
		/// <summary>
		/// InitializeComponent must run first, since every later step uses the controls it creates.
		/// </summary>
		public DialogEditBookmarkTemplate( BookmarkTemplate pBookmarkTemplate )
		{
			InitializeComponent();

			_bookmarkTemplate = pBookmarkTemplate;
			var fileInfo = new FileInfo(pBookmarkTemplate.FullPath);
			_isReadOnly = fileInfo.IsReadOnly;

			ColorDropDown.AttachButton(buttonLeafColor, false, true, false, null);

			LoadBookmarkTemplate();
			RefreshDisplay();
		}

		private void LoadBookmarkTemplate()
		{
			textBoxTitle.Text			= _bookmarkTemplate.Title;

			buttonLeafColor.BackColor	= _bookmarkTemplate.LeafColor;

			checkBoxRelativePath.Checked = _bookmarkTemplate.IsPathRelative;

			// BeginUpdate holds off redrawing while the top-level nodes are added, and EndUpdate
			// draws them once.
			treeView.Nodes.Clear();
			treeView.BeginUpdate();

			foreach ( BookmarkTemplateChild child in _bookmarkTemplate.Root )
			{
				treeView.Nodes.Add( new BookmarkNode( child ) );
			}

			treeView.EndUpdate();
		}

		/// <summary>
		/// Up and Down are judged among siblings, so the count comes from the parent's nodes, or
		/// from the tree's root nodes for a top-level node. With 3 siblings, index 0 disables Up
		/// and index 2 disables Down.
		/// </summary>
		private void RefreshDisplay()
		{
			BookmarkNode node = treeView.SelectedNode as BookmarkNode;
			bool haveNode = node != null;
			TreeNode parentNode = haveNode ? node.Parent : null;

			int nodeCount;
			if (parentNode != null)
			{
				nodeCount = parentNode.Nodes.Count;
			}
			else
			{
				nodeCount = treeView.Nodes.Count;
			}

			buttonUp.Enabled = haveNode && ( node.Index > 0 );
			buttonDown.Enabled = haveNode && ( node.Index < nodeCount - 1 );
			buttonDelete.Enabled = haveNode;

			buttonAddChild.Enabled = haveNode;
			buttonModify.Enabled = haveNode;

			checkBoxDynamic.Enabled = haveNode;
			// Setting Checked raises checkBoxDynamic_CheckedChanged, which writes the same mode
			// back to the selected item.
			checkBoxDynamic.Checked = haveNode && ( node.Item.Mode == BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic );
		}

		private void DialogEditBookmarkTemplate_Load( object sender, EventArgs e )
		{
			FormsUtil.LayoutVerticalButtons( treeView, false, false, new Button[] { buttonUp, buttonDown, buttonDelete } );
		}


		private void buttonOK_Click( object sender, EventArgs e )
		{
			// Dirty is set only when the title really changed; colour and path flag are passed on
			// every OK.
			if( textBoxTitle.Text != _bookmarkTemplate.Title )
			{
				_bookmarkTemplate.Title = textBoxTitle.Text;
				_bookmarkTemplate.Dirty = true;
			}
			_bookmarkTemplate.LeafColor = buttonLeafColor.BackColor;
			_bookmarkTemplate.SetRelativePath( checkBoxRelativePath.Checked );

			_bookmarkTemplate.Save();
		}

		private void buttonCancel_Click( object sender, EventArgs e )
		{
			_bookmarkTemplate.Load();
		}

		/// <summary>
		/// Marking Escape as an input key lets treeView_KeyDown receive it instead of the form
		/// treating it as a dialog key.
		/// </summary>
		private void treeView_PreviewKeyDown( object sender, PreviewKeyDownEventArgs e )
		{

			Keys keyActions = e.KeyCode;
			switch( keyActions )
			{
				case Keys.Escape:
					e.IsInputKey = true;
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// Insert and Delete reuse the button handlers with null event args, which those handlers
		/// never read.
		/// </summary>
		private void treeView_KeyDown( object sender, KeyEventArgs e )
		{
			Keys keyActions = e.KeyCode;
			switch( keyActions )
			{
				case Keys.Escape:
					treeView.SelectedNode = null;
					RefreshDisplay();
					break;

				case Keys.Insert:
					buttonAdd_Click( sender, null );
					break;

				case Keys.Delete:
					buttonDelete_Click( sender, null );
					break;
			}
		}

		/// <summary>
		/// A click on empty space clears the selection; RefreshDisplay is called directly so the
		/// buttons follow.
		/// </summary>
		private void treeView_MouseDown( object sender, MouseEventArgs e )
		{
			TreeNode node = treeView.GetNodeAt( e.Location );

			if( node == null )
			{
				treeView.SelectedNode = null;
				RefreshDisplay();
			}
		}

		private void buttonUp_Click( object sender, EventArgs e )
		{
			BookmarkNode node = treeView.SelectedNode as BookmarkNode;

			if( node != null )
			{
				// Index and Parent must be read before Remove, which detaches the node and clears
				// both. The model moves first so it stays in the same order as the tree; index 2
				// is reinserted at 1.
				int index = node.Index;

				if( index > 0 )
				{
					node.Item.MoveUp();

					TreeNode parent = node.Parent;

					node.Remove();

					if( parent == null )
					{
						treeView.Nodes.Insert( index - 1, node );
					}
					else
					{
						parent.Nodes.Insert( index - 1, node );
					}

					// Removing the node drops the selection, so it is selected again.
					treeView.SelectedNode = node;
					node.EnsureVisible();
				}
			}
		}

		private void buttonDown_Click( object sender, EventArgs e )
		{
			BookmarkNode node = treeView.SelectedNode as BookmarkNode;

			if( node != null )
			{
				int index = node.Index;
				TreeNode parent = node.Parent;
				int nodeCount;
				if (parent != null)
				{
					nodeCount = parent.Nodes.Count;
				}
				else
				{
					nodeCount = treeView.Nodes.Count;
				}

				// After removal the sibling list is one shorter, so inserting at index + 1 puts
				// the node just past its old next sibling: with 3 siblings, index 0 is removed and
				// reinserted at 1.
				if( index < nodeCount - 1 )
				{
					node.Item.MoveDown();

					node.Remove();

					if( parent == null )
					{
						treeView.Nodes.Insert( index + 1, node );
					}
					else
					{
						parent.Nodes.Insert( index + 1, node );
					}

					treeView.SelectedNode = node;
					node.EnsureVisible();
				}
			}
		}

		private void buttonDelete_Click( object sender, EventArgs e )
		{
			if (_isReadOnly)
			{
				Redline.Core.DoWarningMessage(Resources.StrStructureIsReadOnly);
				return;
			}

			BookmarkNode node = treeView.SelectedNode as BookmarkNode;

			if( node != null )
			{
				BookmarkTemplateChild item = node.Item;

				// The item leaves its parent in the model before the node leaves the tree.
				item.Parent.Remove( item );

				node.Remove();
			}
		}

		private void checkBoxDynamic_CheckedChanged( object sender, EventArgs e )
		{
			BookmarkNode node = treeView.SelectedNode as BookmarkNode;
			if( node != null )
			{
				node.Item.Mode = checkBoxDynamic.Checked ? BookmarkTemplateChild.BookmarkTemplateTextMode.Dynamic : BookmarkTemplateChild.BookmarkTemplateTextMode.Fixed;
			}
		}

		/// <summary>
		/// Adds a sibling of the selection: with nothing selected or a top-level node selected it
		/// goes into Root, otherwise into the selected node's parent item. The new node is selected
		/// and opened for renaming, and the name is stored by treeView_AfterLabelEdit.
		/// </summary>
		private void buttonAdd_Click( object sender, EventArgs e )
		{
			if (_isReadOnly)
			{
				Redline.Core.DoWarningMessage(Resources.StrStructureIsReadOnly);
				return;
			}

			BookmarkNode node = treeView.SelectedNode as BookmarkNode;
			BookmarkNode parentNode;
			if (node == null)
			{
				parentNode = null;
			}
			else
			{
				parentNode = node.Parent as BookmarkNode;
			}

			if( ( node == null )
			|| ( parentNode == null  ) )
			{
				BookmarkTemplateChild child = _bookmarkTemplate.Root.Add();
				BookmarkNode newNode = new BookmarkNode( child );

				treeView.Nodes.Add( newNode );
				treeView.SelectedNode = newNode;
				newNode.EnsureVisible();
				newNode.BeginEdit();
			}
			else
			{
				BookmarkTemplateChild parentItem = parentNode.Item;
				BookmarkTemplateChild item = parentItem.Add();
				BookmarkNode newNode = new BookmarkNode( item );

				parentNode.Nodes.Add( newNode );
				treeView.SelectedNode = newNode;
				newNode.EnsureVisible();
				newNode.BeginEdit();
			}
		}

		/// <summary>
		/// Adds the new item as the last child of the selected item; without a selection nothing
		/// happens.
		/// </summary>
		private void buttonAddChild_Click( object sender, EventArgs e )
		{
			if (_isReadOnly)
			{
				Redline.Core.DoWarningMessage(Resources.StrStructureIsReadOnly);
				return;
			}

			BookmarkNode node = treeView.SelectedNode as BookmarkNode;
			if( node == null )
			{
				return;
			}
			BookmarkTemplateChild parentItem = node.Item;
			BookmarkTemplateChild item = parentItem.Add();
			BookmarkNode newNode = new BookmarkNode( item );

			node.Nodes.Add( newNode );
			treeView.SelectedNode = newNode;
			newNode.EnsureVisible();
			newNode.BeginEdit();
		}

		private void buttonModify_Click( object sender, EventArgs e )
		{
			if (_isReadOnly)
			{
				Redline.Core.DoWarningMessage(Resources.StrStructureIsReadOnly);
				return;
			}

			BookmarkNode node = treeView.SelectedNode as BookmarkNode;
			if( node == null )
			{
				return;
			}
			node.BeginEdit();
		}

		private void treeView_AfterSelect( object sender, TreeViewEventArgs e )
		{
			RefreshDisplay();
		}

		/// <summary>
		/// An item with Count 0 gives an empty array, so its node is a leaf; otherwise each child's
		/// BookmarkNode builds its own subtree in turn.
		/// </summary>
		private static TreeNode[] GenerateChildrenListFromItem( BookmarkTemplateChild pItem )
		{
			TreeNode[] items = new TreeNode[pItem.Count];
			for (int i = 0; i < pItem.Count; i++)
			{
				items[ i ] = new BookmarkNode( pItem[ i ] );
			}
			return items;
		}

		private void treeView_AfterLabelEdit( object sender, NodeLabelEditEventArgs e )
		{
			// Label is null when editing is cancelled or the text is unchanged, so the item keeps
			// its name.
			if (e.Label == null)
			{
				return;
			}
			BookmarkNode node = e.Node as BookmarkNode;

			node.Item.Name = e.Label;
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DialogEditBookmarkTemplate));
			this.groupBoxBookmarkTemplate = new System.Windows.Forms.GroupBox();
			this.checkBoxDynamic = new System.Windows.Forms.CheckBox();
			this.buttonAddChild = new System.Windows.Forms.Button();
			this.buttonDown = new System.Windows.Forms.Button();
			this.buttonUp = new System.Windows.Forms.Button();
			this.buttonDelete = new System.Windows.Forms.Button();
			this.buttonModify = new System.Windows.Forms.Button();
			this.buttonAdd = new System.Windows.Forms.Button();
			this.labelLeafColor = new System.Windows.Forms.Label();
			this.buttonLeafColor = new System.Windows.Forms.Button();
			this.treeView = new System.Windows.Forms.TreeView();
			this.textBoxTitle = new System.Windows.Forms.TextBox();
			this.labelTitle = new System.Windows.Forms.Label();
			this.checkBoxRelativePath = new System.Windows.Forms.CheckBox();
			this.groupBoxBookmarkTemplate.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonOK
			// 
			resources.ApplyResources(this.buttonOK, "buttonOK");
			this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, "buttonCancel");
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// groupBoxBookmarkTemplate
			// 
			resources.ApplyResources(this.groupBoxBookmarkTemplate, "groupBoxBookmarkTemplate");
			this.groupBoxBookmarkTemplate.Controls.Add(this.checkBoxDynamic);
			this.groupBoxBookmarkTemplate.Controls.Add(this.buttonAddChild);
			this.groupBoxBookmarkTemplate.Controls.Add(this.buttonDown);
			this.groupBoxBookmarkTemplate.Controls.Add(this.buttonUp);
			this.groupBoxBookmarkTemplate.Controls.Add(this.buttonDelete);
			this.groupBoxBookmarkTemplate.Controls.Add(this.buttonModify);
			this.groupBoxBookmarkTemplate.Controls.Add(this.buttonAdd);
			this.groupBoxBookmarkTemplate.Controls.Add(this.labelLeafColor);
			this.groupBoxBookmarkTemplate.Controls.Add(this.buttonLeafColor);
			this.groupBoxBookmarkTemplate.Controls.Add(this.treeView);
			this.groupBoxBookmarkTemplate.Controls.Add(this.textBoxTitle);
			this.groupBoxBookmarkTemplate.Controls.Add(this.labelTitle);
			this.groupBoxBookmarkTemplate.Name = "groupBoxBookmarkTemplate";
			this.groupBoxBookmarkTemplate.TabStop = false;
			// 
			// checkBoxDynamic
			// 
			resources.ApplyResources(this.checkBoxDynamic, "checkBoxDynamic");
			this.checkBoxDynamic.Name = "checkBoxDynamic";
			this.checkBoxDynamic.UseVisualStyleBackColor = true;
			this.checkBoxDynamic.CheckedChanged += new System.EventHandler(this.checkBoxDynamic_CheckedChanged);
			// 
			// buttonAddChild
			// 
			resources.ApplyResources(this.buttonAddChild, "buttonAddChild");
			this.buttonAddChild.Name = "buttonAddChild";
			this.buttonAddChild.UseVisualStyleBackColor = true;
			this.buttonAddChild.Click += new System.EventHandler(this.buttonAddChild_Click);
			// 
			// buttonDown
			// 
			resources.ApplyResources(this.buttonDown, "buttonDown");
			this.buttonDown.Image = global::Mirilix.Windows.Bookmarks.Properties.Resources.down;
			this.buttonDown.Name = "buttonDown";
			this.buttonDown.UseVisualStyleBackColor = true;
			this.buttonDown.Click += new System.EventHandler(this.buttonDown_Click);
			// 
			// buttonUp
			// 
			resources.ApplyResources(this.buttonUp, "buttonUp");
			this.buttonUp.Image = global::Mirilix.Windows.Bookmarks.Properties.Resources.up;
			this.buttonUp.Name = "buttonUp";
			this.buttonUp.UseVisualStyleBackColor = true;
			this.buttonUp.Click += new System.EventHandler(this.buttonUp_Click);
			// 
			// buttonDelete
			// 
			resources.ApplyResources(this.buttonDelete, "buttonDelete");
			this.buttonDelete.Image = global::Mirilix.Windows.Bookmarks.Properties.Resources.delete;
			this.buttonDelete.Name = "buttonDelete";
			this.buttonDelete.UseVisualStyleBackColor = true;
			this.buttonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
			// 
			// buttonModify
			// 
			resources.ApplyResources(this.buttonModify, "buttonModify");
			this.buttonModify.Name = "buttonModify";
			this.buttonModify.UseVisualStyleBackColor = true;
			this.buttonModify.Click += new System.EventHandler(this.buttonModify_Click);
			// 
			// buttonAdd
			// 
			resources.ApplyResources(this.buttonAdd, "buttonAdd");
			this.buttonAdd.Name = "buttonAdd";
			this.buttonAdd.UseVisualStyleBackColor = true;
			this.buttonAdd.Click += new System.EventHandler(this.buttonAdd_Click);
			// 
			// labelLeafColor
			// 
			resources.ApplyResources(this.labelLeafColor, "labelLeafColor");
			this.labelLeafColor.Name = "labelLeafColor";
			// 
			// buttonLeafColor
			// 
			this.buttonLeafColor.BackColor = System.Drawing.Color.Blue;
			resources.ApplyResources(this.buttonLeafColor, "buttonLeafColor");
			this.buttonLeafColor.Name = "buttonLeafColor";
			this.buttonLeafColor.UseVisualStyleBackColor = false;
			// 
			// treeView
			// 
			resources.ApplyResources(this.treeView, "treeView");
			this.treeView.HideSelection = false;
			this.treeView.LabelEdit = true;
			this.treeView.Name = "treeView";
			this.treeView.AfterLabelEdit += new System.Windows.Forms.NodeLabelEditEventHandler(this.treeView_AfterLabelEdit);
			this.treeView.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.treeView_AfterSelect);
			this.treeView.KeyDown += new System.Windows.Forms.KeyEventHandler(this.treeView_KeyDown);
			this.treeView.MouseDown += new System.Windows.Forms.MouseEventHandler(this.treeView_MouseDown);
			this.treeView.PreviewKeyDown += new System.Windows.Forms.PreviewKeyDownEventHandler(this.treeView_PreviewKeyDown);
			// 
			// textBoxTitle
			// 
			resources.ApplyResources(this.textBoxTitle, "textBoxTitle");
			this.textBoxTitle.Name = "textBoxTitle";
			// 
			// labelTitle
			// 
			resources.ApplyResources(this.labelTitle, "labelTitle");
			this.labelTitle.Name = "labelTitle";
			// 
			// checkBoxRelativePath
			// 
			resources.ApplyResources(this.checkBoxRelativePath, "checkBoxRelativePath");
			this.checkBoxRelativePath.Name = "checkBoxRelativePath";
			this.checkBoxRelativePath.UseVisualStyleBackColor = true;
			// 
			// DialogEditBookmarkTemplate
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.groupBoxBookmarkTemplate);
			this.Controls.Add(this.checkBoxRelativePath);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Sizable;
			this.Name = "DialogEditBookmarkTemplate";
			this.Load += new System.EventHandler(this.DialogEditBookmarkTemplate_Load);
			this.Controls.SetChildIndex(this.checkBoxRelativePath, 0);
			this.Controls.SetChildIndex(this.groupBoxBookmarkTemplate, 0);
			this.Controls.SetChildIndex(this.buttonOK, 0);
			this.Controls.SetChildIndex(this.buttonCancel, 0);
			this.groupBoxBookmarkTemplate.ResumeLayout(false);
			this.groupBoxBookmarkTemplate.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
		#endregion
	}
}
