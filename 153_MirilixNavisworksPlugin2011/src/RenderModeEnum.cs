namespace Mirilix.NavisworksPlugin2011
{
	public enum RenderModeEnum : byte
	{
		/// <summary>
		/// Byte-backed and numbered in declaration order from None = 0, so inserting a member
		/// shifts every later value; the trailing comments give each mode's display label.
		/// </summary>
		None = 0,               //	<none>				
		Solid,					//	Shaded				
		SolidWireframe,			//	Shaded with Edges	
		Transparent,			//	Rendered			
		TransparentWireframe,	//	Rendered with Edges	
		BoundingBox,			//	Shaded Bounding Box	
		TransparentBoundingBox,	//	Rendered Bounding Box
		TransparentBoundingBoxOutline,	//	Rendered with Outline Bounding Box 
		Wireframe,             //	Wireframe				
		ShadedWireframe,       //	Shaded Wireframe		
		HiddenWireframe,       //	Shaded with Hidden Lines
		Vertices,              //	Shaded Vertices			
		ShadedVertices,        //	Shaded with Vertices	
		Illustration,          //	Illustration			
		SolidOutline,          //	Illustration with outlines
		ShadedIllustration,    //	Shaded Illustration	
	};
}
