/*
 * Placeholder lines that draw nothing and are counted in the renderer's Allocations from
 * construction until Dispose.
 */
using Mirilix.Core.NORTEVEX;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Rendering
{
	/// <summary>
	/// An empty stub for line data
	/// </summary>
	public class NullLines : A3DLines
	{
		private NullRenderer m_oRenderer;

		public NullLines(NullRenderer pRenderer)
			: base()
		{
			m_oRenderer = pRenderer;
            m_oRenderer.Allocations++;
		}

		public override A3DRenderer Renderer
		{
			get { return (m_oRenderer); }
		}

		protected override void Dispose(bool disposing)
		{
            m_oRenderer.Allocations--;
		}

		public override bool IsLineStrip
		{
			// Always false, even when the factory was asked for a line strip.
			get { return (false); }
		}

		public override void Draw(BBMatrix44 pPositionMatrix, bool pPointMode = false)
		{
		}
	}
}
