using System.Collections.Generic;
using System.Threading;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics;
using DradeZa.Annotations.DrawInfo;

namespace DradeZa.Annotations
{
	public partial class Annotation
	{
		/// <summary>
		/// The renderer of this markup for a cached draw info: its parsed appearance stream when it
		/// has one, else its own renderer. The parsed content lives as long as the renderer.
		/// </summary>
		public IAnnotationRenderer GetAnnotationRenderer(IPDFGraphicsFactory pFactory)
		{
			return Page.GetAnnotationRenderer(this, pFactory, new List<PDFContent>(), CancellationToken.None);
		}
	}
}
