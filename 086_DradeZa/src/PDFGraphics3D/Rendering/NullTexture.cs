/*
 * Placeholder texture with no image data, counted in its renderer's Allocations until disposed.
 */
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics3D.Rendering
{
	/// <summary>
	/// An empty stub for texture data
	/// </summary>
	public class NullTexture : A3DTexture
	{
		private NullRenderer m_orenderer;

		public NullTexture(NullRenderer pRenderer)
		{
			m_orenderer = pRenderer;

            m_orenderer.Allocations++;
		}

		public override A3DRenderer Renderer
		{
			get { return (m_orenderer); }
		}

		protected override void Dispose(bool disposing)
		{
            m_orenderer.Allocations--;
		}

		public override INativeBitmap ToImage()
		{
			// There is no image, so callers get null.
			return (null);
		}

		public override A3DTexture Clone(A3DRenderer pRenderer)
		{
			// The renderer argument is ignored; the copy is bound to, and counted on, this
			// texture's own renderer.
			return (new NullTexture(m_orenderer));
		}
	}
}
