/*
 * Wraps a TreeNode with PDF bookmark data and keeps its tree display in step with that data.
 * Setting Title changes the node text, setting TextColor sets ForeColor, and setting Style sets
 * NodeFont. Clone copies every attribute through the properties, so the copy's display is rebuilt
 * from those setters. AddBookmark passes the stored values to PubDoc, choosing the call from Type.
 */
using System;
using SelviDex;
using System.Windows.Forms;
using System.Drawing;

namespace Mirilix.Tab
{
	public class BookmarkNode : TreeNode
	{
		/**************************************************************
		 * A sub-class of the .NET TreeNode class to add additional
		 * attributes that can be associated with a PDF bookmark.
		 * 
		 **************************************************************/
		public BookmarkNode(string Title, BookmarkType Type, int Page) : base(Title)
		{
			// base(Title) has already set Text. The fields are assigned directly, so the TextColor
			// and Style setters don't run here, and ForeColor and NodeFont keep the TreeNode
			// defaults until those properties are set.
			this.mTitle = Title;
			this.mType = Type;
			this.mPage = Page;

			this.mX1 = this.mX2 = this.mY1 = this.mY2 = 0;
			
			this.mLayout = "";
			this.mFileName = "";
			this.mURL = "";

			this.mTextColor = Color.Black.ToArgb();
			this.mStyle = 0;

			this.mParentPath = "";
		}

		/// <summary>
		/// Text stays at the base default here, because Title is written to mTitle and not through
		/// its property. A node built this way shows no text until Title is set.
		/// </summary>
		public BookmarkNode()
		{
			this.mTitle = "";
			this.mType = BookmarkType.JumpToPage;
			this.mPage = 1;

			this.mX1 = this.mX2 = this.mY1 = this.mY2 = 0;

			this.mLayout = "";
			this.mFileName = "";
			this.mURL = "";

			this.mTextColor = Color.Black.ToArgb();
			this.mStyle = 0;

			this.mParentPath = "";
		}

		public override object Clone()
		{
			// The cast succeeds only if base.Clone returns a BookmarkNode. The property copies
			// after it reapply Text, ForeColor and NodeFont through the setters.
			BookmarkNode pBookmarkNode = (BookmarkNode)base.Clone();

			pBookmarkNode.Title = Title;
			pBookmarkNode.Text = Text;
			pBookmarkNode.Type = Type;
			pBookmarkNode.Page = Page;
			pBookmarkNode.X1 = X1;
			pBookmarkNode.X2 = X2;
			pBookmarkNode.Y1 = Y1;
			pBookmarkNode.Y2 = Y2;
			pBookmarkNode.Layout = Layout;
			pBookmarkNode.FileName = FileName;
			pBookmarkNode.URL = URL;
			pBookmarkNode.TextColor = TextColor;
			pBookmarkNode.Style = Style;
			pBookmarkNode.ParentPath = ParentPath;
			pBookmarkNode.BookmarkName = BookmarkName;
			pBookmarkNode.HashKey = HashKey;

			return pBookmarkNode;
		}

		/// <summary>
		/// Only SnapshotView, JumpToPage, Hyperlink and the default case pass a child count.
		/// LinkToFile passes none, and no case passes Layout.
		/// </summary>
		public void AddBookmark(PubDoc pPubDoc)
		{
			// Add the bookmark to the PDF
			switch (Type)
			{
				case BookmarkType.SnapshotView:
					// GetNodeCount(false) counts only this node's direct children, not deeper
					// descendants. For example, two children that each have one child give 2.
					pPubDoc.AddSnapshotViewBookmark(mTitle, GetNodeCount(false), TextColor, Style, mPage, X1, Y1, X2, Y2);
					break;
				case BookmarkType.LinkToFile:
					pPubDoc.AddLinkToFileBookmark(mTitle, TextColor, Style, mPage, mFileName);
					break;
				case BookmarkType.JumpToPage:
					pPubDoc.AddJumpToPageBookmark(mTitle, GetNodeCount(false), TextColor, Style, mPage);
					break;
				case BookmarkType.Hyperlink:
					pPubDoc.AddHyperlinkBookmark(mTitle, GetNodeCount(false), TextColor, Style, mPage, mURL);
					break;
				// DrawingRoot, Layout, DrawingLayout and any unnamed value, such as a zero Type,
				// all become jump-to-page bookmarks.
				default:
					pPubDoc.AddJumpToPageBookmark(mTitle, GetNodeCount(false), TextColor, Style, mPage);
					break;
			}
		}

		#region Attributes
		private string mTitle;		// Title of the bookmark
		/// <summary>
		/// Neither constructor sets this, so it stays null until assigned, and Clone copies it as
		/// is.
		/// </summary>
		private string mBookmarkName;	// Name of the bookmark
		private BookmarkType mType;	// The type of bookmark: Layout, SnapshotView, etc.
		private int mPage;			// The page the bookmark refers to
		private double mX1, mX2, mY1, mY2;		// Snapshot view extents
		private string mLayout;		// If bookmark is associated with a drawing layout bookmark
		private string mFileName;	// The name of the file associated with this bookmark. Used of LinkToFile
		private string mURL;		// If bookmark is HyperLink, this holds the URL
		private int mTextColor;		// Color of text in the bookmark, encoded as an int (32-bit) color
		private int mStyle;			// Style of the bookmark text: normal, italic, bold, etc.
		#endregion

		#region Properties
		public double X1
		{
			get { return this.mX1; }
			set { this.mX1 = value; }
		}
		public double X2
		{
			get { return this.mX2; }
			set { this.mX2 = value; }
		}
		public double Y1
		{
			get { return this.mY1; }
			set { this.mY1 = value; }
		}
		public double Y2
		{
			get { return this.mY2; }
			set { this.mY2 = value; }
		}
		public string Layout
		{
			get { return this.mLayout; }
			set { this.mLayout = value; }
		}
		public string FileName
		{
			get { return this.mFileName; }
			set { this.mFileName = value; }
		}
		public string BookmarkName
		{
			get { return this.mBookmarkName; }
			set { this.mBookmarkName = value; }
		}
		public string URL
		{
			get { return this.mURL; }
			set { this.mURL = value; }
		}
		public int Page
		{
			get { return this.mPage; }
			set { this.mPage = value; }
		}
		private string mParentPath;
		public string ParentPath
		{
			get { return this.mParentPath; }
			set { this.mParentPath = value; }
		}
		/// <summary>
		/// Like mBookmarkName, this stays null unless set.
		/// </summary>
		private string mHashKey;
		public string HashKey
		{
			get { return this.mHashKey; }
			set { this.mHashKey = value; }
		}
		public BookmarkType Type
		{
			get { return this.mType; }
			set { this.mType = value; }
		}
		public string Title
		{
			get { return this.mTitle; }
			// Text and mTitle are both written here, which keeps the node label equal to the
			// title.
			set { this.Text = mTitle = value; }
		}
		public int TextColor
		{
			get { return this.mTextColor; }
			set 
			{
				this.mTextColor = value;
				// The int is a full ARGB value that includes alpha. For example,
				// Color.Black.ToArgb() gives -16777216, which FromArgb turns back into opaque
				// black.
				this.ForeColor = Color.FromArgb(mTextColor);
			}
		}
		public int Style
		{
			get { return this.mStyle; }
			set
			{
				this.mStyle = value;
				// A value outside 0–3 is still stored, but NodeFont keeps whatever font it had
				// before. Each valid value creates a new Font object.
				switch (mStyle)
				{
					case 0:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F,
							FontStyle.Regular);
						break;
					case 1:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F,
							FontStyle.Italic);
						break;
					case 2:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F,
							FontStyle.Bold);
						break;
					case 3:
						this.NodeFont = new System.Drawing.Font("Arial", 7.8F,
							FontStyle.Bold | FontStyle.Italic);
						break;
				}
			}
		}
		#endregion
    }

	/// <summary>
	/// Numbering starts at 1, so default(BookmarkType) is 0. That value matches no member and goes
	/// to the default case in AddBookmark.
	/// </summary>
	public enum BookmarkType
	{
		DrawingRoot = 1,
		Layout = 2,
		DrawingLayout = 3,
		SnapshotView = 4,
		Hyperlink = 5,
		LinkToFile = 6,
		JumpToPage = 7
	}
}
