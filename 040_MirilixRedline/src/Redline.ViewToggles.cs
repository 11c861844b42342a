/*
 * Handles the main control's view toggles, status-bar text, idle timer, startup, shutdown, drag
 * and drop, dock-tab menus and document events, and forwards menu clicks to document commands.
 * Redline_Load runs the startup sequence: it builds the dock-tab menus, hooks shutdown, calibrates
 * DPI scale, raises WindowLoaded, opens the startup pages and checks registration. The idle-timer
 * methods share the idleTimerPaused flag, so a pause holds until a restart explicitly resumes.
 * Each dock tab gets one View-menu item and one context-menu item, both tagged with the tab, and
 * the tab's open and close events keep both check marks in step. Most toggles end by calling
 * SetStatusBar so the status display matches the new state.
 */
#region Using

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using Mirilix.Utilities;
using Mirilix.Utilities.GUI.Support;
using Mirilix.Redline.Dialogs;
using Mirilix.Redline.Dialogs.Preferences.Panels;
using Mirilix.Redline.Dialogs.PagesManagement;
using Mirilix.Redline.Dock;
using Mirilix.Redline.DockTabs;
using Mirilix.Redline.Printing;
using Mirilix.Redline.Support.Toolbar;
using Mirilix.Redline.View;
using Mirilix.Redline.View.DocumentTab;
using Mirilix.Redline.View.DocumentTab.PDFTab;
using Mirilix.Redline.View.DocumentTab.WebTab;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Documents;
using DradeZa.Util;

#endregion

namespace Mirilix.Redline
{
	public partial class Redline : UserControl, IRedlineControl
	{
		internal void SetTitleText( string text )
		{
			labelTitle.Text = text;
		}
		/// <summary>
		/// Shows the view scale as a percentage, e.g. a scale of 1.5 gives "150%" and 0.3333 gives
		/// "33.33%". Decimals are dropped only when PDFUtil.CompareFloat finds the fractional part
		/// equal to zero. A null tab leaves the button text unchanged.
		/// </summary>
		internal void UpdateScaleButton( PDFDocumentTab tab )
		{
			if ( tab == null )
				return;

			float percent = tab.View.Scale * 100f;
			string text = null;

			if ( PDFUtil.CompareFloat( percent - ( float )Math.Round( percent ), 0f ) )
				text = percent.ToString( "0" ) + "%";
			else
				text = percent.ToString( "0.00" ) + "%";

			statusToolbar.Buttons[ ToolbarButtonEnu.Scale ].Text = text;
		}
		internal void UpdateEditCombos( )
		{
			viewHost.DocumentManager.RefreshProfileCombo( );
		}
		/// <summary>
		/// Tags each menu item with its DockTab so click handlers and the open and close handlers
		/// can find the tab again. A check mark means the tab currently has a DockParent. Only the
		/// View-menu item gets the tab's keyboard shortcut. Redline_Load calls this, and an
		/// exception is reported, leaving any items already added in place.
		/// </summary>
		void InitializeDockTabMenus( )
		{
			try
			{
				foreach ( DockTab tab in viewHost.DockTabs )
				{
					ToolStripMenuItem item = new ToolStripMenuItem( );
					string name = "toolStripMenuItem" + tab.Key;
					// Names drop spaces, so a key such as "Tool Chest" becomes
					// "toolStripMenuItemToolChest".
					item.Name = name.Replace( " ", "" );
					item.Text = tab.Text;
					item.Image = tab.Image;
					item.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
					item.Tag = tab;
					if ( tab.KeyboardShortcut != Keys.None )
						item.ShortcutKeys = tab.KeyboardShortcut;
					item.Checked = tab.DockParent != null;

					tab.OnOpen += new DockTab.OpenEventHandler( DockTab_OnOpen );
					tab.OnClose += new DockTab.OpenEventHandler( DockTab_OnClose );

					item.Click += new EventHandler( ItemDockTab_Click );
					viewMenuDockTabs.DropDownItems.Add( item );

					ToolStripMenuItem contextItem = new ToolStripMenuItem( );
					name = "toolStripContextMenuItem" + tab.Key;
					contextItem.Name = name.Replace( " ", "" );
					contextItem.Text = tab.Text;
					contextItem.Image = tab.Image;
					contextItem.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
					contextItem.Tag = tab;
					contextItem.Checked = tab.DockParent != null;

					contextItem.Click += new EventHandler( ItemContextDockTab_Click );
					dockContextMenuTabs.DropDownItems.Add( contextItem );
				}
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		/// <summary>
		/// The list is cleared first, so a document that can't be reverted shows an empty menu
		/// rather than the previous document's revisions. Each revision number is stored in its
		/// item's Tag for RevisionMenuItem_Click to read.
		/// </summary>
		void UpdateRevertMenu( Document document )
		{
			revertMenu.DropDownItems.Clear( );

			// Reverting is offered only for a local document that is revertable and whose security
			// flags allow it.
			if ( document == null || !document.Revertable || !document.DocSecurityFlags.CanRevert || document.IsRemote )
				return;

			List<int> revisions = document.GetRevisions( );
			foreach ( int revision in revisions )
			{
				ToolStripMenuItem item = new ToolStripMenuItem( Properties.Resources.Revision + " " + revision );
				item.Click += new EventHandler( RevisionMenuItem_Click );
				item.Tag = revision;
				item.ForeColor = ColorUtil.BB_COLOR_TABLE.ForeColor;
				revertMenu.DropDownItems.Add( item );
			}
		}
		/// <summary>
		/// Stopping and then starting the timer restarts its countdown from zero. Passing resume as
		/// true clears a pause. Otherwise a pause set by StopIdleTimer(true) blocks the restart.
		/// </summary>
		internal void RestartIdleTimer( bool resume )
		{
			try
			{
				if ( resume )
					idleTimerPaused = false;

				if ( idleTimerPaused )
					return;

				idleTimer.Stop( );
				idleTimer.Start( );
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		/// <summary>
		/// With pause true, later RestartIdleTimer(false) calls stay ineffective until one passes
		/// resume as true. IdleStopped is raised on every call, paused or not.
		/// </summary>
		internal void StopIdleTimer( bool pause )
		{
			try
			{
				if ( pause )
					idleTimerPaused = true;

				idleTimer.Stop( );

				if ( IdleStopped != null )
					IdleStopped( );
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		/// <summary>
		/// Stopping first makes IdleTimeout fire once per countdown, and the timer stays stopped
		/// until RestartIdleTimer runs again.
		/// </summary>
		void IdleTimer_Tick( object sender, EventArgs e )
		{
			try
			{
				idleTimer.Stop( );

				if ( IdleTimeout != null )
					IdleTimeout( );
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		internal bool IsLoaded
		{
			get { return isLoaded; }
		}
		/// <summary>
		/// Split view changes only when a PDF tab is active. The status bar is refreshed either
		/// way.
		/// </summary>
		internal void ViewSplitToggle( )
		{
			ViewManager viewManager = ActiveViewManager;
			if ( viewManager.ActiveTab is PDFDocumentTab )
				viewManager.SplitView = !viewManager.SplitView;

			SetStatusBar( );
		}
		/// <summary>
		/// Confirmation is asked only when hiding the menu bar. Showing it again needs no dialog.
		/// </summary>
		internal void ViewMenuBarToggle( )
		{
			if ( menuStripMain.Visible )
			{
				DialogResult result = DialogManager.ShowDialog( DialogMessage.DialogMessageEnum.Msg, Properties.Resources.MenuBarWarning, "RedlineMenuBarWarning", true );
				if ( result != DialogResult.OK )
					return;
			}

			menuStripMain.Visible = !menuStripMain.Visible;
			SetStatusBar( );
		}
		internal void ViewStatusBarToggle( )
		{
			statusStripMain.Visible = !statusStripMain.Visible;
			SetStatusBar( );
		}
		internal void ViewNavigationBarToggle( )
		{
			viewHost.DocumentManager.NavBarVisibleToggle( );
			SetStatusBar( );
		}
		internal void ViewRulersToggle( )
		{
			PreferenceKeg.ShowRulers = !PreferenceKeg.ShowRulers;
			SetStatusBar( );
		}
		/// <summary>
		/// The check mark changes only when a hosting form is found, so it never disagrees with the
		/// form's TopMost state. Any exception is swallowed and leaves both unchanged.
		/// </summary>
		internal void ViewTopMostToggle( )
		{
			try
			{
				bool newTopMost = !viewMenuTopMost.Checked;

				Form f = this.FindForm( );
				if ( f != null )
				{
					f.TopMost = newTopMost;
					viewMenuTopMost.Checked = newTopMost;
				}
			}
			catch
			{}
		}
		internal void HelpStartPage( )
		{
			viewHost.DocumentManager.StartPanelDocumentTab.StartPageSelect( );
		}
		/// <summary>
		/// Nothing happens when no tool chest dock tab exists.
		/// </summary>
		internal void ToolSelector_OnToolSelected( int selected )
		{
			DockTabToolChest toolChest = viewHost.FindDockTab( typeof( DockTabToolChest ) ) as DockTabToolChest;
			if ( toolChest != null )
			{
				toolChest.SelectItem( selected );
			}
		}
		/// <summary>
		/// Positions are in points, 72 to the inch. By default 144 points gives 2.00 inches. With
		/// Metric units the factor is 2.54/72, so 144 points gives 5.08 cm. Every unit setting
		/// other than Metric uses inches.
		/// </summary>
		internal void ShowMousePositionInUnits( PointF mousePosition )
		{
			try
			{
				// points to inches, or points to centimeters
				float factor = 1f / 72f;

				switch ( PreferenceKeg.ApplicationUnits )
				{
					case PreferenceKeg.UnitsEnu.Metric:
						factor = 2.54f / 72f;
						break;
				}

				StringBuilder text = new StringBuilder( );
				text.Append( '(' );
				text.Append( ( mousePosition.X * factor ).ToString( "0.00" ) );
				// The culture's group separator divides the two coordinates, e.g. "(2.00, 5.08)"
				// where that separator is a comma.
				text.Append( Application.CurrentCulture.NumberFormat.NumberGroupSeparator );
				text.Append( ' ' );
				text.Append( ( mousePosition.Y * factor ).ToString( "0.00" ) );
				text.Append( ')' );

				statusLabelPosition.Text = text.ToString( );
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		/// <summary>
		/// Shutdown hooks go on the hosting form's FormClosing when there is a form, otherwise on
		/// Application.ApplicationExit. isLoaded is set before WindowLoaded fires, so handlers
		/// already see IsLoaded as true. Startup pages, recovery, the status bar and the
		/// registration check follow in that order.
		/// </summary>
		void Redline_Load( object sender, EventArgs e )
		{
			labelTitle.Width = 0;
			InitializeDockTabMenus( );
			UpdateEditCombos( );

			Form f = FindForm( );
			if ( f != null )
				f.FormClosing += new FormClosingEventHandler( RedlineClosing );
			else
				Application.ApplicationExit += new EventHandler( RedlineAppExit );

			// Calibrate DPI

			try
			{
				Graphics g = CreateGraphics( );

				// At 96 dpi this gives 96 / 72 ≈ 1.333 display pixels per PDF point.
				DPIScaleX = g.DpiX / 72;	// GDI+ uses 96 dpi by default, points are 72 dpi
				DPIScaleY = g.DpiY / 72;

				// In designing mode only the DPI scale is recorded, and the base scale is not
				// changed.
				if ( !IsDesigningMode )
				{
					BaseScaleX = DPIScaleX;
					BaseScaleY = DPIScaleY;
				}

				g.Dispose( );
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
				// If calibration fails, the base scale falls back to one pixel per point.
				BaseScaleX = 1;
				BaseScaleY = 1;
			}

			isLoaded = true;

			if ( WindowLoaded != null )
				WindowLoaded( );
			
			LoadStarupPages(  );
			RecoveryManager.RecoverFileSystemInitialize( );
			SetStatusBar( );
			// Picks the best product code from PRODUCT_CODES, starting with the first, and shows a
			// license warning when the process isn't registered.
			if ( !ProductRegistration.ProcessIsRegistered( ProductRegistration.FindBestCode( PRODUCT_CODES[ 0 ] , PRODUCT_CODES ) ) )
				DialogManager.ShowDialog( DialogMessage.DialogMessageEnum.Warn, Properties.Resources.License, "Reg"+ ProductRegistration.GetVersionNumber( PRODUCT_CODES[ 0 ] ), false );
		}		
		/// <summary>
		/// GetStartupOrder turns the stored positions into three slot numbers. The loop opens each
		/// kind of page when its slot comes up, so slot order sets tab order. focus stays true
		/// until one kind actually opens pages, and tffocus keeps its value for the whole pass.
		/// Only the first kind that is enabled gets focus. For example, with external 0, startup 1
		/// and untitled 2, the home pages open first and take focus.
		/// </summary>
		void LoadStarupPages( )
		{
			int startup, external, untitled;

			bool focus = true;
			int positions = PreferenceKeg.StartupPositions;
			PreferencePanelStartup.GetStartupOrder( positions, out startup, out external, out untitled );

			for ( int i = 0; i < 3; i++ )
			{
				bool tffocus = focus;
				if ( i == startup ) // Startup Pages
				{
					StartPanelDocumentTab tab = viewHost.DocumentManager.StartPanelDocumentTab;
					if ( PreferenceKeg.StartupStartPage )
					{
						if ( focus )
							focus = false;

						ActiveViewManager.AddTab( tab , tffocus );
					}
				}
				else if ( i == external ) // Home Page
				{
					if ( PreferenceKeg.StartupHomePages  )
					{
						if ( focus )
							focus = false;

						WebDocumentTab webTab = null;

						List<ListViewItem> urls = new List<ListViewItem>( );
						urls.AddRange( documentTabPanel.CheckedWebItems );
						urls.AddRange( documentTabPanel.CheckedRecentItems );

						// URLs come from the checked web items and then the checked recent items.
						// Within this kind only the first URL can take focus, and only when the
						// kind itself has focus.
						if ( urls.Count > 0 )
						{
							bool first = true;
							foreach ( ListViewItem item in urls )
							{
								webTab = ActiveViewManager.AddWebTab( item.ToolTipText, tffocus ? first : false );
								webTab.Source = item.ToolTipText; 
								first = false;
							}
						}
						else
						{						
							// With no URLs checked, one empty web tab is opened instead.
							webTab = ActiveViewManager.AddWebTab( string.Empty, null, null, tffocus, true );
						}

						// Legacy is called only on the last web tab created.
						if ( webTab != null )
							webTab.Legacy( );
					}
				}
				else if ( i == untitled ) // New Blank
				{
					if ( PreferenceKeg.StartupBlankPage )
					{
						if ( focus )
							focus = false;


						// The blank document uses the named default template when one is set and
						// loads. Otherwise it gets the default page size, count and style.
						Document document = PDFFileManager.CreateNewDocument( );

						int startIndex = 0;

						string templateName = PreferenceKeg.DefaultTemplateName;

						Document template = null;

						if (!String.IsNullOrEmpty(templateName)) 
						{
							template = TemplateManager.LoadTemplateNamed(templateName);
						}

						if (template == null)
						{						
							document.DocCatalog.PageInsert( startIndex,						
												PreferenceKeg.DefaultPageWidth,
												PreferenceKeg.DefaultPageHeight,						
												PreferenceKeg.DefaultPageCount,
												( Page.PageStyleEnum )PreferenceKeg.DefaultPageStyle );					
						}
						else
						{
							// Insert the template pages and page size into the document
							DialogInsertBlankPage.ApplyInsertTemplatePages(document, startIndex, template, PreferenceKeg.DefaultPageCount);
							// The template is closed once its pages have been applied to the new
							// document.
							PDFFileManager.Close(template, false);
						}

						// Clears the dirty state so the freshly built untitled document doesn't
						// count as modified.
						document.ResetDirty();
						
						// The tab is added explicitly only when this kind of page isn't the
						// focused one.
						if (!tffocus)
							ActiveViewManager.AddDocumentTab( document );
						PDFFileManager.ActivateNewDocument(document);

						ActiveViewManager.DocumentView.Focus();
					}
				}
			}						
		}
		/// <summary>
		/// If CheckClosingFiles returns false, the close is cancelled and nothing else runs.
		/// Otherwise drawing on the active page is aborted, then WindowClosing is raised, all files
		/// are closed, WindowClosed is raised and the log ends, in that order.
		/// </summary>
		void RedlineClosing( object sender, FormClosingEventArgs e )
		{
			if ( !CheckClosingFiles( true ) )
			{
				e.Cancel = true;
				return;
			}

			IsShuttingDown = true;

			PDFDocumentTab pdfTab = ActiveViewManager.ActiveTab as PDFDocumentTab;
			if ( pdfTab != null )
				pdfTab.View.CurrentPage.AbortDrawing( true );

			if ( WindowClosing != null )
				WindowClosing( );

			PDFFileManager.CloseAll( false, true );

			if ( WindowClosed != null )
				WindowClosed( );

			PDFUtil.Report.EndLog( );
		}
		/// <summary>
		/// Used when no hosting form exists. It raises the same closing events but does no file
		/// checks and closes no files.
		/// </summary>
		void RedlineAppExit( object sender, EventArgs e )
		{
			if ( WindowClosing != null )
				WindowClosing( );

			if ( WindowClosed != null )
				WindowClosed( );

			PDFUtil.Report.EndLog( );
		}
		void SaveGlobals( )
		{
			preferenceStore.Save( );
			PDFUtil.Report.EndLog( );
		}
		void RedlineThreadException( object sender, ThreadExceptionEventArgs e )
		{
			PDFUtil.Report.Err( e.Exception );
		}
		/// <summary>
		/// The drop target is cleared on every entry. An effect already set by another handler is
		/// left as it is. Otherwise only file-list data is accepted.
		/// </summary>
		internal void Redline_DragEnter( object sender, DragEventArgs e )
		{
			try
			{
				viewHost.SetDropTarget( null );

				if ( e.Effect != DragDropEffects.None )
					return;

				if ( e.Data.GetDataPresent( DataFormats.FileDrop, false ) )
					e.Effect = DragDropEffects.All;
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		internal void Redline_DragDrop( object sender, DragEventArgs e )
		{
			try
			{
				if ( e.Data.GetDataPresent( DataFormats.FileDrop, false ) )
				{
					// The dropped paths are opened through the same route as files opened by
					// command.
					string[] files = ( string[] )e.Data.GetData( DataFormats.FileDrop );
					ProcessOpenOrCreateFiles( files, false );
				}
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		/// <summary>
		/// Tags are compared by reference, and the first match in each menu is unchecked.
		/// </summary>
		void DockTab_OnClose( DockTab tab )
		{
			foreach ( ToolStripItem item in viewMenuDockTabs.DropDownItems )
			{
				if ( item.Tag == tab && item is ToolStripMenuItem )
				{
					( ( ToolStripMenuItem )item ).Checked = false;
					break;
				}
			}

			foreach ( ToolStripItem item in dockContextMenuTabs.DropDownItems )
			{
				if ( item.Tag == tab && item is ToolStripMenuItem )
				{
					( ( ToolStripMenuItem )item ).Checked = false;
					break;
				}
			}
		}
		/// <summary>
		/// Mirrors DockTab_OnClose and sets the check marks instead.
		/// </summary>
		void DockTab_OnOpen( DockTab tab )
		{
			foreach ( ToolStripItem item in viewMenuDockTabs.DropDownItems )
			{
				if ( item.Tag == tab && item is ToolStripMenuItem )
				{
					( ( ToolStripMenuItem )item ).Checked = true;
					break;
				}
			}

			foreach ( ToolStripItem item in dockContextMenuTabs.DropDownItems )
			{
				if ( item.Tag == tab && item is ToolStripMenuItem )
				{
					( ( ToolStripMenuItem )item ).Checked = true;
					break;
				}
			}
		}
		/// <summary>
		/// A non-PDF tab only clears the revert menu. For a PDF document that forbids commenting,
		/// the interaction mode returns to the default. The tab's scale is copied into the document
		/// before the view is redrawn.
		/// </summary>
		void ActiveTabChanged( ADocumentTab tab )
		{
			PDFDocumentTab pdfTab = tab as PDFDocumentTab;
			if ( pdfTab == null )
			{
				UpdateRevertMenu( null );
				return;
			}

			Document document = pdfTab.Document;
			if ( document != null )
			{
				if ( !document.DocSecurityFlags.CanComment )
					SetInteractionMode( interactionManager.DefaultInterractionMode );

				document.SetScale( pdfTab.View.Scale );
				ActiveViewManager.DocumentView.Invalidate( );
			}

			UpdateRevertMenu( document );
		}
		/// <summary>
		/// Called from a worker thread, it blocks on Invoke until the UI thread returns the answer.
		/// The literal "\n" sequences in the resource become line breaks, and the name fills the
		/// {0} placeholder.
		/// </summary>
		bool DocumentConfirm( string name )
		{
			if ( InvokeRequired )
				return ( bool )Invoke( new RedlineHandlerStringRetBool( DocumentConfirm ), new object[] { name } );

			DialogQuestion question = new DialogQuestion( );
			question.SetRedline( this );
			question.SetupQuestion( Properties.Resources.ConfirmTitle,
									string.Format( Properties.Resources.ConfirmMessage.Replace( "\\n", "\r\n" ), name ),
									DialogQuestion.DialogQuestionEnum.Yes_No );

			return question.ShowDialog( this ) == DialogResult.Yes;
		}
		/// <summary>
		/// When no prompt is wanted, the load goes ahead. Otherwise the user gets up to
		/// maxPasswordAttempts tries. Cancelling the dialog stops the load, a correct password lets
		/// it continue, and each wrong one shows a message. For example, with 3 attempts a third
		/// wrong password cancels the load. When maxPasswordAttempts is zero or less, the loop
		/// never runs and the final line cancels.
		/// </summary>
		internal void Document_PromptPassword( Document document, PromptPasswordEventArgs e )
		{
			if ( !document.PromptForPassword )
			{
				e.CancelLoad = false;
				return;
			}

			DialogInputBox input = new DialogInputBox( this, Properties.Resources.Password );
			input.Statement = Path.GetFileName( document.FileName ) + " " + Properties.Resources.PasswordProtected;
			input.Prompt = Properties.Resources.Password + ":";
			input.UseSystemPasswordChar = true;
			input.Image = Dialog.DialogBoxImageEnu.Warning;

			for ( int attempt = 0; attempt < maxPasswordAttempts; attempt++ )
			{
				if ( input.ShowDialog( this ) != DialogResult.OK )
				{
					e.CancelLoad = true;
					return;
				}

				if ( document.Authenticate( input.Value ) )
				{
					e.CancelLoad = false;
					return;
				}

				MessageBox.Show( this, Properties.Resources.PasswordIncorrect );

				if ( attempt == maxPasswordAttempts - 1 )
				{
					e.CancelLoad = true;
					return;
				}
			}

			e.CancelLoad = true;
		}
		/// <summary>
		/// Only closing the active document resets the interaction mode.
		/// </summary>
		void Document_Closed( Document document )
		{
			if ( document == ActiveDocument )
				SetDefaultInteractionMode( );
		}
		/// <summary>
		/// Rebuilds the revert list and clears the annotation selection on the reloaded document's
		/// tab.
		/// </summary>
		void Document_Reloaded( Document document )
		{
			UpdateRevertMenu( document );

			PDFDocumentTab pdfTab = ActiveViewManager.GetTab( document ) as PDFDocumentTab;
			if ( pdfTab != null )
			{
				pdfTab.View.ActiveAnnotation = null;
				pdfTab.View.ClearFocusedAnnotation( );
			}

			SetStatusBar( );
		}
		/// <summary>
		/// Document changes may arrive on other threads. BeginInvoke queues the status update on
		/// the UI thread without waiting for it.
		/// </summary>
		void Document_Changed( Document document )
		{
			if ( InvokeRequired )
			{
				BeginInvoke( new RedlineHandler( SetStatusBar ) );
				return;
			}

			SetStatusBar( );
		}
		void OpenWebTab( string url, byte[] postData, string headers )
		{
			ViewManager viewManager = ActiveViewManager;
			viewManager.AddWebTab( url, postData, headers, true, false );
		}
		void SendEmail( string path, string address, string subject, string body )
		{
			try
			{
				EmailAttachment.Email( Handle, path, address, subject, body );
			}
			catch ( Exception ex )
			{
				PDFUtil.Report.Err( ex );
			}
		}
		/// <summary>
		/// Only a right-button release opens the toolbar menu, and it appears at the click point
		/// relative to the sender.
		/// </summary>
		void ShowContextMenu_MouseUp( object sender, MouseEventArgs e )
		{
			if ( e.Button != MouseButtons.Right )
				return;

			Control control = sender as Control;
			if ( control != null )
				contextMenuToolbar.Show( control, e.Location );
		}
		/// <summary>
		/// A tab with no DockParent is shown at its default side, and a docked tab is hidden. The
		/// OnOpen and OnClose handlers then update the check marks.
		/// </summary>
		void ItemDockTab_Click( object sender, EventArgs e )
		{
			ToolStripMenuItem menu = sender as ToolStripMenuItem;

			if ( menu != null && menu.Tag != null && menu.Tag is DockTab )
			{
				DockTab tab = ( DockTab )menu.Tag;

				if ( tab.DockParent == null )
					tab.ShowTab( tab.DefaultDockSide );
				else
					tab.HideTab( );
			}
		}
		/// <summary>
		/// dockContextMenu.Tag holds the drop destination, either a DockTab or a DockPanel. When it
		/// is null, the click does nothing.
		/// </summary>
		void ItemContextDockTab_Click( object sender, EventArgs e )
		{
			if ( dockContextMenu.Tag == null )
				return;

			ToolStripMenuItem menu = sender as ToolStripMenuItem;

			if ( menu != null && menu.Tag != null && menu.Tag is DockTab )
			{
				DockTab targetTab = ( DockTab )menu.Tag;

				// Put the tab onto the specific tab

				if ( dockContextMenu.Tag is DockTab )
				{
					DockTab destTab = ( DockTab )dockContextMenu.Tag;
					// The chosen tab goes into the destination tab's parent, with destTab passed
					// as the reference position.
					destTab.DockParent.InsertTab( targetTab, destTab );
				}
				// Or put the tab onto the specific panel
				else if ( dockContextMenu.Tag is DockPanel )
				{
					DockPanel destPanel = ( DockPanel )dockContextMenu.Tag;
					destPanel.InsertTab( targetTab, null );
				}
			}
		}
		internal void DocumentReset_Document( Document document )
		{
			document.DocumentInfo.ReloadList( );
			ResetAllTitles( );
		}
		/// <summary>
		/// Works only when the document has a tab in the active view manager. The active annotation
		/// is remembered by NameID so it can be selected again by name after Rebuild. Clearing and
		/// reselecting happen while the properties dock tab's refresh is suspended.
		/// </summary>
		internal void DocumentReset_PDFFile( Document document )
		{
			PDFDocumentTab pdfTab = ActiveViewManager.GetTab( document ) as PDFDocumentTab;
			if ( pdfTab == null )
				return;

			Annotation activeAnnotation = pdfTab.View.ActiveAnnotation;
			string activeAnnotationName = null;
			if ( activeAnnotation != null ) activeAnnotationName = activeAnnotation.NameID; 

			document.Rebuild( );			

			DockTabProperties tfpProps = viewHost.FindDockTab( typeof( DockTabProperties ) ) as DockTabProperties;
			tfpProps.SuspendRefresh( );
			pdfTab.View.ActiveAnnotation = null;
			pdfTab.View.ClearFocusedAnnotation( );
			RefreshDocument( );
			pdfTab.View.SelectAnnotationByName( activeAnnotationName );
			tfpProps.ResumeRefresh( );
		}
		/// <summary>
		/// With no tab, only the form flags and annotations are rebuilt. With a tab, the selection
		/// is also restored by name, the markup list is rebuilt and DocumentReset_AnnotationFlags
		/// is raised, and that event fires only in this case.
		/// </summary>
		internal void DocumentReset_Annotations( Document document )
		{
			PDFDocumentTab pdfTab = ActiveViewManager.GetTab( document ) as PDFDocumentTab;
			if ( pdfTab == null )
			{
				DocumentReset_FormFlags( document );
				document.RebuildAnnotations( );
				return;
			}

			Annotation activeAnnotation = pdfTab.View.ActiveAnnotation;
			string activeAnnotationName = null;
			if ( activeAnnotation != null )			
				activeAnnotationName = activeAnnotation.NameID;
			DocumentReset_FormFlags( document );
			document.RebuildAnnotations( );			

			DockTabProperties tfpProps = viewHost.FindDockTab( typeof( DockTabProperties ) ) as DockTabProperties;
			tfpProps.SuspendRefresh( );			
			pdfTab.View.ActiveAnnotation = null;
			pdfTab.View.ClearFocusedAnnotation( );
			pdfTab.View.SelectAnnotationByName( activeAnnotationName );
			tfpProps.ResumeRefresh( );

			DockTabMarkup dockMarkup = DockContainer.FindDockTab( typeof( DockTabMarkup ) ) as DockTabMarkup;
			dockMarkup.RebuildMarkupList( pdfTab );

			if ( DocumentReset_AnnotationFlags != null )
				DocumentReset_AnnotationFlags( );
		}
		/// <summary>
		/// The catalog flags are reloaded first, and then every view manager resets its form flags.
		/// </summary>
		internal void DocumentReset_FormFlags( Document document )
		{
			document.DocCatalog.ReloadFlags( );
			foreach ( ViewManager host in viewHost.DocumentManager )
				host.ResetViewFormFlags( );
		}		
		void DocumentMessage( Document document, string message )
		{
			DialogMessage messageBox = new DialogMessage( this , DialogMessage.DialogMessageEnum.Msg, message );
			messageBox.ShowDialog( this );
		}
		void DocumentWarning( Document document, string message )
		{
			DialogMessage messageBox = new DialogMessage( this , DialogMessage.DialogMessageEnum.Warn , message );
			messageBox.ShowDialog( this );
		}
		void ShowWarningOnce( string key, string message )
		{
			DialogManager.ShowDialog( DialogMessage.DialogMessageEnum.Warn, message, key, false );
		}
		void Report_Warning( string message )
		{
			DoWarningMessage( message );
		}
		void Report_Warning( string message, string title )
		{
			DoWarningMessage( message, title );
		}
		void Report_Error( string message )
		{
			DoErrorMessage( message );
		}
		void Report_Error( string message, string title )
		{
			DoErrorMessage( message, title );
		}
		/// <summary>
		/// Like DocumentConfirm, this marshals to the UI thread with a blocking Invoke.
		/// </summary>
		void DocumentError( Document document, string message )
		{
			if ( InvokeRequired )
			{
				Invoke( new DocumentErrorMesageHandler( DocumentError ), new object[] { document, message } );
				return;
			}

			DialogMessage messageBox = new DialogMessage( this , DialogMessage.DialogMessageEnum.Err , message );
			messageBox.ShowDialog( this );
		}
		/// <summary>
		/// The dialog is shown modelessly and polled every 32 ms. DoEvents keeps messages flowing
		/// until a button sets DialogResult. The extra DoEvents after Close lets the close be
		/// processed before the Retry or Cancel result is returned.
		/// </summary>
		DialogResult DocumentErrorRetry( Document document, string message )
		{
			DialogMessage messageBox = new DialogMessage( this , DialogMessage.DialogMessageEnum.Err , message );
			messageBox.EnableCancel = true;
			messageBox.EnableRetry = true;
			messageBox.Show( );

			while ( messageBox.DialogResult == DialogResult.None )
			{
				Thread.Sleep( 32 );
				Application.DoEvents( );
			}

			messageBox.Close( );
			Application.DoEvents( );

			return messageBox.DialogResult;
		}
		void NewBlank_Click( object sender , EventArgs e )
		{
			NewFileBlank( );
		}
		internal void OpenDialogCreate_Click( object sender , EventArgs e )
		{
			NewFileCreate( false );			
		}
		void OpenDialogOCR_Click( object sender , EventArgs e )
		{
			NewFileCreate( true );
		}
		void OpenDialogScanToPDF_Click(object sender, EventArgs e)
		{
			ScanToPDF.Scan(this, true);				
		}
		void NewPackage_Click( object sender , EventArgs e )
		{
			NewPDFPackage( );
		}
		internal void Combine_Click( object sender , EventArgs e )
		{
			CombinePDFs( );
		}
		/// <summary>
		/// Stops when the interaction mode can't be reset. The new document is activated only if
		/// setup succeeds and the user confirms with OK; otherwise it is closed. The dialog is
		/// disposed in every case.
		/// </summary>
		void NewFromPages_Click( object sender , EventArgs e )
		{
			if ( !SetDefaultInteractionModeAndClearInputFlags( ) )
				return;

			DialogInsertPages dialog = new DialogInsertPages( );
			try
			{
				Document document = PDFFileManager.CreateNewDocument( );

				if ( dialog.Setup( this, document, 0, null, true, true ) && dialog.ShowDialog( this ) == DialogResult.OK )
				{
					PDFFileManager.ActivateNewDocument( document );
					return;
				}

				PDFFileManager.Close( document, false );
			}
			finally
			{
				dialog.Dispose( );
			}
		}
		void FlattenAs_Click( object sender , EventArgs e )
		{
			DocumentFlattenMarkupsAs( );
		}
		void Compare_Click( object sender , EventArgs e )
		{
			DocumentCompareDocuments( -1, GetCompareDocument( ), true, null );
		}
		void ExtractPages_Click( object sender , EventArgs e )
		{
			DocumentExtractPages( null, null );
		}
		void BatchChangeSecurity_Click( object sender , EventArgs e )
		{
			DialogChangeSecurity.ShowBatchChangeSecurity( this );
		}
		void CropPages_Click( object sender , EventArgs e )
		{
			DocumentCropPageSetup( null, null, DialogCropPages.DialogCropPagesTab.PageSetup, RectangleF.Empty );
		}
		void RotatePages_Click( object sender , EventArgs e )
		{
			DocumentRotatePages( null, null, PreferenceKeg.LastPageRotation, false );
		}
		void ApplyStamp_Click( object sender , EventArgs e )
		{
			DocumentApplyStamp( null, null );
		}
		void ReduceFileSize_Click( object sender , EventArgs e )
		{
			DocumentReduceFileSize( null );
		}
		void Cleanse_Click( object sender , EventArgs e )
		{
			DocumentCleanseContent( null, null );
		}
		void Flatten_Click( object sender , EventArgs e )
		{
			DocumentFlattenMarkups( null, null );
		}
		void Print_Click( object sender , EventArgs e )
		{
			// The null casts choose the Document and page-list overload.
			DocumentPrintPages( ( Document )null, ( List<int> )null );
		}
		internal void Open_Click( object sender , EventArgs e )
		{
			Open( );
		}
		void Close_Click( object sender , EventArgs e )
		{
			CloseActiveDocument( );
		}
		internal void Email_Click( object sender , EventArgs e )
		{
			Email( );
		}
		internal void AppToolbar_SaveButtonClick(object sender, EventArgs e)
		{
			Save();
		}
		void SaveAs_Click( object sender , EventArgs e )
		{
			SaveAs( );
		}
		void SaveAll_Click( object sender , EventArgs e )
		{
			SaveAll( );
		}
		/// <summary>
		/// Passes the window handle and every product code to the registration dialog and returns
		/// its result.
		/// </summary>
		bool ShowRegistration( )
		{
			return ProductRegistration.ShowInProcess( Handle, false, PRODUCT_CODES, false );
		}
	}
}
