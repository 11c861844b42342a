using System;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.U3D.Blocks.U3DExtTypes;

namespace Mirilix.U3D.Blocks
{
	/// <summary>
	/// Represents a Material Resource Block of an U3D File
	/// </summary>
	public class U3DBlockMaterialResource : U3DBlock
	{		
		#region Public Enums
		/// <summary>
		/// the Types of the Material resource Attributes
		/// </summary>
		[Flags]
		public enum MaterialAttributesType
		{
			/// <summary>
			/// Ambient
			/// </summary>
			Ambient = 1,
			/// <summary>
			/// Diffuse
			/// </summary>
			Diffuse = 2,
			/// <summary>
			/// Specular
			/// </summary>
			Specular = 4,
			/// <summary>
			/// Emissive
			/// </summary>
			Emissive = 8,
			/// <summary>
			/// Reflectivity
			/// </summary>
			Reflectivity = 16,
			/// <summary>
			/// Opacity
			/// </summary>
			Opacity = 32
		};

		#endregion

		#region Private Members
		/// <summary>
		/// The internal Type of the Material
		/// </summary>
		private MaterialAttributesType m_Attributes;
		/// <summary>
		/// The internal AmbientColor of the Material
		/// </summary>
		private Color4 m_AmbientColor;
		/// <summary>
		/// The internal DiffuseColor of the Material
		/// </summary>
		private Color4 m_DiffuseColor;
		/// <summary>
		/// The internal SpecularColor of the Material
		/// </summary>
		private Color4 m_SpecularColor;
		/// <summary>
		/// The internal emissiveColor of the Material
		/// </summary>
		private Color4 m_emissiveColor;
		/// <summary>
		/// The internal reflectivity of the Material
		/// </summary>
		private float m_Reflectivity;
		/// <summary>
		/// The internal Opacity of the Material
		/// </summary>
		private float m_Opacity;
		#endregion

		#region Public Members
		/// <summary>
		/// Ambient Color of the Material Resource
		/// </summary>
		public Color4 AmbientColor
		{
			get
			{
				return m_AmbientColor;
			}
			set
			{
				m_AmbientColor = value;
			}
		}

		/// <summary>
		/// Diffuse Color of the Material Resource
		/// </summary>
		public Color4 DiffuseColor
		{
			get
			{
				return m_DiffuseColor;
			}
			set
			{
				m_DiffuseColor = value;
			}
		}

		/// <summary>
		/// Specular Color of the Material Resource
		/// </summary>
		public Color4 SpecularColor
		{
			get
			{
				return m_SpecularColor;
			}
			set
			{
				m_SpecularColor = value;
			}
		}

		/// <summary>
		/// Emissive Color of the Material Resource
		/// </summary>
		public Color4 EmissiveColor
		{
			get
			{
				return m_emissiveColor;
			}
			set
			{
				m_emissiveColor = value;
			}
		}

		/// <summary>
		/// Reflectivity of the Material Resource
		/// </summary>
		public float Reflectivity
		{
			get
			{
				return m_Reflectivity;
			}
			set
			{
				m_Reflectivity = value;
			}
		}

		/// <summary>
		/// Opacity of the Material Resource
		/// </summary>
		public float Opacity
		{
			get
			{
				return m_Opacity;
			}
			set
			{
				m_Opacity = value;
			}
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Gets the default material resource Block
		/// </summary>
		/// <param name="pU3DFile">The Current U3DFile</param>
		/// <returns>The Default U3DBlockMaterialResource Block</returns>
		public static U3DBlockMaterialResource GetDefault(U3DFile pU3DFile)
		{
			return new U3DBlockMaterialResource(pU3DFile, BLOCK_Material_Resource, null);
		}

		/// <summary>
		/// Creates a U3DBlockMaterialResource 
		/// </summary>
		/// <param name="pU3DFile">U3DFile that the U3DBlockMaterialResource is in</param>
		/// <param name="pType">The Type of U3DBlockMaterialResource</param>
		/// <param name="pU3DReader">The IU3DReader being used to read into the U3DFile</param>
		public U3DBlockMaterialResource(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
			: base(pU3DFile, pType, pU3DReader)
		{
			if (pU3DReader == null)
			{
				Name = string.Empty;
				m_Attributes = MaterialAttributesType.Diffuse | MaterialAttributesType.Ambient; //Default
				m_AmbientColor = new Color4(0.075f, 0.075f, 0.075f);
				m_DiffuseColor = new Color4(0, 0, 0);
				m_SpecularColor = new Color4(0, 0, 0);
				m_emissiveColor = new Color4(0, 0, 0);
				m_Reflectivity = 0;
				m_Opacity = 1;

				m_iDataSize = GetSize();
			}
		}

		/// <summary>
		/// Sets the name of the Material Resource
		/// </summary>
		/// <param name="name">The name of the Material Resource</param>
		public void SetName(string name)
		{
			Name = name;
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
			
			iSize += 60;
			   
			
			return iSize;
		}

		/// <summary>
		/// Parses the DataBlock to extract it's information
		/// </summary>
		protected override void ParseData()
		{
			Name = ReadString();
			m_Attributes = (MaterialAttributesType)ReadU32();
			m_AmbientColor = U3DColor.ReadRGB(this);
			m_DiffuseColor = U3DColor.ReadRGB(this);
			m_SpecularColor = U3DColor.ReadRGB(this);
			m_emissiveColor = U3DColor.ReadRGB(this);
			m_Reflectivity = ReadF32();
			if (m_Reflectivity > 1)
			{
				m_Reflectivity = 1;
			}
			else if (m_Reflectivity < 0)
			{
				m_Reflectivity = 0;
			}


			m_Opacity = ReadF32();
			if (m_Opacity > 1)
			{
				m_Opacity = 1;
			}
			else if (m_Opacity < 0)
			{
				m_Opacity = 0;
			}

			m_AmbientColor.Alpha = m_Opacity;
			m_DiffuseColor.Alpha = m_Opacity;
			m_SpecularColor.Alpha = m_Opacity;
		}

		/// <summary>
		/// Writes the specified Data into the Block
		/// </summary>
		protected override void WriteData()
		{
			WriteString(Name);
			WriteU32((uint)m_Attributes);

			U3DColor.WriteRGB(m_AmbientColor, this);
			U3DColor.WriteRGB(m_DiffuseColor, this);
			U3DColor.WriteRGB(m_SpecularColor, this);
			U3DColor.WriteRGB(m_emissiveColor, this);
			WriteF32(m_Reflectivity);
			WriteF32(m_Opacity);
		}

		/// <summary>
		/// Gets the material associated with this Material Resource
		/// </summary>
		/// <returns>material associated with this Material Resource</returns>
		internal Material GetMaterial()
		{
			return new Material
			{
				Ambient = m_AmbientColor, 
				Diffuse = m_DiffuseColor, 
				Emissive = m_emissiveColor,
				Specular = m_SpecularColor,
				Power = Math.Max(2,m_Reflectivity*128)
			};
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return "Block MaterialResource";
		}
		#endregion
	}
}
