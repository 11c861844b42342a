/*
 * Holds one hatch pattern set: a title, a file path, a hidden flag and an ordered list of hatch
 * patterns, and moves them between a configuration entry and a standalone set file. The XmlNode
 * and XElement constructors read only title, path and hidden through Parse and leave the pattern
 * list empty until Load is called, while the path constructor loads at once and throws on failure.
 * Load opens the file through FileResourceManager, records whether the copy came from cache and
 * replaces the pattern list. Save writes the file only when the dirty flag is set and the set is
 * not cached. Changing the title or adding patterns sets the dirty flag; deleting, reordering and
 * hiding do not.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Util;
using Mirilix.Windows.Support;
using Mirilix.Framework.Support;

namespace Mirilix.Windows.Tabs.PropertyPanels.Hatch
{
	/// <summary>
	/// Hatch Pattern Set object intended to serialize / deserialize a Hatch Pattern Set file (.bhx)
	/// </summary>
	public class HatchSet : IEnumerable<HatchPattern>
	{
		#region xml keys

		private const string KEY_TITLE = "Title";
		private const string KEY_PATH = "Path";
		private const string KEY_HIDDEN = "Hidden";
		private const string KEY_HATCH = "Hatch";

		/// <summary>
		/// Root element name of the set file; Load throws when the document's root element has a
		/// different name.
		/// </summary>
		public const string KEY_HATCHSETHEADER = "MirilixRevuHatchSet";
		private const string HATCHSET_VERSION = "Version";
		/// <summary>
		/// Written as the Version attribute on the root element, formatted with PDFUtil.NFI.
		/// </summary>
		private const double HATCHSET_VERSION_VALUE = 1.0; // version 1 of the hatch set file

		#endregion

		#region Members

		// data
		private string m_sTitle;
		private string m_sPath;
		private bool m_bHidden;
		/// <summary>
		/// Save returns without writing while this is false.
		/// </summary>
		private bool m_bDirty;

		// Cached
		private bool m_bLoaded;
		/// <summary>
		/// Set by Load when FileResourceManager reports the file as served from cache; while true,
		/// Save writes nothing.
		/// </summary>
		private bool m_bIsCached;

		private List<HatchPattern> m_oPatterns;

		#endregion

		#region Constructors

		/// <summary>
		/// Create a new Hatch Pattern Set
		/// </summary>
		/// <param name="pTitle">The Hatch Pattern Set Title</param>
		/// <param name="pPath">The Hatch Pattern Set file path (.bhx)</param>
		public HatchSet(string pTitle, string pPath)
		{
			m_sTitle = pTitle;
			m_sPath = pPath;
			m_bHidden = false;
			// A new set starts dirty, so its first Save writes a file even when it has no patterns
			// yet.
			m_bDirty = true;

			m_oPatterns = new List<HatchPattern>();

			m_bLoaded = false;
			m_bIsCached = false;
		}

		/// <summary>
		/// Create a Hatch Pattern Set by parsing an xml node
		/// </summary>
		/// <param name="pNode">The xml node containing the Hatch Set data</param>
		public HatchSet(XmlNode pNode)
		{
			m_oPatterns = new List<HatchPattern>();
			// Parse fills only title, path and hidden, so Loaded stays false and the set has no
			// patterns until Load is called.
			m_bDirty = false;

			m_bLoaded = false;
			m_bIsCached = false;

			Parse(pNode);
		}

		/// <summary>
		/// Create a Hatch Pattern Set by parsing a XElement
		/// </summary>
		/// <param name="pXel">The XElement containing the Hatch Set data</param>
		public HatchSet(XElement pXel)
		{
			m_oPatterns = new List<HatchPattern>();
			m_bDirty = false;

			m_bLoaded = false;
			m_bIsCached = false;

			Parse(pXel);
		}

		/// <summary>
		/// Create a hatch pattern set by parsing a hatch file (.bhx)
		/// </summary>
		/// <param name="pPath">The hatch file path (.bhx)</param>
		public HatchSet(string pPath)
		{
			m_sPath = pPath;
			m_bHidden = false;

			m_oPatterns = new List<HatchPattern>();
			m_bDirty = false;

			m_bLoaded = false;
			m_bIsCached = false;

			// Load writes the decoded title straight into m_sTitle. It returns false only when the
			// file cannot be opened, and a wrong root element throws from inside Load.
			if (!Load(out m_sTitle))
				throw new Exception("Error loading Hatch Pattern Set");
		}

		#endregion

		#region Properties

		public string Title
		{
			get { return m_sTitle; }
			set
			{
				if (value == null)
					throw new Exception("Title cannot be null");

				// Assigning the current title again leaves the dirty flag unchanged.
				if (m_sTitle != value)
				{
					m_sTitle = value;
					m_bDirty = true;
				}
			}
		}
		public bool Hidden
		{
			get { return m_bHidden; }
			set { m_bHidden = value; }
		}

		public bool Dirty
		{
			get { return m_bDirty; }
			set { m_bDirty = value; }
		}

		public bool Loaded
		{
			get { return m_bLoaded; }
		}

		public bool IsCached
		{
			get { return m_bIsCached; }
		}

		public void Unload()
		{
			// Unload empties the patterns and clears the cached flag but keeps title, path and
			// dirty state; on a set that was never loaded it does nothing.
			if (!m_bLoaded)
				return;

			m_oPatterns.Clear();

			m_bLoaded = false;
			m_bIsCached = false;
		}

		public HatchPattern this[string pName]
		{
			get
			{
				// Linear search with case-sensitive ordinal string equality; returns the first
				// pattern with that name, or null when none matches.
				foreach (HatchPattern oPattern in m_oPatterns)
				{
					if (oPattern.Name == pName)
						return oPattern;
				}

				return null;
			}
		}

		public HatchPattern AddPattern(string pName)
		{
			// Pattern names are kept unique within a set by checking before the pattern is
			// created.
			if (this[pName] != null)
				throw new Exception("Pattern already exists");

			HatchPattern oPattern = new HatchPattern(pName, null);

			m_oPatterns.Add(oPattern);
			m_bDirty = true;

			return oPattern;
		}

		/// <summary>
		/// Add an already existing hatch pattern to a set
		/// </summary>
		/// <param name="pHatch"></param>
		public void AddPattern(HatchPattern pHatch)
		{
			if (this[pHatch.Name] != null)
				throw new Exception("Pattern already exists");
			m_oPatterns.Add(pHatch);
			m_bDirty = true;
		}

		public void DeletePattern(HatchPattern pHatch)
		{
			// Does nothing when the pattern is not in the list, and leaves the dirty flag as it
			// was.
			if (m_oPatterns.Contains(pHatch))
				m_oPatterns.Remove(pHatch);
		}

		internal void MoveUp(HatchPattern pHatch)
		{
			if (m_oPatterns.Contains(pHatch))
			{
				int nIndex = m_oPatterns.IndexOf(pHatch);
				// Removing and reinserting one slot earlier swaps the pattern with its
				// predecessor, e.g. index 2 moves to 1, while index 0 stays put.
				if (nIndex > 0)
				{
					m_oPatterns.RemoveAt(nIndex);
					m_oPatterns.Insert(nIndex - 1, pHatch);
				}
			}
		}

		internal void MoveDown(HatchPattern pHatch)
		{
			if (m_oPatterns.Contains(pHatch))
			{
				int nIndex = m_oPatterns.IndexOf(pHatch);
				// With three patterns, index 1 moves to 2 and index 2, the last, stays put.
				if (nIndex < m_oPatterns.Count - 1)
				{
					m_oPatterns.RemoveAt(nIndex);
					m_oPatterns.Insert(nIndex + 1, pHatch);
				}
			}
		}

		#endregion

		#region File Methods

		public bool IsStandard
		{
			get
			{
				// Matches only the bare file name, ignoring case; a rooted path to the same file
				// does not count as standard.
				return m_sPath.Equals(@"standard.bhx", StringComparison.OrdinalIgnoreCase);
			}
		}

		public string FilePath
		{
			get { return m_sPath; }
		}

		public bool IsPathRelative
		{
			get { return !Path.IsPathRooted(m_sPath); }
		}

		public string FullPath
		{
			// Resolves m_sPath against the application's configuration path.
			get { return Win32Util.GetFullPath(Revu.Application.ConfigurationPath, m_sPath); }
		}

		public string RelativePath
		{
			get { return Win32Util.GetRelativePath(Revu.Application.ConfigurationPath, m_sPath); }
		}

		public void SetRelativePath(bool pRelative)
		{
			// Leaves m_sPath alone when it is already in the requested form; otherwise replaces it
			// with the relative or full form.
			if (IsPathRelative == pRelative)
				return;

			m_sPath = pRelative ? RelativePath : FullPath;
		}

		#endregion

		#region Serialization

		/// <summary>
		/// Parse the Hatch Pattern Set data from an xml node
		/// </summary>
		/// <param name="pNode"></param>
		private void Parse(XmlNode pNode)
		{
			XmlNode oNode = pNode.SelectSingleNode(KEY_TITLE);
			// An element with no child node makes FirstChild null, so the read throws, as it does
			// when the element itself is absent.
			m_sTitle = oNode.FirstChild.Value;

			oNode = pNode.SelectSingleNode(KEY_PATH);
			m_sPath = oNode.FirstChild.Value;

			oNode = pNode.SelectSingleNode(KEY_HIDDEN);
			// Boolean.Parse accepts the "True" and "False" text that Save writes with
			// bool.ToString.
			m_bHidden = Boolean.Parse(oNode.FirstChild.Value);
		}

		private void Parse(XElement pXel)
		{
			XElement oXel = pXel.Element(KEY_TITLE);
			// Unlike the XmlNode overload, an empty element yields an empty string here; a missing
			// element still throws.
			m_sTitle = oXel.Value;

			oXel = pXel.Element(KEY_PATH);
			m_sPath = oXel.Value;

			oXel = pXel.Element(KEY_HIDDEN);
			m_bHidden = Boolean.Parse(oXel.Value);
		}

		/// <summary>
		/// Save the Hatch Pattern Set to an XmlTextWriter
		/// </summary>
		/// <param name="pXmlTextWriter"></param>
		internal void Save(XmlWriter pXmlTextWriter)
		{
			// Writes the same three element names that both Parse overloads read, with the title
			// as plain text, unlike the zipped hex title in the set file.
			pXmlTextWriter.WriteElementString(KEY_TITLE, m_sTitle);
			pXmlTextWriter.WriteElementString(KEY_PATH, m_sPath);
			pXmlTextWriter.WriteElementString(KEY_HIDDEN, m_bHidden.ToString());
		}

		/// <summary>
		/// Save the hatch pattern set to a file
		/// </summary>
		public void Save()
		{
			if (!m_bDirty)
				return;

			// Disallow saving for cache files
			if (m_bIsCached)
				return;

			// The directory is created first because FileStream cannot create missing folders.
			string sFilename = FullPath;
			string sDir = Path.GetDirectoryName(sFilename);
			if (!Directory.Exists(sDir))
				Directory.CreateDirectory(sDir);

			// FileMode.Create truncates an existing file, and FileShare.Read lets other readers
			// open it while it is being written.
			XmlTextWriter xmlWriter = new XmlTextWriter(new FileStream(sFilename, FileMode.Create, FileAccess.ReadWrite, FileShare.Read), System.Text.Encoding.UTF8);
			try
			{
				xmlWriter.Formatting = Formatting.Indented;
				xmlWriter.Indentation = 2;

				xmlWriter.WriteStartDocument();

				xmlWriter.WriteStartElement(KEY_HATCHSETHEADER);

				// version
				xmlWriter.WriteAttributeString(HATCHSET_VERSION, HATCHSET_VERSION_VALUE.ToString(PDFUtil.NFI));

				// title
				xmlWriter.WriteElementString(KEY_TITLE, PDFUtil.ByteArrayToZippedHexString(Encoding.UTF8.GetBytes(m_sTitle)));

				// Each pattern is written in list order inside its own Hatch element, and the
				// pattern writes its own contents.
				foreach (HatchPattern oPattern in m_oPatterns)
				{
					xmlWriter.WriteStartElement(KEY_HATCH);
					oPattern.Save(xmlWriter);
					xmlWriter.WriteEndElement();
				}

				xmlWriter.WriteEndElement();
				xmlWriter.WriteEndDocument();
			}
			finally
			{
				xmlWriter.Close();
			}

			// The dirty flag is cleared only after the write finished; an exception from the
			// writer leaves it set.
			m_bDirty = false;
		}

		public bool Load()
		{
			string sTitle;
			return Load(out sTitle);
		}

		private bool Load(out string pTitle)
		{
			pTitle = null;

			FileStream oStream;
			FileResourceManager.FileResourceStatusEnum eStatus;

			// When the file cannot be opened, patterns and flags stay as they were and the caller
			// gets false.
			if (!FileResourceManager.TryOpen(FullPath, out oStream, out eStatus))
				return false;

			// Set before parsing, so the cached status stays recorded even if the XML turns out to
			// be invalid.
			m_bIsCached = eStatus == FileResourceManager.FileResourceStatusEnum.Cached;

			XDocument oXdoc;
			try
			{
				oXdoc = XDocument.Load(oStream);
			}
			finally
			{
				// The stream is closed in finally, so malformed XML does not leave the file open.
				oStream.Close();
			}

			XElement oHatchSet = oXdoc.Element(KEY_HATCHSETHEADER);
			if (oHatchSet == null)
				throw new Exception("Error Loading Hatch Pattern Set: Invalid File");
			else
			{
				// A missing Version attribute throws here; the value is parsed with the same NFI
				// formatting used when saving.
				double dVersion = Double.Parse(oHatchSet.Attribute(HATCHSET_VERSION).Value, PDFUtil.NFI);

				XElement oNode = oHatchSet.Element(KEY_TITLE);
				pTitle = Encoding.UTF8.GetString(PDFUtil.ZippedHexStringToByteArray(oNode.Value));

				// Clearing first makes a repeated Load replace the patterns instead of appending
				// duplicates.
				m_oPatterns.Clear();

				foreach (XElement oChild in oHatchSet.Elements(KEY_HATCH))
					m_oPatterns.Add(new HatchPattern(oChild));

				m_bDirty = false;
				m_bLoaded = true;

				return true;
			}
		}

		/// <summary>
		/// Missing HatchSet
		/// </summary>
		public class HatchSetMissingItem
		{
			private HatchSet m_oHatchSet;

			public HatchSetMissingItem(HatchSet pHatchSet)
			{
				m_oHatchSet = pHatchSet;
			}

			public HatchSet HatchSet
			{
				get { return m_oHatchSet; }
			}

			/// <summary>
			/// Shows localized load-error text in place of the set's title wherever the item is
			/// displayed through ToString.
			/// </summary>
			public override string ToString()
			{
				return CoreLoc.Translated.StrErrorLoadingHatchPatternSet;
			}
		}
		#endregion

		#region IEnumerable

		/// <summary>
		/// Both enumerators walk the live list, so adding or removing patterns during enumeration
		/// makes the List enumerator throw InvalidOperationException.
		/// </summary>
		public IEnumerator<HatchPattern> GetEnumerator()
		{
			foreach (HatchPattern oPattern in m_oPatterns)
			{
				yield return oPattern;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (HatchPattern oPattern in m_oPatterns)
			{
				yield return oPattern;
			}
		}

		#endregion
	}
}
