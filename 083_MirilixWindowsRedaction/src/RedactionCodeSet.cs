using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;
namespace Mirilix.Windows.Redaction
{
	/// <summary>
	/// List of Redaction code entries.
	/// </summary>
	public class RedactionCodeSet
	{
		#region Private Members

		private string m_sName;
		private List<RedactionCodeEntry> m_oEntries;

		internal const string NAME_US_FOIA = "U.S. FOIA";
		internal const string NAME_US_PRIVACY_ACT = "U.S. Privacy Act";
		internal const string NAME_DISCOVERY_CASE = "Discovery Case";
		internal const string NAME_EXECUTIVE_ORDER = "Executive Order";

		internal static readonly string[] CODES_US_FOIA = new string[]
			{
				"(b) (1) (A)", "(b) (1) (B)", "(b) (2)", "(b) (3) (A)",
				"(b) (3) (B)", "(b) (4)", "(b) (5)", "(b) (6)", "(b) (7)(A)",
				"(b) (7)(B)", "(b) (7)(C)", "(b) (7)(D)", "(b) (7)(E)",
				"(b) (7)(F)", "(b) (8)", "(b) (9)"
			};

		internal static readonly string[] CODES_US_PRIVACY_ACT = new string[]
			{
				"(b)", "(d)(5)", "(j)(1)", "(j)(2)", "(k)(1)", "(k)(2)",
				"(k)(3)", "(k)(4)", "(k)(5)", "(k)(6)", "(k)(7)"
			};

		internal static readonly string[] CODES_DISCOVERY_CASE = new string[]
			{
				"(C)(1)", "(C)(2)", "(C)(3)", "(C)(4)", "(C)(5)", "(C)(6)",
				"(C)(7)", "(C)(8)"
			};

		internal static readonly string[] CODES_EXECUTIVE_ORDER = new string[]
			{
				"(A)(1)", "(A)(2)", "(A)(3)", "(A)(4)", "(A)(5)", "(A)(6)",
				"(A)(7)", "(A)(8)", "(A)(9)", "(A)(0)"
			};

		#endregion
		#region Constructors

		/// <summary>
		/// RedactionCodeSet constructor which will have no codes until one is added.
		/// </summary>
		/// <param name="pName">The name of the RedationCodeSet</param>
		public RedactionCodeSet(string pName)
		{
			m_sName = pName;
			m_oEntries = new List<RedactionCodeEntry>();
		}

		/// <summary>
		/// Creates RedactionCodeSet with the designated redaction codes.
		/// </summary>
		/// <param name="pName">The name of the redaction code set to be created</param>
		/// <param name="pCodes">The name of the codes of the redaction code set</param>
		public RedactionCodeSet(string pName, string[] pCodes)
		{
			m_sName = pName;
			m_oEntries = new List<RedactionCodeEntry>();
			// A null code array gives an empty set rather than an exception.
			if(pCodes != null)
				foreach (string s in pCodes)
					m_oEntries.Add(new RedactionCodeEntry(this, s));
		}

		/// <summary>
		/// Constructor which accepts an XML Element
		/// </summary>
		/// <param name="pXel">The XML Element of the RedactionCodeSet</param>
		public RedactionCodeSet(XElement pXel)
		{
			Parse(pXel);
		}

		/// <summary>
		/// Constructor which accepts an XML Node
		/// </summary>
		/// <param name="pNode">The XML Node of the RedactionCodeSet</param>
		public RedactionCodeSet(XmlNode pNode)
		{
			Parse(pNode);
		}

		/// <summary>
		/// Parses the XML for the RedactionCodeSet object
		/// </summary>
		/// <param name="pXel">The XML Element of the RedactionCodeSet</param>
		private void Parse(XElement pXel)
		{
			m_oEntries = new List<RedactionCodeEntry>();
			if (pXel != null)
			{
				// A missing Name attribute makes Attribute return null and throws
				// NullReferenceException here. A null element instead leaves the name null and the
				// set empty.
				m_sName = pXel.Attribute("Name").Value;

				// Only direct RedactionCode children are read. This matches what Save writes, so a
				// saved RedactionSet element can be passed back to this constructor.
				IEnumerable<XElement> xelRCES = pXel.Elements("RedactionCode");
				foreach (XElement xelRCE in xelRCES)
				{
					var redactionCodeEntryName = xelRCE.Attribute("Name").Value;
					m_oEntries.Add(
						new RedactionCodeEntry(this, redactionCodeEntryName));
				}
			}
		}

		/// <summary>
		/// Parses the XML for the RedactionCodeSet object
		/// </summary>
		/// <param name="pNode">The Node of the RedactionCodeSet</param>
		private void Parse(XmlNode pNode)
		{
			m_oEntries = new List<RedactionCodeEntry>();
			if (pNode != null)
			{
				// GetNamedItem returns null for a missing attribute, so a node without Name throws
				// here, as does any RedactionCode child without one.
				m_sName = pNode.Attributes.GetNamedItem("Name").Value;

				XmlNodeList xelRCES = pNode.SelectNodes("RedactionCode");
				foreach (XmlNode xelRCE in xelRCES)
				{
					var redactionCodeEntryName = xelRCE.Attributes.GetNamedItem("Name").Value;
					m_oEntries.Add(
						new RedactionCodeEntry(this, redactionCodeEntryName));
				}
			}
		}

		#endregion
		#region Public Methods

		/// <summary>
		/// Saves the Redaction code set to an XmlTextWriter.
		/// </summary>
		/// <param name="pXmlTextWriter">The XmlTextWriter the redaction code 
		/// set should be saved to.</param>
		public void Save(XmlWriter pXmlTextWriter)
		{
			// Start Element
			pXmlTextWriter.WriteStartElement("RedactionSet");
			// Attribute is the name of the Set only
			pXmlTextWriter.WriteAttributeString("Name", m_sName);
			// Iterate the Entries and add a Redaction Code for each of them
			foreach (RedactionCodeEntry rcEntry in m_oEntries)
			{
				// The set's Name attribute has to be written before this first child, since
				// XmlWriter does not accept attributes once element content has started. Each
				// entry is closed before the next one starts, so entries stay siblings.
				pXmlTextWriter.WriteStartElement("RedactionCode");
				// Attribute is the name of the Entry
				pXmlTextWriter.WriteAttributeString("Name", rcEntry.Value);
				pXmlTextWriter.WriteEndElement();
			}
			// End Element
			pXmlTextWriter.WriteEndElement();
		}

		#endregion
		#region Properties

		/// <summary>
		/// Gets or sets the name of the redaction code set.
		/// </summary>
		/// <value>The string that is the name of the redaction code set.</value>
		public string Name
		{
			get { return m_sName; }
			set { m_sName = value; }
		}

		/// <summary>
		/// Gets the redaction code entries of the redaction code set.
		/// </summary>
		/// <value>The list of redaction code entries of the set.</value>
		public List<RedactionCodeEntry> Entries
		{
			// The live list is returned, so changes made by callers alter the set and are written
			// by Save.
			get { return m_oEntries; }
		}

		#endregion
		#region Overrides

		/// <summary>
		/// Gets the string representation of this object.
		/// </summary>
		/// <returns>The string that is the name of the redaction code set.</returns>
		public override string ToString()
		{
			return m_sName;
		}

		/// <summary>
		/// Returns a copy of this RedactionCodeSet.
		/// </summary>
		/// <returns>A RedactionCodeSet with the same name and entry values as this one.</returns>
		public RedactionCodeSet Clone()
		{
			// Entries are rebuilt from their values instead of being shared, because each entry is
			// created with a reference to its owning set. Example: cloning a set of 3 entries
			// gives a new set of 3 new entries with the same values, each pointing to the copy.
			string[] asEntries = new string[m_oEntries.Count];
			for (int i = 0; i < m_oEntries.Count; i++)
				asEntries[i] = m_oEntries[i].Value;

			return new RedactionCodeSet(m_sName, asEntries);
		}

		#endregion
	}
}
