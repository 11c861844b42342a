/*
 * Adds space-specific behaviour to a dock tab that lists spaces in a tree view: toolbar and
 * context-menu entries, in-place renaming, jumping to a space's page on selection, and creating a
 * link annotation when a node's button is clicked. DoCreate builds the tab, overlays a hidden
 * TextBox on it and wires every handler. BuildContextMenu has to run before the menu first opens,
 * because it creates the rename item that the before-show handler reads. F2, a double-click or the
 * menu starts a rename; Enter, Escape, losing focus or a tree rebuild ends it, and all of these go
 * through FinishRename.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;

using Mirilix.Core.Graphics;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Support.Annotations;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.User;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Annotations;
using DradeZa.Spaces;
using Mirilix.Utilities.GUI.TreeListView;
using Mirilix.Windows.Properties;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Framework.View;
using Mirilix.Windows.View.Input.Spaces;

namespace Mirilix.Windows.Tabs
{
	using static Mirilix.Framework.Redline;

	public class DockTabSpacesEx : ADockTabExtender
	{
		/// <summary>
		/// The tab control created by DoCreate; every handler here works through it.
		/// </summary>
		private DockTabSpaces m_DockTabSpaces;

		/// <summary>
		/// Created in BuildContextMenu; its Enabled state is refreshed from CanEditSpaces each time
		/// the context menu is about to show.
		/// </summary>
		private ToolStripMenuItem m_menuItemRename;

		/// <summary>
		/// One editor reused for every rename. It is hidden when idle, and its Tag holds the
		/// sub-item being edited, or null.
		/// </summary>
		private TextBox m_textBox;

		/// <summary>
		/// True while FinishRename runs, so nested calls return at once, for example from the Leave
		/// event or the before-build-tree handler firing during a commit.
		/// </summary>
		private bool m_IsInRename;

		internal DockTabSpacesEx()
		{
		}

		protected override DockTab DoCreate()
		{
			this.m_DockTabSpaces = new DockTabSpaces();
			this.m_textBox = new TextBox();
			this.m_textBox.Visible = false;
			this.m_textBox.KeyDown += new KeyEventHandler(this.m_textBox_KeyDown);
			this.m_textBox.Leave += new EventHandler(this.m_textBox_Leave);
			this.m_DockTabSpaces.Controls.Add(this.m_textBox);
			// Index 0 puts the box at the top of the z-order so it draws over the tree.
			this.m_DockTabSpaces.Controls.SetChildIndex(this.m_textBox, 0);
			this.m_DockTabSpaces.OnSelectedSpacesChanged += new DockTabSpaces.SpaceHashHandler(this.m_DockTabSpaces_OnSelectedSpacesChanged);
			this.m_DockTabSpaces.Resize += new EventHandler(this.m_DockTabSpaces_Resize);
			this.m_DockTabSpaces.OnBeforeBuildTree += new DradeZa.Handler(this.m_DockTabSpaces_OnBeforeBuildTree);
			this.m_DockTabSpaces.TLView.OnKeyDownExtra += new KeyEventHandler(this.m_DockTabSpaces_OnKeyDownExtra);
			this.m_DockTabSpaces.TLView.OnSubItemMouseDown += new TLView.TLSubItemMouseHandler(this.m_DockTabSpaces_OnSubItemMouseDown);
			this.m_DockTabSpaces.TLView.MouseUp += new MouseEventHandler(this.m_DockTabSpaces_MouseUp);
			this.m_DockTabSpaces.OnBeforeContextMenuShow += new DradeZa.Handler(this.m_DockTabSpaces_OnBeforeContextMenuShow);
			return this.m_DockTabSpaces;
		}

		/// <summary>
		/// Only acts when editing is allowed and the set is non-empty. It switches to the EditSpace
		/// interaction and, if the first enumerated space is on another page, jumps the canvas to
		/// its bounding box.
		/// </summary>
		private void m_DockTabSpaces_OnSelectedSpacesChanged(HashSet<Space> spaces)
		{
			if (DockTabSpaces.CanEditSpaces && spaces.Count > 0)
			{
				Core.InputManager.SetCurrentInteraction("EditSpace");
				Space space = spaces.First<Space>();
				DocumentContext activeDocumentContext = Core.ActiveDocumentContext;
				if (space.Page != activeDocumentContext.ActivePage)
				{
					// Relies on the interaction set just above being an EditSpace.
					EditSpace editSpace = Core.InputManager.CurrentInteraction as EditSpace;
					editSpace.SelectionChangeInProgress = true;
					// The jump is skipped while the mouse is over a node's button, so a click
					// meant for the link action does not move the view.
					if (this.m_DockTabSpaces.MouseNode == null || !this.m_DockTabSpaces.MouseNode.IsOverButton)
					{
						activeDocumentContext.DocumentCanvas.JumpToRectangle(space.Page, space.BBox, false, false);
					}
				}
			}
		}

		private void m_DockTabSpaces_OnKeyDownExtra(object sender, KeyEventArgs e)
		{
			// F2 starts a rename and is consumed; every other key goes to the tab's default
			// handling.
			if (e.KeyCode == Keys.F2)
			{
				this.Rename();
				return;
			}
			this.m_DockTabSpaces.DoBaseKeyDown(sender, e);
		}

		private void m_DockTabSpaces_OnSubItemMouseDown(ATLSubItem subItem, MouseEventArgs e)
		{
			// Only a left double-click starts a rename; single clicks keep normal selection.
			if (e.Button == MouseButtons.Left && e.Clicks == 2)
			{
				Rename();
			}
		}

		private void m_DockTabSpaces_OnBeforeContextMenuShow()
		{
			bool enabled = DockTabSpaces.CanEditSpaces;
			this.m_menuItemRename.Enabled = enabled;
		}

		private void m_DockTabSpaces_MouseUp(object sender, MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left && this.m_DockTabSpaces.MouseNode != null
			     && this.m_DockTabSpaces.MouseNode.IsOverButton)
			{
				// Queued with BeginInvoke so the link is built after the current mouse event has
				// finished, not inside it.
				m_DockTabSpaces.BeginInvoke(new Handler(this.DoHyperlink));
			}
		}

		/// <summary>
		/// Gets a page and rectangle from Core.GetRectangle. If the page belongs to the active
		/// document, it adds a link annotation there whose click action goes to the space's box.
		/// The node is flagged IsInProcess throughout, and the outer finally clears the flag and
		/// repaints whether or not a link was made.
		/// </summary>
		private void DoHyperlink()
		{
			// Read once, so the body and the finally block use the same node.
			DockTabSpaces.TLSubItemSpace mouseNode = this.m_DockTabSpaces.MouseNode;
			try
			{
				string title = mouseNode.Text;
				mouseNode.IsInProcess = true;
				Page page;
				BBRectangleF rectangle;
				if (Core.GetRectangle(false, out page, out rectangle))
				{
					DocumentContext documentContext = Core.ActiveDocumentContext;
					Document document = page.Document;
					// A rectangle picked in a different document creates nothing.
					if (documentContext.Document == document)
					{
						try
						{
							// Groups the annotation edits into one titled batch named after the
							// node's text; End sits in finally so the batch closes even if
							// building the link throws.
							Core.BatchAnnotationManager.Begin(document, string.Format(Resources.StrAddHyperlinkTo, title),
							                                  false, BatchAnnotationManager.BatchRebuildType.AnnotationRebuild,
							                                  documentContext.GetPagePosition(), false);
							Space space = mouseNode.Space;
							ActionGoTo actionGoTo = AAction.CreateAction(document, AAction.ActionTypeEnu.Goto) as ActionGoTo;
							actionGoTo.EditFitR(space.Page, space.BBox);
							AnnotationHyperlink annotationHyperlink =
								page.Annotations.Add(AnnotationTypeEnu.Link) as AnnotationHyperlink;
							AnnotationHyperlink annotationHyperlink2 =
								Revu.Application.DefaultsManager.GetDefaultAnnotation("AddLink") as AnnotationHyperlink;
							// Copies the stored "AddLink" defaults when they exist; otherwise the
							// link gets no border.
							if (annotationHyperlink2 != null)
							{
								annotationHyperlink.SetData(annotationHyperlink2.GetData(false), false, false);
							}
							else
							{
								annotationHyperlink.BorderWidth = 0f;
							}
							annotationHyperlink.RectangleF = rectangle;
							annotationHyperlink.ActionClick = actionGoTo;
							annotationHyperlink.Rebuild();
						}
						finally
						{
							Core.BatchAnnotationManager.End(document);
						}
					}
				}
			}
			finally
			{
				mouseNode.IsInProcess = false;
				this.m_DockTabSpaces.TLView.Invalidate(true);
				Core.DoViewRefresh();
			}
		}

		public override ColorUtil.MirilixToolStrip BuildToolStrip()
		{
			// Appends edit/add, clipboard and delete/properties groups, separated, after the base
			// buttons.
			ColorUtil.MirilixToolStrip mirilixToolStrip = base.BuildToolStrip();
			FeatureManager featureManager = Core.FeatureManager;
			mirilixToolStrip.Items.AddRange(new ToolStripItem[]
			                                 	{
			                                 		new ToolStripSeparator(), featureManager["Space.Edit"].BuildToolbarButton(),
			                                 		featureManager["Space.Add"].BuildToolbarButton(), new ToolStripSeparator(),
			                                 		featureManager["Edit.Cut"].BuildToolbarButton(),
			                                 		featureManager["Edit.Copy"].BuildToolbarButton(),
			                                 		featureManager["Edit.Paste"].BuildToolbarButton(), new ToolStripSeparator(),
			                                 		featureManager["Delete"].BuildToolbarButton(),
			                                 		featureManager["Space.Properties"].BuildToolbarButton()
			                                 	});
			return mirilixToolStrip;
		}

		public override ContextMenuStrip BuildContextMenu()
		{
			// Appends the space commands after the base items and keeps the rename item in a field
			// for later enabling.
			ContextMenuStrip contextMenuStrip = base.BuildContextMenu();
			this.m_menuItemRename = new ToolStripMenuItem(Resources.StrRename);
			this.m_menuItemRename.Click += new EventHandler(this.m_menuItemRename_Click);
			FeatureManager featureManager = Core.FeatureManager;
			contextMenuStrip.Items.AddRange(new ToolStripItem[]
			                                	{
			                                		featureManager["Space.CreateAreaMeasurement"].BuildMenuItem(
			                                			Resources.StrCreateAreaMeasurement, null), new ToolStripSeparator(),
			                                		featureManager["Space.Edit"].BuildMenuItem(Resources.StrEdit, null),
			                                		featureManager["Delete"].
			                                			BuildMenuItem(), new ToolStripSeparator(),
			                                		featureManager["Edit.Cut"].BuildMenuItem(), featureManager["Edit.Copy"].BuildMenuItem(),
			                                		featureManager["Edit.Paste"].BuildMenuItem(), new ToolStripSeparator(),
			                                		this.m_menuItemRename, new ToolStripSeparator(),
			                                		featureManager["Space.Properties"].BuildMenuItem(
			                                			Resources.StrProperties, null)
			                                	});
			return contextMenuStrip;
		}

		public void Rename()
		{
			TLNode node = this.m_DockTabSpaces.TLView.SelectedNode;
			// Focus is given only when a rename really started, so that leaving the box later
			// commits it.
			if (node != null && this.TryStartRename(node))
			{
				this.m_textBox.Focus();
			}
		}

		/// <summary>
		/// Needs CanEditSpaces, a Space in the node's Tag and a TLSubItemTextbox as sub-item 0;
		/// otherwise returns false and leaves the box untouched.
		/// </summary>
		private bool TryStartRename(TLNode node)
		{
			if (DockTabSpaces.CanEditSpaces)
			{
				TLSubItemTextbox tLSubItemTextbox = node.GetSubItem(0) as TLSubItemTextbox;
				Space space = node.Tag as Space;
				if (space != null && tLSubItemTextbox != null)
				{
					// Tag must be set first, because UpdateLocation reads it to place and size the
					// box.
					this.m_textBox.Tag = tLSubItemTextbox;
					this.UpdateLocation();
					this.m_textBox.Text = space.Title;
					this.m_textBox.SelectAll();
					this.m_textBox.Visible = true;
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// With cancel, or with no Space behind the sub-item, the text is dropped. The finally
		/// block always hides the box and clears its Tag and text, whatever path was taken.
		/// </summary>
		private void FinishRename(bool cancel)
		{
			if (this.m_IsInRename)
			{
				return;
			}
			try
			{
				this.m_IsInRename = true;
				if (this.m_textBox.Visible)
				{
					TLSubItemTextbox tLSubItemTextbox = this.m_textBox.Tag as TLSubItemTextbox;
					if (tLSubItemTextbox != null && !cancel)
					{
						Space space = tLSubItemTextbox.Parent.Tag as Space;
						if (space != null)
						{
							// An empty entry shows an error and keeps the old title; an unchanged
							// title writes nothing.
							if (string.IsNullOrEmpty(this.m_textBox.Text))
							{
								Core.DoErrorMessage(Resources.ErrStrSpaceCannotBeBlank);
							}
							else if (this.m_textBox.Text != space.Title)
							{
								try
								{
									// The title change and rebuild run inside a space transaction
									// that is always ended.
									space.Page.StartBatchSpaceTransaction(Resources.StrEditSpaceName);
									space.Title = this.m_textBox.Text;
									space.Rebuild();
								}
								finally
								{
									space.Page.EndBatchSpaceTransaction();
								}
								// Updates the visible sub-item as well, then rebuilds the tree to
								// show the new name.
								tLSubItemTextbox.Text = this.m_textBox.Text;
								this.m_DockTabSpaces.TLView.Rebuild(true);
							}
						}
					}
				}
			}
			finally
			{
				this.m_textBox.Visible = false;
				this.m_textBox.Tag = null;
				this.m_textBox.Text = string.Empty;
				this.m_IsInRename = false;
			}
		}

		private void m_textBox_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Return)
			{
				// Suppressing the key stops the Return character from reaching the box. A
				// multiline box swallows Enter without finishing the rename.
				e.SuppressKeyPress = true;
				if (!this.m_textBox.Multiline)
				{
					this.FinishRename(false);
					e.Handled = true;
					return;
				}
			}
			else if (e.KeyCode == Keys.Escape)
			{
				// Escape discards the edit.
				this.FinishRename(true);
			}
		}

		private void m_textBox_Leave(object sender, EventArgs e)
		{
			// Moving focus away commits the edit, the same as Enter.
			this.FinishRename(false);
		}

		private void UpdateLocation()
		{
			TLSubItemTextbox textboxNode = this.m_textBox.Tag as TLSubItemTextbox;
			if (textboxNode != null)
			{
				Point location = textboxNode.Location;
				// The sub-item's Y is shifted down by the tool strip height: a sub-item at Y=20
				// under a 25-pixel strip puts the box at Y=45.
				this.m_textBox.Location = new Point(location.X,
				                                    location.Y + this.m_DockTabSpaces.ToolStrip.Height);
				this.m_textBox.Width = textboxNode.Width;
				this.m_textBox.Height = textboxNode.Height;
			}
		}

		private void m_DockTabSpaces_Resize(object sender, EventArgs e)
		{
			// Keeps an open editor aligned with its sub-item when the tab resizes.
			if (this.m_textBox != null && this.m_textBox.Visible)
			{
				this.UpdateLocation();
			}
		}

		private void m_DockTabSpaces_OnBeforeBuildTree()
		{
			// An open rename is cancelled, not committed, before the tree is rebuilt.
			this.FinishRename(true);
		}

		private void m_menuItemRename_Click(object sender, EventArgs e)
		{
			this.Rename();
		}
	}
}
