/*
 * Implements a circle annotation that measures a diameter. It formats the scaled diameter, or the
 * diameter, perimeter and area when CaptionEx is set, into Contents, and draws an ellipse with an
 * optional diameter line and rich-text caption into its appearance. ParseData reads the caption
 * flags, caption rotation and default style from the annotation dictionary, then scans the cached
 * appearance for caption text to build the selectable region. The move, bounding-box and
 * control-point methods call Edit, create a Measure for migrated annotations that lack one, then
 * call ReformatMeasure and Rebuild, so Contents follows the rectangle. RebuildData runs the other
 * way: it parses a user-edited Contents back into a length and resizes the rectangle before
 * writing dictionary entries and the appearance.
 */
using System;
using System.Text;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;
using DradeZa.Measurement;
using DradeZa.Util;
using DradeZa.Fonts.TextData;
using DradeZa.Fonts.TextData.TextCommand;
using DradeZa.Fonts.RichText.Renderers;
using Mirilix.Utilities;
using DradeZa.Undo;

namespace DradeZa.Annotations
{
	/// <summary>
	/// The subject is normally the localized diameter text. Annotations whose subject equals the
	/// fixed MEASUREMENT_DIAMETER_MIGRATION string get a Measure created lazily on their first
	/// geometry edit or rebuild.
	/// </summary>
	public class AnnotationMeasureDiameter : AnnotationCircle
	{
		#region CTOR
		internal AnnotationMeasureDiameter(Document pDoc, Page pParent, PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
		{
		}

		/// <summary>
		/// Only a newly created annotation gets the 1-unit border and the CircleDimension intent
		/// here. The dictionary constructor leaves these values to parsing.
		/// </summary>
		internal AnnotationMeasureDiameter(Document pDoc, Page pParent)
			: base(pDoc, pParent)
		{
			m_fBorderWidth = 1.0f;
			m_sIT = KEY_CIRCLEDIMENSION;
		}
		#endregion

		#region Virtual Methods
		/// <summary>
		/// Strips the style, both caption flags and the intent from the exported dictionary before
		/// the base class serializes the rest.
		/// </summary>
		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			DictRemove(pDict, AP.KEY_DS);
			DictRemove(pDict, AP.KEY_CAPTION);
			DictRemove(pDict, AP.KEY_CAPTIONEX);
			DictRemove(pDict, AP.KEY_IT);
			return base.GetData(pDict, pGetDataFlgs);
		}

		internal override void SetData(PDFDictionary pDict)
		{
			DictAdd(pDict, AP.KEY_DS, true);
			DictAdd(pDict, AP.KEY_CAPTION, true);
			DictAdd(pDict, AP.KEY_CAPTIONEX, true);
			DictAdd(pDict, AP.KEY_IT, true);
			base.SetData(pDict);
		}

		public override bool FDFIncludeAPData
		{
			get
			{
				return true;
			}
		}
		#endregion

		#region Properties
		/// <summary>
		/// Unlike CaptionEx, this setter does not reformat. ReformatMeasure builds Contents only
		/// from m_bCaptionEx, so Caption affects drawing alone, and only on the next rebuild.
		/// </summary>
		public bool Caption
		{
			get { return m_bCaption; }
			set
			{
				m_bCaption = value;
			}
		}

		/// <summary>
		/// Reformats at once because this flag switches Contents between one line and three.
		/// </summary>
		public bool CaptionEx
		{
			get { return m_bCaptionEx; }
			set
			{
				m_bCaptionEx = value;
				ReformatMeasure();
			}
		}

		public override bool SupportCaptionRotation
		{
			get { return true; }
		}

		/// <summary>
		/// m_pCaptionLocation is recorded by RebuildData before the annotation rotation is applied.
		/// When Rotation is nonzero, the point is turned by -Rotation about the centre of Rect.
		/// </summary>
		public override PointF CaptionRotationPoint
		{
			get
			{
				PointF rPoint = m_pCaptionLocation;
				if (Rotation != 0)
				{
					Matrix rMatrix = new Matrix();
					rMatrix.RotateAt(-Rotation, GraphicUtil.FindCenter(Rect));
					PointF[] pPoints = new PointF[] { rPoint };
					rMatrix.TransformPoints(pPoints);
					rPoint = pPoints[0];
				}
				return rPoint;
			}
		}
		#endregion

		#region Methods
		/// <summary>
		/// The offset is measured from m_rRectBox but applied to m_rRectangle, so both shift by the
		/// same delta. For example, with the box at (100,50) and pPoint at (120,60), fLeft is -20
		/// and fTop is -10, and the rectangle moves 20 right and 10 down.
		/// </summary>
		public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			Edit();
			if (m_sSubject == MEASUREMENT_DIAMETER_MIGRATION && m_oMeasure == null)
			{
				Measure = Measure.NewMeasure(this);
			}
			float fLeft = m_rRectBox.X - pPoint.X;
			float fTop = m_rRectBox.Y - pPoint.Y;
			// The group centre moves only when the caller asks for it and this annotation is a
			// grouped parent.
			if (pMoveGroupCenter && IsGroupedParent)
			{
				m_pGroupCenter = new PointF(m_pGroupCenter.X - fLeft, m_pGroupCenter.Y - fTop);
			}

			m_rRectangle = new RectangleF(m_rRectangle.X - fLeft, m_rRectangle.Y - fTop, m_rRectangle.Width, m_rRectangle.Height);
			ReformatMeasure();
			Rebuild();
		}

		/// <summary>
		/// Each corner is mapped relative to the group box origin, scaled, then offset. For
		/// example, with X 30, group X 10, scale 2 and offset 5, the result is (20*2)+5+10 = 55.
		/// The Measure is created after the rectangle changes so that reformatting sees the new
		/// geometry.
		/// </summary>
		public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
		{
			Edit();
			PointF pPos = new PointF(((m_rRectangle.X - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X, ((m_rRectangle.Y - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);
			PointF pPos2 = new PointF(((m_rRectangle.X + m_rRectangle.Width - pGroupBox.X) * pScaleX) + pOffsetX + pGroupBox.X, ((m_rRectangle.Y + m_rRectangle.Height - pGroupBox.Y) * pScaleY) + pOffsetY + pGroupBox.Y);
			m_rRectangle = PDFRectangle.GetRectangle(pPos, pPos2);
			if (m_sSubject == MEASUREMENT_DIAMETER_MIGRATION && m_oMeasure == null)
			{
				Measure = Measure.NewMeasure(this);
			}

			ReformatMeasure();
			Rebuild();
		}

		public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
		{
			// Group scale handles are left entirely to the base class, with no Edit, measure
			// creation or reformat here.
			if (pControlPoint.Group && pControlPoint.BallType == ControlPoint.TypeEnum.Scale)
			{
				base.MoveControlPoint(pControlPoint, pPoint);
				return;
			}

			Edit();
			m_rRectangle = this.CalculateNewRectangle(pControlPoint, pPoint);
			if (m_sSubject == MEASUREMENT_DIAMETER_MIGRATION && m_oMeasure == null)
			{
				Measure = Measure.NewMeasure(this);
			}

			ReformatMeasure();
			Rebuild();
		}

		/// <summary>
		/// Extends the base region with a strip along the diameter line when the caption is shown
		/// with a visible border, and then with the caption text outline.
		/// </summary>
		public override void CreateSelectableRegion(float pScale)
		{
			base.CreateSelectableRegion(pScale);
			if (pScale > 0)
			{
				if (m_bCaption && m_fBorderWidth > 0)
				{
					PointF pLeft, pRight;
					// The modulo maps 450 to 90. Any remainder other than 90 or 270 uses the
					// horizontal line, matching the line RebuildData draws for 0 and 180.
					int nRot = m_oPage.Rotate % 360;
					switch (nRot)
					{
						case 90:
						case 270:
							pLeft = ThroughTheAAMatrix(new PointF(m_rRectangle.X + m_rRectangle.Width / 2, m_rRectangle.Y));
							pRight = ThroughTheAAMatrix(new PointF(m_rRectangle.X + m_rRectangle.Width / 2, m_rRectangle.Y + m_rRectangle.Height));
							break;
						case 0:
						case 180:
						default:
							pLeft = ThroughTheAAMatrix(new PointF(m_rRectangle.X, m_rRectangle.Y + m_rRectangle.Height / 2));
							pRight = ThroughTheAAMatrix(new PointF(m_rRectangle.X + m_rRectangle.Width, m_rRectangle.Y + m_rRectangle.Height / 2));
							break;
					}

					m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(pLeft, pRight, m_fBorderWidth, pScale));
				}

				// m_oCloudTextData exists only when ParseData found the caption flag and an
				// appearance stream. Each text command adds its area, and the union is then mapped
				// through ThroughTheAAMatrix into the same space as the selection region.
				if (m_oCloudTextData != null)
				{
					m_oCloudTextRegion = new Region();
					m_oCloudTextRegion.MakeEmpty();
					for (APDFTextCommand pTextCommand = m_oCloudTextData.FirstCommand; pTextCommand != null; pTextCommand = pTextCommand.Next)
					{
						pTextCommand.Union(m_oCloudTextRegion);
					}

					ThroughTheAAMatrix(m_oCloudTextRegion);
					if (m_oSelectRegion != null)
					{
						m_oSelectRegion.Union(m_oCloudTextRegion);
					}
				}
			}
		}
		#endregion

		#region Privates
		/// <summary>
		/// Overwrites both the field and the /Subj entry. After this call, the migration checks in
		/// the edit methods match only if the localized text equals the fixed migration string.
		/// </summary>
		public override void SetSubject()
		{
			m_sSubject = MEASUREMENT_DIAMETER;
			m_pAnnotDict[AN.KEY_SUBJ] = new PDFTextString(m_sSubject).Encode();
		}
		#endregion Privates

		#region Measurement Routines

		public override bool IsMeasure
		{
			get { return true; }
		}

		/// <summary>
		/// The centre is the midpoint of the left-edge and right-edge midpoints. The top-edge and
		/// right-edge midpoints give the two semi-axis endpoints, rotated about the centre by
		/// Rotation and measured in scaled units, and the result is the ellipse area πab. With no
		/// Measure it returns 0. For example, a 40x20 rectangle at unit scale gives semi-axes 10
		/// and 20, so the area is 200π ≈ 628.3.
		/// </summary>
		public float GetAreaScaled()
		{
			if (m_oMeasure == null)
				return 0;

			PointF p1 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Left, m_rRectangle.Top), new PointF(m_rRectangle.Left, m_rRectangle.Bottom));
			PointF p2 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Right, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Bottom));
			PointF pCenter = GraphicUtil.MidPoint(p1, p2);

			PointF pExtend0 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Left, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Top));
			PointF pExtend1 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Right, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Bottom));

			PointF[] points = new PointF[] { pExtend0, pExtend1 };
			Matrix rotator = new Matrix();
			rotator.RotateAt(Rotation, pCenter);
			rotator.TransformPoints(points);

			float fLength = GraphicUtil.LineLengthScaled(pCenter, points[0], m_oMeasure);
			float fWidth = GraphicUtil.LineLengthScaled(pCenter, points[1], m_oMeasure);
			return (float)(Math.PI * fLength * fWidth);
		}

		/// <summary>
		/// Uses the same semi-axes as GetAreaScaled with the approximation 2π√((a²+b²)/2), which is
		/// exact for a circle. For example, a = 20 and b = 10 give 2π·√250 ≈ 99.35.
		/// </summary>
		public float GetPerimeterScaled()
		{
			if (m_oMeasure == null)
				return 0;

			PointF p1 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Left, m_rRectangle.Top), new PointF(m_rRectangle.Left, m_rRectangle.Bottom));
			PointF p2 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Right, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Bottom));
			PointF pCenter = GraphicUtil.MidPoint(p1, p2);

			PointF pExtend0 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Left, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Top));
			PointF pExtend1 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Right, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Bottom));

			PointF[] points = new PointF[] { pExtend0, pExtend1 };
			Matrix rotator = new Matrix();
			rotator.RotateAt(Rotation, pCenter);
			rotator.TransformPoints(points);

			float fLength = GraphicUtil.LineLengthScaled(pCenter, points[0], m_oMeasure);
			float fWidth = GraphicUtil.LineLengthScaled(pCenter, points[1], m_oMeasure);
			return (float)(2 * Math.PI * Math.Sqrt((fLength * fLength + fWidth * fWidth) / 2));
		}

		/// <summary>
		/// Works in unscaled rectangle units and ignores Rotation: π·w·h/4. A 40x20 rectangle gives
		/// 200π.
		/// </summary>
		public float GetArea()
		{
			return (float)(Math.PI * (m_rRectangle.Width * m_rRectangle.Height / 4));
		}

		public float GetPerimeter()
		{
			float fRadiusWidth = m_rRectangle.Width / 2;
			float fRadiusHeight = m_rRectangle.Height / 2;
			return (float)(2 * Math.PI * Math.Sqrt((fRadiusWidth * fRadiusWidth + fRadiusHeight * fRadiusHeight) / 2));
		}

		/// <summary>
		/// Must agree with ReformatMeasure: three '\r'-separated lines when CaptionEx is set,
		/// otherwise one.
		/// </summary>
		protected override int ExpectedNumberOfContentsLines
		{
			get
			{
				if (m_bCaptionEx == true)
					return 3;
				else
					return 1;
			}
		}

		public override void ReformatMeasure()
		{
			// The viewport measure is updated for the rectangle's location before m_oMeasure is
			// tested, so the test sees the result of that update. Without a Measure, Contents is
			// left unchanged.
			UpdateViewportMeasure((PointF)m_rRectangle.Location);
			if (m_oMeasure != null)
			{
				StringBuilder sb = new StringBuilder();
				if (m_bCaptionEx == true)
				{
					sb.Append(Mirilix.Properties.Resources.StrDiameterFirstLetter + " = ");
					sb.Append(m_oMeasure.FormatDistanceScaled(GetDiameterScaled()));
					sb.Append('\r');
					sb.Append(Mirilix.Properties.Resources.StrPerimeterFirstLetter + " = ");
					sb.Append(m_oMeasure.FormatDistanceScaled(GetPerimeterScaled()));
					sb.Append('\r');
					sb.Append(Mirilix.Properties.Resources.StrAreaFirstLetter + " = ");
					sb.Append(m_oMeasure.FormatAreaScaled(GetAreaScaled()));
				}
				else
				{
					sb.Append(m_oMeasure.FormatDistanceScaled(GetDiameterScaled()));
				}

				Contents = sb.ToString();
				// Records the generated text so RebuildData can tell a user edit from its own
				// output.
				m_sContentsMeasure = Contents;
			}
		}
		#endregion

		#region Support Flags
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				AnnotationPropertyEnu eValue = base.SupportedProperties;

				eValue |= AnnotationPropertyEnu.ColorFont;
				eValue |= AnnotationPropertyEnu.Font;
				eValue |= AnnotationPropertyEnu.FontSize;
				eValue |= AnnotationPropertyEnu.Label;
				eValue |= AnnotationPropertyEnu.ShowCaption;
				eValue |= AnnotationPropertyEnu.ShowAllMeasurements;

				// The flag is tested before the XOR because XOR alone would add LineStyleCustom
				// when the base did not set it.
				if ((eValue & AnnotationPropertyEnu.LineStyleCustom) == AnnotationPropertyEnu.LineStyleCustom)
					eValue ^= AnnotationPropertyEnu.LineStyleCustom;

				return eValue;
			}
		}
		#endregion

		#region RichText
		protected override bool RichTextEmbedFonts
		{
			get
			{
				return true;
			}
		}

		public override bool RichTextForceCenterJustify
		{
			get
			{
				return true;
			}
		}

		protected override string RichTextDefaultStyle
		{
			get
			{
				return m_sRT;
			}
		}

		#endregion

		#region Virtual Methods
		/// <summary>
		/// Values are read with fallbacks: the style defaults to red, centred 12pt text, the
		/// caption flags to false and the caption rotation to CR_NOROTATION. All of these are read
		/// before BaseParseData.
		/// </summary>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			PDFObject pObj = m_pAnnotDict[AP.KEY_DS];
			if (pObj != null)
			{
				m_sRT = new PDFTextString(pObj as PDFString).Value;
			}
			else
			{
				m_sRT = "font: Helvetica,sans-serif 12.0pt; text-align:center; color:#ff0000";
			}

			PDFBool pPDFBool = m_oDoc.ResolveExtIfPtr(m_pAnnotDict[AP.KEY_CAPTION]) as PDFBool;
			if (pPDFBool != null)
			{
				m_bCaption = pPDFBool.Value;
			}
			else
			{
				m_bCaption = false;
			}

			pPDFBool = m_oDoc.ResolveExtIfPtr(m_pAnnotDict[AP.KEY_CAPTIONEX]) as PDFBool;
			if (pPDFBool != null)
			{
				m_bCaptionEx = pPDFBool.Value;
			}
			else
			{
				m_bCaptionEx = false;
			}

			PDFNumber pPDFNumber = m_oDoc.ResolveExtIfPtr(m_pAnnotDict[KEY_CR]) as PDFNumber;
			if (pPDFNumber != null)
			{
				m_fCaptionRotation = pPDFNumber.ValueFloat;
			}
			else
			{
				m_fCaptionRotation = CR_NOROTATION;
			}

			BaseParseData(pBuildStreams, pApplyUserUnitScale);

			// Runs after BaseParseData so the cached appearance is current. The scanned text is
			// mirrored in Y to match the selection-region coordinates, and the region is then
			// rebuilt at the last cached scale.
			PDFContent pContent = this.GetCachedAP().AP;
			if (m_bCaption && pContent != null)
			{
				m_oCloudTextData = new PDFTextData(null, PDFTextData.TextDataModeEnum.Generic);
				pContent.Scan(m_oCloudTextData);
				m_oCloudTextData.MirrorYAxis();
			}
			else
				m_oCloudTextData = null;

			CreateSelectableRegion(m_fCachedSelectRegionScale);
		}

		protected override void RebuildData()
		{
			// The subtype is always written as Circle, so the annotation keeps a circle subtype in
			// the file.
			m_pAnnotDict[AN.KEY_SUBTYPE] = new PDFName(AN.LE_CIRCLE, false);
			#region Update Contents in case the user was editing it
			// A user edit is detected when Contents differs from the last text ReformatMeasure
			// produced.
			if (m_sContents != null && m_sContentsMeasure != m_sContents)
			{
				if (m_oMeasure == null && m_sSubject == MEASUREMENT_DIAMETER_MIGRATION)
					Measure = Measure.NewMeasure(this);

				if (m_oMeasure != null)
				{
					string sLength;
					// In extended mode the length comes from the first line, after its '='. For
					// example, "L = 12 in\r..." becomes "12 in". If a line has no '=', the index
					// fails and an empty string is passed on.
					if (m_bCaptionEx == true)
					{
						try
						{
							string[] sSplit = m_sContents.Split(new char[] { '\r' });
							sSplit = sSplit[0].Split(new char[] { '=' });
							sLength = sSplit[1].Trim();
						}
						catch
						{
							sLength = "";
						}
					}
					else
					{
						sLength = m_sContents;
					}

					float fNewLen = m_oMeasure.StringToLinearUnits(sLength);
					// The new length is accepted only if it is nonzero and its value divided by
					// the X conversion is at most 14400. Otherwise Contents reverts to the last
					// generated text.
					if (fNewLen != 0 && fNewLen / m_oMeasure.XFormat[0].Conversion <= 14400f)
					{
						// The diameter vector runs from the left-edge midpoint to the right-edge
						// midpoint, rotated by Rotation about the centre. Its direction is then
						// measured in scaled units, using the Y format conversion times YXFactor
						// when a Y format exists.
						PointF p1 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Left, m_rRectangle.Top), new PointF(m_rRectangle.Left, m_rRectangle.Bottom));
						PointF p2 = GraphicUtil.MidPoint(new PointF(m_rRectangle.Right, m_rRectangle.Top), new PointF(m_rRectangle.Right, m_rRectangle.Bottom));
						PointF[] points = new PointF[2] { p1, p2 };
						Matrix rotator = new Matrix();
						PointF pCenter = GraphicUtil.MidPoint(p1, p2);
						rotator.RotateAt(Rotation, pCenter);
						rotator.TransformPoints(points);

						float fDx = points[1].X - points[0].X;
						float fDy = points[1].Y - points[0].Y;
						float fX = fDx * m_oMeasure.XFormat[0].Conversion;
						float fY;
						if (m_oMeasure.YFormat != null)
						{
							fY = fDy * m_oMeasure.YFormat[0].Conversion * m_oMeasure.YXFactor;
						}
						else
						{
							fY = fDy * m_oMeasure.XFormat[0].Conversion;
						}

						// Atan2 keeps the current direction while the new length is split into
						// components and converted back to page units. For example, at angle 0
						// with conversion 0.5 and YXFactor 1, a new length of 10 gives fDxScaled =
						// 20.
						double dAngle = Math.Atan2(fY, fX);
						float fDxScaled = (float)(fNewLen * Math.Cos(dAngle));
						float fDyScaled = (float)(fNewLen * Math.Sin(dAngle) / m_oMeasure.YXFactor);

						fDxScaled /= m_oMeasure.XFormat[0].Conversion;
						if (m_oMeasure.YFormat != null)
							fDyScaled /= m_oMeasure.YFormat[0].Conversion;
						else
							fDyScaled /= m_oMeasure.XFormat[0].Conversion;

						points[1].X = points[0].X + fDxScaled;
						points[1].Y = points[0].Y + fDyScaled;

						// The points are rotated back by -Rotation about the new midpoint. The X
						// span becomes both width and height, so an edited ellipse always becomes
						// a square, vertically centred on the start point's Y. ReformatMeasure
						// then replaces the typed text with the canonical form.
						pCenter = GraphicUtil.MidPoint(points[0], points[1]);
						rotator = new Matrix();
						rotator.RotateAt(-Rotation, pCenter);
						rotator.TransformPoints(points);

						float fDiff = points[1].X - points[0].X;
						m_rRectangle.X = points[0].X;
						m_rRectangle.Y = points[0].Y - fDiff / 2;
						m_rRectangle.Width = fDiff;
						m_rRectangle.Height = fDiff;
						ReformatMeasure();
					}
					else
					{
						m_sContents = m_sContentsMeasure;
					}
				}
			}
			#endregion

			// The default style is taken from the validated rich text, and DS is written only when
			// that style is non-empty.
			ValidateRichTextForRebuild();
			if (m_oRichText != null)
			{
				m_sRT = m_oRichText.ToString();
			}
			else
			{
				m_sRT = null;
			}

			if (m_sRT != null && m_sRT.Length > 0)
			{
				PDFTextString pPDFTextString = new PDFTextString(m_sRT);
				m_pAnnotDict[AP.KEY_DS] = pPDFTextString.Encode();
			}
			else
			{
				m_pAnnotDict.Remove(AP.KEY_DS);
			}

			// The caption flags and CR are written only when they differ from the defaults
			// ParseData assumes when a key is absent.
			if (m_bCaption)
			{
				m_pAnnotDict[AP.KEY_CAPTION] = new PDFBool(m_bCaption);
			}
			else
			{
				m_pAnnotDict.Remove(AP.KEY_CAPTION);
			}

			if (m_bCaptionEx)
			{
				m_pAnnotDict[AP.KEY_CAPTIONEX] = new PDFBool(m_bCaptionEx);
			}
			else
			{
				m_pAnnotDict.Remove(AP.KEY_CAPTIONEX);
			}

			if (m_fCaptionRotation != CR_NOROTATION)
			{
				PDFNumber pPDFNumber = new PDFNumber((float)m_fCaptionRotation);
				m_pAnnotDict[KEY_CR] = pPDFNumber;
			}
			else
			{
				m_pAnnotDict.Remove(KEY_CR);
			}

			m_pAnnotDict[AN.KEY_IT] = new PDFName(KEY_CIRCLEDIMENSION, false);

			// The ellipse is inset by half the border width so the stroke stays inside
			// m_rRectangle. For example, 0,0,40,40 with a border of 2 becomes 1,1,38,38.
			RectangleF rBorder = new RectangleF(m_rRectangle.X + m_fBorderWidth / 2, m_rRectangle.Y + m_fBorderWidth / 2, m_rRectangle.Width - m_fBorderWidth, m_rRectangle.Height - m_fBorderWidth);

			bool bInvisible = m_eBlendMode != Redline.BlendModeEnum.Normal;
			FormObject pFO, pFOInvis;
			bool bSetInvisMatrix, bIsFlat;
			GetFormObjects(bInvisible, out pFO, out pFOInvis, out bSetInvisMatrix, out bIsFlat);

			PDFContentBuilder pContent = new PDFContentBuilder();
			// The BBGS state is used only when some opacity is below full. Otherwise any leftover
			// BBGS resource is removed so old alpha values no longer apply.
			if (m_fOpacity != 1.0f || m_fOpacityFill != 1.0f)
			{
				PDFExtendedGraphicsState pExtGState = GetExtGStateObj(pFO);
				pExtGState.AlphaFill = m_fOpacityFill;
				pExtGState.AlphaStroke = m_fOpacity;
				pContent.SetGraphicsState("BBGS");
			}
			else
			{
				PDFDictionary pResources = pFO.ResolveSubResource(DocObject.RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;
				if (pResources != null)
				{
					pFO.RemoveSubResource(DocObject.RES_KEY_EXTGSTATE, "BBGS");
				}
			}

			pContent.SetStrokeRGB(m_oColor);
			pContent.SetLineWidth(m_fBorderWidth);
			if (m_eBorderStyle == BorderStyleEnu.Dashed)
				pContent.SetDashPattern(m_fBorderPatternUnscaled, 0);

			bool bFlat = false;
			// RebuildHatch regenerates the pattern cell and keeps its stream in m_pChildXREF.
			// Otherwise that stored stream is added back to the resources. The hatch angle
			// combines the annotation and page rotations, and bFlat records that a fill was set.
			if (this.HasHatchPattern)
			{
				TilingCellBuilder oPattern;
				if (RebuildHatch)
				{
					oPattern = GetTilingCellBuilder(pFO, KEY_PATTERN_RESOURCE);
					this.m_pChildXREF = oPattern.ContentStream;
					m_oHatch.CreatePattern(oPattern, m_oHatchColor, m_oInteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}
				else
				{
					AddHatchFormXObjToResources(pFO, this.m_pChildXREF, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}

				pContent.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
				pContent.SetFillColor(KEY_PATTERN_RESOURCE);
				bFlat = true;
			}
			else
			{
				this.DeletePattern(pFO, KEY_PATTERN_RESOURCE);
				if (Annotation.IsColorTransparent(m_oInteriorColor) == false)
				{
					pContent.SetFillRGB(m_oInteriorColor);
					bFlat = true;
				}
			}

			if (IsCloudy)
			{
				GetNewCloudArea(pContent, m_rRectangle, m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oInteriorColor, true, bFlat);
			}
			else
			{
				// With a zero border the shape is only filled, if a fill exists. Otherwise it is
				// closed and stroked, and also filled when bFlat is true.
				pContent.Ellipse(rBorder);
				if (m_fBorderWidth == 0)
				{
					if (bFlat)
						pContent.Fill();
				}
				else if (bFlat)
					pContent.CloseFillStroke();
				else
					pContent.CloseStroke();
			}

			#region RichText

			// The caption line is the horizontal diameter for page rotations 0 and 180 and the
			// vertical diameter for 90 and 270.
			if (m_fBorderWidth > 0 && m_bCaption)
			{
				if (m_oPage.Rotate == 0 || m_oPage.Rotate == 180 )
				{
					pContent.MoveTo(m_rRectangle.X, m_rRectangle.Y + m_rRectangle.Height / 2);
					pContent.LineTo(m_rRectangle.X + m_rRectangle.Width, m_rRectangle.Y + m_rRectangle.Height / 2);
				}
				else if (m_oPage.Rotate == 90 || m_oPage.Rotate == 270)
				{
					pContent.MoveTo(m_rRectangle.X + m_rRectangle.Width/2, m_rRectangle.Y);
					pContent.LineTo(m_rRectangle.X + m_rRectangle.Width/2, m_rRectangle.Y + m_rRectangle.Height);
				}

				pContent.Stroke();
				PCBRTRenderer renderer = null;
				SizeF sz = SizeF.Empty;

				// The renderer is given an unbounded rectangle and wraps only at line returns, so
				// sz is the caption's natural size.
				if (m_oRichText.Count > 0)
				{
					RectangleF rtrect = new RectangleF(float.MinValue, float.MinValue, float.MaxValue, float.MaxValue);
					renderer = new PCBRTRenderer(m_oRichText, rtrect, pContent, ARTRenderer.DisplayModeEnu.LeaderLine);
					sz = renderer.GetPreferredSize(ARTRenderer.WordWrapModeEnu.LineReturnsOnly);
				}

				// The dash pattern is cleared so the caption text is not drawn dashed.
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
					pContent.SetDashPattern(new float[0], 0);

				if (renderer != null)
				{
					PointF po = GraphicUtil.FindCenter(m_rRectangle);
					// The caption box is centred horizontally on the rectangle centre, with its
					// top edge on the centre line.
					RectangleF captionbox = new RectangleF(po.X - sz.Width / 2, po.Y, sz.Width, sz.Height); ;

					pContent.Push();
					string rtGStateName = "BBGS_TEXT";
					// When fill and stroke opacities differ, the text gets its own state that uses
					// the stroke opacity for both. When they are equal, BBGS already applies that
					// alpha and the text state is removed.
					if (m_fOpacity != m_fOpacityFill)
					{
						PDFExtendedGraphicsState pExtGState = GetExtGStateObj(pFO, rtGStateName);
						pExtGState.AlphaFill = m_fOpacity;
						pExtGState.AlphaStroke = m_fOpacity;
						pContent.SetGraphicsState(rtGStateName);
					}
					else
					{
						PDFDictionary pResources = pFO.ResolveSubResource(DocObject.RES_KEY_EXTGSTATE, rtGStateName) as PDFDictionary;
						if (pResources != null)
						{
							pFO.RemoveSubResource(DocObject.RES_KEY_EXTGSTATE, rtGStateName);
						}
					}

					m_pCaptionLocation = GraphicUtil.FindCenter(captionbox);
					// The matrix rotates by the page rotation about the centre. A custom caption
					// rotation then adds Rotation and subtracts m_fCaptionRotation about the
					// caption centre.
					Matrix rot = new Matrix();
					rot.RotateAt(m_oPage.Rotate, po);

					if (m_fCaptionRotation != CR_NOROTATION)
					{
						if (Rotation != 0)
							rot.RotateAt(Rotation, m_pCaptionLocation);
						rot.RotateAt(-m_fCaptionRotation, m_pCaptionLocation);
					}

					// The bounding box is extended explicitly with the caption area laid out for
					// the page rotation. For 90 and 270 the width and height are swapped, and the
					// box sits on one side of the centre.
					int nRot = m_oPage.Rotate % 360;
					switch (nRot)
					{
						case 180:
							RectangleF capdest180 = new RectangleF(captionbox.X, po.Y - sz.Height, sz.Width, sz.Height);
							pContent.ExtendBoundingBox(capdest180);
							break;
						case 90:
							RectangleF capdest90 = new RectangleF(po.X - sz.Height, po.Y - sz.Width / 2, sz.Height, sz.Width);
							pContent.ExtendBoundingBox(capdest90);
							break;
						case 270:
							RectangleF capdest270 = new RectangleF(po.X, po.Y - sz.Width / 2, sz.Height, sz.Width);
							pContent.ExtendBoundingBox(capdest270);
							break;
						case 0:
						default:
							pContent.ExtendBoundingBox(captionbox);
							break;
					}

					// Matrix.Translate prepends by default, so this offset is applied in the
					// caption's own frame. It pushes the text half a border plus one unit off the
					// line.
					rot.Translate(0, m_fBorderWidth / 2 + 1);
					pContent.TransformMatrix(rot);
					m_oRichText.Render(renderer, pFO, captionbox);
					pContent.Pop();
				}
			}

			#endregion

			// RD holds the left, top, right and bottom gaps between m_rRectangle and the content
			// bounds, which are padded by half the border. For example, with rectangle X 10 and
			// width 40, and bounds X 8 and width 46, the left gap is 2 and the right gap is
			// 46-2-40 = 4.
			PDFArray pRD = new PDFArray();
			RectangleF rContentBBox = pContent.GetBoundingBox(m_fBorderWidth / 2);

			float fRDLeft = m_rRectangle.X - rContentBBox.X;
			float fRDTop = m_rRectangle.Y - rContentBBox.Y;
			float fRDRight = rContentBBox.Width - fRDLeft - m_rRectangle.Width;
			float fRDBottom = rContentBBox.Height - fRDTop - m_rRectangle.Height;
			pRD.Add(new PDFNumber(fRDLeft));
			pRD.Add(new PDFNumber(fRDTop));
			pRD.Add(new PDFNumber(fRDRight));
			pRD.Add(new PDFNumber(fRDBottom));

			m_pAnnotDict[AN.KEY_RD] = pRD;

			CreateAPs(pFO, pFOInvis, bIsFlat, bSetInvisMatrix, pContent, rContentBBox, "N", m_eBlendMode);

			BaseRebuildData();
		}
		#endregion Virtual Methods

		#region Member Variables
		/// <summary>
		/// Default rich-text style, read from and written to the DS entry.
		/// </summary>
		private string m_sRT;
		public static readonly string MEASUREMENT_DIAMETER = Mirilix.Properties.Resources.MsgSubjectDiameterMeasurement;
		public const string NAME = "DradeZa.Annotations.AnnotationMeasureDiameter";
		/// <summary>
		/// Subject string that marks migrated annotations, which are given a Measure on their first
		/// edit.
		/// </summary>
		public const string MEASUREMENT_DIAMETER_MIGRATION = "Diameter Measurement";
		public const string KEY_CIRCLEDIMENSION = "CircleDimension";

		bool m_bCaption; // Bool flag for Caption: bottom line
		bool m_bCaptionEx; // Bool flag for extended Caption: all lines

		/// <summary>
		/// Caption text scanned from the appearance stream. It is null unless the caption flag is
		/// set and an appearance exists.
		/// </summary>
		PDFTextData m_oCloudTextData;
		Region m_oCloudTextRegion;

		PointF m_pCaptionLocation = PointF.Empty;
		/// <summary>
		/// Starts empty, so any non-null Contents counts as edited until ReformatMeasure first
		/// runs.
		/// </summary>
		string m_sContentsMeasure = "";
		#endregion

		#region Public Props
		public override AnnotationTypeEnu TYPE
		{
			get { return AnnotationTypeEnu.MeasureDiameter; }
		}
		#endregion
	}
}
