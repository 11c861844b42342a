/*
 * Reads and writes an XML add-in manifest whose root is RevitAddIns, holding one RevitAddinNode
 * per child element. LoadFromXMLFile builds a RevitAddinsFileIO from a file and keeps its path in
 * XMLFile. The register and unregister methods then change the in-memory list and write it back to
 * that same path through Save2XMLFile, or delete the file when unregistering leaves the list
 * empty. Lookups by class name and assembly path ignore case through ToLower, while IsYearMatch
 * compares the year exactly. Read and write failures are swallowed and show up only as an empty
 * list or a false result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;

namespace Mirilix.Admin.Library.Plugin.RevitAddinsIO
{
    /// <summary>
    /// Holds one add-in entry. Each field except the assembly path starts with a preset value, so
    /// entries built in code, and entries read from a file that lacks some elements, still write
    /// out a complete AddIn element. The assembly path stays null until it is set.
    /// </summary>
    public class RevitAddinNode
    {
        protected string m_sType = "Application";
        protected string m_sName = "MirilixAddin";
        protected string m_sFullClassName = "Mirilix.WelvoDor.RevitAddin";
        protected string m_sAssemblyPath;
        protected string m_sClientID = "B6544B6B-FB30-4F7E-B6E9-1081323A90E4";
        protected string m_sVendorID = "SOLDARIX";
        protected string m_sVendorDescription = "Mirilix Revit Plugin";
        /// <summary>
        /// Empty by default, and Save2XMLFile still writes it as an empty Year element.
        /// </summary>
        protected string m_sYear = "";

        public string Type
        {
            get { return m_sType; }
            set { m_sType = value; }
        }

        public string Name
        {
            get { return m_sName; }
            set { m_sName = value; }
        }

        public string FullClassName
        {
            get { return m_sFullClassName; }
            set { m_sFullClassName = value; }
        }

        public string AssemblyPath
        {
            get { return m_sAssemblyPath; }
            set { m_sAssemblyPath = value; }
        }

        public string ClientID
        {
            get { return m_sClientID; }
            set { m_sClientID = value; }
        }

        public string VendorID
        {
            get { return m_sVendorID; }
            set { m_sVendorID = value; }
        }

        public string VendorDescription
        {
            get { return m_sVendorDescription; }
            set { m_sVendorDescription = value; }
        }

        public string Year
        {
            get { return m_sYear; }
            set { m_sYear = value; }
        }
    }

    public class RevitAddinsFileIO
    {
        protected string m_sXMLFile = string.Empty;
        /// <summary>
        /// The list that every other method reads and changes; LoadFromXMLFile always sets a fresh
        /// one, though the setter and the null checks below allow null.
        /// </summary>
        protected List<RevitAddinNode> m_oRevitAddinNodes = new List<RevitAddinNode>();

        public string XMLFile
        {
            get { return m_sXMLFile; }
            set { m_sXMLFile = value; }
        }

        public List<RevitAddinNode> RevitAddinNodes
        {
            get { return m_oRevitAddinNodes; }
            set { m_oRevitAddinNodes = value; }
        }

        public RevitAddinsFileIO()
        {
        }

        /// <summary>
        /// Never returns null, and parsing never throws out of here: a missing file, text that is
        /// not XML, or a document without a RevitAddIns root all give a manager with an empty list.
        /// The path is kept in every case, so a later register writes a new file there. Each
        /// element is added to the list before its fields are read, so a failure partway keeps the
        /// nodes already filled.
        /// </summary>
        public static RevitAddinsFileIO LoadFromXMLFile(string xmlFileName)
        {
            RevitAddinsFileIO manager = new RevitAddinsFileIO();
            List<RevitAddinNode> addInNodes = new List<RevitAddinNode>();
            manager.RevitAddinNodes = addInNodes;
            manager.XMLFile = xmlFileName;

            if (!System.IO.File.Exists(xmlFileName))
            {
                return manager;
            }

            try
            {
                string fileContent = System.IO.File.ReadAllText(xmlFileName);
                System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
                // With no resolver, DTDs and external entities named by the file are not fetched
                // while loading.
                xmlDoc.XmlResolver = null;
                xmlDoc.LoadXml(fileContent);
                var addInsNodeList = xmlDoc.SelectNodes("/RevitAddIns");
                if (addInsNodeList == null)
                {
                    return manager;
                }

                // Every element child of the root becomes an add-in, whatever its name. A missing
                // root makes the indexer fail, and that failure ends up in the catch block below.
                var addInNodeList = addInsNodeList[0].ChildNodes;

                if (addInNodeList != null)
                {
                    foreach (XmlNode revitAddInNode in addInNodeList)
                    {
                        // Comments, whitespace and text between add-in elements are skipped so
                        // they do not become empty entries.
                        if (revitAddInNode.NodeType != XmlNodeType.Element)
                        {
                            continue;
                        }

                        RevitAddinNode addinNode = new RevitAddinNode();
                        addInNodes.Add(addinNode);

                        // Only the Type attribute comes from the element itself; its children
                        // supply the rest, and any child that is absent leaves the preset from
                        // RevitAddinNode in place.
                        var attrType = revitAddInNode.Attributes["Type"];
                        if (attrType != null)
                        {
                            addinNode.Type = attrType.InnerText;
                        }

                        // A bare name selects direct children, so when several Name children exist
                        // the first one wins.
                        XmlNode node = revitAddInNode.SelectSingleNode("Name");
                        if (node != null)
                        {
                            addinNode.Name = node.InnerText;
                        }

                        node = revitAddInNode.SelectSingleNode("FullClassName");
                        if (node != null)
                        {
                            addinNode.FullClassName = node.InnerText;
                        }

                        node = revitAddInNode.SelectSingleNode("Assembly");
                        if (node != null)
                        {
                            addinNode.AssemblyPath = node.InnerText;
                        }

                        node = revitAddInNode.SelectSingleNode("ClientId");
                        if (node != null)
                        {
                            addinNode.ClientID = node.InnerText;
                        }

                        node = revitAddInNode.SelectSingleNode("VendorId");
                        if (node != null)
                        {
                            addinNode.VendorID = node.InnerText;
                        }

                        node = revitAddInNode.SelectSingleNode("VendorDescription");
                        if (node != null)
                        {
                            addinNode.VendorDescription = node.InnerText;
                        }

                        node = revitAddInNode.SelectSingleNode("Year");
                        if (node != null)
                        {
                            addinNode.Year = node.InnerText;
                        }
                    }
                }
            }
            catch (System.Exception)
            {
            }

            return manager;
        }

        /// <summary>
        /// Builds the whole document as text and writes it in one call, so the file is replaced
        /// rather than merged. Each node becomes an AddIn element with its fields in a fixed order.
        /// A null list writes a root with no add-ins, and any write error gives false instead of an
        /// exception.
        /// </summary>
        public bool Save2XMLFile(string xmlFileName)
        {
            try
            {
                // Indentation is three spaces per level, not tab characters.
                string oneTab = "   ";
                string twoTab = oneTab + oneTab;

                StringBuilder sb = new StringBuilder();

                // The header declares the UTF-8 that WriteAllText writes.
                sb.AppendLine(@"<?xml version=""1.0"" encoding=""utf-8"" standalone=""no""?>");
                sb.AppendLine("<RevitAddIns>");

                if (m_oRevitAddinNodes != null)
                {
                    // add the addin node
                    foreach (RevitAddinNode addinNode in m_oRevitAddinNodes)
                    {
                        // Every AddIn is written with Type Application; the node's Type property
                        // is not read when saving.
                        sb.AppendLine(oneTab + @"<AddIn Type=""Application"">");


                        sb.Append(twoTab);
                        sb.AppendLine("<Name>" + addinNode.Name + "</Name>");

                        sb.Append(twoTab);
                        sb.AppendLine("<FullClassName>" + addinNode.FullClassName + "</FullClassName>");

                        sb.Append(twoTab);
                        sb.AppendLine("<Assembly>" + addinNode.AssemblyPath + "</Assembly>");

                        sb.Append(twoTab);
                        sb.AppendLine("<ClientId>" + addinNode.ClientID + "</ClientId>");

                        sb.Append(twoTab);
                        sb.AppendLine("<VendorId>" + addinNode.VendorID + "</VendorId>");

                        sb.Append(twoTab);
                        sb.AppendLine("<VendorDescription>" + addinNode.VendorDescription + "</VendorDescription>");

                        sb.Append(twoTab);
                        sb.AppendLine("<Year>" + addinNode.Year + "</Year>");

                        sb.AppendLine(oneTab + "</AddIn>");
                    }
                }

                sb.AppendLine("</RevitAddIns>");

                string contents = sb.ToString();

                System.IO.File.WriteAllText(xmlFileName, contents);
                return true;
            }
            catch (System.Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// True when some entry matches both class name and assembly path, ignoring case; for
        /// example Foo.App with C:\A.dll matches foo.app with c:\a.dll. A null argument matches
        /// only an entry whose value is also null, since ToLower is skipped on both sides.
        /// </summary>
        public bool AddinExists(string fullClassName, string assemblyPath)
        {
            if (m_oRevitAddinNodes == null || m_oRevitAddinNodes.Count == 0)
            {
                return false;
            }

            if (fullClassName != null)
            {
                fullClassName = fullClassName.ToLower();
            }

            if (assemblyPath != null)
            {
                assemblyPath = assemblyPath.ToLower();
            }

            foreach (RevitAddinNode addPluginNode in m_oRevitAddinNodes)
            {
                string pluginFullClassName = addPluginNode.FullClassName;
                if (pluginFullClassName != null)
                {
                    pluginFullClassName = pluginFullClassName.ToLower();
                }

                string pluginAssemblyPath = addPluginNode.AssemblyPath;
                if (pluginAssemblyPath != null)
                {
                    pluginAssemblyPath = pluginAssemblyPath.ToLower();
                }

                // We only look for fullclassname and assembly. 
                // We do not look for the year attribute. If the addin is found, we will not continue the registration.
                if (pluginFullClassName == fullClassName && pluginAssemblyPath == assemblyPath)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Exact, case-sensitive comparison against each entry's year, stopping at the first hit;
        /// an empty pYear matches any entry added without a year, since Year defaults to empty.
        /// </summary>
        public bool IsYearMatch(string pYear)
        {
            bool match = false;
            foreach (var pi in m_oRevitAddinNodes)
            {
                if (pi.Year == pYear)
                {
                    match = true;
                    break;
                }
            }

            return match;
        }

        /// <summary>
        /// Removes at most the first entry whose class name matches, ignoring case, then persists
        /// the result: an empty list deletes the file, otherwise the file is rewritten. This
        /// happens even when nothing matched. The result is true only if an entry was removed and
        /// the write succeeded. A null list returns true without touching the file.
        /// </summary>
        public bool UnregisterAddin(string fullClassName)
        {
            bool removed = false;
            if (m_oRevitAddinNodes == null)
            {
                return true;
            }

            try
            {
                if (fullClassName != null)
                {
                    fullClassName = fullClassName.ToLower();
                }

                foreach (RevitAddinNode addPluginNode in m_oRevitAddinNodes)
                {
                    string pluginFullClassName = addPluginNode.FullClassName;
                    if (pluginFullClassName != null)
                    {
                        pluginFullClassName = pluginFullClassName.ToLower();
                    }

                    if (pluginFullClassName != fullClassName)
                    {
                        continue;
                    }

                    // Changing the list inside the foreach works only because the loop breaks
                    // right after; going on would make the enumerator throw.
                    m_oRevitAddinNodes.Remove(addPluginNode);
                    removed = true;
                    break;
                }

                if (m_oRevitAddinNodes.Count == 0)
                {
                    // delete xml file
                    System.IO.File.Delete(this.m_sXMLFile);
                }
                else
                {
                    // save to file
                    if (!Save2XMLFile(m_sXMLFile))
                    {
                        removed = false;
                    }
                }
            }
            catch (Exception ex)
            {
                removed = false;
                AdminManager.log.Err("RevitAddinsFileIO::UnregisterAddin", "", ex);
            }



            return removed;
        }

        /// <summary>
        /// Returns false without writing when AddinExists already finds the same class and
        /// assembly. Fields other than class, assembly and year take the presets of RevitAddinNode.
        /// </summary>
        public bool RegisterAddin(string fullClassName, string assemblyPath, string pYear = "")
        {
            bool exists = AddinExists(fullClassName, assemblyPath);
            if (exists)
            {
                return false;
            }

            RevitAddinNode addPluginNode = new RevitAddinNode();
            addPluginNode.FullClassName = fullClassName;
            addPluginNode.AssemblyPath = assemblyPath;
            addPluginNode.Year = pYear;

            m_oRevitAddinNodes = new List<RevitAddinNode>();

            return RegisterAddin(addPluginNode);
        }

        /// <summary>
        /// Appends the node and saves to the path in XMLFile, so XMLFile must already be set,
        /// normally by LoadFromXMLFile. No duplicate check is made on this path.
        /// </summary>
        public bool RegisterAddin(RevitAddinNode newAddin)
        {
            if (newAddin == null)
            {
                return false;
            }

            if (m_oRevitAddinNodes == null)
            {
                m_oRevitAddinNodes = new List<RevitAddinNode>();
            }

            m_oRevitAddinNodes.Add(newAddin);

            return Save2XMLFile(m_sXMLFile);
        }
    }
}
