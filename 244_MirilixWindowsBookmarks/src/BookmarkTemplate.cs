/*
 * Represents one bookmark template (a title, a leaf color, a hidden flag and a file path) and
 * moves it between settings XML, its own template file and memory. Settings XML reaches the
 * XElement or XmlNode constructor through Parse, and Save(XmlWriter) writes the same four elements
 * back. The path constructor instead reads the template file through Load. Load escapes angle
 * brackets inside quoted values with CleanseMalformedXML, then builds a BookmarkTemplateRoot from
 * the root element. Save() writes that root back to the file while the dirty flag is set, and
 * FullPath or RelativePath resolve the stored path against the container's configuration path.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.IO;
using Properties = Mirilix.Core.Localization.Properties;
using Mirilix.Windows.Utilities;
using Mirilix.Windows.UI.WPF;
using Mirilix.Types.Core.Interfaces;
using System.Drawing;
using System.Windows.Forms;
using Mirilix.Windows.Bookmarks.Template;
using DradeZa;

namespace Mirilix.Windows.Bookmarks
{
    using Redline = Mirilix.Framework.Redline;

    public class BookmarkTemplate
    {
        /// <summary>
        /// Element names shared by Parse and Save(XmlWriter); changing one means settings written
        /// with the old name no longer parse.
        /// </summary>
        private const String KEY_TITLE = "Title";
        private const String KEY_LEAFCOLOR = "LeafColor";
        private const String KEY_PATH = "Path";
        private const String KEY_HIDDEN = "Hidden";

        private String _title;
        private Color _leafColor;
        private String _path;
        private bool _hidden;
        /// <summary>
        /// _loaded becomes true only inside a successful Load, and _dirty decides whether Save()
        /// writes anything at all.
        /// </summary>
        private bool _loaded;
        private bool _dirty;

        /// <summary>
        /// Only the title constructor and a successful Load assign the root, so templates built
        /// from settings XML keep it null until Load runs.
        /// </summary>
        private BookmarkTemplateRoot m_oRoot;

        # region CONSTRUCTORS

        /// <summary>
        /// Builds a template that exists only in memory with a fresh root; it starts dirty so the
        /// first Save() writes the file, and Loaded stays false.
        /// </summary>
        public BookmarkTemplate( String pTitle, String pPath )
        {
            // Create a new BookmarkTemplate from scratch
            _title = pTitle;
            _leafColor = Color.Black;
            _path = pPath;
            _loaded = false;
            _dirty = true;
            m_oRoot = new BookmarkTemplateRoot( this );
        }

        /// <summary>
        /// Takes title, color, path and hidden flag from settings XML via Parse; the template file
        /// itself is not read, so Root stays null and Loaded false.
        /// </summary>
        internal BookmarkTemplate( XElement pXel )
        {
            // Load this BookmarkTemplate from an XML element
            _loaded = false;
            _leafColor = Color.Black;
            _dirty = false;
            m_oRoot = null;
            Parse( pXel );
        }

        /// <summary>
        /// Same as the XElement constructor, for XmlNode input.
        /// </summary>
        internal BookmarkTemplate(XmlNode pNode)
        {
            // Load this BookmarkTemplate from an XML node
            _loaded = false;
            _leafColor = Color.Black;
            _dirty = false;
            m_oRoot = null;
            Parse(pNode);
        }

        /// <summary>
        /// The file name without extension is the title until Load finds a non-empty root title; a
        /// missing file leaves Loaded false, which callers check.
        /// </summary>
        internal BookmarkTemplate( String pPath )
        {
            // Create a new BookmarkTemplate by loading it from a filePath
            _path = pPath;
            _leafColor = Color.Black;
            _title = Path.GetFileNameWithoutExtension( pPath );
            _loaded = false;
            _dirty = false;
            m_oRoot = null;
            Load();
        }

        #endregion

        #region PROPERTIES/ACCESSORS

        public String Title
        {
            get { return _title; }
            internal set { _title = value; }
        }

        public Color LeafColor
        {
            get { return _leafColor; }
            internal set { _leafColor = value; }
        }

        public bool Hidden
        {
            get { return _hidden; }
            internal set { _hidden = value; }
        }

        public bool Loaded
        {
            get { return _loaded; }
        }

        public bool Dirty
        {
            get { return _dirty; }
            internal set { _dirty = value; }
        }

        public BookmarkTemplateRoot Root
        {
            get { return m_oRoot; }
        }

        public String FilePath
        {
            get { return _path; }
        }

        /// <summary>
        /// True when _path has no root, e.g. "Templates\a.xml"; "C:\x\a.xml" is rooted and gives
        /// false.
        /// </summary>
        public bool IsPathRelative
        {
            get { return !Path.IsPathRooted( _path ); }
        }

        /// <summary>
        /// Rewrites _path into the requested form from the current FullPath or RelativePath, or
        /// returns at once if it is already in that form; the dirty flag is not changed here.
        /// </summary>
        public void SetRelativePath( bool pRelative )
        {
            if ( IsPathRelative == pRelative )
            {
                return;
            }
                
            _path = pRelative ? RelativePath : FullPath;
        }

        public String FullPath
        {
            // Resolves _path against the container's configuration path; Load and Save() both work
            // on this resolved form.
            get { return Win32Util.GetFullPath( Redline.Core.Container.ConfigurationPath, _path ); }
        }

        public String RelativePath
        {
            get { return Win32Util.GetRelativePath( Redline.Core.Container.ConfigurationPath, _path ); }
        }

        #endregion

        #region MEMBER FUNCTIONS

        /// <summary>
        /// Reads the whole file at FullPath, cleans and parses it, and requires a root element
        /// named root in any letter case. On success it builds Root from that element, copies a
        /// non-empty root title over _title and marks the template loaded; a missing file returns
        /// false with nothing changed.
        /// </summary>
        internal bool Load()
        {
            // Figure out our relative path
            String sFullPath = FullPath;

            // Make sure we even have a file we're supposed to load.
            if( !File.Exists( sFullPath ) )
            {
                return false;
            }

            // Try reading the template
            String sXmlMalformed;
            // FileShare.Read lets other readers open the file meanwhile; the text is read fully
            // into memory so it can be cleaned before parsing.
            using ( FileStream fsread = new FileStream( sFullPath, FileMode.Open, FileAccess.Read, FileShare.Read ) )
            {
                using ( StreamReader sr = new StreamReader( fsread ) )
                {
                    sXmlMalformed = sr.ReadToEnd();
                    sr.Close();
                }
            }

            sXmlMalformed = CleanseMalformedXML(sXmlMalformed);

            XmlDocument oDocument = new XmlDocument();
            // With no resolver, external DTDs and entities are not fetched while the document
            // loads.
            oDocument.XmlResolver = null;
            // LoadXml throws XmlException on text it still cannot parse; nothing here catches it,
            // so it leaves through the caller.
            oDocument.LoadXml( sXmlMalformed );
            XmlNode oNode = oDocument.DocumentElement;
            // A different root such as <Bookmarks> deletes the file from disk, shows an error and
            // returns false; <ROOT> passes because the name is lower-cased first.
            if (oNode == null || !oNode.Name.ToLower().Equals("root"))
            {
                File.Delete(sFullPath);
                Redline.Core.DoErrorMessage(Properties.Resources.StrErrorLoadingStructure);
                return false;
            }

            m_oRoot = new BookmarkTemplateRoot(this, oNode);
            // Transfer over metainfo
            if (!String.IsNullOrEmpty(m_oRoot.Title))
            {
                _title = m_oRoot.Title;
            }
                 

            _loaded = true;
            return true;
        }

        /// <summary>
        /// Walks the text once, toggling an in-quote flag on each double quote and replacing &lt;
        /// and &gt; inside quotes with &amp;lt; and &amp;gt;. Every other character passes through
        /// unchanged. Example: a="x&lt;y" becomes a="x&amp;lt;y", while &lt;a&gt; outside quotes is
        /// kept. A quote right after a single backslash, as in \", leaves the flag unchanged, and
        /// single quotes are not tracked.
        /// </summary>
        private String CleanseMalformedXML( String pXmlString )
        {
            // Replace <> within quoted attribute values
            StringBuilder sb = new StringBuilder();
            bool bInAttribute = false;
            bool bInEscape = false;
            String s = pXmlString;
            for ( int i = 0; i < s.Length; i++ )
            {
                char c = s[ i ];
                switch( c )
                {
                    case '"':
                        if( !bInEscape )
                        {
                            bInAttribute = !bInAttribute;
                        }
                        bInEscape = false;
                        sb.Append( c );
                        break;
                    case '\\':
                        bInEscape = !bInEscape;
                        sb.Append(c);
                        break;
                    case '<':
                        if( bInAttribute )
                        {
                            sb.Append( "&lt;" );
                        }
                        else
                        {
                            sb.Append( c );
                        }
                        break;
                    case '>':
                        if ( bInAttribute )
                        {
                            sb.Append("&gt;");
                        }
                        else
                        {
                            sb.Append(c);
                        }
                        break;
                    default:
                        bInEscape = false;
                        sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Writes the root tree as indented UTF-8 XML to FullPath, creating the folder first, and
        /// skips everything when not dirty. The dirty flag clears only after the writer flushes, so
        /// a failed write leaves it set for the next call; any exception becomes a warning message
        /// instead of propagating.
        /// </summary>
        internal void Save()
        {
            // Nothing changed on this thing
            if( !_dirty )
            {
                return;
            }

            // Get the file path to save
            String sFullPath = FullPath;
            String sDirectory = Path.GetDirectoryName( sFullPath );
            if( !Directory.Exists( sDirectory ) )
            {
                Directory.CreateDirectory( sDirectory );
            }

            
            FileStream fs = null;
            // try saving
            try
            {
                // FileMode.Create truncates an existing file, so its previous content is gone as
                // soon as this opens.
                fs = new FileStream(sFullPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
                XmlTextWriter xmlTextWriter = new XmlTextWriter( fs, Encoding.UTF8 );
                xmlTextWriter.Formatting = Formatting.Indented;
                xmlTextWriter.Indentation = 2;

                xmlTextWriter.WriteStartDocument();

                // The title travels inside the root so that Load can read it back into _title.
                m_oRoot.Title = _title;
                m_oRoot.Save( xmlTextWriter );

                xmlTextWriter.WriteEndDocument();
                xmlTextWriter.Flush();

                _dirty = false;
            }
            catch
            {
                Redline.Core.DoWarningMessage( Properties.Resources.StrErrorSavingStructure );
            }
            finally
            {
                // Closing in finally releases the file even when writing failed part way.
                if( fs != null )
                {
                    fs.Close();
                }
            }
        }

        /// <summary>
        /// Title, Path and Hidden are read unconditionally, while LeafColor is optional and falls
        /// back to black. LeafColor holds the signed ARGB integer, e.g. -16777216 is 0xFF000000,
        /// opaque black. bool.Parse accepts "True" or "False" in any letter case.
        /// </summary>
        internal void Parse( XElement pXel )
        {
            // Title
            XElement xel = pXel.Element( KEY_TITLE );
            _title = xel.Value;

            // LeafColor
            xel = pXel.Element( KEY_LEAFCOLOR );
            _leafColor = ( xel != null ) ? Color.FromArgb( int.Parse( xel.Value ) ) : Color.Black;

            // Path
            xel = pXel.Element( KEY_PATH );
            _path = xel.Value;

            // Hidden
            xel = pXel.Element( KEY_HIDDEN );
            _hidden = bool.Parse( xel.Value );
        }

        /// <summary>
        /// Same rules as the XElement overload, but each value is the first child node of the
        /// element, its text.
        /// </summary>
        internal void Parse(XmlNode pNode)
        {
            // Title
            XmlNode xel = pNode.SelectSingleNode(KEY_TITLE);
            _title = xel.FirstChild.Value;

            // LeafColor
            xel = pNode.SelectSingleNode(KEY_LEAFCOLOR);
            _leafColor = (xel != null) ? Color.FromArgb(int.Parse(xel.FirstChild.Value)) : Color.Black;

            // Path
            xel = pNode.SelectSingleNode(KEY_PATH);
            _path = xel.FirstChild.Value;

            // Hidden
            xel = pNode.SelectSingleNode(KEY_HIDDEN);
            _hidden = bool.Parse(xel.FirstChild.Value);
        }

        /// <summary>
        /// Writes the four elements in the order Parse reads them; ToArgb and bool.ToString give
        /// the forms Parse accepts, e.g. "-16777216" and "True".
        /// </summary>
        internal void Save( XmlWriter pXmlTextWriter )
        {
            pXmlTextWriter.WriteElementString( KEY_TITLE, _title );
            pXmlTextWriter.WriteElementString( KEY_LEAFCOLOR, _leafColor.ToArgb().ToString() );
            pXmlTextWriter.WriteElementString( KEY_PATH, _path );
            pXmlTextWriter.WriteElementString( KEY_HIDDEN, _hidden.ToString() );
        }

        /// <summary>
        /// Returns the title wherever the template is turned into text.
        /// </summary>
        public override string ToString()
        {
            return _title;
        }

        #endregion
    }
}
