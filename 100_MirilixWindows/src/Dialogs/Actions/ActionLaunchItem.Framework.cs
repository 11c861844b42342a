/*
 * Holds the target path and relative flag of a launch action. The item is captured from an
 * existing ActionLaunch or from explicit values, and is stored as Path and Relative XML elements.
 * When captured, a relative path is made absolute against the source document's folder.
 * CreateAction goes through GetPath, which turns a path flagged relative back into one relative to
 * the active document's folder before passing it to the new launch action.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Actions;
using static Mirilix.Windows.Dialogs.Actions.AActionItem;

namespace Mirilix.Windows.Dialogs.Actions
{
    using Redline = Mirilix.Framework.Redline;

    internal class ActionLaunchItem : AActionItem
    {
        private string m_sFileName;
        private bool m_bIsRelative;

        public ActionLaunchItem(ActionLaunch pActionLaunch)
        {
            pActionLaunch.GetPath(out m_sFileName, out _);
            // The path counts as relative when it is relative as returned or when the action
            // reports a temporary relative path.
            m_bIsRelative  = Win32Util.IsRelative(m_sFileName) || pActionLaunch.HasTempRelative();

            if (m_bIsRelative == true)
            {
                // The base directory comes from the source document's BaseFileName. When that
                // yields no folder, the path is kept exactly as returned.
                string dir = Path.GetDirectoryName(((AAction)pActionLaunch).Document.BaseFileName);
                if (dir != null && dir != "")
                    m_sFileName = Win32Util.GetFullPath(dir, m_sFileName);
            }
        }

        public ActionLaunchItem(string pFileName, bool pIsRelative)
        {
            m_sFileName   = pFileName;
            m_bIsRelative = pIsRelative;
        }

        public ActionLaunchItem(XElement pXel)
            : base(pXel)
        {
        }

        public ActionLaunchItem(XmlNode pNode)
            : base(pNode)
        {
        }

        #region AActionItem Overrides

        /// <summary>
        /// Path is written first and Relative second, followed by the base data.
        /// </summary>
        public override void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString("Path",     WebUtil.BBUrlPathEncode(m_sFileName));
            pXmlTextWriter.WriteElementString("Relative", m_bIsRelative.ToString());

            base.Save(pXmlTextWriter);
        }

        /// <summary>
        /// A missing Path gives null and a missing Relative gives false, while malformed Relative
        /// text makes bool.Parse throw.
        /// </summary>
        public override void Load(XElement pXel)
        {
            XElement element = pXel.Element("Path");
            m_sFileName      = element != null ? WebUtil.BBUrlDecode(element.Value, true) : null;

            element          = pXel.Element("Relative");
            m_bIsRelative    = element != null ? bool.Parse(element.Value) : false;
        }

        /// <summary>
        /// An element with no child node, such as &lt;Path/&gt;, is treated as missing.
        /// </summary>
        public override void Load(XmlNode pNode)
        {
            XmlNode node = pNode.SelectSingleNode("Path");
            if (node != null && node.FirstChild != null)
                m_sFileName = WebUtil.BBUrlDecode(node.FirstChild.Value, true);
            else
                m_sFileName = null;

            node = pNode.SelectSingleNode("Relative");
            m_bIsRelative = node != null && node.FirstChild != null ? bool.Parse(node.FirstChild.Value) : false;
        }

        public override string Name
        {
            get { return KEY_LAUNCH; }
        }

        public override string FileName
        {
            get { return m_sFileName; }
        }

        public bool IsRelative
        {
            get { return m_bIsRelative; }
        }

        /// <summary>
        /// Returns null when the file name is empty or no document is active. Only the path from
        /// GetPath reaches Edit; the relative flag itself is not passed on.
        /// </summary>
        public override AAction CreateAction()
        {
            if (string.IsNullOrEmpty(m_sFileName) == true)
            { return null; }

            var doc = Redline.Core.ActiveDocument;
            if (doc != null)
            {
                var act = AAction.CreateAction(doc, AAction.ActionTypeEnu.Launch) as ActionLaunch;

                string fileName;
                bool isRelative;
                GetPath(doc, out fileName, out isRelative);

                act.Edit(fileName);
                return act;
            }

            return null;
        }

        /// <summary>
        /// When the flag is set, the stored path is expressed relative to the given document's
        /// folder. The current working directory is used when the document has no folder.
        /// </summary>
        public void GetPath(Document Doc, out string pFileName, out bool isRelative)
        {
            pFileName  = m_sFileName;
            isRelative = m_bIsRelative;

            if (isRelative == true)
            {
                string baseDir = Path.GetDirectoryName(Doc.BaseFileName);
                if (string.IsNullOrEmpty(baseDir))
                    baseDir = Directory.GetCurrentDirectory();
                try
                {
                    pFileName = Win32Util.GetRelativePath(baseDir, pFileName);
                }
                catch
                {
                }
            }
        }

        #endregion AActionItem Overrides
    }
}
