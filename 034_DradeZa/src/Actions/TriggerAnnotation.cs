/*
 * Reads an annotation's additional-actions dictionary into ten cached action slots and turns
 * pointer and focus events on that annotation into annotation callbacks and action runs. The
 * constructor delegates to UpdateDictionary, which clears every slot and reparses, so the cache
 * always matches the dictionary most recently loaded. ProcessTrigger is called once per pointer
 * event: it hit-tests the position, then uses m_bEntered and m_bMouseDown, kept across calls, so
 * enter and exit fire only on transitions and an up action fires only after a down inside. The
 * enter, exit, down, focus and blur setters update both the cache and the dictionary entry.
 * ConstructEvent supplies the JavaScript event object for widget and hyperlink annotations.
 */
#pragma warning disable 108

using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

using Mirilix.Core.Utilities;
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.Graphics;

using DradeZa;
using DradeZa.PDFTypes;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.JavaScript;
using DradeZa.Forms;
using DradeZa.Util;


namespace DradeZa.Actions
{
	/// <summary>
	/// NOT Public
	/// This class encapsulates the available AA dictionary entries that Mirilix utilizes
	/// </summary>
	internal class TriggerAnnotation
	{
		#region Fields

		private Document m_oDoc;
		/// <summary>
		/// Null when the annotation has no resolvable trigger dictionary; ParseData then leaves all
		/// actions null.
		/// </summary>
		private PDFDictionary m_oTriggerDict;
		private Annotation m_oAnnotation;

		/// <summary>
		/// True from the call that returns Enter until the call that returns Exit, so each crossing
		/// fires OnMouseEnter or OnMouseLeave once.
		/// </summary>
		private bool m_bEntered;
		/// <summary>
		/// Set by a MouseDown inside the annotation and cleared by the matching MouseUp, so an up
		/// that began elsewhere runs no up action.
		/// </summary>
		private bool m_bMouseDown;

		// Actions
		private AAction m_oActionEnter;		//E
		private AAction m_oActionExit;		//X
		private AAction m_oActionDown;		//D
		private AAction m_oActionUp;		//U
		private AAction m_oActionFocus;		//Fo
		private AAction m_oActionFocusLost;	//Bl
		private AAction m_oActionPageOpen;	//PO
		private AAction m_oActionPageClose;	//PC
		private AAction m_oActionPageVisible;	//PV
		private AAction m_oActionPageInvisible;	//PI

		/// <summary>
		/// Keys of the additional-actions dictionary that ParseData reads and the setters write.
		/// </summary>
		private const string KEY_E = "E";
		private const string KEY_X = "X";
		private const string KEY_D = "D";
		private const string KEY_U = "U";
		private const string KEY_FO = "Fo";
		private const string KEY_BL = "Bl";
		private const string KEY_PO = "PO";
		private const string KEY_PC = "PC";
		private const string KEY_PV = "PV";
		private const string KEY_PI = "PI";

		#endregion

		#region Constructors

		public TriggerAnnotation(Document pDoc, PDFObject pObj, Annotation pAnnotation)
		{
			m_oDoc = pDoc;
			m_oAnnotation = pAnnotation;
			UpdateDictionary(pObj);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// Assigning here replaces the dictionary without reparsing, so the cached actions keep
		/// their previous values.
		/// </summary>
		internal PDFDictionary Dict
		{
			get { return m_oTriggerDict; }
			set { m_oTriggerDict = value; }
		}

		internal bool MouseDown
		{
			get
			{
				return m_bMouseDown;
			}
			set
			{
				m_bMouseDown = value;
			}
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// GetXRefItem resolves an indirect reference; if the result is not a dictionary,
		/// m_oTriggerDict becomes null. Clearing the slots first keeps actions from an earlier
		/// dictionary out when the new one lacks those keys.
		/// </summary>
		internal void UpdateDictionary(PDFObject pObj)
		{
			m_oTriggerDict = m_oDoc.GetXRefItem(pObj) as PDFDictionary;

			m_oActionEnter = null;
			m_oActionExit = null;
			m_oActionDown = null;
			m_oActionUp = null;
			m_oActionFocus = null;
			m_oActionFocusLost = null;
			m_oActionPageOpen = null;
			m_oActionPageClose = null;
			m_oActionPageVisible = null;
			m_oActionPageInvisible = null;

			ParseData();
		}

		private void ParseData()
		{
			if (m_oTriggerDict == null)
				return;

			PDFDictionary pD;

			// Each key is resolved the same way; entries that are missing or are not dictionaries
			// leave their slot null.
			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_E]) as PDFDictionary;
			if (pD != null)
				m_oActionEnter = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_X]) as PDFDictionary;
			if (pD != null)
				m_oActionExit = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_D]) as PDFDictionary;
			if (pD != null)
				m_oActionDown = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_U]) as PDFDictionary;
			if (pD != null)
				m_oActionUp = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_FO]) as PDFDictionary;
			if (pD != null)
				m_oActionFocus = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_BL]) as PDFDictionary;
			if (pD != null)
				m_oActionFocusLost = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_PO]) as PDFDictionary;
			if (pD != null)
				m_oActionPageOpen = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_PC]) as PDFDictionary;
			if (pD != null)
				m_oActionPageClose = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_PV]) as PDFDictionary;
			if (pD != null)
				m_oActionPageVisible = AAction.FromObject(m_oDoc, pD);

			pD = m_oDoc.GetXRefItem(m_oTriggerDict[KEY_PI]) as PDFDictionary;
			if (pD != null)
				m_oActionPageInvisible = AAction.FromObject(m_oDoc, pD);
		}
		/// <summary>
		/// A null argument keeps the current up action. These overloads change only the cached
		/// action, so the U entry in the dictionary is left as it was.
		/// </summary>
		internal void SetClickAction(PDFObject pObj)
		{
			if (pObj == null)
				return;
			m_oDoc.GetXRefItem(pObj);
			m_oActionUp = AAction.FromObject(m_oDoc, pObj);
		}
		internal void SetClickAction(PDFArray pDest)
		{
			m_oActionUp = AAction.FromObject(m_oDoc, pDest);
		}
		internal void SetClickAction(AAction pAction)
		{
			m_oActionUp = pAction;
		}
		internal AAction GetClickAction()
		{
			return m_oActionUp;
		}
		/// <summary>
		/// Creates and registers a new dictionary with the document when none exists, otherwise
		/// hands the existing one to Edit before it is changed. Because it runs before the null
		/// check in each setter, clearing an action on an annotation without a dictionary still
		/// leaves an empty new one.
		/// </summary>
		protected void CreateTriggerDict()
		{
			if (m_oTriggerDict == null)
			{
				m_oTriggerDict = new PDFDictionary();
				m_oDoc.Add(m_oTriggerDict);
			}
			else
				m_oDoc.Edit(m_oTriggerDict);
		}

		#region Down
		/// <summary>
		/// Each setter follows the same order: cache the action, ensure the dictionary exists, then
		/// remove the key for null or store the action's cross-reference pointer.
		/// </summary>
		internal void SetMouseDownAction(AAction pAction)
		{
			m_oActionDown = pAction;

			CreateTriggerDict();

			if (pAction == null)
				m_oTriggerDict?.Remove(KEY_D);
			else
				m_oTriggerDict[KEY_D] = pAction.PDFXRefPtr;
		}
		internal AAction GetMouseDownAction()
		{
			return m_oActionDown;
		}
		#endregion

		#region Enter
		internal void SetMouseEnterAction(AAction pAction)
		{
			m_oActionEnter = pAction;

			CreateTriggerDict();

			if (pAction == null)
				m_oTriggerDict?.Remove(KEY_E);
			else
				m_oTriggerDict[KEY_E] = pAction.PDFXRefPtr;
		}
		internal AAction GetMouseEnterAction()
		{
			return m_oActionEnter;
		}
		#endregion

		#region Exit
		internal void SetMouseExitAction(AAction pAction)
		{
			m_oActionExit = pAction;

			CreateTriggerDict();

			if (pAction == null)
				m_oTriggerDict?.Remove(KEY_X);
			else
				m_oTriggerDict[KEY_X] = pAction.PDFXRefPtr;
		}
		internal AAction GetMouseExitAction()
		{
			return m_oActionExit;
		}
		#endregion

		#region On Focus
		internal void SetOnFocusAction(AAction pAction)
		{
			m_oActionFocus = pAction;

			CreateTriggerDict();

			if (pAction == null)
				m_oTriggerDict?.Remove(KEY_FO);
			else
				m_oTriggerDict[KEY_FO] = pAction.PDFXRefPtr;
		}
		internal AAction GetOnFocusAction()
		{
			return m_oActionFocus;
		}
		#endregion

		#region On Blur
		internal void SetOnBlurAction(AAction pAction)
		{
			m_oActionFocusLost = pAction;

			CreateTriggerDict();

			if (pAction == null)
				m_oTriggerDict?.Remove(KEY_BL);
			else
				m_oTriggerDict[KEY_BL] = pAction.PDFXRefPtr;
		}
		internal AAction GetOnBlurAction()
		{
			return m_oActionFocusLost;
		}
		#endregion

		/// <summary>
		/// The annotation callback runs before the focus or blur action, and the action's event
		/// carries the field's current value.
		/// </summary>
		internal void ProcessFocus(bool pGotFocus, bool pSHIFTDown, bool pCTRLDown, bool pALTDown)
		{
			if (pGotFocus)
			{
				m_oAnnotation.OnFocus();

				if (m_oActionFocus != null)
					m_oDoc.Documents.DoAction(m_oActionFocus, ConstructEvent(m_oActionFocus, EventTypeEnu.Field_Focus, pSHIFTDown, pCTRLDown, pALTDown));
			}
			else
			{
				m_oAnnotation.OnFocusLost();

				if (m_oActionFocusLost != null)
					m_oDoc.Documents.DoAction(m_oActionFocusLost, ConstructEvent(m_oActionFocusLost, EventTypeEnu.Field_Blur, pSHIFTDown, pCTRLDown, pALTDown));
			}
		}
		/// <summary>
		/// Returns Enter or Exit on a transition, Inside while the pointer stays in, and None
		/// otherwise.
		/// </summary>
		internal virtual TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY, float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly,
			bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions)
		{
			TriggerReturnEnu oReturn = TriggerReturnEnu.None;
			// Halving the scale for touch doubles every margin below that is divided by the scale.
			// At scale 2 a 4-unit pad is 2 document units for a mouse and 4 for touch.
			float fTouchScale = pTrigger.IsTouch ? 0.5f : 1f;
			pScaleX *= fTouchScale;
			pScaleY *= fTouchScale;
			bool bContainsMouse;
			bool bGroupedAnn = false;

			// A popup always passes the coarse test, so its decision rests on the finer hit tests
			// below.
			if (m_oAnnotation is AnnotationPopup)
			{
				// The popup isn't rotated and doesn't have touch behavior
				bContainsMouse = true;
			}
			else
			{
				BBRectangleF m_oBBoundsF = m_oAnnotation.GetRect(pDocRotation, pScaleX * pBaseScaleX, pBaseScaleX);

				// The pad is 4 plus the rotation stem plus a control-point diameter, all divided
				// by scale, so it stays a fixed screen size at any zoom.
				float fExtraSize = ((4) / (pScaleX)) + ControlPoint.ROTATION_STEM_LENGTH / pScaleX
					+ (ControlPoint.CONTROL_POINT_SELECTION_RADIUS * 2) / pScaleX;
				m_oBBoundsF.Inflate(fExtraSize, fExtraSize);

				bContainsMouse = m_oBBoundsF.Contains(pTrigger.MousePosition);
				// if we don't contain the mouse, but we are grouped then check if we hit one of the group bounds
				if (!bContainsMouse && m_oAnnotation.IsGroupedParent)
				{
					IHitTester oHitTester = m_oAnnotation.ControlPointData.GetHitTester(pScaleX, pScaleY);
					if(oHitTester != null)
					{
						bContainsMouse = oHitTester.HitTest(pTrigger.MousePosition);
						if(bContainsMouse)
							bGroupedAnn = true;
					}
				}
			}
			if (bContainsMouse && !bGroupedAnn)
			{
				bContainsMouse = false;

				IHitTester ht = m_oAnnotation.GetHitTester(pDocRotation, pScaleX, pBaseScaleX);
				// With pControlPointsOnly set, the body is never tested and only control points
				// can count as a hit.
				if(!pControlPointsOnly)
				{
					bContainsMouse = ht != null && ht.HitTest(pTrigger.MousePosition);
				}

				// If the mouse didn't hit the main part of the annotation, it might have still hit the control points
				if (bContainsMouse == false)
				{
					bool bForceEditState = false;

					AnnotationMarkup pAnnMU = m_oAnnotation as AnnotationMarkup;
					if (pAnnMU != null)
					{
						// For a grouped markup annotation without Alt held, control points are
						// tested as if in edit state.
						if (pAnnMU.IsGrouped && !pALTDown)
							bForceEditState = true;
					}

					IHitTester htControlPoints = m_oAnnotation.ControlPointData.GetHitTester(pScaleX, pScaleY, bForceEditState);
					if (htControlPoints != null)
						bContainsMouse = htControlPoints.HitTest(pTrigger.MousePosition);
				}
			}

			if (bContainsMouse)
			{
				if (!m_bEntered)
				{
					m_bEntered = true;
					oReturn = TriggerReturnEnu.Enter;

					m_oAnnotation.OnMouseEnter();

					if (m_oActionEnter != null && pFireActions)
					{
						JavaScriptEvent evt = ConstructEvent(m_oActionEnter, EventTypeEnu.Field_MouseEnter, pSHIFTDown, pCTRLDown, pALTDown);
						// On enter, a JavaScript action with no event object is not run; other
						// actions run with a null event.
						if (!m_oActionEnter.IsJavaScript || evt != null)
						{
							m_oDoc.Documents.DoAction(m_oActionEnter, evt);
						}
					}
				}
				else
				{
					oReturn = TriggerReturnEnu.Inside;
				}

				// MouseDown
				switch (pTrigger.Type)
				{
					case TriggerItem.TriggerItemEnu.MouseDown:
					{
						m_bMouseDown = true;
						m_oAnnotation.OnMouseDown();

						if (m_oActionDown != null && pFireActions)
							m_oDoc.Documents.DoAction(m_oActionDown, ConstructEvent(m_oActionDown, EventTypeEnu.Field_MouseDown, pSHIFTDown, pCTRLDown, pALTDown));
					}
					break;
					case TriggerItem.TriggerItemEnu.MouseUp:
					{
						// MouseUp runs the up action only after a down recorded inside, then
						// clears the flag so a second up does nothing.
						if (m_bMouseDown)
						{
							m_oAnnotation.OnMouseUp();

							if (m_oActionUp != null && pFireActions)
								m_oDoc.Documents.DoAction(m_oActionUp, ConstructEvent(m_oActionUp, EventTypeEnu.Field_MouseUp, pSHIFTDown, pCTRLDown, pALTDown));

							m_bMouseDown = false;
						}
					}
					break;
				}
			}
			else // (mouse not in annotation rectangle)
			{
				// A miss only matters if the previous call counted the pointer inside.
				if (m_bEntered)
				{
					m_bEntered = false;
					oReturn = TriggerReturnEnu.Exit;

					m_oAnnotation.OnMouseLeave();

					if (m_oActionExit != null && pFireActions)
						m_oDoc.Documents.DoAction(m_oActionExit, ConstructEvent(m_oActionExit, EventTypeEnu.Field_MouseExit, pSHIFTDown, pCTRLDown, pALTDown));
				}
			}

			return oReturn;
		}

		/// <summary>
		/// Returns null for non-JavaScript actions, when the document has no JavaScript context, or
		/// when the annotation is neither a widget nor a hyperlink. A hyperlink always gets a
		/// Link_MouseUp event whatever pEventType is.
		/// </summary>
		private JavaScriptEvent ConstructEvent(AAction pAction, EventTypeEnu pEventType, bool pSHIFTDown, bool pCTRLDown, bool pALTDown)
		{
			if (pAction.IsJavaScript)
			{
				AJavaScriptContext pScript = m_oDoc.JavaScriptContext;
				if (pScript != null)
				{
					if (this.m_oAnnotation is AnnotationWidget)
					{
						AcroFormField oField = (this.m_oAnnotation as AnnotationWidget).FormField;

						// The event type comes from pEventType, which also decides whether Value
						// is filled in below.
						JavaScriptEvent oEvent = new JavaScriptEvent(pScript, pEventType);
						string fieldName = oField.NameFull;
						oEvent.Target = pScript.JSDoc.GetField(fieldName);
						oEvent.TargetName = fieldName;
						oEvent.Shift = pSHIFTDown;
						// Ctrl is passed as Modifier; the Alt state is not copied to the event.
						oEvent.Modifier = pCTRLDown;

						if (pEventType == EventTypeEnu.Field_Blur || pEventType == EventTypeEnu.Field_Focus)
						{
							// The value stays empty for field types not listed below.
							string sValue = string.Empty;

							if (oField is AcroFormFieldText)
								sValue = (oField as AcroFormFieldText).Value;
							else if (oField is AcroFormFieldChoiceComboBox)
								sValue = (oField as AcroFormFieldChoiceComboBox).GetText(true);
							else if (oField is AcroFormFieldChoiceListBox)
							{
								AcroFormFieldChoiceListBox pListbox = (oField as AcroFormFieldChoiceListBox);
								List<int> al = pListbox.SelectedIndices;
								// A list box yields a value only with exactly one selection; zero
								// or several selections leave it empty.
								if (al.Count == 1)
									sValue = pListbox.Options[al[0]].Value;
							}
							else if (oField is AcroFormFieldButtonCheckBox)
								sValue = (oField as AcroFormFieldButtonCheckBox).Value;

							oEvent.Value = sValue;
						}

						return oEvent;
					}
					else if (m_oAnnotation is AnnotationHyperlink)
					{
						JavaScriptEvent oEvent = new JavaScriptEvent(pScript, EventTypeEnu.Link_MouseUp);
						oEvent.Target = pScript.JSDoc.Proxy;
						oEvent.RC = true;
						return oEvent;
					}
				}
			}
			return null;
		}

		/// <summary>
		/// Returns the text description from the ActionUp action
		/// </summary>
		public string TextDescription
		{
			// Null when no up action is set.
			get
			{
				if(m_oActionUp != null)
					return m_oActionUp.TextDescription;
				return null;
			}
		}

		#endregion
	}
}
