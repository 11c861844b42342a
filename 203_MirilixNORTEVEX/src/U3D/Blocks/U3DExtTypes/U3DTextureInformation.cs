using System;
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
	/// <summary>
	/// Settings for one texture layer: name, intensity, blending, projection mode, two 4×4
	/// transforms and repeat flags.
	/// </summary>
	public class U3DTextureInformation
	{
		/// <summary>
		/// The different ways to calulate blending between layers
		/// </summary>
		public enum BlendFunctionType : byte
		{
			/// <summary>
			/// Multiplies is done between the texture and the material color
			/// </summary>
			Multiple,
			/// <summary>
			/// Adds is done between the texture and the material color
			/// </summary>
			Add,
			/// <summary>
			/// Replaces the material color
			/// </summary>
			Replace,
			/// <summary>
			/// Blending is done between the texture and the material color
			/// </summary>
			Blend
		}
		/// <summary>
		/// Types used to determine what source blending uses
		/// </summary>
		public enum BlendSourceType : byte
		{
			/// <summary>
			/// Transparency is taken from the material alpha value
			/// </summary>
			Alpha,
			/// <summary>
			/// Transparency is taken from the texture color alpha
			/// </summary>
			Blending
		}
		/// <summary>
		/// Types used to determine what method is used to apply the texture
		/// </summary>
		public enum TextureModeType : byte
		{
			/// <summary>
			/// No texture is applied
			/// </summary>
			TM_NONE,
			/// <summary>
			/// Applied in the projection plane
			/// </summary>
			TM_PLANAR,
			/// <summary>
			/// Applied in projection cylinder
			/// </summary>
			TM_CYLINDRICAL,
			/// <summary>
			/// Applied in projection sphere
			/// </summary>
			TM_SPHERICAL,
			/// <summary>
			/// Applied reflexed on the polygon surfaces
			/// </summary>
			TM_REFLECTION
		}
		/// <summary>
		/// Types used to determine whether and how the texture image is repeated
		/// </summary>
		[Flags]
		public enum TextureRepeatType : byte
		{
			/// <summary>
			/// Repeats texture on the S or U dimension
			/// </summary>
			FirstDirection = 1,
			/// <summary>
			/// Repeats texture on the T or V dimension
			/// </summary>
			SecondDirection = 2
		}
		private string name;
		private float intensity;
		private U3DTextureInformation.BlendFunctionType blendFunction;
		private U3DTextureInformation.BlendSourceType blendSource;
		private float blendConstant;
		private U3DTextureInformation.TextureModeType textureMode;
		private BBMatrix44 textureTransform;
		private BBMatrix44 textureWrapTransform;
		private U3DTextureInformation.TextureRepeatType textureRepeat;
		/// <summary>
		/// The name thats used to locate the texture in the texture library
		/// </summary>
		public string Name
		{
			get
			{
				return this.name;
			}
			set
			{
				this.name = value;
			}
		}
		/// <summary>
		/// Intensity scale factor for the color values in the final surface color equations
		/// </summary>
		public float Intensity
		{
			get
			{
				return this.intensity;
			}
			set
			{
				this.intensity = value;
			}
		}
		/// <summary>
		/// Blend function used to combine illumination colours with texture
		/// </summary>
		public U3DTextureInformation.BlendFunctionType BlendFunction
		{
			get
			{
				return this.blendFunction;
			}
			set
			{
				this.blendFunction = value;
			}
		}
		/// <summary>
		/// Type of source used for blending calculations
		/// </summary>
		public U3DTextureInformation.BlendSourceType BlendSource
		{
			get
			{
				return this.blendSource;
			}
			set
			{
				this.blendSource = value;
			}
		}
		/// <summary>
		/// Texture blending constant used when internal blending calculations are required
		/// </summary>
		public float BlendConstant
		{
			get
			{
				return this.blendConstant;
			}
			set
			{
				this.blendConstant = value;
			}
		}
		/// <summary>
		/// Type of texture projection
		/// </summary>
		public U3DTextureInformation.TextureModeType TextureMode
		{
			get
			{
				return this.textureMode;
			}
			set
			{
				this.textureMode = value;
			}
		}
		/// <summary>
		/// Applied to texture parameter coordinate matrix
		/// </summary>
		public BBMatrix44 TextureTransform
		{
			get
			{
				return this.textureTransform;
			}
			set
			{
				this.textureTransform = value;
			}
		}
		/// <summary>
		/// Applied to texture parameter coordinate matrix after TextureTransform matrix 
		/// </summary>
		public BBMatrix44 TextureWrapTransform
		{
			get
			{
				return this.textureWrapTransform;
			}
			set
			{
				this.textureWrapTransform = value;
			}
		}
		/// <summary>
		/// Determines whether and how the texture image is repeated
		/// </summary>
		public U3DTextureInformation.TextureRepeatType TextureRepeat
		{
			get
			{
				return this.textureRepeat;
			}
			set
			{
				this.textureRepeat = value;
			}
		}
		public U3DTextureInformation(string pName)
		{
			// Defaults: full intensity, blend function and source set to Blend and Blending with a
			// 0.5 constant, no projection, identity transforms, and repeat in both directions.
			this.Name = pName;
			this.Intensity = 1f;
			this.BlendFunction = U3DTextureInformation.BlendFunctionType.Blend;
			this.BlendSource = U3DTextureInformation.BlendSourceType.Blending;
			this.BlendConstant = 0.5f;
			this.TextureMode = U3DTextureInformation.TextureModeType.TM_NONE;
			this.TextureTransform = BBMatrix44.Identity;
			this.TextureWrapTransform = BBMatrix44.Identity;
			this.TextureRepeat = (U3DTextureInformation.TextureRepeatType.FirstDirection | U3DTextureInformation.TextureRepeatType.SecondDirection);
		}
		public U3DTextureInformation(U3DBlock pU3DBlock)
		{
			// Field order here is the on-disk order and must match Write field for field.
			this.Name = pU3DBlock.ReadString();
			this.Intensity = pU3DBlock.ReadF32();
			this.BlendFunction = (U3DTextureInformation.BlendFunctionType)pU3DBlock.ReadU8();
			this.BlendSource = (U3DTextureInformation.BlendSourceType)pU3DBlock.ReadU8();
			this.BlendConstant = pU3DBlock.ReadF32();
			this.TextureMode = (U3DTextureInformation.TextureModeType)pU3DBlock.ReadU8();
			this.TextureTransform = U3DMatrix.Read(pU3DBlock);
			this.TextureWrapTransform = U3DMatrix.Read(pU3DBlock);
			this.TextureRepeat = (U3DTextureInformation.TextureRepeatType)pU3DBlock.ReadU8();
		}
		public void Write(IU3DWriter writer)
		{
			writer.WriteString(this.Name);
			writer.WriteF32(this.Intensity);
			writer.WriteU8((byte)this.BlendFunction);
			writer.WriteU8((byte)this.BlendSource);
			writer.WriteF32(this.BlendConstant);
			writer.WriteU8((byte)this.TextureMode);
			U3DMatrix.Write(this.TextureTransform, writer);
			U3DMatrix.Write(this.TextureWrapTransform, writer);
			writer.WriteU8((byte)this.TextureRepeat);
		}
		public int GetSize()
		{
			// Two bytes for the string length prefix, plus one byte per character, which counts
			// bytes only when each character writes as a single byte.
			int size = 2;
			if (this.Name != null)
			{
				size += this.Name.Length;
			}
			// Fixed part: intensity 4, blend function 1, blend source 1, blend constant 4 and
			// texture mode 1, giving 11.
			size += 11;
			// Two 4×4 matrices of 32-bit floats: 2 × 16 × 4 = 96.
			size += 96;
			// One byte for the repeat flags; e.g. a 5-character name gives 2 + 5 + 11 + 96 + 1 =
			// 115.
			size++;
			return size;
		}
	}
}
