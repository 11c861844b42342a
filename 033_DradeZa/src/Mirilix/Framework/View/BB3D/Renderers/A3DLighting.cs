/*
 * Abstract lighting contract for a renderer: it turns directional lights on and off, sets the
 * ambient color as packed ARGB, and switches light setups for selection mesh, UCS and markup
 * drawing.
 */
using BBColor4 = Mirilix.NORTEVEX.BBColor4;

namespace Mirilix.Framework.View.BB3D.Renderers
{
	public abstract class A3DLighting
	{
		/// <summary>
		/// Packed ARGB of 20% gray, computed once when the type is first used.
		/// </summary>
		public static int AMBIENT_LIGHT = new BBColor4(0.2f, 0.2f, 0.2f).ToArgb();

		#region Public

		public abstract bool LightingEnabled { get; }

		public abstract void EnableDirectionalLights();

		public abstract void DisableDirectionalLights();

		public abstract void SetAmbientLight(int pColor);

		public abstract void SelectionMeshLightingOn();

		public abstract void UCSLightingOn();

		public abstract void MarkupLightingOn();

		public abstract void LightingReset();

		#endregion		
	}
}
