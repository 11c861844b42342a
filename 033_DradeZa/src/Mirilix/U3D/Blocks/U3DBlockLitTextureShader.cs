using System;
using Mirilix.U3D.Blocks.U3DExtTypes;
using DradeZa.PDFGraphics3D;
using SlimDX.Direct3D9;

namespace Mirilix.U3D.Blocks
{
	/// <summary>
	/// Represents a LitTextureShader Block of an U3D File
	/// </summary>
	public class U3DBlockLitTextureShader : U3DBlock
	{
		#region Private Members
		/// <summary>
		/// The internal Attributes
		/// </summary>
		private AttributeFlags m_attributes;
		/// <summary>
		/// The internal AlphaTestReference
		/// </summary>
		private float m_alphaTestReference;
		/// <summary>
		/// The internal AlphaTestFunction
		/// </summary>
		private AlphaTestFunctionType m_alphaTestFunction;
		/// <summary>
		/// The internal ColorBlendFunction
		/// </summary>
		private ColorBlendFunctionType m_colorBlendFunction;
		/// <summary>
		/// The internal renderPassEnabledFlags
		/// </summary>
		private uint m_renderPassEnabledFlags;
		/// <summary>
		/// The internal shaderChannels
		/// </summary>
		private uint m_shaderChannels;
		/// <summary>
		/// The internal alphaTextureChannels
		/// </summary>
		private uint m_alphaTextureChannels;
		/// <summary>
		/// The internal materialName
		/// </summary>
		private string m_materialName;
		/// <summary>
		/// The internal textureInformation
		/// </summary>
		private U3DTextureInformation[] m_textureInformation;
		#endregion

		#region Public Enums
		/// <summary>
		/// The types of alpha test functions
		/// </summary>
		public enum AlphaTestFunctionType : uint
		{
			/// <summary>
			/// never pass
			/// </summary>
			NEVER = 1552,
			/// <summary>
			/// pass if incoming alpha &lt; reference alpha
			/// </summary>
			LESS = 1553,
			/// <summary>
			/// pass if incoming alpha &gt; reference alpha
			/// </summary>
			GREATER = 1554,
			/// <summary>
			/// pass if incoming alpha = reference alpha
			/// </summary>
			EQUAL = 1555,
			/// <summary>
			/// case if incoming alpha != reference alpha
			/// </summary>
			NOT_EQUAL = 1556,
			/// <summary>
			/// pass if incoming alpha &lt;= reference alpha
			/// </summary>
			LEQUAL = 1557,
			/// <summary>
			/// pass if incoming alpha &gt;= reference alpha
			/// </summary>
			GEQUAL = 1558,
			/// <summary>
			/// always pass
			/// </summary>
			ALWAYS = 1559
		};

		/// <summary>
		/// The types of color blending functions
		/// </summary>
		public enum ColorBlendFunctionType : uint
		{
			/// <summary>
			/// (framebuffer color) + (source color) * (source alpha)
			/// </summary>
			FB_ADD = 1540,
			/// <summary>
			///(framebuffer color) * (source color)
			/// </summary>
			FB_MULTIPLY = 1541,
			/// <summary>
			/// (framebuffer color) * (1.0 - alpha) + (source color) * alpha 
			/// </summary>
			FB_ALPHA_BLEND = 1542,
			/// <summary>
			/// (framebuffer color) * alpha + (source color) * (1.0 - alpha)
			/// </summary>
			FB_INV_ALPHA_BLEND = 1543
		};

		/// <summary>
		/// The attribute Flags
		/// </summary>
		[Flags]
		public enum AttributeFlags : uint
		{
			/// <summary>
			/// Lighting
			/// </summary>
			LightingEnabled = 1,
			/// <summary>
			/// AlphaTest
			/// </summary>
			AlphaTestEnabled = 2,
			/// <summary>
			/// UseVertexColor
			/// </summary>
			UseVertexColor = 4,
		};
		#endregion

		#region Public Members
		/// <summary>
		/// Gets or sets the attributes.
		/// </summary>
		/// <value>The attributes.</value>
		public AttributeFlags Attributes
		{
			get
			{
				return m_attributes;

			}
			private set
			{
				m_attributes =  value;
			}
		}

		/// <summary>
		/// Gets or sets the alpha test reference.
		/// </summary>
		/// <value>The alpha test reference.</value>
		public float AlphaTestReference
		{
			get
			{
				return m_alphaTestReference;

			}
			private set
			{
				m_alphaTestReference =  value;
			}
		}

		/// <summary>
		/// Gets or sets the alpha test function.
		/// </summary>
		/// <value>The alpha test function.</value>
		public AlphaTestFunctionType AlphaTestFunction
		{
			get
			{
				return m_alphaTestFunction;

			}
			private set
			{
				m_alphaTestFunction =  value;
			}
		}

		/// <summary>
		/// Gets or sets the color blend function.
		/// </summary>
		/// <value>The color blend function.</value>
		public ColorBlendFunctionType ColorBlendFunction
		{
			get
			{
				return m_colorBlendFunction;

			}
			private set
			{
				m_colorBlendFunction =  value;
			}
		}

		/// <summary>
		/// Gets or sets the render pass enabled flags.
		/// </summary>
		/// <value>The render pass enabled flags.</value>
		public uint RenderPassEnabledFlags
		{
			get
			{
				return m_renderPassEnabledFlags;

			}
			private set
			{
				m_renderPassEnabledFlags =  value;
			}
		}

		/// <summary>
		/// Gets or sets the shader channels.
		/// </summary>
		/// <value>The shader channels.</value>
		public uint ShaderChannels
		{
			get
			{
				return m_shaderChannels;

			}
			private set
			{
				m_shaderChannels =  value;
			}
		}

		/// <summary>
		/// Gets or sets the alpha texture channels.
		/// </summary>
		/// <value>The alpha texture channels.</value>
		public uint AlphaTextureChannels
		{
			get
			{
				return m_alphaTextureChannels;

			}
			private set
			{
				m_alphaTextureChannels =  value;
			}
		}

		/// <summary>
		/// Gets or sets the name of the material.
		/// </summary>
		/// <value>The name of the material.</value>
		public string MaterialName
		{
			get
			{
				return m_materialName;

			}
			private set
			{
				m_materialName =  value;
			}
		}

		/// <summary>
		/// Gets or sets the texture information.
		/// </summary>
		/// <value>The texture information.</value>
		public U3DTextureInformation[] TextureInformation
		{
			get
			{
				return m_textureInformation;

			}
			private set
			{
				m_textureInformation =  value;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the default LitTextureShader Block
		/// </summary>
		/// <param name="pU3DFile">The Current U3DFile</param>
		/// <returns>The Default U3DBlockLitTextureShader Block</returns>
		public static U3DBlockLitTextureShader GetDefault(U3DFile pU3DFile)
		{
			return new U3DBlockLitTextureShader(pU3DFile, BLOCK_Lit_Texture_Shader, null);
		}

		/// <summary>
		/// Creates a U3DBlockLitTextureShader 
		/// </summary>
		/// <param name="pU3DFile">U3DFile that the LitTextureShader is in</param>
		/// <param name="pType">The Type of LitTextureShader</param>
		/// <param name="pU3DReader">The IU3DReader being used to read into the U3DFile</param>
		public U3DBlockLitTextureShader(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
			if (pU3DReader == null)
			{
				Name = string.Empty;
				Attributes = AttributeFlags.LightingEnabled;
				AlphaTestReference = 0;
				AlphaTestFunction = AlphaTestFunctionType.ALWAYS;
				ColorBlendFunction = ColorBlendFunctionType.FB_ALPHA_BLEND;
				RenderPassEnabledFlags = 1;
				ShaderChannels = 0;
				AlphaTextureChannels = 0;
				MaterialName = string.Empty;
				TextureInformation = new U3DTextureInformation[8];
				m_iDataSize = GetSize();
			}
		}

		/// <summary>
		/// Sets the name of the LitTextureShader
		/// </summary>
		/// <param name="name">The name of the LitTextureShader</param>
		public void SetName(string name)
		{
			Name = name;
			m_iDataSize = GetSize();
		}

		/// <summary>
		/// Sets the name of the LitTextureShader's Material
		/// </summary>
		/// <param name="materialName">The name of the Material</param>
		public void SetMaterialName(string materialName)
		{
			MaterialName = materialName;
			m_iDataSize = GetSize();
		}

		/// <summary>
		/// Gets the size of the Block
		/// </summary>
		/// <returns>The size of the Block</returns>
		public int GetSize()
		{

			var iSize = 2; //Initial name length

			if (Name != null)
			{
				iSize += Name.Length;
			}

			//attribute flags (4) + alphatestreference (4) + alphatestfunction (4) +colorblendfunction (4)
			//+ renderpassflags (4) + shaderchannels (4) +alphatexturechannels (4) +materialname length(2)
			iSize += 30;
			if (MaterialName != null)
			{
				iSize += MaterialName.Length;
			}

			if (ShaderChannels > 0)
			{
				for (var i = 0; i < 8; i++)
				{
					if (((ShaderChannels & (1 << i)) > 0))
					{
						iSize += TextureInformation[i].GetSize();
					}
				}
			}
			return iSize;
		}

		/// <summary>
		/// Writes the specified Data into the Block
		/// </summary>
		protected override void WriteData()
		{
			WriteString(Name);
			WriteU32((uint)Attributes);
			WriteF32(AlphaTestReference);
			WriteU32((uint)AlphaTestFunction);
			WriteU32((uint)ColorBlendFunction);
			WriteU32(RenderPassEnabledFlags);
			WriteU32(ShaderChannels);
			WriteU32(AlphaTextureChannels);
			WriteString(MaterialName);

			if (ShaderChannels > 0)
			{
				for (var i = 0; i < 8; i++)
				{
					if (((ShaderChannels & (1 << i)) > 0))
					{
						TextureInformation[i].Write(this);
					}
				}
			}
		}

		/// <summary>
		/// Parses the DataBlock to extract it's information
		/// </summary>
		protected override void ParseData()
		{
			Name = ReadString();
			Attributes = (AttributeFlags)ReadU32();
			AlphaTestReference = ReadF32();
			AlphaTestFunction = (AlphaTestFunctionType)ReadU32();
			ColorBlendFunction = (ColorBlendFunctionType)ReadU32();

			RenderPassEnabledFlags = ReadU32();
			ShaderChannels = ReadU32();
			AlphaTextureChannels = ReadU32();
			MaterialName = ReadString();

			TextureInformation = new U3DTextureInformation[8];
			if (ShaderChannels > 0)
			{
				for (var i = 0; i < 8; i++)
				{
					if (((ShaderChannels & (1 << i)) > 0))
					{
						TextureInformation[i] = new U3DTextureInformation(this);
					}
				}
			}
		}

		/// <summary>
		/// Gets the shader.
		/// </summary>
		/// <param name="pDevice">The param device.</param>
		/// <returns>a shader</returns>
		internal Shader3D GetShader(Device pDevice)
		{
			Shader3D oShader = null;
			//Get associatedMaterial
			var oMat = m_oU3DFile.GetResource(MaterialName);
			if (oMat is U3DBlockMaterialResource)
			{
				oShader = new Shader3D((oMat as U3DBlockMaterialResource).GetMaterial());
			}
			else
			{
				oShader = new Shader3D();
				Framework.Redline.DoMessageDebug("LitTextureShader no material found, using default");
			}

			bool bHasAlpha;
			for (var i = 0; i < 8; i++)
			{
				var oTI = TextureInformation[i];
				if (oTI != null)
				{
					var oTex = m_oU3DFile.GetResource(oTI.Name) as U3DBlockTextureResource;

					if (oTex != null)
					{
						oShader.SetTexture(i, oTex.GetTexture(pDevice, out bHasAlpha), bHasAlpha, oTI);
					}
				}
			}

			return oShader;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return "Block LitTextureShader";
		}
		#endregion
	}
}
