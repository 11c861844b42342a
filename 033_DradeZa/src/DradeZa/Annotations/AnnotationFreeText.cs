/*
 * Models a PDF FreeText annotation that can be a plain text box, a callout with a leader line, a
 * typewriter box or a flag shape, and keeps the text rectangle, callout points, shape and styling
 * in step with the annotation dictionary. ParseData reads the dictionary keys into fields, and the
 * editing methods (PositionNormalized, Normalize, MoveTo, MoveToBoundingBox, MoveControlPoint)
 * change m_oRect and the callout points before calling Rebuild. RebuildData writes the fields back
 * and calls BuildPDFContent, which emits the appearance stream in this order: the callout line and
 * its line ends, then the box shape or flag outline, then the rich text. ReanchorCallout and
 * CalculateKnee keep the callout end on the middle of the box side that faces the knee after each
 * move or resize. The hit-test region is cached for one scale and rebuilt only when a different
 * scale is asked for.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Text;
using System.IO;

using Mirilix.Fonts;
using DradeZa.Flags;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFGraphics.Cleanse.ParseCommandItems;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Spaces;
using DradeZa.Util;
using DradeZa.Fonts.Cache.FontItem;
using DradeZa.Fonts.RichText;
using DradeZa.Fonts.RichText.Renderers;
using DradeZa.Fonts.Type1.Standard14;
using DradeZa.Fonts.TextData;
using DradeZa.Sequences;

namespace DradeZa.Annotations
{
	/// <summary>
	/// This class describes a FreeText Annotation.
	/// </summary>
	public class AnnotationFreeText : AnnotationMarkup
	{
		/// <summary>
		/// Width of the text box that will be created when the AnnotationFreeText is tapped on.
		/// </summary>
		public const float TEXT_BOX_WIDTH = 126f;
		/// <summary>
		/// Height of the text box that will be created when the AnnotationFreeText is tapped on.
		/// </summary>
		public const float TEXT_BOX_HEIGHT = 72f;

		/// <summary>
		/// Width of the text box that will be created when a callout tool is tapped on.
		/// </summary>
		public const float CALLOUT_WIDTH = 126f;
		/// <summary>
		/// Height of the text box that will be created when a callout tool is tapped on.
		/// </summary>
		public const float CALLOUT_HEIGHT = 126f;

		/// <summary>
		/// Kind of free-text annotation. ParseData derives it from the IT name, but a Flag key
		/// takes precedence and forces FreeTextFlag; None stands for IT FreeText or no IT at all.
		/// </summary>
		public enum FreeTextTypeEnu
		{
			None,
			/// <summary>
			/// FreeTextCallout.
			/// </summary>
			FreeTextCallout,
			/// <summary>
			/// FreeTextTypewriter.
			/// </summary>
			FreeTextTypewriter,
			FreeTextFlag
		}

		/// <summary>
		/// Side on which the flag's point sticks out. Get90Rect puts the tip half the rectangle
		/// height beyond that side; ParseData reads 0 as Left and 1 as Right, and RebuildData
		/// writes only Right, since Left is what a missing key means.
		/// </summary>
		public enum FlagDirectionEnu
		{
			Left,
			Right
		}

		/// <summary>
		/// Outline drawn around the text. Rectangle is the default and is stored by removing the
		/// Shape key; Circle and Triangle are written as names.
		/// </summary>
		public enum FreeTextShapeEnu
		{
			Rectangle,
			Circle,
			Triangle
		}

		public const string NAME = "DradeZa.Annotations.AnnotationFreeText";
		public const int START_INDEX = 0;//Index of start point in CalloutStart  list
		/// <summary>
		/// KNEE_INDEX and END_INDEX match the positions of the knee and end in the three-point CL
		/// array that RebuildData writes after the start point.
		/// </summary>
		public const int KNEE_INDEX = 1;
		public const int END_INDEX = 2;

		public override AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.FreeText;
			}
		}

		#region member variables
		//Old Properties---------------
		private JustificationEnu m_eOldJustification;
		/// <summary>
		/// m_fOldSize, m_sOldFont and m_oOldFontColor hold the font size, font resource name and
		/// fill color taken from the DA string. m_oOldFontColor also serves as the stroke color for
		/// the border and leader line, exposed as LineColor.
		/// </summary>
		private float m_fOldSize;
		private string m_sOldFont;
		/// <summary>
		/// Set by ParseData when DA uses the Helv font while DS names Arial; in that case every
		/// Arial in DS is rewritten to Helvetica.
		/// </summary>
		private bool m_bRule15;
		/// <summary>
		/// Style string read from DS, or a default when DS is absent; RebuildData replaces it with
		/// the rich text's current style before writing DS.
		/// </summary>
		private string m_sDefaultStyle;
		/// <summary>
		/// DA string. On read its square brackets are stripped so the content parser accepts it; on
		/// rebuild RefreshZeroData regenerates it from the font color and default font.
		/// </summary>
		private string m_sOldAppearance;
		private Color m_oOldFontColor;
		//------------------------------
		private RectangleF m_oRect;
		/// <summary>
		/// True when a leader line is drawn. ReanchorCallout, RefreshRegion, BuildPDFContent,
		/// RebuildData and DrawNoApStream all skip callout work while it is false.
		/// </summary>
		private bool m_bCallout;
		/// <summary>
		/// Point where the leader meets the box. CalculateKnee keeps it on the middle of one side
		/// of m_oRect.
		/// </summary>
		private PointF m_ptCalloutEnd;
		/// <summary>
		/// Bend of the leader. Every start point draws its own segment to this point, and the end
		/// connects to it.
		/// </summary>
		private PointF m_ptCalloutKnee;
		/// <summary>
		/// The first entry is the arrow start written to CL; any further entries are written to
		/// CLEx. Each entry gets a line end drawn where it lies.
		/// </summary>
		private List<PointF> m_lstCalloutStartPoints;
		private FreeTextTypeEnu m_oFreeTextType;
		private FreeTextShapeEnu m_eShape;
		private FlagDirectionEnu m_eFlagDirection;
		private BSIFlagItem m_oFlagItem;
		/// <summary>
		/// When true the text stays on one line with an automatic font size; flags force it on.
		/// </summary>
		private bool m_bAutosize;
		/// <summary>
		/// Display-space handles that mirror the knee and start points. DefineControlPoints creates
		/// them lazily, and ControlPointDataRelease clears them. MoveControlPoint relies on the
		/// start handles being index-aligned with m_lstCalloutStartPoints.
		/// </summary>
		private ControlPoint m_cpCalloutKnee;
		private List<ControlPoint> m_cpCalloutStart;
		private LineEndEnum m_eLineEnd;
		private float m_fLineEndScale;
		private Color m_cLineEndColor;
		/// <summary>
		/// Fill alpha, kept apart from the stroke opacity; when the two are equal, FillOpacity is
		/// left out of the dictionary.
		/// </summary>
		private float m_fOpacityFill;
		/// <summary>
		/// One-shot request set by AutosizeTextBox. It makes BuildPDFContent run BestFit in
		/// forced-resize mode even for autosize boxes, and is cleared after that build.
		/// </summary>
		private bool m_bRefreshTextRequested;
		/// <summary>
		/// Set when ParseData consumed a TempBBox. It makes the next BuildPDFContent skip BestFit
		/// once, so the restored rectangle is not resized again.
		/// </summary>
		private bool m_bRefreshForAutosizeText;
		/// <summary>
		/// Text parsed from the existing appearance. RefreshRegion uses it to make grouped,
		/// borderless, unfilled annotations clickable only on their glyphs.
		/// </summary>
		private PDFTextData m_oPTD;
		private Region m_oRegion;
		/// <summary>
		/// Scale at which m_oRegion was built. GetSelectableRegion rebuilds the region only when
		/// asked for a different scale.
		/// </summary>
		private float m_fRegionScale;
		private BSISequenceItem m_oSequenceItem;
		/// <summary>
		/// Position within the sequence; -1 when no sequence is linked.
		/// </summary>
		private int m_iSequenceIndex;
		#region Handlers
		/// <summary>
		/// Signature shared by the shape handlers, each of which either adds a path for the text
		/// rectangle or only extends the content bounds; HandleShape picks which one to call.
		/// </summary>
		private delegate void HandlerShape(PDFContentBuilder pPCB, RectangleF pTextRect);
		/// <summary>
		/// Cached delegates for the static circle and triangle path builders, created the first
		/// time BuildPDFContent needs them.
		/// </summary>
		private static HandlerShape m_hStrokeCircle;
		private static HandlerShape m_hStrokeTriangle;
		#endregion
		#endregion

		#region construct
		/// <summary>
		/// Wraps an existing dictionary. Only the refresh request flag is set here; the other
		/// fields are filled when ParseData reads the dictionary.
		/// </summary>
		internal AnnotationFreeText(Document pDoc, Page pParent, PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
		{
			m_bRefreshTextRequested = false;
		}

		/// <summary>
		/// Starts a new annotation of the given kind with a rectangle shape, no callout and no line
		/// end, then lets DefaultTypes add the values that depend on the kind.
		/// </summary>
		internal AnnotationFreeText(Document pDoc, Page pParent, FreeTextTypeEnu pTypeEnu)
			: base(pDoc, pParent)
		{
			m_oFreeTextType = pTypeEnu;
			m_eShape = FreeTextShapeEnu.Rectangle;

			m_bCallout = false;
			m_ptCalloutEnd = PointF.Empty;
			m_ptCalloutKnee = PointF.Empty;
			m_lstCalloutStartPoints = null;
			m_cpCalloutKnee = null;
			m_cpCalloutStart = null;

			m_eLineEnd = LineEndEnum.None;
			m_fLineEndScale = 0;

			// Callout and typewriter kinds set the document's LineWidth to 1.6; the other kinds
			// leave it unchanged.
			switch (m_oFreeTextType)
			{
				case FreeTextTypeEnu.FreeTextCallout:
				case FreeTextTypeEnu.FreeTextTypewriter:
					{
						m_oDoc.LineWidth = 1.6f;
						break;
					}
			}

			m_bRefreshTextRequested = false;

			DefaultTypes();
		}

		/// <summary>
		/// Callouts get IT FreeTextCallout and a placeholder leader from (0,0) through knee (50,50)
		/// to end (100,50); typewriters get only their IT name; flags turn autosize on.
		/// DefineControlPoints calls this again for a callout whose callout flag has been cleared.
		/// </summary>
		private void DefaultTypes()
		{
			switch (m_oFreeTextType)
			{
				case FreeTextTypeEnu.FreeTextCallout:
					m_sIT = "FreeTextCallout";
					m_bCallout = true;
					m_lstCalloutStartPoints = new List<PointF>();
					m_lstCalloutStartPoints.Add(new PointF(0, 0));
					m_ptCalloutKnee = new PointF(50, 50);
					m_ptCalloutEnd = new PointF(100, 50);
					break;

				case FreeTextTypeEnu.FreeTextTypewriter:
					m_sIT = "FreeTextTypeWriter";
					break;

				case FreeTextTypeEnu.FreeTextFlag:
					m_oFreeTextType = FreeTextTypeEnu.FreeTextFlag;
					m_bAutosize = true;
					break;
			}
		}
		#endregion



		#region Overrides

		/// <summary>
		/// Places an annotation built in unrotated coordinates at pPoint on a page that may be
		/// rotated. Callouts compute their own geometry and return early; the other kinds swap
		/// their rectangles on 90/270 pages and then move.
		/// </summary>
		public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
		{
			int rotate = this.Page.Rotate;
			
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
			{
				Edit();

				float width = m_oRect.Width;
				float height = m_oRect.Height;
				// In a single placement the leader is rebuilt from pPoint. The start sits at
				// pPoint, and the knee, end and box are offset by the CALLOUT constants in a
				// direction chosen by the page rotation.
				if (!pMultiSelect)
				{
					m_bCallout = true;
					m_lstCalloutStartPoints = new List<PointF>();

					switch (rotate % 360)
					{
						// Unrotated example: pPoint (100,100) gives a knee at (163,226), an end at
						// (226,226), and a box with X 226 and Y of 226 minus half the current
						// width, keeping its size.
						default:
						case 0:
							m_lstCalloutStartPoints.Add(new PointF(pPoint.X, pPoint.Y));
							m_ptCalloutKnee = new PointF(pPoint.X + CALLOUT_WIDTH * .5f, pPoint.Y + CALLOUT_HEIGHT);
							m_ptCalloutEnd = new PointF(pPoint.X + CALLOUT_WIDTH, pPoint.Y + CALLOUT_HEIGHT);
							m_oRect = new RectangleF(pPoint.X + CALLOUT_WIDTH, pPoint.Y + CALLOUT_HEIGHT - (width / 2), width, height);
							break;
						case 90:
							m_lstCalloutStartPoints.Add(new PointF(pPoint.X, pPoint.Y));
							m_ptCalloutKnee = new PointF(pPoint.X - CALLOUT_WIDTH, pPoint.Y + CALLOUT_WIDTH * .5f);
							m_ptCalloutEnd = new PointF(pPoint.X - CALLOUT_WIDTH, pPoint.Y + CALLOUT_HEIGHT);
							m_oRect = new RectangleF(pPoint.X - CALLOUT_WIDTH - (height / 2), pPoint.Y + CALLOUT_HEIGHT, height, width);
							break;
						case 180:
							m_lstCalloutStartPoints.Add(new PointF(pPoint.X, pPoint.Y));
							m_ptCalloutKnee = new PointF(pPoint.X - CALLOUT_WIDTH * .5f, pPoint.Y - CALLOUT_WIDTH);
							m_ptCalloutEnd = new PointF(pPoint.X - CALLOUT_WIDTH, pPoint.Y - CALLOUT_WIDTH);
							m_oRect = new RectangleF(pPoint.X - width - CALLOUT_WIDTH, pPoint.Y - CALLOUT_WIDTH - (height / 2), width, height);
							break;
						case 270:
							m_lstCalloutStartPoints.Add(new PointF(pPoint.X, pPoint.Y));
							m_ptCalloutKnee = new PointF(pPoint.X + CALLOUT_WIDTH, pPoint.Y - CALLOUT_WIDTH * .5f);
							m_ptCalloutEnd = new PointF(pPoint.X + CALLOUT_WIDTH, pPoint.Y - CALLOUT_HEIGHT);
							m_oRect = new RectangleF(pPoint.X + CALLOUT_HEIGHT - (height / 2), pPoint.Y - width - CALLOUT_WIDTH, height, width);
							break;
					}
					// ReanchorCallout then snaps the knee and end onto the box side that faces the
					// knee, before the rebuild.
					ReanchorCallout();
					Rebuild();
				}
				else
				{
					// In a multi-selection the existing end, knee and box corners are translated
					// by pPoint and rotated about the outer box origin, which keeps the callout's
					// shape relative to the group.
					PointF[] rect = new PointF[5];
					rect[0] = m_ptCalloutEnd;
					rect[1] = m_ptCalloutKnee;
					rect[2] = m_oRect.Location;
					rect[3] = new PointF(m_oRect.X + m_oRect.Width, m_oRect.Y + m_oRect.Height);

					Matrix transform = new Matrix();
					transform.Translate(pPoint.X, pPoint.Y);
					transform.RotateAt(rotate, m_rRectBox.Location);

					GraphicUtil.TransformPoints(transform, rect);
					m_ptCalloutEnd = rect[0];
					m_ptCalloutKnee = rect[1];
					GraphicUtil.TransformPoints(transform, m_lstCalloutStartPoints);
					// The rectangle is rebuilt from its two transformed corners, so a rotation
					// that swaps their order still gives a valid rectangle.
					m_oRect = PDFRectangle.GetRectangle(rect[2], rect[3]);

					Rebuild();
					return;
				}
				return;
			}


			// On 90 or 270 pages the rectangles are rotated. Flags first recompute the outer box:
			// the bounds of their arrow outline are inflated by 4.5 plus the border width (1 when
			// there is no border), rotated by -m_fRotation about their center, and bounded again.
			if (rotate % 180 == 90)
			{
				if (m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag)
				{
					PointF[] before = Get90Rect(m_oRect);
					RectangleF beforeBox = GraphicUtil.FindBoundingBoxPoints(before);
					
					float border = m_fBorderWidth;

					if(border == 0)
						border = 1;

					beforeBox.Inflate(4.5f + border, 4.5f + border);

					PointF[] afterLine = PDFRectangle.RectangleFToPointFArray(beforeBox);

					float rotatePointX = beforeBox.X + (beforeBox.Width / 2);
					float rotatePointY = beforeBox.Y + (beforeBox.Height / 2);

					Matrix imageRotate = new Matrix();
					imageRotate.Translate(rotatePointX, rotatePointY);
					imageRotate.Rotate(-m_fRotation);
					imageRotate.Translate(-rotatePointX, -rotatePointY);

					GraphicUtil.TransformPoints(imageRotate, afterLine);

					m_rRectBox = GraphicUtil.FindBoundingBoxPoints(afterLine);
				}

				m_oRect = PDFRectangle.Rotate(m_oRect, rotate, true);
				m_rRectBox = PDFRectangle.Rotate(m_rRectBox, rotate, true);
			}

			MoveToAdjustRotation(pPoint);
		}

		/// <summary>
		/// Undoes a placement into unrotated coordinates. For 90/270 original rotations both
		/// rectangles swap X with Y and width with height, and RD and Rect are rewritten. Flags
		/// placed at 180 or 270 then shift X by half their height: to the right for Left flags, to
		/// the left for Right flags.
		/// </summary>
		public override void Normalize(int pOriginalRotation,bool pMultiSelect)
		{
			if (!pMultiSelect || m_oFreeTextType != FreeTextTypeEnu.FreeTextCallout)
			{
				if (pOriginalRotation % 180 == 90)
				{
					float width = m_oRect.Height;
					m_oRect.Height = m_oRect.Width;
					m_oRect.Width = width;

					width = m_oRect.X;
					m_oRect.X = m_oRect.Y;
					m_oRect.Y = width;

					width = m_rRectBox.Height;
					m_rRectBox.Height = m_rRectBox.Width;
					m_rRectBox.Width = width;

					width = m_rRectBox.X;
					m_rRectBox.X = m_rRectBox.Y;
					m_rRectBox.Y = width;

					RecalculateTextDescent();
				}
				if (m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag)
				{
					float height = m_oRect.Height / 2;

					if (pOriginalRotation == 180 || pOriginalRotation == 270)
					{
						if (m_eFlagDirection == FlagDirectionEnu.Left)
						{
							m_oRect.X += height;
						}
						else
						{
							m_oRect.X -= height;
						}
						
					}
				}
			}

			// A single callout is rebuilt in a fixed layout with the box at X 50. For a box 40
			// high, half the height (20) is not above 25, so the total height becomes 45: start
			// (0,0), knee (25,25), end (50,25), box Y 5, outer box (0,0,width+50,45).
			if (!pMultiSelect && m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
			{
				float calloutEndX = 50f;
				float calloutEndY = 25f;

				float calloutHeight = m_oRect.Height/2;
				float newHeightToUse = calloutHeight > calloutEndY ? m_oRect.Height : calloutHeight + calloutEndY;

				m_sIT = "FreeTextCallout";
				m_bCallout = true;
				m_lstCalloutStartPoints = new List<PointF>();
				m_lstCalloutStartPoints.Add(new PointF(0, newHeightToUse - calloutHeight - calloutEndY));
				m_ptCalloutKnee = new PointF(calloutEndY, newHeightToUse - calloutHeight);
				m_ptCalloutEnd = new PointF(calloutEndX, newHeightToUse - calloutHeight);
				m_oRect.Location = new PointF(calloutEndX, newHeightToUse - m_oRect.Height);
				m_rRectBox.Location = new PointF(0, 0);
				m_rRectBox.Width = m_oRect.Width + calloutEndX;
				m_rRectBox.Height = newHeightToUse;
			}
			else if (pMultiSelect && m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
			{
				// In a multi-selection the points are rotated back by the original rotation, and a
				// translation shifts them by the outer box width or height (or both at 180) so the
				// result lines up with the outer box origin.
				Edit();

				PointF[] rect = new PointF[5];
				rect[0] = m_ptCalloutEnd;
				rect[1] = m_ptCalloutKnee;
				rect[2] = m_oRect.Location;
				rect[3] = new PointF(m_oRect.X + m_oRect.Width, m_oRect.Y + m_oRect.Height);

				Matrix transform = new Matrix();
				switch (pOriginalRotation % 360)
				{
					case 90:
                        transform.Translate(0, m_rRectBox.Width);
						break;
					case 180:
						transform.Translate(m_rRectBox.Width, m_rRectBox.Height);
						break;
					case 270:
                        transform.Translate(m_rRectBox.Height, 0);
						break;
					default:
						break;
				}

				transform.Rotate(-pOriginalRotation);
				transform.Translate(-m_rRectBox.Location.X, -m_rRectBox.Location.Y);
				GraphicUtil.TransformPoints(transform, rect);
				m_ptCalloutEnd = rect[0];
				m_ptCalloutKnee = rect[1];
				GraphicUtil.TransformPoints(transform, m_lstCalloutStartPoints);
				m_oRect = PDFRectangle.GetRectangle(rect[2], rect[3]);

				Rebuild();
				return;
			}
			else
			{
				// Plain, typewriter and flag annotations just move their outer box to the origin.
				MoveTo(PointF.Empty, pMultiSelect, true);
			}
		}
		#endregion




		#region member functions

		/// <summary>
		/// Copies this class's keys into pDict before the base adds its own. DA is skipped when
		/// comparing; RD, CL, CLEx and TempBBox are added only with IncludeDrawingData; Sequence is
		/// added only with ForExport.
		/// </summary>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			// Q
			SetOtherDataForSet(pDict, "Q");

            if ((pGetDataFlgs & GetDataFlgs.ForCompare) != GetDataFlgs.ForCompare)
            {
                // DA
                SetOtherDataForSet(pDict, "DA");
            }

			// IT
			SetOtherDataForSet(pDict, "IT");

			// Shape
			SetOtherDataForSet(pDict, "Shape");
            
			// DS
			SetOtherDataForSet(pDict, "DS");

			// TempBBox carries the current appearance box. ParseData can then use it as the base
			// for the rectangle and skip one BestFit.
			if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
			{
				// RD
				SetOtherDataForSet(pDict, "RD");

				// CL
				SetOtherDataForSet(pDict, "CL");

				// CLEx
				SetOtherDataForSet(pDict, "CLEx");

                // TempBBox
                pDict["TempBBox"] = PDFRectangle.RectangleFToArray(m_rAPBBox);


                // scale back callout if exporting
                if (pGetDataFlgs.HasFlag(GetDataFlgs.ForExport))
                {
                    // RebuildData stores CL and CLEx divided by UserUnit, so an export multiplies
                    // each number in pDict back; with UserUnit 2, a stored 50 becomes 100.
                    PDFArray calloutPts = pDict["CL"] as PDFArray;
                    if (calloutPts != null)
                    {
                        foreach (PDFObject pt in calloutPts)
                        {
                            (pt as PDFNumber).ValueFloat *= UserUnit;
                        }
                    }

                    calloutPts = pDict["CLEx"] as PDFArray;
                    if (calloutPts != null)
                    {
                        foreach (PDFObject pt in calloutPts)
                        {
                            (pt as PDFNumber).ValueFloat *= UserUnit;
                        }
                    }
                }
			}

			// LE
			SetOtherDataForSet(pDict, "LE");

			// LES
			SetOtherDataForSet(pDict, "LES");

			// LEIC
			SetOtherDataForSet(pDict, "LEIC");

			// FillOpacity
			SetOtherDataForSet(pDict, "FillOpacity");

			// A Flag entry goes into pDict as null, not as the reference to the catalog's flag
			// item.
			if (bmc.ContainsKey("Flag"))
			{
				pDict["Flag"] = PDFNull.PDF_NULL;
			}

			// FlagDirection
			SetOtherDataForSet(pDict, "FlagDirection");

			// Sequence
			if ((pGetDataFlgs & GetDataFlgs.ForExport) == GetDataFlgs.ForExport)
			{
				SetOtherDataForSet(pDict, "Sequence");
			}

			// Autosize
			SetOtherDataForSet(pDict, "Autosize");

			return base.GetData(pDict, pGetDataFlgs);
		}

		/// <summary>
		/// Copies the same keys, plus Flag, Sequence and TempBBox, from pDict for a rebuild; the
		/// base class then handles its own keys.
		/// </summary>
		internal override void SetData(PDFDictionary pDict)
		{
			// Q
			SetOtherDataForRebuild(pDict, "Q");

			// DA
			SetOtherDataForRebuild(pDict, "DA");

			// IT
			SetOtherDataForRebuild(pDict, "IT");

			// Shape
			SetOtherDataForRebuild(pDict, "Shape");
            
			// DS
			SetOtherDataForRebuild(pDict, "DS");

			// RD
			SetOtherDataForRebuild(pDict, "RD");

			// CL
			SetOtherDataForRebuild(pDict, "CL");

			// CLEx
			SetOtherDataForRebuild(pDict, "CLEx");

			// LE
			SetOtherDataForRebuild(pDict, "LE");

			// LES
			SetOtherDataForRebuild(pDict, "LES");

			// LEIC
			SetOtherDataForRebuild(pDict, "LEIC");

			// FillOpacity
			SetOtherDataForRebuild(pDict, "FillOpacity");

            // TempBBox
            SetOtherDataForRebuild(pDict, "TempBBox");

			SetOtherDataForRebuild(pDict, "Flag");

			// FlagDirection
			SetOtherDataForRebuild(pDict, "FlagDirection");

			// Sequence
			SetOtherDataForRebuild(pDict, "Sequence");

			// Autosize
			SetOtherDataForRebuild(pDict, "Autosize");

			base.SetData(pDict);
		}

		/// <summary>
		/// Adds the move handle for the text box. Callouts also get one knee handle and one handle
		/// per start point, all mapped to display space with ThroughTheAAMatrix; handles that
		/// already exist are moved rather than recreated.
		/// </summary>
		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
			pCPD.DefineMoveControlPoint(m_oRect);

			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
			{
				if (!m_bCallout)
					DefaultTypes();
				PointF point = ThroughTheAAMatrix(m_ptCalloutKnee);
				if (m_cpCalloutKnee == null)
				{
					m_cpCalloutKnee = new ControlPoint(this, point, ControlPoint.CursorTypeEnum.Default);
					pCPD.ControlPoints.Add(m_cpCalloutKnee);
				}
				else
				{
					m_cpCalloutKnee.PointF = point;
				}


				// The start handles are rebuilt whenever their count no longer matches the start
				// points, and the old ones are removed from pCPD first, so MoveControlPoint can
				// find a point by its handle's index.
				if (m_cpCalloutStart == null || m_cpCalloutStart.Count != m_lstCalloutStartPoints.Count)
				{
					if (m_cpCalloutStart != null)
					{
						foreach (ControlPoint cp in m_cpCalloutStart)
						{
							pCPD.ControlPoints.Remove(cp);
						}
					}
					m_cpCalloutStart = new List<ControlPoint>();
					ControlPoint temp;
                    foreach (PointF thing in m_lstCalloutStartPoints)
					{
						temp = new ControlPoint(this, ThroughTheAAMatrix(thing));
						m_cpCalloutStart.Add(temp);
						pCPD.ControlPoints.Add(temp);
					}
				}
				else
				{
					for (int i = 0; i < m_lstCalloutStartPoints.Count; i++)
						m_cpCalloutStart[i].PointF = ThroughTheAAMatrix(m_lstCalloutStartPoints[i]);
				}
			}
			base.DefineControlPoints(pCPD, pResetAnchor);
		}

        /// <summary>
        /// Dropping the callout handles makes DefineControlPoints recreate them for the next
        /// control point set.
        /// </summary>
        protected override void ControlPointDataRelease()
        {
            base.ControlPointDataRelease();
            m_cpCalloutStart = null;
            m_cpCalloutKnee = null;
        }

		/// <summary>
		/// For callouts and flags the rotation handle sits ROTATION_STEM_LENGTH along the normal
		/// from the midpoint of one edge of the display-space appearance box. The page rotation
		/// chooses which pair of corners forms that edge; the other kinds use the base placement.
		/// </summary>
		protected override void DefineControlPointRotation(ControlPointData pCPD, bool pForceAdd)
		{
			switch (m_oFreeTextType)
			{
				case FreeTextTypeEnu.FreeTextCallout:
				case FreeTextTypeEnu.FreeTextFlag:
					PointF[] rect = PDFRectangle.RectangleFToPointFArray(m_rAPBBox);
					ThroughTheAAMatrix(rect);

					PointF p1 = PointF.Empty;
					PointF p2 = PointF.Empty;

					switch (m_oPage.Rotate % 360)
					{
						default:
						case 0:
							p1 = rect[3];
							p2 = rect[2];
							break;

						case 90:
							p1 = rect[0];
							p2 = rect[3];
							break;

						case 180:
							p1 = rect[1];
							p2 = rect[0];
							break;

						case 270:
							p1 = rect[2];
							p2 = rect[1];
							break;
					}

					PointF midPoint = GraphicUtil.MidPoint(p1, p2);
					PointF normal = GraphicUtil.GetNormalFromLine(midPoint, p1, ControlPoint.ROTATION_STEM_LENGTH);

					// The rotation handle is created and added once; after that it is only moved,
					// unless pForceAdd asks for it to be added to the list again.
					if (pCPD.ControlPointRotation == null)
					{
						pCPD.ControlPointRotation = new ControlPoint(this, normal,
							ControlPoint.TypeEnum.Rotate, ControlPoint.CursorTypeEnum.Rotate);
						pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
					}
					else
					{
						pCPD.ControlPointRotation.PointF = normal;

						if (pForceAdd)
						{
							pCPD.ControlPoints.Add(pCPD.ControlPointRotation);
						}
					}
					break;

				default:
					base.DefineControlPointRotation(pCPD, false);
					break;

			}
		}

		/// <summary>
		/// For callouts the RotationBoxJoinPoint depend on the callout, not the rotation, of the page.
		/// This applies to arrows as well.
		/// </summary>
		public override PointF RotationBoxJoinPoint
		{
			// Returns the same edge midpoint that DefineControlPointRotation uses, so the rotation
			// stem starts exactly where its handle's normal was taken.
			get
			{
				switch (m_oFreeTextType)
				{
					case FreeTextTypeEnu.FreeTextCallout:
					case FreeTextTypeEnu.FreeTextFlag:
						PointF[] rect = PDFRectangle.RectangleFToPointFArray(m_rAPBBox);
						ThroughTheAAMatrix(rect);

						PointF p1 = PointF.Empty;
						PointF p2 = PointF.Empty;

						switch (m_oPage.Rotate % 360)
						{
							default:
							case 0:
								p1 = rect[3];
								p2 = rect[2];
								break;

							case 90:
								p1 = rect[0];
								p2 = rect[3];
								break;

							case 180:
								p1 = rect[1];
								p2 = rect[0];
								break;

							case 270:
								p1 = rect[2];
								p2 = rect[1];
								break;
						}

						return GraphicUtil.MidPoint(p1, p2);

					default:
						return base.RotationBoxJoinPoint;
				}
			}
		}

		public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
		{
			// Scale handles of a group go to the base. Otherwise a start or knee handle moves only
			// its own point, converted back from display space; any other handle resizes the box
			// and carries the end and knee along.
			if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
                base.MoveControlPoint(pControlPoint, pPoint);
            else
            {
                Edit();

                if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
                {
                    ControlPointData cpd = ControlPointData;
                    int index = m_cpCalloutStart.IndexOf(pControlPoint);
                    if (index >= 0)
                    {
                        m_lstCalloutStartPoints[index] = BackThroughTheAAMatrix(pPoint);
                        cpd.AnchorPoint = ControlPointDefaultAnchor;
                    }
                    else
                    {
                        if (pControlPoint == m_cpCalloutKnee)
                        {
                            m_ptCalloutKnee = BackThroughTheAAMatrix(pPoint);
                            cpd.AnchorPoint = ControlPointDefaultAnchor;
                        }
                        else
                        {
                            // Notes which side of the box the end currently lies on by comparing
                            // it with the stretch handles, so that after the resize the end can be
                            // put back on the middle of that same side. Side 0 is left, 1 right, 2
                            // top at Y+Height and 3 bottom at Y.
                            int side = 0;

                            //figure out closest point for rectangle
                            if (PDFUtil.ComparePoint(BackThroughTheAAMatrix(cpd.ControlPointStretchLeft.PointF), m_ptCalloutEnd))
                                side = 0;
                            else if (PDFUtil.ComparePoint(BackThroughTheAAMatrix(cpd.ControlPointStretchRight.PointF), m_ptCalloutEnd))
                                side = 1;
                            else if (PDFUtil.ComparePoint(BackThroughTheAAMatrix(cpd.ControlPointStretchTop.PointF), m_ptCalloutEnd))
                                side = 2;
                            else if (PDFUtil.ComparePoint(BackThroughTheAAMatrix(cpd.ControlPointStretchBottom.PointF), m_ptCalloutEnd))
                                side = 3;

                            //move rectangle    
                            m_oRect = CalculateNewRectangle(pControlPoint, pPoint);

                            //see which is signinificantly closer and update callout
                            PointF pNewEnd = m_ptCalloutEnd;
                            switch (side)
                            {
                                case 0:
                                    pNewEnd = new PointF(m_oRect.X, m_oRect.Y + (m_oRect.Height / 2f));
                                    break;
                                case 1:
                                    pNewEnd = new PointF(m_oRect.X + m_oRect.Width, m_oRect.Y + (m_oRect.Height / 2f));
                                    break;
                                case 2:
                                    pNewEnd = new PointF(m_oRect.X + (m_oRect.Width / 2f), m_oRect.Y + m_oRect.Height);
                                    break;
                                case 3:
                                    pNewEnd = new PointF(m_oRect.X + (m_oRect.Width / 2f), m_oRect.Y);
                                    break;
                            }


                            //calculate delta 
                            float dX, dY;
                            // The knee moves by the same delta as the end. For example, an end
                            // moving from (200,150) to (220,150) gives dX -20, so the knee also
                            // shifts 20 to the right.
                            dX = m_ptCalloutEnd.X - pNewEnd.X;
                            dY = m_ptCalloutEnd.Y - pNewEnd.Y;

                            //update knee
                            m_ptCalloutKnee = new PointF(m_ptCalloutKnee.X - dX, m_ptCalloutKnee.Y - dY);
                            m_ptCalloutEnd = pNewEnd;
                        }
                    }
                    // Every callout handle move ends with ReanchorCallout, so the end is put back
                    // on the side facing the possibly moved knee.
                    ReanchorCallout();
                }
                else
                {
                    m_oRect = CalculateNewRectangle(pControlPoint, pPoint);
                }

                Rebuild();
            }
		}

		/// <summary>
		/// Function used to recalculate the call out point on any move/size
		/// </summary>
		public void ReanchorCallout()
		{
			// CalculateKnee recomputes the knee and end from the current knee. When the end sits
			// on the bottom stretch handle and the knee would land above the end, the knee is
			// mirrored to the same distance below it.
			if (m_bCallout)
			{
				PointF knee;
				PointF end;
				CalculateKnee(this, m_ptCalloutKnee, out knee, out end);

                if (PDFUtil.ComparePoint(BackThroughTheAAMatrix(ControlPointData.ControlPointStretchBottom.PointF), m_ptCalloutEnd))
                {
                    if (knee.Y > end.Y)
                        knee.Y = end.Y - (knee.Y - end.Y);
                }

				m_ptCalloutKnee = knee;
				m_ptCalloutEnd = end;

				//if callout start is set to knee
				if (m_lstCalloutStartPoints.Count == 1)
				{
					PointF start = m_lstCalloutStartPoints[START_INDEX];
					if (Math.Abs(start.X - m_ptCalloutKnee.X) < 1 && Math.Abs(m_lstCalloutStartPoints[0].Y - m_ptCalloutKnee.Y) < 1)
					{
						if (Math.Abs(m_ptCalloutKnee.X - m_ptCalloutEnd.X) > 1 || Math.Abs(m_ptCalloutKnee.Y - m_ptCalloutEnd.Y) > 1)
						{
							m_ptCalloutKnee = m_ptCalloutEnd;
						}
					}
				}
			}
		}

		/// <summary>
		/// Helper function to calculate the calloutknee and callout end points
		/// </summary>
		public static void CalculateKnee(AnnotationFreeText pAnnFreeText, PointF pPoint, out PointF pKneePoint, out PointF pEndPoint)
		{
			// Classifies the point against the box center: a slope steeper than 1 goes to top or
			// bottom, otherwise to left or right. The end is the middle of the facing side, and
			// the knee keeps the point's coordinate along the other axis. Example: box
			// (0,0,100,40) and point (150,20) give dx 100, dy 0 and slope 0, so position 1
			// applies, with the end at (100,20) and the knee at (150,20).
			RectangleF rect = pAnnFreeText.RectangleF;
			PointF middle = GraphicUtil.FindCenter(rect);
			float dx = pPoint.X - middle.X;
			float dy = pPoint.Y - middle.Y;
			int position = 0;

			//0 = right
			//1 = left
			//2 = top
			//3 = bottom
			if (PDFUtil.CompareFloat(dx, 0))
			{
				if (dy > 0)
					position = 2;
				else
					position = 3;
			}
			else
			{
				float slope = (dy) / (dx);
				if (slope > 1 || slope < (-1))
				{
					if (dy > 0)
						position = 2;
					else
						position = 3;
				}
				else
				{
					if (dx > 0)
						position = 1;
					else
						position = 0;
				}
			}

			// Position 1 (point to the right) puts the end on the right edge, and position 0 puts
			// it on the left edge. Position 2 puts it on the edge at Y+Height, and 3 on the edge
			// at Y.
			switch (position)
			{
				default:
				case 0:
					pKneePoint = new PointF(pPoint.X, rect.Y + rect.Height / 2);
					pEndPoint = new PointF(rect.X, rect.Y + rect.Height / 2);
					break;

				case 1:
					pKneePoint = new PointF(pPoint.X, rect.Y + rect.Height / 2);
					pEndPoint = new PointF(rect.X + rect.Width, rect.Y + rect.Height / 2);
					break;

				case 2:
					pKneePoint = new PointF(rect.X + rect.Width / 2, pPoint.Y);
					pEndPoint = new PointF(rect.X + rect.Width / 2, rect.Y + rect.Height);
					break;
				
				case 3:
					pKneePoint =  new PointF(rect.X + rect.Width / 2, pPoint.Y);
					pEndPoint = new PointF(rect.X + rect.Width / 2, rect.Y);
					break;
			}
		}
		/// <summary>
		/// Sets rectangle x and y
		/// </summary>
		public override PointF LayoutLocation
		{
			set
			{
				// Grouped parents and non-callouts use the base setter. A callout is shifted as a
				// whole so that its default anchor handle lands on the new location; values within
				// LAYOUT_EPSILON of the current location are ignored.
				if (IsGroupedParent)
				{
					base.LayoutLocation = value;
					return;
				}

				if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
				{
					if (GraphicUtil.ComparePoints(value, LayoutLocation, LAYOUT_EPSILON))
						return;

					// The new location goes through the same conversions as the anchor point
					// (flipped axis, page offset, inverse display matrix), so dx and dy are
					// measured in one space.
					PointF newValue = m_oPage.ConvertPointToFlippedAxis(value, true);
					newValue = m_oPage.AddPageOffset(newValue);
					newValue = BackThroughTheAAMatrix(newValue);

					ControlPoint cp = ControlPointDefaultAnchor;
					PointF anchorPoint = BackThroughTheAAMatrix(cp.PointF);

					float dx = newValue.X - anchorPoint.X;
					float dy = newValue.Y - anchorPoint.Y;
					PointF offset = new PointF(m_rRectBox.X + dx, m_rRectBox.Y + dy);
					MoveTo(offset, false, true);
				}
				else
				{
					base.LayoutLocation = value;
				}
			}
		}

		public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			// Moves so the outer box m_rRectBox starts at pPoint: the offset is the old origin
			// minus the target, and it is subtracted from the rectangle. For callouts the knee
			// moves as well, but the start points move only in a multi-selection, so a single move
			// keeps the arrow tip in place and re-aims the leader.
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
			{
				Edit();
				float offsetX = (m_rRectBox.X - pPoint.X);
				float offsetY = (m_rRectBox.Y - pPoint.Y);

				// The non-short-circuit & evaluates both operands; the group center moves only
				// when it is requested and this is a grouped parent.
				if (pMoveGroupCenter & IsGroupedParent)
				{
					m_pGroupCenter = new PointF(m_pGroupCenter.X - offsetX, m_pGroupCenter.Y - offsetY);
				}

				m_oRect = new RectangleF(m_oRect.X - offsetX, m_oRect.Y - offsetY, m_oRect.Width, m_oRect.Height);

				if (!pMultiSelect)
				{
					// The anchor becomes the first start handle, or the knee handle when there are
					// no start handles.
					ControlPointData.AnchorPoint = m_cpCalloutStart.Count > 0 ? m_cpCalloutStart[0] : m_cpCalloutKnee;
				}

				m_ptCalloutKnee = new PointF(m_ptCalloutKnee.X - offsetX, m_ptCalloutKnee.Y - offsetY);

				if (pMultiSelect)
				{
					for (int i = 0; i < m_lstCalloutStartPoints.Count; i++)
					{
						PointF pt = m_lstCalloutStartPoints[i];
						m_lstCalloutStartPoints[i] = new PointF(pt.X - offsetX, pt.Y - offsetY);
					}
				}

				ReanchorCallout();

				Rebuild();
				return;
			}

			Edit();
			float offX = (m_rRectBox.X - pPoint.X);
			float offY = (m_rRectBox.Y - pPoint.Y);

			if (pMoveGroupCenter & IsGroupedParent)
			{
				m_pGroupCenter = new PointF(m_pGroupCenter.X - offX, m_pGroupCenter.Y - offY);
			}

			m_oRect = new RectangleF(m_oRect.X - offX, m_oRect.Y - offY, m_oRect.Width, m_oRect.Height);
			Rebuild();
		}

		public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
		{
			// Maps the box into a scaled and offset group box by scaling its distance from the
			// group origin and adding the offset. Autosize boxes scale both corners; others keep
			// their size and only move their center. Example: scale 2, offset 0, group at (0,0),
			// center (10,10) moves to (20,20).
			Edit();

			if (m_bAutosize)
			{
				PointF topLeft = new PointF((m_oRect.X - pGroupBox.X) * (pScaleX) + (pOffsetX) + pGroupBox.X,
					(m_oRect.Y - pGroupBox.Y) * (pScaleY) + (pOffsetY) + pGroupBox.Y);

				PointF bottomRight = new PointF((m_oRect.X + m_oRect.Width - pGroupBox.X) * (pScaleX) + (pOffsetX) + pGroupBox.X,
					(m_oRect.Y + m_oRect.Height - pGroupBox.Y) * (pScaleY) + (pOffsetY) + pGroupBox.Y);

				m_oRect = PDFRectangle.GetRectangle(topLeft, bottomRight);
			}
			else
			{
				float x = m_oRect.Width / 2;
				float y = m_oRect.Height / 2;
				PointF center = new PointF(m_oRect.X + x, m_oRect.Y + y);

				center = new PointF((center.X - pGroupBox.X) * (pScaleX) + (pOffsetX) + pGroupBox.X,
					(center.Y - pGroupBox.Y) * (pScaleY) + (pOffsetY) + pGroupBox.Y);

				m_oRect = new RectangleF(center.X - x, center.Y - y, m_oRect.Width, m_oRect.Height);
			}

			// Callout starts and the knee get the same mapping, and ReanchorCallout then binds the
			// end to the new box.
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
			{
				for (int i = 0; i < m_lstCalloutStartPoints.Count; i++)
				{
					PointF pt = m_lstCalloutStartPoints[i];
					m_lstCalloutStartPoints[i] = new PointF((pt.X - pGroupBox.X) * (pScaleX) + (pOffsetX) + pGroupBox.X,
						(pt.Y - pGroupBox.Y) * (pScaleY) + (pOffsetY) + pGroupBox.Y);
				}
				m_ptCalloutKnee = new PointF((m_ptCalloutKnee.X - pGroupBox.X) * (pScaleX) + (pOffsetX) + pGroupBox.X,
					(m_ptCalloutKnee.Y - pGroupBox.Y) * (pScaleY) + (pOffsetY) + pGroupBox.Y);
				ReanchorCallout();
			}

			Rebuild();
		}

		#region Selectable Region
		private void RefreshRegion(float pScale)
		{
			// Rebuilds the hit region for pScale and disposes of the previous one; a scale of 0 or
			// below leaves no region at all. The outline follows the shape, is mapped to display
			// space, and then cloudy bumps and callout bands are added to it.
			m_fRegionScale = pScale;
			if (m_oRegion != null)
			{
				m_oRegion.Dispose();
				m_oRegion = null;
			}

			if (pScale <= 0)
				return;

			PointF[] textRect;

			switch (m_eShape)
			{
				default:
				case FreeTextShapeEnu.Rectangle:
					textRect = PDFRectangle.RectangleFToPointFArray(m_oRect);
					break;
				// A polygon of 17 points whose first and last points coincide. Its radius runs
				// from the center to a rectangle corner, so it encloses the whole rectangle.
				case FreeTextShapeEnu.Circle:
					{
						const int NUM_PTS = 16;
						const float ANGLE_INCREMENT = (float)(Math.PI * 2 / (NUM_PTS));
						PointF center = GraphicUtil.FindCenter(m_oRect);
						float radius = GraphicUtil.LineLength(center.X, center.Y, m_oRect.X, m_oRect.Y);
						double angle = 0;
						textRect = new PointF[NUM_PTS + 1];
						for (int i = 0; i <= NUM_PTS; i++)
						{
							textRect[i] = new PointF(center.X + (float)(Math.Cos(angle) * radius),
													 center.Y + (float)(Math.Sin(angle) * radius));
							angle += ANGLE_INCREMENT;
						}
						break;
					}
				case FreeTextShapeEnu.Triangle:
					textRect = GraphicUtil.GetBoundingTriangle(m_oRect, true);
					break;
			}

			ThroughTheAAMatrix(textRect);

			GraphicsPath p = null;


			// Grouped annotations with no border, a transparent fill, parsed text and non-empty
			// contents are hit only where the glyphs of their text commands lie, not across the
			// whole box.
			if (IsGrouped && PDFUtil.CompareFloat(m_fBorderWidth, 0)
				&& IsColorTransparent(m_oColor)
				&& m_oPTD != null && m_sContents != null
				&& m_sContents.Length > 0)
			{
				//-FreeText with No Border, No Fill, and a FormObject
				//Recalculate m_oRegion's m_rePTDandBBox Location

				m_oRegion = new Region();
				m_oRegion.MakeEmpty();


				if (m_oPTD != null)
				{
					for (TextCommand.APDFTextCommand pExecTrans = m_oPTD.FirstCommand; pExecTrans != null; pExecTrans = pExecTrans.Next)
					{
						pExecTrans.Union(m_oRegion);
					}
				}


				//Using the FormTransformMatrix that the PDFTextDatas GraphicsPaths were created in
				//Transform m_oRegion so that it is relative to the Form's BBox.
				//m_rePTDandBBox.RectangleF is expected to be relative to the Form's BBox
				PDFContent pcontParent = Content;
				// The glyph region is built in form space; the form's transform matrix is applied
				// to it when the annotation has content.
				if (pcontParent != null)
				{
					FormObject formObject = pcontParent.DocObject as FormObject;

					Matrix m_rePTDandBBoxArea = formObject.GetFormTransformMatrix();
					m_oRegion.Transform(m_rePTDandBBoxArea);
				}
			}
			else
			{
				// Otherwise the outline points become one closed figure. The loop stops one short
				// because each step joins a point to the next.
				p = new GraphicsPath();
				for (int i = 0; i < textRect.Length - 1; ++i)
				{
					PointF p1, p2;
					p1 = textRect[i];
					p2 = textRect[i + 1];
					p.AddLine(p1, p2);
				}
				p.CloseFigure();
				m_oRegion = new Region(p);
				p.Dispose();
			}

			if (IsCloudy)
			{
				float radius;
				// Circles around the cloudy border's vertex midpoints are added to the region.
				PointF[] midPts = GetVertexMids(textRect, m_fBorderEffectIntensity, m_bBorderEffectInverted, out radius, false);
				p = new GraphicsPath();
				foreach (PointF pt in midPts)
				{
					// the purpose of this is to increase the clickable area of this shape.  we now
					// build the selectable region from the show points as well as from these added
					// circles, which will fill up some of the gaps.
					p.AddEllipse(pt.X - radius, pt.Y - radius, radius * 2, radius * 2);
				}
				m_oRegion.Union(p);
				p.Dispose();
			}

			//THIS is the line that adds in the selectable arrow region.
			if (m_bCallout)
			{
				// Each leader segment adds a band around the line, sized from the border width (1
				// when there is no border) and pScale: first the knee to the end, then each start
				// to the knee.
				float borderWidth = m_fBorderWidth;

				if (borderWidth == 0)
					borderWidth = 1;

				PointF knee = ThroughTheAAMatrix(m_ptCalloutKnee);

				Region reg = GraphicUtil.GetSelectableRegionFromLine(knee, ThroughTheAAMatrix(m_ptCalloutEnd), borderWidth, pScale);
				m_oRegion.Union(reg);
				reg.Dispose();

				foreach (PointF pt in m_lstCalloutStartPoints)
				{
					reg = GraphicUtil.GetSelectableRegionFromLine(ThroughTheAAMatrix(pt), knee, borderWidth, pScale);
					m_oRegion.Union(reg);
					reg.Dispose();
				}
			}
		}

		public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
		{
			// Returns the cached region, rebuilding it first when pScale differs from the scale it
			// was built for.
			if (!PDFUtil.CompareFloat(m_fRegionScale, pScale))
			{
				RefreshRegion(pScale);
			}
			return m_oRegion;
		}
		#endregion

		public Color TextColor
		{
			get
			{
				return m_oRichText.DefaultColor;
			}
		}

		/// <summary>
		/// Stroke color for the border and leader, stored in the same field that ParseData fills
		/// from the DA fill color.
		/// </summary>
		public Color LineColor
		{
			get
			{
				return m_oOldFontColor;
			}
			set
			{
				m_oOldFontColor = value;
			}
		}

		/// <summary>
		/// The annotation color is the fill of the box, so the interior color simply aliases Color.
		/// </summary>
		public override Color InteriorColor
		{
			get
			{
				return Color;
			}
			set
			{
				Color = value;
			}
		}

		public override Color Color
		{
			get
			{
			    return base.Color;
			}
			set
			{
                // A line end color that matched the old color follows the new one; a line end
                // color that differed is kept.
                if (base.Color.ToArgb() == m_cLineEndColor.ToArgb())
                    m_cLineEndColor = value;
                base.Color = value;
			}
		}


		public override Color FilterColor
		{
			get
			{
				// Flags are filtered by their fill color, and all other kinds by their text color.
				if (m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag)
				{
					return Color;
				}
				else
				{
					return TextColor;
				}
			}
		}

		/// <summary>
		/// The text box itself. Setting it neither rebuilds the appearance nor re-anchors the
		/// callout.
		/// </summary>
		public RectangleF RectangleF
		{
			get
			{
				return m_oRect;
			}

			set
			{
				m_oRect = value;
			}
		}

		public FreeTextTypeEnu FreeTextType
		{
			get
			{
				return m_oFreeTextType;
			}
		}

		public bool HasCallout
		{
			get
			{
				return m_bCallout;
			}
		}

		/// <summary>
		/// Callout end point.
		/// </summary>
		public PointF CalloutEnd
		{
			get
			{
				return m_ptCalloutEnd;
			}

			set
			{
				m_ptCalloutEnd = value;
			}
		}

		/// <summary>
		/// Callout knee point.
		/// </summary>
		public PointF CalloutKnee
		{
			get
			{
				return m_ptCalloutKnee;
			}

			set
			{
				m_ptCalloutKnee = value;
			}
		}

		/// <summary>
		/// Holds the callout start points.  Should contain either 1 or 2 points.
		/// </summary>
		public List<PointF> CalloutStartPoints
		{
			get { return m_lstCalloutStartPoints; }
		}

		/// <summary>
		/// Returns the corners of the text box, sized by GetRect for the given rotation and scales,
		/// then mapped to display space.
		/// </summary>
		public PointF[] GetBoundingPathTextArea(int pDocRotation, float pScale, float pBaseScale)
		{
			RectangleF boxNoBorder = GetRect(m_oRect, pDocRotation, pScale, pBaseScale);
			PointF[] boxPoints = PDFRectangle.RectangleFToPointFArray(boxNoBorder);
			ThroughTheAAMatrix(boxPoints);
			return boxPoints;
		}


		/// <summary>
		/// Expects at least three points, in the order start, knee, end. Any extra start points are
		/// replaced by the first point alone.
		/// </summary>
		public void SetCallout(List<PointF> pCalloutPoints)
		{
			m_bCallout = true;
			m_ptCalloutEnd = pCalloutPoints[2];
			m_ptCalloutKnee = pCalloutPoints[1];
			m_lstCalloutStartPoints = new List<PointF>();
			m_lstCalloutStartPoints.Add(pCalloutPoints[0]);
		}

		public LineEndEnum LineEnd
		{
			get
			{
				return m_eLineEnd;
			}

			set
			{
				m_eLineEnd = value;
			}
		}

		public float LineEndScale
		{
			get
			{
				return m_fLineEndScale;
			}
			set
			{
				m_fLineEndScale = value;
			}
		}

		public Color LineEndColor
		{
			get
			{
				return m_cLineEndColor;
			}
			set
			{
				m_cLineEndColor = value;
			}
		}

		public float OpacityFill
		{
			get
			{
				return m_fOpacityFill;
			}
			set
			{
				m_fOpacityFill = value;
			}
		}

		public FlagDirectionEnu FlagDirection
		{
			get
			{
				return m_eFlagDirection;
			}

			set
			{
				m_eFlagDirection = value;
			}
		}

		public FreeTextShapeEnu Shape
		{
			get
			{
				return m_eShape;
			}

			set
			{
				m_eShape = value;
			}
		}

		#region IControlPointContainer Members

		/// <summary>
		/// Collection of control points that define start of the callout line
		/// </summary>
		public List<ControlPoint> ControlPointsCalloutStart
		{
			get
			{
				return m_cpCalloutStart;
			}
		}

		/// <summary>
		/// Control point that defiones the end of the callout line
		/// </summary>
		public ControlPoint ControlPointCalloutKnee
		{
			get
			{
				return m_cpCalloutKnee;
			}
		}

		#endregion

		/// <summary>
		/// FDF output always includes appearance data for this annotation.
		/// </summary>
		public override bool FDFIncludeAPData
		{
			get			         
			{
				return true;
			}
		}

		public bool Autosize
		{
			get
			{
				return m_bAutosize;
			}
			set
			{
				// Turning autosize on makes the text plain, single-line and automatically sized,
				// and reloads the contents as flat text. If no margin was set, the margin becomes
				// 0 and the box shrinks by 5 on each side. Turning it off brings back multiline
				// rich text with a fixed size and leaves the box as it is.
				if (m_bAutosize != value)
				{
					m_bAutosize = value;
					if (m_bAutosize)
					{
						m_oRichText.SupportRichText = false;
						m_oRichText.Multiline = false;
						m_oRichText.AutoFontSize = true;
						m_oRichText.LoadFlatText(m_sContents);
						if (!m_oRichText.Body.MarginSet)
						{
							m_oRichText.Body.Margin = 0;
							m_oRect.Inflate(-5f, -5f);
						}
					}
					else
					{
						m_oRichText.SupportRichText = true;
						m_oRichText.Multiline = true;
						m_oRichText.AutoFontSize = false;
					}
				}
			}
		}
		
		protected override bool InSpace(Space pSpace)
		{
			// A callout counts as inside a space when its first start point, mapped to display
			// space, is inside it; other annotations use the base test.
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout
				&& m_lstCalloutStartPoints != null
				&& m_lstCalloutStartPoints.Count > 0)
			{
				PointF pt = ThroughTheAAMatrix(m_lstCalloutStartPoints[0]);
				return pSpace.Contains(pt);
			}
			else
			{
				return base.InSpace(pSpace);
			}
		}

		#region Sequence
		public override BSISequenceItem Sequence
		{
			get
			{
				return m_oSequenceItem;
			}
		}

		public BSISequenceItem SequenceNoInherit
		{
			get
			{
				return m_oSequenceItem;
			}
		}

		public override int SequenceIndex
		{
			get
			{
				return m_iSequenceIndex;
			}
		}

		public int SequenceIndexNoInherit
		{
			get
			{
				return m_iSequenceIndex;
			}
		}

		public override bool HasToolchestFeature
		{
			get
			{
				// A linked sequence counts as a toolchest feature on its own.
				if (m_oSequenceItem != null)
					return true;
				return base.HasToolchestFeature;
			}
		}
		#endregion

		public void SetSequence(BSISequenceItem pSequence, int pIndex)
		{
			// Links a sequence at an index and regenerates the contents from it. Passing null
			// clears the index to -1 and leaves the contents unchanged.
			m_oSequenceItem = pSequence;
			if (m_oSequenceItem != null)
			{
				m_iSequenceIndex = pIndex;
				RefreshSequence();
			}
			else
			{
				m_iSequenceIndex = -1;
			}
		}

		public void RefreshSequence()
		{
			if (m_oSequenceItem != null)
			{
				// The contents are replaced with the sequence's formatted value for this index
				// and, when rich text exists, reloaded as flat text.
				m_sContents = m_oSequenceItem.Format(m_iSequenceIndex);
				if (m_oRichText != null)
				{
					m_oRichText.LoadFlatText(m_sContents);
				}
			}
		}

		public void ParseSequence()
		{
			// Reads Index (-1 when absent) and IID from the Sequence dictionary and looks the
			// instance up in the catalog's sequences. If either the sequences or the dictionary is
			// absent, the link is cleared.
			BSISequences sequences = m_oDoc.DocCatalog.BSISequences;
			PDFDictionary dict = bmc["Sequence"] as PDFDictionary;
			if (sequences != null && dict != null)
			{
				PDFNumber nIndex = dict["Index"] as PDFNumber;
				m_iSequenceIndex = (nIndex != null) ? nIndex.ValueInt : -1;
				PDFString sIID = dict["IID"] as PDFString;
				string sInstanceID = (sIID != null) ? sIID.Value : null;
				m_oSequenceItem = sequences.FindInstance(sInstanceID);
			}
			else
			{
				m_oSequenceItem = null;
				m_iSequenceIndex = -1;
			}
		}

		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				// Callouts add line end and line end scale to the default set. Typewriters lack
				// auto font size and vertical alignment. Flags also lack font size, line height,
				// margin and shape. None falls through to the default set.
				switch (m_oFreeTextType)
				{
					case FreeTextTypeEnu.None:
						break;
					case FreeTextTypeEnu.FreeTextCallout:
						{
							return (AnnotationPropertyEnu.Color 
									| AnnotationPropertyEnu.ColorFill 
									| AnnotationPropertyEnu.Opacity 
									| AnnotationPropertyEnu.OpacityFill 
									| AnnotationPropertyEnu.LineWidth
									| AnnotationPropertyEnu.LineStyle 
									| AnnotationPropertyEnu.LineEffect 
									| AnnotationPropertyEnu.LineEnd 
									| AnnotationPropertyEnu.Font 
									| AnnotationPropertyEnu.FontAlignment
									| AnnotationPropertyEnu.Rotation 
									| AnnotationPropertyEnu.ColorFont 
									| AnnotationPropertyEnu.LayoutLocation 
									| AnnotationPropertyEnu.LayoutSize
									| AnnotationPropertyEnu.FontSize
									| AnnotationPropertyEnu.LineHeight
									| AnnotationPropertyEnu.TextMargin
									| AnnotationPropertyEnu.TextShape
									| AnnotationPropertyEnu.AutoFontSize
									| AnnotationPropertyEnu.FontVAlignment
									| AnnotationPropertyEnu.LineEndScale);
						}
					case FreeTextTypeEnu.FreeTextTypewriter:
						{
							return (AnnotationPropertyEnu.Color 
									| AnnotationPropertyEnu.ColorFill 
									| AnnotationPropertyEnu.Opacity 
									| AnnotationPropertyEnu.OpacityFill
									| AnnotationPropertyEnu.LineWidth 
									| AnnotationPropertyEnu.LineStyle
									| AnnotationPropertyEnu.LineEffect
									| AnnotationPropertyEnu.Font 
									| AnnotationPropertyEnu.FontAlignment 
									| AnnotationPropertyEnu.Rotation
									| AnnotationPropertyEnu.ColorFont 
									| AnnotationPropertyEnu.LayoutLocation 
									| AnnotationPropertyEnu.LayoutSize 
									| AnnotationPropertyEnu.FontSize
									| AnnotationPropertyEnu.LineHeight 
									| AnnotationPropertyEnu.TextMargin 
									| AnnotationPropertyEnu.TextShape);
						}
					case FreeTextTypeEnu.FreeTextFlag:
						{
							return (AnnotationPropertyEnu.Color 
									| AnnotationPropertyEnu.ColorFill 
									| AnnotationPropertyEnu.Opacity 
									| AnnotationPropertyEnu.OpacityFill
									| AnnotationPropertyEnu.LineWidth
									| AnnotationPropertyEnu.LineStyle 
									| AnnotationPropertyEnu.LineEffect
									| AnnotationPropertyEnu.Font 
									| AnnotationPropertyEnu.FontAlignment 
									| AnnotationPropertyEnu.Rotation 
									| AnnotationPropertyEnu.ColorFont 
									| AnnotationPropertyEnu.LayoutLocation 
									| AnnotationPropertyEnu.LayoutSize);
						}
				}
				return (AnnotationPropertyEnu.Color 
						| AnnotationPropertyEnu.ColorFill 
						| AnnotationPropertyEnu.Opacity 
						| AnnotationPropertyEnu.OpacityFill 
						| AnnotationPropertyEnu.LineWidth
						| AnnotationPropertyEnu.LineStyle 
						| AnnotationPropertyEnu.LineEffect 
						| AnnotationPropertyEnu.Font 
						| AnnotationPropertyEnu.FontAlignment
						| AnnotationPropertyEnu.Rotation 
						| AnnotationPropertyEnu.ColorFont 
						| AnnotationPropertyEnu.LayoutLocation 
						| AnnotationPropertyEnu.LayoutSize
						| AnnotationPropertyEnu.FontSize
						| AnnotationPropertyEnu.LineHeight
						| AnnotationPropertyEnu.TextMargin
						| AnnotationPropertyEnu.TextShape
						| AnnotationPropertyEnu.AutoFontSize
						| AnnotationPropertyEnu.FontVAlignment);
			}
		}

		protected override string RichTextDefaultStyle
		{
			get { return m_sDefaultStyle; }
		}

		internal bool Rule15
		{
			get { return m_bRule15; }
			set { m_bRule15 = value; }
		}

		protected override bool RichTextEmbedFonts
		{
			get { return true; }
		}

		/// <summary>
		/// Migrates to rich text from plain text style.
		/// </summary>
		/// <param name="pRichText"></param>
		protected override void MigrateToRichText(PDFRichText pRichText)
		{
			// Seeds the rich text body from what ParseData took from Q and DA: justification,
			// color and size. The font is found in the cache by its DA resource name, and bold and
			// italic are copied from that font item.
			pRichText.Body.Justification = m_eOldJustification;
			pRichText.Body.Color = m_oOldFontColor;
			AFontItem fi = m_oDoc.Documents.FontCache.FindFont(m_sOldFont);
			Standard14.FontStyleEnu style = Standard14.FontStyleEnu.None;
			if (fi.Bold)
			{
				style |= Standard14.FontStyleEnu.Bold;
			}
			if (fi.Italic)
			{
				style |= Standard14.FontStyleEnu.Italic;
			}
			pRichText.Body.FontStyle = style;
			pRichText.Body.SetFontItem(fi);
			pRichText.Body.FontSize = m_fOldSize;
		}

		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			// Reads the dictionary in a fixed order: DS, Q and DA first, then the base parse.
			// After that come the appearance text, autosize, flag, IT, flag direction, shape,
			// rectangle, callout points, line end keys, fill opacity and sequence, and finally the
			// region rebuild.
			PDFObject pDefaultStyle = bmc["DS"];
			if (pDefaultStyle != null)
			{
				m_sDefaultStyle = new PDFTextString(pDefaultStyle as PDFString).Value;
			}
			else
			{
				m_sDefaultStyle = "font: Helvetica,sans-serif 12.0pt; text-align:left; color:#ff0000";
			}

			PDFObject q = bmc["Q"];
			if (q != null)
			{
				int qValue = (q as PDFNumber).ValueInt;
				// Q 1 means center and 2 means right; 0 and any other value mean left.
				switch (qValue)
				{
					default:
					case 0:
						m_eOldJustification = JustificationEnu.Left;
						break;
					case 1:
						m_eOldJustification = JustificationEnu.Center;
						break;
					case 2:
						m_eOldJustification = JustificationEnu.Right;
						break;
				}
			}
			else
			{
				m_eOldJustification = JustificationEnu.Left;
			}

			PDFObject da = bmc["DA"];
			if (da != null)
			{
				m_sOldAppearance = (da as PDFString).Value;
			}
			else
			{
				m_sOldAppearance = null;
			}

			m_bRule15 = false;

			if (m_sOldAppearance != null)
			{
				//-The rich text code wants default appearance string to be in the form of this string.
				//-"0 0 0 rg /F0 12 Tf"
				//-It cannot have any brackets.  Specifically it cannot have '[' and ']';

				int bracketindex;
				while (true)
				{
					bracketindex = m_sOldAppearance.IndexOf('[');
					if (bracketindex < 0)
					{
						break;
					}
					else
					{
						m_sOldAppearance = m_sOldAppearance.Remove(bracketindex, 1);
					}
				}

				while (true)
				{
					bracketindex = m_sOldAppearance.IndexOf(']');
					if (bracketindex < 0)
					{
						break;
					}
					else
					{
						m_sOldAppearance = m_sOldAppearance.Remove(bracketindex, 1);
					}
				}

				// The cleaned DA string is wrapped in a compressed stream inside a temporary form,
				// so the regular content parser can pick out its operators.
				byte[] dataAppearance = PDFUtil.StrToByte(m_sOldAppearance);
				MemoryStream streamAppearance = new MemoryStream(dataAppearance);
				PDFStream stream = new PDFStream();
				stream.Compress(null, streamAppearance);

				//-Now get the actually font from the default appearance string.
				//-Fake the document object, because its....needy.
				DocObject docObject = (null != Content)
					? Content.DocObject
					: this;

				FormObject form = new FormObject(m_oDoc, docObject, stream);
				PDFContent content = new PDFContent(m_oDoc, form, form.ProcSetFlgs, RectangleF.Empty, false, true, false);
				content.ParseCommands(form);

				// Size 9 and black remain in effect when DA has no font-size or fill-color
				// command.
				m_fOldSize = 9f;
				m_oOldFontColor = Color.Black;

				foreach (GCommand cmdGeneric in content.CommandList)
				{
					switch (cmdGeneric.CommandEnum)
					{
						// The font-size command gives the size and the font resource name; the
						// fill-color command gives the text color.
						case GCommandEnum.TextFontSize:
							m_fOldSize = (float)cmdGeneric.CommandData[0];
							m_sOldFont = (string)cmdGeneric.CommandData[1];
							break;

						case GCommandEnum.FillColor:
							m_oOldFontColor = (Color)cmdGeneric.CommandData[0];
							break;
					}
				}

				content.Dispose();

				//-We only care about the Helvetica/Arial nonsense:

				if (m_sOldFont != null)
				{
					// When DA names Helv and DS mentions Arial, every Arial in DS becomes
					// Helvetica, and m_bRule15 records that the substitution happened.
					switch (m_sOldFont)
					{
						case "Helv":
							if (m_sDefaultStyle.Contains("Arial"))
							{
								m_bRule15 = true;
								m_sDefaultStyle = m_sDefaultStyle.Replace("Arial", "Helvetica");
							}
							break;
					}
				}
			}
			else
			{
				m_oOldFontColor = Color.Black;
				m_fOldSize = 9f;
			}

			// The base parse runs between the DA handling and the reading of the remaining keys.
			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			// Text in the existing appearance is parsed and optimized for hit testing; without
			// content, no text data is kept.
			PDFContent contPDFContainer = Content;
			if (contPDFContainer != null)
			{
				m_oPTD = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
				contPDFContainer.ParseTextData(m_oPTD);
				m_oPTD.OptimizeForHitTest();
			}
			else
			{
				m_oPTD = null;
			}

			m_bAutosize = false;
			//get autosize
			{
				PDFBool auto = bmc["Autosize"] as PDFBool;
				if (auto != null)
					m_bAutosize = auto.Value;
			}

			//get flag data
			m_oFreeTextType = FreeTextTypeEnu.None;
			m_oFlagItem = null;
			{
				// A Flag key of any value makes this a flag: IT is dropped, the text is vertically
				// centered and autosize is forced on. A reference value also links the catalog's
				// flag item back to this annotation.
				PDFObject flag = bmc["Flag"];
				if (flag != null)
				{
					m_oFreeTextType = FreeTextTypeEnu.FreeTextFlag;
					m_sIT = null;
					m_oRichText.Body.VJustification = PDFRichText.VJustificationEnu.Middle;
					m_bAutosize = true;
					PDFXRefPtr flagPtr = flag as PDFXRefPtr;
					if (flagPtr != null)
					{
						m_oFlagItem = Document.DocCatalog.FindFlagItem(flagPtr);
						if (m_oFlagItem != null)
							m_oFlagItem.SetAnnotation(this);
					}
				}

                // Autosize means plain, single-line text with an automatic font size; otherwise
                // the text is multiline rich text with a fixed size.
                if (m_bAutosize)
                {
                    m_oRichText.SupportRichText = false;
                    m_oRichText.Multiline = false;
                    m_oRichText.AutoFontSize = true;
                }
                else
                {
                    m_oRichText.SupportRichText = true;
                    m_oRichText.Multiline = true;
                    m_oRichText.AutoFontSize = false;
                }
			}

			//free text type
			if (m_oFreeTextType == FreeTextTypeEnu.None)
			{
				//get free text type
				{
					// An IT of FreeText, or no IT, gives None; FreeTextCallout gives a callout;
					// any other name is treated as a typewriter.
					PDFName n = m_oDoc.Dereference(bmc["IT"]) as PDFName;
					if (n != null)
					{
						m_sIT = n.Value;
						switch (m_sIT)
						{
							case "FreeText":
								m_oFreeTextType = FreeTextTypeEnu.None;
								break;
							case "FreeTextCallout":
								m_oFreeTextType = FreeTextTypeEnu.FreeTextCallout;
								break;
							default:
								m_oFreeTextType = FreeTextTypeEnu.FreeTextTypewriter;
								break;
						}
					}
					else
					{
						m_oFreeTextType = FreeTextTypeEnu.None;
						m_sIT = null;
					}
				}
			}

			//get flag direction
			{
				// Only 0 and 1 are honored, so any other number keeps the previous direction,
				// while a missing key means Left.
				PDFNumber directionO = m_oDoc.Dereference(bmc["FlagDirection"]) as PDFNumber;
				if (directionO != null)
				{
					int iDirection = directionO.ValueInt;
					switch (iDirection)
					{
						case 0:
							m_eFlagDirection = FlagDirectionEnu.Left;
							break;
						case 1:
							m_eFlagDirection = FlagDirectionEnu.Right;
							break;
						default:
							break;
					}
				}
				else
				{
					m_eFlagDirection = FlagDirectionEnu.Left;
				}
			}

			//Get FreeText Shape
			{
				PDFName shape = m_oDoc.Dereference(bmc["Shape"]) as PDFName;
				if (shape != null)
				{
					switch (shape.Value)
					{
						case LE_CIRCLE:
							m_eShape = FreeTextShapeEnu.Circle;
							break;
						case "Triangle":
							m_eShape = FreeTextShapeEnu.Triangle;
							break;

						default:
							m_eShape = FreeTextShapeEnu.Rectangle;
							break;
					}
				}
				else
				{
					m_eShape = FreeTextShapeEnu.Rectangle;
				}
			}


			//# of points in callout line
			//1 = only a knee which is also the start
			//2 = knee and end.

			m_bRefreshForAutosizeText = false;

			//Temporary RectangleF
			RectangleF tempRect = m_rAPBBox;

			// A TempBBox is consumed here. Its presence makes the next build skip BestFit, and for
			// temporary documents or rotated annotations it replaces the appearance box as the
			// base for the rectangle. The key is then removed so it is not written out.
			PDFArray arrOBCompare = bmc["TempBBox"] as PDFArray;
			if (arrOBCompare != null)
			{
                m_bRefreshForAutosizeText = true;
				if ((m_oDoc.IsTemp) || (PDFNumber.PDFFloatCompare(0, this.m_fRotation) != 0))
				{
					tempRect = PDFRectangle.ArrayToRectangleF(arrOBCompare);
				}

				//Now, remove the TempBBox key so it will be outputted properly
				bmc.Remove("TempBBox");
			}
			
			//Bounding Rectangle0D
			PDFArray rd = m_oDoc.Dereference(bmc["RD"]) as PDFArray;

			// RD holds insets from the outer box in the order left, bottom, right, top. Example:
			// box (0,0,200,100) with RD [10 5 20 15] gives the text rectangle (10,5,170,80).
			if (rd != null)
			{
				float x = (rd[0] as PDFNumber).ValueFloat;
				float y = (rd[1] as PDFNumber).ValueFloat;
				float width = (rd[2] as PDFNumber).ValueFloat;
				float height = (rd[3] as PDFNumber).ValueFloat;

				m_oRect = new RectangleF(tempRect.X + x,
										tempRect.Y + y,
										tempRect.Width - x - width,
										tempRect.Height - y - height);
			}
			else
			{
				m_oRect = tempRect;
			}
			
			//Load Callout Arrow
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
			{
				{//Callout points
					// CL pairs become points, multiplied by UserUnit when pApplyUserUnitScale is
					// set. A two-point CL repeats its second point so that start, knee and end all
					// exist.
					PDFArray clArray = m_oDoc.Dereference(bmc["CL"]) as PDFArray;
					if (clArray != null)
					{
						m_bCallout = true;
						List<PointF> clPoints = new List<PointF>();
						for (int i = 0; i < clArray.Length; i += 2)
						{
							float x = (clArray[i] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1);
							float y = (clArray[i + 1] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1);
							clPoints.Add(new PointF(x, y));
						}

						if (clPoints.Count == 2)
							clPoints.Add(clPoints[1]);

						m_lstCalloutStartPoints = new List<PointF>();
						m_lstCalloutStartPoints.Add(clPoints[START_INDEX]);
						m_ptCalloutKnee = clPoints[1];
						m_ptCalloutEnd = clPoints[2];

						//Check if knee points are in the right location
						List<PointF> kpoints = new List<PointF>(2);
						switch ((m_oPage.Rotate % 360))
						{
							case 0:
							case 180:
								kpoints.Add(new PointF(m_oRect.X, m_oRect.Y + m_oRect.Height / 2));
								kpoints.Add(new PointF(m_oRect.X + m_oRect.Width, m_oRect.Y + m_oRect.Height / 2));
								break;
							case 90:
							case 270:
								kpoints.Add(new PointF(m_oRect.X + m_oRect.Width / 2, m_oRect.Y));
								kpoints.Add(new PointF(m_oRect.X + m_oRect.Width / 2, m_oRect.Y + m_oRect.Height));
								break;
						}

						//Check to see if the start and end points need to be swapped.
						bool bBad = false;
						bool bShouldBeEnd = false;
						foreach (PointF p in kpoints)
						{
							switch ((m_oPage.Rotate % 360))
							{
								case 0:
								case 180:
									if (PDFUtil.CompareFloat(p.X, m_ptCalloutEnd.X))
										bBad = true;
									if (PDFUtil.CompareFloat(p.X, m_ptCalloutKnee.X))
										bShouldBeEnd = true;
									break;
								case 90:
								case 270:
									if (PDFUtil.CompareFloat(p.Y, m_ptCalloutEnd.Y))
										bBad = true;
									if (PDFUtil.CompareFloat(p.Y, m_ptCalloutKnee.Y))
										bShouldBeEnd = true;
									break;

							}
						}

						if (!bBad)
						{
							if (bShouldBeEnd)
							{
								PointF tempPt = m_ptCalloutEnd;
								m_ptCalloutEnd = m_ptCalloutKnee;
								m_ptCalloutKnee = tempPt;
							}
						}


						//Callout end points
						clArray = m_oDoc.Dereference(bmc["CLEx"]) as PDFArray;
						if (clArray != null)
						{
							for (int i = 0; i < clArray.Length; i += 2)
							{
								float x = (clArray[i] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1);
								float y = (clArray[i + 1] as PDFNumber).ValueFloat * (pApplyUserUnitScale ? UserUnit : 1);
								m_lstCalloutStartPoints.Add(new PointF(x, y));
							}
						}
					}
				}
			}

			//Callout end type
			{
				PDFName ceType = bmc["LE"] as PDFName;
				if (ceType != null)
				{
					m_eLineEnd = LineEndStrToEnum(ceType.Value);
				}
				else
				{
					m_eLineEnd = LineEndEnum.None;
				}
			}

			//Callout end size
			{
				PDFNumber ceSize = bmc["LES"] as PDFNumber;
				if (ceSize != null)
				{
					m_fLineEndScale = ceSize.ValueFloat;
				}
				else
				{
					m_fLineEndScale = 0;
				}
			}

			//Callout end color
			{
				// Without LEIC the line end uses the annotation color, and RebuildData then leaves
				// LEIC out again.
				PDFArray LEICarray = m_oDoc.Dereference(bmc["LEIC"]) as PDFArray;
				if (LEICarray != null)
				{
					m_cLineEndColor = LoadColor(LEICarray);
				}
				else
				{
					m_cLineEndColor = m_oColor;
				}

			}

			{//opacity fill
				// Without FillOpacity the fill uses the stroke opacity.
				PDFNumber fillO = m_oDoc.Dereference(bmc["FillOpacity"]) as PDFNumber;
				if (fillO != null)
				{
					m_fOpacityFill = fillO.ValueFloat;
				}
				else
				{
					m_fOpacityFill = m_fOpacity;
				}
			}

            ParseSequence();
            // The region is rebuilt at its last scale; while that scale is still 0 the region
            // stays null until GetSelectableRegion is called.
            RefreshRegion(m_fRegionScale);
		}
		#endregion


		public override void SetSubject()
		{
			// Picks a localized subject for the kind and writes it to Subj as an encoded text
			// string.
			switch (m_oFreeTextType)
			{
				case FreeTextTypeEnu.None:
					m_sSubject = Properties.Resources.MsgSubjectFreeText;
					break;
				case FreeTextTypeEnu.FreeTextCallout:
					m_sSubject = Properties.Resources.MsgSubjectCallout;
					break;
				case FreeTextTypeEnu.FreeTextTypewriter:
					m_sSubject = Properties.Resources.MsgSubjectTypewriter;
					break;
				case FreeTextTypeEnu.FreeTextFlag:
					m_sSubject = Properties.Resources.MsgSubjectFlag;
					break;
			}

			bmc["Subj"] = new PDFTextString(m_sSubject).Encode();
		}

		protected override void CreateDefault()
		{
			// A new annotation gets subtype FreeText, yellow written to C and, for callouts only,
			// an open arrow line end; RefreshZeroData then prepares DA.
			base.CreateDefault();
			PDFName sub = new PDFName("FreeText", false);
			bmc["Subtype"] = sub;

			m_oColor = Color.Yellow;
			bmc["C"] = CreatePDFArrayFromColor(m_oColor);

			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)//CalloutEndings have opacities
			{
				m_eLineEnd = LineEndEnum.OpenArrow;
				bmc["LE"] = new PDFName(Annotation.LineEndEnumToStr(m_eLineEnd), false);
			}

			RefreshZeroData();
		}

		private void RefreshZeroData()
		{
			// Rebuilds DA from the font color and default font as "r g b rg", with each component
			// divided by 255, followed by "/name size Tf" when the default font is a PDF font item
			// with a resource. Pure red with resource F1 at size 12 gives "1 0 0 rg /F1 12 Tf".
			// Without rich text, DA is black fill only.
			if (m_oRichText != null)
			{
				//------------
				//- Default Appearance and Font Size
				float size = m_oRichText.DefaultFontSize;
				string fontResource = null;
				AFontItem item = m_oRichText.GetDefaultFontItem(true);
				PDFFontItem fiPDF = null;        	
				if (item != null)
				{
					fiPDF = item as PDFFontItem;
					if (fiPDF != null)
					{
						fontResource = fiPDF.Resource.ResourceName;
					}
				}

				StringBuilder sb = new StringBuilder();
				sb.Append((m_oOldFontColor.R / 255.0f).ToString(PDFUtil.NFI));
				sb.Append(" ");

				sb.Append((m_oOldFontColor.G / 255.0f).ToString(PDFUtil.NFI));
				sb.Append(" ");

				sb.Append((m_oOldFontColor.B / 255.0f).ToString(PDFUtil.NFI));

				sb.Append(" rg");

				if (fontResource != null)
				{
					sb.Append(" /");

					sb.Append(fontResource);

	                
					sb.Append(" ");
					sb.Append(size.ToString(PDFUtil.NFI));

					sb.Append(" Tf");
				}

				m_sOldAppearance = sb.ToString();
			}
			else
			{
				m_sOldAppearance = "0 0 0 rg";
			}
		}

		public override void DrawProperties(APDFGraphics pPDFGraphics, Rectangle pRect)
		{
			// Draws a preview into pRect: a square (or cloudy outline) with fill and border, a
			// small leader with a line end for callouts, and the letter a in the default font,
			// color and justification.
			if (IsCloudy)
			{
				// The cloudy preview's side is two thirds of the row height, centered
				// horizontally.
				int lineSize = (int)(pRect.Height / 1.5f);
				Rectangle rectBox = new Rectangle(pRect.X + (pRect.Width - lineSize) / 2, pRect.Y + 2, lineSize, lineSize);
				DrawBorderEffectForProperties(pPDFGraphics, rectBox, m_fBorderEffectIntensity, m_bBorderEffectInverted, TextColor, m_oColor, false, !IsColorTransparent(m_oColor));
			}
			else
			{
				Rectangle rectBox = new Rectangle(pRect.X + (pRect.Width - pRect.Height) / 2, pRect.Y - 1, pRect.Height, pRect.Height);

				if (!IsColorTransparent(m_oColor))
				{
					using (IPDFBrush brush = pPDFGraphics.CreateBrush(m_oColor))
					{
						pPDFGraphics.FillRectangle(brush, rectBox);
					}
				}

				if (m_fBorderWidth != 0)
				{
					IPDFPen pen = pPDFGraphics.CreatePen(LineColor, m_fBorderWidth);
					if (m_eBorderStyle == BorderStyleEnu.Dashed)
					{
						UpdateBorderPattern();
						pen.DashPattern = m_fBorderPatternScaled;
					}
					pPDFGraphics.DrawRectangle(pen, rectBox);

					if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
					{
						IPDFGraphicsPath p = pPDFGraphics.CreateGraphicsPath();
						// The preview leader runs from the square's left middle to a point at half
						// the square's X, then down to the row's left edge at the square's bottom,
						// with the line end drawn at that last point.
						Point start = new Point(pRect.X, rectBox.Y + rectBox.Height);
						Point mid = new Point(rectBox.X / 2, rectBox.Y + rectBox.Height / 2);
						Point end = new Point(rectBox.X, rectBox.Y + rectBox.Height / 2);

						p.AddLine(end, mid);
						p.AddLine(mid, start);

						p.AddPath(pPDFGraphics.CreateGraphicsPathEndPoint(start, mid, m_eLineEnd, m_fBorderWidth * 3), false);
						pPDFGraphics.DrawPath(pen, p);
						p.Dispose();
					}
					pen.Dispose();
				}
			}

			AFontItem item = m_oRichText.GetDefaultFontItem(false);
			if (item != null)
			{
				AFont font = item.Font;

				pPDFGraphics.SmoothingMode = SmoothingMode.AntiAlias;
				float fontSize = m_oRichText.DefaultFontSize;
				// Autosize previews always use size 12, because their real size follows the box.
				if (m_bAutosize)
					fontSize = 12f;
				Color fontColor = m_oRichText.DefaultColor;
				switch (m_oRichText.DefaultJustification)
				{
					case JustificationEnu.Left:
						pPDFGraphics.TranslateTransform(pRect.X + (pRect.Width - pRect.Height) / 2, pRect.Y + fontSize * 0.6f);
						break;
					case JustificationEnu.Center:
						pPDFGraphics.TranslateTransform(pRect.X + (pRect.Width - fontSize * 0.6f) / 2, pRect.Y + fontSize * 0.6f);
						break;
					case JustificationEnu.Right:
						pPDFGraphics.TranslateTransform(pRect.X + (pRect.Width + pRect.Height)/ 2 - fontSize * 0.6f, pRect.Y + fontSize * 0.6f);
						break;
				}
				// The transform is scaled by the font size so the glyph is drawn in font units,
				// and it is reset afterwards.
				pPDFGraphics.ScaleTransform(fontSize, fontSize);

				IPDFBrush brush = pPDFGraphics.CreateBrush(fontColor);
				FontRenderer.DrawString(pPDFGraphics, font, brush, "a", (int)fontSize);
				brush.Dispose();

				pPDFGraphics.ResetTransform();
			}
		}

		/// <summary>
		/// If we have any properties that would require text, then we update the descent.
		/// </summary>
		private void RecalculateTextDescent()
		{
			// For callouts, flags, cloudy borders and non-rectangle shapes, RD is rewritten as the
			// insets of m_oRect inside m_rAPBBox. A plain rectangle instead makes the outer box
			// equal to the text box and drops RD. Rect is then written divided by UserUnit.
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout
				|| m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag
				|| IsCloudy
				|| m_eShape != FreeTextShapeEnu.Rectangle)
			{
				float blockX = m_oRect.X - m_rAPBBox.X;
				float blockY = m_oRect.Y - m_rAPBBox.Y;
				float blockWidth = m_rAPBBox.Width - blockX - m_oRect.Width;
				float blockHeight = m_rAPBBox.Height - blockY - m_oRect.Height;

				PDFArray bBox = new PDFArray();
				bBox.Add(new PDFNumber(blockX));
				bBox.Add(new PDFNumber(blockY));
				bBox.Add(new PDFNumber(blockWidth));
				bBox.Add(new PDFNumber(blockHeight));
				bmc["RD"] = bBox;
			}
			else
			{
				m_rRectBox = m_oRect;
				bmc.Remove("RD");
			}

			bmc["Rect"] = PDFRectangle.RectangleFToArray(PDFRectangle.MulUserUnit(m_rRectBox, 1 / UserUnit));
		}

		protected override void RebuildData()
		{
			// Writes every field back to the dictionary, then builds the appearance and, from its
			// bounds, sets the outer box, RD, DA, CL and CLEx. The callout points shift by the
			// offset SetAPData returns, so they stay aligned with the new appearance.
			ValidateRichTextForRebuild();

			//Set subtype
			PDFName sub = new PDFName("FreeText", false);
			bmc["Subtype"] = sub;

			//Set page rotation
			int rotate = this.m_oPage.Rotate % 360;
			// Rotate is stored only when the page rotation is not 0.
			if (rotate != 0)
				bmc["Rotate"] = new PDFNumber(rotate);
			else
				bmc.Remove("Rotate");

			//set autosize flag
			if (this.m_bAutosize && m_oFreeTextType != FreeTextTypeEnu.FreeTextFlag)
				bmc["Autosize"] = new PDFBool(true);
			else
				bmc.Remove("Autosize");

			//Calculate flag data
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag)
			{
				// In a real document the flag item is created on demand, together with the
				// catalog's flag list if needed, and Flag refers to it; temporary documents write
				// null. The flag branch also removes IT.
				bmc["Flag"] = new PDFBool(true);
				if (!m_oDoc.IsTemp)
				{
					if (m_oFlagItem == null)
					{
						BSIFlags flags = m_oDoc.DocCatalog.Flags;
						if (flags == null)
							flags = m_oDoc.DocCatalog.CreateFlags();
						m_oFlagItem = flags.Add(this);
					}

					bmc["Flag"] = m_oFlagItem.Source;
				}
				else
				{
					bmc["Flag"] = PDFNull.PDF_NULL;
				}
				bmc.Remove("IT");
			}
			else
			{
				if (m_sIT != null && m_sIT.Length > 0)
					bmc["IT"] = new PDFName(m_sIT, false);
				else
					bmc.Remove("IT");
			}

			//calculatye flag direction
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag)
			{
				switch (m_eFlagDirection)
				{
					case FlagDirectionEnu.Left:
						bmc.Remove("FlagDirection");
						break;
					case FlagDirectionEnu.Right:
						bmc["FlagDirection"] = new PDFNumber(1);
						break;
					default:
						break;
				}
			}
			else//freetext
			{
				bmc.Remove("FlagDirection");
			}

			//Free text shape
			switch (m_eShape)
			{
				case FreeTextShapeEnu.Circle:
					bmc["Shape"] = new PDFName(LE_CIRCLE, false);
					break;
				case FreeTextShapeEnu.Triangle:
					bmc["Shape"] = new PDFName("Triangle", false);
					break;
				case FreeTextShapeEnu.Rectangle:
				default:
					bmc.Remove("Shape");
					break;
			}

			//Callout end type
			if (m_eLineEnd != LineEndEnum.None)
			{
				// Line end keys are written only when they differ from their defaults: no line
				// end, scale 0, a line end color equal to the annotation color, and a fill opacity
				// equal to the stroke opacity.
				bmc["LE"] = new PDFName(LineEndEnumToStr(m_eLineEnd), false);
			}
			else
			{
				bmc.Remove("LE");
			}

			//Callout end size
			if (!PDFUtil.CompareFloat(m_fLineEndScale, 0))
			{
				bmc["LES"] = new PDFNumber(m_fLineEndScale);
			}
			else
			{
				bmc.Remove("LES");
			}

			//Callout end color
			if (m_cLineEndColor.ToArgb() != m_oColor.ToArgb())
			{
				bmc["LEIC"] = CreatePDFArrayFromColor(m_cLineEndColor);
			}
			else
			{
				bmc.Remove("LEIC");
			}

			//opacity fill
			if (!PDFUtil.CompareFloat(m_fOpacity, m_fOpacityFill))
			{
				bmc["FillOpacity"] = new PDFNumber(m_fOpacityFill);
			}
			else
			{
				bmc.Remove("FillOpacity");
			}

			//Sequence
			if(m_oSequenceItem != null)
			{
				// Sequence is stored as a dictionary holding the instance ID and the index, which
				// ParseSequence reads back.
				PDFDictionary dict = new PDFDictionary();
				dict.Add("IID", m_oSequenceItem.InstanceID);
				dict.Add("Index", m_iSequenceIndex);
				bmc["Sequence"] = dict;
			}
			else
			{
				bmc.Remove("Sequence");
			}

			bool bCreateStream;
			// The appearance form is fetched and given the text procset before the content is
			// built.
			FormObject form = GetAppearanceFormObject(out bCreateStream);
			form.AddProcSet(RES_KEY_PROCSET_TEXT);

			PDFContent contentCopy = Content;
			ValidateContentImageCommands(contentCopy);

			//Build Stream
			PDFContentBuilder pcb = BuildPDFContent(form);


			if (m_oRichText != null)
			{
				// DS is taken from the rich text's current style when rich text exists; an empty
				// style removes DS.
				m_sDefaultStyle = m_oRichText.GetStyle();
			}
			if (m_sDefaultStyle != null && m_sDefaultStyle.Length > 0)
			{
				PDFTextString strDefaultStyle = new PDFTextString(m_sDefaultStyle);
				bmc["DS"] = strDefaultStyle.Encode();
			}
			else
			{
				bmc.Remove("DS");
			}

			// The content bounds are inflated by the border width, or by 1 when there is no
			// border.
			float inflateSize = m_fBorderWidth;
			if (inflateSize == 0)
				inflateSize = 1;

			RectangleF phonyBounds = pcb.GetBoundingBox(inflateSize);

			RectangleF rectBox;
			// These kinds use the content bounds, rotated by the page rotation, as the outer box
			// and store the text box insets in RD. Bounds (0,0,300,150) with text box
			// (50,20,200,100) give RD [50 20 50 30].
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout
				|| m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag
				|| IsCloudy
				|| m_eShape != FreeTextShapeEnu.Rectangle)
			{
				rectBox = PDFRectangle.Rotate(phonyBounds, m_oPage.Rotate, false);

				float offsetX = m_oRect.X - rectBox.X;
				float offsetY = m_oRect.Y - rectBox.Y;
				float offsetWid = (rectBox.Width - offsetX - m_oRect.Width);
				float offsetHgt = (rectBox.Height - offsetY - m_oRect.Height);

				PDFArray offSets = new PDFArray();
				offSets.Add(new PDFNumber(offsetX));
				offSets.Add(new PDFNumber(offsetY));
				offSets.Add(new PDFNumber(offsetWid));
				offSets.Add(new PDFNumber(offsetHgt));
				bmc["RD"] = offSets;
			}
			else
			{
				rectBox = m_oRect;
				bmc.Remove("RD");
			}


			// SetAPData writes the appearance and returns an offset, which the callout points
			// below are moved by.
			PointF offsetPt = SetAPData(form, bCreateStream, pcb, rectBox);

			// DA is regenerated after the build, so it picks up a font size that the autosize
			// rendering stored in the body.
			RefreshZeroData();
			bmc["DA"] = new PDFString(m_sOldAppearance, PDFStringEncodeEnum.Text);

			//Callout
			if (m_bCallout)
			{
				for (int i = 0; i < m_lstCalloutStartPoints.Count; i++)
				{
					PointF p = m_lstCalloutStartPoints[i];
					m_lstCalloutStartPoints[i] = new PointF(p.X + offsetPt.X, p.Y + offsetPt.Y);
				}
				m_ptCalloutKnee = new PointF(m_ptCalloutKnee.X + offsetPt.X, m_ptCalloutKnee.Y + offsetPt.Y);
				m_ptCalloutEnd = new PointF(m_ptCalloutEnd.X + offsetPt.X, m_ptCalloutEnd.Y + offsetPt.Y);
				// CL holds start, knee and end in that order, each divided by UserUnit. Extra
				// start points go to CLEx, which is removed when there are none.
				PointF[] clPointsArray = new PointF[3];
				clPointsArray[0] = m_lstCalloutStartPoints[START_INDEX];
				clPointsArray[1] = m_ptCalloutKnee;
				clPointsArray[2] = m_ptCalloutEnd;

				PDFArray CLarray = new PDFArray();
				for (int i = 0; i < clPointsArray.Length; i++)
				{
					PointF point = clPointsArray[i];
					CLarray.Add(new PDFNumber(point.X / UserUnit)); //divide by user unit to scale back
					CLarray.Add(new PDFNumber(point.Y / UserUnit));
				}

				bmc["CL"] = CLarray;

				//set the callout extended vertices
				if (m_lstCalloutStartPoints.Count > 1)
				{
					CLarray = new PDFArray();
					for (int i = 1; i < m_lstCalloutStartPoints.Count; i++)
					{
						PointF point = m_lstCalloutStartPoints[i];
						CLarray.Add(new PDFNumber(point.X / UserUnit)); //divide by userunit to scale back
						CLarray.Add(new PDFNumber(point.Y / UserUnit));
					}
					bmc["CLEx"] = CLarray;
				}
				else
				{
					bmc.Remove("CLEx");
				}
			}
         else
            bmc.Remove("CL");

			base.RebuildData();
		}

		/// <summary>
		/// Constructs the callout box.  Acts as a base for creating other styles of boxes.
		/// </summary>
		/// <param name="pForm"></param>
		/// <returns></returns>
		private PDFContentBuilder BuildPDFContent(FormObject pForm)
		{
			// Emits, inside one saved graphics state: the opacity state, fill and stroke colors,
			// the callout line with its line ends, the box shape or flag outline, and then the
			// rich text. BestFit may enlarge m_oRect before anything is drawn.
			PDFContentBuilder pcb = new PDFContentBuilder();

			pcb.Push();
			//- display adjusting rotation to calculate code.

			RectangleF textRectBorder = PDFRectangle.Rotate(m_oRect, -m_oPage.Rotate, true);

            PDFRichText toUse = m_oRichText;

			// The renderer lays the rich text out in the text box rotated back by the page
			// rotation and writes into pcb.
			PCBRTRenderer rend = new PCBRTRenderer(toUse,
				textRectBorder,
				pcb, ARTRenderer.DisplayModeEnu.FreeText);

			// BestFit runs unless a TempBBox was just read. Autosize boxes skip it unless
			// AutosizeTextBox asked for a refresh, and empty rich text skips it too. Both one-shot
			// flags are cleared afterwards either way.
			if (!m_bRefreshForAutosizeText)
			{
				//Calculate font size
                if (toUse.Count > 0)
				{
					if (!m_bAutosize || m_bRefreshTextRequested)
						BestFit(rend, m_bRefreshTextRequested);
				}
			}

			m_bRefreshTextRequested = false;
            m_bRefreshForAutosizeText = false;

			PDFArray apDefBBox = CreateAPDefArray(RectangleF.Empty, 0);

			//line callout
			pcb.SetBBoxAP(apDefBBox);

			bool calloutRedraw = false;
			PointF[] calloutPoints = null;

			PointF callKnee = PointF.Empty;
			PointF callStart = PointF.Empty;
			float borderWidth = m_fBorderWidth;

			if (borderWidth == 0)
				borderWidth = 1;

			// The callout points are rotated by the negative page rotation into the same upright
			// space as the box. Here callStart is the end on the box and callKnee is the knee.
			if (m_bCallout)
			{
				calloutRedraw = true;
				Matrix m44Rotate = new Matrix();
				calloutPoints = m_lstCalloutStartPoints.ToArray();

				m44Rotate.Rotate(-m_oPage.Rotate);//Rotate Callout back to 'upright' position in the page space.

				GraphicUtil.TransformPoints(m44Rotate, calloutPoints);

				//Rotated position
				PointF[] calloutKneePoints = new PointF[2];
				calloutKneePoints[0] = m_ptCalloutKnee;
				calloutKneePoints[1] = m_ptCalloutEnd;

				GraphicUtil.TransformPoints(m44Rotate, calloutKneePoints);

				callKnee = calloutKneePoints[0];//= m_ptCalloutKnee
				callStart = calloutKneePoints[1];//= m_ptCalloutEnd
			}

			// When either opacity is not 1, the BBGS state receives the fill and stroke alphas and
			// is selected.
			if (m_fOpacity != 1f || m_fOpacityFill != 1f)
			{
				PDFExtendedGraphicsState egs = base.GetExtendedGraphicsState(pForm);
				egs.AlphaFill = m_fOpacityFill;
				egs.AlphaStroke = m_fOpacity;
				pcb.SetGraphicsState("BBGS");
			}

			pcb.SetFillRGB(m_oColor);
			pcb.SetStrokeRGB(m_oOldFontColor);

			if (m_eBorderStyle == BorderStyleEnu.Dashed)
				pcb.SetDashPattern(m_fBorderPatternUnscaled, 0);

			//Render the default box
			if (calloutRedraw)
			{
				pcb.SetLineWidth(borderWidth);
				// The leader is trimmed to the shape. For a circle, an end inside the circle with
				// the knee outside is moved by the gap between its distance and the radius. For a
				// triangle, the end moves to the first edge that crosses the end-to-knee segment.
				switch (m_eShape)
				{
					case FreeTextShapeEnu.Rectangle:
						break;

					case FreeTextShapeEnu.Circle:
						{
							PointF center = GraphicUtil.FindCenter(m_oRect);
							float bRadian = GraphicUtil.LineLength(center.X, center.Y, m_oRect.X, m_oRect.Y);
							float kRadian = GraphicUtil.LineLength(center.X, center.Y, callKnee.X, callKnee.Y);
							float cRadian = GraphicUtil.LineLength(center.X, center.Y, callStart.X, callStart.Y);
							if (cRadian < bRadian && kRadian > bRadian)
								callStart = GraphicUtil.GetLineIndent(callStart, center, bRadian - cRadian);
						}
						break;
					case FreeTextShapeEnu.Triangle:
						{
							PointF[] tri = GraphicUtil.GetBoundingTriangle(m_oRect, true);
							for (int i = 0; i < tri.Length; i++)
							{
								PointF P1 = tri[i];
								PointF P2 = tri[(i + 1) % tri.Length];
								PointF intersect;
								if (GraphicUtil.LinesCross(P1, P2, callStart, callKnee, out intersect))
								{
									callStart = intersect;
									break;//break the foor looop
								}
							}
						}
						break;
				}

				//- Draw the callout line
				pcb.MoveTo(callStart);
				pcb.LineTo(callKnee);
				pcb.LineTo(calloutPoints[0]);
				for (int i = 1; i < calloutPoints.Length; i++)
				{
					pcb.MoveTo(callKnee);
					pcb.LineTo(calloutPoints[i]);
				}
				pcb.Stroke();

				// The dash pattern is cleared so that line ends are drawn solid.
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
					pcb.SetDashPattern(new float[0], 0);

				for (int i = 0; i < calloutPoints.Length; i++)
				{
					PointF curPoint = calloutPoints[i];
					// Line end size is three times LES, or three times the border width (1 when
					// there is no border) when LES is 0. A distinct line end color is set only
					// around each line end and restored afterwards.
					float calloutSize = m_fLineEndScale > 0 ? m_fLineEndScale * 3f : borderWidth * 3f;

					bool colorChanged = false;
					if (m_oColor.ToArgb() != m_cLineEndColor.ToArgb())
					{
						//- special handling
						colorChanged = true;
						pcb.SetFillRGB(m_cLineEndColor);
					}

					//Render arrow
					DrawLineEnd(pcb, curPoint, callKnee, m_eLineEnd, calloutSize, m_cLineEndColor);
					if (colorChanged)
					{
						pcb.SetFillRGB(m_oColor);
					}
				}
			}


			// The dash pattern cleared for the line ends is restored for the box border.
			if (calloutRedraw && m_eBorderStyle == BorderStyleEnu.Dashed)
				pcb.SetDashPattern(m_fBorderPatternUnscaled, 0);

			pcb.SetLineWidth(m_fBorderWidth);
			//* restore the orignal line width in case it got changed for a callout.
			RectangleF rectBox = PDFRectangle.Rotate(m_oRect, -m_oPage.Rotate, true);

			// Flags draw their five-point outline. A cloudy border uses the border effect. A zero
			// width fills the outline when it has a color and otherwise only extends the bounds. A
			// nonzero width strokes the outline, and also fills it unless the color is
			// transparent.
			if (m_oFreeTextType == FreeTextTypeEnu.FreeTextFlag)
			{
				PointF[] flagPointArray = Get90Rect(rectBox);

				if (IsCloudy)
				{
					DrawBorderEffect(pcb, flagPointArray, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oColor, false, !IsColorTransparent(m_oColor));
				}
				else
				{
					if (m_fBorderWidth == 0)
					{
						if (!IsColorTransparent(m_oColor))
						{
							pcb.MoveTo(flagPointArray[0]);
							for (int i = 1; i < 5; i++)
							{
								pcb.LineTo(flagPointArray[i]);
							}
							pcb.ClosePath();
							pcb.Fill();
						}
                        else
                        {
                            foreach (PointF p in flagPointArray)
                            {
                                pcb.ExtendBoundingBox(p);
                            }
                        }
					}
					else
					{
						pcb.MoveTo(flagPointArray[0]);
						for (int i = 1; i < 5; i++)
						{
							pcb.LineTo(flagPointArray[i]);
						}
						pcb.ClosePath();
						if (IsColorTransparent(m_oColor))
							pcb.Stroke();
						else
							pcb.FillStroke();
					}
				}
			}
			else
			{
				// Each shape provides three handlers (a cloudy border, a path to fill or stroke,
				// and a bounds-only extension), and HandleShape chooses among them.
				HandlerShape fillShapeHandler = null;
				HandlerShape strokeShapeHandler = null;
				HandlerShape boundingShapeHandler = null;
				switch (m_eShape)
				{
					case FreeTextShapeEnu.Rectangle:
						fillShapeHandler = delegate(PDFContentBuilder pPCB, RectangleF pTextRect)
						{
							DrawBorderEffect(pcb, rectBox, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oColor, false, !IsColorTransparent(m_oColor));
						};
						strokeShapeHandler = StrokeRectangle;
						boundingShapeHandler = ExtendRectangle;
						break;

					case FreeTextShapeEnu.Circle:
						fillShapeHandler = delegate(PDFContentBuilder pPCB, RectangleF pTextRect)
						{
							RectangleF box = GraphicUtil.GetBoundingCircle(pTextRect);
							DrawBorderEffect(pcb, box, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oColor, true, !IsColorTransparent(m_oColor));
						};
						if (m_hStrokeCircle == null)
							m_hStrokeCircle = FillCircle;
						strokeShapeHandler = m_hStrokeCircle;
						boundingShapeHandler = ExtendCircle;
						break;

					case FreeTextShapeEnu.Triangle:
						fillShapeHandler = delegate(PDFContentBuilder pPCB, RectangleF pTextRect)
						{
							PointF[] tri = GraphicUtil.GetBoundingTriangle(pTextRect, true);
							DrawBorderEffect(pcb, tri, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oColor, false, !IsColorTransparent(m_oColor));
						};
						if (m_hStrokeTriangle == null)
							m_hStrokeTriangle = StrokeTriangle;
						strokeShapeHandler = m_hStrokeTriangle;
						boundingShapeHandler = ExtendTriangle;
						break;
				}
				HandleShape(pcb, rectBox, fillShapeHandler, strokeShapeHandler, boundingShapeHandler);
			}

			if (m_eBorderStyle == BorderStyleEnu.Dashed)
				pcb.SetDashPattern(new float[0], 0);
			
			//Now render text (if it exists)
			if (m_oRichText != null)
			{
                // When stroke and fill opacity differ, the text gets its own graphics state with
                // both alphas set to the stroke opacity; otherwise the state is only stored, not
                // selected.
                string toUseGS = "BBGS_TEXT";

				if (m_fOpacity != m_fOpacityFill)
				{
					PDFExtendedGraphicsState egsText = GetExtendedGraphicsState(pForm, toUseGS);
					egsText.AlphaFill = m_fOpacity;
					egsText.AlphaStroke = m_fOpacity;
					pcb.SetGraphicsState(toUseGS);
				}
				else
				{
					StoreExtendedGraphicsState(pForm, toUseGS);
				}

                toUse.Draw(rend, pForm, rectBox);

                // With autosize, the font size the renderer settled on is kept in the body, so the
                // DA written afterwards and later builds start from it.
                if (m_bAutosize)
                {
                    PCBRTRenderer rendPCB = rend as PCBRTRenderer;
                    float? fontSize = rendPCB.FontResizeSize;

                    if (fontSize.HasValue)
                    {
                        m_oRichText.Body.FontSize = rendPCB.FontResizeSize.Value;
                    }
                }

			}


			pcb.Pop();
			//* Finished with text.
			return pcb;
		}
		private void HandleShape(PDFContentBuilder pPCB, RectangleF pTextRect, HandlerShape pFillShape, HandlerShape pStrokeShape, HandlerShape pBoundingShape)
		{
			// A cloudy border uses only the fill handler. A zero width fills the path when the
			// color is visible and only extends the bounds when it is transparent. Otherwise the
			// path is stroked, and also filled unless the color is transparent.
			if (IsCloudy)
			{
				pFillShape(pPCB, pTextRect);
			}
			else
			{
				if (m_fBorderWidth == 0)
				{
					if (!IsColorTransparent(m_oColor))
					{
						pStrokeShape(pPCB, pTextRect);
						pPCB.Fill();
					}
					else
					{
						pBoundingShape(pPCB, pTextRect);
					}
				}
				else
				{
					pStrokeShape(pPCB, pTextRect);
					if (IsColorTransparent(m_oColor))
						pPCB.Stroke();
					else
						pPCB.FillStroke();
				}
			}

		}
		private PointF[] Get90Rect(RectangleF pRectangle)
		{
			// Builds the five flag outline points: the two corners at the flat end, the tip half
			// the height beyond the other side, and the two far corners. Example: a Left flag with
			// rect (100,0,50,20) and no border gives (150,0), (100,0), (90,10), (100,20),
			// (150,20).
			float half = pRectangle.Height / 2;
			PointF[] results = new PointF[5];
			if (m_eFlagDirection == FlagDirectionEnu.Left)
			{
				results[0] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
				results[1] = new PointF(pRectangle.X, pRectangle.Y);
				results[2] = new PointF(pRectangle.X - half, pRectangle.Y + half);
				results[3] = new PointF(pRectangle.X, pRectangle.Y + pRectangle.Height);
				results[4] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y + (half * 2));
			}
			else
			{
                results[0] = new PointF(pRectangle.X, pRectangle.Y);
				results[1] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y);
				results[2] = new PointF(pRectangle.X + pRectangle.Width + half, pRectangle.Y + half);
				results[3] = new PointF(pRectangle.X + pRectangle.Width, pRectangle.Y + pRectangle.Height);
				results[4] = new PointF(pRectangle.X, pRectangle.Y + (half * 2));
			}

			// Unless the border is cloudy, each point moves inward by half the border width, so
			// the stroke stays inside the flag outline.
			if (m_eBorderEffect != BorderEffectEnum.Cloudy)
			{
				float inflation = m_fBorderWidth / 2;

				if (m_eFlagDirection == FlagDirectionEnu.Left)
				{
					results[0].X -= inflation;
					results[0].Y += inflation;

					results[1].Y += inflation;

					results[2].X += inflation;

					results[3].Y -= inflation;

					results[4].X -= inflation;
					results[4].Y -= inflation;
				}
				else
				{
					results[0].X += inflation;
					results[0].Y += inflation;

					results[1].Y += inflation;

					results[2].X -= inflation;

					results[3].Y -= inflation;

					results[4].X += inflation;
					results[4].Y -= inflation;
				}
			}

			return results;
		}

		/// <remarks>
		/// Used mainly when creating Callouts.
		/// </remarks>
		public void AutosizeTextBox()
		{
            m_bRefreshTextRequested = true; //this needs to be set to true, otherwise Autosize of callouts mess up BBox, TempBBox, and Rect calculations.
		}

		public float GetDefaultSingleLineHeight()
		{
			// Font size times LEADING_RATIO, plus twice the margin. The margin is the rich text
			// margin when one is set, or 5 otherwise, plus the border width; with margin 5 and
			// border 1 that adds 12.
			float fontSize = (m_oRichText != null) ? m_oRichText.DefaultFontSize : m_fOldSize;
			fontSize *= LEADING_RATIO;

			float margin;
			if (m_oRichText != null && m_oRichText.DefaultMarginSet)
			{
				margin = m_oRichText.DefaultMargin + m_fBorderWidth;
            }
            else
            {
				margin = 5f + m_fBorderWidth;
			}

            fontSize += margin * 2;

			return fontSize;
		}

		private void BestFit(PCBRTRenderer pRTRend, bool pForResize)
		{
            // Enlarges m_oRect to the renderer's preferred size when the minimum width or the
            // preferred height exceeds the box, or in every case when pForResize is set. Width and
            // height are read crosswise on 90/270 pages, and callouts adjust the position so their
            // end stays on its edge or centered.
            float boundingWidth = 0;
			float boundingHeight = 0;
			bool changed = false;
			bool forceResize = pForResize;

			switch ((m_oPage.Rotate % 360))
			{
				default:
				case 0:
				case 180:
					boundingWidth = m_oRect.Width;
					boundingHeight = m_oRect.Height;
					break;
				case 90:
				case 270:
					boundingWidth = m_oRect.Height;
					boundingHeight = m_oRect.Width;
					break;
			}

            bool calloutAndOriginal = (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout);
            float minWidth = pRTRend.MinimumWidth;
			SizeF preffered = pRTRend.GetPreferredSize(ARTRenderer.WordWrapModeEnu.Normal);

            float preferredHeight = preffered.Height;
			float preferredWidth = preffered.Width;

			if (PDFNumber.PDFFloatCompare(minWidth, boundingWidth) > 0 || forceResize)
			{
				changed = true;
				switch ((m_oPage.Rotate % 360))
				{
					default:
					case 0:
					
						// At rotation 0, an end on the right edge keeps that edge fixed by moving
						// X left by the growth; an end in the middle recenters the box on it;
						// otherwise the box grows to the right. Widening from 100 to 140 with the
						// end on the right moves X by -40.
						if(calloutAndOriginal)
						{
							if(PDFUtil.CompareFloat(m_ptCalloutEnd.X, m_oRect.Right))
							{
								m_oRect.X = m_oRect.X - (preferredWidth - m_oRect.Width); 
							}
							else if(PDFUtil.CompareFloat(m_ptCalloutEnd.X, m_oRect.X + m_oRect.Width / 2))
							{
								m_oRect.X = m_ptCalloutEnd.X - preferredWidth / 2;
							}
						}

						m_oRect.Width = preferredWidth;
						break;

					case 90:

						if(calloutAndOriginal)
						{
							if(PDFUtil.CompareFloat(m_ptCalloutEnd.Y ,m_oRect.Bottom))
							{
								m_oRect.Y = m_oRect.Y - (preferredWidth - m_oRect.Height); 
							}
							else if(PDFUtil.CompareFloat(m_ptCalloutEnd.Y ,m_oRect.Y + m_oRect.Height / 2))
							{
								m_oRect.Y = m_ptCalloutEnd.Y - preferredWidth / 2;;
							}
						}

							m_oRect.Height = preferredWidth;
						
						break;
					case 180:

						// At 180 the box grows toward lower X unless the end lies on the X edge or
						// in the middle; in the middle case the box recenters on the end.
						bool safeAddition = true;                            
						if(calloutAndOriginal)
						{
							if(PDFUtil.CompareFloat(m_ptCalloutEnd.X, m_oRect.X))
							{
								safeAddition = false;
							}
							else if(PDFUtil.CompareFloat(m_ptCalloutEnd.X, m_oRect.X + m_oRect.Width / 2))
							{
								safeAddition = false;
								m_oRect.X = m_ptCalloutEnd.X - preferredWidth / 2;
							}
						}

						if(safeAddition)
						{
							m_oRect.X = m_oRect.X - (preferredWidth - m_oRect.Width);
						}
						m_oRect.Width = preferredWidth;
						break;

					case 270:

						bool yAddition = true;                            
						if(calloutAndOriginal)
						{
							if(PDFUtil.CompareFloat(m_ptCalloutEnd.Y, m_oRect.Y))
							{
								yAddition = false;
							}
							else if(PDFUtil.CompareFloat(m_ptCalloutEnd.Y ,m_oRect.Y + m_oRect.Height / 2))
							{
								yAddition = false;
								m_oRect.Y = m_ptCalloutEnd.Y - preferredWidth / 2;
							}
						}
						
						if(yAddition)
						{
							m_oRect.Y = m_oRect.Y - (preferredWidth - m_oRect.Height);
						}
							m_oRect.Height = preferredWidth;
						break;
				}
			}

			// At rotation 0, height growth keeps the top edge by lowering Y; at 270 X moves down
			// by the growth; at 90 and 180 the box grows from its origin.
			if (PDFNumber.PDFFloatCompare(preferredHeight, boundingHeight) > 0 || forceResize)
			{
				changed = true;
				switch ((m_oPage.Rotate % 360))
				{
					default:
                    case 0:
						m_oRect.Y = m_oRect.Y - (preferredHeight - m_oRect.Height);
						m_oRect.Height = preferredHeight;
						break;

					case 90:
						m_oRect.Width = preferredHeight;
						break;

					case 180:
						m_oRect.Height = preferredHeight;
						break;

					case 270:
						m_oRect.X = m_oRect.X - (preferredHeight - m_oRect.Width);
						m_oRect.Width = preferredHeight;
						break;
				}

			}          

			// After any change a missing anchor is set to the default, and callouts re-anchor so
			// the end stays on the resized box.
			if (changed)
			{
				ControlPointData cpd = ControlPointData;
				if (cpd.AnchorPoint == null)
					cpd.AnchorPoint = ControlPointDefaultAnchor;

				if (m_oFreeTextType == FreeTextTypeEnu.FreeTextCallout)
				{
					ReanchorCallout();
				}
            }
		}

		/// <summary>
		/// Check if this arrow gets deleted, if it does, mark its sequence item to be renumbered.
		/// </summary>
		internal override void DeleteBefore()
		{
			// A sequence that renumbers is told to clear its counter check before the annotation
			// is deleted.
			if (m_oSequenceItem != null && m_oSequenceItem.Renumber)
			
				m_oSequenceItem.ClearCounterCheck();

			base.DeleteBefore();
		}

		internal override void Delete(bool pWillReAdd)
		{
			// The flag item is always removed. The sequence is notified and unlinked only when the
			// annotation will not be added again.
			CleanupFlag();

			if (m_oSequenceItem != null && !pWillReAdd)
			{
				m_oSequenceItem.CallDeletehAnnotation(this, m_iSequenceIndex);
				m_oSequenceItem = null;
				m_iSequenceIndex = -1;
			}

			base.Delete(pWillReAdd);
		}

		internal void CleanupFlag()
		{
			// Deletes the flag item from the catalog's flags and forgets it; nothing happens when
			// there is no flag item.
			if (m_oFlagItem != null)
			{
				m_oDoc.DocCatalog.Flags.Delete(m_oFlagItem, false);
				m_oFlagItem = null;
			}
		}

		internal void CleanupSequenceFlag()
		{
			// Notifies the sequence of the edit, passes bmc to the document's Delete, removes the
			// Sequence key and unlinks the sequence with index -1.
			if (m_oSequenceItem != null)
			{
				m_oSequenceItem.CallEditAnnotation(this);
				m_oDoc.Delete(bmc);
				bmc.Remove("Sequence");
				m_oSequenceItem = null;
				m_iSequenceIndex = -1;
			}
		}

		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
		{
			//Convert
			Color foreground = pDrawParams.GetProcessedColor(m_oOldFontColor);
			Color interior = pDrawParams.GetProcessedColor(m_oColor);
			bool draw = !IsColorTransparent(interior);
			if (m_fOpacityFill < 1)
				interior = Color.FromArgb((int)(m_fOpacityFill * 255), interior);

			using (IPDFBrush brush = g.CreateBrush(interior))
			using (IPDFPen pen = g.CreatePen(foreground, m_fBorderWidth))
			{
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
				{
					pen.DashPattern = m_fBorderPatternUnscaled;
				}

				if (m_bCallout)
				{
					// A zero border width still draws the leader, with width 1.
					if (PDFUtil.CompareFloat(m_fBorderWidth, 0))
						pen.Width = 1;

					g.DrawLine(pen, m_ptCalloutEnd, m_ptCalloutKnee);

					float calloutSize = m_fLineEndScale > 0 ? m_fLineEndScale * 3f : m_fBorderWidth * 3f;
					foreach (PointF pt in m_lstCalloutStartPoints)
					{
						g.DrawLine(pen, pt, m_ptCalloutKnee);
						BrushDrawLineEnd(g, pt, m_ptCalloutKnee, m_eLineEnd, calloutSize, pen, brush);
					}
				}
				if (IsCloudy)
				{
					// The cloudy outline is inset by half the border width.
					RectangleF rectOuter = m_oRect;
					rectOuter.Inflate(-(m_fBorderWidth / 2), -(m_fBorderWidth / 2));
					DrawBorderEffect(g, rectOuter, m_fBorderEffectIntensity, m_bBorderEffectInverted, foreground, interior, false, draw);
				}
				else
				{
					if (draw)
						g.FillRectangle(brush, m_oRect);

					if (m_fBorderWidth > 0)
					{
						pen.Width = m_fBorderWidth;
						if (m_fOpacity < 1)
							foreground = Color.FromArgb((int)(m_fOpacity * 255), foreground);
						pen.Color = foreground;

						g.DrawRectangle(pen, m_oRect);
					}
				}
			}

			{//text
				ARTRenderer textRendererReuse = new DeviceRTRenderer(m_oRichText, ARTRenderer.DisplayModeEnu.FreeText);
				((DeviceRTRenderer)textRendererReuse).DrawParams = pDrawParams;

				Matrix oldTransform = g.Transform;

				// The text is drawn about the box center, rotated by the page rotation and flipped
				// vertically; on 90/270 pages width and height swap to match the rotated frame.
				PointF m_ptTextCenter = GraphicUtil.FindCenter(m_oRect);
				using (Matrix transformation = new Matrix())
				using (Matrix flipOrientation = new Matrix(1, 0, 0, -1, 0, 2 * m_ptTextCenter.Y))
				{
					// draw text given desired rotation with no sense of page's rotation.
					transformation.RotateAt(m_oPage.Rotate % 360, m_ptTextCenter);
					transformation.Multiply(flipOrientation);
					g.MultiplyTransform(transformation);
				}


				float width = m_oRect.Width;
				float height = m_oRect.Height;

				switch (m_oPage.Rotate % 360 % 360)
				{
					case 90:
					case 270:
						float temp = width;
						width = height;
						height = temp;
						break;
				}

				RectangleF textArea = new RectangleF(m_ptTextCenter.X - width / 2, m_ptTextCenter.Y - height / 2, width, height);
				textRendererReuse.RectangleF = textArea;

				textRendererReuse.Render(g, DeviceRTRenderer.RenderModeEnu.Normal);
				// The saved transform is restored so later drawing is not affected by the text
				// rotation.
				g.Transform = oldTransform;
			}
		}

		#region drawing shapes
		private void StrokeRectangle(PDFContentBuilder pPCB, RectangleF pTextRect)
		{
			// Adds the rectangle inset by half the border width on each side, so a centered stroke
			// stays inside pTextRect. Width 2 on (0,0,100,50) gives (1,1,98,48).
			float inflation = m_fBorderWidth;
			float halfInflation = m_fBorderWidth / 2;

			RectangleF newRect = new RectangleF(pTextRect.X + halfInflation,
				pTextRect.Y + halfInflation,
				pTextRect.Width - inflation,
				pTextRect.Height - inflation);
			pPCB.Rectangle(newRect);
		}
		private void ExtendRectangle(PDFContentBuilder pPCB, RectangleF pTextRect)
		{
			// Uses the same inset rectangle as StrokeRectangle but only extends the content
			// bounds, for borderless transparent boxes.
			float inflation = m_fBorderWidth;
			float halfInflation = m_fBorderWidth / 2;

			RectangleF newRect = new RectangleF(pTextRect.X + halfInflation,
			  pTextRect.Y + halfInflation,
			  pTextRect.Width - inflation,
			  pTextRect.Height - inflation);
			pPCB.ExtendBoundingBox(newRect);
		}
		private static void FillCircle(PDFContentBuilder pPCB, RectangleF pTextRect)
		{
			// Adds the circle enclosing pTextRect as a path; HandleShape decides whether to fill
			// or stroke it.
			RectangleF ellipse = GraphicUtil.GetBoundingCircle(pTextRect);
			pPCB.Ellipse(ellipse);
		}
		private void ExtendCircle(PDFContentBuilder pPCB, RectangleF pTextRect)
		{
			// Extends the bounds by the enclosing circle, inflated by the border width on each
			// side.
			RectangleF ellipse = GraphicUtil.GetBoundingCircle(pTextRect);
			ellipse.Inflate(m_fBorderWidth, m_fBorderWidth);
			pPCB.ExtendBoundingBox(ellipse);
		}
		private static void StrokeTriangle(PDFContentBuilder pPCB, RectangleF pTextRect)
		{
			// Adds the closed triangle around pTextRect as a path for HandleShape to fill or
			// stroke.
			PointF[] tri = GraphicUtil.GetBoundingTriangle(pTextRect, true);
			pPCB.MoveTo(tri[0]);
			pPCB.LineTo(tri[1]);
			pPCB.LineTo(tri[2]);
			pPCB.ClosePath();
		}
		private void ExtendTriangle(PDFContentBuilder pPCB, RectangleF pTextRect)
		{
			// Extends the bounds by the triangle's bounding box, inflated by the border width.
			PointF[] tri = GraphicUtil.GetBoundingTriangle(pTextRect, true);
			RectangleF triBox = GraphicUtil.FindBoundingBoxPoints(tri);
			triBox.Inflate(m_fBorderWidth, m_fBorderWidth);
			pPCB.ExtendBoundingBox(triBox);
		}
		#endregion
	}
}
