using Mirilix.Core.Graphics;
using Mirilix.Core.SharedUtilities;
using DradeZa.Actions;
using DradeZa.Fonts;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement.Vector;
using DradeZa.OptionalContent;
using DradeZa.PDFTypes;
using DradeZa.Properties;
using System;
using System.Collections.Generic;

namespace DradeZa.Annotations
{
	public partial class Annotation : DocObject, IPDFRichTextHost
	{
		#region enums

		public virtual AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.Unknown;
			}
		}

		internal bool BatchUpdating
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.BatchUpdating); }
			private set { this.InternalFlagSet(AnnotationInternalFlags.BatchUpdating, value); }
		}

		// Added to m_oDoc.annotations, used to determine whether the annotation has been
		// added to a docview, and whether to call m_oDocView.AddAnnotation() versus
		// m_oDocView.UpdateAnnotation().
		internal bool AnnotationAdded
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.AnnotationAdded); }
			set { this.InternalFlagSet(AnnotationInternalFlags.AnnotationAdded, value); }
		}

		// Controls the rendering of the annotation.
		public bool Filtered
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.Filtered); }
			set { this.InternalFlagSet(AnnotationInternalFlags.Filtered, value); }
		}

		public bool Editing
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.Editing); }
			set { this.InternalFlagSet(AnnotationInternalFlags.Editing, value); }
		}

		/// <summary>
		/// Gets or sets if this Annotation is actively moving. Used by the view to optimize
		/// drawing of this annotation if it indeed moves.
		/// </summary>
		public bool Moving
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.Moving); }
			set { this.InternalFlagSet(AnnotationInternalFlags.Moving, value); }
		}

		private bool VectorLoaded
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.VectorLoaded); }
			set { this.InternalFlagSet(AnnotationInternalFlags.VectorLoaded, value); }
		}

		public bool ExecuteAnnotationUpdate
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.ExecuteAnnotationUpdate); }
			set { this.InternalFlagSet(AnnotationInternalFlags.ExecuteAnnotationUpdate, value); }
		}

		public bool Editable
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.Editable); }
			set { this.InternalFlagSet(AnnotationInternalFlags.Editable, value); }
		}

		#endregion

		public float UserUnit
		{
			get
			{
				// Without a page there is no user unit to read, so the default scale of 1.0 is
				// returned.
				if (this.m_oPage == null) return 1.0f;	// If the annotation is not on a page (e.g. identity page or fake view)
				return this.m_oPage.UserUnit;
			}
		}

		/// <summary>
		/// Does this Annotation's Contents just return if it's single-line and it passes IsUrl?
		/// </summary>
		public bool ContentsIsHyperlink
		{
			get
			{
				// Only checking this here so clients don't have to do any of this themselves.
				if (!this.IsInternalFlagSet(AnnotationInternalFlags.HyperlinkChecked))
				{
					bool result = false;
					if (!string.IsNullOrEmpty(this.m_sContents))
					{
						result = Mirilix.Core.Utilities.WebUtil.IsUrl(this.m_sContents.TrimEnd(NEWLINE_CHAR, SPACE_CHAR));
					}

					// Null or empty contents are cached as "not a hyperlink" as well, so a later
					// call does not run the test again.
					this.InternalFlagSet(AnnotationInternalFlags.HyperlinkChecked, true);
					this.InternalFlagSet(AnnotationInternalFlags.ContentsIsHyperlink, result);

					return result;
				}
				else
				{
					return this.IsInternalFlagSet(AnnotationInternalFlags.ContentsIsHyperlink);
				}
			}
		}

		private void ClearHyperlinkCheck()
		{
			// Both flags are reset so the next ContentsIsHyperlink read runs the URL test again.
			this.InternalFlagSet(AnnotationInternalFlags.HyperlinkChecked, false);
			this.InternalFlagSet(AnnotationInternalFlags.ContentsIsHyperlink, false);
		}

		private bool NoDrawRolling
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.NoDrawRolling); }
			set { this.InternalFlagSet(AnnotationInternalFlags.NoDrawRolling, value); }
		}

		private bool NoDrawDown
		{
			get { return this.IsInternalFlagSet(AnnotationInternalFlags.NoDrawDown); }
			set { this.InternalFlagSet(AnnotationInternalFlags.NoDrawDown, value); }
		}

		private bool IsInternalFlagSet(AnnotationInternalFlags pFlag)
		{
			// Every read and write of m_eInternalFlags goes through this lock, so the flags can be
			// read and changed from different threads without losing another thread's update.
			lock (this.m_oInternalFlagsSyncRoot)
			{
				// Exact-match test: a flag value combining several bits counts as set only when
				// every one of its bits is present.
				return (this.m_eInternalFlags & pFlag) == pFlag;
			}
		}

		private void InternalFlagSet(AnnotationInternalFlags pFlag, bool pValue)
		{
			// The read-modify-write of the shared flags word must stay inside the lock; without
			// it, two threads setting different flags at once could each overwrite the other's
			// bit.
			lock (this.m_oInternalFlagsSyncRoot)
			{
				if (pValue)
					this.m_eInternalFlags |= pFlag;
				else
					this.m_eInternalFlags &= ~pFlag;
			}
		}

		#region constants

		public const string NAME = "DradeZa.Annotations.Annotation";

		internal const string EXTENDED_GRAPHICS_STATE_NAME = "BBGS";

		public const string NEWLINE_STRING = "\r";
		public const char NEWLINE_CHAR = '\r';
		public const string SPACE_STRING = " ";
		public const char SPACE_CHAR = ' ';

		// Border used for wrapping text in pdf units
		public const float TEXT_BORDER = 5.0f;
		public const float LEADING_RATIO = 1.15f;
		public const double LAYOUT_EPSILON = 0.01;

		private const string ANNOT_TEXT = "Text";
		private const string ANNOT_LINK = "Link";
		private const string ANNOT_FREETEXT = "FreeText";
		internal const string ANNOT_LINE = "Line";
		private const string ANNOT_SQUARE = "Square";
		private const string ANNOT_CIRCLE = "Circle";
		private const string ANNOT_POLYGON = "Polygon";
		private const string ANNOT_POLYLINE = "PolyLine";
		internal const string ANNOT_HIGHLIGHT = "Highlight";
		internal const string ANNOT_UNDERLINE = "Underline";
		internal const string ANNOT_SQUIGGLY = "Squiggly";
		internal const string ANNOT_STRIKEOUT = "StrikeOut";
		private const string ANNOT_BRXSTAMP = "BBGraphic";
		protected const string ANNOT_STAMP = "Stamp";
		private const string ANNOT_CARET = "Caret";
		private const string ANNOT_INK = "Ink";
		private const string ANNOT_POPUP = "Popup";
		internal const string ANNOT_FILEATTACHMENT = "FileAttachment";
		private const string ANNOT_SOUND = "Sound";
		private const string ANNOT_MOVIE = "Movie";
		private const string ANNOT_WIDGET = "Widget";
		private const string ANNOT_SCREEN = "Screen";
		private const string ANNOT_PRINTERMARK = "PrinterMark";
		private const string ANNOT_TRAPNET = "TrapNet";
		private const string ANNOT_WATERMARK = "Watermark";
		private const string ANNOT_BBIMAGE = "BBImage";
		private const string ANNOT_MEASUREAREA = "MeasureArea";
		private const string ANNOT_3D = "3D";
		private const string ANNOT_REDACT = "Redact";
		private const string ANNOT_RICHMEDIA = "RichMedia";

		// constant annotation keys
		protected const string KEY_TYPE = "Type";
		internal const string KEY_SUBTYPE = "Subtype";
		internal const string KEY_RECT = "Rect";
		protected const string KEY_CONTENTS = "Contents";
		internal const string KEY_P = "P";
		internal const string KEY_NM = "NM";
		protected const string KEY_M = "M";
		internal const string KEY_F = "F";
		protected const string KEY_BS = "BS";
		protected const string KEY_BORDER_EFFECT = "BE";
		protected const string KEY_BORDER_EFFECT_S = "S";
		protected const string KEY_BORDER_EFFECT_I = "I";
		protected const string KEY_BORDER_EFFECT_INVERT = "Invert";
		internal const string KEY_AP = "AP";
		internal const string KEY_AS = "AS";
		protected const string KEY_BORDER = "Border";
		protected const string KEY_C = "C";
		internal const string KEY_A = "A";
		internal const string KEY_AA = "AA";
		protected const string KEY_STRUCT_PARENT = "StructParent";
		internal const string KEY_OC = "OC";

		// Line-ends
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

		// Border
		protected const string KEY_BORDER_W = "W";
		protected const string KEY_BORDER_S = "S";
		protected const string KEY_BORDER_D = "D";

		private const string KEY_BSICOLUMNDATA = "BSIColumnData";

		internal const int CONTROL_POINT_GROUP_UPPERLEFT = 2;
		internal const int CONTROL_POINT_GROUP_LOWERLEFT = 0;
		internal const int CONTROL_POINT_GROUP_LOWERRIGHT = 1;
		internal const int CONTROL_POINT_GROUP_UPPERRIGHT = 3;

		// Annotation appearance
		internal const string KEY_AP_N = "N";
		internal const string KEY_AP_R = "R";
		internal const string KEY_AP_D = "D";
		internal const string KEY_AP_ON = "On";
		internal const string KEY_AP_OFF = "Off";
		internal const string KEY_AP_ANY = "*";
		internal const string KEY_AP_DEFAULT_AS = "";

		#endregion

		#region internal vars

		protected Page m_oPage;								// This belongs to.
		protected string m_sSubType = null;					// The driving Subtype.
		protected BBRectangleF m_rRectBox;					// Physical boundary of this Annotation
		protected BBRectangleF m_rAPBBox;					// Bounds of the Annot N.
		protected string m_sContents;						// Text associated with Annotation.
		protected string m_sNameID;							// Annotation name identifier
		protected string m_sUniqueID;						// Unique identifier
		protected string m_sModDate;						// Last time this annotation was modified.
		protected uint m_iFlags;							// Annotation flags

		// Inner objects.
		private ControlPointData m_oPrivate_ControlPointData;
		private AppearanceStreamManager m_oPrivate_AppearanceStreamManager;

		//Border characteristics.
		protected float m_fBorderWidth;
		protected float[] m_fBorderPattern;
		protected BorderStyleEnu m_eBorderStyle;
		protected DashStyleEnu m_eDashStyle;
		protected BorderModeEnu m_eBorderMode;

		// Special border-effect
		protected BorderEffectEnum m_eBorderEffect;

		protected float m_fBorderEffectIntensity;

		protected bool m_bBorderEffectInverted;

		protected AnnotationStateEnu m_eAnnotationState;

		// Monochrome for some draw styles.
		protected BBColor m_oColor;

		// Behaviors: Annotation specific actions to execute during defined events.
		private TriggerAnnotation m_oPrivate_Trigger;

		// Local idTable needed for the Annotation Appearance stream to get the named
		// ExtGState from the main docs Resources.ExtGState dictionary
		protected Dictionary<string, string> m_oGlobalResIDTable;

		// Don't serialize the center point, its only good during the draw phase.
		public BBPointF m_oCenterPoint;

		private AnnotationInternalFlags m_eInternalFlags;

		protected int m_iUpdateSectionCount = 0;

		private ActivationStateEnu m_eActivationState;

		private IOCGroup m_oIOCGroup;

		private PDFVectorData m_oVectorData = null;

		internal Dictionary<AppearanceStream, List<PDFFont>> m_oFonts;

		#endregion

		#region constructors

		/// <summary>
		/// Creates an Annotation from a PDFDictionary representation.
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pParent"></param>
		/// <param name="pAnnot"></param>
		/// <returns></returns>
		internal static Annotation FromPDFObject(Document pDoc, Page pParent, PDFObject pAnnot)
		{
			// GetXRefItem turns an indirect reference into the object it points to. If the result
			// is not a dictionary, the cast gives null.
			PDFDictionary dictionary = pDoc.GetXRefItem(pAnnot) as PDFDictionary;

			// No dictionary so we have a stream or null? Either way its either superfluous or garbage. Bail.
			if (dictionary == null || dictionary.IsEmpty)
				return null;

			// Pattern Match Subtypes and create new Annotations here
			PDFName pnSubtype = dictionary[KEY_SUBTYPE] as PDFName;
			// If Subtype is missing or is not a name, the switch is skipped and a plain Annotation
			// is built further down.
			if (pnSubtype != null)
			{
				PDFName it;//Intent
				PDFName mit;//Mesaure Intent
				PDFString subj;//Markup pop up subject

				switch (pnSubtype.Value)
				{
					// Markup
					case ANNOT_LINK: return new AnnotationHyperlink(pParent, dictionary);

					// The branch order below must stay in step with GetType, which classifies the
					// same dictionary keys with the same precedence.
					case ANNOT_LINE:
						// A line with the Matchline intent is the stitching tab's matchline.
						it = dictionary[AnnotationMarkup.KEY_IT] as PDFName;
						if (it != null && it.Value == AnnotationMatchline.KEY_MATCHLINEINTENT)
							return new AnnotationMatchline(pParent, dictionary);
						return new AnnotationLine(pParent, dictionary);

					case ANNOT_POLYGON:
						// An MIT name takes precedence over Measure and IT. MIT equal to
						// MeasureArea gives a measure-area annotation, and any other MIT value
						// gives a plain polygon.
						mit = dictionary["MIT"] as PDFName;
						if (mit != null)
						{
							switch (mit.Value)
							{
								case ANNOT_MEASUREAREA:
									return new AnnotationMeasureArea(pParent, dictionary);
								default:
									return new AnnotationPolygon(pParent, dictionary);
							}
						}
						else if (dictionary["Measure"] != null)
						{
							//tools/schema annotation 1.7 ExtensionLevel 3
							it = dictionary["IT"] as PDFName;
							if (it != null)
							{
								switch (it.Value)
								{
									case "PolygonRadius":
										return new AnnotationMeasureRadius(pParent, dictionary);
									case "PolygonCount":
										return new AnnotationMeasureCount(pParent, dictionary);
								}
							}

							return new AnnotationMeasureArea(pParent, dictionary);
						}
						else
						{
							// Without MIT or Measure, only IT equal to PolygonCount changes the
							// kind. Any other value gives a plain polygon.
							it = dictionary["IT"] as PDFName;
							if (it != null
								&& it.Value == "PolygonCount")
							{
								return new AnnotationMeasureCount(pParent, dictionary);
							}

							return new AnnotationPolygon(pParent, dictionary);
						}

					case ANNOT_POLYLINE:
						bool isPerimeter = false;
						bool isAngle = false;
						bool isPolyline = false;

						// Only the first matching source is checked, in this order: RiseDrop, then
						// IT, then MIT, then Subj. For example, if IT is present with an unknown
						// value, MIT and Subj are never looked at, and the result is a plain
						// polyline.
						it = dictionary["IT"] as PDFName;

						//1.7 ExtensionLevel 3  - MIT in extension dictionary
						//RiseDrop is still valid
						//Keep PolyLineAngle backward from 1.7
						if (dictionary["RiseDrop"] != null)
						{
							// RiseDrop only sets isPolyline, yet perimeter and angle are tested
							// before it below. With this chain, though, RiseDrop excludes the
							// other two, so it always ends as polylength.
							isPolyline = true;
						}
						else if (it != null)
						{
							switch (it.Value)
							{
								case "PolyLineDimension":
								case "PolyLineSketchToScale":
									isPerimeter = true;
									break;
								case "PolyLineAngle":
									isAngle = true;
									break;
							}
						}
						else if ((mit = dictionary["MIT"] as PDFName) != null)
						{
							switch (mit.Value)
							{
								case "MeasurePerimeter":
									isPerimeter = true;
									break;
								case "MeasureAngle":
									isAngle = true;
									break;
							}
						}
						else if ((subj = dictionary["Subj"] as PDFString) != null)
						{
							//Backward compatibility to 1.7 when MIT was in PolyLine dictionary
							switch (subj.Value)
							{
								case "Perimeter Measurement":
									isPerimeter = true;
									break;
								case "Angle Measurement":
									isAngle = true;
									break;
							}
						}

						if (isPerimeter)
						{
							return new AnnotationMeasurePerimeter(pParent, dictionary);
						}
						else if (isAngle)
						{
							return new AnnotationMeasureAngle(pParent, dictionary);
						}
						else if (isPolyline)
						{
							return new AnnotationMeasurePolylength(pParent, dictionary);
						}
						else
						{
							return new AnnotationPolyline(pParent, dictionary);
						}

					case ANNOT_CIRCLE:
						PDFName itCircle = dictionary["IT"] as PDFName;
						subj = dictionary["Subj"] as PDFString;//Backward compatibility to 1.7 when MIT was in PolyLine dictionary
						// Any one of the three markers makes the circle a diameter measurement.
						// This is checked before CircleArc, so a circle that has Measure and IT
						// equal to CircleArc still becomes a diameter.
						bool isDiameter = (dictionary["Measure"] != null)//predefined by 1.7 ExtensionLevel 3
							|| (itCircle != null && itCircle.Value == "CircleDimension")//Mirilix before 1.7 ExtensionLevel 3
							|| (subj != null && subj.Value == "Diameter Measurement");//our previous 2015 only
						bool isArc = itCircle != null && itCircle.Value == "CircleArc";
						if (isDiameter)
						{
							return new AnnotationMeasureDiameter(pParent, dictionary);
						}
						else if (isArc)
						{
							return new AnnotationArc(pParent, dictionary);
						}
						else
						{
							return new AnnotationCircle(pParent, dictionary);
						}

					case ANNOT_SQUARE:
						PDFName itSquare = dictionary["IT"] as PDFName;
						if (itSquare != null)
						{
							// Only the exact IT value SquareImage turns a Square into an image
							// annotation. Every other IT value, and a missing IT, gives a plain
							// square.
							if (itSquare.Value == "SquareImage")
								return new AnnotationBBImage(pParent, dictionary);
							else
								return new AnnotationSquare(pParent, dictionary);
						}
						else
						{
							return new AnnotationSquare(pParent, dictionary);
						}
					case ANNOT_INK: return new AnnotationInk(pParent, dictionary);

					// Free text
					case ANNOT_FREETEXT: return new AnnotationFreeText(pParent, dictionary);

					// Typical annotation
					case ANNOT_TEXT: return new AnnotationText(pParent, dictionary);

					// Stamp
					case ANNOT_BBIMAGE:
						return new AnnotationBBImage(pParent, dictionary);
					case ANNOT_MEASUREAREA:
						return new AnnotationMeasureArea(pParent, dictionary);
					case ANNOT_FILEATTACHMENT:
						return new AnnotationFileAttachment(pParent, dictionary);
					case ANNOT_SOUND: return new AnnotationSound(pParent, dictionary);
					case ANNOT_MOVIE: return new AnnotationMovie(pParent, dictionary);
					case ANNOT_WIDGET: return new AnnotationWidget(pParent, dictionary);
					case ANNOT_POPUP: return new AnnotationPopup(pParent, dictionary);
					case ANNOT_REDACT: return new AnnotationRedact(pParent, dictionary);

					// Note: As we transition from BBGraphic to Stamp, we need both here
					// to coexist. As EditTools is switched over we'll remove the BBGraphic
					// version one at a time.
					case ANNOT_STAMP:
					// Stamp and BBGraphic subtypes both map to the same stamp class.
					case ANNOT_BRXSTAMP:
						return new AnnotationBRXStamp(pParent, dictionary);

					case ANNOT_HIGHLIGHT: return new AnnotationHighlight(pParent, dictionary);
					case ANNOT_UNDERLINE:
					// Squiggly is built as an underline annotation. GetType reports both Underline
					// and Squiggly as AnnotationTypeEnu.Squiggly.
					case ANNOT_SQUIGGLY: return new AnnotationUnderline(pParent, dictionary);

					case ANNOT_STRIKEOUT: return new AnnotationStrikeOut(pParent, dictionary);

					case ANNOT_CARET: return new AnnotationCaret(pParent, dictionary);

					case ANNOT_3D: return new Annotation3D(pParent, dictionary);

					case ANNOT_RICHMEDIA:
						// RichMedia raises a document error and then breaks out of the switch, so
						// it still ends up as a plain Annotation instead of null.
						pDoc.Documents.DoDocError(pDoc, Resources.ErrRichMediaUnsupported);
						break;
				}
			}

			// Reached for unknown subtypes, for a Subtype that is not a name, and for RichMedia.
			return new Annotation(pParent, dictionary);
		}

		/// <summary>
		/// Determines the annotation type of a PDFDictionary representation.
		/// </summary>
		/// <param name="annotDict"></param>
		/// <returns></returns>
		internal static AnnotationTypeEnu GetType(PDFDictionary annotDict)
		{
			// Null or empty gives Unknown. A dictionary with no usable Subtype gives
			// UnknownMarkup, matching FromPDFObject, which builds a plain Annotation in that case.
			if (annotDict == null || annotDict.IsEmpty)
				return AnnotationTypeEnu.Unknown;

			// Pattern Match Subtypes and create new Annotations here
			PDFName pnSubtype = annotDict[KEY_SUBTYPE] as PDFName;
			if (pnSubtype == null)
			{
				return AnnotationTypeEnu.UnknownMarkup;
			}
			PDFName it;//Intent
			PDFName mit;//Mesaure Intent
			PDFString subj;//Markup pop up subject

			switch (pnSubtype.Value)
			{
				// Markup
				case ANNOT_LINK: return AnnotationTypeEnu.Link;

				case ANNOT_LINE:
					it = annotDict[AnnotationMarkup.KEY_IT] as PDFName;
					if (it != null && it.Value == AnnotationMatchline.KEY_MATCHLINEINTENT)
						return AnnotationTypeEnu.Matchline;
					return AnnotationTypeEnu.Line;

				case ANNOT_POLYGON:
					mit = annotDict["MIT"] as PDFName;
					if (mit != null)
					{
						switch (mit.Value)
						{
							case ANNOT_MEASUREAREA:
								return AnnotationTypeEnu.MeasureArea;
							default:
								return AnnotationTypeEnu.Polygon;
						}
					}
					else if (annotDict["Measure"] != null)
					{
						//tools/schema annotation 1.7 ExtensionLevel 3
						it = annotDict["IT"] as PDFName;
						if (it != null)
						{
							switch (it.Value)
							{
								case "PolygonRadius":
									return AnnotationTypeEnu.MeasureRadius;
								case "PolygonCount":
									return AnnotationTypeEnu.MeasureCount;
							}
						}

						// Kept identical to the Measure branch in FromPDFObject. A change here
						// without one there would make the reported type differ from the class
						// that gets built.
						return AnnotationTypeEnu.MeasureArea;
					}
					else
					{
						it = annotDict["IT"] as PDFName;
						if (it != null
							&& it.Value == "PolygonCount")
						{
							return AnnotationTypeEnu.MeasureCount;
						}

						return AnnotationTypeEnu.Polygon;
					}

				case ANNOT_POLYLINE:
					bool isPerimeter = false;
					bool isAngle = false;
					bool isPolyline = false;

					it = annotDict["IT"] as PDFName;

					//1.7 ExtensionLevel 3  - MIT in extension dictionary
					//RiseDrop is still valid
					//Keep PolyLineAngle backward from 1.7
					if (annotDict["RiseDrop"] != null)
					{
						isPolyline = true;
					}
					else if (it != null)
					{
						switch (it.Value)
						{
							case "PolyLineDimension":
							case "PolyLineSketchToScale":
								isPerimeter = true;
								break;
							case "PolyLineAngle":
								isAngle = true;
								break;
						}
					}
					else if ((mit = annotDict["MIT"] as PDFName) != null)
					{
						switch (mit.Value)
						{
							case "MeasurePerimeter":
								isPerimeter = true;
								break;
							case "MeasureAngle":
								isAngle = true;
								break;
						}
					}

					//Backward compatibility to 1.7 when MIT was in PolyLine dictionary
					else if ((subj = annotDict["Subj"] as PDFString) != null)
					{
						switch (subj.Value)
						{
							case "Perimeter Measurement":
								isPerimeter = true;
								break;
							case "Angle Measurement":
								isAngle = true;
								break;
						}
					}

					if (isPerimeter)
					{
						return AnnotationTypeEnu.MeasurePerimeter;
					}
					else if (isAngle)
					{
						return AnnotationTypeEnu.MeasureAngle;
					}
					else if (isPolyline)
					{
						return AnnotationTypeEnu.MeasurePolylength;
					}
					else
					{
						return AnnotationTypeEnu.Polyline;
					}

				case ANNOT_CIRCLE:
					PDFName itCircle = annotDict["IT"] as PDFName;
					subj = annotDict["Subj"] as PDFString;//Backward compatibility to 1.7 when MIT was in PolyLine dictionary
					bool isDiameter = (annotDict["Measure"] != null)//predefined by 1.7 ExtensionLevel 3
						|| (itCircle != null && itCircle.Value == "CircleDimension")//Mirilix before 1.7 ExtensionLevel 3
						|| (subj != null && subj.Value == "Diameter Measurement");//our previous 2015 only
					bool isArc = itCircle != null && itCircle.Value == "CircleArc";
					if (isDiameter)
					{
						return AnnotationTypeEnu.MeasureDiameter;
					}
					else if (isArc)
					{
						return AnnotationTypeEnu.Arc;
					}
					else
					{
						return AnnotationTypeEnu.Circle;
					}

				case ANNOT_SQUARE:
					PDFName itSquare = annotDict["IT"] as PDFName;
					if (itSquare != null)
					{
						if (itSquare.Value == "SquareImage")
							return AnnotationTypeEnu.BBImage;
						else
							return AnnotationTypeEnu.Square;
					}
					else
					{
						return AnnotationTypeEnu.Square;
					}

				case ANNOT_INK: return AnnotationTypeEnu.Ink;

				// Free text
				case ANNOT_FREETEXT: return AnnotationTypeEnu.FreeText;

				// Typical annotation
				case ANNOT_TEXT: return AnnotationTypeEnu.Text;

				// Stamp
				case ANNOT_BBIMAGE:
					return AnnotationTypeEnu.BBImage;
				case ANNOT_MEASUREAREA:
					return AnnotationTypeEnu.MeasureArea;
				case ANNOT_FILEATTACHMENT:
					return AnnotationTypeEnu.FileAttachment;
				case ANNOT_SOUND: return AnnotationTypeEnu.Sound;
				case ANNOT_MOVIE: return AnnotationTypeEnu.Movie;
				case ANNOT_WIDGET: return AnnotationTypeEnu.Widget;
				case ANNOT_POPUP: return AnnotationTypeEnu.Popup;
				case ANNOT_REDACT: return AnnotationTypeEnu.Redact;

				// Note: As we transition from BBGraphic to Stamp, we need both here
				// to coexist. As EditTools is switched over we'll remove the BBGraphic
				// version one at a time.
				case ANNOT_STAMP:
				case ANNOT_BRXSTAMP:
					return AnnotationTypeEnu.Stamp;

				case ANNOT_HIGHLIGHT: return AnnotationTypeEnu.Highlight;
				case ANNOT_UNDERLINE:
				case ANNOT_SQUIGGLY: return AnnotationTypeEnu.Squiggly;

				case ANNOT_STRIKEOUT: return AnnotationTypeEnu.StrikeOut;

				case ANNOT_CARET: return AnnotationTypeEnu.Caret;

				case ANNOT_3D: return AnnotationTypeEnu.ThreeD;
				// Subtypes recognised by IsKnownSubtype but not listed here, such as Screen,
				// TrapNet, PrinterMark and Watermark, are reported as UnknownMarkup.
				default:
					return AnnotationTypeEnu.UnknownMarkup;
			}
		}

		/// <summary>
		/// Returns true if this is one of the markup annotations we know how to deal with. Forms
		/// aren't really markup, but for the purpose of flattening they are.
		/// </summary>
		/// <param name="pAnnot"></param>
		/// <returns></returns>
		internal static bool IsKnownSubtype(Annotation pAnnot)
		{
			// This matches on m_sSubType, the subtype name stored on the instance, not on the
			// class that was built. A measure or arc annotation therefore counts as known through
			// its base subtype name.
			switch (pAnnot.m_sSubType)
			{
				// Markup
				case ANNOT_LINK:
				case ANNOT_LINE:
				case ANNOT_TEXT:
				case ANNOT_POLYGON:
				case ANNOT_POLYLINE:
				case ANNOT_FREETEXT:
				case ANNOT_SQUIGGLY:
				case ANNOT_CIRCLE:
				case ANNOT_SQUARE:
				case ANNOT_WIDGET:
				case ANNOT_REDACT:
				case ANNOT_INK:
				case ANNOT_MEASUREAREA:
				case ANNOT_FILEATTACHMENT:
				case ANNOT_SOUND:
				case ANNOT_MOVIE:
				case ANNOT_POPUP:
				case ANNOT_STAMP:
				case ANNOT_CARET:
				case ANNOT_HIGHLIGHT:
				case ANNOT_UNDERLINE:
				case ANNOT_STRIKEOUT:
				case ANNOT_3D:
					return true;
				// These subtypes are not built as their own classes by FromPDFObject, yet they are
				// still reported as known here.
				case ANNOT_TRAPNET:
				case ANNOT_SCREEN:
				case ANNOT_PRINTERMARK:
				case ANNOT_WATERMARK:
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// Dictionary for this item is not incore but from a different subtype so just check the dictionary directly
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pObj"></param>
		/// <returns></returns>
		internal static bool IsSubtypeHyperlink(Document pDoc, PDFObject pObj)
		{
			// A null document gives false without reading the object.
			PDFDictionary pdfDictionary = pDoc != null ? pDoc.GetXRefItem(pObj) as PDFDictionary : null;

			if (pdfDictionary != null && pdfDictionary.ContainsKey(KEY_SUBTYPE))
			{
				// Subtype is resolved through the cross-reference table as well, so an indirect
				// reference to the Link name is also accepted.
				PDFName pSubName = pDoc.GetXRefItem(pdfDictionary[Annotation.KEY_SUBTYPE]) as PDFName;
				return (pSubName != null && pSubName.Value == Annotation.ANNOT_LINK);
			}

			return false;
		}

		/// <summary>
		/// Creates a new annotation from a name.
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pParent"></param>
		/// <param name="pAnnName">Name of annotation to create</param>
		/// <param name="pData">The data used to initialize annot data</param>
		/// <param name="pCommit">Tells if the created annot needs to be added on pParent doc</param>
		/// <param name="pApplyUserUnitScale">indicates that user unit scaling should be accounted for. only for annotations that were created from clicks</param>
		/// <returns></returns>
		internal static Annotation CreateAnnotation(
			Document pDoc, Page pParent, string pAnnName, string pData, bool pCommit, bool pApplyUserUnitScale)
		{
			Annotation annot = null;
			// Names are the NAME prefix plus a kind. For example,
			// "DradeZa.Annotations.AnnotationLine" builds a line. An unknown name throws
			// instead of returning null.
			switch (pAnnName)
			{
				case Annotation.NAME + "Line":
					annot = new AnnotationLine(pParent,
						AnnotationLine.LineTypeEnum.None);
					break;
				case Annotation.NAME + "Square":
					annot = new AnnotationSquare(pParent);
					break;
				case Annotation.NAME + "Circle":
					annot = new AnnotationCircle(pParent);
					break;
				case Annotation.NAME + "MeasureDiameter":
					annot = new AnnotationMeasureDiameter(pParent);
					break;
				case Annotation.NAME + "Arc":
					annot = new AnnotationArc(pParent);
					break;
				case Annotation.NAME + "Polyline":
					annot = new AnnotationPolyline(pParent);
					break;
				case Annotation.NAME + "MeasurePerimeter":
					annot = new AnnotationMeasurePerimeter(pParent, PolylineMeasureIntentEnum.MeasurePerimeter);
					break;
				case Annotation.NAME + "MeasurePolylength":
					annot = new AnnotationMeasurePolylength(pParent, PolylineMeasureIntentEnum.MeasurePerimeter);
					break;
				case Annotation.NAME + "MeasureAngle":
					annot = new AnnotationMeasureAngle(pParent);
					break;
				case Annotation.NAME + "MeasureRadius":
					annot = new AnnotationMeasureRadius(pParent);
					break;
				case Annotation.NAME + "Polygon":
					annot = new AnnotationPolygon(pParent, AnnotationPolygon.PolygonTypeEnum.None);
					break;
				case Annotation.NAME + "Ink":
					annot = new AnnotationInk(pParent);
					break;
				case Annotation.NAME + "FreeText":
					annot = new AnnotationFreeText(pParent, AnnotationFreeText.FreeTextTypeEnu.None);
					break;
				case Annotation.NAME + "Hyperlink":
					annot = new AnnotationHyperlink(pParent);
					break;
				case Annotation.NAME + "Text":
					annot = new AnnotationText(pParent);
					break;
				case Annotation.NAME + "BBImage":
					annot = new AnnotationBBImage(pParent);
					break;
				case Annotation.NAME + "MeasureArea":
					annot = new AnnotationMeasureArea(pParent);
					break;
				case Annotation.NAME + "MeasureCount":
					annot = new AnnotationMeasureCount(pParent);
					break;
				case Annotation.NAME + "FileAttachment":
					annot = new AnnotationFileAttachment(pParent);
					break;
				case Annotation.NAME + "Redact":
					annot = new AnnotationRedact(pParent);
					break;
				// Both spellings must keep working, because callers may still pass the older
				// BRXStamp name.
				case Annotation.NAME + "BRXStamp"://legacy typo version before eliminate the extra P in BRX
				case Annotation.NAME + "Stamp":
					annot = new AnnotationBRXStamp(pParent);
					break;
				case Annotation.NAME + "Highlight":
					annot = new AnnotationHighlight(pParent);
					break;
				case Annotation.NAME + "Underline":
					annot = new AnnotationUnderline(pParent, AnnotationUnderline.UnderlineModeEnum.Underline);
					break;
				case Annotation.NAME + "StrikeOut":
					annot = new AnnotationStrikeOut(pParent);
					break;
				case Annotation.NAME + "Caret":
					annot = new AnnotationCaret(pParent);
					break;
				case Annotation.NAME + "Popup":
					annot = new AnnotationPopup(pParent);
					break;

				default: throw new Exception(Resources.ErrMsgFeatureNotImplemented);
			}

			// Every branch of the switch either assigns annot or throws, so this check never
			// fails.
			if (annot != null)
			{
				// Add new annotation to document
				pDoc.Add(annot.Dict);

				// Set the default data on the annot
				annot.SetData(pData, pCommit, pApplyUserUnitScale);
			}

			return annot;
		}

		/// <summary>
		/// Creates a new annotation from a known type.
		/// </summary>
		/// <param name="pDoc"></param>
		/// <param name="pParent"></param>
		/// <param name="pAnnType">Type of annotation to instantiate</param>
		/// <param name="pData">Defualt data to apply to the created annot</param>
		/// <param name="pCommit">Tells if the created annot needs to be added on pParent doc</param>
		/// <returns></returns>
		internal static Annotation CreateAnnotation
		(Document pDoc, Page pParent, AnnotationTypeEnu pAnnType, string pData, bool pCommit)
		{
			// This goes through a type-based overload of CreateAnnotation. User-unit scaling is
			// always off on this path.
			Annotation oAnnot = Annotation.CreateAnnotation(pDoc, pParent, pAnnType);
			oAnnot.SetData(pData, pCommit, false);
			return oAnnot;
		}

		#endregion

		/// <summary>
		/// Removes the working entries that copying or importing left in the annotation's dictionary,
		/// once the batch that made them has ended. A plain annotation keeps none.
		/// </summary>
		public virtual void CleanUpTempData()
		{
		}
	}
}
