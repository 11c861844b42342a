/*
 * Lighting object with no effect: every switch and setter is empty, yet it reports lighting as
 * enabled.
 */
using DradeZa.Util._3D;

namespace DradeZa.PDFGraphics3D.Rendering
{
	/// <summary>
	/// An empty plceholder
	/// </summary>
	public class NullLighting : A3DLighting
	{
		public NullLighting()
			: base()
		{

		}

		public override bool LightingEnabled
		{
			get
			{
				return (true);
			}
		}

		public override void EnableDirectionalLights()
		{
		}

		public override void DisableDirectionalLights()
		{
		}

		public override void SetAmbientLight(int pColor)
		{
		}

		public override void SelectionMeshLightingOn()
		{
		}

		public override void UCSLightingOn()
		{
		}

		public override void MarkupLightingOn()
		{
		}

		public override void LightingReset()
		{
		}

		/// <summary>
		/// Nothing is held, so there is nothing to release.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
		}
	}
}
