/*
 * Holds a user-defined set of line styles kept in its own XML file, along with its title, file
 * path, cache state and a flag that marks unsaved changes. A set can be made new in memory, read
 * from a settings record that holds only its title and path, or loaded straight from a path. Load
 * opens the file through FileResourceManager, notes whether a cached copy was used, and replaces
 * the style list. Save writes the file back only when the set is dirty and not cached. The editing
 * methods mark the set dirty.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.Line;
using DradeZa.Util;
using Mirilix.Windows.Support;
using Mirilix.Framework.Support;
using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;

using ILineStyle = Mirilix.Types.Core.Interfaces.ILineStyle;

namespace Mirilix.Windows.Tabs.PropertyPanels.Line
{
    public class LineSetCustom : ALineSet
    {
        /// <summary>
        /// Title and Path name the child elements of the settings record; Title and LineStyle also
        /// name elements of the set file.
        /// </summary>
        private const String KEY_TITLE = "Title";
        private const String KEY_PATH = "Path";
        private const String KEY_LINESTYLE = "LineStyle";

        /// <summary>
        /// Name of the root element that Load requires and Save writes.
        /// </summary>
        public const string KEY_LINESTYELSETHEADER = "MirilixRevuLineStyleSet";
        private const string LINESTYELSET_VERSION = "Version";
        /// <summary>
        /// Written as the root element's Version attribute, formatted with PDFUtil.NFI.
        /// </summary>
        private const double LINESTYELSET_VERSION_VALUE = 1d;

        private String m_sTitle;
        private String m_sPath;
        /// <summary>
        /// True when the title or styles changed since the last load or save; Save returns at once
        /// while it is false.
        /// </summary>
        private Boolean m_bDirty;

        private Boolean m_bLoaded;
        /// <summary>
        /// Set by Load when FileResourceManager reports a cached copy; it stops Save and adds an
        /// offline note to Location.
        /// </summary>
        private Boolean m_bIsCached;

        #region Constructors

        /// <summary>
        /// A new set starts dirty so that the first Save creates its file; its styles are not
        /// loaded.
        /// </summary>
        public LineSetCustom(String pTitle, String pPath) : base(LineSetTypeEnum.Custom)
        {
            m_sTitle = pTitle;
            m_sPath = pPath;
            m_bDirty = true;
            m_bLoaded = false;
            m_bIsCached = false;
        }

        /// <summary>
        /// Only the title and path are read here; the styles stay unloaded until Load is called.
        /// </summary>
        public LineSetCustom(XmlNode pNode) : base(LineSetTypeEnum.Custom)
        {
            m_bDirty = false;
            m_bLoaded = false;
            m_bIsCached = false;
            Parse(pNode);
        }

        public LineSetCustom(XElement pXel) : base(LineSetTypeEnum.Custom)
        {
            m_bDirty = false;
            m_bLoaded = false;
            m_bIsCached = false;
            Parse(pXel);
        }

        /// <summary>
        /// Loads the file at once and takes the title from it; throws when the file cannot be
        /// opened, and Load itself throws on a file with the wrong root.
        /// </summary>
        public LineSetCustom(String pPath) : base(LineSetTypeEnum.Custom)
        {
            m_sPath = pPath;
            m_bDirty = false;
            m_bLoaded = false;
            m_bIsCached = false;
            if (!Load(out m_sTitle))
            {
                throw new Exception("Error loading Line Style Set");
            }
        }

        #endregion

        public override String Title
        {
            get
            {
                return m_sTitle;
            }
        }

        public override String Location
        {
            get
            {
                if (m_bIsCached)
                {
                    // The translated offline text is appended in parentheses after the path.
                    return m_sPath + String.Format(" ({0})", CoreLoc.Translated.StrOffline);
                }
                else
                {
                    return m_sPath;
                }
            }
        }

        public void SetTitle(String pTitle)
        {
            // Null is rejected, and an equal title leaves the dirty flag as it was.
            if (pTitle == null)
            {
                throw new Exception("Title cannot be null");
            }
            if (m_sTitle != pTitle)
            {
                m_sTitle = pTitle;
                m_bDirty = true;
            }
        }

        public Boolean Dirty
        {
            get
            {
                return m_bDirty;
            }
            set
            {
                m_bDirty = value;
            }
        }

        public Boolean Loaded
        {
            get
            {
                return m_bLoaded;
            }
        }

        public Boolean IsCached
        {
            get
            {
                return m_bIsCached;
            }
        }

        /// <summary>
        /// Clears the styles and the cache flag but keeps the title, path and dirty flag; does
        /// nothing when not loaded.
        /// </summary>
        public void Unload()
        {
            if (!m_bLoaded)
            {
                return;
            }
            m_oStyles.Clear();
            m_bLoaded = false;
            m_bIsCached = false;
        }

        #region Line Style Set logic

        /// <summary>
        /// Linear search with an exact, case-sensitive name match; returns the first match, or null
        /// when none matches.
        /// </summary>
        public LineStyleCustom this[String pName]
        {
            get
            {
                foreach (LineStyleCustom oStyle in m_oStyles)
                {
                    if (oStyle.Name == pName)
                    {
                        return oStyle;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Throws on a duplicate name; the new style gets a single data value of 0.
        /// </summary>
        public LineStyleCustom AddLineStyle(String pName)
        {
            if (this[pName] != null)
            {
                throw new Exception("Style already exists");
            }
            LineStyleCustom oStyle = new LineStyleCustom(pName, null);
            oStyle.Data.Add(0f);
            m_oStyles.Add(oStyle);
            m_bDirty = true;
            return oStyle;
        }

        public void AddStyle(LineStyleCustom pStyle)
        {
            if (this[pStyle.Name] != null)
            {
                throw new Exception("Style already exists");
            }
            m_oStyles.Add(pStyle);
            m_bDirty = true;
        }

        public void DeleteLineStyle(LineStyleCustom pStyle)
        {
            if (m_oStyles.Contains(pStyle))
            {
                m_oStyles.Remove(pStyle);
            }
            // The set is marked dirty even when the style was not in the list.
            m_bDirty = true;
        }

        /// <summary>
        /// Moves the style one place toward the front; the first item or a style not in the list
        /// leaves both the list and the flag unchanged. Example: index 2 is removed, then inserted
        /// at 1.
        /// </summary>
        internal void MoveUp(LineStyleCustom pStyle)
        {
            if (m_oStyles.Contains(pStyle))
            {
                Int32 iIndex = m_oStyles.IndexOf(pStyle);
                if (iIndex <= 0)
                {
                    return;
                }
                m_oStyles.RemoveAt(iIndex);
                m_oStyles.Insert(iIndex - 1, pStyle);
                m_bDirty = true;
            }
        }

        /// <summary>
        /// Example with three styles: index 1 is removed, leaving two, then inserted at 2, so it
        /// becomes last; the last item is not moved.
        /// </summary>
        internal void MoveDown(LineStyleCustom pStyle)
        {
            if (m_oStyles.Contains(pStyle))
            {
                Int32 iIndex = m_oStyles.IndexOf(pStyle);
                if (iIndex >= (m_oStyles.Count - 1))
                {
                    return;
                }
                m_oStyles.RemoveAt(iIndex);
                m_oStyles.Insert(iIndex + 1, pStyle);
                m_bDirty = true;
            }
        }

        #endregion

        #region Line Style Set file logic

        public String FilePath
        {
            get
            {
                return m_sPath;
            }
        }

        public Boolean IsPathRelative
        {
            get
            {
                return !Path.IsPathRooted(m_sPath);
            }
        }

        /// <summary>
        /// Resolves the stored path against the application's configuration path; Load and Save
        /// both use this form.
        /// </summary>
        public String FullPath
        {
            get
            {
                return Win32Util.GetFullPath(Revu.Application.ConfigurationPath, m_sPath);
            }
        }

        public String RelativePath
        {
            get
            {
                return Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, m_sPath);
            }
        }

        /// <summary>
        /// Rewrites the stored path only when its form differs from the one asked for, and does not
        /// mark the set dirty.
        /// </summary>
        public void SetRelativePath(Boolean pRelative)
        {
            if (IsPathRelative == pRelative)
            {
                return;
            }
            m_sPath = (pRelative) ? RelativePath : FullPath;
        }

        #endregion

        #region Loading/Saving

        /// <summary>
        /// Reads the settings-record form, in which title and path are plain text children; the
        /// base class parses the rest.
        /// </summary>
        protected internal override void Parse(XmlNode pNode)
        {
            XmlNode oNode = pNode.SelectSingleNode(KEY_TITLE);
            m_sTitle = oNode.FirstChild.Value;

            oNode = pNode.SelectSingleNode(KEY_PATH);
            m_sPath = oNode.FirstChild.Value;

            base.Parse(pNode);
        }

        protected internal override void Parse(XElement pXel)
        {
            XElement oXel = pXel.Element(KEY_TITLE);
            m_sTitle = oXel.Value;

            oXel = pXel.Element(KEY_PATH);
            m_sPath = oXel.Value;

            base.Parse(pXel);
        }

        /// <summary>
        /// Writes the settings-record form that Parse reads, with a plain title and path followed
        /// by the base data.
        /// </summary>
        protected internal override void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(KEY_TITLE, m_sTitle);
            pXmlTextWriter.WriteElementString(KEY_PATH, m_sPath);

            base.Save(pXmlTextWriter);
        }

        /// <summary>
        /// Writes the complete set file, with the title encoded and each style in list order.
        /// </summary>
        public void Save()
        {

            if (!m_bDirty)
            {
                return;
            }

            if (m_bIsCached)
            {
                // Don't save cached files.
                return;
            }

            String sPath = FullPath;

            String sDir = Path.GetDirectoryName(sPath);
            // The folder is created first so that opening the file in a new directory succeeds.
            if (!Directory.Exists(sDir))
            {
                Directory.CreateDirectory(sDir);
            }

            // FileMode.Create replaces any existing file; FileShare.Read still lets others read it
            // while it is written.
            FileStream fs = new FileStream(sPath, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            using (fs)
            using (XmlTextWriter writer = new XmlTextWriter(fs, Encoding.UTF8))
            {
                writer.Formatting = Formatting.Indented;
                writer.Indentation = 2;
                writer.WriteStartDocument();

                writer.WriteStartElement(KEY_LINESTYELSETHEADER);
                writer.WriteAttributeString(LINESTYELSET_VERSION, LINESTYELSET_VERSION_VALUE.ToString(PDFUtil.NFI));
                // The title is stored as UTF-8 bytes passed through
                // PDFUtil.ByteArrayToZippedHexString; Load reverses this with
                // ZippedHexStringToByteArray.
                writer.WriteElementString(KEY_TITLE, PDFUtil.ByteArrayToZippedHexString(Encoding.UTF8.GetBytes(m_sTitle)));

                foreach (LineStyleCustom oStyle in m_oStyles)
                {
                    writer.WriteStartElement(KEY_LINESTYLE);
                    oStyle.Save(writer);
                    writer.WriteEndElement();
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();
            }

            // Cleared only after the writer and stream were disposed without an exception.
            m_bDirty = false;
        }

        /// <summary>
        /// The title is replaced only on success; returns false when the file cannot be opened.
        /// </summary>
        public override Boolean Load()
        {
            String sTitle;
            if (!Load(out sTitle))
            {
                return false;
            }
            m_sTitle = sTitle;
            return true;
        }

        /// <summary>
        /// Steps in order: open, record cache state, read the document, check the root, parse the
        /// version, decode the title, refill the styles. It returns false only when opening fails;
        /// the other steps throw.
        /// </summary>
        private Boolean Load(out String pTitle)
        {
            pTitle = null;
            String sPath = FullPath;

            FileStream fs;
            FileResourceManager.FileResourceStatusEnum eStatus;
            Boolean bResult = FileResourceManager.TryOpen(sPath, out fs, out eStatus);
            if (!bResult)
            {
                return false;
            }

            // Set before parsing, so a parse failure still leaves the cache flag updated.
            m_bIsCached = eStatus == FileResourceManager.FileResourceStatusEnum.Cached;

            // The whole document is read before the stream is closed, and the file is released
            // even when parsing fails.
            XDocument doc;
            try
            {
                doc = XDocument.Load(fs);
            }
            finally
            {
                fs.Close();
            }

            XElement lineStyleSet = doc.Element(KEY_LINESTYELSETHEADER);
            if (lineStyleSet == null)
            {
                // A file whose root element has another name is rejected here, before any state
                // besides the cache flag changes.
                throw new Exception("Error Loading Line Style Set: Invalid File");
            }

            // Version
            Double.Parse(lineStyleSet.Attribute(LINESTYELSET_VERSION).Value, PDFUtil.NFI);

            // Get title
            XElement oTitle = lineStyleSet.Element(KEY_TITLE);
            // The Version attribute was parsed just above, which throws if it is missing or not a
            // number; the styles are cleared only after that and the title succeed, so earlier
            // failures keep the old list.
            pTitle = Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(oTitle.Value));

            // Clear data
            m_oStyles.Clear();

            // Load styles
            foreach (XElement lineStyle in lineStyleSet.Elements(KEY_LINESTYLE))
            {
                // We need to know if this is the Advanced.blx set so we can
                // properly parse dash gap as points instead of normalized
                bool doNotNormalize = String.Equals(Path.GetFileName(sPath), "Advanced.blx", StringComparison.InvariantCultureIgnoreCase);
                // doNotNormalize is true only for a file named Advanced.blx, compared without
                // regard to case.
                m_oStyles.Add(new LineStyleCustom(lineStyle, doNotNormalize));
            }

            // Both flags change only after every style element has been parsed.
            m_bDirty = false;
            m_bLoaded = true;

            return true;
        }

        #endregion
    }
}
