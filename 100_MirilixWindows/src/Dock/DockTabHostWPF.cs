using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Framework.Dock;

namespace Mirilix.Windows.Dock
{
    /// <summary>
    /// A dock tab whose content is a WPF element, hosted to fill the tab. Its settings are read as
    /// an XElement and written through an XmlWriter: the dock's XmlNode and XmlTextWriter calls are
    /// handed to those overloads, which tabs built on this one override, and they hand the settings
    /// on to the dock tab's own.
    /// </summary>
    public class DockTabHostWPF : DockTab
    {
        private readonly ElementHost _host;

        public DockTabHostWPF(System.Windows.UIElement pWpfElement)
        {
            _host = new ElementHost();
            _host.Dock = DockStyle.Fill;
            _host.Child = pWpfElement;
            Controls.Add(_host);
        }

        public override void LoadUserSettings(XmlNode pXmlNode)
        {
            LoadUserSettings(XElement.Parse(pXmlNode.OuterXml));
        }

        public override void SaveUserSettings(XmlTextWriter pXmlTextWriter)
        {
            SaveUserSettings((XmlWriter) pXmlTextWriter);
        }

        public virtual void LoadUserSettings(XElement pXel)
        {
            XmlDocument document = new XmlDocument();
            using (XmlReader reader = pXel.CreateReader())
            {
                base.LoadUserSettings(document.ReadNode(reader));
            }
        }

        public virtual void SaveUserSettings(XmlWriter pXmlWriter)
        {
            // The dock tab's own settings go through a text writer; the dock always saves through one.
            if (pXmlWriter is XmlTextWriter xmlTextWriter)
            {
                base.SaveUserSettings(xmlTextWriter);
            }
        }
    }
}
