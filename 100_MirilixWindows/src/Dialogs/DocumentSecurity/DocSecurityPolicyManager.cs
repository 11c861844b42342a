/*
 * Keeps the named security policies for the settings system in a dictionary keyed by policy name,
 * where the empty name holds an unsaved default item, plus a current item that the dialog edits.
 * Selecting a saved policy makes the current item a clone, so edits reach the dictionary only
 * through SaveItem, which stores another clone under the chosen name. Loading replaces the whole
 * dictionary, and saving writes every entry except the empty-name default. OnUpdated is raised
 * when the list of names may have changed. OnSetSecurity applies a saved policy, chosen by menu
 * text, to the active document.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using DradeZa;
using Mirilix.Types.Core.Interfaces;
using Mirilix.Core.Localization;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs.DocumentSecurity
{
    using Redline = Mirilix.Framework.Redline;

    public class DocSecurityPolicyManager : IUserSettings
    {
        private const string KEY_SECURITY_POLICY = "SecurityPolicy";
        private const string KEY_SECURITY_POLICY_ITEM = "SecurityPolicyItem";

        public event Handler OnUpdated;

        /// <summary>
        /// Entry "" is created by the constructor, LoadUserSettings and SetItem(0) and holds the
        /// default item; it is never written to XML.
        /// </summary>
        private Dictionary<string, DocSecurityPolicyItem> m_oSavedItemsDict;
        private DocSecurityPolicyItem m_oCurrentItem;
        private readonly IShowMessage _messageManager;

        internal DocSecurityPolicyManager(IShowMessage messageManager)
        {
            m_oSavedItemsDict = new Dictionary<string, DocSecurityPolicyItem>();
            m_oCurrentItem = null;
            _messageManager = messageManager;

            Redline.Core.PreferenceManager.Register(KEY_SECURITY_POLICY, this, false);
            m_oCurrentItem = new DocSecurityPolicyItem(_messageManager);
            m_oSavedItemsDict[""] = m_oCurrentItem;
        }


        /// <summary>
        /// Rebuilds from scratch: items that fail to parse are skipped, and if two items share a
        /// name the later one wins.
        /// </summary>
        public void LoadUserSettings(XElement pXel)
        {
            m_oSavedItemsDict.Clear();
            m_oCurrentItem = new DocSecurityPolicyItem(_messageManager);
            m_oSavedItemsDict[""] = m_oCurrentItem;

            var items = pXel.Elements(KEY_SECURITY_POLICY_ITEM);
            if (items != null)
            {
                foreach (var element in items)
                {
                    var oItem = DocSecurityPolicyItem.FromXML(element, _messageManager);
                    if (oItem != null)
                    {
                        m_oSavedItemsDict[oItem.Name] = oItem;
                    }
                }
            }

            OnUpdated?.Invoke();
        }

        /// <summary>
        /// Each item goes in its own SecurityPolicyItem element; the caller owns the surrounding
        /// element.
        /// </summary>
        public void SaveUserSettings(XmlWriter pXmlTextWriter)
        {
            foreach (string sKey in m_oSavedItemsDict.Keys)
            {
                if (sKey == "")
                    continue; // skip default

                DocSecurityPolicyItem oItem = m_oSavedItemsDict[sKey];

                if (oItem != null)
                {
                    pXmlTextWriter.WriteStartElement(KEY_SECURITY_POLICY_ITEM);
                    oItem.SaveUserSettings(pXmlTextWriter);
                    pXmlTextWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Returns a fresh copy of the keys, including the empty default name, in dictionary
        /// enumeration order.
        /// </summary>
        public List<string> DocSecurityPolicyNames
        {
            get
            {
                List<string> oRtnList = new List<string>();
                oRtnList.AddRange(m_oSavedItemsDict.Keys);
                return oRtnList;
            }
        }

        internal DocSecurityPolicyItem CurrentItem => m_oCurrentItem;

        /// <summary>
        /// True when the current item's name is a dictionary key; an item never saved or loaded has
        /// a null name and counts as unsaved.
        /// </summary>
        internal bool IsCurrentSaved
        {
            get
            {
                if (m_oCurrentItem.Name == null)
                {
                    return false;
                }

                return m_oSavedItemsDict.ContainsKey(m_oCurrentItem.Name);
            }
        }

        /// <summary>
        /// Index 0 means the default entry: a fresh item replaces the "" entry, discarding edits to
        /// it. Any other index looks up pName, and the current item becomes a clone so edits leave
        /// the saved copy alone until SaveItem.
        /// </summary>
        internal void SetItem(int pIndex, string pName)
        {
            if (pIndex == 0)
            {
                m_oCurrentItem = new DocSecurityPolicyItem(_messageManager);
                m_oSavedItemsDict[""] = m_oCurrentItem;
            }
            else
            {
                m_oCurrentItem = m_oSavedItemsDict[pName].Clone();
            }
        }

        /// <summary>
        /// On OK the current item takes the chosen name and clears its dirty flag, and a clone is
        /// stored, replacing any policy with that name. pAdded tells the caller whether the name is
        /// new; only then is OnUpdated raised, as overwriting leaves the name list unchanged.
        /// Returns false when the dialog is cancelled.
        /// </summary>
        internal bool SaveItem(IWin32Window pOwner, string pName, out bool pAdded, out string pRtnName)
        {
            pRtnName = null;
            pAdded = false;
            using var dialog = new DialogSaveName();

            dialog.SetSaveSettingList(CoreLoc.Translated.StrSaveDocumentSecurityPolicy, CoreLoc.Translated.StrSaveDocumentSecurityPolicyAs,
                new List<string>(m_oSavedItemsDict.Keys), pName, false, true);

            if (dialog.ShowDialog(pOwner) == DialogResult.OK)
            {
                pRtnName = dialog.SaveName;
                pAdded = !m_oSavedItemsDict.ContainsKey(pRtnName);
                m_oCurrentItem.Save(pRtnName);
                m_oSavedItemsDict[pRtnName] = m_oCurrentItem.Clone();
                if (pAdded)
                {
                    OnUpdated?.Invoke();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Raises OnUpdated even when pName was not present.
        /// </summary>
        internal void RemoveItem(string pName)
        {
            m_oSavedItemsDict.Remove(pName);
            OnUpdated?.Invoke();
        }

        /// <summary>
        /// The menu item's text is used as the policy name; the policy is applied only when
        /// CanChangeSecurity allows a change to the active document.
        /// </summary>
        public void OnSetSecurity(object sender, System.EventArgs e)
        {
            if(sender is ToolStripMenuItem item)
            {
                var itemPolicy = m_oSavedItemsDict[item.Text];
                if (itemPolicy != null && DialogChangeSecurityViewModel.CanChangeSecurity(Redline.Core.ActiveDocument, _messageManager))
                {
                    itemPolicy.SetPolicy(Redline.Core.ActiveDocument);
                    Redline.Core.RefreshDisplay();
                } 
            }
        }
    }
}
