/*
 * Declares the lighting interface a renderer exposes: directional lights on or off, an ambient
 * color given as an ARGB int, named lighting presets, and LightingReset.
 */
using System;
using Mirilix.Core.NORTEVEX;

namespace DradeZa.PDFGraphics3D.Rendering
{
	public abstract class A3DLighting
	{
		// Fields //
		public static int AMBIENT_LIGHT = new BBColor4(0.2f, 0.2f, 0.2f).ToArgb();

		protected bool _disposed;

		// Properties //
		public abstract bool LightingEnabled { get; }

		// Public Functions //
		public abstract void EnableDirectionalLights();
		public abstract void DisableDirectionalLights();
		public abstract void SetAmbientLight(int pColor);
		public abstract void SelectionMeshLightingOn();
		public abstract void UCSLightingOn();
		public abstract void MarkupLightingOn();
		public abstract void LightingReset();

		// Protected Functions //
		protected abstract void Dispose(bool disposing);

		// Lifetime Management //
		~A3DLighting()
		{
			// Passing false tells the derived Dispose that it is running from the finalizer.
			Dispose(false);
		}

		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}
	}
}
