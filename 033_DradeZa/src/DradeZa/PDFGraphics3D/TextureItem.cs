using SlimDX;
using SlimDX.Direct3D9;

namespace DradeZa.PDFGraphics3D
{
	/// <summary>
	/// This contains information about a given unit of texture like whether or not its reflective,
	/// transparent, etc.
	/// </summary>
	public struct TextureItem
	{
		// The index of the Texture in the texture collection owned by this container
		public int TextureIndex;
		// The actual texure
		public Texture Texture;
		// Texture coordinates are set to reflection instead of wrap
		public bool TextureModeTypeReflection;
		// the amount of blending between the texture and the original base color of the mesh
		// 1 means all texture and 0 means no texture.
		public float BlendConstant;
		// Like alpha transparency blending exists a set of blending functions
		// for textures which combine the texture and the underlying base color
		// get buyer beware these can really hinder performance.
		public TextureBlendFunction BlendFunction;
		// Whether or not the texture has a surface with an alpha channel
		public bool HasTransparency;
		// For procedural texture generation it is beneficial to use textures
		// which are strong positive numbered powers of 2. eg 1024
		// this indicates the mass of that texture in 2^D. where D is the Dimension
		public int Dimension;
		/// <summary>
		/// The texture is written as its hash code, so this string identifies the instance within a
		/// run but cannot be used to recreate the texture. Texture must not be null.
		/// </summary>
		internal string GetRedlineString()
		{
			return TextureIndex + " " + Texture.GetHashCode() + " " + TextureModeTypeReflection + " " + BlendConstant + " " + BlendFunction + " " + HasTransparency + " " + Dimension;
		}
	}
}
