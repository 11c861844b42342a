// Stand-in for AutoCAD's customization library AcCui.dll (Autodesk.AutoCAD.Customization): the elements of a
// customization file's menu group (ribbon tabs and rows, macros, pop menus, toolbars), as the AutoCAD add-ins
// read and remove them. Each element is kept as a node of the section's XML file, found by its UID attribute;
// what the add-in changes or removes is changed in that file when the section is saved.
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Linq;

namespace Autodesk.AutoCAD.Customization
{
    public abstract class CustomizationElement
    {
        internal readonly XElement Node;
        internal CustomizationElement(XElement node) { Node = node; }
        public string ElementID => (string)Node.Attribute("UID");
        public override bool Equals(object obj) => obj is CustomizationElement other && other.Node == Node;
        public override int GetHashCode() => Node.GetHashCode();

        internal static CustomizationElement From(XElement node, MenuGroup group)
        {
            switch (node.Name.LocalName)
            {
                case "RibbonTabSource": return new RibbonTabSource(node);
                case "RibbonRow": return new RibbonRow(node);
                case "RibbonItem": return new RibbonItem(node);
                case "MenuMacro": return new MenuMacro(node);
                case "PopMenu": return new PopMenu(node);
                case "PopMenuItem": return new PopMenuItem(node);
                case "Toolbar": return new Toolbar(node, group);
                default: return null;
            }
        }
    }

    /// <summary>A list of elements kept in step with their parent node: removing one removes its node.</summary>
    public class CustomizationCollection<T> : Collection<T> where T : CustomizationElement
    {
        private readonly XElement _parent;
        internal CustomizationCollection(XElement parent, System.Func<XElement, T> make, string name)
        {
            _parent = parent;
            foreach (XElement e in parent.Elements(name).ToList())
                base.InsertItem(Count, make(e));
        }
        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            if (item.Node.Parent == null) _parent.Add(item.Node);
        }
        protected override void RemoveItem(int index)
        {
            this[index].Node.Remove();
            base.RemoveItem(index);
        }
    }

    public class MenuGroup
    {
        internal readonly XElement Node;
        internal MenuGroup(XElement node) { Node = node; }
        public string Name => (string)Node.Attribute("Name");
        public RibbonRoot RibbonRoot => new RibbonRoot(Node);
        public CustomizationCollection<Toolbar> Toolbars => new CustomizationCollection<Toolbar>(Node, e => new Toolbar(e, this), "Toolbar");
    }

    public class RibbonRoot
    {
        private readonly XElement _node;
        internal RibbonRoot(XElement node) { _node = node; }
        public CustomizationCollection<RibbonTabSource> RibbonTabSources => new CustomizationCollection<RibbonTabSource>(_node, e => new RibbonTabSource(e), "RibbonTabSource");
    }

    /// <summary>The aliases of an element, one Alias node each.</summary>
    public class AliasList : Collection<string>
    {
        private readonly XElement _node;
        internal AliasList(XElement node)
        {
            _node = node;
            foreach (XElement a in node.Elements("Alias")) base.InsertItem(Count, a.Value);
        }
        protected override void InsertItem(int index, string item)
        {
            base.InsertItem(index, item);
            _node.Add(new XElement("Alias", item));
        }
    }

    public class RibbonTabSource : CustomizationElement
    {
        internal RibbonTabSource(XElement node) : base(node) { Aliases = new AliasList(node); }
        public string Text => (string)Node.Attribute("Text");
        public AliasList Aliases { get; }
    }

    public class RibbonItem : CustomizationElement
    {
        internal RibbonItem(XElement node) : base(node) { }
        public string Text => (string)Node.Attribute("Text");
    }

    public class RibbonRow : CustomizationElement
    {
        internal RibbonRow(XElement node) : base(node) { Items = new CustomizationCollection<RibbonItem>(node, e => new RibbonItem(e), "RibbonItem"); }
        public CustomizationCollection<RibbonItem> Items { get; }
    }

    public class Macro
    {
        private readonly XElement _node;
        internal Macro(XElement node) { _node = node; }
        public string Command
        {
            get { return (string)_node.Attribute("Command"); }
            set { _node.SetAttributeValue("Command", value); }
        }
    }

    public class MacroGroup
    {
        internal MacroGroup(XElement node) { MenuMacros = new CustomizationCollection<MenuMacro>(node, e => new MenuMacro(e), "MenuMacro"); }
        public CustomizationCollection<MenuMacro> MenuMacros { get; }
    }

    public class MenuMacro : CustomizationElement
    {
        internal MenuMacro(XElement node) : base(node) { macro = new Macro(node); }
        public Macro macro { get; }
        public MacroGroup Parent => new MacroGroup(Node.Parent);
    }

    public abstract class PopMenuItemBase : CustomizationElement
    {
        internal PopMenuItemBase(XElement node) : base(node) { }
    }

    public class PopMenuItem : PopMenuItemBase
    {
        internal PopMenuItem(XElement node) : base(node) { }
    }

    public class PopMenu : CustomizationElement
    {
        internal PopMenu(XElement node) : base(node) { PopMenuItems = new CustomizationCollection<PopMenuItemBase>(node, e => new PopMenuItem(e), "PopMenuItem"); }
        public CustomizationCollection<PopMenuItemBase> PopMenuItems { get; }
    }

    public class Toolbar : CustomizationElement
    {
        private readonly MenuGroup _parent;
        internal Toolbar(XElement node, MenuGroup parent) : base(node) { _parent = parent; }
        public MenuGroup Parent => _parent;
    }
}
