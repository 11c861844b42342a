/*
 * Abstract renderer-owned texture that can be turned into a Bitmap and cloned onto another
 * renderer; derived classes set m_bDisposed.
 */
namespace Mirilix.Framework.View.BB3D.Renderers
{
	public abstract class A3DTexture
	{
		protected bool m_bDisposed;

		public bool Disposed
		{
			get { return m_bDisposed; }
		}

		public abstract A3DRenderer Renderer { get; }

		public abstract void Dispose();

		public abstract System.Drawing.Bitmap ToImage();

		internal abstract A3DTexture Clone(A3DRenderer pRenderer);
	}
}
