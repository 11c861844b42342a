/*
 * Base for text markup annotations: it keeps a list of four-point quads in page coordinates and
 * keeps them in step with the QuadPoints array in the dictionary. ParseData reads them in, edits
 * such as MoveTo, MoveToBoundingBox, PositionNormalized and Normalize change each point in place
 * and then call Rebuild, and RebuildData writes them back. A selection Region built from the quads
 * is cached per scale; every edit clears the cached scale so the region is rebuilt on the next hit
 * test.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.PDFTypes;
using DradeZa.PDFTypes.Extended;
using DradeZa.Util;

namespace DradeZa.Annotations
{
	public class AnnotationTextMarkup : AnnotationMarkup
	{
		public const float LINE_WIDTH_RATIO = 0.0625f;

		protected List<PointF[]> m_oQuadPoints;

		/// <summary>
		/// Built by CreateSelectableRegion and owned here: the old region is disposed before a new
		/// one is made.
		/// </summary>
		protected Region m_oSelectRegion;

		/// <summary>
		/// The scale m_oSelectRegion was built for; edits set it to NaN to mark the region stale.
		/// </summary>
		protected float m_fCachedSelectRegionScale;

		internal AnnotationTextMarkup(Document pDoc, Page pParent, DradeZa.PDFTypes.PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
		{
		}

		internal AnnotationTextMarkup(Document pDoc, Page pParent)
			: base(pDoc, pParent)
		{
		}

		internal override string GetData(DradeZa.PDFTypes.PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			// When drawing data is requested, QuadPoints is handled through DeleteBMCKey on the
			// output dictionary.
			if ((pGetDataFlgs & GetDataFlgs.IncludeDrawingData) == GetDataFlgs.IncludeDrawingData)
			{
				DeleteBMCKey(pDict, "QuadPoints");
			}
			return base.GetData(pDict, pGetDataFlgs);
		}

		internal override void SetData(DradeZa.PDFTypes.PDFDictionary pDict)
		{
			SetBMCKey(pDict, "QuadPoints");
			base.SetData(pDict);
		}

		public virtual Color DefaultTextColor => Color.Black;

		public void AddQuadPoint(PointF pStartPoint, PointF pEndPoint, float pAscent, float pDescent)
		{
			if (m_oQuadPoints == null)
			{
				m_oQuadPoints = new List<PointF[]>();
			}
			PointF[] newArr = new PointF[4];
			// Unlike AnnotationHyperlink, 0 and 1 are offset by the ascent and 2 and 3 by the
			// descent, with 0 and 2 at the start point. Highlight drawing and the selection region
			// both expect this order.
			newArr[2] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, 0f - pDescent);
			newArr[3] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pDescent);
			newArr[1] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pAscent);
			newArr[0] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, 0f - pAscent);
			m_oQuadPoints.Add(newArr);
		}

		public override bool IsTextMarkup => true;

		public override AnnotationPropertyEnu SupportedProperties => AnnotationPropertyEnu.Color | AnnotationPropertyEnu.Opacity;

		public override void PositionNormalized(PointF pPoint, bool pMultiSelect)
		{
			Edit();
			int docRotation = base.Page.Rotate;
			Matrix mTranslate = new Matrix();
			mTranslate.Translate(pPoint.X, pPoint.Y);
			// The move by pPoint and the rotation by the page's Rotate value about the rectangle's
			// corner are combined into one matrix and applied to every quad point.
			mTranslate.RotateAt(docRotation, m_rRectBox.Location);
			float[] elements = mTranslate.Elements;
			foreach (PointF[] arr in m_oQuadPoints)
			{
				GraphicUtil.TransformPoints(elements, arr);
			}
			m_fCachedSelectRegionScale = float.NaN;
			Rebuild();
		}

		public override void Normalize(int pOriginalRotation, bool pMultiSelect)
		{
			// For rotation 0 or less, the quads are moved so the rectangle's corner goes to (0,0).
			if (pOriginalRotation > 0)
			{
				Matrix mToOriginal = new Matrix();
				// The rectangle's corners are turned back by the original rotation about its
				// centre; the bounding box of the result supplies the shift for the second matrix.
				PointF rectCenter = GraphicUtil.FindCenter(m_rRectBox);
				mToOriginal.RotateAt(-pOriginalRotation, rectCenter);
				PointF[] ptsExtremes = new PointF[2];
				ptsExtremes[0] = m_rRectBox.Location;
				ptsExtremes[1] = new PointF(m_rRectBox.X + m_rRectBox.Width, m_rRectBox.Y + m_rRectBox.Height);
				GraphicUtil.TransformPoints(mToOriginal, ptsExtremes);
				RectangleF oBoundingBoxOriginal = PDFRectangle.GetRectangle(ptsExtremes[0], ptsExtremes[1]);
				mToOriginal = new Matrix();
				mToOriginal.Translate(0f - oBoundingBoxOriginal.X, 0f - oBoundingBoxOriginal.Y);
				mToOriginal.RotateAt(-pOriginalRotation, rectCenter);
				float[] tElements = mToOriginal.Elements;
				foreach (PointF[] arr2 in m_oQuadPoints)
				{
					GraphicUtil.TransformPoints(tElements, arr2);
				}
				m_fCachedSelectRegionScale = float.NaN;
				Rebuild();
			}
			else
			{
				// With pPoint (0,0), MoveTo's delta equals the rectangle's own X and Y; a
				// rectangle at X 30 shifts every quad X by -30.
				MoveTo(Point.Empty, pMultiSelect: false, pMoveGroupCenter: true);
			}
		}

		public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			Edit();
			// The deltas run from the target to the rectangle: a rectangle at X 100 moved to X 40
			// gives xDelta 60, and every quad X drops by 60.
			float xDelta = m_rRectBox.X - pPoint.X;
			float yDelta = m_rRectBox.Y - pPoint.Y;
			// The group centre moves by the same delta only when asked and only for a grouped
			// parent.
			if (pMoveGroupCenter && IsGroupedParent)
			{
				m_pGroupCenter = new PointF(m_pGroupCenter.X - xDelta, m_pGroupCenter.Y - yDelta);
			}
			foreach (PointF[] oQuadArr in m_oQuadPoints)
			{
				for (int i = 0; i < oQuadArr.Length; i++)
				{
					oQuadArr[i] = new PointF(oQuadArr[i].X - xDelta, oQuadArr[i].Y - yDelta);
				}
			}
			m_fCachedSelectRegionScale = float.NaN;
			Rebuild();
		}

		public override void MoveToBoundingBox(RectangleF pGroupBox, float pOffsetX, float pOffsetY, float pScaleX, float pScaleY)
		{
			Edit();
			foreach (PointF[] oQuadArr in m_oQuadPoints)
			{
				for (int i = 0; i < oQuadArr.Length; i++)
				{
					// Each point is scaled about the group box corner and then offset: X 110, box
					// X 100, scale 2 and offset 5 give (10 * 2) + 5 + 100 = 125.
					oQuadArr[i] = new PointF((oQuadArr[i].X - pGroupBox.X) * pScaleX + pOffsetX + pGroupBox.X, (oQuadArr[i].Y - pGroupBox.Y) * pScaleY + pOffsetY + pGroupBox.Y);
				}
			}
			m_fCachedSelectRegionScale = float.NaN;
			Rebuild();
		}

		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
			if (pCPD.ControlPoints == null)
			{
				// A null control point list is replaced with an empty one before the base runs.
				pCPD.ControlPoints = new List<ControlPoint>();
			}
			base.DefineControlPoints(pCPD, pResetAnchor);
		}

		public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
		{
			// The region is rebuilt only when the scale differs from the cached one; otherwise the
			// same Region instance is returned to every caller.
			if (!m_fCachedSelectRegionScale.CompareFloat(pScale))
			{
				CreateSelectableRegion(pScale, pBaseScale);
			}
			return m_oSelectRegion;
		}

		public virtual void CreateSelectableRegion(float pScale, float pBaseScale)
		{
			m_fCachedSelectRegionScale = pScale;
			if (m_oSelectRegion != null)
			{
				m_oSelectRegion.Dispose();
				m_oSelectRegion = null;
			}
			// A scale of 0 or less leaves m_oSelectRegion null while the cached scale is still
			// recorded.
			if (pScale > 0f)
			{
				m_oSelectRegion = new Region();
				m_oSelectRegion.MakeEmpty();
				foreach (PointF[] arr in m_oQuadPoints)
				{
					GraphicsPath gp = new GraphicsPath();
					try
					{
						// The order 0,1,3,2 goes around the quad's perimeter; the stored order
						// 0,1,2,3 would cross itself.
						gp.AddLines(new PointF[4]
						{
							arr[0],
							arr[1],
							arr[3],
							arr[2]
						});
						// Each quad is unioned into a region that starts empty, so an empty quad
						// list gives an empty region rather than null.
						m_oSelectRegion.Union(gp);
					}
					finally
					{
						if (gp != null)
						{
							((System.IDisposable)gp).Dispose();
						}
					}
				}
			}
		}

		protected override void ParseData(bool pBuildStreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildStreams, pApplyUserUnitScale);
			m_oQuadPoints = new List<PointF[]>();
			if (!(m_oDoc.GetVal(bmc["QuadPoints"]) is DradeZa.PDFTypes.PDFArray pDFArray))
			{
				return;
			}
			int count = pDFArray.Length;
			// QuadPoints are read eight numbers per quad; trailing numbers that do not fill a
			// group are ignored, and a group with any non-number is dropped.
			for (int i = 0; i + 8 <= count; i += 8)
			{
				PointF[] quadPointArray = new PointF[4];
				bool valid = true;
				for (int j = 0; j < 4; j++)
				{
					int index = j * 2 + i;
					DradeZa.PDFTypes.PDFNumber numX = pDFArray[index] as DradeZa.PDFTypes.PDFNumber;
					DradeZa.PDFTypes.PDFNumber numY = pDFArray[index + 1] as DradeZa.PDFTypes.PDFNumber;
					if (numX == null || numY == null)
					{
						valid = false;
						break;
					}
					quadPointArray[j] = new PointF(numX.ValueFloat, numY.ValueFloat);
				}
				if (valid)
				{
					m_oQuadPoints.Add(quadPointArray);
				}
			}
		}

		protected override void RebuildData()
		{
			// QuadPoints is always written; an empty quad list writes an empty array instead of
			// removing the key.
			DradeZa.PDFTypes.PDFArray pQuads = new DradeZa.PDFTypes.PDFArray();
			foreach (PointF[] arr in m_oQuadPoints)
			{
				PointF[] array = arr;
				foreach (PointF p in array)
				{
					pQuads.Add(new DradeZa.PDFTypes.PDFNumber(p.X));
					pQuads.Add(new DradeZa.PDFTypes.PDFNumber(p.Y));
				}
			}
			bmc["QuadPoints"] = pQuads;
			base.RebuildData();
		}
	}
}
