/*
 * Abstract point set tied to an A3DRenderer; derived classes draw it with a position matrix and
 * set m_bDisposed when disposed.
 */
namespace Mirilix.Framework.View.BB3D.Renderers
{
	public abstract class A3DPoints
	{
		protected bool m_bDisposed;
		public bool Disposed
		{
			get { return m_bDisposed; }
		}

		public abstract A3DRenderer Renderer { get; }

		public abstract void Dispose();
		public abstract void Draw(Mirilix.NORTEVEX.BBMatrix44 pPositionMatrix);
	}																	   
}
