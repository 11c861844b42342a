/*
 * Draws a clickable path bar. The current Path is split on both slash kinds, and each part becomes
 * a Crumb whose text and optional arrow rectangles are measured and laid out left to right.
 * Rebuild recreates the crumbs, UpdatePivotIndex decides how many leading crumbs hide behind a
 * chevron when the bar is too narrow, and UpdateButtonLocations places the rest. Text clicks cut
 * the path back, arrow clicks open a folder or drive list or step toward the first path set, and
 * clicks past the last crumb open a text box for typing a path. Navigation ends by assigning Path,
 * whose setter rebuilds and repaints.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.UI.Support;
using Mirilix.Plugins.UI.Utilities;

namespace Mirilix.Plugins.UI.WinForms.Breadcrumb
{
	/// <summary>
	/// Crumbs are held in m_oCrumbs in display order. In BrowseDirectories mode a root crumb sits
	/// at position 0 ahead of the path parts, so there each part crumb's list position is one
	/// higher than its Index.
	/// </summary>
	public class BreadcrumbControl : UserControl
	{
		/// <summary>
		/// Control height in pixels; crumb text is centred vertically within it.
		/// </summary>
		private const int CrumbHeight = 25;
		/// <summary>
		/// Width reserved for each arrow area and for the chevron at the left edge.
		/// </summary>
		private const int EdgeBuffer = 30;

		private GraphicsPath m_oRightArrow;
		private GraphicsPath m_oDownArrow;
		private List<Crumb> m_oCrumbs;
		/// <summary>
		/// Drop-down of child folders or drives for the crumb whose arrow is open; it is replaced
		/// and disposed each time a new listing is shown.
		/// </summary>
		private ContextMenuStrip m_oFolderListing;

		private String m_sCurrentPath;
		/// <summary>
		/// Parts of m_sCurrentPath with empty parts removed; Rebuild makes one crumb per entry and
		/// RemoveButtonsToTheRight trims it in place.
		/// </summary>
		private List<String> m_oSplitPath;
		private TextBox m_oDirectoryText;
		/// <summary>
		/// Right edge of the last visible crumb after layout; a click to its right opens the path
		/// text box.
		/// </summary>
		private int m_iTotalWidth;
		/// <summary>
		/// Position in m_oCrumbs of the first crumb drawn; crumbs before it are reachable only
		/// through the chevron menu.
		/// </summary>
		private int m_iPivotIndex;
		private bool m_bDrawChevron;
		/// <summary>
		/// Hit area of the chevron, set while painting it and emptied when no crumb is hidden.
		/// </summary>
		private Rectangle m_oChevron;
		private bool m_bHighlightChevron;
		private ContextMenuStrip m_oChevronMenu;
		private bool m_bBrowseDirectories;
		/// <summary>
		/// Parts of the first non-empty Path set since construction or since BrowseDirectories was
		/// last set to false; without BrowseDirectories, arrows step forward along these parts.
		/// </summary>
		private List<String> m_oOriginalParts;
		private String m_sOriginalPath;
		private System.ComponentModel.IContainer components;

		public BreadcrumbControl()
		{
			InitializeComponent();

			m_oCrumbs = new List<Crumb>();

			// Right arrow
			m_oRightArrow = new GraphicsPath();
			m_oRightArrow.AddLine(new Point(0, 0), new Point(0, 10));
			m_oRightArrow.AddLine(new Point(0, 0), new Point(5, 5));
			m_oRightArrow.AddLine(new Point(5, 5), new Point(0, 10));

			// Down arrow
			m_oDownArrow = new GraphicsPath();
			m_oDownArrow.AddLine(new Point(0, 0), new Point(10, 0));
			m_oDownArrow.AddLine(new Point(10, 0), new Point(5, 10));
			m_oDownArrow.AddLine(new Point(5, 10), new Point(0, 0));

			// Replaces the 34-pixel designer height set by InitializeComponent.
			Height = CrumbHeight;
			// With BrowseDirectories false and no path recorded yet, this only clears the crumb
			// list.
			Rebuild(true);
		}

		#region UserControl Overrides

		protected override void OnLoad( EventArgs e )
		{
			// The edit box covers the whole control and is anchored to all four sides, so it
			// follows resizes; it stays null until the control is loaded, and OnResize checks for
			// that.
			try
			{
				// Set up the editbox
				this.m_oDirectoryText = new TextBox() {
				                                      	Visible = false,
				                                      	Location = new Point( 0, 0),
				                                      	Size = new Size( this.Width, this.Height ),
				                                      	Anchor = AnchorStyles.Right | AnchorStyles.Left | AnchorStyles.Bottom | AnchorStyles.Top
				                                      };
				this.m_oDirectoryText.KeyUp += this.m_oDirectoryText_KeyUp; 
				this.Controls.Add( this.m_oDirectoryText );
			}
			finally
			{
				// Runs even if the setup throws, so the Load event is still raised.
				base.OnLoad( e );
			}
		}

		#endregion

		#region Property Methods

		public String Path
		{
			get
			{
				return m_sCurrentPath;
			}
			set
			{
				// Null or empty clears the path; Rebuild then shows at most the root crumb.
				if (string.IsNullOrEmpty(value))
				{
					m_sCurrentPath = String.Empty;
					m_oSplitPath = new List<String>();					
				}
				else
				{
					// Only the first non-empty path is remembered as the original; later
					// assignments keep it until BrowseDirectories is set to false.
					if ( string.IsNullOrEmpty( m_sOriginalPath ) )
					{
						m_sOriginalPath = value;
						m_oOriginalParts = Utilities.SplitPath( m_sOriginalPath );
					}

					m_sCurrentPath = value;
					// Example: C:\Users\x/ gives the parts C:, Users and x.
					m_oSplitPath = new List<String>(m_sCurrentPath.Split(new char[] { '\\', '/' }, 
											  StringSplitOptions.RemoveEmptyEntries));					
				}
				// Assignment always rebuilds and repaints, even when the value is unchanged.
				Rebuild(true);
			}
		}

		public bool BrowseDirectories
		{
			get
			{
				return m_bBrowseDirectories;
			}
			set
			{
				// Turning browsing off forgets the original path, so the next non-empty Path
				// becomes the new original; until then Rebuild lays out no crumbs.
				if ( !value )
				{
					m_sOriginalPath = String.Empty;
					m_oOriginalParts = null;
				}

				m_bBrowseDirectories = value;
				Rebuild( true );
			}
		}

		#endregion
	
		#region TextBox Methods

		private void m_oDirectoryText_KeyUp(object sender, KeyEventArgs e)
		{
			// KeyData includes modifier keys, so Shift+Enter or Ctrl+Escape match neither case.
			switch ( e.KeyData )
			{
				case Keys.Escape:
					this.m_oDirectoryText.Visible = false;
					break;
				case Keys.Enter:
					// The typed text becomes the path only if it names an existing directory;
					// otherwise the box stays open and a localized error shows the text.
					if ( Directory.Exists( this.m_oDirectoryText.Text ) )
					{
						this.Path = this.m_oDirectoryText.Text;
						this.m_oDirectoryText.Visible = false;
					}
					else
					{
						MessageBox.Show( String.Format( CoreLoc.Translated.ErrStrInvalidDirectory, this.m_oDirectoryText.Text ) );
					}
					break;
			}
		}

		#endregion

		#region Main Routines

		/// <summary>
		/// Rebuilds the whole bar from scratch: crumbs are recreated from m_oSplitPath, then the
		/// pivot and visible positions are recomputed; pInvalidate asks for a repaint.
		/// </summary>
		private void Rebuild(bool pInvalidate)
		{
			if (m_oCrumbs == null)
			{
				m_oCrumbs = new List<Crumb>();
			}
			m_oCrumbs.Clear();

			int iXLocation = 0, iIndex = 0;

			if ( BrowseDirectories )
			{
				Crumb oCrumbForRoot = AddRootComputerCrumb();
				// The first path crumb starts right after the root text and its arrow.
				iXLocation = oCrumbForRoot.TextBoundingBox.Width + oCrumbForRoot.Arrow.Width;
				m_iTotalWidth = iXLocation;
			}

			// Until a non-empty Path has recorded m_oOriginalParts, layout stops here, so only the
			// root crumb can exist and the pivot, positions and repaint are not updated.
			if (m_oSplitPath == null || m_oOriginalParts == null)
			{
				return;
			}

			StringBuilder sbPath = new StringBuilder();

			foreach (string sCurrentPath in m_oSplitPath)
			{
				// Each crumb's Path is the prefix up to and including its part, ending in a
				// backslash: for C:, Users and x the paths are C:\, C:\Users\ and C:\Users\x\.
				sbPath.Append( sCurrentPath + "\\" );
				// Index counts path parts from 0, independent of the root crumb.
				Crumb oCrumb = AddCrumb( sCurrentPath, sbPath.ToString(), iXLocation, iIndex++ );
				if ( oCrumb != null )
				{
					iXLocation += oCrumb.TextBoundingBox.Width + oCrumb.Arrow.Width;
				}
			}

			// The pivot must be known first, because UpdateButtonLocations lays out only crumbs
			// from the pivot on and reserves chevron space when the pivot is above 0.
			UpdatePivotIndex();
			UpdateButtonLocations();

			if (pInvalidate)
			{
				this.Invalidate();
			}
		}

		/// <summary>
		/// Lays out the visible crumbs left to right, starting at x 0, or at EdgeBuffer when a
		/// chevron is shown; hidden crumbs keep their old rectangles and are neither painted nor
		/// hit-tested.
		/// </summary>
		private void UpdateButtonLocations()
		{
			if ( m_oCrumbs != null )
			{
				int iXLocation = 0;

				if ( this.m_iPivotIndex > 0 )
				{
					this.m_bDrawChevron = true;
					iXLocation += EdgeBuffer;
				}
				else
				{
					this.m_bDrawChevron = false;
					this.m_oChevron = Rectangle.Empty;
				}

				for ( int i = this.m_iPivotIndex; i < m_oCrumbs.Count; i++ )
				{
					Crumb oCrumb = m_oCrumbs[i];

					// Text is centred vertically: with Height 25 and a text height of 15, the top
					// is 25/2 - 15/2 = 12 - 7 = 5.
					oCrumb.TextBoundingBox = new Rectangle( new Point( iXLocation, this.Height / 2 - (int)( oCrumb.TextSize.Height ) / 2 ), oCrumb.TextBoundingBox.Size );
					// An empty Arrow means the crumb has no arrow, so it stays empty and adds no
					// width.
					if ( !oCrumb.Arrow.IsEmpty )
					{
						// The arrow area starts at y 0, right after the crumb's text, and keeps
						// its recorded size.
						oCrumb.Arrow = new Rectangle( new Point( iXLocation + oCrumb.TextBoundingBox.Width, 0 ), oCrumb.Arrow.Size );
					}

					iXLocation += oCrumb.TextBoundingBox.Width + oCrumb.Arrow.Width;
				}
				m_iTotalWidth = iXLocation;
			}
		}

		/// <summary>
		/// Walks the crumbs from the last one back, adding text and arrow widths, and stops at the
		/// first crumb that would overflow Width; every crumb after it stays visible. Example:
		/// Width 200, widths 80, 70 and 90, no chevron: the sums are 90, then 160, then 240 &gt;
		/// 200 at i 0, so the pivot is 1. The starting chevron allowance comes from the previous
		/// layout's m_bDrawChevron.
		/// </summary>
		private int UpdatePivotIndex()
		{
			int iTotalWidth = this.m_bDrawChevron ? EdgeBuffer : 0;
			this.m_iPivotIndex = 0;
			if ( this.m_oCrumbs != null )
			{
				for ( int i = this.m_oCrumbs.Count - 1; i >= 0; i-- )
				{
					Crumb oCurrentCrumb = this.m_oCrumbs[i];
					if ( oCurrentCrumb != null )
					{
						iTotalWidth += oCurrentCrumb.TextBoundingBox.Width + oCurrentCrumb.Arrow.Width;
					}
					if ( iTotalWidth > Width )
					{
						this.m_iPivotIndex = i + 1;
						break;
					}
				}
			}
			// The returned sum includes the crumb that overflowed.
			return iTotalWidth;
		}

		#endregion

		#region Crumb Controls

		/// <summary>
		/// The root crumb always has an arrow and an empty Path; its drop-down lists drives rather
		/// than folders.
		/// </summary>
		private Crumb AddRootComputerCrumb()
		{
			Crumb oNewCrumb = new Crumb() { Text = "Computer", Path = String.Empty };

			// Get Text Length
			SizeF oTextSize = new SizeF();
			using (Graphics g = this.CreateGraphics()) {
				oTextSize = TextRenderer.MeasureText( g, oNewCrumb.Text, this.Font );
			}
			oNewCrumb.TextSize = oTextSize;
			// Size adds 5 pixels beyond the text, which widens only the highlight; layout uses the
			// TextBoundingBox and Arrow widths.
			oNewCrumb.Size = new Size( (int)oTextSize.Width + 5, this.Height );

			// Set the text location
			Rectangle oTextRect = new Rectangle( new Point( 0, this.Height / 2 - (int)oTextSize.Height / 2 ), new Size( (int)oTextSize.Width, this.Height ) );
			oNewCrumb.TextBoundingBox = oTextRect;

			// Set the Clickable Width and Height with the arrow.
			// Center the arrow with the text
			Rectangle oArrowArea = new Rectangle( new Point( oTextRect.Width, 0 ), new Size( EdgeBuffer, this.Height ) );
			oNewCrumb.Arrow = oArrowArea;
			oNewCrumb.IsRoot = true;

			oNewCrumb.Parent = this;
			// Index 0 is shared with the first path crumb; IsRoot tells them apart.
			oNewCrumb.Index = 0;
			this.m_oCrumbs.Add( oNewCrumb );
			return oNewCrumb;
		}

		/// <summary>
		/// Builds a crumb for one path part at pXLocation. It is added to m_oCrumbs only when its
		/// folder could be checked without an IO error, but the new crumb is returned either way.
		/// </summary>
		private Crumb AddCrumb(string pPart, string pPath, int pXLocation, int pIndex)
		{
			Crumb oNewCrumb = new Crumb() { Text = pPart, Path = pPath };
			bool bAccessable = true;

			DirectoryInfo oDirInfo = new DirectoryInfo( pPath );

			bool bHasChildDirs = false;
			
			try
			{
				// With BrowseDirectories the arrow depends on the folder having subfolders.
				// Otherwise every crumb gets one except the crumb at the last index of the
				// original path, so the user can step back toward it. Example: C:\a\b has 3 parts,
				// so only index 2 has no arrow.
				bHasChildDirs = BrowseDirectories ? oDirInfo.GetDirectories().Length > 0 : (m_oOriginalParts.Count - 1 != pIndex);
			}
			catch ( UnauthorizedAccessException )
			{
				// The folder cannot be listed, so its crumb is shown without an arrow.
			}
			catch ( IOException )
			{
				// A folder that raises an IO error, such as a missing path or a drive that is not
				// ready, gets no crumb, and any open menus are hidden.
				bAccessable = false;
				if ( this.m_oChevronMenu != null )
				{
					this.m_oChevronMenu.Hide();
				}
				if ( this.m_oFolderListing != null )
				{
					this.m_oFolderListing.Hide();
				}
			}

			if ( bAccessable )
			{
				SizeF oTextSize = (SizeF)TextRenderer.MeasureText( pPart, Font );
				oNewCrumb.TextSize = oTextSize;
				oNewCrumb.Size = new Size( (int)oTextSize.Width, Height );

				// Set the text location
				Rectangle oTextRect = new Rectangle(
					new Point( pXLocation, Height / 2 - (int)( oTextSize.Height ) / 2 ),
					new Size( (int)oTextSize.Width, Height ) );
				oNewCrumb.TextBoundingBox = oTextRect;

				// Set the text area to render the arrow.
				if ( bHasChildDirs )
				{
					// The arrow area is EdgeBuffer wide and follows the text; for visible crumbs,
					// UpdateButtonLocations later moves it to y 0.
					Rectangle oArrowArea = new Rectangle(
						new Point( pXLocation + oTextRect.Width, oTextRect.Height / 2 ),
						new Size( EdgeBuffer, Height ) );

					oNewCrumb.Arrow = oArrowArea;
				}
				oNewCrumb.Parent = this;
				oNewCrumb.Index = pIndex;
				m_oCrumbs.Add( oNewCrumb );
			}
			return oNewCrumb;
		}

		#endregion

		#region Paint Methods

		/// <summary>
		/// Resizing can change how many crumbs fit, so the pivot and layout are recomputed.
		/// </summary>
		protected override void OnResize( EventArgs e )
		{
			try
			{
				if ( this.m_oDirectoryText != null )
				{
					this.m_oDirectoryText.Size = this.Size;
				}
				this.Rebuild( true );
			}
			finally
			{
				base.OnResize( e );
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			try
			{
				Graphics g = e.Graphics;

				if ( m_bDrawChevron )
				{
					DrawChevron( g );
				}

				if ( m_oCrumbs != null )
				{
					// Visible crumbs are painted from the last back to the pivot.
					for ( int i = m_oCrumbs.Count - 1; i >= m_iPivotIndex; i-- )
					{
						Crumb oCrumb = m_oCrumbs[i];
						if ( oCrumb != null )
						{
							oCrumb.Paint( g );
						}
					}
				}
			}
			finally
			{
				base.OnPaint( e );
			}
		}

		/// <summary>
		/// Draws two small left-pointing strokes 5 pixels apart near x 15 and records the chevron's
		/// hit rectangle as the leftmost EdgeBuffer pixels; clicks and hovers find the chevron only
		/// after it has been painted.
		/// </summary>
		private void DrawChevron( Graphics pGraphics )
		{
			int iOffset = 15;
			int iYLocation = this.Height / 2;

			GraphicsPath gpChevron = new GraphicsPath();
			gpChevron.AddLine( new Point( iOffset + 2, iYLocation - 3 ), new Point( iOffset - 3, iYLocation ) );			// Left to Top
			gpChevron.AddLine( new Point( iOffset - 2, iYLocation ), new Point( iOffset + 2, iYLocation + 3 ) );			// Left to Bottom
			pGraphics.DrawPath( Pens.Black, gpChevron );

			// move over the chevron and draw again
			using ( Matrix oTransform = new Matrix() )
			{
				oTransform.Translate( 5, 0 );
				gpChevron.Transform( oTransform );
			}

			pGraphics.DrawPath( Pens.Black, gpChevron );
			gpChevron.Dispose();

			this.m_oChevron = new Rectangle( new Point( 0, 0 ), new Size( EdgeBuffer, this.Height ) );

			if ( m_bHighlightChevron )
			{
				ExtendedGraphics.DrawHeader( pGraphics, this.m_oChevron );
			}
		}

		#endregion

		#region Mouse methods

		/// <summary>
		/// Hit-testing order: a click past the last visible crumb opens the text box, then the
		/// chevron is tested, then each visible crumb; only the first crumb that reports a hit is
		/// handled.
		/// </summary>
		protected override void OnMouseClick( MouseEventArgs e )
		{
			try
			{
				if ( e.Location.X > this.m_iTotalWidth )
				{
					HandleTextBoxControl();
					return;
				}

				if ( m_oChevron.Contains( e.Location ) )
				{
					HandleChevronClick();
					return;
				}

				if ( m_oCrumbs != null )
				{
					bool bRefreshWindow = false;
					for ( int i = this.m_iPivotIndex; i < m_oCrumbs.Count; i++ )
					{
						Crumb oCurrentCrumb = m_oCrumbs[i];
						MouseClickState eClickState = oCurrentCrumb.ProcessOnMouseClick( e );
						if ( eClickState == MouseClickState.Arrow )
						{
							HandleArrowClick( oCurrentCrumb );
							bRefreshWindow = true;
						}
						else if ( eClickState == MouseClickState.Directory )
						{
							HandleDirectoryClick( oCurrentCrumb );
							bRefreshWindow = true;
						}

						if ( bRefreshWindow )
						{
							this.Invalidate();
							return;
						}
					}
				}
			}
			finally
			{
				base.OnMouseClick( e );
			}
		}

		/// <summary>
		/// The text box is placed over the crumbs and filled with the current path, fully selected
		/// so typing replaces it.
		/// </summary>
		private void HandleTextBoxControl()
		{
			this.m_oDirectoryText.Visible = true;
			this.m_oDirectoryText.Focus();
			this.m_oDirectoryText.BringToFront();
			this.m_oDirectoryText.Text = this.Path;
			this.m_oDirectoryText.SelectAll();
		}

		/// <summary>
		/// Lists the hidden crumbs, nearest to the chevron first. The root entry gets one submenu
		/// item per drive instead of a Tag, so only its drive items navigate.
		/// </summary>
		private void HandleChevronClick()
		{
			ContextMenuStrip oChevronMenu = new ContextMenuStrip();

			for ( int i = m_iPivotIndex - 1; i >= 0; i-- )
			{
				Crumb oCurrentCrumb = m_oCrumbs[i];
				if ( oCurrentCrumb != null )
				{
					ToolStripMenuItem oMenuItem = new ToolStripMenuItem( oCurrentCrumb.Text );

					if ( oCurrentCrumb.IsRoot )
					{
						DriveInfo[] oAllDrives = DriveInfo.GetDrives();
						foreach ( DriveInfo oCurrentDrive in oAllDrives )
						{
							ToolStripMenuItem oDriveMenuItem = new ToolStripMenuItem( oCurrentDrive.Name );
							oDriveMenuItem.Click += this.DriveItem_Click;
							oDriveMenuItem.DropDownItemClicked += this.ChevronMenu_ItemClicked;
							oDriveMenuItem.DropDown.ItemClicked += this.ChevronMenu_ItemClicked;
							oDriveMenuItem.Tag = oCurrentCrumb;
							oMenuItem.DropDownItems.Add( oDriveMenuItem );
						}
					}
					else
					{
						oMenuItem.Tag = oCurrentCrumb;
					}

					oChevronMenu.Items.Add( oMenuItem );
				}
			}

			// The previous chevron menu is detached and disposed before the new one replaces it.
			if ( this.m_oChevronMenu != null )
			{
				this.m_oChevronMenu.ItemClicked -= this.ChevronMenu_ItemClicked;
				this.m_oChevronMenu.Dispose();
				this.m_oChevronMenu = null;
			}

			this.m_oChevronMenu = oChevronMenu;
			// Shown just below the control's left edge.
			this.m_oChevronMenu.Show( this, new Point( 0, Height ) );
			this.m_oChevronMenu.ItemClicked += ChevronMenu_ItemClicked;
		}

		private void ChevronMenu_ItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			// Drive submenu clicks come from drop-downs that are not ContextMenuStrip instances,
			// so they are ignored here and handled by DriveItem_Click. Untagged items, such as the
			// root entry, do nothing.
			if (sender is ContextMenuStrip)
			{
				ToolStripItem oSelectedItem = e.ClickedItem;
				Crumb oClickedCrumb = oSelectedItem.Tag as Crumb;
				if (oClickedCrumb != null)
				{
					HandleContextMenuClicked(oSelectedItem, oClickedCrumb, true);
				}

			}
		}

		/// <summary>
		/// A drive item carries the root crumb as its Tag; selecting it makes the drive name, for
		/// example D:\, the new Path.
		/// </summary>
		private void DriveItem_Click( object sender, EventArgs e )
		{
			ToolStripDropDownItem oSelectedItem = sender as ToolStripDropDownItem;
			Crumb oClickedCrumb = oSelectedItem.Tag as Crumb;
			if (oClickedCrumb != null && oClickedCrumb.IsRoot)
			{
				Path = oSelectedItem.Text;
			}
		}

		private void HandleDirectoryClick(Crumb pCrumb)
		{
			RemoveButtonsToTheRight( pCrumb );
		}

		/// <summary>
		/// Cuts the path back to pCrumb: later crumbs and path parts are removed, then Path is
		/// reassigned, which rebuilds. In BrowseDirectories mode the list holds the root first, so
		/// a part crumb with Index i sits at position i + 1. Example, browsing C:\Users\x: the list
		/// is root, C:, Users, x; clicking Users (Index 1) gives length 2 and removes 1 part from
		/// position 2, leaving C:\Users.
		/// </summary>
		private void RemoveButtonsToTheRight( Crumb pCrumb )
		{
			if (m_oCrumbs != null)
			{
				int count = m_oCrumbs.Count;
				int index = pCrumb.Index;

				int length = count - (index + 1);
				// Clicking the last crumb gives length 0, so nothing is removed, but the bar is
				// still rebuilt.
				if ( length > 0 && length < m_oCrumbs.Count )
				{
					this.m_oCrumbs.RemoveRange( index + 1, length );
					if (BrowseDirectories)
					{
						// The root's Index is 0 and length equals the number of parts, so every
						// part is removed and Path becomes empty.
						if (pCrumb.IsRoot)
						{
							// we don't have a path to the root that can be represented, just remove the additional paths
							m_oSplitPath.RemoveRange(index, length);
						}
						else
						{
							// remove the paths, skip the one we are currently at.
							m_oSplitPath.RemoveRange(index + 1, length - 1);
						}
                    }
					else
					{
						// Without the root crumb, list positions match Index, so the same range
						// applies to both lists.
						m_oSplitPath.RemoveRange( index + 1, length ); 
					}
				}

				// Joining with backslashes drops the trailing separator: C: and Users give
				// C:\Users.
				this.Path = String.Join( "\\", m_oSplitPath.ToArray() );
				Rebuild( true );
			}
		}

		/// <summary>
		/// A right arrow opens the listing in browse mode; otherwise it appends the next part of
		/// the original path. A down arrow is just set back to right.
		/// </summary>
		private void HandleArrowClick(Crumb pCrumb)
		{
			if ( pCrumb.ArrowState == ArrowState.Right )
			{
				if ( BrowseDirectories )
				{
					ResetArrows();
					DisplayFolderListing( pCrumb );
				}
				else
				{
					int index = pCrumb.Index;
					// The last original part has no next part to step to.
					if ( index + 1 >= m_oOriginalParts.Count )
					{
						return;
					}

					// Example: for original path C:\a\b and clicked crumb a (Index 1, Path C:\a\),
					// the next path is C:\a\b.
					string sNextPath = Utilities.BuildPath( pCrumb.Path, m_oOriginalParts[index + 1] );

					// Build the location on where to put the crumb
					int iXLocation = pCrumb.TextBoundingBox.Location.X + ( pCrumb.TextBoundingBox.Size.Width + pCrumb.Arrow.Size.Width );

					AddCrumb( m_oOriginalParts[index + 1], sNextPath, iXLocation, index + 1 );

					// Assigning Path rebuilds all crumbs from the new path.
					this.Path = sNextPath;
					Rebuild( true );
				}
			}
			else if ( pCrumb.ArrowState == ArrowState.Down )
			{
				pCrumb.ArrowState = ArrowState.Right;
			}
		}

		/// <summary>
		/// Puts every arrow back to the right state and hides the open folder listing; hiding fires
		/// m_oFolderListing_VisibleChanged, which calls this once more.
		/// </summary>
		private void ResetArrows()
		{
			// - Reset the Arrow State for ALL arrows
			if ( m_oCrumbs != null )
			{
				foreach ( Crumb oCurrentCrumb in m_oCrumbs )
				{
					if ( oCurrentCrumb != null )
					{
						oCurrentCrumb.ArrowState = ArrowState.Right;
					}
				}
			}

			// - Hide the dropdown
			if ( this.m_oFolderListing != null )
			{
				this.m_oFolderListing.Hide();
			}
		}

		/// <summary>
		/// Marks the crumb's arrow as open and shows a fresh menu under its arrow: drive names for
		/// the root, otherwise the subfolder names of the crumb's Path. The item text is all that
		/// later identifies a choice.
		/// </summary>
		private void DisplayFolderListing( Crumb pCrumb )
		{
			if ( pCrumb != null )
			{
				pCrumb.ArrowState = ArrowState.Down;

				ContextMenuStrip oNewMenu = new ContextMenuStrip();

				if ( pCrumb.IsRoot )
				{
					DriveInfo[] oAllDrives = DriveInfo.GetDrives();
					foreach ( DriveInfo oCurrentDrive in oAllDrives )
					{
						ToolStripMenuItem oMenuItem = new ToolStripMenuItem( oCurrentDrive.Name );
						oNewMenu.Items.Add( oMenuItem );
					}
				}
				else
				{
					DirectoryInfo oDirectoryInfo = new DirectoryInfo( pCrumb.Path );

					DirectoryInfo[] oChildDirectories = oDirectoryInfo.GetDirectories();
					foreach ( DirectoryInfo oCurrentInfo in oChildDirectories )
					{
						ToolStripMenuItem oMenuItem = new ToolStripMenuItem( oCurrentInfo.Name );
						oNewMenu.Items.Add( oMenuItem );
					}
				}

				// The previous listing's handlers are removed and it is disposed before the new
				// one takes its place.
				if ( m_oFolderListing != null )
				{
					this.m_oFolderListing.ItemClicked -= m_oFolderListing_ItemClicked;
					this.m_oFolderListing.VisibleChanged -= m_oFolderListing_VisibleChanged;
					this.m_oFolderListing.Dispose();
					this.m_oFolderListing = null;
				}

				this.m_oFolderListing = oNewMenu;
				this.m_oFolderListing.ItemClicked += m_oFolderListing_ItemClicked;
				this.m_oFolderListing.VisibleChanged += m_oFolderListing_VisibleChanged;

				// Location
				this.m_oFolderListing.Show( this, new Point( pCrumb.Arrow.X, pCrumb.Arrow.Y + pCrumb.Arrow.Height ) );
				// The Tag is set after Show; m_oFolderListing_ItemClicked reads it to know which
				// crumb the listing belongs to.
				this.m_oFolderListing.Tag = pCrumb;
			}
		}

		/// <summary>
		/// Closing the listing by any means resets all arrows and repaints.
		/// </summary>
		private void m_oFolderListing_VisibleChanged( object sender, EventArgs e )
		{
			ContextMenuStrip pMenuStrip = sender as ContextMenuStrip;
			if ( pMenuStrip != null && !pMenuStrip.Visible )
			{
				this.ResetArrows();
				this.Invalidate();
			}
		}

		void m_oFolderListing_ItemClicked( object sender, ToolStripItemClickedEventArgs e )
		{
			ToolStripItem oSelectedItem = e.ClickedItem;
			ContextMenuStrip oFolderMenu = sender as ContextMenuStrip;
			if ( oFolderMenu != null )
			{
				Crumb oClickedCrumb = oFolderMenu.Tag as Crumb;
				if ( oClickedCrumb != null )
				{
					HandleContextMenuClicked( oSelectedItem, oClickedCrumb, false );
				}
			}
		}

		/// <summary>
		/// Navigates from a menu choice. For the folder listing, the item's text is appended to the
		/// crumb's Path; for a chevron choice, navigation goes to the hidden crumb's own Path. The
		/// bar is first cut back to the crumb. A drive that is not ready stops with a localized
		/// message and leaves the cut-back path. Example: crumb Path C:\Users\ and item Public give
		/// C:\Users\Public; the root crumb with item D:\ gives D:\.
		/// </summary>
		private void HandleContextMenuClicked( ToolStripItem selectedItem, Crumb selectedCrumb, bool isChevronMenu )
		{
			RemoveButtonsToTheRight( selectedCrumb );

			int index = selectedCrumb.Index;
			string sNextPath= String.Empty;

			if(!isChevronMenu)
			{
				sNextPath = Utilities.BuildPath( selectedCrumb.Path, selectedItem.Text ); 
			}
			else
			{
				sNextPath = selectedCrumb.Path;
			}

			DirectoryInfo oDirectory = new DirectoryInfo( sNextPath );
			// The drive is taken from the directory's root, which for C:\Users\Public is C:\.
			DriveInfo oDrive = new DriveInfo( oDirectory.Root.Name );
			if ( !oDrive.IsReady )
			{
				this.ResetArrows();
				MessageBox.Show( String.Format( CoreLoc.Translated.ErrStrDriveNotReady, oDirectory.Root.Name ), String.Format( CoreLoc.Translated.ErrStrUnableAccessDrive, oDirectory.Root.Name ) );
				return;
			}

			// Build the location on where to put the crumb
			int iXLocation = selectedCrumb.TextBoundingBox.Location.X + ( selectedCrumb.TextBoundingBox.Size.Width + selectedCrumb.Arrow.Size.Width );

			AddCrumb( selectedItem.Text, sNextPath, iXLocation, index + 1 );

			this.Path = sNextPath;
			Rebuild( true );
		}
				
		/// <summary>
		/// Hovering the chevron repaints on every move. Otherwise the chevron highlight is cleared
		/// and a repaint happens only when some crumb's highlight changed.
		/// </summary>
		protected override void OnMouseMove( MouseEventArgs e )
		{
			try
			{
				if (m_oChevron.Contains(e.Location))
				{
					this.m_bHighlightChevron = true;
					this.Invalidate();
					return;
				}

				bool bRepaint = this.m_bHighlightChevron;
				this.m_bHighlightChevron = false;
				for ( int i = this.m_iPivotIndex; i < m_oCrumbs.Count; i++ )
				{
					bool bWasHighlighted = m_oCrumbs[i].Highlight;
					if ( m_oCrumbs[i].ProcessOnMouseMove( e ) != bWasHighlighted )
					{
						bRepaint = true;
					}
				}
				if ( bRepaint )
				{
					this.Invalidate();
				}
			}
			finally
			{
				base.OnMouseMove( e );
			}
		}

		protected override void OnMouseLeave( EventArgs e )
		{
			try
			{
				// Clears every highlight, including those of hidden crumbs.
				foreach ( Crumb oCurrentCrumb in m_oCrumbs )
				{
					oCurrentCrumb.Highlight = false;
				}
				m_bHighlightChevron = false;
				this.Invalidate();
			}
			finally
			{
				base.OnMouseLeave( e );
			}
		}

		protected override void OnLostFocus( EventArgs e )
		{
			try
			{
				m_oDirectoryText.Visible = false;
			}
			finally
			{
				base.OnLostFocus( e );
			}
		}

		/// <summary>
		/// Leaving the control closes any open arrow state and hides the path text box without
		/// applying it.
		/// </summary>
		protected override void OnLeave( EventArgs e )
		{
			try
			{
				this.ResetArrows();
				m_oDirectoryText.Visible = false;
			}
			finally
			{
				base.OnLeave( e );
			}
		}

		#endregion

		protected override void Dispose( bool disposing )
		{
			if ( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Designer setup; DoubleBuffered avoids flicker from the frequent Invalidate calls.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// BreadcrumbControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.DoubleBuffered = true;
			this.Name = "BreadcrumbControl";
			this.Size = new System.Drawing.Size(957, 34);
			this.ResumeLayout(false);

		}
	}

	#region Support classes

	/// <summary>
	/// Layout and state for one crumb, with TextBoundingBox and Arrow in control coordinates. An
	/// empty Arrow means no arrow is drawn and no arrow hit is possible.
	/// </summary>
	internal class Crumb
	{
		#region Properties

		public String Text { get; set; }
		public Size Size { get; set; }
		public bool DrawArrow { get; set; }
		public Rectangle TextBoundingBox { get; set; }
		public SizeF TextSize { get; set; }
		public Rectangle Arrow { get; set; }
		public ArrowState ArrowState { get; set; }
		public BreadcrumbControl Parent { get; set; }
		public bool Highlight { get; set; }
        public String Path { get; set; }
		/// <summary>
		/// Position among path parts, not in the control's list; the root and the first part both
		/// use 0.
		/// </summary>
		public Int32 Index { get; set; }
		public bool IsRoot { get; set; }

		public Crumb()
		{
			ArrowState = ArrowState.Right;
		}

		#endregion

		#region Paint Methods

		/// <summary>
		/// Read from the current theme on each paint.
		/// </summary>
		public Color TextColor
		{
			get
			{
				return Themes.BBTheme.Theme.PrimaryTextColor;
			}
		}

		public virtual void Paint(Graphics g)
		{
			// Draw the highlight mode
			if ( Highlight )
			{
				// The highlight spans the text width from the top of the control and is 20 pixels
				// taller than Size, so it reaches past the bottom.
				Rectangle oHighlightBounds = new Rectangle( new Point( this.TextBoundingBox.Location.X, 0 ), new Size( this.Size.Width, this.Size.Height + 20 ) );
				ExtendedGraphics.DrawHeader( g, oHighlightBounds );
			}

			DrawingUtil.DrawText(g, Parent.Font, Text, TextBoundingBox.Location, TextColor);
			if ( ArrowState == ArrowState.Right && Arrow != Rectangle.Empty )
			{
				// The arrow is drawn 10 pixels into its area. The 10-pixel-tall right arrow is
				// roughly centred by subtracting 5 from half the area height: with height 25 it
				// spans y 7 to 17.
				DrawRightArrow( g, new Point( Arrow.X + 10, Arrow.Height / 2 - 5 ) ).Dispose();
			}
			else if ( ArrowState == ArrowState.Down && Arrow != Rectangle.Empty )
			{
				DrawDownArrow( g, new Point( Arrow.X + 10, Arrow.Height / 2 - 2 ) ).Dispose();
			}
		}

		/// <summary>
		/// Fills a triangle 5 wide and 10 tall pointing right from pLocation; the caller disposes
		/// the returned path.
		/// </summary>
		private GraphicsPath DrawRightArrow(Graphics pGraphics, Point pLocation)
		{
			GraphicsPath gpRight = new GraphicsPath();
			gpRight.AddLine( new Point( pLocation.X, pLocation.Y ), new Point( pLocation.X, pLocation.Y + 10 ) );
			gpRight.AddLine( new Point( pLocation.X, pLocation.Y ), new Point( pLocation.X + 5, pLocation.Y + 5 ) );
			gpRight.AddLine( new Point( pLocation.X + 5, pLocation.Y + 5 ), new Point( pLocation.X, pLocation.Y + 10 ) );
			pGraphics.FillPath( Brushes.Black, gpRight );
			return gpRight;
		}

		/// <summary>
		/// Fills a triangle 10 wide and 5 tall pointing down from pLocation.
		/// </summary>
		private GraphicsPath DrawDownArrow(Graphics pGraphics, Point pLocation)
		{
			GraphicsPath gpDown = new GraphicsPath();
			gpDown.AddLine( new Point( pLocation.X, pLocation.Y ), new Point( pLocation.X + 10, pLocation.Y ) );
			gpDown.AddLine( new Point( pLocation.X + 10, pLocation.Y ), new Point( pLocation.X + 5, pLocation.Y + 5 ) );
			gpDown.AddLine( new Point( pLocation.X + 5, pLocation.Y + 5 ), new Point( pLocation.X, pLocation.Y ) );
			pGraphics.FillPath( Brushes.Black, gpDown );
			return gpDown;
		}

		#endregion

		#region Mouse
		/// <summary>
		/// Text is tested before the arrow, so a point inside both counts as a directory click.
		/// </summary>
		public virtual MouseClickState ProcessOnMouseClick(MouseEventArgs e)
		{
			Rectangle oTextBounds = TextBoundingBox;
			Rectangle oArrowBounds = Arrow;

			if (oTextBounds.Contains(e.Location))
			{
				return MouseClickState.Directory;
			}
			if (oArrowBounds.Contains(e.Location))
			{
				return MouseClickState.Arrow;
			}

			return MouseClickState.None;
		}

		/// <summary>
		/// Sets and returns the new highlight state; the control compares it with the old one to
		/// decide whether to repaint.
		/// </summary>
		public virtual bool ProcessOnMouseMove(MouseEventArgs e)
		{
			Rectangle oTextBounds = TextBoundingBox;

			if (oTextBounds.Contains(e.Location))
			{
				Highlight = true;
				return true;
			}

			Highlight = false;
			return false;
		}

		#endregion
	}

	internal class CrumbDescription
	{
		public Size TextSize { get; set; }
		public Size ArrowSize { get; set; }
		public String Text { get; set; }
		public String Path { get; set; }
	}

	internal class Utilities
	{
		#region Path Methods

		/// <summary>
		/// Null gives an empty list. Both separators split and empty parts are dropped, so C:\\a/b
		/// gives C:, a and b.
		/// </summary>
		internal static List<string> SplitPath( string path )
		{
			List<string> rtn = new List<string>();
			if ( path != null )
			{
				rtn = new List<string>(path.Split(new char[] { '/', '\\'}, StringSplitOptions.RemoveEmptyEntries));
			}
			return rtn;
		}

		/// <summary>
		/// Joins with exactly one backslash: C:\Users\ plus Public and C:\Users plus Public both
		/// give C:\Users\Public. An empty or null base returns the part alone, so the root crumb's
		/// empty Path plus D:\ gives D:\.
		/// </summary>
		internal static string BuildPath( string basePath, string partToAppend )
		{
			if ( !string.IsNullOrEmpty( basePath ) )
			{
				if ( basePath.Last() == '\\' )
				{
					// already has a path character just append
					return basePath + partToAppend;
				}
				
				//	Doesn't have a trailing path char, add one and append
				return basePath + '\\' + partToAppend;
			}
			return partToAppend;
		}

		/// <summary>
		/// Joins the first pIndex + 1 parts: C:, a and b with pIndex 1 give C:\a.
		/// </summary>
		internal static string JoinPath( string[] pParts, int pIndex )
		{
			return string.Join( "\\", pParts, 0, pIndex + 1 );
		}

		/// <summary>
		/// Appends a backslash when the text has no backslash, or when it has one but no forward
		/// slash: C: becomes C:\, C:\a becomes C:\a\, and C:\a/b is returned unchanged.
		/// </summary>
		internal static string FixPath( string partialPath )
		{
			if ( partialPath.IndexOf( "\\" ) == -1 )
			{
				partialPath += "\\";
			}
			else if ( partialPath.IndexOf( "/" ) == -1 )
			{
				partialPath += "\\";
			}
			return partialPath;
		}

		#endregion
	}

	#endregion


}
