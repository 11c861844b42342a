/*
 * Declares a renderer-owned texture that can be read back as a native bitmap or copied to another
 * renderer, with dispose-plus-finalizer cleanup.
 */
using System;
using DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;

namespace DradeZa.PDFGraphics3D.Rendering
{
	public abstract class A3DTexture
	{
		// Lifetime Fields //
		protected bool _disposed;

		// Implemented in Derived Classes //
		protected abstract void Dispose(bool disposing);

		// Properties //
		public abstract A3DRenderer Renderer { get; }

		// General Functions
		public abstract INativeBitmap ToImage();
		/// <summary>
		/// pRenderer names the renderer that will own the copy.
		/// </summary>
		public abstract A3DTexture Clone(A3DRenderer pRenderer);

		// Lifetime Management //
		~A3DTexture()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
