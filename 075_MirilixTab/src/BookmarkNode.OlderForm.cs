/*
 * A tree-view node that stores one bookmark's settings (title, kind, page, rectangle, file, URL,
 * colour, style, parent path, name and key) and can write itself into a PubDoc. The TextColor and
 * Style setters also update the node's on-screen ForeColor and NodeFont, so the stored values and
 * the tree display stay in step. Clone copies every field through these properties. AddBookmark
 * picks the PubDoc call from Type.
 */
using System.Drawing;
using System.Windows.Forms;
using SelviDex;
using System;

namespace Mirilix.Tab
{
	public class BookmarkNode : TreeNode
	{
		/// <summary>
		/// Text is set by base(Title). Colour and style are written to the fields directly, so
		/// ForeColor and NodeFont keep the TreeNode defaults until the TextColor or Style setter
		/// runs. m_sName and m_sHashKey stay null.
		/// </summary>
		public BookmarkNode(string Title, BookmarkType Type, int Page) : base(Title)	
		{
			m_sTitle = Title;
			m_oType = Type;
			m_iPage	= Page;
			m_dX1 = m_dX2 = m_dY1 = m_dY2 = 0.0;
			m_sLayout = "";
			m_sFileName = "";
			m_sURL = "";
			m_iColor = Color.Black.ToArgb();
			m_iStyle = 0;
			m_sParentPath = "";
		}

		/// <summary>
		/// Unlike the other constructor, this one leaves Text unset. It defaults to a JumpToPage
		/// bookmark on page 1.
		/// </summary>
		public BookmarkNode()
		{
			m_sTitle = "";
			m_oType = BookmarkType.JumpToPage;
			m_iPage	= 1;
			m_dX1 = m_dX2 = m_dY1 = m_dY2 = 0.0;
			m_sLayout = "";
			m_sFileName = "";
			m_sURL = "";
			m_iColor = Color.Black.ToArgb();
			m_iStyle = 0;
			m_sParentPath = "";
		}
		
		public override object Clone()
		{
			// base.Clone builds the copy with the parameterless constructor, so every field is
			// reset and must be copied here; a new field left out of this list is lost on copy.
			BookmarkNode oNode	= (BookmarkNode)base.Clone();
			oNode.Title = Title;
			// This runs after Title, whose setter overwrites Text, so a Text that differs from
			// Title survives the copy.
			oNode.Text = Text;
			oNode.Type = Type;
			oNode.Page = Page;
			oNode.X1 = X1;
			oNode.X2 = X2;
			oNode.Y1 = Y1;
			oNode.Y2 = Y2;
			oNode.Layout = Layout;
			oNode.FileName = FileName;
			oNode.URL = URL;
			oNode.TextColor	= TextColor;
			oNode.Style	= Style;
			oNode.ParentPath = ParentPath;
			oNode.BookmarkName = BookmarkName;
			oNode.HashKey = HashKey;

			return oNode;
		}
		
		/// <summary>
		/// The coordinate parameters hide the X1 to Y2 properties, so SnapshotView uses the values
		/// passed in rather than the stored ones. GetNodeCount(false) counts only direct children.
		/// The LinkToFile call takes no child count.
		/// </summary>
		public void AddBookmark (PubDoc pPubDoc, double X1, double Y1, double X2, double Y2)
		{
			switch (Type)
			{
				case BookmarkType.SnapshotView:
					pPubDoc.AddSnapshotViewBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage, X1, Y1, X2, Y2);
					break;

				case BookmarkType.LinkToFile:
					pPubDoc.AddLinkToFileBookmark(m_sTitle, TextColor, Style, m_iPage, m_sFileName);
					break;

				case BookmarkType.JumpToPage:
					pPubDoc.AddJumpToPageBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage);
					break;

				case BookmarkType.Hyperlink:
					pPubDoc.AddHyperlinkBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage, m_sURL);
					break;

				// Any other BookmarkType value is written the same way as JumpToPage.
				default:
					pPubDoc.AddJumpToPageBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage);
					break;
			}
		}
		
		public double X1
		{
			get
			{
				return m_dX1;
			}

			set
			{
				m_dX1 = value;
			}
		}
	
		public double X2
		{
			get
			{
				return m_dX2;
			}

			set
			{
				m_dX2 = value;
			}
		}
	
		public double Y1
		{
			get
			{
				return m_dY1;
			}

			set
			{
				m_dY1 = value;
			}
		}
	
		public double Y2
		{
			get
			{
				return m_dY2;
			}

			set
			{
				m_dY2 = value;
			}
		}
	
		public string Layout
		{
			get
			{
				return m_sLayout;
			}

			set
			{
				m_sLayout = value;
			}
		}
	
		public string FileName
		{
			get
			{
				return m_sFileName;
			}

			set
			{
				m_sFileName = value;
			}
		}
		public string BookmarkName
		{
			get
			{
				return m_sName;
			}

			set
			{
				m_sName = value;
			}
		}

		public string URL
		{
			get
			{
				return m_sURL;
			}

			set
			{
				m_sURL = value;
			}
		}

		public int Page
		{
			get
			{
				return m_iPage;
			}

			set
			{
				m_iPage = value;
			}
		}

		public string ParentPath
		{
			get
			{
				return m_sParentPath;
			}

			set
			{
				m_sParentPath = value;
			}
		}

		public string HashKey
        {
			get
            {
				return m_sHashKey;
            }

			set
            {
				m_sHashKey = value;
            }
        }
		public BookmarkType Type
		{
			get
			{
				return m_oType;
			}

			set
			{
				m_oType = value;
			}
		}
	
		/// <summary>
		/// AddBookmark reads m_sTitle, so a change made through Text alone does not reach the
		/// document.
		/// </summary>
		public string Title
		{
			get
			{
				return m_sTitle;
			}

			set
			{
				Text = m_sTitle = value;
			}
		}
	
		/// <summary>
		/// The value is a packed ARGB integer. For example, the default Color.Black.ToArgb() is
		/// -16777216, which FromArgb turns back into opaque black.
		/// </summary>
		public int TextColor
		{
			get
			{
				return m_iColor;
			}

			set
			{
				m_iColor = value;
				this.ForeColor = Color.FromArgb(m_iColor);
			}
		}
	
		/// <summary>
		/// Codes 0 to 3 select regular, italic, bold, and bold italic in 7.8-point Arial. Any other
		/// value is stored, but NodeFont is left as it was. Each set creates a new Font.
		/// </summary>
		public int Style
		{
			get
			{
				return m_iStyle;
			}

			set
			{
				m_iStyle = value;

				switch (m_iStyle)
				{
					case 0:
						NodeFont = new Font("Arial", 7.8F, FontStyle.Regular);

						break;

					case 1:
						NodeFont = new Font("Arial", 7.8F, FontStyle.Italic);

						break;

					case 2:
						NodeFont = new Font("Arial", 7.8F, FontStyle.Bold);

						break;

					case 3:
						NodeFont = new Font("Arial", 7.8F, FontStyle.Bold | FontStyle.Italic);

						break;
				}
			}
		}

		private string m_sName;
		private	string	m_sTitle;
		private	BookmarkType	m_oType;
		private	int		m_iPage;
		private	double	m_dX1;
		private	double	m_dX2;
		private	double	m_dY1;
		private	double	m_dY2;
		private	string	m_sLayout;
		private	string	m_sFileName;
		private	string	m_sURL;
		private	int		m_iColor;
		private	int		m_iStyle;
		private string	m_sParentPath;
		private string m_sHashKey;
	}
}
