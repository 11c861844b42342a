using System;
using System.Collections.Generic;
using System.Text;
using System.Threading;
using System.IO;

using Mirilix.Core.Graphics;
using DradeZa.Annotations.DrawInfo;
using DradeZa.Dependencies;
using DradeZa.Fonts;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Actions;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphicsWin.GDI;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;
using DradeZa.Forms;

namespace DradeZa.Annotations
{
	public class AnnotationWidget : Annotation
	{
		protected new string type = String.Empty;

		public enum HighlightingModeEnu
		{
			None,	//No highlighting
			Invert,	//Invert colors used in the annotation's appearance stream
			Outline,//Invert the annotation's border
			Push,	//Display the annotation's down appearance
		}
		public enum PushbuttonLayoutModeEnu
		{
			NoIcon,				//Caption only
			NoCaption,			//Icon only
			CaptionBelowIcon,	//Caption is below the icon
			CaptionAboveIcon,	//Caption is above the icon
			CaptionRightOfIcon,	//Caption is to the right of the icon
			CaptionLeftOfIcon,	//Caption is to the left of the icon
			CaptionOverlaydOnIcon,//Caption is super imposed on top of the icon
		}
		public enum PushbuttonIconScalingModeEnu
		{
			Proportional,	//Mantain aspect ratio
			Anamorphic,		//Scale icon to fit
		}
		public enum PushbuttonIconFitModeEnu
		{
			AlwaysScale,			//Always scale to fit
			NeverScale,				//Never Scale
			ScaleWhenIconBigger,	//Scale if the icon is bigger then the bounds
			ScaleWhenIconSmaller,	//Scale if the icon is smaller then the bounds
		}
		public enum AppearanceStreamEnu
		{
			Normal,
			Down,
			Rollover
		}

		public const String NAME = "DradeZa.Annotations.AnnotationWidget";

		private const String KEY_H = "H";
		private const String KEY_MK = "MK";
		private const String KEY_DA = "DA";
		private const String KEY_MK_R = "R";
		private const String KEY_MK_BC = "BC";
		private const String KEY_MK_BG = "BG";
		private const String KEY_MK_CA = "CA";
		private const String KEY_MK_RC = "RC";
		private const String KEY_MK_AC = "AC";
		private const String KEY_MK_I = "I";
		private const String KEY_MK_RI = "RI";
		private const String KEY_MK_IX = "IX";
		private const String KEY_MK_IF = "IF";
		private const String KEY_MK_TP = "TP";
		private const String KEY_MK_IF_SW = "SW";
		private const String KEY_MK_IF_S = "S";
		private const String KEY_MK_IF_A = "A";
		private const String KEY_MK_IF_FB = "FB";
		internal const String KEY_YES = "Yes";
		internal const String KEY_OFF = "Off";


		private const String KEY_H_N = "N";
		private const String KEY_H_I = "I";
		private const String KEY_H_O = "O";
		private const String KEY_H_P = "P";
		private const String KEY_H_T = "T";
		
		//These are different from the official interface,
		//because they are formatted in ways that we can not
		//accept, thus remapping them for temporary use while
		//the annotation is in the index.
		private const String KEY_TMP_FONT						= "TmpFont";
		private const String KEY_TMP_FONT_NAME					= "TmpName";
		private const String KEY_TMP_FONT_AVERAGE_WIDTH			= "TmpAverageWidth";
		private const String KEY_TMP_FONT_BBOXLOWERLEFTX		= "TmpBBoxLowerLeftX";
		private const String KEY_TMP_FONT_BBOXLOWERLEFTY		= "TmpBBoxLowerLeftY";
		private const String KEY_TMP_FONT_BBOXUPPERRIGHTX		= "TmpBBoxUpperRightX";
		private const String KEY_TMP_FONT_BBOXUPPERRIGHTY		= "TmpBBoxLowerRightY";

		private const String KEY_TMP_EXPORTVALUE				= "TmpExportValue";


		

		private AcroFormField				m_oField;
		private bool						m_bLoaded;

		private HighlightingModeEnu			m_eHighlightMode;
		private int							m_iOrientation;
		private BBColor						m_oBorderColor;
		private BBColor						m_oBackgroundColor;
		private String						m_sCaptionNormal;
		private String						m_sCaptionRollover;
		private String						m_sCaptionDown;
		private FormObject					m_oIconNormal;
		private FormObject					m_oIconRollover;
		private FormObject					m_oIconDown;
		private PushbuttonIconFitModeEnu	m_ePushbuttonIconFitMode;
		private PushbuttonIconScalingModeEnu m_ePushbuttonIconScalingMode;
		private float						m_fIconProportionFractionLeft;
		private float						m_fIconProportionFractionBottom;
		private bool						m_bIconDisregardBorders;
		private PushbuttonLayoutModeEnu		m_ePushbuttonLayoutMode;

		private String						m_sDefaultAppearance;
		private AFontItem					m_oFontItem;
		private String						m_sFontResource;
		private BBColor						m_oTextColor;
		private String						m_oHexTextColor;
		private float						m_fFontSize;



		private PDFTextData					m_oTextData;
		// used in RDF export
		protected String					m_sExportValue;	     



		/// <summary>
		/// Gets the type of the markup.
		/// </summary>
		/// <value>The type of the markup.</value>
		#region Get Type of Annotation
		override public AnnotationTypeEnu TYPE
		{
			get	{ return AnnotationTypeEnu.Widget; }
		}
		#endregion

		internal AnnotationWidget(Page pParent, PDFDictionary pDict)
			: base(pParent, pDict)
		{
			SetExportValue(pDict);
		}
		internal AnnotationWidget(Page pParent, AcroFormField pField)
			: base(pParent, false)
		{
			m_iOrientation = pParent.Rotate;
			m_oField = pField;
			if(m_oField != null)
			{
				// The field dictionary absorbs this widget's entries and becomes the widget
				// dictionary, so field and widget share one merged dictionary.
				m_oField.m_oDict.Merge(m_oDict, true);
				m_oDict = pField.m_oDict;
			}
			ParseData(true, true);
		}

		/// <summary>
		/// Removes the named state from both the Down and Normal appearance dictionaries, following
		/// indirect references. Missing AP, D or N dictionaries are skipped.
		/// </summary>
		internal void RemoveExportValue(String val)
		{
			if(m_oDict == null)
				return;


			PDFDictionary ap = (PDFDictionary) m_oDict[KEY_AP];
			if(ap == null)
				return;

			// check to see if the /D is through an Indirect Stream, and get the dict if so
			PDFDictionary d = null;
			if(ap["D"] is PDFXRefPtr)
				d = (PDFDictionary) m_oDoc.GetXRefItem((PDFXRefPtr) ap["D"]);
			else
				d = (PDFDictionary) ap["D"];

			if (d != null)
				d.Remove(val);

			// check to see if the /N is through an Indirect Stream, and get the dict if so
			PDFDictionary n = null;
			if(ap[KEY_H_N] is PDFXRefPtr)
				n = (PDFDictionary)m_oDoc.GetXRefItem((PDFXRefPtr)ap[KEY_H_N]);
			else
				n = (PDFDictionary)ap[KEY_H_N];

			if (n != null)
				n.Remove(val);
		}

		/// <summary>
		/// Takes the first non-Off key of the Down appearance dictionary as the export value. It is
		/// reset to null first, so a widget without AP/D ends with no export value. Assigning null
		/// through ExportValue also strips the previous value's appearance entries.
		/// </summary>
		internal void SetExportValue(PDFDictionary pDict)
		{
			ExportValue = null;
			if(pDict == null || pDict[KEY_AP] == null)
				return;

			PDFDictionary ap = pDict[KEY_AP] as PDFDictionary;
			if (ap == null)
				return;

			// Check for export values in checkboxes and radio buttons

			// check to see if the /D is through an Indirect Stream, and get the dict if so
			PDFDictionary d = null;
			if(ap["D"] is PDFXRefPtr)
				d = (PDFDictionary) m_oDoc.GetXRefItem((PDFXRefPtr) ap["D"]);
			else
				d = (PDFDictionary) ap["D"];
			
			// No export value
			if (d == null)
				return;

			// The keys are copied to a list before iterating so that the ExportValue setter, which
			// removes keys from this same dictionary, cannot break the enumeration.
			foreach (string key in new List<string>(d.GetKeys()))
			{
				if (key != KEY_OFF)
				{
					ExportValue = key;
					break;
				}
			}
		}
		/// <summary>
		/// Process Load Resources
		/// </summary>
		internal override void ProcessLoadResources()
		{
			if(!m_bLoaded)
			{
				ParseData(true, true);
			}
		}
		/// <summary>
		/// Process Release Resources
		/// </summary>
		internal override void ProcessReleaseResources()
		{
			m_bLoaded = false;
			base.ProcessReleaseResources ();
		}
		/// <summary>
		/// Get the properties Supported
		/// </summary>
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				return AnnotationPropertyEnu.LayoutLocation |
						AnnotationPropertyEnu.LayoutSize;
			}
		}
		/// <summary>
		/// Get or set the highlting of the widget
		/// </summary>
		public HighlightingModeEnu HightlightMode
		{
			get	{ return m_eHighlightMode;	}
			set	{ m_eHighlightMode = value;	}
		}
		internal PDFTextData TextData
		{
			get { return m_oTextData;	}
		}
		/// <summary>
		/// Gets is this widget Edit Mode enabled.
		/// </summary>
		public bool EditMode
		{
			get	{ return m_oField.EditMode; }
		}
		/// <summary>
		/// Is the Annotations Read-Only
		/// </summary>
		public override bool ReadOnly
		{
			get
			{
				AcroFormFieldSignature signature = m_oField as AcroFormFieldSignature;
				if (signature != null && signature.Signature != null)
					return true;

				// Remote documents are always read-only, and so are signed signature fields.
				if (m_oDoc.IsRemote)
					return true;

				return base.ReadOnly;
			}
		}
		protected override bool SkipUpdateModDate
		{
			get
			{
				// Signed append-only forms skip the modification date update.
				AcroForm form = m_oDoc.DocCatalog.AcroForm;
				if (form != null && form.IsSignedAppendOnly)
					return true;

				return base.SkipUpdateModDate;
			}
		}
		protected override TriggerReturnEnu ProcessTrigger(TriggerItem pTrigger, int pDocRotation, float pScaleX, float pScaleY,
			float pBaseScaleX, float pBaseScaleY, bool pControlPointsOnly, bool pSHIFTDown, bool pCTRLDown, bool pALTDown, bool pFireActions)
		{
			// Read-only fields ignore triggers unless in edit mode. Non-pushbuttons also need
			// CanFill, and actions fire only outside edit mode.
			if(m_oField == null || (m_oField.ReadOnly && !EditMode))
				return TriggerReturnEnu.None;

			if(!(m_oField is AcroFormFieldButtonPushbutton) && !m_oField.CanFill && !EditMode)
				return TriggerReturnEnu.None;

			return base.ProcessTrigger(pTrigger, pDocRotation, pScaleX, pScaleY, pBaseScaleX, pBaseScaleY, pControlPointsOnly, pSHIFTDown, pCTRLDown, pALTDown, !EditMode);
		}

		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
			// Without a field, the widget is treated as resizable.
			bool bResize = m_oField == null || m_oField.AllowEditing;

			pCPD.DefineRectangularControlPoints(m_rRectBox, bResize, bResize, false);
			if(bResize)
				base.DefineControlPoints(pCPD, pResetAnchor);
		}

		public override BBRectangleF CalculateNewRectangle(ControlPoint pControlPoint, BBPointF pPoint)
		{
			ControlPointData pControlPointData = this.ControlPointData;
			BBPointF hNewLL = BBPointF.Empty;
			BBPointF hNewUL = BBPointF.Empty;
			BBPointF hNewLR	= BBPointF.Empty;
			BBPointF hPoint = BBPointF.Empty;
			BBPointF dragPoint	= pPoint;
			BBPointF hLL		= pControlPointData.ControlPointLowerLeft.PointF;
			BBPointF hUR		= pControlPointData.ControlPointUpperRight.PointF;
			BBPointF hUL		= pControlPointData.ControlPointUpperLeft.PointF;
			BBPointF hLR		= pControlPointData.ControlPointLowerRight.PointF;
			// The anchor is set to the corner opposite the dragged handle, and the result is
			// normalised with Min/Max so dragging past the anchor still gives a positive
			// rectangle.
			if(pControlPoint == pControlPointData.ControlPointLowerLeft)
			{
				hNewLL = dragPoint;
				hNewUL = new BBPointF(dragPoint.X, hUL.Y);
				hNewLR = new BBPointF(hLR.X, dragPoint.Y);
				pControlPointData.AnchorPoint = pControlPointData.ControlPointUpperRight;
			}
			else if(pControlPoint == pControlPointData.ControlPointLowerRight)
			{
				hNewLR = dragPoint;
				BBPointF hTempPoint = new BBPointF(dragPoint.X, hUR.Y);
				hNewLL = new BBPointF(hLL.X, dragPoint.Y);
				hNewUL = hUL;
				pControlPointData.AnchorPoint = pControlPointData.ControlPointUpperLeft;
			}
			else if(pControlPoint == pControlPointData.ControlPointUpperLeft)
			{
				hNewUL = dragPoint;
				hNewLL = new BBPointF(dragPoint.X, hLL.Y);
				BBPointF hTempPoint = new BBPointF(hUR.X, dragPoint.Y);
				hNewLR = hLR;
				pControlPointData.AnchorPoint = pControlPointData.ControlPointLowerRight;
			}
			else if(pControlPoint == pControlPointData.ControlPointUpperRight)
			{
				hNewLR = new BBPointF(dragPoint.X, hLR.Y);
				hNewUL = new BBPointF(hUL.X, dragPoint.Y);
				hNewLL = hLL;
				pControlPointData.AnchorPoint = pControlPointData.ControlPointLowerLeft;

			}
			else if(pControlPoint == pControlPointData.ControlPointStretchLeft)
			{
				hNewLL = new BBPointF(dragPoint.X, hLL.Y);
				hNewUL = new BBPointF(dragPoint.X, hUL.Y);
				hNewLR = hLR;
				pControlPointData.AnchorPoint = pControlPointData.ControlPointUpperRight;
			}
			else if(pControlPoint == pControlPointData.ControlPointStretchRight)
			{
				hNewLL = hLL;
				hNewUL = hUL;
				hNewLR = new BBPointF(dragPoint.X, hLR.Y);
				BBPointF hTempPoint = new BBPointF(dragPoint.X, hUR.Y);
				pControlPointData.AnchorPoint = pControlPointData.ControlPointUpperLeft;
			}
			else if(pControlPoint == pControlPointData.ControlPointStretchTop)
			{
				hNewLL = hLL;
				hNewUL = new BBPointF(hUL.X, dragPoint.Y);
				hNewLR = hLR;
				BBPointF hTempPoint = new BBPointF(hUR.X, dragPoint.Y);
				pControlPointData.AnchorPoint = pControlPointData.ControlPointLowerLeft;
			}
			else if(pControlPoint == pControlPointData.ControlPointStretchBottom)
			{
				hNewLL = new BBPointF(hLL.X, dragPoint.Y);
				hNewUL = hUL;
				hNewLR = new BBPointF(hLR.X, dragPoint.Y);
				pControlPointData.AnchorPoint = pControlPointData.ControlPointUpperLeft;
			}

			return BBRectangleF.FromLTRB(Math.Min(hNewLL.X, hNewLR.X), Math.Min(hNewLL.Y, hNewUL.Y), Math.Max(hNewLL.X, hNewLR.X), Math.Max(hNewLL.Y, hNewUL.Y));
		}
		public override void MoveControlPoint(ControlPoint pControlPoint, BBPointF pPoint)
		{
			Edit();
			m_rRectBox = CalculateNewRectangle(pControlPoint, pPoint);

			// Sorting happens before Rebuild, but the new index is reported only after it.
			bool bSort = Page.Annotations.SortWidgets();

			Rebuild();

			if (bSort)
				m_oDoc.Documents.DoAnnotationUpdateOrder(Page.Annotations.IndexOf(this), this);
		}

		internal void ProcessClearSignature()
		{
			// Clearing removes the appearance and the locked flag, then reparses and reports the
			// update inside the document's annotation update events.
			m_oDoc.Documents.DoAnnotationBeforeUpdate(this);
			m_oDoc.Edit(PDFXRefPtr);
			m_oDict.Remove(KEY_AP);
			m_iFlags &= ~(uint)AnnotFlags.Locked;
			m_oDict["F"] = new PDFNumberInt((int)m_iFlags);
			ParseData(true, true);

			DefineControlPoints(ControlPointData, true); // recalc control points

			m_oDoc.Documents.DoAnnotationUpdate(this);
			m_oDoc.Documents.DoAnnotationUpdateTransactionEnd(this);
		}

		/// <summary>
		/// Sets m_bLoaded before anything else so ProcessLoadResources will not parse the widget a
		/// second time.
		/// </summary>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			//Used so we don't load the widget twice in ProcessLoadResources
			m_bLoaded = true;

			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			AppearanceStream ntrl = AppearanceStreamManager.Normal;
			if(ntrl != null)
			{
				// Text data comes from the normal appearance only; it is null when there is no
				// normal appearance.
				m_oTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
				m_oTextData.Parse(ntrl.BaseStream);
				m_oTextData.Finish();
			}
			else
			{
				m_oTextData = null;
			}

			PDFName hl = m_oDoc.GetXRefItem(m_oDict[KEY_H]) as PDFName;
			if(hl != null)
			{
				switch(hl.Value)
				{
					case KEY_H_N:
						m_eHighlightMode = HighlightingModeEnu.None;
						break;
					case KEY_H_I:
						m_eHighlightMode = HighlightingModeEnu.Invert;
						break;
					case KEY_H_O:
						m_eHighlightMode = HighlightingModeEnu.Outline;
						break;
					case KEY_H_P:
					// T is read as Push (the same as P), so it is written back as P on rebuild.
					case KEY_H_T:
						m_eHighlightMode = HighlightingModeEnu.Push;
						break;
				}
			}
			else
				m_eHighlightMode = HighlightingModeEnu.Invert;

			// MK
			PDFDictionary mk = m_oDoc.GetXRefItem(m_oDict[KEY_MK]) as PDFDictionary;
			if(mk != null)
			{
				{
					PDFNumber r = m_oDoc.GetXRefItem(mk[KEY_MK_R]) as PDFNumber;
					// A missing R gives rotation 0. When MK is absent, orientation is also forced
					// to 0, replacing the page rotation set in the constructor.
					m_iOrientation = r==null ? 0 : r.ValueInt;
				}
				{
					PDFArray bc = m_oDoc.GetXRefItem(mk[KEY_MK_BC]) as PDFArray;
					m_oBorderColor = bc==null ? BBColor.Transparent : ParseDynamicColorArray(bc);
				}
				{
					PDFArray bg = m_oDoc.GetXRefItem(mk[KEY_MK_BG]) as PDFArray;
					m_oBackgroundColor = bg==null ? BBColor.Transparent : ParseDynamicColorArray(bg);
				}
				{
					PDFString s = m_oDoc.GetXRefItem(mk[KEY_MK_CA]) as PDFString;
					m_sCaptionNormal = s==null ? null : new PDFTextString(s).Value;
				}
				{
					PDFString s = m_oDoc.GetXRefItem(mk[KEY_MK_RC]) as PDFString;
					m_sCaptionRollover = s==null ? null : new PDFTextString(s).Value;
				}
				{
					PDFString s = m_oDoc.GetXRefItem(mk[KEY_MK_AC]) as PDFString;
					m_sCaptionDown = s==null ? null : new PDFTextString(s).Value;
				}
				{
					PDFXRefPtr ptr = mk[KEY_MK_I] as PDFXRefPtr;
					if(ptr != null)
					{
						m_oIconNormal = FindIcon(ptr, AppearanceStreamManager.Normal);
					}
					else
						m_oIconNormal = null;
				}
				{
					PDFXRefPtr ptr = mk[KEY_MK_RI] as PDFXRefPtr;
					// Rollover and Down icons are looked up only when matching appearance groups
					// exist; otherwise they are cleared even if MK names them.
					if(ptr != null && AppearanceStreamManager.HasRolloverGroup)
					{
						m_oIconRollover = FindIcon(ptr, AppearanceStreamManager.Rollover);
					}
					else
						m_oIconRollover = null;
				}
				{
					PDFXRefPtr ptr = mk[KEY_MK_IX] as PDFXRefPtr;
					if(ptr != null && AppearanceStreamManager.HasDownGroup)
					{
						m_oIconDown = FindIcon(ptr, AppearanceStreamManager.Down);
					}
					else
						m_oIconDown = null;
				}
				{
					PDFDictionary ifDict = m_oDoc.GetXRefItem(mk[KEY_MK_IF]) as PDFDictionary;
					if(ifDict != null)
					{
						{
							PDFName sw = m_oDoc.GetXRefItem(ifDict[KEY_MK_IF_SW]) as PDFName;
							if(sw != null)
							{
								switch(sw.Value)
								{
									case KEY_MK_IF_A:
										m_ePushbuttonIconFitMode = PushbuttonIconFitModeEnu.AlwaysScale;
										break;
									// "B" is written as a literal, and KEY_H_N ("N") is reused
									// here for NeverScale.
									case "B":
										m_ePushbuttonIconFitMode = PushbuttonIconFitModeEnu.ScaleWhenIconBigger;
										break;
									case KEY_MK_IF_S:
										m_ePushbuttonIconFitMode = PushbuttonIconFitModeEnu.ScaleWhenIconSmaller;
										break;
									case KEY_H_N:
										m_ePushbuttonIconFitMode = PushbuttonIconFitModeEnu.NeverScale;
										break;
								}
							}
							else
								m_ePushbuttonIconFitMode = PushbuttonIconFitModeEnu.AlwaysScale;
						}

						{
							PDFName sName = m_oDoc.GetXRefItem(ifDict[KEY_MK_IF_S]) as PDFName;
							if(sName != null)
							{
								switch(sName.Value)
								{
									case KEY_MK_IF_A:
										m_ePushbuttonIconScalingMode = PushbuttonIconScalingModeEnu.Anamorphic;
										break;
									case "P":
										m_ePushbuttonIconScalingMode = PushbuttonIconScalingModeEnu.Proportional;
										break;
								}
							}
							else
								m_ePushbuttonIconScalingMode = PushbuttonIconScalingModeEnu.Proportional;
						}

						{
							PDFArray a = m_oDoc.GetXRefItem(ifDict[KEY_MK_IF_A]) as PDFArray;
							// A must have exactly two entries; otherwise both fractions fall back
							// to 0.5 (centred). A non-numeric entry also yields 0.5 for that axis
							// only.
							if(a != null && a.Length == 2) 
							{
								PDFNumber fractionNumber = a[0] as PDFNumber;
								m_fIconProportionFractionLeft = fractionNumber == null ? .5f : fractionNumber.ValueFloat;
								fractionNumber = a[1] as PDFNumber;
								m_fIconProportionFractionBottom = fractionNumber == null ? .5f : fractionNumber.ValueFloat;
							}
							else
							{
								m_fIconProportionFractionLeft = .5f;
								m_fIconProportionFractionBottom = .5f;
							}
						}

						{
							PDFBool b = m_oDoc.GetXRefItem(ifDict[KEY_MK_IF_FB]) as PDFBool;
							m_bIconDisregardBorders = b==null ? false : b.Value;
						}
					}
					else
					{
						m_ePushbuttonIconFitMode = PushbuttonIconFitModeEnu.AlwaysScale;
						m_ePushbuttonIconScalingMode = PushbuttonIconScalingModeEnu.Proportional;
						m_fIconProportionFractionLeft = .5f;
						m_fIconProportionFractionBottom = .5f;
						m_bIconDisregardBorders = false;
					}
				}
				{
					PDFNumber tp = m_oDoc.GetXRefItem(mk[KEY_MK_TP]) as PDFNumber;
					// A missing TP gives layout 0 (NoIcon). The value is cast straight to the enum
					// without a range check.
					m_ePushbuttonLayoutMode = (PushbuttonLayoutModeEnu)(tp==null ? 0 : tp.ValueInt);
				}
			}
			else
			{
				m_iOrientation = 0;
				m_oBorderColor = BBColor.Transparent;
				m_oBackgroundColor = BBColor.Transparent;
				m_sCaptionNormal = null;
				m_sCaptionRollover = null;
				m_sCaptionDown = null;
			}


			//default appereance
			{
				PDFString s = m_oDoc.GetXRefItem(AcroFormField.GetItemInheritance(m_oDoc, m_oDict, KEY_DA, true)) as PDFString;
				m_sDefaultAppearance = s!=null ? s.Value : null;
			}

			// Defaults (black, no font, 12 pt) apply whenever DA is missing or has no matching
			// operator.
			m_oTextColor = BBColor.Black;
			m_oFontItem = null;
			m_fFontSize = 12;
			m_sFontResource = null;
			
			//Parse the DA stream
			if(m_sDefaultAppearance != null)
			{
				MemoryStream ms = new MemoryStream(PDFUtil.StrToByte(m_sDefaultAppearance));
				PDFStream da = new PDFStream();
				// DA is wrapped in a stream and parsed as form content so that Tf and the
				// fill-colour operators can be read with the normal content parser.
				da.Compress(m_oDoc, ms); // make us indirect mode compress stream off the bat.
				
				AppearanceStream normal = AppearanceStreamManager.Normal;
				// The parse is owned by the normal appearance's form when one exists, so resources
				// resolve against it.
				DocObject owner = normal == null ? (DocObject) this : normal.FormObject;

				using(PDFContent content = PDFContent.ParseForm(new FormObject(owner, da), CancellationToken.None, false))
				{
					foreach(GCommand command in content.CommandList)
					{
						switch(command.CommandEnum)
						{
							case GCommandEnum.TextFontSize:
							{
								float fFontSize = (float)command.CommandData[0];
								m_fFontSize = fFontSize;
								m_sFontResource = (String)command.CommandData[1];
							}
							break;
							case GCommandEnum.FillColor:
							{
								m_oTextColor = (BBColor)command.CommandData[0];
								m_oHexTextColor = ColorToHex(m_oTextColor);
							}
							break;
						}
					}
				}

			}

			bool bIsEmbedded = false;
			{
				// A temporary font dictionary (from SetData) takes priority over the DA font
				// resource and is matched by metrics; missing metrics default to 0 and a missing
				// name to "".
				PDFDictionary tmpDict = m_oDict[KEY_TMP_FONT] as PDFDictionary;
				if(tmpDict != null)
				{
					String tmpFontName	= (tmpDict[KEY_TMP_FONT_NAME		] as PDFString)?.Value ?? "";
					float iAverageWidth	= (tmpDict[KEY_TMP_FONT_AVERAGE_WIDTH] as PDFNumber)?.ValueFloat ?? 0;
					float iBBoxLLX		= (tmpDict[KEY_TMP_FONT_BBOXLOWERLEFTX ] as PDFNumber)?.ValueFloat ?? 0;
					float iBBoxLLY		= (tmpDict[KEY_TMP_FONT_BBOXLOWERLEFTY ] as PDFNumber)?.ValueFloat ?? 0;
					float iBBoxURX		= (tmpDict[KEY_TMP_FONT_BBOXUPPERRIGHTX] as PDFNumber)?.ValueFloat ?? 0;
					float iBBoxURY		= (tmpDict[KEY_TMP_FONT_BBOXUPPERRIGHTY] as PDFNumber)?.ValueFloat ?? 0;

					//We need to match against the serif properties so that we fall back into there.
					m_oFontItem = PDFFactory.Worker.GetFontCache().MatchFont(tmpFontName, iAverageWidth, iBBoxLLX, iBBoxLLY, iBBoxURX, iBBoxURY);
					
					bIsEmbedded = true;
				}
				else if(m_sFontResource != null)
				{
					AppearanceStream aStream	= ntrl;
					PDFXRefPtr		 fRes		= null;

					if(aStream != null)
						fRes = aStream.FormObject.GetResourcePtr(DocObject.RES_KEY_FONT, m_sFontResource);


					// When the normal appearance has no such font, the other normal-group states
					// are searched. A state whose font dictionary has exactly one entry is
					// accepted under that entry's name, and m_sFontResource is renamed to it.
					if(fRes == null)
					{
						var aKeys = AppearanceStreamManager.GetNormalGroup();
						if (aKeys != null)
						{
							foreach (var aKey in aKeys)
							{
								if (aKey == AppearanceStreamManager.ASKey)
									continue;

								var aKeyStream = AppearanceStreamManager.Get(AnnotationWidget.KEY_H_N, aKey);

								if (aKeyStream == null)
									continue;

								fRes = aKeyStream.FormObject.GetResourcePtr(DocObject.RES_KEY_FONT, m_sFontResource);
								if (fRes != null)
								{
									aStream = aKeyStream;
									break;
								}

								//Single Dict
								PDFDictionary fDict = aKeyStream.FormObject.GetResources(DocObject.RES_KEY_FONT);
								if (fDict != null && fDict.Count == 1)
								{
									List<String> lKeys = new List<String>(fDict.GetKeys());
									String lKey = lKeys[0];
									fRes = aKeyStream.FormObject.GetResourcePtr(DocObject.RES_KEY_FONT, lKey);
									if (fRes != null)
									{
										aStream = aKeyStream;
										m_sFontResource = lKey;
										break;
									}
								}

							}
						}

						//Try the default resources if we didn't find one yet
						if(fRes == null && m_oDoc.DocCatalog.AcroForm != null)
							fRes = m_oDoc.DocCatalog.AcroForm.FindDefaultResource(DocObject.RES_KEY_FONT, m_sFontResource);
					}

					if(fRes != null)
					{
						//We must have either a resource dicitionary or a form object to find this effectively.
						DocObject fObj = aStream?.FormObject;
						PDFFont pdfFont = m_oDoc.FontCatalog.Load(this, fObj, fRes, m_sFontResource, false, false);
						m_oFontItem = new PDFFontItem(pdfFont);
					}
					//we need to still try and generate the correct resources so lets look for
					//some standard names to see if thats what they intended.
					else if (m_sFontResource != null)
					{
						// Unresolved names are mapped to standard fonts case-insensitively; for
						// other names a font match is tried by name.
						switch (m_sFontResource.ToLower())
						{
							case "zapf":
								bIsEmbedded = true;
								m_oFontItem = PDFFactory.Worker.GetFontCache().FindStandard(Standard14.Standard14Enu.Zapfdingbats);
								break;
							case "helv":
								bIsEmbedded = true;
								m_oFontItem = PDFFactory.Worker.GetFontCache().FindStandard(Standard14.Standard14Enu.Helvetica);
								break;
							case "times":
								bIsEmbedded = true;
								m_oFontItem = PDFFactory.Worker.GetFontCache().FindStandard(Standard14.Standard14Enu.Times);
								break;
							default: //Its not anything, but a font, so lets try and match it, as its likely to be the right one.
								m_oFontItem = PDFFactory.Worker.GetFontCache().MatchFont(false, false, m_sFontResource);
								if (m_oFontItem != null)
									bIsEmbedded = true;
								break;
						}
					}
				}
			}
			

			{
				// A missing AcroForm, field or field name is rebuilt, each in its own transaction,
				// so the widget is always linked to a field when repair succeeds.
				AcroForm form = m_oDoc.DocCatalog.AcroForm;
				if(form == null)
				{
					m_oDoc.TransactionStart("*RepairAcroform");

					form = m_oDoc.DocCatalog.CreateAcroForm();

					m_oDoc.TransactionEnd();
				}

				m_oField = form.Lookup(this, m_oDict.PDFXRefPtr);
				if(m_oField == null)
				{
					m_oDoc.TransactionStart("*RepairFormField");

					m_oField = form.MigrateBrokenField(this, m_oDict.PDFXRefPtr);

					m_oDoc.TransactionEnd();
				}

				if (m_oField != null && string.IsNullOrWhiteSpace(m_oField.NameFull))
				{
					m_oDoc.TransactionStart("*RepairFormFieldName");

					m_oField = form.MigrateBrokenName(this, m_oDict.PDFXRefPtr);

					m_oDoc.TransactionEnd();
				}

				// One more issue, sometimes we have da streams and iends that don't apply
				// There is no resource directory or one that does not itemize the desired font
				// so if we have a desired embedded font and we parsed the normal stream that
				// is undamanged, then go ahead and call update font. Multilines or comb will rebuild.
				if(bIsEmbedded && m_oField != null) // always a font if embedded, but rely on new font to be safe
				{
					m_oField.UpdateFont(m_oFontItem);
				}
			}

		}
		/// <summary>
		/// Looks first for a form XObject drawn by the given appearance whose reference equals
		/// pPointer. Failing that, it wraps the referenced stream directly in a new form owned by
		/// that appearance. A null appearance yields null.
		/// </summary>
		private FormObject FindIcon(PDFXRefPtr pPointer, AppearanceStream pContent)
		{
			if(pContent == null)
				return null;

			using(PDFContent content = PDFContent.ParseAnnotation(this, pContent.FormObject, CancellationToken.None))
			{

				// find the referenced group object.
				foreach(GCommand command in content.CommandList)
				{

					if(command.CommandEnum == GCommandEnum.PageContentDraw)
					{
						PDFContent commandContent = command.CommandData[0] as PDFContent;
						FormObject g = commandContent != null ? commandContent.DocObject as FormObject : null;
						if(g != null && g.PDFXRefPtr.Equals(pPointer))
						{
							return g;
						}
					}
				}
			}

			// we did not find a reference to a group object, so asume this is an image, parse that.
			PDFStream f = m_oDoc.GetXRefItem(pPointer) as PDFStream;
			if(f != null)
			{
				return new FormObject(pContent.FormObject, f);
			}

			return null;
		}
		/// <summary>
		/// Colour arrays with 1, 3 or 4 entries are read as Gray, RGB and CMYK; any other length,
		/// including 0 and 2, gives Transparent.
		/// </summary>
		private BBColor ParseDynamicColorArray(PDFArray pColor)
		{
			float[] v = new float[pColor.Length];
			for(int i = 0; i < pColor.Length; ++i)
				v[i] = (pColor[i] as PDFNumber).ValueFloat;

			IColorspaceFactory factory = PDFFactory.Internal.GetColorSpaceFactory();

			switch(pColor.Length)
			{
				case 0: return BBColor.Transparent;
				case 1:	return factory.CreateDeviceGray().ParseColor(v);
				case 2: return BBColor.Transparent;
				case 3:	return factory.CreateDeviceRGB().ParseColor(v);
				case 4:	return factory.CreateDeviceCMYK().ParseColor(v);
			}

			return BBColor.Transparent;

		}
		private void SetDynamicColor(PDFDictionary pDict, String pKey, BBColor pColor)
		{
			// The entry is left as it is when its existing colour has the same ARGB, so an
			// unchanged colour does not rewrite the array.
			PDFArray bc = m_oDoc.GetXRefItem(pDict[pKey]) as PDFArray;
			if(bc != null)
			{
				BBColor color = ParseDynamicColorArray(bc);
				if(pColor.ToArgb() == color.ToArgb())
					return;
			}

			pDict[pKey] = ColorToPDFArray(pColor);
		}

		/// <summary>
		/// Set the default settings
		/// </summary>
		protected override void CreateDefault()
		{
			base.CreateDefault();
			m_oDict[Annotation.KEY_SUBTYPE] = new PDFName("Widget", false);
		}
		protected override bool SetNameIfMissing { get { return false; } }
		/// <summary>
		/// Rebuild the data of this annotation
		/// </summary>
		protected override void RebuildData()
		{
			m_oDict[Annotation.KEY_SUBTYPE] = new PDFName("Widget", false);
			// The temporary font entry is used only while data is passed through GetData/SetData,
			// so it is removed before the dictionary is written back.
			m_oDict.Remove(KEY_TMP_FONT);

			switch(m_eHighlightMode)
			{
				// Invert is the default highlight (ParseData assumes it when H is absent), so it
				// is stored by leaving H out.
				case HighlightingModeEnu.Invert:
					m_oDict.Remove(KEY_H);
					break;
				case HighlightingModeEnu.None:
					m_oDict[KEY_H] = new PDFName(KEY_H_N, false);
					break;
				case HighlightingModeEnu.Outline:
					m_oDict[KEY_H] = new PDFName(KEY_H_O, false);
					break;
				case HighlightingModeEnu.Push:
					m_oDict[KEY_H] = new PDFName(KEY_H_P, false);
					break;
			}
			PDFDictionary mk = m_oDoc.GetXRefItem(m_oDict[KEY_MK]) as PDFDictionary;
			int iMK = -1;
			if(mk != null)
			{
				// An existing MK may be shared or indirect, so it is marked for edit before it is
				// changed.
				m_oDoc.Edit(mk.PDFXRefPtrRoot);
				iMK = mk.Count;
			}
			else
			{
				mk = new PDFDictionary();
				m_oDict[KEY_MK] = mk;
			}
			if(m_iOrientation > 0)
				mk[KEY_MK_R] = new PDFNumberInt(m_iOrientation);
			else
				mk.Remove(KEY_MK_R);

			if(!IsColorTransparent(m_oBorderColor))
				SetDynamicColor(mk, KEY_MK_BC, m_oBorderColor);
			else
				mk.Remove(KEY_MK_BC);

			if(!IsColorTransparent(m_oBackgroundColor))
				SetDynamicColor(mk, KEY_MK_BG, m_oBackgroundColor);
			else
				mk.Remove(KEY_MK_BG);

			if(!String.IsNullOrEmpty(m_sCaptionNormal))
				mk[KEY_MK_CA] = new PDFTextString(m_sCaptionNormal).Encode();
			else
				mk.Remove(KEY_MK_CA);

			if(!String.IsNullOrEmpty(m_sCaptionRollover))
				mk[KEY_MK_RC] = new PDFTextString(m_sCaptionRollover).Encode();
			else
				mk.Remove(KEY_MK_RC);
		
			if(!String.IsNullOrEmpty(m_sCaptionDown))
				mk[KEY_MK_AC] = new PDFTextString(m_sCaptionDown).Encode();
			else
				mk.Remove(KEY_MK_AC);

			if(m_oIconNormal != null)
				mk[KEY_MK_I] = m_oIconNormal.PDFXRefPtr;
			else
				mk.Remove(KEY_MK_I);

			if(m_oIconRollover != null)
				mk[KEY_MK_RI] = m_oIconRollover.PDFXRefPtr;
			else
				mk.Remove(KEY_MK_RI);

			if(m_oIconDown != null)
				mk[KEY_MK_IX] = m_oIconDown.PDFXRefPtr;
			else
				mk.Remove(KEY_MK_IX);

			PDFDictionary ifDict = m_oDoc.GetXRefItem(mk[KEY_MK_IF]) as PDFDictionary;
			if(ifDict != null)
			{
				m_oDoc.Edit(ifDict.PDFXRefPtrRoot);
			}
			else
			{
				ifDict = new PDFDictionary();
				mk[KEY_MK_IF] = ifDict;
			}
			switch(m_ePushbuttonIconFitMode)
			{
				case PushbuttonIconFitModeEnu.AlwaysScale:
					ifDict.Remove(KEY_MK_IF_SW);
					break;
				case PushbuttonIconFitModeEnu.ScaleWhenIconBigger:
					ifDict[KEY_MK_IF_SW] = new PDFName("B", false);
					break;
				case PushbuttonIconFitModeEnu.ScaleWhenIconSmaller:
					ifDict[KEY_MK_IF_SW] = new PDFName("S", false);
					break;
				case PushbuttonIconFitModeEnu.NeverScale:
					ifDict[KEY_MK_IF_SW] = new PDFName("N", false);
					break;
			}


			if(m_ePushbuttonIconScalingMode != PushbuttonIconScalingModeEnu.Proportional)
				ifDict[KEY_MK_IF_S] = new PDFName("A", false);
			else
				ifDict.Remove(KEY_MK_IF_S);

			// The A array is written only when either fraction differs from the 0.5 default that
			// ParseData assumes when A is absent.
			if(!BBMath.Equals(m_fIconProportionFractionLeft, .5f) ||
				!BBMath.Equals(m_fIconProportionFractionBottom, .5f))
			{
				PDFArray a = new PDFArray();
				a.Add(m_fIconProportionFractionLeft);
				a.Add(m_fIconProportionFractionBottom);
				ifDict[KEY_MK_IF_A] = a;
			}
			else
				ifDict.Remove(KEY_MK_IF_A);

			if(m_bIconDisregardBorders)
				ifDict[KEY_MK_IF_FB] = new PDFBool(true);
			else
				ifDict.Remove(KEY_MK_IF_FB);

			// IF is removed when every entry holds its default (AlwaysScale, Proportional,
			// 0.5/0.5, no FB), so a widget with defaults does not carry an empty IF dictionary.
			if(ifDict.Count == 0)
				mk.Remove(KEY_MK_IF);

			if(m_ePushbuttonLayoutMode != 0)
				mk[KEY_MK_TP] = new PDFNumberInt((int)m_ePushbuttonLayoutMode);
			else
				mk.Remove(KEY_MK_TP);

			// The MK entry is dropped only when it ended up empty and was not empty before; an MK
			// that was already an empty dictionary stays in place.
			if(mk.Count == 0 && iMK != 0)
				m_oDict.Remove(KEY_MK);

			
			//build the normal, down and rollover appearance streams
			if(m_oField != null && m_oField.RequireAppearanceStream)
			{
				bool bNewFormObject;

				BuildAppearanceStream(AppearanceStreamEnu.Normal, false, out bNewFormObject);

				//We figured out if we are going to use a new form, so build the other 2 forms to match it.
				bool bForceRebuild = m_oField.CanReuseAppearanceStreams && !bNewFormObject;

				if (m_oField.RequireAppearanceStreamDown)
				{
					BuildAppearanceStream(AppearanceStreamEnu.Down, bForceRebuild, out bNewFormObject);
				}
				else
				{
					//Remove the existing AP if any, and its data if any.
					RemoveAPStream("D");
					AppearanceStreamManager.Remove("D");
				}
				if (m_oField.RequireAppearanceStreamRollover)
				{
					BuildAppearanceStream(AppearanceStreamEnu.Rollover, bForceRebuild, out bNewFormObject);
				}
				else
				{
					//Remove the existing AP if any, and its data if any.
					RemoveAPStream("R");
					AppearanceStreamManager.Remove("R");
				}
			}
			else
			{
				//Remove the existing AP if any, and its data if any.
				m_oDict.Remove(KEY_AP);
				AppearanceStreamManager.RemoveAll();
			}

			//Rebuild default appearance
			if(m_oTextColor != BBColor.Black || m_sFontResource != null)
			{
				StringBuilder sb = new StringBuilder();
				// Channels are divided by 255 and written with PDFUtil.NFI, so the decimal
				// separator is a dot whatever the current culture is.
				sb.Append(((float)m_oTextColor.R / 255).ToString(PDFUtil.NFI));
				sb.Append(@" ");
				sb.Append(((float)m_oTextColor.G / 255).ToString(PDFUtil.NFI));
				sb.Append(@" ");
				sb.Append(((float)m_oTextColor.B / 255).ToString(PDFUtil.NFI));
				sb.Append(@" rg");
				if(m_sFontResource != null)
				{
					sb.Append(@" /");
					sb.Append(m_sFontResource);
					sb.Append(@" ");
					sb.Append(m_fFontSize.ToString(PDFUtil.NFI));
					sb.Append(@" Tf");
				}
				// This replaces whatever DA text was parsed, so any DA operators other than rg and
				// Tf are lost on rebuild.
				m_sDefaultAppearance = sb.ToString();

				// SetItemInheritance may place DA on the field hierarchy rather than only on this
				// dictionary, matching how ParseData reads it through GetItemInheritance.
				AcroFormField.SetItemInheritance(m_oDoc, m_oDict, KEY_DA, new PDFString(m_sDefaultAppearance, PDFStringEncodeEnum.NONE));
			}
			else
			{
				m_oDict.Remove(KEY_DA);
			}

			if(m_oField != null)
			{
				m_oField.Rebuild();
			}

			base.RebuildData();
		}

		public string ExportValue
		{
			get { return m_sExportValue; }
			set
			{
				// Setting a new export value first removes the old value's entries from the D and
				// N appearance dictionaries. SetExportValue(string) sets the field without
				// removing anything.
				if (!String.IsNullOrEmpty(m_sExportValue))
				{
					RemoveExportValue(m_sExportValue);
				}

				m_sExportValue = value;
			}
		}

		public void SetExportValue(string newValue)
		{
			m_sExportValue = newValue;
		}

		/// <summary>
		/// For fields with an Off state (checkboxes and radio buttons) the on-state name is taken
		/// from the current AS key, then from the first non-Off key of the normal appearance group,
		/// then from ExportValue. A non-empty ExportValue wins only when no on state was found;
		/// otherwise the found on state overwrites ExportValue without touching the appearance
		/// dictionaries.
		/// </summary>
		private void BuildAppearanceStream(AppearanceStreamEnu pAppearance, bool pCanSkip, out bool pNewFormObject)
		{
			pNewFormObject = false;

			var lAPKey = pAppearance == AppearanceStreamEnu.Normal ? (KEY_H_N) : (pAppearance == AppearanceStreamEnu.Down ? "D" : "R");

			// Fields with an Off state get both an on appearance and an Off appearance under the
			// same AP key.
			if (m_oField.RequireAppearanceStreamOff)
			{
				string lExportValue = null;
				if (AppearanceStreamManager.ASKey != KEY_OFF)
				{
					lExportValue = AppearanceStreamManager.ASKey;
				}

				String lOn = GetASOnValue(m_oDoc, m_oDict, lExportValue);

				//If we have a new import value, and we found an on state, then we have a different
				//On state than before, and need to update clean up the renditions.
				if (!String.IsNullOrEmpty(ExportValue) && String.IsNullOrEmpty(lOn))
				{
					lOn = ExportValue;
				}
				else
				{
					SetExportValue(lOn);
				}


				//Build the on state first, then the off state
				BuildAppearanceStream(pAppearance, lAPKey, lOn, true, pCanSkip, out pNewFormObject);

				BuildAppearanceStream(pAppearance, lAPKey, KEY_OFF, true, pCanSkip, out pNewFormObject);
			}
			else
			{
				//If we get here we always want a cad form with a vaild AS Key
				BuildAppearanceStream(pAppearance, lAPKey, AppearanceStreamManager.ASKey, false, pCanSkip, out pNewFormObject);
			}
		}

		private void BuildAppearanceStream(AppearanceStreamEnu pAppearance, String pAPKey, String pASKey, bool pSupportsASKeys, bool pCanSkip, out bool pNewFormObject)
		{
			pNewFormObject = false;

			//Signature Fields create their own appearance streams if no icon name was originally provided
			if(m_oField is AcroFormFieldSignature && !((AcroFormFieldSignature)m_oField).BuildSignatureAppearance)
				return;

			FormObject formObject;

			//Create new forms if we are forcing this scenario
			if(m_oField.ForceNewAppearanceStream(pAppearance, pAPKey, pASKey))
			{
				formObject = new FormObject(this, new PDFRectangle(m_rRectBox));
				pNewFormObject			=true;
			}
			else
			{
				AppearanceStream aStream = GetAppearanceStream(out pNewFormObject, pAPKey, pASKey, pCanSkip);
				formObject = aStream?.FormObject;
			}

			if (formObject == null)
				return;

			//Point the appearance at the existing stream when it can be reused
			if (m_oField.CanReuseAppearanceStreams && !pNewFormObject)
			{
				// By C# precedence this reads as "non-empty AS key, or (empty key and not new and
				// keyed)". A non-empty key is therefore stored as a sub-entry even when
				// pSupportsASKeys is false.
				if (!String.IsNullOrEmpty(pASKey) || (pASKey == "" && !pNewFormObject) && pSupportsASKeys)
					SetAPStreamNoEdit(pAPKey, pASKey, false, formObject.PDFXRefPtr);
				else
					SetAPStreamNoEdit(pAPKey, formObject.PDFXRefPtr);
				return;
			}

			PDFContentBuilder writer = new PDFContentBuilder();
			BBRectangleF rBBox = m_oField.BuildApperanceStream(pAppearance, pASKey == KEY_OFF, formObject, writer);

			//Build Matrix for rotation
			BBMatrix hRotate = BBMatrix.Identity;
			// Rotation combines MK/R and the field's extra rotation. Example: 90 with 0 gives the
			// matrix [0 1 -1 0 0 0], allowing for float rounding.
			hRotate.Rotate((float)(m_iOrientation + m_oField.SupplementatRotation));
			float[] elements = hRotate.Elements;
			PDFArray matrix = new PDFArray();
			matrix.Add(new PDFNumberFloat(elements[0]));
			matrix.Add(new PDFNumberFloat(elements[1]));
			matrix.Add(new PDFNumberFloat(elements[2]));
			matrix.Add(new PDFNumberFloat(elements[3]));
			matrix.Add(new PDFNumberFloat(elements[4]));
			matrix.Add(new PDFNumberFloat(elements[5]));

			//use the AS key whenever we have one
			if (!String.IsNullOrEmpty(pASKey) || (pASKey == "" && !pNewFormObject) && pSupportsASKeys)
				SetFormObject(formObject, writer, matrix, pNewFormObject, rBBox, pAPKey, pASKey, false);
			else
				SetFormObject(formObject, writer, matrix, pNewFormObject, rBBox, pAPKey);
		}

		/// <summary>
		/// Rebuilds the appearances and posts to annotation update
		/// </summary>
		public void ReloadAppearances()
		{
			RebuildAppearanceStreamManager();
			m_oDoc.DoAnnotationRefresh(this);
		}

		#region Type
		public String Type
		{
			get { return type; }
			set { type = value; }
		}
		#endregion
		/// <summary>
		/// Gets the acro form field.
		/// It can only be set internally, because you need to go through the form to get it initialized.
		/// </summary>
		/// <value>The acro form field.</value>
		public AcroFormField FormField
		{
			get { return m_oField; }
			internal set { m_oField = value; }
		}

		#region Rectangle
		/// <summary>
		/// Gets or sets the rectangle.
		/// </summary>
		/// <value>The rectangle.</value>
		public BBRectangleF RectangleF
		{
			get { return m_rRectBox; }
			set { m_rRectBox = value; }
		}
		#endregion

		#region Orientation
		/// <summary>
		/// Gets or sets the orientation.
		/// </summary>
		/// <value>The orientation.</value>
		public int Orientation
		{
			get { return m_iOrientation; }
			set { m_iOrientation = value; }
		}
		#endregion
		#region Border Color
		/// <summary>
		/// Gets or sets the color of the border.
		/// </summary>
		/// <value>The color of the border.</value>
		public BBColor BorderColor
		{
			get { return m_oBorderColor; }
			set { m_oBorderColor = value; }
		}
		#endregion
		#region Background Color
		/// <summary>
		/// Gets or sets the color of the background.
		/// </summary>
		/// <value>The color of the background.</value>
		public BBColor BackgroundColor
		{
			get { return m_oBackgroundColor; }
			set { m_oBackgroundColor = value; }
		}
		#endregion
		#region Caption Normal
		/// <summary>
		/// Gets or sets the caption normal.
		/// </summary>
		/// <value>The caption normal.</value>
		public String CaptionNormal
		{
			get { return m_sCaptionNormal; }
			set { m_sCaptionNormal = value; }
		}
		#endregion
		#region Caption Rollover
		/// <summary>
		/// Gets or sets the caption rollover.
		/// </summary>
		/// <value>The caption rollover.</value>
		public String CaptionRollover
		{
			get { return m_sCaptionRollover; }
			set { m_sCaptionRollover = value; }
		}
		#endregion
		#region Caption Down
		/// <summary>
		/// Gets or sets the caption down.
		/// </summary>
		/// <value>The caption down.</value>
		public String CaptionDown
		{
			get { return m_sCaptionDown; }
			set { m_sCaptionDown = value; }
		}
		#endregion
		#region IconNormal
		/// <summary>
		/// Gets the icon normal.
		/// </summary>
		/// <value>The icon normal.</value>
		public FormObject IconNormal
		{
			get { return m_oIconNormal; }
		}
		#endregion
		#region IconRollover
		/// <summary>
		/// Gets the icon rollover.
		/// </summary>
		/// <value>The icon rollover.</value>
		public FormObject IconRollover
		{
			get { return m_oIconRollover; }
		}
		#endregion
		#region IconDown
		/// <summary>
		/// Gets the icon down.
		/// </summary>
		/// <value>The icon down.</value>
		public FormObject IconDown
		{
			get { return m_oIconDown; }
		}
		#endregion
		#region Pushbutton Layout Mode
		/// <summary>
		/// Gets or sets the pushbutton layout mode.
		/// </summary>
		/// <value>The pushbutton layout mode.</value>
		public PushbuttonLayoutModeEnu PushbuttonLayoutMode
		{
			get { return m_ePushbuttonLayoutMode; }
			set { m_ePushbuttonLayoutMode = value; }
		}
		#endregion
		#region Pushbutton Icon Fit Mode
		/// <summary>
		/// Gets or sets the pushbutton icon fit mode.
		/// </summary>
		/// <value>The pushbutton icon fit mode.</value>
		public PushbuttonIconFitModeEnu PushbuttonIconFitMode
		{
			get { return m_ePushbuttonIconFitMode; }
			set { m_ePushbuttonIconFitMode = value; }
		}
		#endregion
		#region Pushbutton Scaling Mode
		/// <summary>
		/// Gets or sets the pushbutton icon scaling mode.
		/// </summary>
		/// <value>The pushbutton icon scaling mode.</value>
		public PushbuttonIconScalingModeEnu PushbuttonIconScalingMode
		{
			get { return m_ePushbuttonIconScalingMode; }
			set { m_ePushbuttonIconScalingMode = value; }
		}
		#endregion
		#region Icon Proportion Fraction Left
		/// <summary>
		/// Gets or sets the icon proportion fraction left.
		/// </summary>
		/// <value>The icon proportion fraction left.</value>
		public float IconProportionFractionLeft
		{
			get { return m_fIconProportionFractionLeft; }
			set { m_fIconProportionFractionLeft = value; }
		}
		#endregion
		#region Icon Proportion Fraction Bottom
		/// <summary>
		/// Gets or sets the icon proportion fraction bottom.
		/// </summary>
		/// <value>The icon proportion fraction bottom.</value>
		public float IconProportionFractionBottom
		{
			get { return m_fIconProportionFractionBottom; }
			set { m_fIconProportionFractionBottom = value; }
		}
		#endregion
		#region Icon Disregard Borders
		/// <summary>
		/// Gets or sets a value indicating whether to disregard borders when scaling the icon.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if [icon disregard borders]; otherwise, <c>false</c>.
		/// </value>
		public bool IconDesregardBorders
		{
			get { return m_bIconDisregardBorders; }
			set { m_bIconDisregardBorders = value; }
		}
		#endregion


		#region FontItem
		/// <summary>
		/// Gets or sets the font item.
		/// </summary>
		/// <value>The font item.</value>
		public AFontItem FontItem
		{
			get { return m_oFontItem; }
			set
			{
				m_oFontItem = value;
				m_oField.UpdateFont(m_oFontItem);
			}
		}
		#endregion
		internal String FontResource
		{
			get	{ return m_sFontResource;	}
			set	{ m_sFontResource = value;	}
		}
		public String GetFontResource()
		{
			return m_sFontResource;
		}
		internal PDFFontItem GetPDFFontItem(FormObject pFormObject, Standard14.Standard14Enu pDefault, HashSet<char> pCharSet)
		{
			IFontCache fCache = PDFFactory.Worker.GetFontCache();

			AFontItem pItem;
			// With no font chosen, the standard-14 default is used; the first character that
			// TryFindBetterFont accepts replaces it.
			if(m_oFontItem == null)
			{
				//Use the default font if we can't find a name to match
				String name = Standard14.GetNameFromStandard(pDefault);
				pItem = fCache.Standard14Fonts[name];
			}
			else
				pItem = m_oFontItem;


			if(pCharSet != null)
			{
				//Using this function we can try and override the given default font
				//with a better match from our character set.
				foreach(var chr in pCharSet)
				{
					AFontItem tmpFont;
					if(fCache.TryFindBetterFont(pItem, chr, out tmpFont))
					{
						pItem = tmpFont;
						break;
					}
				}
			}

			PDFFontItem returnItem = pItem as PDFFontItem; 

			// A non-PDF font is embedded into the form, and it becomes this widget's font and
			// resource name.
			if (returnItem == null)
			{
				returnItem = (pFormObject.EmbedFont(pItem, pCharSet));
				m_sFontResource = returnItem.ResourceName;
				m_oFontItem = returnItem;

				//If we are an embedded font, and we have more then one exclusive font, these fonts are detached
				//remove them as there is only one choice, making our generation a bit smaller.
				List<PDFFont> loFonts = Fonts;
				// Other font resources on a form with its own resources are unlinked and dropped,
				// so only the chosen font remains.
				if (loFonts != null && !pFormObject.IsResourcesInherited)
				{
					for (int x = loFonts.Count - 1; x >= 0; x--)
					{
						PDFFont lItem = loFonts[x];
						if (lItem.ResourceName != m_sFontResource)
						{
							pFormObject.SetResourcePtr(RES_KEY_FONT, lItem.ResourceName, null);
							pFormObject.Document.FontCatalog.TryDropFont(lItem, pFormObject);
						}
					}
				}
			}

			String existing = pFormObject.FindResourceName(RES_KEY_FONT, returnItem.PDFFont.PDFXRefPtr);
			// The resource entry is rewritten when the font is absent or registered under another
			// name.
			if (String.IsNullOrEmpty(existing) || m_sFontResource != existing)
			{
				pFormObject.SetResourcePtr(RES_KEY_FONT, m_sFontResource, returnItem.PDFFont.PDFXRefPtr);
			}
			return returnItem;
		}
		/// <summary>
		/// Set Data.
		/// </summary>
		/// <param name="pDict"></param>
		internal override void SetData(PDFDictionary pDict)
		{
			SetDataItem(pDict, "T");
			SetDataItem(pDict, KEY_MK_CA);

			SetDataItem(pDict, KEY_H);

			// As we import the AS key from the document directly, when the SetDataItem occurs, we need to
			// update the annotation with that information.
			SetDataItem(pDict, KEY_AS);
			// The export value travels as a temporary name and is applied without removing any
			// appearance entries.
			if (pDict[KEY_TMP_EXPORTVALUE] != null)
			{
				PDFObject exportValue = pDict[KEY_TMP_EXPORTVALUE];
				SetExportValue(((PDFName)exportValue).Value);
			}

			SetGlobalDataItem(pDict, KEY_MK);
			SetDataItem(pDict, KEY_DA);

			SetDataItem(pDict, KEY_TMP_FONT);

			base.SetData (pDict);
		}
		/// <summary>
		/// Get the data from the annotation.
		/// </summary>
		/// <param name="pDict"></param>
		/// <param name="pGetDataFlgs"></param>
		/// <returns></returns>
		internal override String GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			GetDataItem(pDict, "T");
			GetDataItem(pDict, KEY_MK_CA);

			GetDataItem(pDict, KEY_H);
			GetDataItem(pDict, KEY_AS);

			if (ExportValue != null)
			{
				pDict[KEY_TMP_EXPORTVALUE] = new PDFName(ExportValue, false);
			}

			GetGlobalDataItem(pDict, KEY_MK, pGetDataFlgs.HasFlag(GetDataFlgs.GetDefaults));
			GetDataItem(pDict, KEY_DA);
			
			if(m_oFontItem != null)
			{
				PDFDictionary item = new PDFDictionary();

				item[KEY_TMP_FONT_NAME			] = new PDFString(m_oFontItem.PostscriptName, PDFStringEncodeEnum.NONE);
				item[KEY_TMP_FONT_AVERAGE_WIDTH	] = new PDFNumberFloat(m_oFontItem.AverageWidth);
				item[KEY_TMP_FONT_BBOXLOWERLEFTX] = new PDFNumberFloat(m_oFontItem.BBoxLowerLeftX);
				item[KEY_TMP_FONT_BBOXLOWERLEFTY] = new PDFNumberFloat(m_oFontItem.BBoxLowerLeftY);
				item[KEY_TMP_FONT_BBOXUPPERRIGHTX] = new PDFNumberFloat(m_oFontItem.BBoxUpperRightX);
				item[KEY_TMP_FONT_BBOXUPPERRIGHTY] = new PDFNumberFloat(m_oFontItem.BBoxUpperRightY);

				pDict[KEY_TMP_FONT] = item;
			}

			return base.GetData (pDict, pGetDataFlgs);
		}

		#region Font Size
		/// <summary>
		/// Gets or sets the size of the font.
		/// </summary>
		/// <value>The size of the font.</value>
		public float FontSize
		{
			get
			{
				// A size of 0 (auto size in DA) is reported as 12; FontSizeRaw returns the stored
				// 0.
				if (BBMath.IsZero(m_fFontSize))
					return 12;

				return m_fFontSize;
			}
		}

		public float FontSizeRaw
		{
			get { return m_fFontSize; }
		}
		public void SetFontSizeRaw(float pFontSize, bool pCascade)
		{
			m_fFontSize = pFontSize;

			if (pCascade)
				m_oField.UpdateFontSize(m_fFontSize);
		}
		#endregion
		#region Text Color
		/// <summary>
		/// Gets the color of the text.
		/// </summary>
		/// <value>The color of the text.</value>
		public BBColor TextColor
		{
			get { return m_oTextColor; }
		}
		public void SetTextColor(BBColor pColor, bool pCascade)
		{
			m_oTextColor = pColor;
			
			if (pCascade)
				m_oField.UpdateFontColor(pColor);
		}
		#endregion

		#region CanFocus
		/// <summary>
		/// Can focus on this widget
		/// </summary>
		public override bool CanFocus
		{
			get { return true; }
		}
		internal override void OnFocus()
		{
			if(m_oField != null)
				m_oField.OnFocus();
		}
		internal override void OnFocusLost()
		{
			if(m_oField != null)
				m_oField.OnFocusLost();
		}
		internal override void OnMouseDown()
		{
			if(m_oField != null)
				m_oField.OnMouseDown();
		}
		internal override void OnMouseUp()
		{
			if(m_oField != null)
				m_oField.OnMouseUp();
		}
		internal override void OnMouseEnter()
		{
			if(m_oField != null)
				m_oField.OnMouseEnter();
		}
		internal override void OnMouseLeave()
		{
			if(m_oField != null)
				m_oField.OnMouseLeave();
		}
		#endregion
		public override String ToolTipText
		{
			get
			{
				if(m_oField != null)
					return m_oField.ToolTipText;
				else return "";
			}
		}
		public override bool Hidden
		{
			get
			{
				// In edit mode the widget is always shown, whatever its hidden or no-view flags
				// are.
				if(m_oField != null && m_oField.EditMode)
					return false;
				else
					return base.Hidden;
			}
		}
		public override bool NoView
		{
			get
			{
				if(m_oField != null && m_oField.EditMode)
					return false;
				else
					return base.NoView;
			}
		}
		#region DrawInfo
		/// <summary>
		/// Get the Annotation Draw Info Data
		/// </summary>
		/// <param name="pageInfo"></param>
		/// <param name="pGraphicsFactory"></param>
		/// <param name="pRenderer"></param>
		/// <returns></returns>
		public override AnnotationDrawInfo GetAnnotationDrawInfo(PageDrawInfo pageInfo, IPDFGraphicsFactory pGraphicsFactory, IAnnotationRenderer pRenderer)
		{
			return new WidgetDrawInfo(this, m_oField, pageInfo, pRenderer);
		}
		#endregion
		/// <summary>
		/// Turning on takes the first non-Off normal state, or else pDefaultOnKey. It returns false
		/// without changing AS when neither exists. Turning off always writes Off.
		/// </summary>
		internal bool TrySetAS(bool pON, string pDefaultOnKey, out string pState)
		{
			pState = null;
			if (pON)
			{
				//First try to grab our existing AS key, if it exists
				var aKeys = AppearanceStreamManager.GetNormalGroup();
				if (aKeys != null)
				{
					foreach (var aKey in aKeys)
					{
						if (aKey != KEY_OFF)
						{
							pState = (String)aKey;
							break;
						}
					}
				}
				//Secondary try to use the state we found during parsing if it existed.
				if (pState == null)
				{
					pState = pDefaultOnKey;
				}

				//Apply the state if we found one
				if (pState != null)
				{
					m_oDict[Annotation.KEY_AS] = new PDFName(pState, false);
				}
				else
					return false;
			}
			else
			{
				m_oDict[Annotation.KEY_AS] = new PDFName(KEY_OFF, false);
				pState = KEY_OFF;
			}
			return true;
		}
		public String GetASONValue()
		{
			var aKeys = AppearanceStreamManager.GetNormalGroup();
			if (aKeys == null)
			{
				return null;
			}

			foreach (var aKey in aKeys)
			{
				if (aKey != KEY_OFF)
				{
					return (String)aKey;
				}
			}
			return null;
		}
		internal static String GetASOnValue(Document pDoc, PDFDictionary pDict)
		{
			return GetASOnValue(pDoc, pDict, null);
		}
		/// <summary>
		/// Returns the first non-Off key of the normal appearance dictionary, or pDefaultASKey when
		/// there is none.
		/// </summary>
		internal static String GetASOnValue(Document pDoc, PDFDictionary pDict, String pDefaultASKey)
		{
			//get the name of the on state from the normal dictionary
			if (pDoc != null && pDict != null)
			{
				PDFDictionary ap = pDoc.GetXRefItem(pDict[KEY_AP]) as PDFDictionary;
				if (ap != null)
				{
					PDFDictionary n = pDoc.GetXRefItem(ap[KEY_H_N]) as PDFDictionary;
					if (n != null)
					{
						foreach (String key in n.GetKeys())
						{
							if (key != KEY_OFF)
								return key;
						}
					}
				}
			}

			return pDefaultASKey;
		}

		/// <summary>
		/// Renames every non-Off state in every appearance dictionary to pNewName. If several
		/// non-Off states exist, the last one renamed wins. It always returns false.
		/// </summary>
		internal static bool UpdateASOnValue(Document pDoc, PDFDictionary pDict, String pNewName)
		{
			//get the name of the on state from the normal dictionary
			if (pDoc != null && pDict != null)
			{
				PDFDictionary ap = pDoc.GetXRefItem(pDict[KEY_AP]) as PDFDictionary;
				if (ap != null)
				{
					foreach(var dictionaryKey in ap.GetKeys())
					{
						//The dictionary is an indirect object, so we need to dereference it
						PDFDictionary state = pDoc.GetXRefItem(ap[dictionaryKey]) as PDFDictionary;
						if (state != null)
						{
							// The keys are copied first because the dictionary is changed inside
							// the loop.
							foreach (String key in new List<String> (state.GetKeys()))
							{
								//keep over state ala "Off" but change any others we find to the new value
								if (key != KEY_OFF)
								{
									pDoc.Edit(state.PDFXRefPtrRoot);
									//insert our new key
									state[pNewName] = state[key];
									//Destroy the original
									state.Remove(key);

								}
							}
						}
					}
				}
			}

			return false;
		}

		internal override void Delete(bool pWillReAdd)
		{
			AcroForm form = m_oDoc.DocCatalog.AcroForm;
			if(form != null)
				form.DeleteField(m_oField);

			base.Delete(pWillReAdd);
		}
		#region Modifiers
		/// <summary>
		/// Set the form object icon directly to the annotation
		/// now
		/// </summary>
		/// <param name="pFormObject"></param>
		/// <param name="pAppearance"></param>
		public void SetIcon(FormObject pFormObject, AppearanceStreamEnu pAppearance)
		{
			switch(pAppearance)
			{
				default:
					return;
				case AppearanceStreamEnu.Normal:
					m_oIconNormal = pFormObject;
					return;
				case AppearanceStreamEnu.Down:
					m_oIconDown = pFormObject;
					return;
				case AppearanceStreamEnu.Rollover:
					m_oIconRollover = pFormObject;
					return;
			}
		}
		#endregion

		public enum SetIconReturnEnu
		{
			Success,
			CouldNotOpenFile,
			InvalidPage,
		}
		public static SetIconReturnEnu ImportIcon(Document pDoc, String pFileName, int pPageIndex, out FormObject pFormObject)
		{
			pFormObject = null;
			String pExt = Path.GetExtension(pFileName);
			// PDF files use the given page, with annotations flattened, converted to a form. Any
			// other file is loaded as an image, and only index 0 is accepted.
			if(pExt.ToLower() == ".pdf")
			{
				Documents documents = new Documents(null);
				Documents.DocumentOpenResultEnu openRes;
				Document doc = documents.Open(pFileName, out openRes, CancellationToken.None);
				// open PDF document
				if(openRes == Documents.DocumentOpenResultEnu.Success)
				{
					try
					{
						// make sure source document has a page at pPageIndex
						if(pPageIndex < 0 || pPageIndex >= doc.DocCatalog.Pages.Count)
							return SetIconReturnEnu.InvalidPage;


						// get source page
						Page page = (Page)doc.DocCatalog.Pages[pPageIndex];
						
						float fWidth = page.Width;
						float fHeight = page.Height;

						// force annotation parse
						page.Annotations.Load(false, true);


						//flatten annotations in page form
						if(page.Annotations.Count > 0)
						{
							FlattenMarkupOptions flattenOps = new FlattenMarkupOptions(pDoc.Documents, false);
							page.FlattenMarkups(flattenOps, true, -1, false, null);
						}

						// convert to form
						pFormObject = pDoc.DocCatalog.PageToForm(doc, pPageIndex, BBRectangleF.Empty, null,
							true, false, BBColor.Transparent, -1, true);

						return SetIconReturnEnu.Success;
					}
					finally
					{
						// The source document is closed even when the page index is invalid.
						documents.Close(doc, false, false, false);
					}
				}
				else
				{
					// could not open file, probably corrupted
					return SetIconReturnEnu.CouldNotOpenFile;
				}
			}
			else
			{
				try
				{

					// open the image
					if(pPageIndex != 0)
						return SetIconReturnEnu.InvalidPage;

					PDFBitmapGDI gdiImage = new PDFBitmapGDI(System.Drawing.Image.FromFile(pFileName) as System.Drawing.Bitmap);
					float fWidth = (float)gdiImage.Width;
					float fHeight = (float)gdiImage.Height;
					BBRectangleF bbox = new BBRectangleF(0, 0, fWidth, fHeight);

					// create a form object to hold our maskable image.
					pFormObject = new FormObject(pDoc, new PDFRectangle(bbox));

					// add the image to the page
					pDoc.AddImage(pFormObject,	// owner to place resource
						gdiImage.GetPDFBitmap(),// bitmap to add
						RES_KEY_XOBJECT_IMAGE,
						ImageTypeEnum.Bitmap);	// image type to process
					gdiImage.Dispose();

					// build the draw call for the image
					PDFContentBuilder contentBuilder = new PDFContentBuilder();

					contentBuilder.Push();

					// scale the unit image up to the image size
					contentBuilder.TransformMatrix(fWidth, 0, 0, fHeight, 0, 0);

					// set image resource 
					contentBuilder.Do(RES_KEY_XOBJECT_IMAGE);

					contentBuilder.Pop();


					// center the form on its origin through the translation of the form matrix
					PDFArray a = new PDFArray();
					a.Add(1f); a.Add(0f);
					a.Add(0f); a.Add(1f);
					// The form matrix shifts the origin to the image centre. Example: a 40x20
					// image is translated by (-20, -10).
					a.Add(-fWidth/2f);
					a.Add(-fHeight/2f);
					pFormObject.PDFDict["Matrix"] = a;
					pFormObject.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(bbox);

					//set the page content stream to the form dictionary
					pFormObject.SetContentStream(contentBuilder);
					pDoc.Add(pFormObject.PDFStream);
			
					return SetIconReturnEnu.Success;
				}
				catch
				{
				}
				// notify user that this file could not be used
				return SetIconReturnEnu.CouldNotOpenFile;
			}
		}
		/// <summary>
		/// Builds a formobject icon from a stream type image that has been placed into the PDF as an embedded file.
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pBitmap"></param>
		/// <param name="pPageIndex"></param>
		/// <param name="pFormObject"></param>
		/// <returns></returns>
		public static SetIconReturnEnu ImportIconFromEmbeddedXFAImage(Document pDoc, PDFBitmap pBitmap, int pPageIndex, out FormObject pFormObject)
		{
			pFormObject = null;

			try
			{
				if (pBitmap == null)
					return SetIconReturnEnu.CouldNotOpenFile;

				// open the image
				if (pPageIndex != 0)
					return SetIconReturnEnu.InvalidPage;

				float fWidth = (float)pBitmap.Width;
				float fHeight = (float)pBitmap.Height;
				BBRectangleF bbox = new BBRectangleF(0, 0, fWidth, fHeight);

				// create a form object to hold our maskable image.
				pFormObject = new FormObject(pDoc, new PDFRectangle(bbox));

				// add the image to the page
				pDoc.AddImage(pFormObject,	// owner to place resource
					pBitmap,// bitmap to add
					RES_KEY_XOBJECT_IMAGE,
					ImageTypeEnum.Bitmap);	// image type to process

				// build the draw call for the image
				PDFContentBuilder contentBuilder = new PDFContentBuilder();

				contentBuilder.Push();

				// scale the unit image up to the image size
				contentBuilder.TransformMatrix(fWidth, 0, 0, fHeight, 0, 0);

				// set image resource 
				contentBuilder.Do(RES_KEY_XOBJECT_IMAGE);

				contentBuilder.Pop();


				// center the form on its origin through the translation of the form matrix
				PDFArray a = new PDFArray();
				a.Add(1f); a.Add(0f);
				a.Add(0f); a.Add(1f);
				a.Add(-fWidth / 2f);
				a.Add(-fHeight / 2f);
				pFormObject.PDFDict["Matrix"] = a;
				pFormObject.PDFDict["BBox"] = PDFRectangle.RectangleFToArray(bbox);

				//set the page content stream to the form dictionary
				pFormObject.SetContentStream(contentBuilder);
				pDoc.Add(pFormObject.PDFStream);

				return SetIconReturnEnu.Success;
			}
			catch
			{
			}
			// notify file could not be used
			return SetIconReturnEnu.CouldNotOpenFile;
		}

		#region SynchronizeData
		internal void SynchronizeTriggerDict(PDFDictionary pDict)
		{
			Trigger.Dict = pDict;
		}
		#endregion

		public override void MoveTo(BBPointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			base.MoveTo(pPoint, pMultiSelect, pMoveGroupCenter);

			// Moving can change the widgets' sorted order; listeners are told only when the order
			// changed.
			if (Page.Annotations.SortWidgets())
			{
				m_oDoc.Documents.DoAnnotationUpdateOrder(Page.Annotations.GetIndex(this), this);
			}
		}

		public string HexTextColor { get {return m_oHexTextColor; } }

		public string DefaultAppearance
		{
			get
			{
				return m_sDefaultAppearance;
			}
		}

	} // class AnnotationWidget

} // DradeZa.Annotations
