using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Drawing;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;

using DradeZa;
using DradeZa.Util;

using DradeZa.Annotations;
using DradeZa.Measurement;
using DradeZa.PDFGraphics;
using DradeZa.Spaces;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics.Cleanse;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;

namespace DradeZa
{
	/// <summary> A page of a <see cref="PDFDoc"/>, either standard or custom </summary>
	public partial class Page : DocObject
	{
		#region "Add Insert Layer Methods"
		public void AddPageLayers(
			out List<OCGroup> pOCGroups,
			IInsertLayerData pBaseIFD,
			IInsertLayerData pSourceIFD,
			int pPageIndex,
			bool pAddToActivePage,
			bool pUseFileNameAsLayerName,
			bool pToBackground,
			int pProgressID)
		{
			// Out variables
			pOCGroups = new List<OCGroup>();

			// Variables
			List<int> oPages = null;
			int iBasePage = 0;

			// A negative index means every source page is merged, each placed relative to the
			// first base page; otherwise only the page at that index is merged, paired with the
			// base page at the same index.
			if (pPageIndex < 0)
			{
				//Add all Layers
				iBasePage = (pBaseIFD != null) ? pBaseIFD.Pages[0] : 0;
				oPages = pSourceIFD.Pages;
			}
			else if (pPageIndex < pSourceIFD.Pages.Count)
			{
				//Add only the layer on the given page index
				iBasePage = (pBaseIFD != null) ? pBaseIFD.Pages[pPageIndex] : 0;
				oPages = new List<int>() { pSourceIFD.Pages[pPageIndex] };
			}
			else
				return;

			try
			{
				//Clean up Page GS ModDate Objects
				PDFContentCleanseGS oContentCleanseGS = new PDFContentCleanseGS(this, this.ContentStreamList, -1);
				// Runs before the page dictionary and resources are edited, so the new graphics
				// state and XObject names are generated against the cleaned content.
				oContentCleanseGS.RunProcess(true);

				if (pAddToActivePage) LoadResources();

				OCProperties oOCProperties = m_oDoc.DocCatalog.CreateOCProperties();
				m_oDoc.Edit(m_oDict.PDFXRefPtr);

				PDFContentBuilder oContentBuilder = new PDFContentBuilder();
				// The outer save/restore pair keeps the blend mode and opacity state confined to
				// the merged layers and away from the existing page content.
				oContentBuilder.Push();

				// Do Transparency Addition
				if (pSourceIFD.HasTransparency)
				{
					// Create new Transparency 
					string sNewGSName = GenerateUniqueResourceName(RES_KEY_EXTGSTATE, "BBGS");
					PDFExtendedGraphicsState oExtGState = GetExtendedGraphicsState(sNewGSName);
					oExtGState.BlendMode = pSourceIFD.BlendMode;
					// Alpha is written only when below 1, so a blend-mode-only merge leaves the
					// default full opacity.
					if (pSourceIFD.Opacity < 1f)
					{
						oExtGState.AlphaFill = pSourceIFD.Opacity;
						oExtGState.AlphaStroke = pSourceIFD.Opacity;
					}

					// Apply Transparency
					oContentBuilder.SetGraphicsState(sNewGSName);
				}

				// Re Transform the 0,0 point
				oContentBuilder.TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);

				foreach (int iCurrPageIdx in oPages)
				{
					// Create Form object from the Page
					FormObject oFormCurPage = null;

					// In merge mode no optional content group is attached, so the source content
					// is added without its own layer; otherwise each page gets a layer named by
					// GetLayerName.
					if (pSourceIFD.MergeDocumentLayers)
					{
						// Just Get the form to add to base document
						oFormCurPage = m_oDoc.DocCatalog.PageToForm(pSourceIFD.Document, iCurrPageIdx,
							pSourceIFD.ClipRect, pSourceIFD.Region, false, true, pSourceIFD.BackgroundColor, pProgressID, true);
					}
					else
					{
						// Get Form Object
						oFormCurPage = m_oDoc.DocCatalog.PageToForm(pSourceIFD.Document, iCurrPageIdx,
							pSourceIFD.ClipRect, pSourceIFD.Region, false, false, pSourceIFD.BackgroundColor, pProgressID, true);

						// Get appropriate Layer name
						string sTitle = pSourceIFD.GetLayerName(pUseFileNameAsLayerName, iCurrPageIdx);

						// Find Layer using layer title
						OCGroup oOCGroup = oOCProperties.LookupOCGroup(sTitle);

						// If Layer does NOT exist, create it and add it to the doc.
						if (oOCGroup == null)
						{
							// Only newly created groups are returned through pOCGroups; reused
							// groups with the same title are left out.
							oOCGroup = oOCProperties.CreateOCGroup(sTitle, true, true, false, false);
							pOCGroups.Add(oOCGroup);
						}

						// Update Form Object's Group
						oFormCurPage.Dict["OC"] = oOCGroup.Dict.PDFXRefPtr;
					}

					if (pSourceIFD.HasTransparency)
					{
						// Create Group Object for the Transparency (Solution to fringing edges)
						PDFDictionary oGroup = new PDFDictionary();
						// A transparency group is set on the form so its content is composited as
						// a unit before blending, which avoids fringing at edges.
						oGroup["S"] = new PDFName("Transparency", false);
						oFormCurPage.Dict[KEY_GROUP] = oGroup;
					}

					// Append the Form Object to the Doc
					string sNewXObject = GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBL");
					SetResourcePtr(RES_KEY_XOBJECT, sNewXObject, oFormCurPage.Dict.PDFXRefPtr);

					// Apply the Modified CTM() to the Form, For opacity and Blend Mode
					oContentBuilder.Push();
					oContentBuilder.TransformMatrix(pSourceIFD.BuildTransform(pBaseIFD, iBasePage, iCurrPageIdx, pAddToActivePage));
					oContentBuilder.Do(sNewXObject);
					oContentBuilder.Pop();
				}

				oContentBuilder.Pop();

				// The page is unloaded before FinishFlattening so the built content is appended or
				// prepended to a freshly read page.
				UnloadPage(true);
				// With pToBackground the layers are prepended and drawn beneath the existing
				// content; otherwise they are appended on top.
				FinishFlattening(oContentBuilder, Page.VALUE_BBTYPE_MELTED, false, null, null, null, pToBackground ? AppendType.Prepend : AppendType.Append);
			}
			catch (Exception ex)
			{
				// Report Error and Review
				PDFUtil.Report.Err(ex);
			}
		}
		#endregion

		#region "Flatten"
		/// <summary> As below, with the progress reported under processID. </summary>
		public void PageToFormObjOnPage(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode, float pOpacity, BBColor pBackgroundColor, int processID) => PageToFormObjOnPage(pBlendMode, pOpacity, pBackgroundColor, false, processID);

		/// <summary> Flattens the page content into a single form object placed on the page. </summary>
		public void PageToFormObjOnPage(Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum pBlendMode, float pOpacity, BBColor pBackgroundColor, bool pRemoveBackgroundRect, int pProgressID)
		{
			try
			{
				bool bTransparency = (pBlendMode != Mirilix.Core.Utilities.GraphicsUtil.BlendModeEnum.Normal || pOpacity < 1f);

				LoadResources();
				m_oDoc.Edit(m_oDict.PDFXRefPtr);

				PDFContentBuilder oContentBuilder = new PDFContentBuilder();
				oContentBuilder.Push();

				// Do Transparency Addition
				if (bTransparency)
				{
					// Create new Transparency 
					string sNewGSName = GenerateUniqueResourceName(RES_KEY_EXTGSTATE, "BBGS");
					PDFExtendedGraphicsState oExtGState = GetExtendedGraphicsState(sNewGSName);
					oExtGState.BlendMode = pBlendMode;
					if (pOpacity < 1f)
					{
						oExtGState.AlphaFill = pOpacity;
						oExtGState.AlphaStroke = pOpacity;
					}

					// Apply Transparency
					oContentBuilder.SetGraphicsState(sNewGSName);
				}

				// Re Transform the 0,0 point
				oContentBuilder.TransformMatrix(1f, 0f, 0f, 1f, 0f, 0f);

				// Create Form Object
				FormObject oFormCurPage = null;
				// The form is built from this same page, so the old content lives on inside the
				// form and the page contents are cleared before the single form reference is
				// written.
				oFormCurPage = m_oDoc.DocCatalog.PageToForm(m_oDoc, Index, BBRectangleF.Empty, null, false, true, pBackgroundColor, pProgressID, true);

				if (bTransparency)
				{
					// Create Group Object for the Transparency (Solution to fringing edges)
					PDFDictionary oGroup = new PDFDictionary();
					oGroup["S"] = new PDFName("Transparency", false);
					oFormCurPage.Dict[KEY_GROUP] = oGroup;
				}

				// Append the Form Object to the Doc
				string sNewXObject = GenerateUniqueResourceName(RES_KEY_XOBJECT, "BBL");
				SetResourcePtr(RES_KEY_XOBJECT, sNewXObject, oFormCurPage.Dict.PDFXRefPtr);

				// Apply the Modified CTM() to the Form, For opacity and Blend Mode
				oContentBuilder.Push();
				oContentBuilder.TransformMatrix(BBMatrix.Identity);
				oContentBuilder.Do(sNewXObject);
				oContentBuilder.Pop();

				oContentBuilder.Pop();

				UnloadPage(true);

				// The contents are cleared so only the new form invocation remains; appending to
				// the old stream would draw the page twice.
				m_oDict[KEY_CONTENTS] = null;
				FinishFlattening(oContentBuilder, Page.VALUE_BBTYPE_MELTED, false, null, null, null, AppendType.Append);
			}
			catch (Exception ex)
			{
				// Report Error
				PDFUtil.Report.Err(ex);
			}
		}
		#endregion

		#region ViewPorts

		/// <summary> Get the list of viewports on the page, excluding the whole page viewport </summary>
		public List<ViewPort> ViewPorts
		{
			get
			{
				if (m_oViewPorts == null)
					LoadViewPorts();

				return m_oViewPorts;
			}
		}

		/// <summary> Get the viewport covering the whole page, if any </summary>
		public ViewPort ViewPortWholePage
		{
			get
			{
				if (m_oViewPorts == null)
					LoadViewPorts();

				return m_oViewPortWholePage;
			}
		}

		/// <summary> True if any viewport on the page is untitled </summary>
		public bool HasUntitledViewports
		{
			get
			{
				if (m_oViewPorts == null)
					LoadViewPorts();

				foreach (ViewPort oViewport in m_oViewPorts)
				{
					if (oViewport.IsUntitled)
						return true;
				}

				if (m_oViewPortWholePage != null && m_oViewPortWholePage.IsUntitled)
					return true;

				return false;
			}
		}

		private void LoadViewPorts()
		{
			m_oViewPorts = new List<ViewPort>();
			m_oViewPortWholePage = null;

			PDFArray oViewPorts = m_oDoc.GetXRefItem(m_oDict[KEY_VP]) as PDFArray;
			if (oViewPorts != null)
			{
				// Each repair runs in its own transaction so that dropping a corrupt entry, and
				// deleting its indirect object, is recorded as one change.
				Action<PDFObject> fixArray = delegate (PDFObject pObject)
				{
					try
					{
						m_oDoc.TransactionStart("*RepairCorruptViewport");

						// The viewport could be an xref, in which case we need to tear it down so we don't leak.
						PDFXRefPtr oViewPortXRP = pObject as PDFXRefPtr;
						if (oViewPortXRP != null)
							m_oDoc.Delete(oViewPortXRP);

						m_oDoc.Edit(oViewPorts.PDFXRefPtr);
						oViewPorts.Remove(pObject);
					}
					finally
					{
						m_oDoc.TransactionEnd();
					}
				};

				for (int i = 0; i < oViewPorts.Length; i++)
				{
					PDFObject oViewPort = oViewPorts[i];

					PDFDictionary oViewPortDict = m_oDoc.GetXRefItem(oViewPort) as PDFDictionary;
					if (oViewPortDict == null)
					{
						fixArray(oViewPort);
						// fixArray removes the entry from the array being iterated, so the index
						// is stepped back to revisit the element that slid into this slot.
						i--;
						continue;
					}

					ViewPort oNewViewPort = new ViewPort(m_oDoc, this, oViewPortDict);
					if (oNewViewPort.Measure == null)
					{
						// Clear out this invalid view port.
						fixArray(oViewPort);
						// The entry was removed from the array, so step back to avoid skipping the
						// next element.
						i--;
						continue;
						// If the "GEO" dictionary is null, no other keys are relevant, so don't bother checking.
					}
					else if ((m_oViewPortWholePage == null)
						&& (oNewViewPort.Measure != null)
						&& (oNewViewPort.Measure.MeasureType == Measure.MeasureTypeEnu.Rectlinear)
						&& GraphicUtil.ComparePoints(oNewViewPort.LowerLeftCorner, BBPointF.Empty)
						&& (GraphicUtil.ComparePoints(oNewViewPort.UpperRightCorner, new BBPointF(this.Width, this.Height)) ||
							GraphicUtil.ComparePoints(oNewViewPort.UpperRightCorner, new BBPointF(this.Height, this.Width))))
					{
						// A whole-page candidate with an invalid scale is deleted from the
						// document rather than demoted to an ordinary viewport.
						if (!MeasureParser.ValidateMeasureScale(oNewViewPort.Measure))
						{
							// Clear out this invalid view port.
							fixArray(oViewPort);
							// The entry was removed from the array, so step back to avoid skipping
							// the next element.
							i--;
							continue;
						}
						m_oViewPortWholePage = oNewViewPort;
					}
					else if (m_oViewPorts != null)
					{
						m_oViewPorts.Add(oNewViewPort);
					}
				}
			}
		}

		internal ViewPort FindViewport(string pNameID)
		{
			foreach (ViewPort oViewport in this.ViewPorts)
			{
				if (oViewport.NameID == pNameID)
				{
					return oViewport;
				}
			}
			return null;
		}

		public ViewPort AddViewPortWholePage()
		{
			if (this.ViewPortWholePage != null)
				throw new Exception("Whole page viewport already exists");

			PDFXRefPtr xrpViewPortArray = m_oDict[KEY_VP] as PDFXRefPtr;
			PDFArray oViewPortsArray = null;
			if (xrpViewPortArray != null)
			{
				oViewPortsArray = m_oDoc.GetXRefItem(xrpViewPortArray) as PDFArray;
				if (oViewPortsArray != null)
					m_oDoc.Edit(xrpViewPortArray);
			}

			if (oViewPortsArray == null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				oViewPortsArray = m_oDict[KEY_VP] as PDFArray;
				if (oViewPortsArray == null)
				{
					oViewPortsArray = new PDFArray();
					m_oDict[KEY_VP] = m_oDoc.Add(oViewPortsArray).GetXRefPtr();
				}
			}

			m_oViewPortWholePage = new ViewPort(m_oDoc, this);
			m_oViewPortWholePage.LowerLeftCorner = BBPoint.Empty;
			m_oViewPortWholePage.UpperRightCorner = new BBPointF(this.Width, this.Height);
			// Inserted at slot 0 to keep the rule that the whole-page viewport is the first array
			// entry, which the index shifts elsewhere rely on.
			oViewPortsArray.Insert(0, m_oViewPortWholePage.Dict.PDFXRefPtr);

			return m_oViewPortWholePage;
		}

		internal void TrySetViewPortWholePage(string pData)
		{
			if (this.ViewPortWholePage == null)
			{
				PDFXRefPtr xrpViewPortArray = m_oDict[KEY_VP] as PDFXRefPtr;
				PDFArray oViewPortsArray = null;
				if (xrpViewPortArray == null)
				{
					m_oDoc.Edit(m_oDict.PDFXRefPtr);
					oViewPortsArray = m_oDict[KEY_VP] as PDFArray;
					if (oViewPortsArray == null)
					{
						oViewPortsArray = new PDFArray();
						m_oDict[KEY_VP] = m_oDoc.Add(oViewPortsArray).GetXRefPtr();
					}
				}
				else
				{
					m_oDoc.Edit(xrpViewPortArray);
					oViewPortsArray = m_oDoc.GetXRefItem(xrpViewPortArray) as PDFArray;
				}

				m_oViewPortWholePage = new ViewPort(m_oDoc, this, pData);
				// Slot 0 is reserved for the whole-page viewport, as LoadViewPorts and the index
				// arithmetic expect.
				oViewPortsArray.Insert(0, m_oViewPortWholePage.Dict.PDFXRefPtr);
			}
		}

		public bool DeleteViewPortWholePage()
		{
			return DeleteViewport(this.ViewPortWholePage);
		}

		public ViewPort AddViewport()
		{
			List<ViewPort> oViewports = this.ViewPorts;

			PDFArray oViewportArray;
			PDFXRefPtr xrpViewPortArray = m_oDict[KEY_VP] as PDFXRefPtr;
			if (xrpViewPortArray == null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				oViewportArray = m_oDict[KEY_VP] as PDFArray;
				if (oViewportArray == null)
				{
					oViewportArray = new PDFArray();
					m_oDict[KEY_VP] = m_oDoc.Add(oViewportArray).GetXRefPtr();
				}
			}
			else
			{
				m_oDoc.Edit(xrpViewPortArray);
				oViewportArray = m_oDoc.GetXRefItem(xrpViewPortArray) as PDFArray;
			}

			ViewPort oNewViewport = new ViewPort(m_oDoc, this);
			oViewportArray.Add(oNewViewport.Dict.PDFXRefPtr);
			oViewports.Add(oNewViewport);

			this.Document.Documents.DoPageCollectionChanged(this, this.ViewPorts, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new ViewPort[] { oNewViewport }, oViewports.Count - 1));
			return oNewViewport;
		}

		internal void TryAddViewport(string pData, float pX1, float pY1, float pX2, float pY2)
		{
			List<ViewPort> oViewports = this.ViewPorts;

			BBRectangleF oRect = PDFRectangle.GetRectangle(new BBPointF(pX1, pY1), new BBPointF(pX2, pY2));

			foreach (ViewPort oViewport in oViewports)
			{
				BBRectangleF oViewportRect = PDFRectangle.GetRectangle(oViewport.LowerLeftCorner, oViewport.UpperRightCorner);
				float fX1 = oViewportRect.Width * oViewportRect.Height;
				oViewportRect.Intersect(oRect);
				float fX2 = oViewportRect.Width * oViewportRect.Height;
				// Skip adding when the new rectangle covers at least 75% of an existing viewport's
				// area; for example, a 100-area viewport overlapped by 80 gives 0.8, so nothing is
				// added.
				if ((fX2 / fX1) >= 0.75f)
					return;
			}

			PDFArray oViewportArray;
			PDFXRefPtr xrpViewPortArray = m_oDict[KEY_VP] as PDFXRefPtr;
			if (xrpViewPortArray == null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				oViewportArray = m_oDict[KEY_VP] as PDFArray;
				if (oViewportArray == null)
				{
					oViewportArray = new PDFArray();
					m_oDict[KEY_VP] = m_oDoc.Add(oViewportArray).GetXRefPtr();
				}
			}
			else
			{
				m_oDoc.Edit(xrpViewPortArray);
				oViewportArray = m_oDoc.GetXRefItem(xrpViewPortArray) as PDFArray;
			}

			ViewPort oNewViewport = new ViewPort(m_oDoc, this, pData);
			oViewportArray.Add(oNewViewport.Dict.PDFXRefPtr);
			oViewports.Add(oNewViewport);

			this.Document.Documents.DoPageCollectionChanged(this, this.ViewPorts, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, oNewViewport, oViewports.Count - 1));
		}

		public ViewPort ViewPortAtPoint(BBPointF point)
		{
			List<ViewPort> oViewports = ViewPorts;
			// Walks from the end so later viewports, which are drawn or listed on top, take
			// priority when rectangles overlap.
			for (int i = oViewports.Count - 1; i >= 0; i--)
			{
				ViewPort oViewport = oViewports[i];

				if (oViewport.Measure == null ||
					((oViewport.Measure.MeasureType == Measure.MeasureTypeEnu.Rectlinear) && (!String.IsNullOrEmpty(oViewport.Measure.DisplayRatio.Trim()))))
				{
					// Corners may be stored in any order, so the rectangle is normalised with Min
					// and Abs before testing containment.
					float x = Math.Min(oViewport.LowerLeftCorner.X, oViewport.UpperRightCorner.X);
					float y = Math.Min(oViewport.LowerLeftCorner.Y, oViewport.UpperRightCorner.Y);
					float w = Math.Abs(oViewport.LowerLeftCorner.X - oViewport.UpperRightCorner.X);
					float h = Math.Abs(oViewport.LowerLeftCorner.Y - oViewport.UpperRightCorner.Y);
					BBRectangleF rect = new BBRectangleF(x, y, w, h);

					if (rect.Contains(point))
						return oViewport;
				}
			}

			return null;
		}

		public bool DeleteViewport(ViewPort pViewport)
		{
			if (pViewport == null)
				return false;

			int insertionIndex = 0;
			ViewPort pWholePage = this.ViewPortWholePage;
			List<ViewPort> oViewports = null;
			if (pViewport != pWholePage)
			{
				oViewports = this.ViewPorts;
				insertionIndex = oViewports.IndexOf(pViewport);
				if (insertionIndex < 0)
					return false;
			}

			PDFArray oViewportArray;
			PDFXRefPtr xrpViewPortArray = m_oDict[KEY_VP] as PDFXRefPtr;
			if (xrpViewPortArray == null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				oViewportArray = m_oDict[KEY_VP] as PDFArray;
			}
			else
			{
				m_oDoc.Edit(xrpViewPortArray);
				oViewportArray = m_oDoc.GetXRefItem(xrpViewPortArray) as PDFArray;
			}

			if (pViewport == pWholePage)
			{
				oViewportArray.RemoveAt(0);
				m_oViewPortWholePage = null;
			}
			else
			{
				// The whole-page viewport, when present, always sits at slot 0 of the stored
				// array, so list indexes are shifted by one to reach the matching array entry.
				oViewportArray.RemoveAt(insertionIndex + (m_oViewPortWholePage == null ? 0 : 1));
				oViewports.Remove(pViewport);
			}

			// After the scale is removed, markup annotations whose stored measure no longer
			// matches the scale now in effect are reformatted and rebuilt so their displayed
			// values follow the new scale.
			foreach (Annotation oAnn in this.m_oAnnotations)
			{
				AnnotationMarkup oAnnMarkup = oAnn as AnnotationMarkup;
				if (oAnnMarkup != null && oAnnMarkup.Measure != null)
				{
					Measure oMeasure = oAnnMarkup.GetAnnotationMeasure();
					if (oMeasure != null)
					{
						if (!string.Equals(oMeasure.DisplayRatio, oAnnMarkup.Measure.DisplayRatio) || !oMeasure.XFormat.PrecisionEquals(oAnnMarkup.Measure.XFormat))
						{
							oAnnMarkup.Edit();

							oAnnMarkup.ReformatMeasure(false, false);

							oAnnMarkup.Rebuild();
						}
					}
				}
			}

			this.Document.Documents.DoPageCollectionChanged(this, this.ViewPorts, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, new ViewPort[] { pViewport }));

			return true;
		}

		/// <summary> This function moves the viewport </summary>
		/// <param name="oldIndex">Must be valid index for the viewports list</param>
		/// <param name="newIndex">Must be valid index for the viewports list</param>
		public bool MoveViewport(int oldIndex, int newIndex)
		{
			List<ViewPort> oViewports = this.ViewPorts;

			if (oldIndex < 0 || oldIndex >= oViewports.Count)
				return false;

			if (newIndex < 0 || newIndex >= oViewports.Count)
				return false;

			ViewPort pViewport = oViewports[oldIndex];

			PDFArray oViewportArray;
			PDFXRefPtr xrpViewPortArray = m_oDict[KEY_VP] as PDFXRefPtr;
			if (xrpViewPortArray == null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				oViewportArray = m_oDict[KEY_VP] as PDFArray;
			}
			else
			{
				m_oDoc.Edit(xrpViewPortArray);
				oViewportArray = m_oDoc.GetXRefItem(xrpViewPortArray) as PDFArray;
			}

			// List indexes exclude the whole-page viewport, which occupies array slot 0; with it
			// present, list index 2 maps to array index 3.
			int oldIndexInFile = oldIndex + (m_oViewPortWholePage == null ? 0 : 1);
			int newIndexInFile = newIndex + (m_oViewPortWholePage == null ? 0 : 1);

			// A viewport dictionary stored inline has no indirect reference, so the dictionary
			// itself is moved in that case.
			PDFObject move = pViewport.Dict.PDFXRefPtr == null
				? (PDFObject)pViewport.Dict
				: (PDFObject)pViewport.Dict.PDFXRefPtr;

			oViewports.RemoveAt(oldIndex);
			oViewportArray.RemoveAt(oldIndexInFile);
			oViewports.Insert(newIndex, pViewport);
			oViewportArray.Insert(newIndexInFile, move);

			this.Document.Documents.DoPageCollectionChanged(this, this.ViewPorts, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, new ViewPort[] { pViewport }, newIndex, oldIndex));

			return true;
		}

		/// <summary> This function moves the viewport </summary>
		public bool MoveViewport(ViewPort pViewport, bool pUp)
		{
			List<ViewPort> oViewports = this.ViewPorts;

			int oldIndex = oViewports.IndexOf(pViewport);
			if (oldIndex < 0)
				return false;
			if (pUp && oldIndex == 0)
				return false;
			if (!pUp && oldIndex == oViewports.Count - 1)
				return false;

			PDFArray oViewportArray;
			PDFXRefPtr xrpViewPortArray = m_oDict[KEY_VP] as PDFXRefPtr;
			if (xrpViewPortArray == null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);
				oViewportArray = m_oDict[KEY_VP] as PDFArray;
			}
			else
			{
				m_oDoc.Edit(xrpViewPortArray);
				oViewportArray = m_oDoc.GetXRefItem(xrpViewPortArray) as PDFArray;
			}

			// Same shift as above: the array keeps the whole-page viewport at slot 0, so list
			// index 0 maps to array slot 1 when it exists.
			int oldIndexInFile = oldIndex + (m_oViewPortWholePage == null ? 0 : 1);

			PDFObject move = pViewport.Dict.PDFXRefPtr == null
				? (PDFObject)pViewport.Dict
				: (PDFObject)pViewport.Dict.PDFXRefPtr;

			oViewports.RemoveAt(oldIndex);
			oViewportArray.RemoveAt(oldIndexInFile);
			if (pUp)
			{
				oViewports.Insert(oldIndex - 1, pViewport);
				oViewportArray.Insert(oldIndexInFile - 1, move);
			}
			else
			{
				oViewports.Insert(oldIndex + 1, pViewport);
				oViewportArray.Insert(oldIndexInFile + 1, move);
			}

			this.Document.Documents.DoPageCollectionChanged(this, this.ViewPorts, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, new ViewPort[] { pViewport }, pUp ? oldIndex - 1 : oldIndex + 1, oldIndex));

			return true;
		}

		public Measure FindEmbeddedMeasure(BBPointF pPoint)
		{
			Measure oScale = null;

			List<ViewPort> oViewPorts = ViewPorts;
			// Searched last-to-first so the topmost matching viewport wins; a temporary scale for
			// that viewport overrides its stored one.
			for (int i = oViewPorts.Count - 1; i >= 0; i--)
			{
				//For right now, just care about rectalinear viewport measurement
				ViewPort oViewPort = oViewPorts[i];
				if (oViewPort.Measure == null ||
					((oViewPort.Measure.MeasureType == Measure.MeasureTypeEnu.Rectlinear) && (!String.IsNullOrEmpty(oViewPort.Measure.DisplayRatio.Trim()))))
				{
					float x = Math.Min(oViewPort.LowerLeftCorner.X, oViewPort.UpperRightCorner.X);
					float y = Math.Min(oViewPort.LowerLeftCorner.Y, oViewPort.UpperRightCorner.Y);
					float w = Math.Abs(oViewPort.LowerLeftCorner.X - oViewPort.UpperRightCorner.X);
					float h = Math.Abs(oViewPort.LowerLeftCorner.Y - oViewPort.UpperRightCorner.Y);
					BBRectangleF rect = new BBRectangleF(x, y, w, h);

					if (rect.Contains(pPoint))
					{
						oScale = this.Document.Documents.DoGetTempViewportScale(oViewPort) ?? oViewPort.Measure;
						break;
					}
				}
			}

			// Fallback order is a matching viewport, then the temporary page scale, then the
			// whole-page viewport's scale.
			if (oScale == null)
			{
				oScale = this.Document.Documents.DoGetTempPageScale(this);
			}

			// Using whole page scale when embedded scale not present.  Do this last.
			if (oScale == null)
			{
				ViewPort pWholePage = this.ViewPortWholePage;
				if (pWholePage != null)
				{
					oScale = pWholePage.Measure;
				}
			}

			return oScale;
		}
		#endregion

		#region Space
		/// <summary>
		/// Begin a batch space transaction for this page.
		/// A batch transaction batches graphical updates for individual Space changes into a single event
		/// </summary>
		/// <remarks>
		/// A batch transaction is a superset of a regular space transaction.
		/// When beginning a batch, you do not need to begin a space transaction as well.
		/// </remarks>
		/// <param name="pTransactionText">label for undo list para</param>
		public void StartBatchSpaceTransaction(string pTransactionText)
		{
			m_oDoc.TransactionStart(pTransactionText, DocTransRebuildEnum.space);
			// The counter lets batches nest: only the outermost start raises the begin event, and
			// only the final end raises the end event.
			if (m_iSpaceTransactionCounter == 0)
				m_oDoc.Documents.DoSpacesBatchTransactionBegin(this);
			++m_iSpaceTransactionCounter;
		}

		/// <summary> Command if we are in a transaction or not </summary>
		public bool InBatchSpaceTransaction
		{
			get { return m_iSpaceTransactionCounter > 0; }
		}

		/// <summary>
		/// Submit our batch space transaction.
		/// </summary>
		public void EndBatchSpaceTransaction()
		{
			m_oDoc.TransactionEnd();
			--m_iSpaceTransactionCounter;
			// Uses <= so an unmatched end still fires the end event instead of leaving the batch
			// open.
			if (m_iSpaceTransactionCounter <= 0)
				m_oDoc.Documents.DoSpacesBatchTransactionEnd(this);
		}

		/// <summary> Get the list of <see cref="Space"/>s associated with the page </summary>
		public List<Space> Spaces
		{
			get
			{
				if (m_oSpaces == null)
					this.LoadSpaces();

				return m_oSpaces;
			}
		}

		/// <summary> Repull the dictionary and reload the spaces </summary>
		public void RebuildSpaces()
		{
			m_oDict = m_oDoc.GetXRefItem(PDFXRefPtr) as PDFDictionary;
			// The parent entry is set again on the reloaded dictionary so it points at the owning
			// pages node.
			m_oDict[KEY_PARENT] = (m_oParent as DradeZa.PDFPages).PDFXRefPtr;
			m_oSpaces = null;
			m_oDoc.Documents.DoSpacesRebuild(m_oDoc);
		}

		private void LoadSpaces()
		{
			m_oSpaces = new List<Space>();
			PDFArray oPDFArray = m_oDoc.GetXRefItem(m_oDict[KEY_BSISPACES]) as PDFArray;
			if (oPDFArray != null)
			{
				foreach (PDFObject oXRefPtr in oPDFArray)
				{
					PDFDictionary oSpaceDict = m_oDoc.GetXRefItem(oXRefPtr) as PDFDictionary;
					if (oSpaceDict != null)
						m_oSpaces.Add(new Space(m_oDoc, this, oSpaceDict));
				}
			}
		}

		/// <summary> Add a space to the page </summary>
		/// <param name="pSpace"> Optional space to be inserted. Space must be part of the current document. Called by undo function to support delete Space undo. </param>
		/// <returns> The new space, or the ref to the optionally supplied one </returns>
		public Space AddSpace(Space pSpace = null, bool pDoUiRefresh = false)
		{
			//Ensure we've loaded the spaces
			this.Spaces.ToString();

			PDFArray oSpaceArray;
			PDFXRefPtr xrpSpaceArray = m_oDict[KEY_BSISPACES] as PDFXRefPtr;
			if (xrpSpaceArray == null)
			{
				m_oDoc.Edit(m_oDict.PDFXRefPtr);

				oSpaceArray = m_oDict[KEY_BSISPACES] as PDFArray;
				if (oSpaceArray == null)
				{
					oSpaceArray = new PDFArray();
					m_oDict[KEY_BSISPACES] = m_oDoc.Add(oSpaceArray).GetXRefPtr();
				}
			}
			else
			{
				m_oDoc.Edit(xrpSpaceArray);
				oSpaceArray = m_oDoc.GetXRefItem(xrpSpaceArray) as PDFArray;
			}

			// When called from undo, the given space is reattached as is, which keeps its existing
			// indirect reference.
			Space oNewSpace = (pSpace == null) ? new Space(m_oDoc, this) : pSpace;
			oSpaceArray.Add(oNewSpace.PDFXRefPtr);
			m_oSpaces.Add(oNewSpace);
			if(pDoUiRefresh)
			{
				m_oDoc.Documents.DoSpaceAdded(oNewSpace);
			}
			return oNewSpace;
		}

		/// <summary> Delete a list of spaces </summary>
		public void DeleteSpaces(List<Space> pSpaces)
		{
			foreach (Space oSpace in pSpaces)
				oSpace.DeleteInternal(true);
		}

		/// <summary> Pass through to the corresponding function in space, here for symmetry with Document </summary>
		public void DeleteSpace(Space pSpace)
		{
			pSpace.DeleteInternal(true);
		}
		#endregion
	}
}
