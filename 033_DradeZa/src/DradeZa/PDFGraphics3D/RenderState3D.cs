/*
 * Bundles the state a renderable reads while drawing: quad renderer, lighting effect, current
 * view, view and projection matrices, view volume planes, pixel width range and camera position
 * and direction, all as public mutable fields.
 */
using SlimDX;
using SlimDX.Direct3D9;
using DradeZa.PDFGraphics;

namespace DradeZa.PDFGraphics3D
{
	/// <summary>
	/// Encapsulates all the states a renderable object needs at the time of rendering.
	/// </summary>
	public class RenderState3D
	{
		public QuadRenderer QuadRenderer;
		public LightingEffect LightingEffect;

		public View3D CurrentView = null;
		public Matrix View = Matrix.Identity;
		public Matrix Projection = Matrix.Identity;
		public Plane[] ViewVolumePlanes = null;
		public float PixelWidthMin = 0.0f;
		public float PixelWidthMax = 0.0f;
		public Vector3 CameraWorldPos = Vector3.Zero;
		public Vector3 CameraWorldDir = Vector3.Zero;

		public RenderState3D()
		{
			QuadRenderer = null;
			LightingEffect = null;
		}
		/// <summary>
		/// Runs the parameterless constructor first, so QuadRenderer and LightingEffect start null.
		/// </summary>
		public RenderState3D( View3D pCurrentView ) : this()
		{
			CurrentView = pCurrentView;
		}
		
	}
}
