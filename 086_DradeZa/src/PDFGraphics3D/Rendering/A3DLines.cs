/*
 * Declares a renderer-bound set of line vertices that draws itself under a position matrix,
 * optionally as points, with dispose-plus-finalizer cleanup.
 */
using System;
using Mirilix.Core.NORTEVEX;
using DradeZa.PDFGraphics3D.Scene;

namespace DradeZa.PDFGraphics3D.Rendering
{
	public abstract class A3DLines
	{
		// Lifetime Fields //
		protected bool _disposed;

		// Implemented in Derived Classes //
		protected abstract void Dispose(bool disposing);

		// Properties //
		public abstract A3DRenderer Renderer { get; }
		public abstract bool IsLineStrip { get; }

		// General Functions //
		public abstract void Draw(BBMatrix44 pPositionMatrix, bool pPointMode = false);

		// Lifetime Management //
		~A3DLines()
		{
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			// Stops the finalizer from calling Dispose a second time.
			GC.SuppressFinalize(this);
		}
	}
}
