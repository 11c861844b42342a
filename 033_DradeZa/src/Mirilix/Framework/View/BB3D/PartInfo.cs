namespace Mirilix.Framework.View.BB3D
{
	using Mirilix;
	using Mirilix.NORTEVEX;
	using DradeZa.Annotations;
	using DradeZa.PDFGraphics3D;
	using System.Linq;

	/// <summary>
	/// Class holds information about a part and how it is displayed. This is support data for tools and
	/// is stored separately so that APart3D can be used simultaneously by various move tools.
	/// </summary>
	public class PartInfo
	{
		#region Constructors

		/// <summary>
		/// Create a new PartInfo. Position and previous position will be set to the given matrix.
		/// </summary>
		public PartInfo(BBMatrix44 pPositionMatrix, bool pVisible)
		{
			// Both matrices start out the same, so the part has no pending move when it is
			// created.
			this.PreviousPositionMatrix = pPositionMatrix;
			PositionMatrix = pPositionMatrix;

			Selected = false;
			// VisibleOverride is checked together with ModelVisible when drawing, and either one
			// can hide the part.
			VisibleOverride = pVisible;

			// Only the full bounding box flag is on by default; the other drawing modes start off.
			this.DrawBoundingBox = true;
			this.DrawBoundingBoxOnly = false;
			this.DrawBoundingMeshOnly = false;
			this.DrawOutline = false;
			this.IgnoreDiffuse = false;

			// None means the render mode is taken from the annotation.
			this.OverrideRenderMode = DradeZa.PDFGraphics3D.RenderMode3D.RenderModeEnum.None;
		}

		#endregion

		#region Getters/Setters

		public BBMatrix44 PreviousPositionMatrix { get; set; }

		/// <summary>
		/// The position matrix
		/// </summary>
		public BBMatrix44 PositionMatrix { get; set; }

		/// <summary>
		/// True if the part is selected (highlighted and its arcball is drawn)
		/// </summary>
		public bool Selected { get; set; }

		/// <summary>
		/// Visibility override used by move tools (i.e., 2D <-> 3D tools)
		/// This property overrides the 2D <-> 3D visibility ModelVisible
		/// </summary>
		public bool VisibleOverride { get; set; }

		/// <summary>
		/// True if the bounding box of the part should be drawn. (Used by toggle tools)
		/// </summary>
		public bool DrawBoundingBox { get; set; }

		/// <summary>
		/// True if the part should be drawn as a 2D bounding box (simple quad). (Used by toggle tools)
		/// </summary>
		public bool DrawBoundingBoxOnly { get; set; }

		/// <summary>
		/// True if the part should be drawn as a wireframe of its bounding box.
		/// </summary>
		public bool DrawBoundingMeshOnly { get; set; }

		/// <summary>
		/// True if mesh outlines should be drawn
		/// </summary>
		public bool DrawOutline { get; set; }

		/// <summary>
		/// True if the diffuse color for this part should be ignored (set alpha to 0.0f, white color)
		/// </summary>
		public bool IgnoreDiffuse { get; set; }

		/// <summary>
		/// Specifies what render mode this part should be rendered with.
		/// This defaults to getting the render mode from the annotation, but in
		/// some cases may be forced to something else.
		/// </summary>
		public PDF.PDFGraphics3D.RenderMode3D.RenderModeEnum OverrideRenderMode { get; set; }
		#endregion
	}
}
