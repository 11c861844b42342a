/*
 * Keeps the saved document security policies in a dictionary keyed by name, plus a working
 * "current" policy that the user edits. SetRedline must be called first. It registers this object
 * for the "SecurityPolicy" user settings and stores a blank current policy under the empty-string
 * key. LoadUserSettings adds the policies read from XML, and SaveUserSettings writes back every
 * entry except the empty-key one. Add stores a named clone of the current policy. Apply looks up a
 * policy by the text of a menu item and applies it to the active document when
 * DialogChangeSecurity.CanChangeSecurity allows it.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Windows.Forms;

using Mirilix.Redline.Properties;

namespace Mirilix.Redline.Dialogs.DocumentSecurity
{
	public class DocSecurityPolicyManager : IRedlineControl
	{
		private Redline m_oRedline;
		private Dictionary<string, DocSecurityPolicyItem> m_oDocSecurityPolicyList;
		/// <summary>
		/// The working copy. It is the same object as the "" entry only when it was freshly made as
		/// a blank policy; when it was chosen by name it is a clone, kept apart from the stored
		/// entry.
		/// </summary>
		private DocSecurityPolicyItem m_oCurrentDocSecurityPolicy;

		#region Class Management
		internal DocSecurityPolicyManager()
		{
			m_oDocSecurityPolicyList = new Dictionary<string, DocSecurityPolicyItem>();
			m_oCurrentDocSecurityPolicy = null;
		}
		#endregion

		#region User Settings
		/// <summary>
		/// Every later method that builds, applies or refreshes a policy uses m_oRedline, so this
		/// call must come before them.
		/// </summary>
		public void SetRedline(Redline pRedline)
		{
			m_oRedline = pRedline;
			m_oRedline.Settings.Register("SecurityPolicy", this, false);
			m_oCurrentDocSecurityPolicy = new DocSecurityPolicyItem(m_oRedline);
			m_oDocSecurityPolicyList[""] = m_oCurrentDocSecurityPolicy;
		}

		public void LoadUserSettings(XmlNode pXmlNode)
		{
			XmlNodeList oDocSecurityPolicyList = pXmlNode.SelectNodes("SecurityPolicyItem");
			if (oDocSecurityPolicyList != null)
			{
				foreach (XmlNode oDocSecurityPolicyNode in oDocSecurityPolicyList)
				{
					DocSecurityPolicyItem oDocSecurityPolicy = DocSecurityPolicyItem.CreateDocSecurityPolicy(m_oRedline, oDocSecurityPolicyNode);
					// Nodes that CreateDocSecurityPolicy cannot turn into a policy are skipped.
					// When two nodes share a name, the later one replaces the earlier one, and
					// loading a name that already exists overwrites the stored entry.
					if (oDocSecurityPolicy != null) m_oDocSecurityPolicyList[oDocSecurityPolicy.Name] = oDocSecurityPolicy;
				}
			}
		}

		public void SaveUserSettings(XmlTextWriter pXmlTextWriter)
		{
			foreach (string strDocSecurityPolicyName in m_oDocSecurityPolicyList.Keys)
			{
				// The "" entry is only the unsaved working policy, so it is never written to the
				// settings.
				if (strDocSecurityPolicyName == "") continue;
				DocSecurityPolicyItem oDocSecurityPolicy = m_oDocSecurityPolicyList[strDocSecurityPolicyName];
				if (oDocSecurityPolicy != null)
				{
					pXmlTextWriter.WriteStartElement("SecurityPolicyItem");
					oDocSecurityPolicy.Save(pXmlTextWriter);
					pXmlTextWriter.WriteEndElement();
				}
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Once SetRedline has run, the list also holds the empty-string key of the working policy.
		/// </summary>
		public List<string> DocSecurityPolicyNames
		{
			get
			{
				List<string> oDocSecurityPolicyNameList = new List<string>();
				oDocSecurityPolicyNameList.AddRange(m_oDocSecurityPolicyList.Keys);
				return oDocSecurityPolicyNameList;
			}
		}
		#endregion

		#region Methods
		internal DocSecurityPolicyItem GetCurrent()
		{
			return m_oCurrentDocSecurityPolicy;
		}
		/// <summary>
		/// With pShowWhich 0, the current policy is replaced by a fresh blank one stored under "".
		/// Any other value makes the current policy a clone of the named entry, so edits leave the
		/// saved one unchanged. A name that is not in the dictionary makes the indexer throw
		/// KeyNotFoundException.
		/// </summary>
		internal void SetCurrent(int pShowWhich, string strName)
		{
			if (pShowWhich == 0)
			{
				m_oCurrentDocSecurityPolicy = new DocSecurityPolicyItem(m_oRedline);
				m_oDocSecurityPolicyList[""] = m_oCurrentDocSecurityPolicy;
			}
			else
			{
				DocSecurityPolicyItem oDocSecurityPolicy = m_oDocSecurityPolicyList[strName];
				m_oCurrentDocSecurityPolicy = oDocSecurityPolicy.Clone();

			}
		}
		/// <summary>
		/// Returns true only when the user confirms a name. pNew is false when that name overwrote
		/// an existing entry. The current policy takes the name, but the dictionary receives a
		/// clone, so later edits to the current policy do not change the saved one.
		/// </summary>
		internal bool Add(IWin32Window oOwner, string strDefaultName, out bool pNew, out string pName)
		{
			pName = null;
			pNew = false;
			DialogSaveName dlg = new DialogSaveName();
			dlg.SetSaveSettingList(m_oRedline, Resources.DocSecurityPolicies
				, new List<string>(m_oDocSecurityPolicyList.Keys), strDefaultName, false, true);
			if (dlg.ShowDialog(oOwner) == DialogResult.OK)
			{
				pName = (string)dlg.SaveName;
				pNew = !m_oDocSecurityPolicyList.ContainsKey(pName);
				m_oCurrentDocSecurityPolicy.SetName(pName);
				m_oDocSecurityPolicyList[pName] = m_oCurrentDocSecurityPolicy.Clone();
				return true;
			}
			return false;
		}
		internal void Delete(string pName)
		{
			m_oDocSecurityPolicyList.Remove(pName);
		}
		internal void Apply(object pSender, EventArgs pEventArgs)
		{
			if (pSender as ToolStripMenuItem != null)
			{
				// The menu item's displayed text is used as the dictionary key. Text that matches
				// no key makes the indexer throw KeyNotFoundException.
				DocSecurityPolicyItem oDocSecurityPolicy = m_oDocSecurityPolicyList[(pSender as ToolStripMenuItem).Text];
				if (oDocSecurityPolicy != null && DialogChangeSecurity.CanChangeSecurity(m_oRedline, m_oRedline.ActiveDocument))
				{
					oDocSecurityPolicy.Apply(m_oRedline.ActiveDocument);
					m_oRedline.UpdateAll();
				}
			}
		}
		#endregion
	}
}
