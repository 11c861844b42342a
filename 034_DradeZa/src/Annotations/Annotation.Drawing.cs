using System.Collections.Generic;
using System.Threading;
using Mirilix.Core.Graphics;
using DradeZa.Annotations.DrawInfo;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;

namespace DradeZa.Annotations
{
	public partial class Annotation
	{
		/// <summary>
		/// While true no markup is drawn dimmed (filtered or moving markups included), for
		/// exports that must show every markup as it is.
		/// </summary>
		public static bool FORCE_NODIMMING = false;

		/// <summary>
		/// Draws this markup alone onto g, whose transform already maps the page space.
		/// </summary>
		/// <param name="pRectangle">Part of the page to draw; empty for the whole markup.</param>
		/// <param name="pPaintActiveBorder">Not used: the active border is drawn by the view's control points.</param>
		/// <param name="pDim">True to draw the markup dimmed (unless FORCE_NODIMMING is set).</param>
		/// <param name="pNoSmoothing">True to draw without anti-aliasing.</param>
		public bool Draw(APDFGraphics g, BBRectangleF pRectangle, int pDocRotation, float pScale, float pBaseScale, bool pPaintActiveBorder, bool pDim, bool pNoSmoothing)
		{
			var contents = new List<PDFContent>();
			try
			{
				IAnnotationRenderer renderer = Page.GetAnnotationRenderer(this, g.PDFGraphicsFactory, contents, CancellationToken.None);
				AnnotationDrawInfo info = GetAnnotationDrawInfo(m_oPage.GetPageDrawInfo(null), g.PDFGraphicsFactory, renderer);
				return info.Draw(g, CancellationToken.None, pRectangle, pDocRotation, pScale, pBaseScale, new DrawParams { Dim = pDim && !FORCE_NODIMMING, NoSmoothing = pNoSmoothing });
			}
			finally
			{
				foreach (PDFContent content in contents)
				{
					content.Dispose();
				}
			}
		}
	}
}
