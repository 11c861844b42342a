/*
 * Holds a URI together with an optional DMS path. Both are URL-encoded into the KEY_URI and "DMS"
 * XML elements and read back with the matching decode. CreateAction builds a URI action on the
 * active document and includes the DMS path only when one is stored. FileName reports the DMS
 * path, not the URI.
 */
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities;
using DradeZa.Actions;
using static Mirilix.Windows.Dialogs.Actions.AActionItem;

namespace Mirilix.Windows.Dialogs.Actions
{
    using Redline = Mirilix.Framework.Redline;

    internal class ActionURIItem : AActionItem
    {
        private string m_sURI;
        private string m_sDMSPath;

        public ActionURIItem(string pURI, string pDMSPath)
        {
            m_sURI       = pURI;
            m_sDMSPath   = pDMSPath;
        }

        public ActionURIItem(XElement pXel)
            : base(pXel)
        {
        }

        public ActionURIItem(XmlNode pNode)
            : base(pNode)
        {
        }

        public string URI
        {
            get { return m_sURI; }
        }

        public string DMSPath
        {
            get { return m_sDMSPath; }
        }

        /// <summary>
        /// Null when the item has no DMS path.
        /// </summary>
        public override string FileName => this.DMSPath;

        #region AActionItem Overrides

        /// <summary>
        /// A missing element leaves the matching field null.
        /// </summary>
        public override void Load(XElement pXel)
        {
            XElement element     = pXel.Element(KEY_URI);
            m_sURI               = element != null ? WebUtil.BBUrlDecode(element.Value, true) : null;

            element              = pXel.Element("DMS");
            m_sDMSPath           = element != null ? WebUtil.BBUrlDecode(element.Value, true) : null;
        }

        /// <summary>
        /// An element without a child node, such as an empty one, is read as null.
        /// </summary>
        public override void Load(XmlNode pNode)
        {
            XmlNode node = pNode.SelectSingleNode(KEY_URI);

            if (node != null && node.FirstChild != null)
                m_sURI = WebUtil.BBUrlDecode(node.FirstChild.Value, true);
            else
                m_sURI = null;

            node = pNode.SelectSingleNode("DMS");

            if (node != null && node.FirstChild != null)
                m_sDMSPath = WebUtil.BBUrlDecode(node.FirstChild.Value, true);
            else
                m_sDMSPath = null;
        }

        public override string Name
        {
            get { return KEY_URI; }
        }

        /// <summary>
        /// Null or empty values are left out entirely rather than written as empty elements. Load
        /// therefore reads them back as null.
        /// </summary>
        public override void Save(XmlWriter pXmlTextWriter)
        {
            if (!string.IsNullOrEmpty(m_sURI))
                pXmlTextWriter.WriteElementString(KEY_URI, WebUtil.BBUrlEncode(m_sURI));

            if (!string.IsNullOrEmpty(m_sDMSPath))
                pXmlTextWriter.WriteElementString("DMS", WebUtil.BBUrlEncode(m_sDMSPath));

            base.Save(pXmlTextWriter);
        }

        /// <summary>
        /// Both an active document and a non-empty URI are required. With a DMS path, EditDMS
        /// receives the path and the URI; otherwise Edit receives the URI alone.
        /// </summary>
        public override AAction CreateAction()
        {
            var doc = Redline.Core.ActiveDocument;

            if (doc != null && !string.IsNullOrEmpty(m_sURI))
            {
                var act = AAction.CreateAction(doc, AAction.ActionTypeEnu.URI) as ActionURI;

                if (!string.IsNullOrEmpty(m_sDMSPath))
                    act.EditDMS(m_sDMSPath, m_sURI);
                else
                    act.Edit(m_sURI);

                return act;
            }

            return null;
        }

        #endregion AActionItem Overrides
    }
}
