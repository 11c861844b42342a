using DradeZa.Actions;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using Mirilix.Properties;
using System;
using System.Collections.Generic;
using System.Text;

namespace DradeZa.Actions
{
	//Summary:
	//     Represents a PDF Action or Event Handler.
	public abstract class AAction
	{
		//Summary:
		//     Defines Action types
		public enum ActionTypeEnu
		{
			//Summary:
			//     PDF GoTo action type
			Goto = 0,
			//Summary:
			//     PDF GoToR action type
			GotoR = 1,
			//Summary:
			//     PDF GoToE action type
			GotoE = 2,
			//Summary:
			//     PDF Launch action type
			Launch = 3,
			//Summary:
			//     PDF Thread  type
			Thread = 4,
			//Summary:
			//     PDF URI action type
			URI = 5,
			//Summary:
			//     PDF Sound action type
			Sound = 6,
			//Summary:
			//     PDF Movie action type
			Movie = 7,
			//Summary:
			//     PDF Hide  action type
			Hide = 8,
			//Summary:
			//     PDF Named action type
			Named = 9,
			//Summary:
			//     PDF SubmitForm action type
			SubmitForm = 10,
			//Summary:
			//     PDF ResetForm action type
			ResetForm = 11,
			//Summary:
			//     PDF ImportData action type
			ImportData = 12,
			//Summary:
			//     PDF JavaScript action type
			JavaScript = 13,
			//Summary:
			//     PDF SetOCGState action type
			SetOCGState = 14,
			//Summary:
			//     PDF Rendition action type
			Rendition = 15,
			//Summary:
			//     PDF Trans action type
			Trans = 16,
			//Summary:
			//     PDF GoTo3DView action type
			Goto3DView = 17
		}


		/// <summary>
		/// The type of object that this dictionary describes; must be set to Action for an action dictionary.
		/// </summary>
		protected const string KEY_TYPE = "Type";
		/// <summary>
		/// The type of action that this dictionary describes.
		/// </summary>
		protected const string KEY_S = "S";
		/// <summary>
		/// A next-action dictionary or an array of dictionaries defining the action or actions to be performed after this one.
		/// </summary>
		protected const string KEY_NEXT = "Next";

		protected Document m_oDoc;
		internal DradeZa.PDFTypes.PDFDictionary m_oDict;
		protected bool m_bAdded;

		/// <summary>
		/// Builds the typed wrapper for an action object found in the document, or returns null
		/// when the input is null or the action kind is unrecognised.
		/// </summary>
		internal static AAction GetAction(Document pDoc, DradeZa.PDFTypes.PDFObject pItem)
		{
			if (pItem == null)
				return null;

			// An indirect reference is resolved first, so the type check below sees the object it
			// points to.
			if (pItem is DradeZa.PDFTypes.PDFXRefPtr)
				pItem = pDoc.Resolve(pItem);
			
			// Only a dictionary can carry an S key that names the action kind.
			if (pItem is DradeZa.PDFTypes.PDFDictionary)
			{
				DradeZa.PDFTypes.PDFDictionary oDict = pItem as DradeZa.PDFTypes.PDFDictionary;
				DradeZa.PDFTypes.PDFName oType = pDoc.Resolve(oDict["S"]) as DradeZa.PDFTypes.PDFName;
				if (oType != null)
				{
					switch (oType.Value)
					{
						case "GoTo":
							return new ActionGoTo(pDoc, oDict);
						case "GoToR":
							return new ActionGoToR(pDoc, oDict);
						case "GoToE":
							return new ActionGoToE(pDoc, oDict);
						case "Launch":
							return new ActionLaunch(pDoc, oDict);
						case "URI":
							return new ActionURI(pDoc, oDict);
						case "Hide":
							return new ActionHide(pDoc, oDict);
						case "Named":
							return new ActionNamed(pDoc, oDict);
						case "SubmitForm":
							return new ActionSubmitForm(pDoc, oDict);
						case "ResetForm":
							return new ActionResetForm(pDoc, oDict);
						case "ImportData":
							return new ActionImportData(pDoc, oDict);
						case "JavaScript":
							return new ActionJavaScript(pDoc, oDict);
						case "SetOCGState":
							return new ActionSetOCGState(pDoc, oDict);
						case "GoTo3DView":
							return new ActionGoTo3DView(pDoc, oDict);
						// Other S values, for example Thread or Sound, are only reported and give
						// null; they get no wrapper.
						default:
							PDFUtil.Report.MsgSilent("Action", "New Action: " + oType.Value);
							break;
					}
					
				}
				else
				{
					PDFUtil.Report.MsgSilent("Action", "Unknown Action");
				}
			}
			else
			{
				// An object that is not a dictionary, such as a destination array or name, is
				// treated as a direct GoTo target.
				return new ActionGoTo(pDoc, pItem);
			}

			return null;
		}

		/// <summary>
		/// Only nine of the enum values can be created; every other value returns null.
		/// </summary>
		public static AAction CreateAction(Document pDoc, ActionTypeEnu pActionTypeEnu)
		{
			ActionTypeEnu type = pActionTypeEnu;
			switch (type)
			{
				case ActionTypeEnu.Goto:
					return new ActionGoTo(pDoc);
				case ActionTypeEnu.GotoR:
					return new ActionGoToR(pDoc);
				case ActionTypeEnu.GotoE:
					return new ActionGoToE(pDoc);
				case ActionTypeEnu.Launch:
					return new ActionLaunch(pDoc);
				case ActionTypeEnu.URI:
					return new ActionURI(pDoc);
				case ActionTypeEnu.Named:
					return new ActionNamed(pDoc);
				case ActionTypeEnu.SubmitForm:
					return new ActionSubmitForm(pDoc);
				case ActionTypeEnu.ResetForm:
					return new ActionResetForm(pDoc);
				case ActionTypeEnu.JavaScript:
					return new ActionJavaScript(pDoc);
			}
			return null;
		}

		/// <summary>
		/// Used only when copying, so it covers just the kinds whose data can be copied this way;
		/// any other S value gives null, and copying that action stops.
		/// </summary>
		private static AAction GetAction(Document pDoc, string pActionType)
		{
			switch (pActionType) 
			{
				case "GoTo":
					return new ActionGoTo(pDoc);
				case "GoToR":
					return new ActionGoToR(pDoc);
				case "GoToE":
					return new ActionGoToE(pDoc);
				case "Launch":
					return new ActionLaunch(pDoc);
				case "URI":
					return new ActionURI(pDoc);
				case "Named":
					return new ActionNamed(pDoc);
				default:
					break;
			}

			return null;
		}

		internal static PDFDictionary GetNewActionDict(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, Document pDoc, PDFDictionary pOriginalDict)
		{
			// Null when the source dictionary has no S name; the caller then gets null.
			PDFName keyS = pDoc.Resolve(pOriginalDict["S"]) as PDFName;
			if (keyS != null)
			{
				AAction action = GetAction(pDoc, keyS.Value);
				// SetData fills the new action's own dictionary from the source, so it is this
				// dictionary that is returned, not the source.
				if (action != null && action.SetData(pGlobalResIDTable, pResPrefix, pOriginalDict))
				{
					return action.m_oDict;
				}
			}
			return null;
		}


		/// <summary>
		/// Wraps a dictionary that is already in the document, which is why it counts as added.
		/// </summary>
		internal AAction(Document pDoc, DradeZa.PDFTypes.PDFDictionary pDict)
		{
			m_oDoc = pDoc;
			m_oDict = pDict;
			m_bAdded = true;
		}

		/// <summary>
		/// A new action holds only its S name and counts as not yet added; it has no reference
		/// until the document gives it one.
		/// </summary>
		internal AAction(Document pDoc, string pType)
		{
			m_oDoc = pDoc;
			m_oDict = new DradeZa.PDFTypes.PDFDictionary();
			m_oDict["S"] = new DradeZa.PDFTypes.PDFName(pType, false);
			m_bAdded = false;
		}

		//Summary:
		//     Check if a given AAction equals to this AAction.
		public bool IsEqual(AAction action)
		{
			if (action == null)
				return false;

			// Compares by document reference only, so two unsaved actions, which both have a null
			// pointer, count as equal.
			if (this.Pointer == action.Pointer)
				return true;

			return false;
		}

		//Summary:
		//     Deletes this AAction.
		public void Delete()
		{
			if (Pointer != null)
			{
				// An action with no reference is not in the document, so only the local dictionary
				// is dropped.
				m_oDoc.ipDelete(Pointer);
			}
			// After this, Pointer, HasPointer and TextType throw on the null dictionary; Next
			// returns null.
			m_oDict = null;
		}

		//Summary:
		//     Gets the Document whish this AAction is associated with
		public Document Document
		{
			get { return m_oDoc; }
		}
		//Summary:
		//     Gets true if this AAction has an actual PDF Object associated with it.
		public bool HasPointer
		{
			get { return (Pointer != null); }
		}

		internal PDFXRefPtr Pointer
		{
			get { return m_oDict.ReferencedObject; }
		}

		//Summary:
		//     Executes the AAction.
		public virtual bool Execute(JavaScript.JavaScriptEvent pEvent, bool pIsOpenAction)
		{
			return false;
		}

		//Summary:
		//     Gets or sets the next AAction to be performed when this one is completed.
		public AAction Next
		{
			get
			{
				if (m_oDict == null)
					return null;

				// The Next key can hold a single action or an array of actions; only a single
				// dictionary is read here, and an array gives null.
				PDFDictionary dict = m_oDoc.Resolve(m_oDict[KEY_NEXT]) as PDFDictionary;
				if (dict == null)
					return null;

				return GetAction(m_oDoc, dict);
			}
			set
			{
				// This checks the dictionary against this document before it is changed.
				m_oDoc.ValidateDoc(m_oDict);
				if (value != null)
				{
					// Stores the target's reference; if that action has no reference yet, this
					// puts a null value under Next.
					m_oDict[KEY_NEXT] = value.Pointer;
				}
				else
				{
					m_oDict.Remove(KEY_NEXT);
				}
			}
		}
		//Summary:
		//     Gets the Action type; for example, "GoTo" or "JavaScript".
		public string TextBaseType
		{
			get
			{
				// This cast assumes S is a direct name; if S is an indirect reference, it gives
				// null and .Value throws.
				if (m_oDict.HasKey("S"))
					return (m_oDict["S"] as DradeZa.PDFTypes.PDFName).Value;
				else if (m_oDict.HasKey("D"))
					return "Destination";
				else
					return string.Empty;
			}
		}

		public virtual string TextType
		{
			get { return (m_oDict["S"] as DradeZa.PDFTypes.PDFName).Value; }
		}

		public virtual string TextDescription
		{
			get { return Resources.MsgUnknown; }
		}

		public virtual bool IsBroken
		{
			get { return false; }
		}

		public bool IsJavaScript
		{
			get
			{
				if (this is ActionJavaScript)
					return true;

				// Follows the Next chain recursively, so a chain that loops back on itself would
				// recurse with no end.
				AAction action = this.Next;
				if (action == null)
					return false;

				return action.IsJavaScript;
			}
		}

		internal PDFDictionary GetNewActionDict(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix)
		{
			//make sure this is an appropriate type
			if (!CanCopy)
				return null;

			PDFDictionary newDict = new PDFDictionary();
			GetData(pGlobalResIDTable, pResPrefix, newDict);
			return newDict;
		}

		protected virtual bool CanCopy
		{
			get { return false; }
		}
		internal virtual void GetData(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
		{
			CopyKeyValue(pDict, AAction.KEY_S);
			AAction oNext = this.Next;
			if (oNext != null && oNext.CanCopy)
			{
				// Each level of the chain adds "N" to the prefix, so nested actions stay apart;
				// for example, prefix "A" becomes "AN", then "ANN".
				pDict[AAction.KEY_NEXT] = oNext.GetNewActionDict(pGlobalResIDTable, pResPrefix + "N");
			}
		}
		internal virtual bool SetData(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pDict)
		{
			bool removeIt = true;
			// Only a direct dictionary is followed; a reference or an array under Next makes the
			// copy drop the Next entry.
			PDFDictionary nextDict = pDict[AAction.KEY_NEXT] as PDFDictionary;
			if (nextDict != null)
			{
				PDFDictionary newDict = AAction.GetNewActionDict(pGlobalResIDTable, pResPrefix + "N", m_oDoc, nextDict);
				
				if (newDict != null)
				{
					m_oDict[AAction.KEY_NEXT] = newDict;
					removeIt = false;
				}
			}
			if (removeIt)
				m_oDict.Remove(AAction.KEY_NEXT);

			// Always true here; only overrides can refuse.
			return true;
		}
		internal bool CopyKeyValue(PDFDictionary pNewDict, string pKey)
		{
			PDFObject pdfObj = m_oDoc.Resolve(m_oDict[pKey]);
			if (pdfObj != null)
			{
				// Copies the resolved object, so the new dictionary holds the value itself, not
				// the reference to it.
				pNewDict[pKey] = pdfObj;
				return true;
			}
			return false;
		}
		internal bool SetKeyValue(PDFDictionary pOldDict, string pKey)
		{
			PDFObject pdfObj = pOldDict[pKey];
			if (pdfObj != null)
			{
				m_oDict[pKey] = pOldDict[pKey];
				return true;
			}
			m_oDict.Remove(pKey);
			return false;
		}
		internal bool CopyKeyDict(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pNewDict, string pKey)
		{
			if (m_oDict.HasKey(pKey))
			{
				PDFObject newObj;
				HashSet<string> copiedIDs = m_oDoc.Documents.GlobalPDFRes.GatherAllExportedObjects(m_oDoc, m_oDict[pKey], out newObj);
				int i = 0;
				foreach (string id in copiedIDs)
				{
					// Keys are the prefix, the dictionary key and a counter, for example "AF0" and
					// "AF1", so each level of the Next chain keeps its own entries.
					pGlobalResIDTable[(pResPrefix + pKey + i)] = id; i++;
				}
				pNewDict[pKey] = newObj;
				return true;
			}
			return false;
		}
		internal bool SetKeyDict(System.Collections.Generic.Dictionary<string, string> pGlobalResIDTable, string pResPrefix, PDFDictionary pOldDict, string pKey)
		{
			if (pOldDict.HasKey(pKey))
			{
				PDFObject newObj;
				HashSet<string> copiedIDs = m_oDoc.Documents.GlobalPDFRes.GatherAllImportedObjects(m_oDoc, pOldDict[pKey], out newObj);
				int i = 0;
				foreach (string id in copiedIDs)
				{
					pGlobalResIDTable[(pResPrefix + pKey + i)] = id; i++;
				}
				m_oDict[pKey] = newObj;
				return true;
			}
			return false;
		}

		internal static string GetDestTextDescription(Destination pDest, PDFObject pDestPDFObject, string pPrefix)
		{
			string displayStr = null;
			if (pDest != null)
			{
				Page page = pDest.Page;
				if (page != null)
				{
					StringBuilder sb = new StringBuilder();
					if (pPrefix != null)
					{
						sb.Append(pPrefix);
						sb.Append(" - ");
					}
					string pageLabel = page.PageLabel(false);
					if (pageLabel == null)
						pageLabel = Resources.StrPage + " " + (page.Index + 1).ToString();
					sb.Append(pageLabel);
					sb.Append(" (");
					sb.Append(pDest.ZoomDescription);
					sb.Append(")");
					displayStr = sb.ToString();
				}
			}
			else
			{
				//{0 0 R /Fit R}
				PDFArray destArray = pDestPDFObject as PDFArray;
				// A destination array needs at least a page and a fit type; with fewer entries,
				// only the prefix is shown.
				if (destArray != null && destArray.Length > 1)
				{
					// A number in place of a page reference is taken as a 0-based page index; a
					// page reference fails this cast and gives no description.
					PDFNumber destPageNumber = destArray[0] as PDFNumber;
					if (destPageNumber != null)
					{
						int page = destPageNumber.ValueInt + 1; //need 1 base

						PDFName zoomType = destArray[1] as PDFName;
						if (zoomType != null)
						{

							string zoomDescStr = null;
							switch (zoomType.Value)
							{
								case "XYZ": //[leftwards, upwards, magnification factor]
									zoomDescStr = Resources.FitLocationAndZoom;
									break;
								case "FitH":
									zoomDescStr = Resources.StrFitWidth;
									break;
								case "FitV":
									zoomDescStr = Resources.StrFitHeight;
									break;
								case "FitR":
									zoomDescStr = Resources.StrSnapshotView;
									break;
								case "FitB":
									zoomDescStr = Resources.FitBox;
									break;
								case "FitBH":
									zoomDescStr = Resources.FitBoxHorizontal;
									break;
								case "FitBV":
									zoomDescStr = Resources.FitBoxVertical;
									break;
								case "Fit":
								// An unknown fit name is shown as a full-page fit.
								default:
									zoomDescStr = Resources.FitPage;
									break;
							}

							StringBuilder sb = new StringBuilder();
							if (pPrefix != null)
							{
								sb.Append(pPrefix);
								sb.Append(" - ");
							}
							sb.Append(Resources.MsgPage);
							sb.Append(" ");
							sb.Append(page.ToString());
							sb.Append(" (");
							sb.Append(zoomDescStr);
							sb.Append(")");
							displayStr = sb.ToString();

						}
					}
				}
				else
				{
					displayStr = pPrefix;
				}
			}

			//Add on any remote file text
			PDFString fileName = pDestPDFObject as PDFString;
			// A string here names a remote file, so the file name comes first and the page text
			// follows it, for example "file - Page 3 (Fit Page)".
			if (fileName != null)
			{
				string str = new PDFTextString(fileName).Value;
				StringBuilder sb = new StringBuilder();
				sb.Append(str);
				if (!string.IsNullOrEmpty(displayStr))
				{
					sb.Append(" - ");
					sb.Append(displayStr);
				}
				displayStr = sb.ToString();
			}


			return displayStr;
		}
	}
}
