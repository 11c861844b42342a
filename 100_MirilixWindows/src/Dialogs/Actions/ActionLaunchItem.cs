/*
 * Wraps a launch action as a list item holding a target file path and a relative flag, so it can
 * be saved to XML and later rebuilt into a live action. Built from an existing action, it resolves
 * a relative path against the document's folder into a full path. Save writes Path and Relative
 * elements, and either Load overload reads them back. CreateAction then calls GetPath to make the
 * path relative to the active document's folder again before editing the new action with it.
 */
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities;
using DradeZa;
using DradeZa.Actions;


namespace Mirilix.Windows.Dialogs.Actions
{
    internal class ActionLaunchItem : AActionItem
    {
        private string m_sFileName;
        private bool m_bIsRelative;

        public ActionLaunchItem(ActionLaunch pActionLaunch)
        {
            string sPath;
            
            pActionLaunch.GetPath(out m_sFileName, out sPath);

            // The path counts as relative if the path itself is relative or the action reports a
            // temp-relative flag.
            m_bIsRelative = Win32Util.IsRelative(m_sFileName) || pActionLaunch.HasTempRelative();
            if (m_bIsRelative)
            {
                string path = Path.GetDirectoryName(pActionLaunch.Document.BaseFileName);
                // GetDirectoryName gives null for a root path and an empty string for a bare file
                // name; in both cases the file name is left unresolved.
                if (path != null && path != "")
                {
                    m_sFileName = Win32Util.GetFullPath(path, m_sFileName);
                }
            }
        }

        public ActionLaunchItem(XElement pXel) : base(pXel)
        {
        }
        
        public ActionLaunchItem(XmlNode pNode) : base(pNode)
        {
        }
        
        public ActionLaunchItem(string fileName, bool isRelative)
        {
            m_sFileName = fileName;
            m_bIsRelative = isRelative;
        }
        

        public bool IsRelative
        {
            get { return m_bIsRelative; }
        }


        public override void Save(XmlWriter pXmlTextWriter)
        {
            // The path is encoded here and decoded by both Load methods, so the encoder and
            // decoder must stay in step.
            pXmlTextWriter.WriteElementString("Path", WebUtil.BBUrlPathEncode(m_sFileName));
            pXmlTextWriter.WriteElementString("Relative", m_bIsRelative.ToString());
            base.Save(pXmlTextWriter);
        }

        public override void Load(XElement pXel)
        {
            XElement elem = pXel.Element("Path");
            m_sFileName = elem != null ? WebUtil.BBUrlDecode(elem.Value, true) : null;

            elem = pXel.Element("Relative");
            // A missing Relative element means not relative; a value other than true or false, in
            // any case, makes bool.Parse throw.
            m_bIsRelative = elem != null ? bool.Parse(elem.Value) : false;
        }
        
        public override void Load(XmlNode pNode)
        {
            XmlNode pathNode = pNode.SelectSingleNode("Path");
            // A Path element with no text child loads as a null path.
            if (pathNode != null && pathNode.FirstChild != null)
            {
                m_sFileName = WebUtil.BBUrlDecode(pathNode.FirstChild.Value, true);
            }
            else
            {
                m_sFileName = null;
            }
            
            XmlNode isRelNode = pNode.SelectSingleNode("Relative");
            m_bIsRelative = isRelNode != null && isRelNode.FirstChild != null ? bool.Parse(isRelNode.FirstChild.Value) : false;
        }

        public override string Name
        {
            get
            {
                return KEY_LAUNCH;
            }
        }

        public override string FileName
        {
            get
            {
                return m_sFileName;
            }
        }

        public override AAction CreateAction()
        {
            // With no path or no active document, no action is built and the caller gets null.
            if (string.IsNullOrEmpty(m_sFileName))
            {
                return null;
            }

            Document currDoc = Redline.Core.ActiveDocument;
            if (currDoc != null)
            {
                ActionLaunch newAction = AAction.CreateAction(currDoc, AAction.ActionTypeEnu.Launch) as ActionLaunch;
                string path;
                bool isRel;
                // A relative item's full path is turned back into one relative to the active
                // document before it goes to the action.
                GetPath(currDoc, out path, out isRel);
                newAction.Edit(path);
                
                return newAction;
            }

             return null;
        }

        public void GetPath(Document Doc, out string pFileName, out bool isRelative)
        {
            pFileName = m_sFileName;
            isRelative = m_bIsRelative;
            if (isRelative)
            {
                string docPath = Path.GetDirectoryName(Doc.BaseFileName);
                // A document with no folder falls back to the process's current directory, so the
                // result depends on that directory.
                if (string.IsNullOrEmpty(docPath))
                {
                    docPath = Directory.GetCurrentDirectory();
                }
                
                // If GetRelativePath throws, pFileName keeps the stored full path.
                try
                {
                    pFileName = Win32Util.GetRelativePath(docPath, pFileName);
                }
                catch
                {
                    //ignore this, we just want the absolute back
                }
            }
        }
    }
}
