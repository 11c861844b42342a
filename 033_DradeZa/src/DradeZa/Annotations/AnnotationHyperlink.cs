/*
 * Keeps a link annotation whose clickable area is either its rectangle or a set of quads read from
 * QuadPoints. ParseData loads the quads twice: in page coordinates for hit testing and saving, and
 * shifted by the rectangle origin for drawing. Having quads fixes the link in place: moving and
 * resizing are turned off, and the size and location properties are dropped. RebuildData writes
 * Border, QuadPoints and the batch query back to the dictionary. GetData turns a Dest entry into
 * an A action. Drawing fills the quads or the rectangle with the selection colour in outline mode
 * or while pressed, then strokes the border.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using DradeZa.Actions;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.Util;

namespace DradeZa.Annotations
{
	public class AnnotationHyperlink : Annotation
	{
		public const string NAME = "DradeZa.Annotations.AnnotationHyperlink";

		/// <summary>
		/// Shared by every hyperlink: when true, all link areas are shaded whether or not they are
		/// pressed.
		/// </summary>
		public static bool SHOW_OUTLINE_MODE = false;

		private List<PointF[]> m_oQuadPoints;

		/// <summary>
		/// The same quads as m_oQuadPoints, each point minus the rectangle's X and Y; Draw and
		/// DrawBorder paint with these, since they work relative to the rectangle's origin.
		/// </summary>
		private List<PointF[]> m_oQuadPointsInRectCoords;

		/// <summary>
		/// Read from and written to the BSIBatchQuery key; null removes the key on rebuild.
		/// </summary>
		private string m_sBatchQuery;

		public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.Link;

		public string BatchQuery
		{
			get
			{
				return m_sBatchQuery;
			}
			set
			{
				m_sBatchQuery = value;
			}
		}

		internal AnnotationHyperlink(Document pDoc, Page pParent, DradeZa.PDFTypes.PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
		{
		}

		internal AnnotationHyperlink(Document pDoc, Page pParent)
			: base(pDoc, pParent)
		{
		}

		internal override void DeleteAllChildren()
		{
			// Dest is dropped here along with the children the base removes.
			if (bmc.Contains("Dest"))
			{
				bmc.Remove("Dest");
			}
			base.DeleteAllChildren();
		}

		public override string DisplayText => Mirilix.Properties.Resources.MsgDisplayTextHyperlink;

		protected override bool Invisible => false;

		public List<PointF[]> QuadPoints => m_oQuadPoints;

		public void AddQuadPoint(PointF pStartPoint, PointF pEndPoint, float pAscent, float pDescent)
		{
			if (m_oQuadPoints == null)
			{
				m_oQuadPoints = new List<PointF[]>();
			}
			PointF[] newArr = new PointF[4];
			// Points are stored in perimeter order: 0 and 3 at the start point, 1 and 2 at the end
			// point, with the descent offset first and the ascent offset after, so AddLines plus
			// CloseFigure outlines the quad. This order differs from
			// AnnotationTextMarkup.AddQuadPoint.
			newArr[0] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, 0f - pDescent);
			newArr[1] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pDescent);
			newArr[2] = GraphicUtil.GetNormalFromLine(pEndPoint, pStartPoint, pAscent);
			newArr[3] = GraphicUtil.GetNormalFromLine(pStartPoint, pEndPoint, 0f - pAscent);
			m_oQuadPoints.Add(newArr);
		}

		/// <summary>
		/// The array is stored as given, so the caller must supply four points in perimeter order.
		/// </summary>
		public void AddQuadPoint(PointF[] pPoints)
		{
			if (m_oQuadPoints == null)
			{
				m_oQuadPoints = new List<PointF[]>();
			}
			m_oQuadPoints.Add(pPoints);
		}

		internal override string GetData(DradeZa.PDFTypes.PDFDictionary pDict, GetDataFlgs pGetDataFlgs)
		{
			// A Dest found in the annotation dictionary is written to the output as an A action
			// dictionary; if GetAction returns null, no A key is added.
			DradeZa.PDFTypes.PDFObject aObj = m_oDoc.GetVal(bmc["Dest"]);
			if (aObj != null)
			{
				AAction action = AAction.Create(m_oDoc, aObj);
				DradeZa.PDFTypes.PDFDictionary pAct = action.GetAction(m_oGlobalResIDTable, "A");
				if (pAct != null)
				{
					pDict["A"] = pAct;
				}
			}
			return base.GetData(pDict, pGetDataFlgs);
		}

		internal override void SetData(DradeZa.PDFTypes.PDFDictionary pDict)
		{
			base.SetData(pDict);
		}

		public override Region GetSelectableRegion(int pDocRotation, float pScale, float pBaseScale)
		{
			if (m_oQuadPoints.Count > 0)
			{
				GraphicsPath gp = new GraphicsPath();
				foreach (PointF[] arr in m_oQuadPoints)
				{
					// Each quad becomes its own closed figure, so the region covers every quad and
					// nothing between them.
					gp.AddLines(arr);
					gp.CloseFigure();
				}
				Region r = new Region(gp);
				gp.Dispose();
				return r;
			}
			return base.GetSelectableRegion(pDocRotation, pScale, pBaseScale);
		}

		public override void MoveTo(PointF pPoint, bool pMultiSelect, bool pMoveGroupCenter)
		{
			// Links with quads stay put; only rectangle-only links can be dragged.
			if (m_oQuadPoints.Count > 0)
			{
				return;
			}
			base.MoveTo(pPoint, pMultiSelect, pMoveGroupCenter);
		}

		internal override void DefineControlPoints(ControlPointData pCPD, bool pResetAnchor)
		{
			// Both flags are true only for rectangle-only links, matching the layout properties
			// offered in SupportedProperties.
			bool flag = m_oQuadPoints.Count == 0;
			pCPD.DefineControlPoints(m_rRectBox, flag, flag);
			base.DefineControlPoints(pCPD, pResetAnchor);
		}

		public override void MoveControlPoint(ControlPoint pControlPoint, PointF pPoint)
		{
			// Edit runs before the rectangle changes and Rebuild after, so the new rectangle is
			// written back to the dictionary.
			Edit();
			m_rRectBox = CalculateNewRectangle(pControlPoint, pPoint);
			Rebuild();
		}

		protected override void CreateDefault()
		{
			base.CreateDefault();
			bmc["Subtype"] = new DradeZa.PDFTypes.PDFName("Link");
		}

		public RectangleF RectangleF
		{
			get
			{
				return m_rRectBox;
			}
			set
			{
				m_rRectBox = value;
			}
		}

		protected override bool RemoveBorderArrayOnRebuild => false;

		internal override void PostTriggerLoad(DradeZa.Actions.TriggerAnnotation pTrigger)
		{
			base.PostTriggerLoad(pTrigger);
			// The Dest is read raw from the dictionary and handed to the trigger once the base has
			// loaded it.
			DradeZa.PDFTypes.PDFObject destObj = bmc["Dest"];
			if (destObj != null)
			{
				pTrigger.SetDest(destObj);
			}
		}

		protected override void ParseData(bool pBuildSreams, bool pApplyUserUnitScale)
		{
			base.ParseData(pBuildSreams, pApplyUserUnitScale);
			m_oQuadPoints = new List<PointF[]>();
			m_oQuadPointsInRectCoords = new List<PointF[]>();
			if (m_oDoc.GetVal(bmc["QuadPoints"]) is DradeZa.PDFTypes.PDFArray pDFArray)
			{
				int count = pDFArray.Length;
				// QuadPoints are read eight numbers at a time; any trailing numbers that do not
				// fill a group are ignored. For example, 18 entries give two quads and the last
				// two are skipped.
				for (int i = 0; i + 8 <= count; i += 8)
				{
					PointF[] quadPointArray = new PointF[4];
					PointF[] quadPointInRectCoordArray = new PointF[4];
					bool valid = true;
					for (int j = 0; j < 4; j++)
					{
						int index = j * 2 + i;
						DradeZa.PDFTypes.PDFNumber numX = pDFArray[index] as DradeZa.PDFTypes.PDFNumber;
						DradeZa.PDFTypes.PDFNumber numY = pDFArray[index + 1] as DradeZa.PDFTypes.PDFNumber;
						// A group with any non-number entry is skipped whole, so the two lists
						// never get a partial quad.
						if (numX == null || numY == null)
						{
							valid = false;
							break;
						}
						float fPointX = numX.ValueFloat;
						float fPointY = numY.ValueFloat;
						quadPointArray[j] = new PointF(fPointX, fPointY);
						// The offset uses m_rRectBox as it stands after base.ParseData.
						quadPointInRectCoordArray[j] = new PointF(fPointX - m_rRectBox.X, fPointY - m_rRectBox.Y);
					}
					if (!valid)
					{
						continue;
					}
					m_oQuadPoints.Add(quadPointArray);
					m_oQuadPointsInRectCoords.Add(quadPointInRectCoordArray);
				}
			}
			DradeZa.PDFTypes.PDFString pdfBatchQuery = m_oDoc.GetVal(bmc["BSIBatchQuery"]) as DradeZa.PDFTypes.PDFString;
			BatchQuery = ((pdfBatchQuery == null) ? null : pdfBatchQuery.Value);
		}

		protected override Color DefaultColor => Color.Black;

		public override bool Draw(APDFGraphics g, RectangleF pRectangle, int pRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim, bool pNoSmoothing)
		{
			try
			{
				// FinalizeGS runs in finally, so the graphics state is closed even if drawing
				// throws.
				g.InitializeGS(pScale);
				base.DrawAp(g, null, pRectangle, pRotation, pScale, pBaseScale);
				// Thumbnails skip the selection shading; the border is still drawn.
				if (!g.IsThumbnail)
				{
					if (SHOW_OUTLINE_MODE)
					{
						// With quads, only the quad shapes are shaded; without them, the whole
						// rectangle is filled from its origin.
						if (m_oQuadPointsInRectCoords.Count > 0)
						{
							IPDFGraphicsPath graphicsPath = g.CreateGraphicsPath();
							foreach (PointF[] arr in m_oQuadPointsInRectCoords)
							{
								graphicsPath.AddLines(arr);
								graphicsPath.CloseFigure();
							}
							g.FillPath(g.CreateBrush(PDFColors.BB_SELECT), graphicsPath);
							graphicsPath.Dispose();
						}
						else
						{
							g.FillRectangle(g.CreateBrush(PDFColors.BB_SELECT), 0f, 0f, m_rRectBox.Width, m_rRectBox.Height);
						}
					}
					else if (m_eAnnotationState == AnnotationStateEnu.Down)
					{
						if (m_oQuadPointsInRectCoords.Count > 0)
						{
							IPDFGraphicsPath graphicsPath2 = g.CreateGraphicsPath();
							foreach (PointF[] arr2 in m_oQuadPointsInRectCoords)
							{
								graphicsPath2.AddLines(arr2);
								graphicsPath2.CloseFigure();
							}
							g.FillPath(g.CreateBrush(PDFColors.BB_SELECT), graphicsPath2);
							graphicsPath2.Dispose();
						}
						else
						{
							g.FillRectangle(g.CreateBrush(PDFColors.BB_SELECT), 0f, 0f, m_rRectBox.Width, m_rRectBox.Height);
						}
					}
				}
				DrawBorder(g);
			}
			finally
			{
				g.FinalizeGS();
			}
			return true;
		}

		internal override void DrawBorder(APDFGraphics g)
		{
			// A dash pattern of exactly one zero value turns the border off entirely.
			if (m_fBorderPatternUnscaled != null && m_fBorderPatternUnscaled.Length == 1 && m_fBorderPatternUnscaled[0].CompareFloat(0f))
			{
				return;
			}
			g.StrokeColor = m_oColor;
			if (m_oQuadPointsInRectCoords.Count > 0)
			{
				// For quad links, a border effect style stops all border drawing; a zero border
				// width draws nothing.
				if (base.BorderEffectDict.S != null)
				{
					return;
				}
				if (m_fBorderWidth != 0f)
				{
					// The line width is changed only for this stroke and restored afterwards.
					float originalWidth = g.LineWidth;
					g.LineWidth = m_fBorderWidth;
					IPDFGraphicsPath quadPointsPath = g.CreateGraphicsPath();
					foreach (PointF[] array in m_oQuadPointsInRectCoords)
					{
						// An underline in BS mode strokes only edge 0→1 of each quad.
						// StartFigure keeps those segments from joining up.
						if (m_eBorderMode == BorderModeEnu.BS && m_eBorderStyle == BorderStyleEnu.Underline)
						{
							quadPointsPath.AddLine(array[0], array[1]);
							quadPointsPath.StartFigure();
						}
						else
						{
							quadPointsPath.AddLines(array);
							quadPointsPath.CloseFigure();
						}
					}
					switch (m_eBorderMode)
					{
					case BorderModeEnu.Border:
						// In Border mode the dash is set only when a scaled pattern exists;
						// otherwise the path is drawn solid.
						if (m_fBorderPatternScaled != null)
						{
							g.SetLineDash(m_fBorderPatternScaled);
						}
						g.DrawPath(quadPointsPath);
						break;
					case BorderModeEnu.BS:
						switch (m_eBorderStyle)
						{
						case BorderStyleEnu.Solid:
							g.DrawPath(quadPointsPath);
							break;
						case BorderStyleEnu.Dashed:
							g.SetLineDash(m_fBorderPatternScaled);
							g.DrawPath(quadPointsPath);
							break;
						case BorderStyleEnu.Underline:
							g.DrawPath(quadPointsPath);
							break;
						}
						break;
					case BorderModeEnu.None:
						break;
					}
					quadPointsPath.Dispose();
					g.LineWidth = originalWidth;
				}
			}
			else
			{
				// Rectangle-only links use the base border drawing.
				base.DrawBorder(g);
			}
		}

		public override string ToolTipText => GetActions().TextDescription;

		public override AnnotationPropertyEnu SupportedProperties
		{
			get
			{
				AnnotationPropertyEnu ret = AnnotationPropertyEnu.Color;
				// Size and location can only be edited when there are no quads, in line with
				// MoveTo and DefineControlPoints.
				if (m_oQuadPoints.Count == 0)
				{
					ret |= AnnotationPropertyEnu.LayoutLocation;
					ret |= AnnotationPropertyEnu.LayoutSize;
				}
				return ret | AnnotationPropertyEnu.LineWidth;
			}
		}

		protected override void RebuildData()
		{
			bmc["Subtype"] = new DradeZa.PDFTypes.PDFName("Link");
			// The Border array is [0 0 width], with the unscaled dash pattern added as a fourth
			// entry only for the Dashed style.
			DradeZa.PDFTypes.PDFArray pBorder = new DradeZa.PDFTypes.PDFArray();
			pBorder.Add(new DradeZa.PDFTypes.PDFNumber(0));
			pBorder.Add(new DradeZa.PDFTypes.PDFNumber(0));
			pBorder.Add(new DradeZa.PDFTypes.PDFNumber(m_fBorderWidth));
			if (m_eBorderStyle == BorderStyleEnu.Dashed)
			{
				DradeZa.PDFTypes.PDFArray dashPattern = new DradeZa.PDFTypes.PDFArray();
				float[] fBorderPatternUnscaled = m_fBorderPatternUnscaled;
				foreach (float f in fBorderPatternUnscaled)
				{
					float dashVal = f;
					dashPattern.Add(new DradeZa.PDFTypes.PDFNumber(dashVal));
				}
				pBorder.Add(dashPattern);
			}
			bmc[KEY_BORDER] = pBorder;
			if (m_oQuadPoints.Count > 0)
			{
				DradeZa.PDFTypes.PDFArray pQuads = new DradeZa.PDFTypes.PDFArray();
				// Each quad is written flat as eight numbers, x then y for points 0 to 3, which is
				// the layout ParseData reads back.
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
			}
			else
			{
				bmc.Remove("QuadPoints");
			}
			if (BatchQuery != null)
			{
				bmc["BSIBatchQuery"] = new DradeZa.PDFTypes.PDFString(BatchQuery, DradeZa.PDFTypes.PDFStringEncodeEnum.PDFDoc);
			}
			else
			{
				bmc.Remove("BSIBatchQuery");
			}
			base.RebuildData();
		}

		internal override void Delete(bool pWillReAdd)
		{
			// Triggers that refer to this link are released before the base delete runs.
			DradeZa.Actions.BSIActions bsiActions = m_oDoc.DocCatalog.BSIActions;
			if (bsiActions != null)
			{
				bsiActions.ReleaseTriggers(this);
			}
			base.Delete(pWillReAdd);
		}
	}
}
