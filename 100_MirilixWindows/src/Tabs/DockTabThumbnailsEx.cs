/*
 * Adds page editing to a docked page-thumbnail tab. It creates the tab, wires its drag-and-drop,
 * mouse, scroll and key handlers, and builds the toolbar dropdown and the context menu from
 * feature-manager commands. File drops insert PDF files at the insert location, or open them when
 * no document is active. Page drag data from this process moves pages, while drag data from
 * another process sends an "RDP" pipe request. The other instance's ApplyRemotePaste removes its
 * selected pages and replies "RDPR" with their data, which RemotePasteRequest pastes here. While
 * pages can be pasted, mouse moves and scrolling show an insert-location marker, tracked by
 * _headsUpPasteInsert.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Framework;
using Mirilix.Framework.Dock;
using Mirilix.Framework.Tabs;
using Mirilix.Framework.User;
using Mirilix.Framework.View;
using DradeZa;
using DradeZa.Util;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Windows.Properties;
using Mirilix.Windows.Support;

namespace Mirilix.Windows.Tabs
{
	using PDF = DradeZa;
	using Utilities = Mirilix.Utilities;
	using Redline = Mirilix.Framework.Redline;

	public class DockTabThumbnailsEx : ADockTabExtender
	{
		/// <summary>
		/// Uses "as", so this yields null when the extended tab is not a DockTabThumbnails.
		/// </summary>
		public Mirilix.Framework.Tabs.DockTabThumbnails DockTabThumbnails
		{
			get
			{
				return this.m_oDockTab as Mirilix.Framework.Tabs.DockTabThumbnails;
			}
		}

		/// <summary>
		/// Created in BuildToolStrip and recolored by OnColorUpdate; it stays null until
		/// BuildToolStrip has run.
		/// </summary>
		private Utilities.GUI.Support.NorraReltripDropDownButton _norraReltripDropdownButtonOptions;

		/// <summary>
		/// Last pointer position seen by OnMouseMoveTL, used to ignore move events whose location
		/// has not changed.
		/// </summary>
		private Point _LastMouseLocation;
		/// <summary>
		/// Set when mouse-move or scroll handling shows the paste insert marker, so those handlers
		/// end the select location only after having shown it, once pages are no longer pasteable.
		/// </summary>
		private bool _headsUpPasteInsert;

		internal DockTabThumbnailsEx()
		{
			this._LastMouseLocation = Point.Empty;
			this._headsUpPasteInsert = false;
		}

		#region Build
		/// <summary>
		/// Hooks the tab's drag events and the thumbnail view's key, mouse and scroll events,
		/// enables edits, and registers ApplyRemotePaste as the handler for "RDP" pipe commands
		/// sent by other instances.
		/// </summary>
		protected override DockTab DoCreate()
		{
			Mirilix.Framework.Tabs.DockTabThumbnails dtList = new Mirilix.Framework.Tabs.DockTabThumbnails();

			dtList.DragOver += new DragEventHandler(OnDragOver);
			dtList.DragDrop += new DragEventHandler(OnDragDrop);
			dtList.DragLeave += new EventHandler(OnDragLeave);
			dtList.DragEnter += new DragEventHandler(OnDragEnter);

			dtList.ThumbnailView.AllowEdits();
			dtList.ThumbnailView.KeyDown += new KeyEventHandler(OnThumbnailsKeyDown);
			dtList.ThumbnailView.MouseLeave += new EventHandler(OnMouseLeaveTL);
			dtList.ThumbnailView.MouseMove += new MouseEventHandler(OnMouseMoveTL);
			dtList.ThumbnailView.OnScrollView += new MouseEventHandler(OnScrollView);

			Revu.MultiRevuManager.RegisterCommand("RDP", new Mirilix.Core.Utilities.PipeUtil.PipeCommand(ApplyRemotePaste));

			return dtList;
		}

		/// <summary>
		/// Answers another instance's drag request: the pages selected here are turned into clip
		/// data and deleted from this document in one transaction, and the data goes back to sender
		/// in an "RDPR" reply, so a drag between instances acts as a cut.
		/// </summary>
		private void ApplyRemotePaste(string sender, Dictionary<string, string> msg)
		{
			PDF.Document adoc = Redline.Core.ActiveDocument;
			string pageData = null;

			if (adoc != null)
			{
				List<int> selectedPages = this.DockTabThumbnails.GetSelectedPages();
				pageData = PageClipboardUtil.GetCopyPageData(adoc, selectedPages);
				if (!string.IsNullOrEmpty(pageData))  // shouldn't need, but be safe
				{
					// TransactionEnd sits in finally so the transaction is closed even if Delete
					// throws.
					adoc.TransactionStart(Resources.StrReorderPages, DocTransRebuildEnum.Rebuild);
					try
					{
						adoc.DocCatalog.Pages.Delete(selectedPages, false, out _);
					}
					finally
					{
						adoc.TransactionEnd();
					}
					Redline.Core.RefreshDocument();
				}
			}

			Dictionary<string, string> dict = new Dictionary<string, string>();
			// Backslashes are doubled before the clip data goes over the pipe. The RDPR response
			// carries pageData as a string value, and single backslashes would not survive the
			// transfer. When there is no active document, pageData is still null here, and the
			// reply is sent without the "PD" key.
			if (pageData != null)
			{
				pageData = pageData.Replace("\\", "\\\\");  // NOTICE: required to properly sent the clip data 
				dict["PD"] = pageData;
			}
			// The reply is sent even when nothing was taken, so the waiting sender always gets a
			// response and decides by the presence of "PD".
			Revu.MultiRevuManager.Send(sender, "RDPR", dict);  // return responce

			this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
			Redline.Core.RefreshDisplay();
		}

		/// <summary>
		/// With pasteable pages on the clipboard, scrolling keeps the insert marker at the pointer;
		/// thumbnail loading stops first, and a select location is begun only if none exists yet.
		/// </summary>
		private void OnScrollView(object sender, MouseEventArgs e)
		{
			Mirilix.Framework.Tabs.Thumbnail.ThumbnailView view = this.DockTabThumbnails.ThumbnailView;

			if (PageClipboardUtil.CanPastePages())
			{
				_headsUpPasteInsert = true;
				view.StopThumbnailLoad();

				if (!view.HasSelectLocation)
				{
					view.SelectLocationBegin();
				}

				this.DockTabThumbnails.ThumbnailView.DragOverSelectLocation(e.Location, false);
			}
			else
			{
				if (_headsUpPasteInsert)
				{
					_headsUpPasteInsert = false;
					view.SelectLocationEnd();
				}
			}
		}

		/// <summary>
		/// Same marker logic as OnScrollView, but only for moves to a new location and only with no
		/// mouse button pressed.
		/// </summary>
		private void OnMouseMoveTL(object sender, MouseEventArgs e)
		{
			if (Redline.Core == null)
			{
				return;
			}

			if (_LastMouseLocation != e.Location)
			{
				_LastMouseLocation = e.Location;
				Mirilix.Framework.Tabs.Thumbnail.ThumbnailView view = this.DockTabThumbnails.ThumbnailView;

				// _LastMouseLocation is already updated here, so a move with a button held changes
				// nothing else and leaves any marker as it is.
				if (e.Button != MouseButtons.None)
				{
					return;
				}

				if (PageClipboardUtil.CanPastePages())
				{
					_headsUpPasteInsert = true;
					view.StopThumbnailLoad();

					if (!view.HasSelectLocation)
					{
						view.SelectLocationBegin();
					}

					this.DockTabThumbnails.ThumbnailView.DragOverSelectLocation(e.Location, false);
				}
				else
				{
					if (_headsUpPasteInsert)
					{
						_headsUpPasteInsert = false;
						view.SelectLocationEnd();
					}
				}
			}
		}

		public override void OnColorUpdate()
		{
			ColorUtil.UpdateDropDownButton(_norraReltripDropdownButtonOptions);
		}


		/// <summary>
		/// Starts from the tab's own tool strip, adds the auto-label button, then an options
		/// dropdown holding the same commands as the context menu.
		/// </summary>
		public override Utilities.GUI.Support.ColorUtil.MirilixToolStrip BuildToolStrip()
		{
			FeatureManager fm = Redline.Core.FeatureManager;

			DockTabThumbnails dtt = this.DockTabThumbnails;

			Utilities.GUI.Support.ColorUtil.MirilixToolStrip pPanel = dtt.BuildToolStrip();

			ToolStripButton butAutoLabel = fm["Document.AutLabelPages"].BuildToolbarButton();
			pPanel.Items.Add(butAutoLabel);

			// The callback refreshes the display and stores in SelectionPosition the value
			// returned when the select location is ended, as OnMenuOpening does.
			_norraReltripDropdownButtonOptions = new Utilities.GUI.Support.NorraReltripDropDownButton(
				null,
				Resources.properties,
				delegate(object sender, EventArgs e)
				{
					this.RefreshDisplay();
					dtt.SelectionPosition = this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
				});
			_norraReltripDropdownButtonOptions.ToolTipText = Resources.StrOptions;

			// This item list matches the one in BuildContextMenu item for item; a change to one
			// needs the same change in the other to keep toolbar and menu alike.
			_norraReltripDropdownButtonOptions.DropDownItems.AddRange(new ToolStripItem[] {
				fm["Document.PageSetup"].BuildMenuItem()
				,new ToolStripSeparator()
				,fm["Document.CutPages"].BuildMenuItem()
				,fm["Document.CopyPages"].BuildMenuItem()
				,fm["Document.CopyPageToSnapShot"].BuildMenuItem()
				,fm["Document.PastePages"].BuildMenuItem()
				,new ToolStripSeparator()
				,fm["Document.ApplyStamp"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm["Document.InsertBlankPage"].BuildMenuItem()
				,fm["Document.InsertPages"].BuildMenuItem()
				,fm["Document.ExtractPages"].BuildMenuItem()
				,fm["Document.ReplacePages"].BuildMenuItem()
				,fm["Document.DeletePages"].BuildMenuItem()
				,fm["Document.RotatePages"].BuildMenuItem(false)
				,fm["Document.NumberPages"].BuildMenuItem(false)
				,fm["Document.PageLabelRename"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm.GetGroup("Group.ExportPages").BuildMenuItem(Resources.StrExportPages,true)
				,fm["Document.EmailPages"].BuildMenuItem(false)
				,fm["Document.PrintPages"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm["Document.RepairPageContent"].BuildMenuItem(false)
				,fm["Document.Flatten"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm.GetGroup("Group.MarkupSummary").BuildMenuItem(Resources.StrMarkupSummary,false)
			});

			pPanel.Items.Add(_norraReltripDropdownButtonOptions);

			ColorUtil.UpdateDropDownButton(_norraReltripDropdownButtonOptions);
			return pPanel;
		}

		/// <summary>
		/// OnMenuOpening is subscribed on each menu this builds.
		/// </summary>
		public override ContextMenuStrip BuildContextMenu()
		{
			FeatureManager fm = Redline.Core.FeatureManager;

			ContextMenuStrip menu = FormsUtil.BuildContextMenu();

			menu.Items.AddRange(new ToolStripItem[] {
				fm["Document.PageSetup"].BuildMenuItem()
				,new ToolStripSeparator()
				,fm["Document.CutPages"].BuildMenuItem()
				,fm["Document.CopyPages"].BuildMenuItem()
				,fm["Document.CopyPageToSnapShot"].BuildMenuItem()
				,fm["Document.PastePages"].BuildMenuItem()
				,new ToolStripSeparator()
				,fm["Document.ApplyStamp"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm["Document.InsertBlankPage"].BuildMenuItem()
				,fm["Document.InsertPages"].BuildMenuItem()
				,fm["Document.ExtractPages"].BuildMenuItem()
				,fm["Document.ReplacePages"].BuildMenuItem()
				,fm["Document.DeletePages"].BuildMenuItem()
				,fm["Document.RotatePages"].BuildMenuItem(false)
				,fm["Document.NumberPages"].BuildMenuItem(false)
				,fm["Document.PageLabelRename"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm.GetGroup("Group.ExportPages").BuildMenuItem(Resources.StrExportPages,true)
				,fm["Document.EmailPages"].BuildMenuItem(false)
				,fm["Document.PrintPages"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm["Document.RepairPageContent"].BuildMenuItem(false)
				,fm["Document.Flatten"].BuildMenuItem(false)
				,new ToolStripSeparator()
				,fm.GetGroup("Group.MarkupSummary").BuildMenuItem(Resources.StrMarkupSummary,false)
			});

			menu.Opening += new CancelEventHandler(OnMenuOpening);
			return menu;
		}

		/// <summary>
		/// Before the menu shows, the marker is ended and its returned value kept as
		/// SelectionPosition.
		/// </summary>
		void OnMenuOpening(object sender, CancelEventArgs e)
		{
			this.RefreshDisplay();
			this.DockTabThumbnails.SelectionPosition = this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
		}
		#endregion

		#region Call backs
		/// <summary>
		/// Only Insert is acted on: with an active document whose security flags allow assembly,
		/// the insert-pages command runs at the selected page of the active document context.
		/// </summary>
		private void OnThumbnailsKeyDown(object sender, KeyEventArgs e)
		{
			PDF.Document adoc = Redline.Core.ActiveDocument;
			bool editValid = adoc != null;
			int pc = 0;
			PDF.Security.DocSecurityFlags flags = PDF.Security.DocSecurityFlags.SECURITY_FLAGS_NONE;
			if (adoc != null)
			{
				pc = adoc.DocCatalog.Pages.Count;
				flags = adoc.DocSecurityFlags;

				List<int> pages = this.DockTabThumbnails.GetSelectedPages();
			}

			// Marked handled up front; the default case sets it back to false so other keys go on
			// to other handlers.
			e.Handled = true;
			switch (e.KeyData)
			{
				case System.Windows.Forms.Keys.Insert:
					if (editValid && flags.CanAssembleDocument)
					{
						Revu.Application.DocumentInsertPages(Redline.Core.ActiveDocumentContext.GetSelectedPage(), null);
						Redline.Core.RefreshDisplay();
					}
					break;
				default:
					e.Handled = false;
					break;
			}
		}


		/// <summary>
		/// Requires both extract and remote-save permission; after DocumentCopyPages succeeds, a
		/// select location is begun on the view.
		/// </summary>
		private void ApplyCutPage(bool editValid, PDF.Security.DocSecurityFlags flags)
		{
			if (editValid && flags.CanExtract && flags.CanSaveAsRemote)
			{
				if (Revu.Application.DocumentCopyPages(this.DockTabThumbnails.GetSelectedPages()))
				{
					this.DockTabThumbnails.ThumbnailView.SelectLocationBegin(); 
					Redline.Core.RefreshDisplay();
				}
			}
		}

		/// <summary>
		/// Returns true whenever a document is active, even if the inner call declined because of
		/// security flags or an empty clipboard; false only when no document is open.
		/// </summary>
		internal bool ApplyPastePage()
		{
			PDF.Document adoc = Redline.Core.ActiveDocument;
			if (adoc != null)
			{
				ApplyPastePage(true, adoc.DocSecurityFlags);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Pastes at the view's selected location when assembly is allowed and the clipboard holds
		/// pages, then ends the marker.
		/// </summary>
		private bool ApplyPastePage(bool editValid, PDF.Security.DocSecurityFlags flags)
		{
			if (editValid && (flags.CanAssembleDocument) && PageClipboardUtil.CanPastePages())
			{
				Revu.Application.DocumentPastePages(this.DockTabThumbnails.ThumbnailView.GetSelectedLocation());
				this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
				Redline.Core.RefreshDisplay();
				return true;
			}
			return false;
		}


		/// <summary>
		/// Mouse leave is forwarded to the view only while pages are pasteable, that is, while the
		/// marker may be shown.
		/// </summary>
		private void OnMouseLeaveTL(object sender, EventArgs e)
		{
			if (PageClipboardUtil.CanPastePages())
			{
				this.DockTabThumbnails.ThumbnailView.ApplyMouseLeave(sender, e);
			}
		}


		/// <summary>
		/// The dock parent gets the drop first; then OS file drops are handled, and otherwise the
		/// first data format is checked for page drag data. Any exception is reported and
		/// swallowed.
		/// </summary>
		private void OnDragDrop(object sender, DragEventArgs e)
		{
			try
			{
				PDF.Document adoc = Redline.Core.ActiveDocument;

				if (this.DockTabThumbnails.DockParent.DragDropData(sender, e, adoc == null))
				{
					return;
				}

				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))	// drag from OS file system
				{
					string[] data = (string[])e.Data.GetData(DataFormats.FileDrop);

					// One file without a ".pdf" extension (case-insensitive) rejects the whole
					// drop: dropping a.pdf with b.txt inserts nothing, though the marker is still
					// cleared below.
					bool badFile = false;
					foreach (string filePath in data)
					{
						if (string.Compare(System.IO.Path.GetExtension(filePath), ".pdf", true) != 0)
						{
							badFile = true;
							break;
						}
					}
					if (!badFile)
					{
						// With a document open, all files are inserted at the marker location;
						// without one, each file is opened as its own document, and a format error
						// is reported for that file while the remaining files are still tried.
						if (Redline.Core.ActiveDocument != null)
						{
							Revu.Application.Activate();

							int loc = this.DockTabThumbnails.ThumbnailView.GetSelectedLocation();
							Revu.Application.DocumentInsertPages(loc, data);
						}
						else
						{
							PDF.Documents.DocumentOpenResultEnu result = new DradeZa.Documents.DocumentOpenResultEnu();
							foreach (string path in data)
							{
								if (System.IO.Path.GetExtension(path).ToLower() == ".pdf")
								{
									try
									{
										Redline.Core.Documents.Open(path, out result);
									}
									catch (PDF.PDFFileFormateException err)
									{
										PDFUtil.Report.Err(err);
										Redline.Core.DoErrorMessage(err.Message);
									}
								}
							}
						}
					}
					this.DockTabThumbnails.SelectionPosition = -1;
					this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
				}
				else
				{
					string[] formats = e.Data.GetFormats();

					if (formats.Length > 0)
					{
						// Only the first format is inspected for page drag data.
						object dataObj = e.Data.GetData(formats[0]);

						if (dataObj is Mirilix.Framework.Tabs.Thumbnail.ThumbnailView.PageDragData)
						{
							Mirilix.Framework.Tabs.Thumbnail.ThumbnailView.PageDragData di = dataObj as Mirilix.Framework.Tabs.Thumbnail.ThumbnailView.PageDragData;
							// Drag data from this process is a local move; from any other process
							// it becomes a remote request to that process id.
							if (di.ProcessID == System.Diagnostics.Process.GetCurrentProcess().Id)
							{

								List<int> pages = di.SelectedPages;
								int loc = this.DockTabThumbnails.ThumbnailView.GetSelectedLocation();

								DocumentContext pdc = Redline.Core.ActiveDocumentContext;
								if (pdc != null)
								{
									// The active page index is taken before the move so
									// ApplyMovedPages can work out where it ended up.
									int curPg = pdc.ActivePageIndex;
									if (Revu.Application.DocumentMovePages(loc, pages, APreferences.Keg.DocumentAutoReorderBookmarks, false))
									{
										ApplyMovedPages(curPg, loc, pages);
									}
								}
							}
							else
							{
								// BeginInvoke queues the request so the drop event returns before
								// SendWaitForResponse blocks; returning here skips
								// SelectLocationEnd, so the insert location is still there when
								// RemotePasteRequest reads it.
								Revu.Application.GetInvoker().BeginInvoke(new DradeZa.HandlerInt(RemotePasteRequest), new object[] { di.ProcessID });
								return;
							}
						}
					}
					this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
				}
			}
			catch (Exception tdde)
			{
				PDFUtil.Report.Err(tdde);
			}
		}

		/// <summary>
		/// Sends "RDP" to instance pid and waits for "RDPR"; if the reply holds "PD", the pages are
		/// pasted at the marker location, the view jumps to page loc + 1, and the temporary clip
		/// file is deleted with any error ignored.
		/// </summary>
		private void RemotePasteRequest(int pid)
		{
			Dictionary<string, string> dict = Revu.MultiRevuManager.SendWaitForResponse(pid.ToString(), "RDP", "RDPR", new Dictionary<string, string>());

			int loc = this.DockTabThumbnails.ThumbnailView.GetSelectedLocation();
			string pageData;
			if (dict.TryGetValue("PD", out pageData))
			{
				DocumentContext dc = Redline.Core.ActiveDocumentContext;

				int numOfPages;
				string savedClipFilePath;
				if (PageClipboardUtil.PastePages(dc.Document, loc, pageData, Resources.StrReorderPages, out numOfPages, out savedClipFilePath, Redline.Core.InputManager))
				{
					Redline.Core.RefreshDocumentAndTabs(dc.Document);
					dc.SetPage(loc + 1, true);  // jump to paste point
					try
					{
						System.IO.File.Delete(savedClipFilePath);
					}
					catch
					{
					}
				}

				// The new pages follow the insert location: loc 3 with numOfPages 2 selects 4 and
				// 5.
				if (numOfPages > 0)
				{
					List<int> newPages = new List<int>();
					for (int id = 0; id < numOfPages; id++)
					{
						newPages.Add(++loc);
					}
					this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
					this.DockTabThumbnails.SelectPages(newPages);
				}
			}

		}

		/// <summary>
		/// Works out the moved pages' new indices and where the active page went. Example: pages
		/// {1, 4} moved to insertingLoc 5 are both below 5, so gapCance is 6 - 2 = 4 and the
		/// selection is 4 and 5; an active page of 4 is moved, giving 4 + IndexOf 1 = 5.
		/// </summary>
		private void ApplyMovedPages(int activePageIndex, int insertingLoc, List<int> pages)
		{
			// Sorts the caller's list in place; the selection run and the IndexOf lookup below
			// rely on ascending order.
			pages.Sort(); // need this for the selected pages ui after the move

			List<int> pageSelections = new List<int>();

			int gapCance = (insertingLoc + 1);
			int retPage = activePageIndex;
			foreach (int page in pages)
			{
				if (insertingLoc > page)
				{
					gapCance--;
				}
			}

			for (int i = 0; i < pages.Count; i++)
			{
				pageSelections.Add(gapCance + i);
			}

			if (pages.Contains(activePageIndex))
			{
				retPage = gapCance + pages.IndexOf(activePageIndex);
				DocumentContext dc = Redline.Core.ActiveDocumentContext;
				if (dc != null) {
					dc.ActivePageIndex = retPage;
				}
			}
			else
			{
				// Active page not moved. Insert before it: each moved page above it shifts it down
				// by one, so active 3 with {5} moved to 0 gives 4. Otherwise: each moved page
				// below it shifts it up by one, so active 2 with {1, 4} moved to 5 gives 1.
				if (insertingLoc < activePageIndex)
				{
					foreach (int page in pages)
					{
						if (page > activePageIndex)
						{
							retPage++;
						}
					}
				}
				else if (insertingLoc >= activePageIndex)
				{
					foreach (int page in pages)
					{
						if (page < activePageIndex)
						{
							retPage--;
						}
					}
				}
				if (retPage != activePageIndex)
				{
					DocumentContext dc = Redline.Core.ActiveDocumentContext;
					if (dc != null) {
						dc.ActivePageIndex = retPage;
					}
				}
			}

			Redline.Core.RefreshDocumentAndTabs(Redline.Core.ActiveDocument);
			this.DockTabThumbnails.SelectPages(pageSelections);
		}

		/// <summary>
		/// Clears the old position, lets the dock parent claim the drag, then, for a document that
		/// allows assembly, begins the marker. All-PDF file drops get Copy, and page drag data gets
		/// Move.
		/// </summary>
		private void OnDragEnter(object sender, DragEventArgs e)
		{
			try
			{
				// Clear the selection postion first to avoid flickering effect.
				this.DockTabThumbnails.SelectionPosition = -1;
				this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();

				PDF.Document adoc = Redline.Core.ActiveDocument;

				if (this.DockTabThumbnails.DockParent.DragEnterData(sender, e, adoc == null))
				{
					return;
				}
				if (adoc == null)
				{
					return;
				}
				else
				{
					// document is not editable
					PDF.Security.DocSecurityFlags flags = adoc.DocSecurityFlags;
					if (!flags.CanAssembleDocument)
					{
						return;
					}
				}

				this.DockTabThumbnails.ThumbnailView.SelectLocationBegin();

				// An effect already set, for example by the dock parent, is kept as is.
				if (e.Effect != DragDropEffects.None)
				{
					return;
				}

				if (e.Data.GetDataPresent(DataFormats.FileDrop, false))//drag from OS file system
				{
					string[] data = (string[])e.Data.GetData(DataFormats.FileDrop);
					foreach (string s in data)
					{
						// A single non-PDF file leaves Effect unchanged, so the drop is not
						// accepted.
						if (System.IO.Path.GetExtension(s).ToLower() != ".pdf")
						{
							return;
						}
					}
					e.Effect = DragDropEffects.Copy;
				}
				else
				{
					string[] formats = e.Data.GetFormats();

					if (formats.Length > 0)
					{
						object dataObj = e.Data.GetData(formats[0]);

						if (dataObj is Mirilix.Framework.Tabs.Thumbnail.ThumbnailView.PageDragData)
						{
							e.Effect = DragDropEffects.Move;
						}
					}
				}
			}
			catch (Exception tdde)
			{
				PDFUtil.Report.Err(tdde);
			}
		}

		/// <summary>
		/// DragEventArgs X and Y are screen coordinates and are passed on unchanged, with true as
		/// the second argument, unlike the mouse-move and scroll handlers.
		/// </summary>
		private void OnDragOver(object sender, System.Windows.Forms.DragEventArgs e)
		{
			this.DockTabThumbnails.ThumbnailView.DragOverSelectLocation(new Point(e.X, e.Y), true); 
		}

		/// <summary>
		/// Leaving the tab drops the stored position and ends the marker, as OnDragEnter does at
		/// its start.
		/// </summary>
		private void OnDragLeave(object sender, EventArgs e)
		{
			this.DockTabThumbnails.SelectionPosition = -1;
			this.DockTabThumbnails.ThumbnailView.SelectLocationEnd();
		}
		#endregion
	}
}
