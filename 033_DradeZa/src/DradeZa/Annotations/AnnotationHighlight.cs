/*
 * Draws and stores highlight markup as one filled shape per quad: two straight edges joined by
 * Bézier curves at both ends, so each highlighted run of text gets rounded caps. RebuildData
 * writes that shape into the appearance stream with Multiply blending and the annotation opacity.
 * DrawNoApStream paints the same outline straight to a graphics target when no appearance stream
 * is used. Both read the quad list kept by AnnotationTextMarkup, whose point order (0 and 1 on one
 * edge, 2 and 3 on the other) the path steps rely on.
 */
namespace DradeZa.Annotations
{
	public class AnnotationHighlight : AnnotationTextMarkup
	{
		public const string NAME = "DradeZa.Annotations.AnnotationHighlight";

		public override AnnotationTypeEnu TYPE => AnnotationTypeEnu.Highlight;

		internal AnnotationHighlight(Document pDoc, Page pParent, DradeZa.PDFTypes.PDFDictionary pDict)
			: base(pDoc, pParent, pDict)
		{
		}

		internal AnnotationHighlight(Document pDoc, Page pParent)
			: base(pDoc, pParent)
		{
		}

		public override System.Drawing.Color DefaultTextColor
		{
			get
			{
				return System.Drawing.Color.Yellow;
			}
		}

		public override void SetSubject()
		{
			m_sSubject = Mirilix.Properties.Resources.MsgSubjectHighlight;
			// The subject text is stored both in the field and, encoded as a PDF text string,
			// under the Subj key.
			bmc["Subj"] = new DradeZa.PDFTypes.Extended.PDFTextString(m_sSubject).Encode();
		}

		public static string DefaultSubject => Mirilix.Properties.Resources.MsgSubjectHighlight;

		protected override void CreateDefault()
		{
			base.CreateDefault();
			// The base default is built first, then Subtype is set, so this value wins over
			// anything the base writes there.
			bmc["Subtype"] = new DradeZa.PDFTypes.PDFName("Highlight");
		}

		protected override void RebuildData()
		{
			bmc["Subtype"] = new DradeZa.PDFTypes.PDFName("Highlight");
			FormObject apDictM;
			FormObject apDictN;
			bool hadNApDict;
			bool hadMApDict;
			GetApPackage(includeN: true, out apDictM, out apDictN, out hadNApDict, out hadMApDict);
			DradeZa.PDFGraphics.PDFContentBuilder cb = new DradeZa.PDFGraphics.PDFContentBuilder();
			// A BBGS graphics-state entry left in an existing M appearance is cleared before the
			// new content is set.
			if (hadMApDict)
			{
				DradeZa.PDFTypes.PDFDictionary eGSDict = apDictM.GetRefVal(RES_KEY_EXTGSTATE, "BBGS") as DradeZa.PDFTypes.PDFDictionary;
				if (eGSDict != null)
				{
					apDictM.SetRefVal(RES_KEY_EXTGSTATE, "BBGS", null);
				}
			}
			cb.SetFillRGB(m_oColor);
			foreach (System.Drawing.PointF[] arr in m_oQuadPoints)
			{
				// The curve depth scales with the quad's diagonal from point 0 to point 2: a
				// diagonal of 8.4852 gives baseOffset 2, so taller text gets deeper caps.
				float lineLength = DradeZa.Util.GraphicUtil.LineLength(arr[0], arr[2]);
				float baseOffset = lineLength / 4.2426f;
				cb.MoveTo(arr[0]);
				cb.LineTo(arr[1]);
				// Each control point comes from two normal steps: first off the edge by
				// -baseOffset, then off that result by +baseOffset, which pushes the curve outward
				// past the end of the quad.
				System.Drawing.PointF normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(arr[1], arr[0], 0f - baseOffset);
				System.Drawing.PointF p = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, arr[1], baseOffset);
				normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(arr[3], arr[2], baseOffset);
				System.Drawing.PointF p2 = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, arr[3], 0f - baseOffset);
				cb.CurveTo(p, p2, arr[3]);
				cb.LineTo(arr[2]);
				normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(arr[2], arr[3], 0f - baseOffset);
				p = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, arr[2], baseOffset);
				normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(arr[0], arr[1], baseOffset);
				p2 = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, arr[0], 0f - baseOffset);
				cb.CurveTo(p, p2, arr[0]);
				// Each quad is filled on its own, so overlapping quads are painted twice rather
				// than merged into one path.
				cb.Fill();
			}
			// The appearance bounds come from the drawn content, so the curved caps that reach
			// past the quads are included.
			System.Drawing.RectangleF boundRect = cb.GetBoundingBox(0f);
			SetApPackage(apDictM, apDictN, hadMApDict, hadNApDict, cb, boundRect, "N", Mirilix.Utilities.Redline.BlendModeEnum.Multiply, m_fOpacity, 1f);
			base.RebuildData();
		}

		internal override void DrawNoApStream(DradeZa.PDFGraphics.Rendering.APDFGraphics g, System.Drawing.RectangleF pRectangleF, int pProgressID, DradeZa.PDFGraphics.DrawParams pDrawParams)
		{
			System.Drawing.Color opaquedColor = pDrawParams.GetAdjustedColor(m_oColor);
			g.EnableBlendMode();
			// Opacity is turned into a byte for both stroke and fill alpha; 0.5 gives (byte)127.5
			// = 127.
			g.SetTransparencyState(Mirilix.Utilities.Redline.BlendModeEnum.Multiply, (byte)(m_fOpacity * 255f), (byte)(m_fOpacity * 255f));
			// At full opacity the adjusted colour keeps its own alpha; only below 1 is it replaced
			// with the opacity byte.
			if (m_fOpacity < 1f)
			{
				opaquedColor = System.Drawing.Color.FromArgb((int)((byte)(m_fOpacity * 255f)), opaquedColor);
			}
			DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFBrush brush = g.CreateBrush(opaquedColor);
			DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.IPDFGraphicsPath path = g.CreateGraphicsPath();
			foreach (System.Drawing.PointF[] pd in m_oQuadPoints)
			{
				float lineLength = DradeZa.Util.GraphicUtil.LineLength(pd[0], pd[2]);
				float baseOffset = lineLength / 4.2426f;
				path.AddLine(pd[0], pd[1]);
				System.Drawing.PointF normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(pd[1], pd[0], 0f - baseOffset);
				System.Drawing.PointF point = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, pd[1], baseOffset);
				normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(pd[3], pd[2], baseOffset);
				System.Drawing.PointF point2 = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, pd[3], 0f - baseOffset);
				path.AddBezier(pd[1], point, point2, pd[3]);
				path.AddLine(pd[3], pd[2]);
				normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(pd[2], pd[3], 0f - baseOffset);
				point = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, pd[2], baseOffset);
				normalFromLine = DradeZa.Util.GraphicUtil.GetNormalFromLine(pd[0], pd[1], baseOffset);
				point2 = DradeZa.Util.GraphicUtil.GetNormalFromLine(normalFromLine, pd[0], 0f - baseOffset);
				path.AddBezier(pd[2], point, point2, pd[0]);
				g.FillPath(brush, path);
				// The path is reset after each fill so the next quad does not fill earlier shapes
				// again; the brush and path are disposed only once, after the loop.
				path.Reset();
			}
			path.Dispose();
			brush.Dispose();
		}
	}
}
