/*
 * Placeholder points that draw nothing and are counted in the renderer's Allocations from
 * construction until Dispose.
 */
using Mirilix.Core.NORTEVEX;
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Rendering
{
	/// <summary>
	/// An empty stub for point data
	/// </summary>
	public class NullPoints : A3DPoints
	{
		private NullRenderer m_oRenderer;

		public NullPoints(NullRenderer pREnderer)
			: base()
		{
			m_oRenderer = pREnderer;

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

		public override void Draw(BBMatrix44 pPositionMatrix)
		{
		}
	}
}
