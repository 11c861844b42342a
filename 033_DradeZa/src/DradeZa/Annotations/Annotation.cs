/*
 * Defines the base PDF annotation type: the dictionary-key and line-ending constants, the
 * per-annotation state fields, and one flag word that backs most of the boolean properties. Three
 * factories produce annotations. FromPDFObject maps a loaded dictionary's Subtype, and for some
 * subtypes its IT, MIT, Measure and Subj entries, to a subclass, falling back to a plain
 * Annotation. Create maps an AnnotationTypeEnu value, and CreateFromTypeName maps a full
 * class-name string and then applies serialized data through SetData. ContentsIsHyperlink caches
 * its URL test in the flag word until ResetHyperlinkCache clears it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using DradeZa.Fonts;
using DradeZa.Forms;
using DradeZa.Measurement.Vector;
using DradeZa.OptionalContent;
using DradeZa.PDFGraphics;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities.GUI.Support;

namespace DradeZa.Annotations
{
	public partial class Annotation : DocObject
	{
		/// <summary>
		/// Fully qualified class-name string, in the same form as the keys that CreateFromTypeName
		/// switches on.
		/// </summary>
		public const string NAME = "DradeZa.Annotations.Annotation";

		/// <summary>
		/// Returns true only for subtype names listed here, compared case-sensitively.
		/// BBImage and BBGraphic report false even though FromPDFObject
		/// builds dedicated classes for them. Screen, PrinterMark, TrapNet and Watermark report
		/// true but have no case in FromPDFObject, so they load as a plain Annotation.
		/// </summary>
		internal static bool IsSupportedSubtype(Annotation i_oAnnot)
		{
			// A null subtype matches no case and falls through to return false.
			switch (i_oAnnot.m_sSubType)
			{
				case "Link":
				case "Line":
				case "Polygon":
				case "PolyLine":
				case "Circle":
				case "Square":
				case "Ink":
				case "FreeText":
				case "Text":
				case "MeasureArea":
				case "FileAttachment":
				case "Sound":
				case "Movie":
				case "Widget":
				case "Popup":
				case "Redact":
				case "Stamp":
				case "Highlight":
				case "Underline":
				case "Squiggly":
				case "StrikeOut":
				case "Caret":
				case "3D":
					return true;
				// These four return true from a separate group, so they can be moved apart from
				// the main list without touching it.
				case "Screen":
				case "PrinterMark":
				case "TrapNet":
				case "Watermark":
					return true;
				// These subtypes break out to the final return false. FromPDFObject reports a
				// document error for RichMedia but still builds an annotation for it.
				case "RichMedia":
				case "BBImage":
				case "BBGraphic":
					break;
			}
			return false;
		}


		/// <summary>
		/// A lone carriage return, not CR LF. ContentsIsHyperlink trims trailing '\r' and ' ',
		/// which are this character and SPACE_CHAR.
		/// </summary>
		public const string NEWLINE_STRING = "\r";

		protected const string ANNOT_STAMP = "Stamp";

		protected const string KEY_TYPE = "Type";

		protected const string KEY_CONTENTS = "Contents";

		protected const string KEY_M = "M";

		protected const string KEY_BS = "BS";

		protected const string KEY_BORDER_EFFECT = "BE";

		protected const string KEY_BORDER_EFFECT_S = "S";

		protected const string KEY_BORDER_EFFECT_I = "I";

		protected const string KEY_BORDER_EFFECT_INVERT = "Invert";

		protected const string KEY_BORDER = "Border";

		protected const string KEY_C = "C";

		protected const string KEY_STRUCT_PARENT = "StructParent";


		/// <summary>
		/// Line-ending style names written as PDF name values, so the exact spelling and case must
		/// be kept.
		/// </summary>
		protected const string LE_SQUARE = "Square";

		protected const string LE_CIRCLE = "Circle";

		protected const string LE_DIAMOND = "Diamond";

		protected const string LE_OPEN_ARROW = "OpenArrow";

		protected const string LE_CLOSED_ARROW = "ClosedArrow";

		protected const string LE_NONE = "None";

		protected const string LE_BUTT = "Butt";

		protected const string LE_R_OPEN_ARRROW = "ROpenArrow";

		protected const string LE_R_CLOSED_ARROW = "RClosedArrow";

		protected const string LE_SLASH = "Slash";

		public const char NEWLINE_CHAR = '\r';

		public const string SPACE_STRING = " ";

		public const char SPACE_CHAR = ' ';

		/// <summary>
		/// Keys inside the BS border-style dictionary (width, style, dash array). KEY_BORDER_S has
		/// the same "S" value as KEY_BORDER_EFFECT_S, but that one is used inside the BE
		/// dictionary.
		/// </summary>
		protected const string KEY_BORDER_W = "W";

		protected const string KEY_BORDER_S = "S";

		protected const string KEY_BORDER_D = "D";

		public const float TEXT_BORDER = 5f;

		/// <summary>
		/// A ratio, so the result scales with its input: for example, 10 × 1.15 = 11.5.
		/// </summary>
		public const float LEADING_RATIO = 1.15f;

		public const double LAYOUT_EPSILON = 0.01;

		/// <summary>
		/// Static and writable, so a change applies to every annotation in the process at once.
		/// </summary>
		public static bool FORCE_NODIMMING = false;

		/// <summary>
		/// Shared by all annotations. FromArgb takes alpha first, so this is a half-transparent
		/// (alpha 128 of 255) light blue pen that is 1 unit wide.
		/// </summary>
		protected static Pen PEN_SELECTION = new Pen(Color.FromArgb(128, 128, 128, 255), 1f);

		/// <summary>
		/// Alpha 64 of 255 on black gives a control-point fill of about 25% opacity, shared by all
		/// instances.
		/// </summary>
		protected static Brush BRUSH_CONTROL_POINT = new SolidBrush(Color.FromArgb(64, 0, 0, 0));

		protected Page m_oPage;

		protected string m_sSubType;

		protected RectangleF m_rRectBox;

		protected RectangleF m_rAPBBox;

		protected string m_sContents;

		protected string m_sNameID;

		protected string m_sModDate;

		/// <summary>
		/// A separate word from m_eInternalFlags, which holds the runtime boolean properties
		/// declared below.
		/// </summary>
		protected uint m_iFlags;

		private ControlPointData m_oControlPoints;

		private PDFContentManager m_oContentManager;

		internal Actions.TriggerAnnotation m_oTrigger;

		protected float m_fBorderWidth;

		protected float[] m_fBorderPatternScaled;

		protected float[] m_fBorderPatternUnscaled;

		protected BorderStyleEnu m_eBorderStyle;

		protected DashStyleEnu m_eDashStyle;

		protected BorderModeEnu m_eBorderMode;

		protected BorderEffectEnum m_eBorderEffect;

		protected float m_fBorderEffectIntensity;

		protected bool m_bBorderEffectInverted;

		protected AnnotationStateEnu m_eAnnotationState;

		protected Color m_oColor;

		protected Dictionary<string, string> m_oGlobalResIDTable;

		/// <summary>
		/// One enum word that holds every boolean state bit read and written through HasFlag and
		/// SetFlag, so adding a state means adding an enum bit and not a field.
		/// </summary>
		private AnnotationInternalFlags m_eInternalFlags;

		protected int m_iUpdateSectionCount;

		private ActivationStateEnu m_eActivationState;

		private IOCGroup m_oOCGroup;

		private PDFVectorData m_oVectorData;

		internal Dictionary<PDFContent, List<PDFFont> > m_oContentFonts;

		/// <summary>
		/// Static, so cached bitmaps are shared by all annotations and documents in the process and
		/// live as long as the type does.
		/// </summary>
		private static Dictionary<int, Bitmap> s_oImageCache = new Dictionary<int, Bitmap>();

		private static Bitmap s_oDefaultImage = null;

		/// <summary>
		/// Readable inside the assembly but settable only by this class, so outside code cannot
		/// mark an annotation as loaded.
		/// </summary>
		internal bool HasLoaded
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.HasLoaded);
			}
			private set
			{
				SetFlag(AnnotationInternalFlags.HasLoaded, value);
			}
		}

		internal bool HasLaidOut
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.HasLaidOut);
			}
			private set
			{
				SetFlag(AnnotationInternalFlags.HasLaidOut, value);
			}
		}


		/// <summary>
		/// The public flags below each toggle a single bit and do not affect the others, because
		/// SetFlag masks only the bit it is given.
		/// </summary>
		public bool Filtered
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.Filtered);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.Filtered, value);
			}
		}

		public bool Editing
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.Editing);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.Editing, value);
			}
		}

		public bool Moving
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.Moving);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.Moving, value);
			}
		}

		private bool InResize
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.InResize);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.InResize, value);
			}
		}


		public bool ExecuteAnnotationUpdate
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.ExecuteAnnotationUpdate);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.ExecuteAnnotationUpdate, value);
			}
		}

		public bool Editable
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.Editable);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.Editable, value);
			}
		}

		/// <summary>
		/// The base class returns Unknown. A plain Annotation from FromPDFObject's fallback or the
		/// RichMedia case therefore reports Unknown.
		/// </summary>
		public virtual AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.Unknown;
			}
		}

		/// <summary>
		/// Without a page, this falls back to 1, so measurements behave as unscaled instead of
		/// throwing.
		/// </summary>
		public float UserUnit
		{
			get
			{
				if (m_oPage == null)
				{
					return 1f;
				}
				return m_oPage.UserUnit;
			}
		}

		/// <summary>
		/// Computed lazily on the first read and stored in two flag bits, HyperlinkChecked and
		/// IsHyperlink, so later reads skip WebUtil.IsUrl. The cached answer stays in place even if
		/// m_sContents changes, until ResetHyperlinkCache clears both bits.
		/// </summary>
		public bool ContentsIsHyperlink
		{
			get
			{
				if (!HasFlag(AnnotationInternalFlags.HyperlinkChecked))
				{
					bool flag = false;
					// Null or empty contents are cached as false without calling IsUrl.
					if (!string.IsNullOrEmpty(m_sContents))
					{
						// Only trailing carriage returns and spaces are removed; leading and
						// interior whitespace still reach IsUrl. For example, "abc \r" is tested
						// as "abc".
						flag = WebUtil.IsUrl(m_sContents.TrimEnd('\r', ' '));
					}
					SetFlag(AnnotationInternalFlags.HyperlinkChecked, true);
					SetFlag(AnnotationInternalFlags.IsHyperlink, flag);
					return flag;
				}
				return HasFlag(AnnotationInternalFlags.IsHyperlink);
			}
		}

		/// <summary>
		/// Clearing both bits makes the next ContentsIsHyperlink read run the URL test again on the
		/// current contents.
		/// </summary>
		private void ResetHyperlinkCache()
		{
			SetFlag(AnnotationInternalFlags.HyperlinkChecked, false);
			SetFlag(AnnotationInternalFlags.IsHyperlink, false);
		}

		private bool AuxFlagA
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.AuxFlagA);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.AuxFlagA, value);
			}
		}

		private bool AuxFlagB
		{
			get
			{
				return HasFlag(AnnotationInternalFlags.AuxFlagB);
			}
			set
			{
				SetFlag(AnnotationInternalFlags.AuxFlagB, value);
			}
		}

		/// <summary>
		/// True only when every bit in the mask is set, so a multi-bit mask with one bit clear
		/// gives false, and a zero mask always gives true.
		/// </summary>
		private bool HasFlag(AnnotationInternalFlags i_eFlag)
		{
			return ((m_eInternalFlags & i_eFlag) == i_eFlag);
		}

		/// <summary>
		/// Setting ORs the mask in, and clearing ANDs with its complement. In both cases, bits
		/// outside the mask are left as they were.
		/// </summary>
		private void SetFlag(AnnotationInternalFlags i_eFlag, bool i_bValue)
		{
			if (i_bValue)
			{
				m_eInternalFlags = (m_eInternalFlags | i_eFlag);
				return;
			}
			m_eInternalFlags = (m_eInternalFlags & ~i_eFlag);
		}

		/// <summary>
		/// Returns null only when the resolved object is not a dictionary. A missing Subtype, a
		/// Subtype that is not a PDFName, or an unlisted subtype value each yield a plain
		/// Annotation, so callers still get an object for unknown kinds.
		/// </summary>
		internal static Annotation FromPDFObject(Document i_oDoc, Page i_oPage, PDFObject i_oObj)
		{
			PDFDictionary pDFDictionary = i_oDoc.ovo(i_oObj) as PDFDictionary;
			if (pDFDictionary == null)
			{
				return null;
			}
			PDFName pDFName = pDFDictionary["Subtype"] as PDFName;
			if (pDFName != null)
			{
				switch (pDFName.Value)
				{
					case "Link":
						return new AnnotationHyperlink(i_oDoc, i_oPage, pDFDictionary);
					case "Line":
						return new AnnotationLine(i_oDoc, i_oPage, pDFDictionary);
					// MIT is tested first. If MIT is present with any value other than
					// MeasureArea, the result is a plain polygon even when a Measure entry exists.
					// Only when MIT is absent are Measure, then IT, consulted.
					case "Polygon":
					{
						PDFName pDFName2 = pDFDictionary["MIT"] as PDFName;
						if (pDFName2 != null)
						{
							string msSubType2;
							if ((msSubType2 = pDFName2.Value) != null && msSubType2 == "MeasureArea")
							{
								return new AnnotationMeasureArea(i_oDoc, i_oPage, pDFDictionary);
							}
							return new AnnotationPolygon(i_oDoc, i_oPage, pDFDictionary);
						}
						else if (pDFDictionary["Measure"] != null)
						{
							// When Measure is present, IT selects radius or count. Any other IT
							// value, or no IT, makes it an area measurement.
							PDFName pDFName3 = pDFDictionary["IT"] as PDFName;
							if (pDFName3 != null)
							{
								string msSubType2;
								if ((msSubType2 = pDFName3.Value) != null)
								{
									if (msSubType2 == "PolygonRadius")
									{
										return new AnnotationMeasureRadius(i_oDoc, i_oPage, pDFDictionary);
									}
									if (msSubType2 == "PolygonCount")
									{
										// Measure is removed from the dictionary in place before
										// the constructor runs, so AnnotationMeasureCount never
										// sees it, and the loaded dictionary stays changed
										// afterward.
										i_oDoc.ᐁ(pDFDictionary.ᐂ());
										pDFDictionary.Remove("Measure");
										return new AnnotationMeasureCount(i_oDoc, i_oPage, pDFDictionary);
									}
								}
							}
							return new AnnotationMeasureArea(i_oDoc, i_oPage, pDFDictionary);
						}
						// Without MIT or Measure, only IT equal to PolygonCount upgrades the plain
						// polygon.
						PDFName pDFName4 = pDFDictionary["IT"] as PDFName;
						if (pDFName4 != null)
						{
							string msSubType2;
							if ((msSubType2 = pDFName4.Value) != null && msSubType2 == "PolygonCount")
							{
								return new AnnotationMeasureCount(i_oDoc, i_oPage, pDFDictionary);
							}
						}
						return new AnnotationPolygon(i_oDoc, i_oPage, pDFDictionary);
					}
					// The three sources are checked in strict precedence: IT, then MIT only if IT
					// is absent, then Subj only if MIT is absent. For example, if IT is present
					// with any other value, the result is a plain polyline even when Subj reads
					// "Angle Measurement".
					case "PolyLine":
					{
						bool flag = false;
						bool flag2 = false;
						PDFName pDFName5 = pDFDictionary["IT"] as PDFName;
						if (pDFName5 != null)
						{
							string msSubType2;
							if ((msSubType2 = pDFName5.Value) != null)
							{
								if (msSubType2 == "PolyLineDimension")
								{
									flag = true;
								}
								else if (msSubType2 == "PolyLineAngle")
								{
									flag2 = true;
								}
							}
						}
						else
						{
							PDFName pDFName6 = pDFDictionary["MIT"] as PDFName;
							if (pDFName6 != null)
							{
								string msSubType2;
								if ((msSubType2 = pDFName6.Value) != null)
								{
									if (msSubType2 == "MeasurePerimeter")
									{
										flag = true;
									}
									else if (msSubType2 == "MeasureAngle")
									{
										flag2 = true;
									}
								}
							}
							else
							{
								PDFString pDFString = pDFDictionary["Subj"] as PDFString;
								if (pDFString != null)
								{
									string msSubType2;
									if ((msSubType2 = pDFString.Value) != null)
									{
										if (msSubType2 == "Perimeter Measurement")
										{
											flag = true;
										}
										else if (msSubType2 == "Angle Measurement")
										{
											flag2 = true;
										}
									}
								}
							}
						}
						// Perimeter is tested before angle, but the branches above set at most one
						// of the two flags.
						if (flag)
						{
							return new AnnotationMeasurePerimeter(i_oDoc, i_oPage, pDFDictionary);
						}
						if (flag2)
						{
							return new AnnotationMeasureAngle(i_oDoc, i_oPage, pDFDictionary);
						}
						return new AnnotationPolyline(i_oDoc, i_oPage, pDFDictionary);
					}
					case "Circle":
					{
						PDFName pDFName7 = pDFDictionary["IT"] as PDFName;
						PDFString pDFString2 = pDFDictionary["Subj"] as PDFString;
						// Any Measure entry, IT CircleDimension, or a Subj of "Diameter
						// Measurement" selects a diameter measurement. Because this is tested
						// first, an IT of CircleArc together with a Measure entry still yields
						// AnnotationMeasureDiameter.
						bool flag3 = (pDFName7 != null && pDFName7.Value == "CircleDimension") || pDFDictionary["Measure"] != null || (pDFString2 != null && pDFString2.Value == "Diameter Measurement");
						bool flag4 = pDFName7 != null && pDFName7.Value == "CircleArc";
						if (flag3)
						{
							return new AnnotationMeasureDiameter(i_oDoc, i_oPage, pDFDictionary);
						}
						if (flag4)
						{
							return new AnnotationArc(i_oDoc, i_oPage, pDFDictionary);
						}
						return new AnnotationCircle(i_oDoc, i_oPage, pDFDictionary);
					}
					case "Square":
					{
						// A Square becomes a BBImage only when IT is exactly SquareImage; any
						// other IT value keeps it a square.
						PDFName pDFName8 = pDFDictionary["IT"] as PDFName;
						if (pDFName8 != null)
						{
							string msSubType2;
							if ((msSubType2 = pDFName8.Value) != null && msSubType2 == "SquareImage")
							{
								return new AnnotationBBImage(i_oDoc, i_oPage, pDFDictionary);
							}
						}
						return new AnnotationSquare(i_oDoc, i_oPage, pDFDictionary);
					}
					case "Ink":
						return new AnnotationInk(i_oDoc, i_oPage, pDFDictionary);
					case "FreeText":
						return new AnnotationFreeText(i_oDoc, i_oPage, pDFDictionary);
					case "Text":
						return new AnnotationText(i_oDoc, i_oPage, pDFDictionary);
					case "BBImage":
						return new AnnotationBBImage(i_oDoc, i_oPage, pDFDictionary);
					case "MeasureArea":
						return new AnnotationMeasureArea(i_oDoc, i_oPage, pDFDictionary);
					case "FileAttachment":
						return new AnnotationFileAttachment(i_oDoc, i_oPage, pDFDictionary);
					case "Sound":
						return new AnnotationSound(i_oDoc, i_oPage, pDFDictionary);
					case "Movie":
						return new AnnotationMovie(i_oDoc, i_oPage, pDFDictionary);
					case "Widget":
						return new AnnotationWidget(i_oDoc, i_oPage, pDFDictionary);
					case "Popup":
						return new AnnotationPopup(i_oDoc, i_oPage, pDFDictionary);
					case "Redact":
						return new AnnotationRedact(i_oDoc, i_oPage, pDFDictionary);
					// Both subtype names load into the same stamp class.
					case "Stamp":
					case "BBGraphic":
						return new AnnotationBRXStamp(i_oDoc, i_oPage, pDFDictionary);
					case "Highlight":
						return new AnnotationHighlight(i_oDoc, i_oPage, pDFDictionary);
					case "Underline":
					case "Squiggly":
						return new AnnotationUnderline(i_oDoc, i_oPage, pDFDictionary);
					case "StrikeOut":
						return new AnnotationStrikeOut(i_oDoc, i_oPage, pDFDictionary);
					case "Caret":
						return new AnnotationCaret(i_oDoc, i_oPage, pDFDictionary);
					case "3D":
						return new Annotation3D(i_oDoc, i_oPage, pDFDictionary);
					// The error is reported through the document collection, but control breaks to
					// the fallback, so a plain Annotation is still returned rather than null.
					case "RichMedia":
						i_oDoc.Documents.DoDocError(i_oDoc, Resources.ErrRichMediaUnsupported);
						break;
				}
			}
			return new Annotation(i_oDoc, i_oPage, pDFDictionary);
		}

		/// <summary>
		/// Returns true only when Subtype is a PDFName whose value is exactly "Link". When i_oDoc
		/// is null, neither the object nor its Subtype is passed through ovo, and each is used as
		/// given.
		/// </summary>
		internal static bool IsLinkAnnotation(Document i_oDoc, PDFObject i_oDict)
		{
			PDFDictionary pDFDictionary;
			if (i_oDoc != null)
			{
				pDFDictionary = (i_oDoc.ovo(i_oDict) as PDFDictionary);
			}
			else
			{
				pDFDictionary = (i_oDict as PDFDictionary);
			}
			if (pDFDictionary != null && pDFDictionary.ᐁ("Subtype"))
			{
				PDFName pDFName;
				if (i_oDoc != null)
				{
					pDFName = (i_oDoc.ovo(pDFDictionary["Subtype"]) as PDFName);
				}
				else
				{
					pDFName = (pDFDictionary["Subtype"] as PDFName);
				}
				return pDFName != null && pDFName.Value == "Link";
			}
			return false;
		}

		/// <summary>
		/// The keys are full class-name strings, which cover fewer kinds than Create. For example,
		/// there is no typewriter, callout, flag, cloud, squiggly or 3D variant here, so those
		/// kinds come back as their base class in default mode. Any unlisted name throws.
		/// </summary>
		internal static Annotation CreateFromTypeName(Document i_oDoc, Page i_oPage, string sAnnotationType, string i_sData, bool i_bDataAsAP, bool i_bKillXFA)
		{
			Annotation annotation = null;
			switch (sAnnotationType)
			{
				case "DradeZa.Annotations.AnnotationLine":
					annotation = new AnnotationLine(i_oDoc, i_oPage, AnnotationLine.LineTypeEnum.None);
					break;
				case "DradeZa.Annotations.AnnotationSquare":
					annotation = new AnnotationSquare(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationCircle":
					annotation = new AnnotationCircle(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationMeasureDiameter":
					annotation = new AnnotationMeasureDiameter(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationArc":
					annotation = new AnnotationArc(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationPolyline":
					annotation = new AnnotationPolyline(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationMeasurePerimeter":
					annotation = new AnnotationMeasurePerimeter(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationMeasureAngle":
					annotation = new AnnotationMeasureAngle(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationMeasureRadius":
					annotation = new AnnotationMeasureRadius(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationPolygon":
					annotation = new AnnotationPolygon(i_oDoc, i_oPage, AnnotationPolygon.PolygonTypeEnum.None);
					break;
				case "DradeZa.Annotations.AnnotationInk":
					annotation = new AnnotationInk(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationFreeText":
					annotation = new AnnotationFreeText(i_oDoc, i_oPage, AnnotationFreeText.FreeTextTypeEnu.None);
					break;
				case "DradeZa.Annotations.AnnotationHyperlink":
					annotation = new AnnotationHyperlink(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationText":
					annotation = new AnnotationText(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationBBImage":
					annotation = new AnnotationBBImage(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationMeasureArea":
					annotation = new AnnotationMeasureArea(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationMeasureCount":
					annotation = new AnnotationMeasureCount(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationFileAttachment":
					annotation = new AnnotationFileAttachment(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationRedact":
					annotation = new AnnotationRedact(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationBRXStamp":
					annotation = new AnnotationBRXStamp(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationHighlight":
					annotation = new AnnotationHighlight(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationUnderline":
					annotation = new AnnotationUnderline(i_oDoc, i_oPage, AnnotationUnderline.UnderlineModeEnum.Underline);
					break;
				case "DradeZa.Annotations.AnnotationStrikeOut":
					annotation = new AnnotationStrikeOut(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationCaret":
					annotation = new AnnotationCaret(i_oDoc, i_oPage);
					break;
				case "DradeZa.Annotations.AnnotationPopup":
					annotation = new AnnotationPopup(i_oDoc, i_oPage);
					break;
				default:
					throw new Exception(Resources.ErrMsgFeatureNotImplemented);
			}
			if (annotation != null)
			{
				// The document call runs before SetData, so the data is applied to an annotation
				// that has already been passed to the document.
				i_oDoc.ᐂ(annotation.ᐁ());
				// The data is applied with the caller's AP and XFA choices.
				annotation.SetData(i_sData, i_bDataAsAP, i_bKillXFA);
			}
			return annotation;
		}

		/// <summary>
		/// Never returns null, because the inner Create throws for types it cannot build. The XFA
		/// argument to SetData is always false here.
		/// </summary>
		internal static Annotation Create(Document i_oDoc, Page i_oPage, AnnotationTypeEnu annotType, string i_sData, bool i_bDataAsAP)
		{
			Annotation annotation = Create(i_oDoc, i_oPage, annotType);
			annotation.SetData(i_sData, i_bDataAsAP, false);
			return annotation;
		}

		/// <summary>
		/// Several enum values share one class and differ only by the mode passed to it: Line,
		/// LineDimension and LineArrow; Polygon and Cloud; FreeText, Typewriter, Callout and Flag;
		/// Underline and Squiggly. Any value without a case, Unknown included, throws.
		/// </summary>
		internal static Annotation Create(Document i_oDoc, Page i_oPage, AnnotationTypeEnu i_eAnnotationMode)
		{
			Annotation annotation = null;
			AnnotationTypeEnu annotationTypeEnu = i_eAnnotationMode;
			switch (annotationTypeEnu)
			{
				case AnnotationTypeEnu.Line:
					annotation = new AnnotationLine(i_oDoc, i_oPage, AnnotationLine.LineTypeEnum.None);
					break;
				case AnnotationTypeEnu.LineDimension:
					annotation = new AnnotationLine(i_oDoc, i_oPage, AnnotationLine.LineTypeEnum.LineDimension);
					break;
				case AnnotationTypeEnu.LineArrow:
					annotation = new AnnotationLine(i_oDoc, i_oPage, AnnotationLine.LineTypeEnum.LineArrow);
					break;
				case AnnotationTypeEnu.Square:
					annotation = new AnnotationSquare(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Circle:
					annotation = new AnnotationCircle(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.MeasureDiameter:
					annotation = new AnnotationMeasureDiameter(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Arc:
					annotation = new AnnotationArc(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Polyline:
					annotation = new AnnotationPolyline(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.MeasurePerimeter:
					annotation = new AnnotationMeasurePerimeter(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.MeasureAngle:
					annotation = new AnnotationMeasureAngle(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.MeasureRadius:
					annotation = new AnnotationMeasureRadius(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Polygon:
					annotation = new AnnotationPolygon(i_oDoc, i_oPage, AnnotationPolygon.PolygonTypeEnum.None);
					break;
				case AnnotationTypeEnu.Cloud:
					annotation = new AnnotationPolygon(i_oDoc, i_oPage, AnnotationPolygon.PolygonTypeEnum.PolygonCloud);
					break;
				case AnnotationTypeEnu.Ink:
					annotation = new AnnotationInk(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.FreeText:
					annotation = new AnnotationFreeText(i_oDoc, i_oPage, AnnotationFreeText.FreeTextTypeEnu.None);
					break;
				case AnnotationTypeEnu.Typewriter:
					annotation = new AnnotationFreeText(i_oDoc, i_oPage, AnnotationFreeText.FreeTextTypeEnu.FreeTextTypewriter);
					break;
				case AnnotationTypeEnu.Callout:
					annotation = new AnnotationFreeText(i_oDoc, i_oPage, AnnotationFreeText.FreeTextTypeEnu.FreeTextCallout);
					break;
				case AnnotationTypeEnu.Flag:
					annotation = new AnnotationFreeText(i_oDoc, i_oPage, AnnotationFreeText.FreeTextTypeEnu.FreeTextFlag);
					break;
				case AnnotationTypeEnu.Link:
					annotation = new AnnotationHyperlink(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Text:
					annotation = new AnnotationText(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.BBImage:
					annotation = new AnnotationBBImage(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.MeasureArea:
					annotation = new AnnotationMeasureArea(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.MeasureCount:
					annotation = new AnnotationMeasureCount(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.FileAttachment:
					annotation = new AnnotationFileAttachment(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Redact:
					annotation = new AnnotationRedact(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Stamp:
					annotation = new AnnotationBRXStamp(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Highlight:
					annotation = new AnnotationHighlight(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Underline:
					annotation = new AnnotationUnderline(i_oDoc, i_oPage, AnnotationUnderline.UnderlineModeEnum.Underline);
					break;
				case AnnotationTypeEnu.Squiggly:
					annotation = new AnnotationUnderline(i_oDoc, i_oPage, AnnotationUnderline.UnderlineModeEnum.Squiggly);
					break;
				case AnnotationTypeEnu.StrikeOut:
					annotation = new AnnotationStrikeOut(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Caret:
					annotation = new AnnotationCaret(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.Popup:
					annotation = new AnnotationPopup(i_oDoc, i_oPage);
					break;
				case AnnotationTypeEnu.ThreeD:
					annotation = new Annotation3D(i_oDoc, i_oPage);
					break;
				default:
					throw new Exception(Resources.ErrMsgFeatureNotImplemented);
			}
			if (annotation != null)
			{
				// No data is applied here; the two-argument overload leaves the annotation in its
				// constructor defaults.
				i_oDoc.ᐂ(annotation.ᐁ());
			}
			return annotation;
		}

		/// <summary>
		/// Unlike Create, this builds the widget directly from the form field and makes no document
		/// call before returning it.
		/// </summary>
		public static AnnotationWidget CreateWidget(Document pDoc, Page pPage, AcroFormField pField)
		{
			AnnotationWidget annotationWidget = new AnnotationWidget(pDoc, pPage, pField);
			return annotationWidget;
		}

		/// <summary>
		/// Uses the global ColorUtil.USE_ALTERNATE_ICONS setting and false for the last argument,
		/// so a change to that setting changes what this overload passes.
		/// </summary>
		public static Bitmap GetImage(Annotation pAnnotation)
		{
			return GetImage(pAnnotation, ColorUtil.USE_ALTERNATE_ICONS, false);
		}
	}
}
