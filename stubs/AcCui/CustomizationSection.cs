// Stand-in for AutoCAD's Autodesk.AutoCAD.Customization.CustomizationSection (AcCui.dll): AutoCAD is a host program
// and is not rebuilt. Only the members that 228_MirilixCUIInvoker and 098's, 219's and 190's add-ins call. A section is kept as a small XML file
// (<CustomizationSection><PartialCuiFile FileName="..."/>...</CustomizationSection>) that lists its partial menus.
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.Customization
{
    public class CustomizationSection
    {
        private readonly string _file;
        private readonly XDocument _doc;

        public CustomizationSection(string fileName)
        {
            _file = fileName;
            _doc = File.Exists(fileName) && new FileInfo(fileName).Length > 0 ? XDocument.Load(fileName) : new XDocument(new XElement("CustomizationSection"));
        }

        public bool IsModified { get; private set; }

        /// <summary>The file's menu group (its MenuGroup node, made when the file has none).</summary>
        public MenuGroup MenuGroup
        {
            get
            {
                XElement group = _doc.Root.Element("MenuGroup");
                if (group == null) _doc.Root.Add(group = new XElement("MenuGroup"));
                return new MenuGroup(group);
            }
        }

        /// <summary>The name of the file's menu group.</summary>
        public string MenuGroupName => MenuGroup.Name;

        /// <summary>The element with the given UID anywhere in the menu group, or null.</summary>
        public object LookupElement(string elementId)
        {
            XElement node = _doc.Root.Descendants().FirstOrDefault(e => (string)e.Attribute("UID") == elementId);
            return node == null ? null : CustomizationElement.From(node, MenuGroup);
        }

        private bool Has(string file) => _doc.Root.Elements("PartialCuiFile").Any(e => string.Equals((string)e.Attribute("FileName"), file, StringComparison.OrdinalIgnoreCase));

        /// <summary>Adds a partial menu file; false when it is already there.</summary>
        public bool AddPartialMenu(string fileName)
        {
            if (Has(fileName)) return false;
            _doc.Root.Add(new XElement("PartialCuiFile", new XAttribute("FileName", fileName)));
            IsModified = true;
            return true;
        }

        /// <summary>Removes a partial menu by its file name; false when it is not there.</summary>
        public bool RemovePartialMenu(string fileName, string menuGroupName)
        {
            var e = _doc.Root.Elements("PartialCuiFile").FirstOrDefault(x => string.Equals((string)x.Attribute("FileName"), fileName, StringComparison.OrdinalIgnoreCase));
            if (e == null) return false;
            e.Remove();
            IsModified = true;
            return true;
        }

        /// <summary>Removes a partial menu given as its own section (the form AutoCAD 2010 takes).</summary>
        public bool RemovePartialMenu(CustomizationSection partial)
        {
            return RemovePartialMenu(partial._file, null);
        }

        public bool Save()
        {
            _doc.Save(_file);
            IsModified = false;
            return true;
        }
    }
}
