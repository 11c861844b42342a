using System;
using DradeZa.PDFGraphics3D.Scene;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D.Rendering
{
	public abstract class A3DPoints
	{
		// Lifetime Fields //
		protected bool _disposed;

		// Implemented in Derived Classes //
		protected abstract void Dispose(bool disposing);

		// Properties //
		public abstract A3DRenderer Renderer { get; }

		// General Functions //
		public abstract void Draw(BBMatrix44 pPositionMatrix);

		// Lifetime Management //
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// The finalizer passes false, so only unmanaged resources may be released there.
		/// </summary>
		~A3DPoints()
		{
			Dispose(false);
		}
	}
}
