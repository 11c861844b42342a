/*
 * Keeps per-document undo and redo history as two stacks of wrapped transactions, each with its
 * most recent entry last. AddDocTrans pushes onto the undo stack and empties the redo stack. Undo,
 * Redo and menu clicks move entries between the stacks one at a time through UndoSingleItem and
 * RedoSingleItem, gather their rebuild flags and rebuild the document once. Transactions that are
 * not visible get no menu entry and are carried along with a neighbouring visible one. When a
 * recover document is attached, each push, undo and redo is passed on to it.
 */
using System;
using System.Collections.Generic;

using Mirilix.Framework.Support.Undo.Recovery;

namespace Mirilix.Framework.Support.Undo
{
	public class UndoDocument
	{
		#region Data Members

		/// <summary>
		/// Undo stack: the last entry is the next one undone.
		/// </summary>
		private List<UndoItem> m_oRedoUndoList;
		/// <summary>
		/// Redo stack: the last entry is the next one redone, and entries arrive in the order they
		/// were undone.
		/// </summary>
		private List<UndoItem> m_oRedoList;
		/// <summary>
		/// Guard set while a single item is undone or redone; while it is set, AddDocTrans, Undo
		/// and Redo return false and the single-item steps do nothing.
		/// </summary>
		private bool m_bIsRedoUndo;

		private PDF.Document m_oDoc;

		private RecoverDocument m_oRecDoc;

		bool m_bUndoEnabled = false;
		bool m_bRedoEnabled = false;
		/// <summary>
		/// Set during a menu-driven undo or redo so UpdateUndoRedoEnabled skips its work on every
		/// step; the flags are recomputed once at the end.
		/// </summary>
		bool m_bIsRefreshing = false;
		#endregion
		internal UndoDocument(PDF.Document pDocument)
		{

			m_oDoc = pDocument;
			m_oRedoUndoList = new List<UndoItem>();
			m_oRedoList = new List<UndoItem>();
			m_bIsRedoUndo = false;
			m_oRecDoc = null;

		}

		internal void SetRecoverDocument(RecoverDocument pRecDoc)
		{
			m_oRecDoc = pRecDoc;
		}

		internal PDF.Document Document
		{
			get { return m_oDoc; }
		}

		internal int RedoUndoCount
		{
			get { return m_oRedoUndoList.Count; }
		}

		internal int RedoCount
		{
			get { return m_oRedoList.Count; }
		}

		internal bool UndoEnabled
		{
			get { return m_bUndoEnabled; }
		}

		internal bool RedoEnabled
		{
			get { return m_bRedoEnabled; }
		}

		#region Setup Undo / Redo

		/// <summary>
		/// Rebuilds the undo drop-down when it was built for another document or its item count
		/// differs, listing newest first and skipping entries with no menu item. When any entry
		/// lacks a menu item the counts never match, so the list is rebuilt on each call.
		/// </summary>
		internal void SetReduoUndoMenu(System.Windows.Forms.ToolStripSplitButton item)
		{
			System.Windows.Forms.ToolStripItemCollection curDropDownItems = item.DropDownItems;

			if (item.Tag as PDF.Document != m_oDoc || m_oRedoUndoList.Count != curDropDownItems.Count)
			{
				m_bUndoEnabled = false;
				curDropDownItems.Clear(); 
				
				if (m_oRedoUndoList.Count > 0)
				{
					List<System.Windows.Forms.ToolStripItem> itemsToAdd = new List<System.Windows.Forms.ToolStripItem>();
					for (int i = m_oRedoUndoList.Count - 1; i >= 0; i--)
					{
						if (m_oRedoUndoList[i].MenuItem != null)
						{
							itemsToAdd.Add((System.Windows.Forms.ToolStripItem)m_oRedoUndoList[i].MenuItem);
						}
					}

					m_bUndoEnabled = itemsToAdd.Count > 0;
					curDropDownItems.AddRange(itemsToAdd.ToArray());
				}
			} 
		}

		/// <summary>
		/// Works like SetReduoUndoMenu, but for the redo stack, with the next redo listed first.
		/// </summary>
		internal void SetRedoUndoMenu(System.Windows.Forms.ToolStripSplitButton item)
		{
			System.Windows.Forms.ToolStripItemCollection curDropDownItems = item.DropDownItems;

			if (item.Tag as PDF.Document != m_oDoc || m_oRedoList.Count != curDropDownItems.Count)
			{
				m_bRedoEnabled = false;
				curDropDownItems.Clear();

				if (m_oRedoList.Count > 0)
				{
					List<System.Windows.Forms.ToolStripItem> itemsToAdd = new List<System.Windows.Forms.ToolStripItem>();
					for (int i = m_oRedoList.Count - 1; i >= 0; i--)
					{
						if (m_oRedoList[i].MenuItem != null)
						{
							itemsToAdd.Add((System.Windows.Forms.ToolStripItem)m_oRedoList[i].MenuItem);
						}
					}

					m_bRedoEnabled = itemsToAdd.Count > 0;
					curDropDownItems.AddRange(itemsToAdd.ToArray());
				}
			}
		} 
		#endregion

		/// <summary>
		/// Each flag is true only when its stack holds at least one visible transaction; invisible
		/// entries alone don't enable a command.
		/// </summary>
		private void UpdateUndoRedoEnabled()
		{
			if (!m_bIsRefreshing)
			{
				m_bUndoEnabled = false;
				m_bRedoEnabled = false;

				if (m_oRedoUndoList.Count > 0)
				{
					foreach (UndoItem item in m_oRedoUndoList)
					{
						if (item.DocumentTransaction.Visible)
						{
							m_bUndoEnabled = true;
							break;
						}
					}
				}

				if (m_oRedoList.Count > 0)
				{
					foreach (UndoItem item in m_oRedoList)
					{
						if (item.DocumentTransaction.Visible)
						{
							m_bRedoEnabled = true;
							break;
						}
					}
				}
			}
		}

		#region Event Methods

		#region Undo / Redo

		/// <summary>
		/// The clicked menu item's Tag names the target. An undo entry is undone together with
		/// every entry above it. A redo entry is redone with every entry above it and then with the
		/// invisible entries that follow. Example: undo stack A,B,C with C newest; clicking B
		/// undoes C, then B, and leaves A. The outer finally runs even on the early returns,
		/// clearing the flags and refreshing the view.
		/// </summary>
		internal void Undo_Redo_Clicked(Object sender, EventArgs e)
		{
			try
			{
				m_bIsRefreshing = true;
				System.Windows.Forms.ToolStripMenuItem Item = sender as System.Windows.Forms.ToolStripMenuItem;

				if (Item == null)
				{
					return;
				}

				UndoItem curUndoItem = Item.Tag as UndoItem;
				if (curUndoItem == null)
				{
					return;
				}


				PDF.DocTransRebuildEnum rebuild = PDF.DocTransRebuildEnum.none;

				#region Undo Interaction

				if (m_oRedoUndoList.Contains(curUndoItem))
				{
					try
					{
						Redline.Core.DoSuspendRefresh();
						m_oDoc.IsInUndoRedo = true;

						Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);

						while (m_oRedoUndoList.Count > 0 && m_oRedoUndoList[m_oRedoUndoList.Count - 1] != curUndoItem)
						{
							rebuild |= UndoSingleItem();
						}

						if (m_oRedoUndoList.Count > 0 && m_oRedoUndoList[m_oRedoUndoList.Count - 1] == curUndoItem)
						{

							rebuild |= UndoSingleItem();

						}

						PerformRebuild(rebuild, true, Mirilix.Properties.Resources.StrUndo);
					}
					finally
					{
						Redline.Core.DoResumeRefresh();
					}
				}
				#endregion
				else if (m_oRedoList.Contains(curUndoItem))
				{
					#region Redo Interaction

					try
					{
						Redline.Core.DoSuspendRefresh();
						m_oDoc.IsInUndoRedo = true;

						Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);

						while (m_oRedoList.Count > 0 && m_oRedoList[m_oRedoList.Count - 1] != curUndoItem)
						{

							rebuild |= RedoSingleItem();

						}

						if (m_oRedoList.Count > 0 && m_oRedoList[m_oRedoList.Count - 1] == curUndoItem)
						{
							rebuild |= RedoSingleItem();

							// Keeps redoing invisible entries so they return together with the
							// visible one, mirroring how Undo carries them.
							while (m_oRedoList.Count > 0 && !m_oRedoList[m_oRedoList.Count - 1].DocumentTransaction.Visible)
							{
								rebuild |= RedoSingleItem();
							}
						}
						PerformRebuild(rebuild, false, Mirilix.Properties.Resources.StrRedo);
					}
					finally
					{
						Redline.Core.DoResumeRefresh();
					}
				}

				#endregion
			}
			finally
			{
				m_oDoc.IsInUndoRedo = false;
				m_bIsRefreshing = false;

				UpdateUndoRedoEnabled();
				Redline.Core.DoViewRefresh(m_oDoc);				
			}
		}

		private void PerformRebuild(PDF.DocTransRebuildEnum rebuild, bool undo, string pOperation)
		{			
			// Annotation loading, cancelled before the steps, is reset only when the flags include
			// doc or annot.
			if (rebuild.HasFlag(PDF.DocTransRebuildEnum.doc) || rebuild.HasFlag(PDF.DocTransRebuildEnum.annot))
			{
				Redline.Core.AnnotationManager.LoadAnnotationsReset(m_oDoc);
			}

			Redline.Core.RebuildDocument(m_oDoc, rebuild, undo, pOperation);
		}
		#endregion

		#endregion

		#region UndoManager Methods (internal)

		/// <summary>
		/// Inserts at the bottom of the redo stack, so this transaction is redone after every entry
		/// already there.
		/// </summary>
		internal void AddUndoItem(PDF.DocumentTransaction pDocTrans)
		{
			if (pDocTrans != null)
			{
				UndoItem newUndo = new UndoItem(this, pDocTrans);
				m_bRedoEnabled |= pDocTrans.Visible;
				m_oRedoList.Insert(0, newUndo);
			}
		}
		#endregion

		internal bool AddDocTrans(PDF.DocumentTransaction pDocTrans)
		{
			if (m_bIsRedoUndo)
			{
				return false;
			}

			if (pDocTrans != null)
			{
				UndoItem NewUndo = new UndoItem(this, pDocTrans);

				// The first transaction in an empty history is forced visible, so the oldest entry
				// always has a menu item and Undo stops on it.
				if (m_oRedoUndoList.Count == 0)
				{
					NewUndo.UndoItem_MakeVisable();
				}

				m_oRedoUndoList.Add(NewUndo);
				m_bUndoEnabled |= NewUndo.DocumentTransaction.Visible;

				// A new transaction discards redo history; each entry's click handler is unhooked
				// before the list is cleared.
				foreach (UndoItem item in m_oRedoList)
				{
					item.UndoItem_Remove();
				}

				m_oRedoList.Clear();

				m_oDoc.SecurityTransactionEventClear(true);
				m_bRedoEnabled = false;

				if (m_oRecDoc != null)
				{
					m_oRecDoc.AddUndoItem(NewUndo);
				}
				return true;
			}
			return false;
		}
		
		/// <summary>
		/// Undoes the newest entry, then keeps going while the entry just undone was invisible, so
		/// a run of invisible entries is undone together with the first visible one below it.
		/// Example: undo stack A (visible), b, c with c newest; Undo takes c, b, then A and stops.
		/// Returns false when a step is already running or an exception escapes.
		/// </summary>
		public bool Undo()
		{
			if (m_bIsRedoUndo)
			{
				return false;
			}

			try
			{
				try
				{
					m_oDoc.IsInUndoRedo = true;

					Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);

					PDF.DocTransRebuildEnum rebuild = PDF.DocTransRebuildEnum.none;

					while (m_oRedoUndoList.Count > 0)
					{
						UndoItem curUndoItem = m_oRedoUndoList[m_oRedoUndoList.Count - 1];
						rebuild |= UndoSingleItem();

						if (curUndoItem.DocumentTransaction.Visible)
						{
							break;
						}
					}

					PerformRebuild(rebuild, true, Mirilix.Properties.Resources.StrUndo);
				}
				finally
				{
					m_oDoc.IsInUndoRedo = false;
				}

				UpdateUndoRedoEnabled();

				return true;
			}
			catch (Exception ex)
			{
				PDF.Util.PDFUtil.Report.Err(ex);
			}

			return false;
		}

		/// <summary>
		/// Moves the newest undo entry to the top of the redo stack and tells the recover document.
		/// If the entry's Undo throws, the entry has already been removed and is not added to the
		/// redo stack; the exception is reported and none is returned.
		/// </summary>
		private PDF.DocTransRebuildEnum UndoSingleItem()
		{
			PDF.DocTransRebuildEnum rebuild = PDF.DocTransRebuildEnum.none;
			if (m_bIsRedoUndo)
			{
				return rebuild;
			}
			m_bIsRedoUndo = true;

			try
			{
				if (m_oRedoUndoList.Count > 0)
				{
					int index = m_oRedoUndoList.Count - 1;
					UndoItem curUndoItem = m_oRedoUndoList[index];
					m_oRedoUndoList.RemoveAt(index);
					
					rebuild |= curUndoItem.Undo();
					m_oRedoList.Add(curUndoItem);

					if (m_oRecDoc != null)
					{
						m_oRecDoc.PerformRecoverUndo();
					}
				}
			}
			catch (Exception ex)
			{
				PDF.Util.PDFUtil.Report.Err(ex);
			}
			finally
			{
				m_bIsRedoUndo = false;
			}

			return rebuild;
		}

		/// <summary>
		/// Redoes the top entry, then continues while the new top is invisible. Continuing the Undo
		/// example, the redo stack c, b, A with A on top gives A, then b, then c.
		/// </summary>
		public bool Redo()
		{
			if (m_bIsRedoUndo)
			{
				return false;
			}

			try
			{
				try
				{
					m_oDoc.IsInUndoRedo = true;

					Redline.Core.AnnotationManager.LoadAnnotationsCancel(m_oDoc);
					PDF.DocTransRebuildEnum rebuild = PDF.DocTransRebuildEnum.none;
					while(m_oRedoList.Count > 0)
					{ 
						rebuild |= RedoSingleItem();
						if (m_oRedoList.Count > 0)
						{
							UndoItem curUndoItem = m_oRedoList[m_oRedoList.Count - 1];

							if (curUndoItem.DocumentTransaction.Visible)
							{							
								break;
							}
						}
					}
					PerformRebuild(rebuild, false, Mirilix.Properties.Resources.StrRedo);
				}
				finally
				{
					m_oDoc.IsInUndoRedo = false;
				}

				UpdateUndoRedoEnabled();

				return true;
			}
			catch (Exception ex)
			{
				PDF.Util.PDFUtil.Report.Err(ex);
			}

			return false;
		}

		/// <summary>
		/// Works like UndoSingleItem in the other direction; it also recomputes the enabled flags,
		/// which m_bIsRefreshing suppresses during a menu-driven redo.
		/// </summary>
		private PDF.DocTransRebuildEnum RedoSingleItem()
		{
			PDF.DocTransRebuildEnum rebuild = PDF.DocTransRebuildEnum.none;
			if (m_bIsRedoUndo)
			{
				return rebuild;
			}
			m_bIsRedoUndo = true;

			try
			{
				if (m_oRedoList.Count > 0)
				{
					UndoItem curRedoItem = m_oRedoList[m_oRedoList.Count - 1];
					m_oRedoList.RemoveAt(m_oRedoList.Count - 1);

					rebuild |= curRedoItem.Redo();
					m_oRedoUndoList.Add(curRedoItem);

					if (m_oRecDoc != null)
					{
						m_oRecDoc.PerformRecoverRedo();
					}
					UpdateUndoRedoEnabled();
				}
			}
			catch (Exception ex)
			{
				PDF.Util.PDFUtil.Report.Err(ex);
			}
			finally
			{
				m_bIsRedoUndo = false;
			}

			return rebuild;
		}

		/// <summary>
		/// Exceptions while unhooking are swallowed, so both lists are still emptied and the flags
		/// recomputed.
		/// </summary>
		internal void ClearUndoRedo()
		{
			try
			{
				foreach (UndoItem Item in m_oRedoList)
				{
					Item.UndoItem_Remove();
					Item.Clear();
				}
				foreach (UndoItem Item in m_oRedoUndoList)
				{
					Item.UndoItem_Remove();
					Item.Clear();
				}
			}
			catch
			{ }

			m_oRedoList.Clear();
			m_oRedoUndoList.Clear();

			m_oDoc.SecurityTransactionEventClear(false);
			UpdateUndoRedoEnabled();
		}

		/// <summary>
		/// Clears the recover file along with the whole undo and redo history.
		/// </summary>
		internal void SaveComplete()
		{

			if (m_oRecDoc != null)
			{
				m_oRecDoc.ClearRecoverFile();
			}
			
			ClearUndoRedo();
			UpdateUndoRedoEnabled();
		}

		/// <summary>
		/// Leaves the instance unusable: the document, recover document and both lists become null,
		/// so any later call that touches them throws NullReferenceException.
		/// </summary>
		internal void UnloadDocument()
		{
			if (m_oRecDoc != null)
			{
				m_oRecDoc.StopRecovering();
			}
			m_oRecDoc = null;
			m_oDoc = null;

			if (m_oRedoList != null && m_oRedoList.Count > 0)
			{
				foreach (UndoItem item in m_oRedoList)
				{
					item.UndoItem_Remove();
					item.Clear();
				}
			}
			m_oRedoList.Clear();
			m_oRedoList = null;

			if (m_oRedoUndoList != null && m_oRedoUndoList.Count > 0)
			{
				foreach (UndoItem item in m_oRedoUndoList)
				{
					item.UndoItem_Remove();
					item.Clear();
				}
			}
			m_oRedoUndoList.Clear();
			m_oRedoUndoList = null;
		}
	}

	/// <summary>
	/// Pairs one transaction with the menu item that stands for it; the menu item exists only while
	/// the transaction is visible.
	/// </summary>
	internal class UndoItem
	{
		#region Data Members

		protected UndoDocument m_oUndoDocument;
		protected System.Windows.Forms.ToolStripMenuItem m_oToolStripMenuItem;
		private PDF.DocumentTransaction m_oDocTrans;

		#endregion

		public UndoItem(UndoDocument pUndoDocument, PDF.DocumentTransaction pDocTrans)
		{
			m_oUndoDocument = pUndoDocument;
			m_oDocTrans = pDocTrans;
			BuildMenuItem();
		}

		/// <summary>
		/// Builds a menu item only on the switch from invisible, when none existed, so Click is
		/// never subscribed twice.
		/// </summary>
		internal void UndoItem_MakeVisable()
		{
			if (!m_oDocTrans.Visible)
			{
				m_oDocTrans.Visible = true;
				BuildMenuItem();
			}
		}

		/// <summary>
		/// Tag points back to this item so Undo_Redo_Clicked can find it; invisible transactions
		/// get no menu item.
		/// </summary>
		protected void BuildMenuItem()
		{
			if (m_oDocTrans.Visible)
			{
				m_oToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
				m_oToolStripMenuItem.Text = MenuItemText;
				m_oToolStripMenuItem.ForeColor = Mirilix.Utilities.GUI.Support.ColorUtil.BB_COLOR_TABLE.ForeColor;
				m_oToolStripMenuItem.Tag = this;
				m_oToolStripMenuItem.Image = MenuItemImage;
				m_oToolStripMenuItem.Visible = m_oDocTrans.Visible;
				m_oToolStripMenuItem.Click += m_oUndoDocument.Undo_Redo_Clicked;
			}
			else
			{
				m_oToolStripMenuItem = null;
			}     
		}

		/// <summary>
		/// Unhooks the click handler; the menu item itself is kept until Clear.
		/// </summary>
		internal void UndoItem_Remove()
		{
			if (m_oToolStripMenuItem != null)
			{
				m_oToolStripMenuItem.Click -= m_oUndoDocument.Undo_Redo_Clicked;
			}
		}

		#region Setup

		#region Properties

		protected string MenuItemText
		{
			get { return m_oDocTrans.Text; }
		}

		protected System.Drawing.Image MenuItemImage
		{
			get { return m_oDocTrans.Image; }
		}
		#endregion

		#endregion

		#region Access

		internal PDF.DocumentTransaction DocumentTransaction
		{
			get { return m_oDocTrans; }
		}

		internal System.Windows.Forms.ToolStripMenuItem MenuItem
		{
			get { return m_oToolStripMenuItem; }
		}

		#endregion

		/// <summary>
		/// If the active view shows this transaction's document, the transaction's stored page
		/// position is applied first; the transaction's rebuild flags are returned.
		/// </summary>
		public PDF.DocTransRebuildEnum Undo()
		{
			Framework.View.DocumentContext pc = Redline.Core.ActiveDocumentContext;

			if (pc != null && pc.Document == m_oDocTrans.Document)
			{ 
				var pos = m_oDocTrans.GetPagePosition();

				if (pos != null)
				{
					pos.ApplyPosition(false);
				}
			}
			return m_oDocTrans.Undo();
		}

		/// <summary>
		/// Applies the same page positioning as Undo before redoing.
		/// </summary>
		public PDF.DocTransRebuildEnum Redo()
		{
			Framework.View.DocumentContext pc = Redline.Core.ActiveDocumentContext;

			if (pc != null && pc.Document == m_oDocTrans.Document)
			{
				var pos = m_oDocTrans.GetPagePosition();

				if (pos != null)
				{
					pos.ApplyPosition(false);
				}
			}

			return m_oDocTrans.Redo();
		}

		/// <summary>
		/// Drops every reference, including the menu item's Tag, after which the item can no longer
		/// be undone or redone.
		/// </summary>
		internal void Clear()
		{
			m_oDocTrans = null;
			if (m_oToolStripMenuItem != null)
			{
				m_oToolStripMenuItem.Tag = null;
			}
			m_oToolStripMenuItem = null;
			m_oUndoDocument = null;
		}
	}
}
