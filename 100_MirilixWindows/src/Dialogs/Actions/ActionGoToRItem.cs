/*
 * Holds the target of a go-to action. The target is a file path, a relative flag, a destination
 * type, a page index, optional numeric parameters and an optional named destination. The item is
 * filled from an existing ActionGoToR or ActionGoTo, from explicit values, or from XML through
 * either Load overload, and Save writes the same fields back out. CreateAction turns the stored
 * data into a live action on the active document. It builds a local Goto when the stored file is
 * the active document and a GotoR to the stored file otherwise. Missing data falls back to XYZ,
 * page -1 and null parameters.
 */
using System;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Actions;
using DradeZa.Util;
using Mirilix.Windows.DMS;
using DMSManager = Mirilix.Framework.DMS.DMSManager;
using static DradeZa.Actions.Destination;
using static Mirilix.Windows.Dialogs.Actions.AActionItem;

namespace Mirilix.Windows.Dialogs.Actions
{
    using Redline = Mirilix.Framework.Redline;

    internal class ActionGoToRItem : AActionItem
    {
        private string m_sFileName;
        private bool m_bIsRelative;
        private DestinationTypeEnu m_eDestination;
        /// <summary>
        /// A value of -1 means no page is known. Save then omits the Page element, and CreateAction
        /// returns null whenever a document is active.
        /// </summary>
        private int m_iPage;
        /// <summary>
        /// Null when the destination carries no parameters. Save writes one Param element per value
        /// in array order, and Load rebuilds the array in that same order.
        /// </summary>
        private float[] m_oParams;
        /// <summary>
        /// Set only by the two constructors that take an existing action. When it is non-null,
        /// CreateAction uses it in preference to the page and parameters.
        /// </summary>
        private string m_sNamedDest;

        /// <summary>
        /// The defaults are assigned before the remote document is loaded. If loading fails or
        /// there is no destination, the item still keeps the file name and relative flag, with XYZ,
        /// page -1 and no parameters.
        /// </summary>
        public ActionGoToRItem(ActionGoToR pActionGoToR, Document pClosedDoc = null)
        {
            m_sFileName    = pActionGoToR.RemoteFullFileName(true);
            // The item counts as relative when the stored remote name is relative or when the
            // action reports a temporary relative path.
            m_bIsRelative  = Win32Util.IsRelative(pActionGoToR.RemoteFileName) || pActionGoToR.HasTempRelative();
            m_eDestination = DestinationTypeEnu.XYZ;
            m_iPage        = -1;
            m_oParams      = null;

            Document remoteDoc;
            if (pActionGoToR.TryLoadRemoteDocument(out remoteDoc, pClosedDoc))
            {
                var destination = pActionGoToR.RemoteDestination;
                if (destination != null)
                {
                    m_sNamedDest   = null;
                    // The loaded remote document is passed in so the named destination is looked
                    // up in that file. Whatever the call returns, its out value is what the field
                    // keeps.
                    pActionGoToR.TryGetNamedDestination(remoteDoc, out m_sNamedDest);

                    m_eDestination = destination.DesintationType;
                    // A destination without a page object yields -1 rather than throwing.
                    m_iPage        = destination.Page?.Index ?? -1;
                    m_oParams      = destination.Params;
                }
            }
        }

        /// <summary>
        /// A local go-to has no remote file of its own, so the relative flag defaults to true. The
        /// file name is taken from the destination's document when a destination exists.
        /// </summary>
        public ActionGoToRItem(ActionGoTo pActionGoTo)
        {
            m_eDestination = DestinationTypeEnu.XYZ;
            m_iPage        = -1;
            m_oParams      = null;
            m_sFileName    = null;
            m_bIsRelative  = true;

            var destination = pActionGoTo.Destination;
            if (destination != null)
            {
                m_sNamedDest = null;
                pActionGoTo.TryGetNamedDestination(out m_sNamedDest);

                m_eDestination = destination.DesintationType;
                m_sFileName    = destination.Document.FileName;
                if (m_sFileName != null)
                    m_sFileName = Path.GetFullPath(m_sFileName);

                m_iPage   = destination.Page?.Index ?? -1;
                m_oParams = destination.Params;
            }
        }

        /// <summary>
        /// No named destination is set here, so CreateAction always builds from the page and
        /// parameters for items made this way.
        /// </summary>
        public ActionGoToRItem(string pFileName, bool pIsRelative, DestinationTypeEnu pDestination, int pPage, float[] pParams)
        {
            m_sFileName    = pFileName;
            m_bIsRelative  = pIsRelative;
            m_eDestination = pDestination;
            m_iPage        = pPage;
            m_oParams      = pParams;
        }

        public ActionGoToRItem(XElement pXel)
            : base(pXel)
        {
        }

        public ActionGoToRItem(XmlNode pNode)
            : base(pNode)
        {
        }

        public override string FileName
        {
            get { return m_sFileName; }
        }

        public bool IsRelative
        {
            get { return m_bIsRelative; }
        }

        public DestinationTypeEnu DestinationType
        {
            get { return m_eDestination; }
        }

        public int PageIndex
        {
            get { return m_iPage; }
        }

        public float[] Params
        {
            get { return m_oParams; }
        }

        public string TryGetNamedDestination
        {
            get { return m_sNamedDest; }
        }

        #region AActionItem Overrides

        /// <summary>
        /// Relative is written as "True" or "False" and Destination as the enum name, which is the
        /// form bool.Parse and Enum.Parse in Load expect. Parameters use PDFUtil.NFI so the text
        /// parses back identically regardless of the current culture. The base data follows these
        /// elements.
        /// </summary>
        public override void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("Path",        WebUtil.BBUrlPathEncode(m_sFileName));
            pXmlTextWriter.WriteElementString("Relative",    m_bIsRelative.ToString());
            pXmlTextWriter.WriteElementString("Destination", m_eDestination.ToString());
            if (m_iPage >= 0)
                pXmlTextWriter.WriteElementString("Page", m_iPage.ToString());

            if (m_oParams != null)
            {
                foreach (float idx in m_oParams)
                {
                    pXmlTextWriter.WriteElementString("Param", idx.ToString(PDFUtil.NFI));
                }
            }

            base.Save(pXmlTextWriter);
        }

        /// <summary>
        /// Each missing element falls back to a default: null path, false, XYZ or -1. Text that is
        /// present but malformed makes the Parse calls throw.
        /// </summary>
        public override void Load(XElement pXel)
        {
            XElement element = pXel.Element("Path");
            m_sFileName      = element != null ? WebUtil.BBUrlDecode(element.Value, true) : null;

            element         = pXel.Element("Relative");
            m_bIsRelative   = element != null ? bool.Parse(element.Value) : false;

            element         = pXel.Element("Destination");
            m_eDestination  = element != null ? (DestinationTypeEnu)Enum.Parse(typeof(DestinationTypeEnu), element.Value) : DestinationTypeEnu.XYZ;

            element         = pXel.Element("Page");
            m_iPage         = element != null ? int.Parse(element.Value) : -1;

            // Count() enumerates the sequence, and the array is then sized and filled in document
            // order.
            var temp = pXel.Elements("Param");
            if (temp != null && temp.Count() > 0)
            {
                m_oParams = new float[temp.Count()];
                int i = 0;

                foreach (var node in temp)
                {
                    var value = float.Parse(node.Value, PDFUtil.NFI);
                    m_oParams[i++] = value;
                }
            }
        }

        /// <summary>
        /// Same rules as the XElement overload, but an element counts only when it has a first
        /// child node. An empty element such as &lt;Page/&gt; is treated as missing.
        /// </summary>
        public override void Load(XmlNode pNode)
        {
            XmlNode node    = pNode.SelectSingleNode("Path");
            if (node != null && node.FirstChild != null)
            {
                m_sFileName = WebUtil.BBUrlDecode(node.FirstChild.Value, true);
            }
            else
            {
                m_sFileName = null;
            }

            node          = pNode.SelectSingleNode("Relative");
            m_bIsRelative = node != null && node.FirstChild != null ? bool.Parse(node.FirstChild.Value) : false;

            node = pNode.SelectSingleNode("Destination");
            if (node != null && node.FirstChild != null)
            {
                m_eDestination = (DestinationTypeEnu)Enum.Parse(typeof(DestinationTypeEnu), node.FirstChild.Value);
            }
            else
            {
                m_eDestination = DestinationTypeEnu.XYZ;
            }

            node = pNode.SelectSingleNode("Page");
            if (node != null && node.FirstChild != null)
                m_iPage = int.Parse(node.FirstChild.Value);
            else
                m_iPage = -1;

            // The XPath "Param" selects only direct child elements of pNode.
            var nodeList = pNode.SelectNodes("Param");
            if (nodeList != null && nodeList.Count > 0)
            {
                m_oParams = new float[nodeList.Count];
                int i     = 0;

                foreach (XmlNode tmp in nodeList)
                {
                    var value = float.Parse(tmp.FirstChild.Value, PDFUtil.NFI);
                    m_oParams[i++] = value;
                }
            }
        }

        public override string Name
        {
            get { return KEY_GOTOR; }
        }

        public override AAction CreateAction()
        {
            // Without a file name there is nothing to point at, so no action is produced.
            if (string.IsNullOrEmpty(m_sFileName) == true)
            { return null; }

            var doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                // A known page index is required even when a named destination is stored.
                if (m_iPage < 0) return null;

                // A match is either a DMS document whose URI equals the stored name, or an exact
                // ordinal, case-sensitive file name match. C:\a.pdf and c:\A.pdf therefore do not
                // match and produce a GotoR.
                if ((doc.DMSDocument != null && DMSManager.GetURI(doc.FileName).Equals(m_sFileName))
                    || string.Equals(doc.FileName, m_sFileName))
                {
                    // The target is the active document itself, so a plain in-document Goto is
                    // built.
                    var act = AAction.CreateAction(doc, AAction.ActionTypeEnu.Goto) as ActionGoTo;

                    if (m_sNamedDest != null)
                        act.EditString(m_sNamedDest);
                    else
                        act.EditRaw(m_iPage, m_bIsRelative, m_eDestination, m_oParams);

                    return act;
                }
                else
                {
                    // The target is another file, so a remote go-to carrying the stored file name
                    // and relative flag is built.
                    var act = AAction.CreateAction(doc, AAction.ActionTypeEnu.GotoR) as ActionGoToR;

                    if (m_sNamedDest != null)
                    {
                        act.EditRaw(m_sNamedDest, m_sFileName, m_bIsRelative);
                    }
                    else
                        act.EditRaw(m_iPage, m_sFileName, m_bIsRelative, m_eDestination, m_oParams, true);
                    return act;
                }
            }

            // Reached only when no document is active.
            return null;
        }

        #endregion AActionItem Overrides
    }
}
