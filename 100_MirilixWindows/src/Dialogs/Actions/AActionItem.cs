using System.Xml;
using System.Xml.Linq;
using DradeZa;
using DradeZa.Actions;

namespace Mirilix.Windows.Dialogs.Actions
{
    /// <summary>
    /// An editable copy of a document action (go-to, launch, web address) that a tool set keeps
    /// and saves; CreateAction builds the engine's action from it again. The element "Type" holds
    /// the item's Name, and FromXml reads it back to pick the item.
    /// </summary>
    internal abstract class AActionItem
    {
        public const string KEY_GOTOR  = "GoToR";
        public const string KEY_LAUNCH = "Launch";
        public const string KEY_URI    = "URI";

        private const string KEY_TYPE  = "Type";

        protected AActionItem()
        {
        }

        protected AActionItem(XElement pXel)
        {
            Load(pXel);
        }

        protected AActionItem(XmlNode pNode)
        {
            Load(pNode);
        }

        public abstract string Name { get; }

        public virtual string FileName
        {
            get { return null; }
        }

        public abstract void Load(XElement pXel);

        public abstract void Load(XmlNode pNode);

        public abstract AAction CreateAction();

        public virtual void Save(XmlWriter pXmlTextWriter)
        {
            pXmlTextWriter.WriteElementString(KEY_TYPE, Name);
        }

        /// <summary>
        /// A go-to within the document becomes a go-to item too, with the document's own path;
        /// a remote go-to reads its destination from pRemoteDoc when given. Other actions give null.
        /// </summary>
        public static AActionItem FromAAction(AAction pAction, Document pRemoteDoc)
        {
            if (pAction is ActionGoToR actionGoToR)
                return new ActionGoToRItem(actionGoToR, pRemoteDoc);

            if (pAction is ActionGoTo actionGoTo)
                return new ActionGoToItem(actionGoTo);

            if (pAction is ActionLaunch actionLaunch)
                return new ActionLaunchItem(actionLaunch);

            if (pAction is ActionURI actionURI)
                return new ActionURIItem(actionURI.URI, actionURI.DMSPath);

            return null;
        }

        public static AActionItem FromXml(XElement pXel)
        {
            XElement element = pXel.Element(KEY_TYPE);

            switch (element?.Value)
            {
                case KEY_GOTOR:
                    return new ActionGoToRItem(pXel);
                case KEY_LAUNCH:
                    return new ActionLaunchItem(pXel);
                case KEY_URI:
                    return new ActionURIItem(pXel);
                default:
                    return null;
            }
        }

        public static AActionItem FromXml(XmlNode pNode)
        {
            XmlNode node = pNode.SelectSingleNode(KEY_TYPE);

            switch (node?.FirstChild?.Value)
            {
                case KEY_GOTOR:
                    return new ActionGoToRItem(pNode);
                case KEY_LAUNCH:
                    return new ActionLaunchItem(pNode);
                case KEY_URI:
                    return new ActionURIItem(pNode);
                default:
                    return null;
            }
        }
    }
}
