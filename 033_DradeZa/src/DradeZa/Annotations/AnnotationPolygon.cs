/*
 * Models a PDF polygon annotation that is drawn either as a plain closed shape or as a cloud with
 * bumps along its edges. The type comes from the constructor for new annotations, or from the IT
 * name when ParseData reads an existing dictionary. That parse then rebuilds the selection region
 * from the flattened points. RebuildData writes Subtype and IT, builds a content stream for the
 * fill, the hatch, the cloud or the stroke, and encodes it as the normal appearance. It then moves
 * the vertices by the offset that encoding returns before calling the base. DrawNoApStream paints
 * the shape directly when no appearance stream is used, and DrawProperties draws a fixed
 * five-point preview inside a given rectangle.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;

using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
using DradeZa.Util;
using DradeZa.PDFGraphics.Rendering;
using Mirilix.Utilities.Redline;
using DradeZa.PDFGraphics.ColorSpace.Patterns.Hatch;

namespace DradeZa.Annotations
{
	/// <summary>
	/// <para>
	/// The PDF SDK AnnotationPolygon object.
	/// </para>
	/// <para>
	/// Annotation polygon can be used to create polygons or clouds.
	/// </para>
	/// </summary>
	public class AnnotationPolygon : AnnotationPolyBase
	{
		#region PolygonTypeEnum
		/// <summary>
		/// The type of polygon
		/// </summary>
		public enum PolygonTypeEnum
		{
			/// <summary>
			/// This is a plain polygon
			/// </summary>
			None = 0,
			/// <summary>
			/// This is a polygon cloud
			/// </summary>
			PolygonCloud,
		}
		#endregion

		/// <summary>
		/// The annotation type of this object
		/// </summary>
		public override AnnotationTypeEnu TYPE
		{
			get
			{
				return AnnotationTypeEnu.Polygon;
			}
		}

		/// <summary>
		/// Wraps an annotation loaded from an existing dictionary; the polygon type is left at its
		/// default until ParseData reads the IT entry.
		/// </summary>
		internal AnnotationPolygon(Document pDoc, Page pParent, PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
			{}

		/// <summary>
		/// Builds a new annotation of the given type; a cloud gets a cloudy border effect with
		/// intensity 2.
		/// </summary>
		internal AnnotationPolygon(Document pDoc, Page pParent, PolygonTypeEnum pPolygonType)
			: base(pDoc, pParent)
		{
			m_ePolygonType = pPolygonType;
			if(m_ePolygonType == PolygonTypeEnum.PolygonCloud)
			{
				m_eBorderEffect = BorderEffectEnum.Cloudy;
				m_fBorderEffectIntensity = 2.0f;
			}

			// The IT string is what keeps the cloud type in the file: RebuildData writes it as the
			// IT name and ParseData maps it back to PolygonCloud; for None, m_sIT is not set here.
			if(m_ePolygonType == PolygonTypeEnum.PolygonCloud)
			{
				this.m_sIT = "PolygonCloud";
			}
		}

		internal override string GetData(PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			// Handles the IT key of this class before the base handles the keys it shares with
			// other annotations.
			ParseKey(pDict, "IT");
			return base.GetData(pDict, pGetDataFlgs);
		}

		internal override void SetData(PDFDictionary pDict)
		{
			// Encodes the IT key, then lets the base encode the shared keys, the same order as
			// GetData.
			EncodeKey(pDict, "IT");
			base.SetData(pDict);
		}

		#region Properties
		/// <summary>
		/// PolygonType of this AnnotationPolygon object
		/// </summary>
		public PolygonTypeEnum PolygonType
		{
			get
			{
				// Holds the constructor argument, or the type derived from the last parsed IT
				// name.
				return m_ePolygonType;
			}
		}
		#endregion 

		/// <summary>
		/// Parse the AnnotationPolygon's data
		/// </summary>
		/// <param name="pBuildStreams"></param>
		/// <param name="pApplyUserUnitScale"></param>
		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			/** base Parse FIRST! **/
			base.ParseData(pBuildStreams, pApplyUserUnitScale);

			// Get the Polygon IT (intent)
			PDFName n = m_oDoc.DeRef(bmc["IT"]) as PDFName;
			// Any IT name other than "PolygonCloud" yields None; when IT is missing, m_sIT is
			// cleared and m_ePolygonType keeps its current value.
			if (n != null)
			{
				m_sIT = n.Value;
				switch(m_sIT)
				{
					// if the subtype is PolygonCloud it IS a cloud
					case "PolygonCloud": m_ePolygonType = PolygonTypeEnum.PolygonCloud; break;
					// if there is no subtype we call this a regular old polygon
					default: m_ePolygonType = PolygonTypeEnum.None; break;
				}
			}
			else
			{
				// A null intent makes the next RebuildData remove IT from the dictionary.
				m_sIT = null;
			}

			/** NOTE: THIS HAS TO OCCUR LAST!!! **/
			CreateSelectableRegion(m_fCachedSelectRegionScale);
		}

		/// <summary>
		/// Returns the properties that this annotation supports
		/// </summary>
		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				return	AnnotationPropertyEnu.Color				|
						AnnotationPropertyEnu.ColorFill			| 
						AnnotationPropertyEnu.Opacity			|
						AnnotationPropertyEnu.OpacityFill		|
						AnnotationPropertyEnu.LineWidth			|
						AnnotationPropertyEnu.LineStyle			|
						AnnotationPropertyEnu.LineEffect		|
						AnnotationPropertyEnu.Rotation			|
						AnnotationPropertyEnu.LayoutLocation	|
						AnnotationPropertyEnu.LayoutSize		|
						AnnotationPropertyEnu.Mirror				|
						AnnotationPropertyEnu.HatchPattern		|	
						AnnotationPropertyEnu.BlendMode			|
						AnnotationPropertyEnu.LineStyleCustom;
			}
		}

		/// <summary>
		/// Convinience methods to set the Subject of this AnnotationPolygon object from its type.
		/// </summary>
		public override void SetSubject()
		{
			// The subject text comes from resources and depends only on the polygon type, then is
			// written to Subj as a text string.
			switch (m_ePolygonType)
			{
				case PolygonTypeEnum.None:		// if there is no polygon type, it's just a polygon.
				{
					// If we have a polygon created as MEASUREMENT_AREA
					// don't override the subject on space object
					// load so we don't overwrite the properties
					// that are set on load polygon measure (VolumeT args)
					PDFString s = bmc["Subj"] as PDFString;
					// A plain polygon whose Subj already equals MEASUREMENT_AREA returns before
					// anything is assigned, so both m_sSubject and the stored Subj stay as they
					// are.
					if (s != null && s.Value == MEASUREMENT_AREA)
					{
						return;
					}

					m_sSubject	= Mirilix.Properties.Resources.MsgSubjectPolygon;
					break;
				}
				case PolygonTypeEnum.PolygonCloud:	// if the polygon type is cloud, then it's a cloud.
					m_sSubject	= Mirilix.Properties.Resources.MsgSubjectCloud;
					break;
			}
			bmc["Subj"]	= new PDFTextString(m_sSubject).Encode();
		}

		/// <summary>
		/// Create default data
		/// </summary>
		protected override void CreateDefault()
		{
			base.CreateDefault();

			// The default shape is a triangle with vertices (0,0), (100,0) and (50,50), stored as
			// a flat x,y number list under KEY_VERTICES.
			bmc["Subtype"] = new PDFName("Polygon", false);
			PDFArray points = new PDFArray();
			points.Add(new PDFNumber(0));
			points.Add(new PDFNumber(0));

			points.Add(new PDFNumber(100));
			points.Add(new PDFNumber(0));

			points.Add(new PDFNumber(50));
			points.Add(new PDFNumber(50));
			bmc[KEY_VERTICES] = points;
		}

		/// <summary>
		/// Create selectable region
		/// </summary>
		/// <param name="pScale">the display scale</param>
		protected override void CreateSelectableRegion(float pScale)
		{
			// When the interior is opaque or hatched, the whole area is clickable, so the region
			// is the filled polygon plus a band along every edge; otherwise the base builds the
			// region.
			if (!Annotation.IsColorTransparent(m_oInteriorColor) || HasHatchPattern)
			{
				// Caching the scale lets ParseData rebuild the region at the same scale after a
				// reload.
				m_fCachedSelectRegionScale = pScale;
				// The old Region is disposed before it is replaced; with a scale of zero or less
				// it stays null in this branch.
				if (m_oSelectRegion != null)
				{
					m_oSelectRegion.Dispose();
					m_oSelectRegion = null;
				}

				if(pScale > 0)
				{
					if (m_oPointsAAFlat != null)
					{
						GraphicsPath path = new GraphicsPath();
						if (m_oPointsAAFlat.Count > 0)
						{
							// Consecutive points are joined by lines, and CloseFigure adds the
							// edge from the last point back to the first, so the region covers the
							// enclosed area.
							int count = m_oPointsAAFlat.Count;
							// draw lines
							for (int i = 1; i < count; i++)
							{
								path.AddLine(m_oPointsAAFlat[i - 1], m_oPointsAAFlat[i]);
							}
							path.CloseFigure();

							m_oSelectRegion = new Region(path);

							// calculate (inner, outter) based on line style data and border width
							float selFullInner, selFullOuter;
							// By default the band reaches half the border width on each side, e.g.
							// width 4 gives 2 inside and 2 outside; line style data replaces both
							// values based on the winding direction.
							selFullInner = m_fBorderWidth / 2;
							selFullOuter = m_fBorderWidth / 2;
							if (m_oLineStyleData != null)
							{
								bool isClockwise = GraphicUtil.IsPolygonClockWise(m_oPointsAAFlat);
								m_oLineStyleData.CalculateFullLineSize(isClockwise, m_fBorderWidth, out selFullInner, out selFullOuter);
							}

							// Intersect each connecting line
							for (int i = 1; i < count; i++)
							{
								// Each edge adds a band of the computed inner and outer width at
								// this scale, and the statement after the loop adds the closing
								// edge from the last point to the first.
								m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(m_oPointsAAFlat[i - 1], m_oPointsAAFlat[i], selFullInner, selFullOuter, pScale));
							}

							// Intersect from last to first
							m_oSelectRegion.Union(GraphicUtil.GetSelectableRegionFromLine(m_oPointsAAFlat[count - 1], m_oPointsAAFlat[0], selFullInner, selFullOuter, pScale));
						}
						path.Dispose();
					}
					else
					{
						// Without flattened points, an empty but non-null region is kept, so hit
						// tests find nothing.
						m_oSelectRegion = new Region();
						m_oSelectRegion.MakeEmpty();
					}
				}
			}
			else
			{
				base.CreateSelectableRegion(pScale);
			}

			// Cloud bumps reach beyond the outline, so a circle for each bump is added to the
			// region whatever branch built it above.
			if (pScale > 0 && IsCloudy)
			{
				if (m_oPointsAAFlat != null && m_oPointsAAFlat.Count > 0)
				{
					float radiusX;
					// Returns the bump centres and sets the bump radius through radiusX; each
					// centre becomes a circle of diameter 2 × radiusX.
					PointF[] points = GetCloudPointsFromFlatPoint(m_oPointsAAFlat.ToArray(), m_fBorderEffectIntensity, m_bBorderEffectInverted, out radiusX, false);
					if (points != null)
					{
						GraphicsPath cloudPath = new GraphicsPath();
						foreach (PointF p in points)
						{
							cloudPath.AddEllipse(p.X - radiusX, p.Y - radiusX, radiusX * 2, radiusX * 2);
						}
						m_oSelectRegion.Union(cloudPath);
						cloudPath.Dispose();
					}
				}
			}
		}

		/// <summary>
		/// Draw the properties preview for this object
		/// </summary>
		/// <param name="pPDFGraphics"></param>
		/// <param name="pRect"></param>
		public override void DrawProperties(DradeZa.PDFGraphics.Rendering.APDFGraphics pPDFGraphics, Rectangle pRect)
		{
			if(IsCloudy)
			{
				// Preview sizing scales with the rectangle height: for height 32, size is 20 and
				// rad is about 3.56, and the box is centred horizontally and placed 2 pixels below
				// the top.
				int size = (int)(pRect.Height / 1.6f);
				float rad = pRect.Height / 9f;
				Rectangle bbox = new Rectangle(
					pRect.X + (pRect.Width - size) / 2,
					pRect.Y + 2,
					size,
					size);

				PointF[] points = new PointF[5];
				// An inverted cloud uses a larger outline, pushed out by a quarter of the preview
				// width on each side and by multiples of rad vertically; height / 3 is integer
				// division.
				if(m_bBorderEffectInverted)
				{
					int height = bbox.Height;
					float offsetX = pRect.Width / 4f;
					points[0] = new PointF(bbox.X - offsetX, bbox.Y + height / 3 - 5 * rad);
					points[1] = new PointF(bbox.X - offsetX, bbox.Y + height + 5*rad);
					points[2] = new PointF(bbox.X + bbox.Width + offsetX, bbox.Y + height + 5 * rad);
					points[3] = new PointF(bbox.X + bbox.Width + offsetX, bbox.Y + height / 3 - 5 * rad);
					points[4] = new PointF(bbox.X + bbox.Width / 2, bbox.Y - 8*rad);
				}
				else
				{
					// Outlines a house-like pentagon: the walls run from one third of the height
					// to the bottom, with the apex at the top centre, and every point is raised by
					// rad.
					points[0] = new PointF(bbox.X, bbox.Y + bbox.Height / 3 - rad);
					points[1] = new PointF(bbox.X, bbox.Y + bbox.Height - rad);
					points[2] = new PointF(bbox.X + bbox.Width, bbox.Y + bbox.Height - rad);
					points[3] = new PointF(bbox.X + bbox.Width, bbox.Y + bbox.Height / 3 - rad);
					points[4] = new PointF(bbox.X + bbox.Width / 2, bbox.Y - rad);
				}
				
				// The preview always uses intensity 2; the interior is filled only when the
				// interior color is not transparent.
				RenderCloudyShapeFromPoints(pPDFGraphics, points, 2, m_bBorderEffectInverted, m_oColor, m_oInteriorColor, false, !IsColorTransparent(m_oInteriorColor));
			}
			else
			{
				// Because padding - 3 is 0, the box is a square with side pRect.Height, centred
				// horizontally and starting one pixel above pRect.Y; e.g. a 100×30 rectangle at
				// (0,0) gives (35,-1,30,30).
				const int padding = 3;
				Rectangle bbox = new Rectangle(
					pRect.X + padding - 3 + (pRect.Width - pRect.Height) / 2,
					pRect.Y + padding - 4,
					pRect.Height - 2 * (padding - 3),
					pRect.Height - 2 * (padding - 3));

				PointF[] points = new PointF[5];
				// Forms the same pentagon as the cloud preview, but without the rad offset.
				points[0] = new PointF(bbox.X, bbox.Y + bbox.Height / 3);
				points[1] = new PointF(bbox.X, bbox.Y + bbox.Height);
				points[2] = new PointF(bbox.X + bbox.Width, bbox.Y + bbox.Height);
				points[3] = new PointF(bbox.X + bbox.Width, bbox.Y + bbox.Height / 3);
				points[4] = new PointF(bbox.X + bbox.Width / 2, bbox.Y);

				// create Graphics path
				IPDFGraphicsPath polygon = pPDFGraphics.CreateGraphicsPath();
				polygon.AddLines(points);
				polygon.CloseFigure();

				if (!IsColorTransparent(m_oInteriorColor))
				{
					using (IPDFBrush fillBrush = pPDFGraphics.CreateBrush(m_oInteriorColor))
					{
						pPDFGraphics.FillPath(fillBrush, polygon);
					}
				}

				if (m_fBorderWidth > 0)
				{
					IPDFPen linePen = pPDFGraphics.CreatePen(m_oColor, m_fBorderWidth);
					// The preview uses the scaled dash pattern; the PDF content stream uses the
					// unscaled one.
					if (m_eBorderStyle == BorderStyleEnu.Dashed)
					{
						UpdateBorderPattern();
						linePen.DashPattern = m_fBorderPatternScaled;
					}
					pPDFGraphics.DrawPath(linePen, polygon);
					linePen.Dispose();
				}
				polygon.Dispose();
			}
		}

		/// <summary>
		/// Used when we need to call base.RebuildData() from objects that call this method
		/// </summary>
		protected void BaseRebuildData()
		{
			// Lets derived classes that override RebuildData reach the AnnotationPolyBase version
			// without running this class's appearance build.
			base.RebuildData();
		}

		/// <summary>
		/// Rebuild the data for this annotation
		/// </summary>
		protected override void RebuildData()
		{
			// Subtype is always rewritten; IT is written only when the intent is non-empty and
			// removed otherwise.
			bmc["Subtype"] = new PDFName("Polygon", false);
			if (m_sIT != null && m_sIT.Length > 0)
			{
				bmc["IT"] = new PDFName(m_sIT, false);
			}
			else
			{
				bmc.Remove("IT");
			}

			// A blend mode other than Normal asks the setup to prepare an extended graphics state
			// for the appearance.
			bool useExtGState = (this.m_eBlendMode != BlendModeEnum.Normal);
			FormObject apN;
			FormObject apR;
			bool optContentActive;
			bool optContentDefault;
			this.SetupExtGStateAndOptionalContent(useExtGState, out apN, out apR, out optContentActive, out optContentDefault);

			// construct chain if supported
			PDFContentBuilder builder = new PDFContentBuilder();

			// Opacity/Opacity fill
			if (m_fOpacity != 1 || m_fOpacityFill != 1)
			{
				// Opacity goes through the BBGS graphics state, with separate alpha values for
				// fill and stroke.
				PDFExtendedGraphicsState extGState = this.CreateOrGetExtGState(apN);
				extGState.AlphaFill = m_fOpacityFill;
				extGState.AlphaStroke = m_fOpacity;
				builder.SetGraphicsState("BBGS");
			}
			else
			{
				// With full opacity, an earlier BBGS entry is cleared, so an old alpha value does
				// not stay in the appearance resources.
				PDFDictionary extGState = apN.GetResource(Annotation.RES_KEY_EXTGSTATE, "BBGS") as PDFDictionary;
				if (extGState != null)
				{
					apN.SetResource(Annotation.RES_KEY_EXTGSTATE, "BBGS", null);
				}
			}

			// Line color
			builder.SetStrokeRGB(m_oColor);

			// Line width
			builder.SetLineWidth(m_fBorderWidth);
		
			if (m_eBorderStyle == BorderStyleEnu.Dashed)
			{
				builder.SetDashPattern(m_fBorderPatternUnscaled, 0);
			}

			bool hasFill = false;
			// A hatch pattern takes precedence over a solid interior color, and the interior color
			// is passed to CreateHatch as well.
			if (HasHatchPattern)
			{
				// When RebuildHatch is set, a new tiling cell is built and its object ID kept in
				// AppKey; otherwise the resource named by AppKey is attached again. Both paths use
				// the annotation rotation plus the page rotation and the current hatch scale.
				if (RebuildHatch)
				{
					TilingCellBuilder hatch = this.CreateTilingCellBuilder(apN, KEY_PATTERN_RESOURCE);
					this.AppKey = hatch.GetObjectID();
					m_oHatch.CreateHatch(hatch, m_oHatchColor, m_oInteriorColor, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}
				else
				{
					this.m_oPage.SetHatchResource(apN, this.AppKey, KEY_PATTERN_RESOURCE, m_fRotation + m_oPage.Rotate, m_fHatchScale);
				}
				builder.SetFillColorSpace(PDFContentBuilder.ColorSpaceEnu.Pattern);
				builder.SetFillColor(KEY_PATTERN_RESOURCE);
				hasFill = true;
			}
			else
			{
				// Without a hatch, the pattern resource is removed so the appearance no longer
				// refers to it.
				this.RemovePatternResource(apN, KEY_PATTERN_RESOURCE);
				if (!IsColorTransparent(m_oInteriorColor))
				{
					builder.SetFillRGB(m_oInteriorColor);
					hasFill = true;
				}
			}

			if (IsCloudy)
			{
				// The cloud is built from the outline flattened at low curve tolerance; the
				// control points are then added to the bounding box so it covers the curve handles
				// as well.
				List<PointF> points = GraphicUtil.FlattenCurve(m_oPoints, GraphicUtil.CurveToleranceQualityEnu.Low);
				if (points != null)
				{
					RenderCloudyShapeFromPoints(builder, points.ToArray(), m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oInteriorColor, false, hasFill);
				}

				foreach (PolyPointItem pt in m_oPoints)
				{
					if (pt.HasControlPointPrev)
					{
						builder.ExtendBoundingBox(pt.ControlPointPrev);
					}	
					if (pt.HasControlPointNext)
					{
						builder.ExtendBoundingBox(pt.ControlPointNext);
					}
				}
			}
			else
			{
				// Line style data draws its own stroke, so only the fill path is emitted here
				// first, and drawStroke is turned off.
				bool drawStroke = true;
				if (m_oLineStyleData != null)
				{
					// Render Interior
					if (m_oPoints.Count > 1)
					{
						if (hasFill)
						{
							PolyPointItem p1 = m_oPoints[0];

							builder.MoveTo(p1.Point);
							for (int i = 1; i < m_oPoints.Count; ++i)
							{
								PolyPointItem p2 = m_oPoints[i];
								// Segment rule: with both handles, a cubic curve is drawn; when
								// one handle is missing, the endpoint stands in for it; with
								// neither, a straight line is drawn.
								if (p1.HasControlPointNext && p2.HasControlPointPrev)
								{
									builder.CurveTo(p1.ControlPointNext, p2.ControlPointPrev, p2.Point);
								}
								else if (!p1.HasControlPointNext && p2.HasControlPointPrev)
								{
									builder.CurveTo(p1.Point, p2.ControlPointPrev, p2.Point);
								}
								else if (p1.HasControlPointNext && !p2.HasControlPointPrev)
								{
									builder.CurveTo(p1.ControlPointNext, p2.Point, p2.Point);
								}
								else
								{
									builder.LineTo(p2.Point);
								}
								p1 = p2;
							}

							// close shape to beginning
							PolyPointItem pBeg = m_oPoints[0];
							// The closing segment back to the first point follows the same rule; a
							// closing straight line is left to ClosePath.
							if (pBeg.HasControlPointPrev)
							{
								if (p1.HasControlPointNext)
								{
									builder.CurveTo(p1.ControlPointNext, pBeg.ControlPointPrev, pBeg.Point);
								}
								else
								{
									builder.CurveTo(p1.Point, pBeg.ControlPointPrev, pBeg.Point);
								}
							}
							else if (p1.HasControlPointNext)
							{
								builder.CurveTo(p1.ControlPointNext, pBeg.Point, pBeg.Point);
							}

							builder.ClosePath();
							builder.Fill();
						}
					}

					// Render custom styled line
					m_oLineStyleData.Render(this.m_oPage, apN, builder, m_oPoints, true, m_oColor, m_fBorderWidth, m_fOpacity, m_fOpacityFill); 
					drawStroke = false;
				}
				else
				{
					if (m_oPoints.Count > 1)
					{
						// In this branch drawStroke is still true, so the path is built whenever
						// there are at least two points.
						if (drawStroke || hasFill)
						{
							PolyPointItem p1 = m_oPoints[0];

							builder.MoveTo(p1.Point);
							for (int i = 1; i < m_oPoints.Count; ++i)
							{
								PolyPointItem p2 = m_oPoints[i];
								if (p1.HasControlPointNext && p2.HasControlPointPrev)
								{
									builder.CurveTo(p1.ControlPointNext, p2.ControlPointPrev, p2.Point);
								}
								else if (!p1.HasControlPointNext && p2.HasControlPointPrev)
								{
									builder.CurveTo(p1.Point, p2.ControlPointPrev, p2.Point);
								}
								else if (p1.HasControlPointNext && !p2.HasControlPointPrev)
								{
									builder.CurveTo(p1.ControlPointNext, p2.Point, p2.Point);
								}
								else
								{
									builder.LineTo(p2.Point);
								}

								p1 = p2;
							}

							// close shape to beginning
							PolyPointItem pBeg = m_oPoints[0];
							if (pBeg.HasControlPointPrev)
							{
								if (p1.HasControlPointNext)
								{
									builder.CurveTo(p1.ControlPointNext, pBeg.ControlPointPrev, pBeg.Point);
								}
								else
								{
									builder.CurveTo(p1.Point, pBeg.ControlPointPrev, pBeg.Point);
								}
							}
							else if (p1.HasControlPointNext)
							{
								builder.CurveTo(p1.ControlPointNext, pBeg.Point, pBeg.Point);
							}
						}
					}

					// Here drawStroke is true, so only a zero border width leads to a fill without
					// a stroke; otherwise the path is closed and stroked, and filled too when
					// there is a fill.
					if (m_fBorderWidth == 0 || !drawStroke)
					{
						if(hasFill)
						{
							builder.ClosePath();
							builder.Fill();
						}
					}
					else
					{
						if(hasFill)
						{
							builder.CloseFillStroke();
						}
						else
						{
							builder.CloseStroke();
						}
					}
				}// end no line style data
			}// end not cloudy

			// The bounding box comes from the builder, given the border width; EncodeAppStream
			// writes the N appearance and returns an offset, and every vertex is then moved by it.
			RectangleF bbox = builder.GetBoundingBox(m_fBorderWidth);
			PointF offset = this.EncodeAppStream(apN, apR, optContentActive, optContentDefault, builder, bbox, "N", m_eBlendMode, 1f, 1f);

			foreach (PolyPointItem pt in m_oPoints)
			{
				pt.Offset(offset.X, offset.Y);
			}

			// The base runs last, so it sees the vertices after they have been offset.
			base.RebuildData();
		}

		internal override void DrawNoApStream(APDFGraphics g, RectangleF pRectangleF, int pProgressID, DrawParams pDrawParams)
		{
			// Both colors are mapped through the draw parameters before any alpha is applied.
			Color c = pDrawParams.GetColorForDrawParams(m_oColor);
			Color ic = pDrawParams.GetColorForDrawParams(m_oInteriorColor);

			bool sizeBorder = m_fBorderWidth > 0;
			bool sizeInterior = !IsColorTransparent(ic);

			// Fewer than two points draws nothing at all.
			if (m_oPoints.Count > 1)
			{
				IPDFBrush b = null;
				if (sizeInterior)
				{
					// m_fOpacity sets the alpha of both the fill and the stroke here, e.g. 0.5
					// gives (byte)127.5 = 127.
					if (m_fOpacity < 1.0f)
					{
						ic = Color.FromArgb((byte)(m_fOpacity * 255.0f), ic);
					}
					b = g.CreateBrush(ic);
				}

				if (m_fOpacity < 1.0f)
				{
					c = Color.FromArgb((byte)(m_fOpacity * 255.0f), c);
				}

				// The pen needs a width above zero; with a zero border width, sizeBorder is false
				// and the path is never stroked.
				IPDFPen p = g.CreatePen(c, (m_fBorderWidth == 0 ? 0.01f : m_fBorderWidth));
				
				if (m_eBorderStyle == BorderStyleEnu.Dashed)
				{
					p.DashPattern = m_fBorderPatternUnscaled;
				}

				if (m_eBlendMode != BlendModeEnum.Normal)
				{
					g.EnableBlendMode();
					g.SetTransparencyState(m_eBlendMode, (byte)(m_fOpacity*255.0f), (byte)(m_fOpacity*255.0f));
				}
				IPDFGraphicsPath polygon = g.CreateGraphicsPath();

				// The cloud is drawn only when its intensity is positive; otherwise a cloudy
				// annotation is drawn as a plain polygon.
				if (IsCloudy && m_fBorderEffectIntensity > 0)
				{
					List<PointF> points = GraphicUtil.FlattenCurve(m_oPoints, GraphicUtil.CurveToleranceQualityEnu.Low);
					if (points != null)
					{
						RenderCloudyShapeFromPoints(g, points.ToArray(), m_fBorderEffectIntensity, m_bBorderEffectInverted, m_oColor, m_oInteriorColor, false, sizeInterior);
					}
				}
				else if (m_oPoints.Count > 1)
				{
					if (sizeInterior || sizeBorder)
					{
						// Uses the same segment rule as RebuildData, but each Bezier names its
						// start point explicitly, and the figure is closed after the last segment.
						PolyPointItem p1 = m_oPoints[0];
						for (int i = 1; i < m_oPoints.Count;  ++i)
						{
							PolyPointItem p2 = m_oPoints[i];
							if (p1.HasControlPointNext && p2.HasControlPointPrev)
							{
								polygon.AddBezier(p1.Point, p1.ControlPointNext, p2.ControlPointPrev, p2.Point);
							}
							else if (!p1.HasControlPointNext && p2.HasControlPointPrev)
							{
								polygon.AddBezier(p1.Point, p1.Point, p2.ControlPointPrev, p2.Point);
							}
							else if (p1.HasControlPointNext && !p2.HasControlPointPrev)
							{
								polygon.AddBezier(p1.Point, p1.ControlPointNext, p2.Point, p2.Point);
							}
							else
							{
								polygon.AddLine(p1.Point, p2.Point);
							}
							p1 = p2;
						}
						
						PolyPointItem pBeg = m_oPoints[0];
						if (pBeg.HasControlPointPrev)
						{
							if (p1.HasControlPointNext)
							{
								polygon.AddBezier(p1.Point, p1.ControlPointNext, pBeg.ControlPointPrev, pBeg.Point);
							}
							else
							{
								polygon.AddBezier(p1.Point, p1.Point, pBeg.ControlPointPrev, pBeg.Point);
							}
						}
						else if (p1.HasControlPointNext)
						{
							polygon.AddBezier(p1.Point, p1.ControlPointNext, pBeg.Point, pBeg.Point);
						}
						polygon.CloseFigure();

						if (sizeInterior)
						{
							g.FillPath(b, polygon);
						}

						if (sizeBorder)
						{
							g.DrawPath(p, polygon);
						}
					}
				}

				// The path, the pen and the optional brush are released once drawing is done.
				polygon.Dispose();
				p.Dispose();
				if (b != null)
				{
					b.Dispose();
				}
			}
		}

		/// <summary>
		/// The Polygon type, PolygonCloud or generic polygon
		/// </summary>
		PolygonTypeEnum m_ePolygonType = PolygonTypeEnum.None;

		/// <summary>
		/// Measurement type strings.
		/// </summary>
		public static readonly string MEASUREMENT_AREA = Mirilix.Properties.Resources.MsgSubjectMeasureArea;
		/// <summary>
		/// Measurement type strings.
		/// </summary>
		public static readonly string MEASUREMENT_VOLUME = Mirilix.Properties.Resources.MsgSubjectMeasureVolume;

		/// <summary>
		/// Full type name of this annotation class
		/// </summary>
		public const string NAME = "DradeZa.Annotations.AnnotationPolygon";
	}	
}
