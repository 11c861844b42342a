/*
 * Keeps the document's list of plugin action items, stored as a PDF array reached through an
 * indirect pointer, and mirrors its dictionary entries as BSIActionItem objects. Items are found
 * by instance ID, action ID, action object or a forward cursor, and are created, added, loaded
 * from XML or deleted. Each change marks the array edited through the document before the array
 * and m_oItems are changed together. Unflatten and delete requests are passed on to the items, and
 * SaveToXml writes one "Action" element per item that LoadFromXML reads back.
 */
using DradeZa.PDFTypes;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Linq;

namespace DradeZa.Actions   	//Mirilix Plugin Action
{								
	public class BSIActions
	{
		#region MEMBERS
		private Document				m_oDoc;
		private PDFXRefPtr				m_oXRefPtr;
		private PDFArray				m_oArray;
		private List<BSIActionItem>		m_oItems;
		/// <summary>
		/// Cursor for FindActionAnnotationType; it starts at zero and only moves forward.
		/// </summary>
		private int						m_oBSIActionItemListPosition;
		#endregion

		#region CONSTRUCTION
		internal BSIActions(Document pDoc, PDFXRefPtr pXRefPtr)
		{
			m_oDoc		 = pDoc;
			m_oXRefPtr	 = pXRefPtr;
			m_oArray	 = m_oDoc.GetXRefItem(m_oXRefPtr) as PDFArray;
			Parse();
		}

		internal BSIActions(Document pDoc)
		{
			m_oDoc		= pDoc;
			// A new empty array is registered with the document to get its pointer, so Parse
			// produces no items.
			m_oArray	= new PDFArray();
			PDFXRef xref = m_oDoc.Add(m_oArray);
			m_oXRefPtr	 = xref.GetXRefPtr();

			Parse();
		}
		#endregion
	
		internal PDFXRefPtr								    PDFXRefPtr
			{get{return m_oXRefPtr;}}

		private void Parse()
		{
			m_oItems = new List<BSIActionItem>();
			for (int i = 0; i < m_oArray.Length; i++)
			{
				// Entries that are not dictionaries get no item, so only dictionary entries have a
				// matching BSIActionItem.
				PDFDictionary pDict = m_oArray[i] as DradeZa.PDFTypes.PDFDictionary;
				if(pDict != null)
				{
					BSIActionItem pItem = new BSIActionItem(m_oDoc, this, pDict);
					m_oItems.Add(pItem);
				}
			}
		}

		public BSIActionItem FindInstance(string pInstanceID)
		{
			foreach (BSIActionItem pItem in m_oItems)
			{
				if (pItem.InstanceID == pInstanceID)
					return pItem;
			}
			return null;
		}

		public BSIActionItem FindAction(AAction pAction)
		{
			if (pAction != null)
			{
				foreach (BSIActionItem pItem in m_oItems)
				{
					if (pItem.AAction?.PDFXRefPtr == pAction.PDFXRefPtr)
						return pItem;
				}
			}
			return null;
		}

		public BSIActionItem FindActionAnnotationType(string pValue)
		{
			// Only the item at the cursor is checked, and the cursor moves on only when that
			// item's dictionary has a value under pValue. For example, with items [A with the key,
			// B without], the first call returns A and moves to 1, and every later call returns
			// null and stays at B.
			if (m_oBSIActionItemListPosition < System.Linq.Enumerable.Count(m_oItems))
			{
				BSIActionItem bsiActionItem = m_oItems[m_oBSIActionItemListPosition];
				if (bsiActionItem.Dict[pValue] != null)
				{
					m_oBSIActionItemListPosition++;
					return bsiActionItem;
				}
			}
			return null;
		}

        public bool TryFindUniqueInstance(string pActionID, out BSIActionItem pAction)
		{
			pAction = null;
			foreach (BSIActionItem pItem in m_oItems)
			{
				if (pItem.ActionID == pActionID)
				{
					// A second match makes the search fail, so true means exactly one item has
					// this action ID; no match also returns false.
					if (pAction != null)
					{
						pAction = null;
						return false;
					}
					pAction = pItem;
				}
			}

			return (pAction != null);
		}

		public BSIActionItem CreateAction(AAction pAction, string pActionID ,string pInstanceID)
		{
			BSIActionItem pItem = new BSIActionItem(m_oDoc, this, pActionID, pInstanceID, pAction);
			// The array is marked edited before the new dictionary is appended, and the item list
			// is kept in the same order as the array.
			m_oDoc.Edit(PDFXRefPtr);
			m_oArray.Add(pItem.Dict);
			m_oItems.Add(pItem);
			return pItem;
		}

		internal BSIActionItem AddAction(PDFDictionary pDict)
		{				
			BSIActionItem pItem = new BSIActionItem(m_oDoc, this, pDict);
			m_oDoc.Edit(PDFXRefPtr);
			m_oArray.Add(pItem.Dict);
			m_oItems.Add(pItem);
			return pItem;
		}

		internal void Edit()
		{
			m_oDoc.Edit(PDFXRefPtr);
		}

		internal void ProcessUnFlatten(DradeZa.Page pPage, bool pUnflattenOCGroupNone, List<DradeZa.OptionalContent.IOCGroup> pIOCGroups)
		{
			foreach (BSIActionItem pItem in m_oItems)
				pItem.ProcessUnFlatten(pPage, pUnflattenOCGroupNone, pIOCGroups);
		}

		internal void ProcessDelete(DradeZa.Annotations.AnnotationHyperlink pAnnLink)
		{
			foreach (BSIActionItem pItem in m_oItems)
			{
				// Stops at the first item that held the link, so at most one item loses it.
				if (pItem.ProcessDelete(pAnnLink))
					break;
			}
		}

		internal void LoadFromXML(XElement pElement)
		{										   
			m_oDoc.Edit(m_oXRefPtr);
			foreach (XElement pElementActions in pElement.Elements("Action"))
			{
				string instanceID = pElementActions.Element("InstanceID").Value;
				// Instance IDs already present are skipped, so loading the same XML again adds no
				// duplicates.
				if (FindInstance(instanceID) == null)
				{
					BSIActionItem pActionItem = new BSIActionItem(m_oDoc, this, pElementActions);
					m_oArray.Add(pActionItem.Dict);
					m_oItems.Add(pActionItem);
				}
			}
		}

		internal void SaveToXml(XmlWriter pXmlTextWriter, List<string> pGlobalIDs)
		{
			foreach (BSIActionItem pItem in m_oItems)
			{
				// Each item writes its child elements inside this wrapper, which matches the
				// "Action" elements LoadFromXML reads.
				pXmlTextWriter.WriteStartElement("Action");
				pItem.SaveToXml(pXmlTextWriter, pGlobalIDs);
				pXmlTextWriter.WriteEndElement();
			}
		}

		internal void DeleteAction(BSIActionItem pAction)
		{
			m_oDoc.Edit(PDFXRefPtr);
			int nIndex = m_oItems.IndexOf(pAction);
			// The same index is removed from both the array and the item list, based on their
			// matching order.
			m_oArray.RemoveAt(nIndex);
			m_oItems.RemoveAt(nIndex);
			m_oDoc.Documents.DoActionsUpdated(m_oDoc);
		}
	}
}
