/*
 * Reads, edits and rewrites an XML manifest that lists add-in entries, each held as a
 * RevitAddinNode with type, name, class, assembly, client and vendor IDs, vendor description and
 * year. LoadFromXMLFile builds an instance from a file path and keeps that path in XMLFile. The
 * register and unregister methods change the in-memory list and then write it back to that same
 * path through Save2XMLFile, or delete the file when unregistering leaves no entries. Lookups
 * compare class name and assembly path ignoring case, while the year check compares exactly.
 * Errors during load and save are caught, so callers get partial lists or false results rather
 * than exceptions.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.IO;
using System.Xml;
using System.Text;

namespace Mirilix.Admin.Library.Plugin.RevitAddinsIO
{
    public class RevitAddinsFileIO
    {
        // Properties
        public string XMLFile
        {
            get
            {
                return m_sXMLFile;
            }

            set
            {
                m_sXMLFile = value;
            }
        }

        /// <summary>
        /// Target path for saves and for the delete in UnregisterAddin; it stays empty until it is
        /// set directly or by LoadFromXMLFile.
        /// </summary>
        protected string m_sXMLFile = string.Empty;

        public List<RevitAddinNode> RevitAddinNodes
        {
            get
            {
                return m_oRevitAddinNodes;
            }

            set
            {
                m_oRevitAddinNodes = value;
            }
        }
        /// <summary>
        /// Starts as an empty list rather than null, but the setter and RegisterAddin's string
        /// overload can replace it; the save, lookup and register methods check it for null before
        /// use.
        /// </summary>
        protected List<RevitAddinNode> m_oRevitAddinNodes = new List<RevitAddinNode>();

        // Constructors
        public RevitAddinsFileIO()
        {
        }

        // Methods
        public static RevitAddinsFileIO LoadFromXMLFile(string xmlFileName)
        {
            // The returned object carries the path and a fresh list before any early return, so
            // even a missing or unreadable file yields an instance whose later saves go to that
            // path.
            RevitAddinsFileIO ioRevitAddinsFile = new RevitAddinsFileIO();
            List<RevitAddinNode> revitAddinNodes = new List<RevitAddinNode>();
            ioRevitAddinsFile.RevitAddinNodes = revitAddinNodes;
            ioRevitAddinsFile.XMLFile = xmlFileName;
            // A missing file is not an error: the caller gets an empty list and can register
            // entries, and the save then creates the file.
            if (File.Exists(xmlFileName) == false)
                return ioRevitAddinsFile;

            // Any parse failure ends loading silently. Entries read before the failure stay in the
            // list, and so does the entry being read, because each one is added before its fields
            // are filled.
            try
            {
                string xmlString = System.IO.File.ReadAllText(xmlFileName);
                XmlDocument xDoc = new XmlDocument();
                xDoc.LoadXml(xmlString);

                // Selects the root element only when it has the name given in the path; only the
                // first match's children are read.
                XmlNodeList xAddins = xDoc.SelectNodes("/RevitAddIns");
                if (xAddins == null) { return ioRevitAddinsFile; }

                XmlNodeList xAddinNodes = xAddins[0].ChildNodes;
                if (xAddinNodes != null)
                {
                    XmlNode xNode;
                    foreach (XmlNode xAddin in xAddinNodes)
                    {
                        // Skips comments, whitespace and text nodes. The element name is not
                        // checked, so any child element becomes an entry.
                        if (xAddin.NodeType != XmlNodeType.Element) { continue; }
                        RevitAddinNode revitAddinNode = new RevitAddinNode();
                        revitAddinNodes.Add(revitAddinNode);

                        // Only element children reach this point, so Attributes is not null.
                        XmlAttribute xAttr = xAddin.Attributes["Type"];
                        if (xAttr != null) { revitAddinNode.Type = xAttr.InnerText; }

                        // Each field is looked up as a direct child of the entry by element name;
                        // a missing child leaves that field as the new RevitAddinNode set it.
                        xNode = xAddin.SelectSingleNode("Name");
                        if (xNode != null) { revitAddinNode.Name = xNode.InnerText; }

                        xNode = xAddin.SelectSingleNode("FullClassName");
                        if (xNode != null) { revitAddinNode.FullClassName = xNode.InnerText; }

                        xNode = xAddin.SelectSingleNode("Assembly");
                        if (xNode != null) { revitAddinNode.AssemblyPath = xNode.InnerText; }

                        xNode = xAddin.SelectSingleNode("ClientId");
                        if (xNode != null) { revitAddinNode.ClientID = xNode.InnerText; }

                        xNode = xAddin.SelectSingleNode("VendorId");
                        if (xNode != null) { revitAddinNode.VendorID = xNode.InnerText; }

                        xNode = xAddin.SelectSingleNode("VendorDescription");
                        if (xNode != null) { revitAddinNode.VendorDescription = xNode.InnerText; }

                        xNode = xAddin.SelectSingleNode("Year");
                        if (xNode != null) { revitAddinNode.Year = xNode.InnerText; }
                    }
                }
            }
            catch (Exception )
            {
            }
            return ioRevitAddinsFile;
        }

        /// <summary>
        /// Writes every entry with Type "Application" regardless of the stored Type value, and
        /// swallows all write errors, returning false for them.
        /// </summary>
        public bool Save2XMLFile(string xmlFileName)
        {
            try
            {
                // Three spaces per nesting level give one indent for each entry and two for its
                // fields.
                string sTab = "   ";
                string sTabTab = sTab + sTab;

                StringBuilder sb = new StringBuilder();
                // The text is built by hand; the declared encoding matches the UTF-8 bytes
                // WriteAllText produces.
                sb.AppendLine("<?xml version=\"1.0\" encoding=\"utf-8\" standalone=\"no\"?>");
                sb.AppendLine("<RevitAddIns>");
                if (m_oRevitAddinNodes != null)
                {
                    foreach (RevitAddinNode revitAddinNode in m_oRevitAddinNodes)
                    {
                        sb.AppendLine(sTab + "<AddIn Type=\"Application\">");
                        // SecurityElement.Escape turns &, <, >, quotes and apostrophes into
                        // entities, so a path like A&B is written as A&amp;B and reads back as A&B
                        // through InnerText on load. A null field escapes to null and writes an
                        // empty element.
                        sb.Append(sTabTab); sb.AppendLine("<Name>" + System.Security.SecurityElement.Escape(revitAddinNode.Name) + "</Name>");
                        sb.Append(sTabTab); sb.AppendLine("<FullClassName>" + System.Security.SecurityElement.Escape(revitAddinNode.FullClassName) + "</FullClassName>");
                        sb.Append(sTabTab); sb.AppendLine("<Assembly>" + System.Security.SecurityElement.Escape(revitAddinNode.AssemblyPath) + "</Assembly>");
                        sb.Append(sTabTab); sb.AppendLine("<ClientId>" + System.Security.SecurityElement.Escape(revitAddinNode.ClientID) + "</ClientId>");
                        sb.Append(sTabTab); sb.AppendLine("<VendorId>" + System.Security.SecurityElement.Escape(revitAddinNode.VendorID) + "</VendorId>");
                        sb.Append(sTabTab); sb.AppendLine("<VendorDescription>" + System.Security.SecurityElement.Escape(revitAddinNode.VendorDescription) + "</VendorDescription>");
                        sb.Append(sTabTab); sb.AppendLine("<Year>" + System.Security.SecurityElement.Escape(revitAddinNode.Year) + "</Year>");
                        sb.AppendLine(sTab + "</AddIn>");

                    }
                }
                sb.AppendLine("</RevitAddIns>");

                string sFile = sb.ToString(); 

                // WriteAllText creates or overwrites the whole file, so the written list replaces
                // whatever the file held before.
                System.IO.File.WriteAllText(xmlFileName, sFile);
                return true;
            }
            catch (Exception )
            {
                return false;
            }

        }

        public bool AddinExists(string fullClassName, string assemblyPath)
        {
            if (m_oRevitAddinNodes == null || m_oRevitAddinNodes.Count == 0) { return false; }

            // Lowercasing both sides makes the match ignore case, and nulls are kept as they are,
            // so a null argument matches only a stored null. For example, MyNs.App with C:\A.dll
            // matches a stored myns.app with c:\a.dll.
            if (fullClassName != null) { fullClassName = fullClassName.ToLower(); }
            if (assemblyPath != null) { assemblyPath = assemblyPath.ToLower(); }

            foreach (RevitAddinNode addinNode in m_oRevitAddinNodes)
            {
                string sFullClass = addinNode.FullClassName; if (sFullClass != null) { sFullClass = sFullClass.ToLower(); }
                string sAssembly = addinNode.AssemblyPath; if (sAssembly != null) { sAssembly = sAssembly.ToLower(); }
                // Class name and assembly path must both match, so the same class from a different
                // assembly counts as a separate entry.
                if ((sFullClass == fullClassName) && (sAssembly == assemblyPath))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any entry's Year matches; an empty list gives false.
        /// </summary>
        public bool IsYearMatch(string pYear)
        {
            bool bMatchExists = false;
            foreach (RevitAddinNode addinNode in m_oRevitAddinNodes)
            {
                // Exact, case-sensitive comparison, unlike the class and assembly lookups; the
                // loop stops at the first match.
                if (addinNode.Year == pYear) { bMatchExists = true; break; }
            }
            return bMatchExists;
        }

        /// <summary>
        /// Removes only the first entry whose class name matches, ignoring case, and returns
        /// false when nothing matched or the save failed.
        /// </summary>
        public bool UnregisterAddin(string fullClassName)
        {
            bool bRes = false;
            if (m_oRevitAddinNodes == null) { return true; }

            try
            {
                if (fullClassName != null) { fullClassName = fullClassName.ToLower(); }
                foreach (RevitAddinNode addinNode in m_oRevitAddinNodes)
                {
                    string sFullClass = addinNode.FullClassName; if (sFullClass != null) { sFullClass = sFullClass.ToLower(); }
                    if (sFullClass == fullClassName)
                    {
                        bRes = true;
                        // The break right after Remove leaves the loop before the enumerator moves
                        // on, because advancing it after the list has changed would throw.
                        m_oRevitAddinNodes.Remove(addinNode);
                        break;
                    }
                }
                // An empty list deletes the manifest instead of saving one with no entries. This
                // also happens when nothing matched, in which case the method still returns false.
                if (m_oRevitAddinNodes.Count == 0)
                {
                    System.IO.File.Delete(m_sXMLFile);
                }
                else
                {
                    if (!Save2XMLFile(m_sXMLFile)) { bRes = false; }
                }
            }
            catch (Exception xe1)
            {
                bRes = false;
                // Delete and save failures land here; they are logged and reported as false rather
                // than thrown.
                AdminManager.log.Err("RevitAddinsFileIO::UnregisterAddin", "", xe1);
            }

            return bRes;
        }

        public bool RegisterAddin(string fullClassName, string assemblyPath, string pYear = "", bool isLabs = false)
        {
            // A class and assembly pair that is already listed is rejected before anything is
            // written, returning false.
            bool bExists = AddinExists(fullClassName, assemblyPath);
            if (bExists) { return false; }

            RevitAddinNode newAdd = new RevitAddinNode
            {
                FullClassName = fullClassName,
                AssemblyPath = assemblyPath,
                Type = "Application",
                Year = pYear,
                VendorID = "SOLDARIX",
                VendorDescription = "Mirilix Revit Plugin"
            };

            // The flag chooses one of two fixed name and client ID pairs, which are written to the
            // file unchanged.
            if (isLabs)
            {
                newAdd.Name = "MirilixLabsAddin";
                newAdd.ClientID = "0F811434-22C4-4B9D-8BE1-30F95EC1161B";
            }
            else
            {
                newAdd.Name = "MirilixAddin";
                newAdd.ClientID = "B6544B6B-FB30-4F7E-B6E9-1081323A90E4";
            }

            m_oRevitAddinNodes = new List<RevitAddinNode>();
            return RegisterAddin(newAdd);
        }

        public bool RegisterAddin(RevitAddinNode newAddin)
        {
            // A null node returns false without touching the list or the file.
            if (newAddin == null) { return false; }
            if (m_oRevitAddinNodes == null )
            {
                m_oRevitAddinNodes = new List<RevitAddinNode>();
            }
            // This overload performs no duplicate check; only the string overload calls
            // AddinExists first.
            m_oRevitAddinNodes.Add(newAddin);
            // Returns false if saving fails; Save2XMLFile swallows its own errors.
            return Save2XMLFile(m_sXMLFile);
        }
    }

}
