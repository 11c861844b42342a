using System;
using System.Collections.Generic;
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	/// <summary>
	/// Describes one shading: its flags, the dimension of each texture coordinate layer, and an
	/// original shading id.
	/// </summary>
	public class U3DShadingDescription
	{
		/// <summary>
		/// Shading flags that determine different properties of shading
		/// </summary>
		[Flags]
		public enum ShadingFlags : uint
		{
			/// <summary>
			/// No shading is applied
			/// </summary>
			None = 0u,
			/// <summary>
			/// Diffuse shading
			/// </summary>
			Diffuse = 1u,
			/// <summary>
			/// Specular shading
			/// </summary>
			Specular = 2u,
			/// <summary>
			/// Shading both diffuse and specular
			/// </summary>
			Both = 3u
		}
		private U3DShadingDescription.ShadingFlags attributes;
		private List<uint> textureCoordDimensions;
		private uint originalShadingID;
		/// <summary>
		/// Gets or sets the Attributes of the shading description
		/// </summary>
		public U3DShadingDescription.ShadingFlags Attributes
		{
			get
			{
				return this.attributes;
			}
			set
			{
				this.attributes = value;
			}
		}
		/// <summary>
		/// Gets or sets a list containing the dimensions of each UV texture coordinate
		/// </summary>
		public List<uint> TextureCoordDimensions
		{
			get
			{
				return this.textureCoordDimensions;
			}
			set
			{
				this.textureCoordDimensions = value;
			}
		}
		/// <summary>
		/// Gets or sets the id of the shading apply to the faces
		/// </summary>
		public uint OriginalShadingID
		{
			get
			{
				return this.originalShadingID;
			}
			set
			{
				this.originalShadingID = value;
			}
		}
		/// <summary>
		/// Create a U3DShadingDescription object from a buffer in a U3DBlock block at the current position
		/// </summary>
		/// <param name="pU3DBlock">The block to read from</param>
		public U3DShadingDescription(U3DBlock pU3DBlock)
		{
			// Layout: attributes, layer count, one U32 per layer, then the original shading id.
			this.Attributes = (U3DShadingDescription.ShadingFlags)pU3DBlock.ReadU32();
			uint count = pU3DBlock.ReadU32();
			this.TextureCoordDimensions = new List<uint>();
			// The count comes from the file, so a large value makes the loop read that many U32s.
			for (int i = 0; i < (long)(ulong)count; i++)
			{
				this.TextureCoordDimensions.Add(pU3DBlock.ReadU32());
			}
			this.OriginalShadingID = pU3DBlock.ReadU32();
		}
		public U3DShadingDescription()
		{
			this.Attributes = U3DShadingDescription.ShadingFlags.None;
			this.TextureCoordDimensions = new List<uint>(0);
			// The default shading id is 1 and there are no texture layers.
			this.OriginalShadingID = 1u;
		}
		public void Write(IU3DWriter writer)
		{
			writer.WriteU32((uint)this.Attributes);
			int count = this.TextureCoordDimensions.Count;
			writer.WriteU32((uint)count);
			for (int i = 0; i < count; i++)
			{
				writer.WriteU32(this.TextureCoordDimensions[i]);
			}
			writer.WriteU32(this.OriginalShadingID);
		}
		public int GetSize()
		{
			// 12 bytes covers the attributes, the count and the shading id, and each layer adds 4
			// bytes; e.g. two layers give 12 + 8 = 20.
			int size = 12;
			if (this.TextureCoordDimensions != null)
			{
				size += this.TextureCoordDimensions.Count * 4;
			}
			return size;
		}
	}
}
