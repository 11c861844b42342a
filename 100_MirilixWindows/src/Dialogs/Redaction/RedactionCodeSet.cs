/*
 * Holds a named list of redaction code entries. A set can start empty, be filled from a string
 * array, or be read from an XML element given either as an XElement or as an XmlNode. Save writes
 * it back as a RedactionSet element with one RedactionCode child per entry, each carrying its text
 * in a Name attribute, which is the shape both Parse overloads read. Clone copies each entry's
 * Value and rebuilds through the array constructor, so the copy owns new entries.
 */
namespace Mirilix.Windows.Dialogs.Redaction;

using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

///////////////////////////////////////////////////
// This class is a top level code set and contains 
// many RedactionCodeEntries.
//
public class RedactionCodeSet
{
    /// <summary>
    /// Names of the built-in sets; each pairs with the CODES_ array of the same suffix, for example
    /// NAME_US_FOIA with CODES_US_FOIA.
    /// </summary>
    internal const string NAME_US_FOIA = "U.S. FOIA";
    internal const string NAME_US_PRIVACY_ACT = "U.S. Privacy Act";
    internal const string NAME_DISCOVERY_CASE = "Discovery Case";
    internal const string NAME_EXECUTIVE_ORDER = "Executive Order";

    internal static readonly string[] CODES_US_FOIA = { "(b) (1) (A)", "(b) (1) (B)", "(b) (2)", "(b) (3) (A)", "(b) (3) (B)", "(b) (4)", "(b) (5)", "(b) (6)", "(b) (7)(A)", "(b) (7)(B)", "(b) (7)(C)", "(b) (7)(D)", "(b) (7)(E)", "(b) (7)(F)", "(b) (8)", "(b) (9)" };
    internal static readonly string[] CODES_US_PRIVACY_ACT = { "(b)", "(d)(5)", "(j)(1)", "(j)(2)", "(k)(1)", "(k)(2)", "(k)(3)", "(k)(4)", "(k)(5)", "(k)(6)", "(k)(7)" };
    internal static readonly string[] CODES_DISCOVERY_CASE = { "(C)(1)", "(C)(2)", "(C)(3)", "(C)(4)", "(C)(5)", "(C)(6)", "(C)(7)", "(C)(8)" };
    internal static readonly string[] CODES_EXECUTIVE_ORDER = { "(A)(1)", "(A)(2)", "(A)(3)", "(A)(4)", "(A)(5)", "(A)(6)", "(A)(7)", "(A)(8)", "(A)(9)", "(A)(0)" };

    public RedactionCodeSet(string pName)
    {
        Name = pName;
        Entries = new List<RedactionCodeEntry>();
    }

    /// <summary>
    /// A null array gives an empty set; otherwise each code becomes one entry owned by this set,
    /// kept in array order.
    /// </summary>
    public RedactionCodeSet(string pName, string[] pCodes)
    {
        Name = pName;
        Entries = new List<RedactionCodeEntry>();
        if (pCodes is not null)
        {
            foreach (var c in pCodes)
            {
                Entries.Add(new RedactionCodeEntry(this, c));
            }
        }
    }

    public RedactionCodeSet(XElement pXel)
    {
        Parse(pXel);
    }

    public RedactionCodeSet(XmlNode pNode)
    {
        Parse(pNode);
    }

    /// <summary>
    /// Entries is created before the null check, so it is never null after parsing; a null element
    /// leaves Name null and the list empty. A RedactionCode child or set element without a Name
    /// attribute throws NullReferenceException, because Value is read with no check.
    /// </summary>
    private void Parse(XElement pXel)
    {
        Entries = new List<RedactionCodeEntry>();
        if (pXel == null)
        {
            return;
        }
        Name = pXel.Attribute("Name").Value;
        foreach (var n in pXel.Elements("RedactionCode"))
        {
            string name = n.Attribute("Name").Value;
            Entries.Add(new RedactionCodeEntry(this, name));
        }
    }

    /// <summary>
    /// Same rules as the XElement overload; the relative "RedactionCode" path selects only direct
    /// children, and a missing Name attribute also throws NullReferenceException.
    /// </summary>
    private void Parse(XmlNode pNode)
    {
        Entries = new List<RedactionCodeEntry>();
        if (pNode == null)
        {
            return;
        }
        Name = pNode.Attributes.GetNamedItem("Name").Value;
        foreach (XmlNode sNode in pNode.SelectNodes("RedactionCode"))
        {
            string name = sNode.Attributes.GetNamedItem("Name").Value;
            Entries.Add(new RedactionCodeEntry(this, name));
        }
    }

    /// <summary>
    /// Order of entries is kept, so saving and parsing again gives the same name and code order.
    /// The writer belongs to the caller and is not flushed or closed here.
    /// </summary>
    public void Save(XmlWriter pXmlTextWriter)
    {
        pXmlTextWriter.WriteStartElement("RedactionSet");
        pXmlTextWriter.WriteAttributeString("Name", Name);
        foreach (RedactionCodeEntry e in Entries)
        {
            pXmlTextWriter.WriteStartElement("RedactionCode");
            pXmlTextWriter.WriteAttributeString("Name", e.Value);
            pXmlTextWriter.WriteEndElement();
        }
        pXmlTextWriter.WriteEndElement();
    }

    public string Name { get; set; }
    public List<RedactionCodeEntry> Entries { get; private set; }

    public override string ToString()
    {
        return Name;
    }

    /// <summary>
    /// Only the name and code strings are copied; the new entries point to the new set, not to this
    /// one.
    /// </summary>
    public RedactionCodeSet Clone()
    {
        string[] codes = new string[Entries.Count];
        for (int i = 0; i < Entries.Count; i++)
        {
            codes[i] = Entries[i].Value;
        }
        return new RedactionCodeSet(Name, codes);
    }
}
