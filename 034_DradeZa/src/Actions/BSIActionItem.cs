/*
 * Binds one plugin action instance, identified by an action ID and an instance ID, to a PDF
 * dictionary owned by its parent BSIActions list. The dictionary holds the IDs under "AID" and
 * "IID", the action under "A" and flattened hyperlink annotations under "Links". Every change to
 * the dictionary first calls the parent's Edit so the shared array is marked modified. The item
 * keeps a lazily computed count of markup annotations using it. ProcessDrop uses that count to
 * remove the item once no annotation or link refers to it. SaveToXml and Load round-trip the
 * action through XML as a zipped hex string.
 */
using System;

using Mirilix;
using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Util;

using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace DradeZa.Actions   	//Mirilix Plugin Action
{								
	public class BSIActionItem
	{
		#region MEMBERS
		private Document			m_oDoc;
		private BSIActions			m_oActions;
		private PDFDictionary		m_oDict;

		private AAction				m_oAction;
		private bool				m_bUnFlattening;
		/// <summary>
		/// Starts at -1, meaning not yet counted; LoadReferenceCount replaces it with a real count
		/// on first use.
		/// </summary>
		private int					m_iReferenceCount;
		#endregion

		#region CONSTRUCTION
		internal BSIActionItem(Document pDoc, BSIActions pActions, 
							   PDFDictionary  pDict)
		{
			m_oDoc		= pDoc;
			m_oActions = pActions;
			m_oDict		= pDict;
			m_bUnFlattening = false;
			m_iReferenceCount = -1;
		}

		internal BSIActionItem(Document    pDoc, BSIActions pActions, string pActionID, 
							   string pInstanceID, AAction pAction)
		{
			m_oDoc = pDoc;
			m_oActions = pActions;
			m_oDict = new PDFDictionary();
			m_oDict["AID"] = new PDFString(pActionID, PDFStringEncodeEnum.NONE);
			m_oDict["IID"] = new PDFString(pInstanceID, PDFStringEncodeEnum.NONE);
			m_oAction = pAction;
			if (m_oAction != null)
				m_oDict["A"] = (PDFObject)m_oAction.PDFXRefPtr ?? m_oAction.m_oDict;
			m_bUnFlattening = false;
			m_iReferenceCount = -1;
		}

        internal BSIActionItem(Document pDoc, BSIActions pActions, XElement pElement)
        {
            m_oDoc = pDoc;
            m_oActions = pActions;
            m_oDict = new PDFDictionary();
            m_bUnFlattening = false;
            m_iReferenceCount = -1;
            Load(pElement);
        }

        private void Load(XElement pElement)
        {
			// Reads the same ID, InstanceID and Raw elements that SaveToXml writes.
			string instanceID = pElement.Element("InstanceID").Value;
			ActionID = pElement.Element("ID").Value;
            InstanceID = instanceID;
			XElement pElementRaw = pElement.Element("Raw");
			if (pElementRaw != null && pElementRaw.Value != null)
			{
				// Raw holds the action's PDF dictionary as text, zipped and hex-encoded; a missing
				// Raw or a result that is not a dictionary leaves the item without an action.
				PDFDictionary rawDict = PDFObject.ParseData(PDFUtil.ZippedHexStringToString(pElementRaw.Value)) as PDFDictionary;
				if (rawDict != null)
				{
					// SetData gets an empty lookup and this instance ID, and its result is added
					// to the document as an indirect object, so "A" always holds a pointer after
					// loading.
					PDFDictionary dictionary = DradeZa.Actions.AAction.SetData(new Dictionary<string, string>(), instanceID, m_oDoc, rawDict);
					if (dictionary != null)
					{
						m_oDict["A"] = m_oDoc.Add(dictionary).PDFXRefPtr;
						m_oAction = DradeZa.Actions.AAction.FromObject(m_oDoc, dictionary);
					}
				}
			}
		}

      #endregion

      #region PROPERTIES
      public string ActionID {
		    get { return ((PDFString)m_oDict["AID"]).Value;}
		    private set { m_oDict["AID"] = new PDFString(value, PDFStringEncodeEnum.NONE); }
		}

		public string InstanceID {
			get { return ((PDFString)m_oDict["IID"]).Value; }
			private set { m_oDict["IID"] = new PDFString(value, PDFStringEncodeEnum.NONE); }
		}

		public void AddFlattenedLink(DradeZa.Annotations.AnnotationHyperlink pAnnLink) 
		{
			// Marks the shared array edited before the "Links" array is created or grown.
			m_oActions.Edit();

			DradeZa.PDFTypes.PDFArray pArr = m_oDict["Links"] as DradeZa.PDFTypes.PDFArray;
			if (pArr == null)
			{
				pArr = new PDFTypes.PDFArray();
				m_oDict["Links"] = pArr;
			}

			pArr.Add(pAnnLink.PDFXRefPtr);
		}

		internal void ProcessUnFlatten(Page pPage, bool pUnflattenOCGroupNone, List<DradeZa.OptionalContent.IOCGroup> pIOCGroups) 
		{
			try
			{
				// While set, ProcessDelete ignores calls, so the array edits stay with this loop.
				m_bUnFlattening = true;
				bool bModified = false;
				DradeZa.PDFTypes.PDFArray pArr = m_oDict["Links"] as DradeZa.PDFTypes.PDFArray;
				if (pArr != null)
				{
					// Walks backwards so RemoveAt(i) never shifts an index still to be visited.
					for (int i = pArr.Length - 1; i>=0; i--)
					{
						DradeZa.PDFTypes.PDFXRefPtr pXRefPtr = pArr[i] as DradeZa.PDFTypes.PDFXRefPtr;
						if (pXRefPtr != null)
						{
							DradeZa.Annotations.AnnotationHyperlink pAnn = pPage.Annotations.Find(pXRefPtr) as DradeZa.Annotations.AnnotationHyperlink;
							if (pAnn != null)
							{
								OptionalContent.IOCGroup pGroup = null;
								if (pAnn.Dict.ContainsKey("OC"))
								{
									PDFTypes.PDFXRefPtr pOCXRefPtr = pAnn.Dict["OC"] as PDFTypes.PDFXRefPtr;
									pGroup = m_oDoc.DocCatalog.OCPropertiesLookup(pOCXRefPtr);
								}
								// A null group list unflattens every link; otherwise the link's
								// optional content group must be in the list, or it must have no
								// group and pUnflattenOCGroupNone must be true.
								if (pIOCGroups == null || (pGroup != null && pIOCGroups.Contains(pGroup)) || (pGroup == null && pUnflattenOCGroupNone)) 
								{
									pPage.Annotations.Delete(pAnn, false);
									// Edit is called once, before the first removal, not for every
									// removed link.
									if (!bModified)
									{
										m_oActions.Edit();
										bModified = true;
									}
									pArr.RemoveAt(i);
								}
							}
						}
					}

					// An emptied "Links" entry is dropped, which ProcessDrop checks before
					// deleting the item.
					if (bModified && pArr.Length == 0)
						m_oDict.Remove("Links");
				}
			}
			finally
			{
				// Runs even on an exception, so later ProcessDelete calls are not ignored for
				// good.
				m_bUnFlattening = false;
			}
		}

		internal bool ProcessDelete(DradeZa.Annotations.AnnotationHyperlink pAnnLink)
		{
			if (m_bUnFlattening)
				return false;

			DradeZa.PDFTypes.PDFArray pArr = m_oDict["Links"] as DradeZa.PDFTypes.PDFArray;
			if (pArr != null)
			{
				// Returns true only when this item held the link, which lets the parent stop at
				// the first owner.
				int nIndex = pArr.IndexOf(pAnnLink.PDFXRefPtr);
				if (nIndex >= 0)
				{
					m_oActions.Edit();
					pArr.RemoveAt(nIndex);
					if (pArr.Length == 0)
						m_oDict.Remove("Links");
					return true;
				}
			}

			return false;
		}

		public AAction AAction
		{
			get
			{
				// Resolves the "A" entry on first read and caches it; a missing entry gives null
				// each time.
				if (m_oAction == null)
				{
					DradeZa.PDFTypes.PDFObject pObj = m_oDict["A"];
					if (pObj != null)
						m_oAction = DradeZa.Actions.AAction.FromObject(m_oDoc, pObj);
				}

				return m_oAction;
			}

			set
			{
				m_oActions.Edit();
				
				if (value != null)
				{
					m_oAction	 = value;
					// Unlike construction from an action, the setter always stores the pointer and
					// never the inline dictionary.
					m_oDict["A"] = value.PDFXRefPtr;
				} 
				else {
					m_oAction = null;
					m_oDict.Remove("A");
				}
			}
		}
	
		public int RefrerenceCount
		{ 
			get
			{
				LoadReferenceCount();
				return m_iReferenceCount;
			}
		}

		internal void LoadReferenceCount()
		{
			if (m_iReferenceCount < 0)
			{
				m_iReferenceCount = 0;
				// Counts markup annotations on all pages whose Action is this item, loading each
				// page's annotations first.
				foreach (DradeZa.Page pPage in m_oDoc.DocCatalog.Pages)
				{
					pPage.Annotations.Load(false, true);
					foreach (DradeZa.Annotations.Annotation pAnn in pPage.Annotations)
					{
						DradeZa.Annotations.AnnotationMarkup pAnnMarkup = pAnn as DradeZa.Annotations.AnnotationMarkup;
						if (pAnnMarkup != null && pAnnMarkup.Action == this)
							m_iReferenceCount++;
					}
				}
			}
		}

		internal void ProcessDrop(DradeZa.Annotations.AnnotationMarkup pAnnMarkup, bool pRecoverable)
		{
			LoadReferenceCount();
			// The count stops at zero, so extra drops cannot push it below zero.
			if (m_iReferenceCount > 0)
				m_iReferenceCount--;
			// The item is deleted only when nothing refers to it, the drop cannot be undone and no
			// flattened links remain; for example, with a count of 1, one drop with pRecoverable
			// false and no "Links" deletes it.
			if (m_iReferenceCount == 0 && !pRecoverable && !m_oDict.ContainsKey("Links"))
				m_oActions.DeleteAction(this);
		}

		internal PDFDictionary								Dict
		{
			get { return m_oDict; }
		}

		internal void SaveToXml(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
		{
			string instanceID = InstanceID;
			pXmlTextWriter.WriteElementString("ID", ActionID);
			pXmlTextWriter.WriteElementString("InstanceID", instanceID);
			// GetData fills this map; its values are merged into pGlobalIDs, skipping values
			// already there.
			Dictionary<string, string> dictionary = new Dictionary<string, string>();
			AAction action = this.AAction;
			if (action != null)
			{
				PDFDictionary data = action.GetData(dictionary, instanceID);
				if (data != null)
					pXmlTextWriter.WriteElementString("Raw", PDFUtil.StringToZippedHexString(data.ToPDFString()));
				foreach (string key in dictionary.Keys)
				{
					string item = dictionary[key];
					if (!pGlobalIDs.Contains(item))
						pGlobalIDs.Add(item);
				}
			}
		}

		public void Add(DradeZa.Annotations.AnnotationMarkup pAnnMarkup)
		{
			// The count is loaded before the increment, so the first scan does not miss the
			// increment or count this annotation twice.
			LoadReferenceCount();
			pAnnMarkup.Edit();
			pAnnMarkup.Action = this;
			pAnnMarkup.Rebuild();
			m_iReferenceCount++;
		}
		#endregion
	}
}
