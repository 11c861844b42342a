/*
 * Creates, identifies and serializes PDF markup annotations. A factory turns an annotation type
 * value into the matching subclass and registers its dictionary with the document. A reverse
 * lookup recovers the type value from an instance, by its grouped state or its exact runtime type
 * name. The GetData overloads clear the global resource id table, then copy chosen keys from the
 * annotation dictionary into a target dictionary and return it as a PDF string. SetData does the
 * reverse: it copies keys from a parsed dictionary into the annotation dictionary, re-parses, and
 * can rebuild. The global resource helpers record each key returned by the shared resource store
 * in m_oGlobalResIDTable, which GlobalResList exposes.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Graphics;
using DradeZa.Actions;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Forms;
using DradeZa.Measurement.Vector;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Annotations
{
	/// <summary>
	///		<p>An <c>Annotation</c> is a PDF object and offers methods for manipulating markup objects.</p>
	/// </summary>
	public partial class Annotation : DocObject, IPDFRichTextHost
	{
		private bool notifyAnnotationChange = true;

		private object m_oInternalFlagsSyncRoot = new object();

		private object _rebuildSync = new object();

		#region Static Methods

		/// <summary>
		/// Each case builds the subclass for the given page, and several type values share one
		/// class told apart by a mode argument, e.g. Line, LineDimension and LineArrow all make an
		/// AnnotationLine. Any value without a case, including MeasureLength, SnapShot,
		/// TextHighlight and TextInsert from the reverse lookup, reaches the default branch and
		/// throws. The new dictionary is added to pDoc before it is returned.
		/// </summary>
		internal static Annotation CreateAnnotation(Document pDoc, Page pParent, AnnotationTypeEnu pAnnType)
		{
			Annotation oRetVal = null;

			switch (pAnnType)
			{
				case AnnotationTypeEnu.Line:
					oRetVal = new AnnotationLine(pParent, AnnotationLine.LineTypeEnum.None);
					break;

				case AnnotationTypeEnu.LineDimension:
					oRetVal = new AnnotationLine(pParent, AnnotationLine.LineTypeEnum.LineDimension);
					break;

				case AnnotationTypeEnu.LineArrow:
					oRetVal = new AnnotationLine(pParent, AnnotationLine.LineTypeEnum.LineArrow);
					break;

				case AnnotationTypeEnu.Matchline:
					oRetVal = new AnnotationMatchline(pParent);
					break;

				case AnnotationTypeEnu.Square:
					oRetVal = new AnnotationSquare(pParent);
					break;

				case AnnotationTypeEnu.Circle:
					oRetVal = new AnnotationCircle(pParent);
					break;

				case AnnotationTypeEnu.MeasureDiameter:
					oRetVal = new AnnotationMeasureDiameter(pParent);
					break;

				case AnnotationTypeEnu.Arc:
					oRetVal = new AnnotationArc(pParent);
					break;

				case AnnotationTypeEnu.Polyline:
					oRetVal = new AnnotationPolyline(pParent);
					break;

				case AnnotationTypeEnu.MeasurePerimeter:
					oRetVal = new AnnotationMeasurePerimeter(pParent, PolylineMeasureIntentEnum.MeasurePerimeter);
					break;

				case AnnotationTypeEnu.MeasurePolylength:
					oRetVal = new AnnotationMeasurePolylength(pParent, PolylineMeasureIntentEnum.MeasurePerimeter);
					break;

				case AnnotationTypeEnu.MeasureAngle:
					oRetVal = new AnnotationMeasureAngle(pParent);
					break;

				case AnnotationTypeEnu.MeasureRadius:
					oRetVal = new AnnotationMeasureRadius(pParent);
					break;

				case AnnotationTypeEnu.Polygon:
					oRetVal = new AnnotationPolygon(pParent, AnnotationPolygon.PolygonTypeEnum.None);
					break;

				case AnnotationTypeEnu.Cloud:
					// Only the Cloud case calls SetSubject after construction; Cloud9Cloud builds
					// the same class without it.
					oRetVal = new AnnotationPolygon(pParent, AnnotationPolygon.PolygonTypeEnum.PolygonCloud);
					((AnnotationPolygon)oRetVal).SetSubject();
					break;

				case AnnotationTypeEnu.Ink:
					oRetVal = new AnnotationInk(pParent);
					break;

				case AnnotationTypeEnu.FreeText:
					oRetVal = new AnnotationFreeText(pParent, AnnotationFreeText.FreeTextTypeEnu.None);
					break;

				case AnnotationTypeEnu.Typewriter:
					oRetVal = new AnnotationFreeText(pParent, AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter);
					break;

				case AnnotationTypeEnu.Callout:
					oRetVal = new AnnotationFreeText(pParent, AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout);
					break;

				case AnnotationTypeEnu.Cloud9Callout:
					oRetVal = new AnnotationFreeText(pParent, AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9);
					break;

				case AnnotationTypeEnu.Cloud9Cloud:
					oRetVal = new AnnotationPolygon(pParent, AnnotationPolygon.PolygonTypeEnum.PolygonCloud9);
					break;

				case AnnotationTypeEnu.Flag:
					oRetVal = new AnnotationFreeText(pParent, AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag);
					break;

				// Three type values map to the same hyperlink class.
				case AnnotationTypeEnu.Link:
				case AnnotationTypeEnu.Hyperlink:
				case AnnotationTypeEnu.Annot_Link:
					oRetVal = new AnnotationHyperlink(pParent);
					break;

				case AnnotationTypeEnu.Text:
					oRetVal = new AnnotationText(pParent);
					break;

				case AnnotationTypeEnu.BBImage:
					oRetVal = new AnnotationBBImage(pParent);
					break;

				case AnnotationTypeEnu.MeasureArea:
					oRetVal = new AnnotationMeasureArea(pParent);
					break;

				case AnnotationTypeEnu.MeasureCount:
					oRetVal = new AnnotationMeasureCount(pParent);
					break;

				case AnnotationTypeEnu.FileAttachment:
					oRetVal = new AnnotationFileAttachment(pParent);
					break;

				case AnnotationTypeEnu.Redact:
					oRetVal = new AnnotationRedact(pParent);
					break;

				case AnnotationTypeEnu.Stamp:
					oRetVal = new AnnotationBRXStamp(pParent);
					break;

				case AnnotationTypeEnu.Highlight:
					oRetVal = new AnnotationHighlight(pParent);
					break;

				case AnnotationTypeEnu.Underline:
					oRetVal = new AnnotationUnderline(pParent, AnnotationUnderline.UnderlineModeEnum.Underline);
					break;

				case AnnotationTypeEnu.Squiggly:
					oRetVal = new AnnotationUnderline(pParent, AnnotationUnderline.UnderlineModeEnum.Squiggly);
					break;

				case AnnotationTypeEnu.StrikeOut:
					oRetVal = new AnnotationStrikeOut(pParent);
					break;

				case AnnotationTypeEnu.Caret:
					oRetVal = new AnnotationCaret(pParent);
					break;

				case AnnotationTypeEnu.Popup:
				// Both spellings of the popup value produce a popup annotation.
				case AnnotationTypeEnu.popup:
					oRetVal = new AnnotationPopup(pParent);
					break;

				case AnnotationTypeEnu.ThreeD:
					oRetVal = new Annotation3D(pParent);
					break;

				default:
					throw new Exception(Properties.Resources.ErrMsgFeatureNotImplemented);
			}

			if (oRetVal != null)
			{
				// Adding the dictionary to the document is the only step here that ties the new
				// annotation to pDoc rather than just to its page.
				pDoc.Add(oRetVal.Dict);
			}
			return oRetVal;
		}

		/// <summary>
		/// Unlike CreateAnnotation, this only constructs the widget and does not add its dictionary
		/// to any document.
		/// </summary>
		public static AnnotationWidget CreateWidget(Page pPage, AcroFormField pField)
		{
			return new AnnotationWidget(pPage, pField);
		}

		/// <summary>
		/// pAnnotType is preset to Markup, so a null annotation returns false with Markup. Grouped
		/// parents are recognised only as Caret, MeasureCount or Cloud9Callout, and any other
		/// grouped parent reports Markup. An exception is reported and the method still returns
		/// true with whatever type was assigned before the throw.
		/// </summary>
		public static bool TryGetType(Annotation pAnnotation, out AnnotationTypeEnu pAnnotType)
		{
			pAnnotType = AnnotationTypeEnu.Markup;
			try
			{
				if (pAnnotation == null)
				{
					return false;
				}

				if (pAnnotation.IsGroupedParent)
				{
					if (pAnnotation is AnnotationCaret)
						pAnnotType = AnnotationTypeEnu.Caret;
					else if (pAnnotation is AnnotationMeasureCount)
						pAnnotType = AnnotationTypeEnu.MeasureCount;
					else if (AnnotationFreeText.IsCloud9(pAnnotation))
						pAnnotType = AnnotationTypeEnu.Cloud9Callout;
					else
						pAnnotType = AnnotationTypeEnu.Markup;
				}
				else
				{
					GetIndividualMarkupType(pAnnotation, out pAnnotType);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
			return true;
		}

		/// <summary>
		/// Matches the exact runtime type name, not an is-test, so a subclass whose own name has no
		/// case leaves the preset Markup. The same class can map differently from TryGetType: a
		/// grouped caret reports Caret there, while an ungrouped caret reports TextInsert here.
		/// </summary>
		internal static void GetIndividualMarkupType(Annotation pAnnotation, out AnnotationTypeEnu pAnnotType)
		{
			pAnnotType = AnnotationTypeEnu.Markup;

			switch (pAnnotation.GetType().ToString())
			{
				case "DradeZa.Annotations.AnnotationCircle":
					pAnnotType = AnnotationTypeEnu.Circle;
					break;

				case "DradeZa.Annotations.AnnotationMeasureDiameter":
					pAnnotType = AnnotationTypeEnu.MeasureDiameter;
					break;

				case "DradeZa.Annotations.AnnotationArc":
					pAnnotType = AnnotationTypeEnu.Arc;
					break;

				case "DradeZa.Annotations.AnnotationFreeText":
					// The cast cannot yield null here because the runtime type name has already
					// matched.
					switch ((pAnnotation as AnnotationFreeText).FreeTextType)
					{
						case AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout:
							pAnnotType = AnnotationTypeEnu.Callout;
							break;
						case AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter:
							pAnnotType = AnnotationTypeEnu.Typewriter;
							break;
						case AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag:
							pAnnotType = AnnotationTypeEnu.Flag;
							break;
						case AnnotationFreeText.FreeTextTypeEnu.FreeTextCloud9:
							pAnnotType = AnnotationTypeEnu.Cloud9Callout;
							break;
						default:
							pAnnotType = AnnotationTypeEnu.FreeText;
							break;
					}
					break;

				case "DradeZa.Annotations.AnnotationHyperlink":
					pAnnotType = AnnotationTypeEnu.Link;
					break;

				case "DradeZa.Annotations.AnnotationInk":
					// An ink annotation reports Highlight when its Highlight flag is set; the
					// separate highlight class reports TextHighlight below.
					if ((pAnnotation as AnnotationInk).Highlight)
						pAnnotType = AnnotationTypeEnu.Highlight;
					else
						pAnnotType = AnnotationTypeEnu.Ink;
					break;

				case "DradeZa.Annotations.AnnotationLine":
					var oLine = pAnnotation as AnnotationLine;
					switch (oLine.LineType)
					{
						case AnnotationLine.LineTypeEnum.LineArrow:
							pAnnotType = AnnotationTypeEnu.LineArrow;
							break;
						case AnnotationLine.LineTypeEnum.LineDimension:
							// A dimension line that also measures reports MeasureLength rather
							// than LineDimension.
							if (oLine.IsMeasure)
								pAnnotType = AnnotationTypeEnu.MeasureLength;
							else
								pAnnotType = AnnotationTypeEnu.LineDimension;
							break;
						default:
							pAnnotType = AnnotationTypeEnu.Line;
							break;
					}
					break;

				// This case uses the class's NAME constant instead of a literal, so it matches
				// whatever string that constant holds.
				case AnnotationMatchline.NAME:
					pAnnotType = AnnotationTypeEnu.Matchline;
					break;

				case "DradeZa.Annotations.AnnotationMarkup":
					pAnnotType = AnnotationTypeEnu.Markup;
					break;

				case "DradeZa.Annotations.AnnotationPolygon":
					var oPolygon = pAnnotation as AnnotationPolygon;
					if (oPolygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud)
						pAnnotType = AnnotationTypeEnu.Cloud;
					else if (oPolygon.PolygonType == AnnotationPolygon.PolygonTypeEnum.PolygonCloud9)
						pAnnotType = AnnotationTypeEnu.Cloud9Cloud;
					else
						pAnnotType = AnnotationTypeEnu.Polygon;
					break;

				case "DradeZa.Annotations.AnnotationPolyline":
					pAnnotType = AnnotationTypeEnu.Polyline;
					break;

				case "DradeZa.Annotations.AnnotationMeasurePerimeter":
					// The measure intent picks between the sketch-to-scale type and the perimeter
					// type.
					if ((pAnnotation as AnnotationMeasurePerimeter).MeasureIntent == PolylineMeasureIntentEnum.PolylineSketchToScale)
						pAnnotType = AnnotationTypeEnu.PolylineSketchToScale;
					else
						pAnnotType = AnnotationTypeEnu.MeasurePerimeter;
					break;

				case "DradeZa.Annotations.AnnotationMeasurePolylength":
					pAnnotType = AnnotationTypeEnu.MeasurePolylength;
					break;

				case "DradeZa.Annotations.AnnotationMeasureAngle":
					pAnnotType = AnnotationTypeEnu.MeasureAngle;
					break;

				case "DradeZa.Annotations.AnnotationMeasureRadius":
					pAnnotType = AnnotationTypeEnu.MeasureRadius;
					break;

				case "DradeZa.Annotations.AnnotationPopup":
					pAnnotType = AnnotationTypeEnu.Popup;
					break;

				case "DradeZa.Annotations.AnnotationSquare":
					pAnnotType = AnnotationTypeEnu.Square;
					break;

				case "DradeZa.Annotations.AnnotationText":
					pAnnotType = AnnotationTypeEnu.Text;
					break;

				case "DradeZa.Annotations.AnnotationBBImage":
					pAnnotType = AnnotationTypeEnu.BBImage;
					break;

				case "DradeZa.Annotations.AnnotationMeasureArea":
					// Intents other than the four listed, including plain area, fall to
					// MeasureArea.
					switch ((pAnnotation as AnnotationMeasureArea).MeasureIntent)
					{
						case PolygonMeasureIntentEnum.MeasureVolume:
							pAnnotType = AnnotationTypeEnu.MeasureVolume;
							break;
						case PolygonMeasureIntentEnum.SketchToScalePolygon:
							pAnnotType = AnnotationTypeEnu.PolygonSketchToScale;
							break;
						case PolygonMeasureIntentEnum.SketchToScaleRectangle:
							pAnnotType = AnnotationTypeEnu.RectangleSketchToScale;
							break;
						case PolygonMeasureIntentEnum.SketchToScaleEllipse:
							pAnnotType = AnnotationTypeEnu.EllipseSketchToScale;
							break;
						default:
							pAnnotType = AnnotationTypeEnu.MeasureArea;
							break;
					}
					break;

				case "DradeZa.Annotations.AnnotationMeasureCount":
					pAnnotType = AnnotationTypeEnu.MeasureCount;
					break;

				case "DradeZa.Annotations.AnnotationFileAttachment":
					pAnnotType = AnnotationTypeEnu.FileAttachment;
					break;

				case "DradeZa.Annotations.AnnotationRedact":
					pAnnotType = AnnotationTypeEnu.Redact;
					break;

				case "DradeZa.Annotations.AnnotationBRXStamp":
					// A stamp with Snapshot set reports SnapShot instead of Stamp.
					if ((pAnnotation as AnnotationBRXStamp).Snapshot)
						pAnnotType = AnnotationTypeEnu.SnapShot;
					else
						pAnnotType = AnnotationTypeEnu.Stamp;
					break;

				case "DradeZa.Annotations.AnnotationHighlight":
					pAnnotType = AnnotationTypeEnu.TextHighlight;
					break;

				case "DradeZa.Annotations.AnnotationUnderline":
					if ((pAnnotation as AnnotationUnderline).Mode == AnnotationUnderline.UnderlineModeEnum.Underline)
						pAnnotType = AnnotationTypeEnu.Underline;
					else
						pAnnotType = AnnotationTypeEnu.Squiggly;
					break;

				case "DradeZa.Annotations.AnnotationStrikeOut":
					pAnnotType = AnnotationTypeEnu.StrikeOut;
					break;

				case "DradeZa.Annotations.AnnotationCaret":
					pAnnotType = AnnotationTypeEnu.TextInsert;
					break;
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Wraps an existing dictionary, so AnnotationAdded starts true, the update section count
		/// starts at 0 and the border width at 1. Init is called from this base constructor, so an
		/// override runs before the derived constructor body. ParseData then reads the dictionary,
		/// and the center point is reset only after parsing.
		/// </summary>
		internal Annotation(Page pParent, PDFDictionary pDict) : base(pParent, pDict)
		{
			m_eInternalFlags = 0;
			Editable = true;
			m_oPrivate_ControlPointData = null;
			m_iUpdateSectionCount = 0;
			AnnotationAdded = true;
			m_oPage = pParent;

			m_oPrivate_Trigger = null;
			m_oGlobalResIDTable = new System.Collections.Generic.Dictionary<string, string>();

			m_fBorderWidth = 1;
			m_fBorderPattern = null;
			m_eBorderStyle = BorderStyleEnu.Solid;
			m_eDashStyle = DashStyleEnu.None;
			m_eBorderMode = BorderModeEnu.None;
			m_eAnnotationState = AnnotationStateEnu.Normal;
			m_oColor = BBColor.Black;
			m_iFlags = 0;
			m_oIOCGroup = null;
			m_eActivationState = ActivationStateEnu.None;
			BatchUpdating = false;
			m_oPrivate_AppearanceStreamManager = null;
			m_oVectorData = null;

			Init();
			ParseData(true, true);
			m_oCenterPoint = BBPointF.Empty;
		}

		/// <summary>
		/// A new annotation built this way is always parsed after creation.
		/// </summary>
		internal Annotation(Page pParent) : this(pParent, true)
		{
		}
		/// <summary>
		/// Starts from an empty dictionary, so AnnotationAdded is false, the update section count
		/// starts at 1, and the rectangle and border width start empty and zero. CreateDefault
		/// fills the dictionary before Init runs, and parsing happens only when pParse is true.
		/// </summary>
		internal Annotation(Page pParent, bool pParse) : base(pParent, new PDFDictionary())
		{
			m_eInternalFlags = 0;
			Editable = true;
			m_oPrivate_ControlPointData = null;
			m_iUpdateSectionCount = 1;
			AnnotationAdded = false;
			m_oPage = pParent;
			m_rRectBox = BBRectangleF.Empty;

			m_oPrivate_Trigger = null;
			m_oGlobalResIDTable = new System.Collections.Generic.Dictionary<string, string>();

			m_fBorderWidth = 0.0F;
			m_fBorderPattern = null;
			m_eBorderStyle = BorderStyleEnu.Solid;
			m_eBorderMode = BorderModeEnu.None;
			m_eAnnotationState = AnnotationStateEnu.Normal;
			m_oColor = BBColor.Black;
			m_iFlags = 0;
			m_oIOCGroup = null;
			m_eActivationState = ActivationStateEnu.None;
			m_oPrivate_AppearanceStreamManager = null;

			CreateDefault();
			m_oVectorData = null;

			Init();
			if (pParse)
			{
				ParseData(true, true);
			}
		}

		#endregion

		/// <summary>
		/// Hook for subclasses, called by both constructors before parsing; the base does nothing.
		/// </summary>
		protected virtual void Init()
		{
		}

		#region IPDFRichTextHost Implementation

		public virtual string DisplayText
		{
			get { return Properties.Resources.MsgMarkup; }
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Every public overload clears the id table first, so GlobalResList only shows ids
		/// recorded during this call. This one includes drawing and custom data.
		/// </summary>
		public string GetData()
		{
			m_oGlobalResIDTable.Clear();
			return GetData(new PDFDictionary(), GetDataFlgs.IncludeDrawingData | GetDataFlgs.IncludeCustomData);
		}
		public string GetData(GetDataFlgs pGetDataFlgs)
		{
			m_oGlobalResIDTable.Clear();
			return GetData(new PDFDictionary(), pGetDataFlgs);
		}
		/// <summary>
		/// Custom data is always included here; only drawing data is optional.
		/// </summary>
		public string GetData(Boolean pIncludeDrawingData)
		{
			m_oGlobalResIDTable.Clear();
			var oFlgs = GetDataFlgs.None;
			if (pIncludeDrawingData)
			{
				oFlgs |= GetDataFlgs.IncludeDrawingData;
			}
			return GetData(new PDFDictionary(), oFlgs | GetDataFlgs.IncludeCustomData);
		}

		public string GetData(Boolean pIncludeDrawingData, Boolean pIncludeCustomData)
		{
			m_oGlobalResIDTable.Clear();
			var oFlgs = GetDataFlgs.None;
			if (pIncludeDrawingData)
			{
				oFlgs |= GetDataFlgs.IncludeDrawingData;
			}
			if (pIncludeCustomData)
			{
				oFlgs |= GetDataFlgs.IncludeCustomData;
			}
			return GetData(new PDFDictionary(), oFlgs);
		}

		/// <summary>
		/// Adds ForExport, which also emits NM and M and scales the rectangle by UserUnit.
		/// </summary>
		public string GetDataForExport()
		{
			m_oGlobalResIDTable.Clear();
			return GetData(new PDFDictionary(), GetDataFlgs.IncludeDrawingData | GetDataFlgs.ForExport | GetDataFlgs.IncludeCustomData);
		}

		#endregion

		#region (Internal) Methods

		/// <summary>
		/// Copies only keys that resolve in the annotation dictionary, so keys that are absent are
		/// simply missing from the result. The flags decide which groups are copied, and the result
		/// is pDict serialized as a PDF string.
		/// </summary>
		internal virtual string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			if ((pGetDataFlgs & GetDataFlgs.IncludeCustomData) == GetDataFlgs.IncludeCustomData)
				GetDataItem(pDict, KEY_BSICOLUMNDATA);
			if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
				GetDataItem(pDict, KEY_NM);
			GetDataItem(pDict, KEY_SUBTYPE);
			if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
			{
				GetDataItem(pDict, KEY_RECT);
				if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
				{
					// Applies only when Rect resolves to an array. A scaled copy replaces the
					// entry in the output, and the annotation's own rectangle is left unchanged.
					if (pDict[KEY_RECT] is PDFArray rect)
					{
						PDFRectangle newRect = new PDFRectangle(m_oDoc, rect);
						newRect.ScaleBy(UserUnit);
						pDict[KEY_RECT] = newRect.PDFArray;
					}
				}
				GetDataItem(pDict, KEY_CONTENTS);
			}
			GetDataItem(pDict, "F");
			if ((pGetDataFlgs & GetDataFlgs.GetDefaults) != GetDataFlgs.GetDefaults)
			{
				// The action is skipped when defaults are requested. Otherwise it is converted
				// through AAction using the id table, so resources it uses are recorded there.
				PDFObject oaItem = m_oDoc.GetXRefItem(m_oDict["A"]);
				if (oaItem != null)
				{
					AAction oAction = AAction.FromObject(m_oDoc, oaItem);
					if (oAction != null)
					{
						PDFDictionary oRetDict = oAction.GetData(m_oGlobalResIDTable, "A");
						if (oRetDict != null)
						{
							pDict["A"] = oRetDict;
						}
					}
				}
			}
			GetDataItem(pDict, "C");
			// The border style dictionary is preferred, and the older border array is copied only
			// when no style dictionary exists.
			if (!GetDataItem(pDict, KEY_BS)) GetDataItem(pDict, KEY_BORDER);
			GetDataItem(pDict, KEY_BORDER_EFFECT);
			// Skip OC when getting defaults or summary.
			if ((pGetDataFlgs & GetDataFlgs.GetDefaults) != GetDataFlgs.GetDefaults && (pGetDataFlgs & GetDataFlgs.ForSummary) != GetDataFlgs.ForSummary)
			{
				// Only an indirect reference is considered, because the cast yields null for a
				// direct OC value.
				PDFObject oOCRef = m_oDict[KEY_OC] as PDFXRefPtr;
				if (oOCRef != null)
				{
					if (APreferences.Keg.MarkupRetainLayerInfoOnCopy)
					{
						OCGroup oOCGroup = m_oDoc.DocCatalog.OCPropertiesLookup(oOCRef as PDFXRefPtr) as OCGroup;
						if (oOCGroup != null)
						{
							// The layer is written as its name string, the form that SetData reads
							// back from the OC key.
							var pdfString = new PDFTextString(oOCGroup.Name);
							pDict[KEY_OC] = pdfString.Encode();

							// The layer is turned back on if it is off.
							if (!oOCGroup.On)
							{
								oOCGroup.SetOnState(true);
								// Reading data can change document state here, because turning the
								// layer on triggers a full optional content refresh.
								m_oDoc.Documents.DoOptionalContentChanged(m_oDoc, OCChangedModeEnum.FullRefresh);
							}
						}
					}
				}
			}
			if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
				GetDataItem(pDict, "M");
			return pDict.ToPDFString();
		}

		/// <summary>
		/// Gets markup data for export, adding the legacy remote user id when one is given.
		/// </summary>
		/// <param name="pDict">Dictionary containing existing markup data.</param>
		/// <param name="legacyRemoteUserId">Legacy Remote User identifier.</param>
		/// <returns>Markup data for studio.</returns>
		public string GetDataForStudio(PDFDictionary pDict, string legacyRemoteUserId)
		{
			// The caller's pDict is filled in place, so RemoteUserID, when given, comes before the
			// annotation's own keys; a null id adds nothing.
			m_oGlobalResIDTable.Clear();

			if(legacyRemoteUserId != null)
			{
				pDict.Add("RemoteUserID", legacyRemoteUserId);
			}

			return GetData(pDict, GetDataFlgs.IncludeDrawingData | GetDataFlgs.ForExport | GetDataFlgs.IncludeCustomData);
		}

		/// <summary>
		/// Resolves an indirect reference through the document and copies the resolved object. When
		/// the key is missing it returns false and pDict is left unchanged.
		/// </summary>
		internal bool GetDataItem(PDFDictionary pDict, string pKey)
		{
			var oItem = m_oDoc.GetXRefItem(m_oDict[pKey]);
			if (oItem != null)
			{
				pDict[pKey] = oItem;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Passes the value to the shared global resource store and records each returned key under
		/// pKey plus its index, e.g. key "AP" with two keys gives "AP0" and "AP1". A missing key
		/// returns false without touching pDict. An exception is reported and returns false, but
		/// keys recorded before the throw stay in the table.
		/// </summary>
		internal bool GetGlobalDataItem(PDFDictionary pDict, string pKey, bool createDeepCopy)
		{
			try
			{
				if (m_oDict.ContainsKey(pKey))
				{
					PDFObject oDataVal;
					var globalResKeys = m_oDoc.Documents.GlobalPDFRes.SetRecursive(m_oDoc, m_oDict[pKey], createDeepCopy, out oDataVal);
					var i = 0;
					foreach (var globalResKey in globalResKeys)
					{
						m_oGlobalResIDTable[pKey + i] = globalResKey;
						i++;
					}
					pDict[pKey] = oDataVal;
					return true;
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}

			return false;
		}

		/// <summary>
		/// Same recording scheme as GetGlobalDataItem, but it takes the object directly, has no
		/// exception handling, and always returns true.
		/// </summary>
		internal bool GetGlobalDataItemCreatePointer(PDFDictionary pDict, PDFObject pObj, string pKey, bool createDeepCopy)
		{
			PDFObject oDataVal;
			var globalResKeys = m_oDoc.Documents.GlobalPDFRes.SetRecursiveCreatePointer(m_oDoc, pObj, createDeepCopy, out oDataVal);
			var i = 0;
			foreach (var globalResKey in globalResKeys)
			{
				m_oGlobalResIDTable[pKey + i] = globalResKey;
				i++;
			}
			pDict[pKey] = oDataVal;
			return true;
		}
		/// <summary>
		/// ParseData receives true when the data is not committed, or when it carries its own
		/// appearance stream. Example: pCommit true with DataIncludesAPStream false gives
		/// ParseData(false, ...) followed by Rebuild.
		/// </summary>
		public void SetData(string pData, bool pCommit, bool pApplyUserUnit)
		{
			SetData(PDFObject.ParseData(pData) as PDFDictionary);
			ParseData(!pCommit || DataIncludesAPStream, pApplyUserUnit);
			if (pCommit)
			{
				Rebuild();
			}
		}
		/// <summary>
		/// Subclasses whose data carries an appearance stream override this; the base reports
		/// false.
		/// </summary>
		public virtual bool DataIncludesAPStream
		{
			get { return false; }
		}
		public virtual bool GlobalResNeededForDefault
		{
			get { return false; }
		}

		/// <summary>
		/// Each SetDataItem removes its key when the input lacks it, so these keys end up matching
		/// the input exactly. NM is among them, while GetData emits NM only for export. M is set
		/// passively and keeps its existing value when absent.
		/// </summary>
		internal virtual void SetData(PDFDictionary pDict)
		{
			SetDataItem(pDict, KEY_NM);
			SetDataItem(pDict, KEY_SUBTYPE);
			SetDataItem(pDict, KEY_RECT);
			SetDataItem(pDict, KEY_CONTENTS);
			SetDataItem(pDict, "F");
			var bResetAStuff = true;

			var oaItem = pDict["A"] as PDFDictionary;
			if (oaItem != null)
			{
				// A converted action is added to the document as a new object and referenced; if
				// none comes back, any existing action is removed.
				PDFDictionary oActionDict = AAction.SetData(m_oGlobalResIDTable, "A", m_oDoc, oaItem);
				if (oActionDict != null)
				{
					m_oDict["A"] = m_oDoc.Add(oActionDict).PDFXRefPtr;
					bResetAStuff = false;
				}
			}
			if (bResetAStuff)
			{
				m_oDict.Remove("A");
			}
			SetDataItem(pDict, "C");
			SetDataItem(pDict, KEY_BS);
			SetDataItem(pDict, KEY_BORDER);
			SetDataItem(pDict, KEY_BORDER_EFFECT);
			// OC is read as a layer name string, matching what GetData writes. A missing or
			// non-string value passes null.
			var oOCInfo = pDict[KEY_OC] as PDFString;
			PDFTextString oOCInfoText = oOCInfo != null ? new PDFTextString(oOCInfo) : null;
			SetOptionalContentGroupName(oOCInfoText);
			SetDataItem(pDict, KEY_BSICOLUMNDATA);
			SetDatItemPassive(pDict, "M");
		}

		/// <summary>
		/// This function sets the data item without removing the key if it is not found
		/// </summary>
		internal bool SetDatItemPassive(PDFDictionary pDict, string pKey)
		{
			if (pDict[pKey] != null)
			{
				m_oDict[pKey] = pDict[pKey];
				return true;
			}
			return false;
		}

		/// <summary>
		/// The target entry always ends up mirroring the source: copied when present, removed when
		/// absent.
		/// </summary>
		internal bool SetDataItem(PDFDictionary pDict, string pKey)
		{
			if (pDict[pKey] != null)
			{
				m_oDict[pKey] = pDict[pKey];
				return true;
			}
			m_oDict.Remove(pKey);
			return false;
		}

		/// <summary>
		/// Uses pKey itself as the table key, not pKey plus an index. It returns true only when a
		/// new or different id replaces the entry. A repeated id changes nothing and returns false,
		/// and a missing string removes the key.
		/// </summary>
		internal bool SetGlobalDataItem_Old(PDFDictionary pDict, string pKey)
		{
			var oDataItemName = pDict[pKey] as PDFString;
			if (oDataItemName != null)
			{
				var sID = oDataItemName.Value;
				string sExistingID;
				if (!m_oGlobalResIDTable.TryGetValue(pKey, out sExistingID) || sExistingID != sID)
				{
					m_oGlobalResIDTable[pKey] = sID;
					m_oDict[pKey] = m_oDoc.Documents.GlobalPDFRes.Get(sID);
					return true;
				}
			}
			else
			{
				m_oDict.Remove(pKey);
			}
			return false;
		}
		/// <summary>
		/// The reverse of GetGlobalDataItem: it restores the value from the shared store and
		/// records keys the same way. An absent key leaves m_oDict unchanged, unlike SetDataItem.
		/// </summary>
		internal bool SetGlobalDataItem(PDFDictionary pDict, string pKey)
		{
			if (pDict.ContainsKey(pKey))
			{
				PDFObject oDataVal;
				var globalResKeys = m_oDoc.Documents.GlobalPDFRes.GetRecursive(m_oDoc, pDict[pKey], out oDataVal);
				var i = 0;
				foreach (var globalResKey in globalResKeys)
				{
					m_oGlobalResIDTable[pKey + i] = globalResKey;
					i++;
				}
				m_oDict[pKey] = oDataVal;
				return true;
			}
			return false;
		}
		/// <summary>
		/// Builds a new list on each access from the table's values, in the dictionary's
		/// enumeration order.
		/// </summary>
		public List<String> GlobalResList
		{
			get
			{
				var oList = new System.Collections.Generic.List<string>();
				foreach (var sID in m_oGlobalResIDTable.Values)
				{
					oList.Add(sID);
				}
				return oList;
			}
		}

		/// <summary>
		/// Returns null whenever the vector data cannot be loaded from the normal appearance.
		/// </summary>
		public PDFVectorData VectorData
		{
			get
			{
				if (LoadVector())
					return m_oVectorData;

				return null;
			}
		}

		/// <summary>
		/// While not loaded, each call makes a new PDFVectorData. Without a normal appearance
		/// VectorLoaded stays false, so the next access tries again.
		/// </summary>
		private bool LoadVector()
		{
			if (!VectorLoaded)
			{
				m_oVectorData = new PDFVectorData(this);
				var oAP = AppearanceStreamManager.Normal;
				if (oAP != null)
					VectorLoaded = m_oVectorData.Parse(oAP.BaseStream);
			}
			return VectorLoaded;
		}

		/// <summary>
		/// Drops the cached data, so the next VectorData access parses the appearance again.
		/// </summary>
		private void UnloadVector()
		{
			VectorLoaded = false;
			m_oVectorData = null;
		}

		/// <summary>
		/// Fonts are looked up by the current normal appearance stream. The result is null when
		/// there is no appearance, no font map, or no entry for that stream.
		/// </summary>
		public List<PDFFont> Fonts
		{
			get
			{
				List<PDFFont> oFontList = null;
				AppearanceStream oAP = AppearanceStreamManager.Normal;
				if (oAP != null && m_oFonts != null)
					if (m_oFonts.TryGetValue(oAP, out oFontList))
						return oFontList;

				return null;
			}
		}
		#endregion
	}

}
