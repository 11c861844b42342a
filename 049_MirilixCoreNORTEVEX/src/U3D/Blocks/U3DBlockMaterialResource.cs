/*
 * Holds a U3D material made of an attribute flag set, four colors, reflectivity and opacity. It
 * reads and writes these as binary block data and as JSON, and computes their byte size. A block
 * built without a reader gets default values and caches its size in m_iDataSize. SetName
 * recomputes that size because the name is the only field of variable length. ParseData reads the
 * fields in the same order WriteData writes them. It then clamps reflectivity and opacity to [0,
 * 1] and copies opacity into the alpha of the ambient, diffuse and specular colors.
 */
using System;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockMaterialResource : U3DBlock
    {
        /// <summary>
        /// Each member is a single bit, so values combine with |. The default Ambient | Diffuse is
        /// 0x03.
        /// </summary>
        [Flags]
        public enum MaterialAttributesType
        {
            Ambient = 0x01,
            Diffuse = 0x02,
            Specular = 0x04,
            Emissive = 0x08,
            Reflectivity = 0x10,
            Opacity = 0x20,
        }

        /// <summary>
        /// Read and written as a raw UInt32 with no check of which bits are set. WriteData writes
        /// all four colors whatever the flags say.
        /// </summary>
        private MaterialAttributesType m_eAttributes;
        private BBColor4 m_oAmbientColor;
        private BBColor4 m_oDiffuseColor;
        private BBColor4 m_oSpecularColor;
        private BBColor4 m_oEmissiveColor;
        private Single m_fReflectivity;
        private Single m_fOpacity;

        #region Public View Properties.

        public BBColor4 AmbientColor { get { return m_oAmbientColor; } set { m_oAmbientColor = value; } }

        public BBColor4 DiffuseColor { get { return m_oDiffuseColor; } set { m_oDiffuseColor = value; } }

        public BBColor4 SpecularColor { get { return m_oSpecularColor; } set { m_oSpecularColor = value; } }

        public BBColor4 EmissiveColor { get { return m_oEmissiveColor; } set { m_oEmissiveColor = value; } }

        public Single Reflectivity { get { return m_fReflectivity; } set { m_fReflectivity = value; } }

        public Single Opacity { get { return m_fOpacity; } set { m_fOpacity = value; } }
        #endregion

        public static U3DBlockMaterialResource GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockMaterialResource(pU3DFile, BLOCK_Material_Resource, null);
        }

        public U3DBlockMaterialResource(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            // A null reader marks a newly built block rather than one read from data. With a
            // reader this constructor assigns nothing itself.
            if (pU3DReader == null)
            {
                Name = String.Empty;

                m_eAttributes = MaterialAttributesType.Ambient | MaterialAttributesType.Diffuse;
                m_oAmbientColor = new BBColor4(0.075f, 0.075f, 0.075f);
                m_oDiffuseColor = new BBColor4(0.0f, 0.0f, 0.0f);
                m_oSpecularColor = new BBColor4(0.0f, 0.0f, 0.0f);
                m_oEmissiveColor = new BBColor4(0.0f, 0.0f, 0.0f);
                m_fReflectivity = 0.0f;
                m_fOpacity = 1.0f;

                // Must run after Name is assigned, because GetSize counts the name's characters.
                m_iDataSize = GetSize();
            }
        }

        /// <summary>Sets the internal name field.</summary>
        /// <remarks>This method also updates the internal data size.</remarks>
        /// <param name="name">The new name to set.</param>
        public override void SetName(String name)
        {
            Name = name;
            m_iDataSize = GetSize();
        }

        /// <summary>Gets the total size of the structure of the MaterialResource, including all modifying members.</summary>
        /// <returns>The total number of bytes for the entire structure.</returns>
        public int GetSize()
        {
            // The 2 covers the name's length prefix, and each character adds one. For the name
            // "Mat1": 2 + 4 + 4 + 48 + 8 = 66.
            var data = 2;
            if (Name != null)
                data += Name.Length;

            // The four colors are counted as three floats each, 4 × 3 × 4 = 48 bytes. With the
            // 4-byte attributes and 8 bytes for the two floats, the fixed part is 60 bytes.
            data += sizeof(UInt32) +         // Attributes
                    sizeof(float) * 3 * 4 +  // Ambient color, Diffuse color, Specular color, emissive color.
                    sizeof(float) * 2;       // Reflectivity, Opacity.

            return data;
        }

        #region Protected Methods.
        protected override void ParseData()
        {
            Name = ReadString();
            m_eAttributes = (MaterialAttributesType)ReadU32();

            m_oAmbientColor = U3DColor.ReadRGB(this);
            m_oDiffuseColor = U3DColor.ReadRGB(this);
            m_oSpecularColor = U3DColor.ReadRGB(this);
            m_oEmissiveColor = U3DColor.ReadRGB(this);

            // Clamping maps 1.5 to 1.0 and -0.2 to 0.0. A NaN fails both comparisons and is kept
            // as read.
            m_fReflectivity = ReadF32();
            if (m_fReflectivity > 1.0f)
            {
                m_fReflectivity = 1.0f;
            }
            else if (m_fReflectivity < 0.0f)
            {
                m_fReflectivity = 0.0f;
            }

            m_fOpacity = ReadF32();

            if (m_fOpacity > 1.0f)
            {
                m_fOpacity = 1.0f;
            }
            else if (m_fOpacity < 0.0f)
            {
                m_fOpacity = 0.0f;
            }

            // This runs after opacity is clamped, so the alphas also lie in [0, 1]. The emissive
            // color's alpha is left as ReadRGB produced it.
            m_oAmbientColor.Alpha = m_fOpacity;
            m_oDiffuseColor.Alpha = m_fOpacity;
            m_oSpecularColor.Alpha = m_fOpacity;
        }

        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32((UInt32)m_eAttributes);

            U3DColor.WriteRGB(m_oAmbientColor, this);
            U3DColor.WriteRGB(m_oDiffuseColor, this);
            U3DColor.WriteRGB(m_oSpecularColor, this);
            U3DColor.WriteRGB(m_oEmissiveColor, this);

            // Values loaded through ParseData are written clamped. Values set through the
            // properties or ParseJson are written as given.
            WriteF32(m_fReflectivity);
            WriteF32(m_fOpacity);
        }
        #endregion

        #region Public Methods (JSON).
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            {
                writer.WritePropertyValue("Name", Name);
                writer.WritePropertyValue("Attributes", m_eAttributes);
                writer.WritePropertyValue("Ambient Color", m_oAmbientColor);
                writer.WritePropertyValue("Diffuse Color", m_oDiffuseColor);
                writer.WritePropertyValue("Specular Color", m_oSpecularColor);
                writer.WritePropertyValue("Emissive Color", m_oEmissiveColor);
                writer.WritePropertyValue("Reflectivity", m_fReflectivity);
                writer.WritePropertyValue("Opacity", m_fOpacity);
            }
            writer.WriteEndObject();
        }


        /// <summary>
        /// Unlike ParseData, this takes values as given: nothing is clamped, and each color's alpha
        /// comes from its own fourth array element. m_iDataSize is not recomputed here.
        /// </summary>
        public override void ParseJson(JObject obj)
        {
            Name = (string)obj["Name"];
            m_eAttributes = (MaterialAttributesType)(int)obj["Attributes"];
            AmbientColor = ArrayToColor((JArray)obj["Ambient Color"]);
            DiffuseColor = ArrayToColor((JArray)obj["Diffuse Color"]);
            SpecularColor = ArrayToColor((JArray)obj["Specular Color"]);
            EmissiveColor = ArrayToColor((JArray)obj["Emissive Color"]);
            m_fReflectivity = (float)obj["Reflectivity"];
            m_fOpacity = (float)obj["Opacity"];
        }

        /// <summary>
        /// Elements 0 to 3 become the four color components in that order. An array with fewer than
        /// four elements throws when indexed.
        /// </summary>
        private BBColor4 ArrayToColor(JArray array)
        {
            return new BBColor4((float)array[0], (float)array[1], (float)array[2], (float)array[3]);
        }
        #endregion

        /// <summary>Gets the block name and type as string.</summary>
        /// <returns>Containing name and type.</returns>
        public override String ToString()
        {
            return ("Block MaterialResource");
        }
    }
}
