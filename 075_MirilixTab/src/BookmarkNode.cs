/*
 * A tree-view node that carries one bookmark's settings (title, action type, target page,
 * rectangle, file, URL, colour and style) and writes them into a PubDoc. Some setters also change
 * how the node is drawn: Title sets the node's Text, TextColor sets ForeColor and Style picks
 * NodeFont. Clone copies every property back through these setters. AddBookmark chooses a PubDoc
 * add method from Type and passes the number of direct child nodes.
 */
using System.Windows.Forms;
using SelviDex;

#nullable disable

namespace Mirilix.Tab
{
    public class BookmarkNode : TreeNode
    {
        private string m_sHashKey;

        private string m_sName;

        /// <summary>
        /// Decides which PubDoc method AddBookmark calls.
        /// </summary>
        private BookmarkType m_oType;

        private double m_dX1;

        private double m_dX2;

        private double m_dY1;

        private double m_dY2;

        private string m_sLayout;

        private string m_sFileName;

        private string m_sURL;

        private string m_sParentPath;

        /// <summary>
        /// Colour stored as a 32-bit ARGB value, as produced by Color.ToArgb.
        /// </summary>
        private int m_iColor;

        private int m_iPage;

        // Style
        private int m_iStyle;

        // Title
        private string m_sTitle;

        // Create new Node
        public BookmarkNode(string Title, BookmarkType Type, int Page)
            : base(Title)
        {
            // Fields are assigned directly rather than through the setters, so ForeColor and
            // NodeFont keep the TreeNode defaults until TextColor or Style is set.
            m_sTitle = Title;
            m_oType = Type;
            m_iPage = Page;
            m_dX1 = m_dX2 = m_dY1 = m_dY2 = 0;
            m_sLayout = "";
            m_sFileName = "";
            m_sURL = "";
            m_iColor = System.Drawing.Color.Black.ToArgb();
            m_iStyle = 0;
            m_sParentPath = "";
        }

        // Create new Node
        public BookmarkNode()
        {
            // The base constructor gets no text here, so the displayed Text stays empty.
            // BookmarkName and HashKey are left null by both constructors.
            m_sTitle = "";
            m_oType = BookmarkType.JumpToPage;
            m_iPage = 1;
            m_dX1 = m_dX2 = m_dY1 = m_dY2 = 0;
            m_sLayout = "";
            m_sFileName = "";
            m_sURL = "";
            m_iColor = System.Drawing.Color.Black.ToArgb();
            m_iStyle = 0;
            m_sParentPath = "";
        }

        public override object Clone()
        {
            // The cast assumes the base clone has this node's runtime type.
            var tempNode = (BookmarkNode)base.Clone();
            tempNode.Title = Title;
            // Text is copied after Title because the Title setter overwrites Text. This keeps a
            // displayed label that differs from Title.
            tempNode.Text = Text;
            tempNode.Type = Type;
            tempNode.Page = Page;
            tempNode.X1 = X1;
            tempNode.X2 = X2;
            tempNode.Y1 = Y1;
            tempNode.Y2 = Y2;
            tempNode.Layout = Layout;
            tempNode.FileName = FileName;
            tempNode.URL = URL;
            // Copying through the setters rebuilds the clone's ForeColor and NodeFont from the
            // stored values.
            tempNode.TextColor = TextColor;
            tempNode.Style = Style;
            tempNode.ParentPath = ParentPath;
            tempNode.BookmarkName = BookmarkName;
            tempNode.HashKey = HashKey;
            return tempNode;
        }

        /// <summary>
        /// The coordinate parameters hide the X1..Y2 properties, so only the passed values reach
        /// PubDoc, and only in the SnapshotView case.
        /// </summary>
        public void AddBookmark(PubDoc pPubDoc, double X1, double Y1, double X2, double Y2)
        {
            switch (Type)
            {
                case BookmarkType.SnapshotView:
                    // GetNodeCount(false) counts direct children only. For example, a node with
                    // two children, one of which has three of its own, passes 2.
                    pPubDoc.AddSnapshotViewBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage, X1, Y1, X2,
                        Y2);
                    break;
                case BookmarkType.LinkToFile:
                    // This call is the only one that passes no child count.
                    pPubDoc.AddLinkToFileBookmark(m_sTitle, TextColor, Style, m_iPage, m_sFileName);
                    break;
                case BookmarkType.JumpToPage:
                    pPubDoc.AddJumpToPageBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage, true);
                    break;
                case BookmarkType.Hyperlink:
                    pPubDoc.AddHyperlinkBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage, m_sURL);
                    break;
                default:
                    // Any other Type value gets a jump-to-page bookmark, but with the last
                    // argument false instead of true.
                    pPubDoc.AddJumpToPageBookmark(m_sTitle, GetNodeCount(false), TextColor, Style, m_iPage, false);
                    break;
            }
        }

        public double X1
        {
            get => m_dX1;
            set => m_dX1 = value;
        }

        public double X2
        {
            get => m_dX2;
            set => m_dX2 = value;
        }

        public double Y1
        {
            get => m_dY1;
            set => m_dY1 = value;
        }

        public double Y2
        {
            get => m_dY2;
            set => m_dY2 = value;
        }

        public string Layout
        {
            get => m_sLayout;
            set => m_sLayout = value;
        }

        public string FileName
        {
            get => m_sFileName;
            set => m_sFileName = value;
        }

        public string BookmarkName
        {
            get => m_sName;
            set => m_sName = value;
        }

        public string URL
        {
            get => m_sURL;
            set => m_sURL = value;
        }

        public int Page
        {
            get => m_iPage;
            set => m_iPage = value;
        }

        public string ParentPath
        {
            get => m_sParentPath;
            set => m_sParentPath = value;
        }

        public string HashKey
        {
            get => m_sHashKey;
            set => m_sHashKey = value;
        }

        public BookmarkType Type
        {
            set => m_oType = value;
            get => m_oType;
        }

        public string Title
        {
            // Keeps the stored title and the displayed Text in step.
            set => Text = m_sTitle = value;
            get => m_sTitle;
        }

        // TextColor
        public int TextColor
        {
            get => m_iColor;
            set
            {
                m_iColor = value;
                // Rebuilds the drawing colour from the stored ARGB integer.
                ForeColor = System.Drawing.Color.FromArgb(m_iColor);
            }
        }

        public int Style
        {
            get => m_iStyle;
            set
            {
                m_iStyle = value;
                // A value outside 0 to 3 is stored but leaves NodeFont as it was, so Style and the
                // displayed font can disagree.
                switch (m_iStyle)
                {
                    case 0:
                        NodeFont = new System.Drawing.Font("Arial", 7.8f, System.Drawing.FontStyle.Regular);
                        break;
                    case 1:
                        NodeFont = new System.Drawing.Font("Arial", 7.8f, System.Drawing.FontStyle.Italic);
                        break;
                    case 2:
                        NodeFont = new System.Drawing.Font("Arial", 7.8f, System.Drawing.FontStyle.Bold);
                        break;
                    case 3:
                        NodeFont = new System.Drawing.Font("Arial", 7.8f, System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                        break;
                }
            }
        }
    }
}
