using System;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class U3DBlockLitTextureShader : U3DBlock
    {
        public enum AlphaTestFunctionType : uint
        {
            NEVER = 1552,
            LESS = 1553,
            GREATER = 1554,
            EQUAL = 1555,
            NOT_EQUAL = 1556,
            LEQUAL = 1557,
            GEQUAL = 1558,
            ALWAYS = 1559,
        }

        public enum ColorBlendFunctionType : uint
        {
            FB_ADD = 1540,
            FB_MULTIPLY = 1541,
            FB_ALPHA_BLEND = 1542,
            FB_INV_ALPHA_BLEND = 1543,
        }

        [Flags]
        public enum AttributeFlags : uint
        {
            LightingEnabled = 1,
            AlphaTestEnabled = 2,
            UseVertexColor = 4,
        }

        public AttributeFlags Attributes { get; private set; }
        public Single AlphaTestReference { get; private set; }
        public AlphaTestFunctionType AlphaTestFunction { get; private set; }
        public ColorBlendFunctionType ColorBlendFunction { get; private set; }
        public UInt32 RenderPassEnabledFlags { get; private set; }
        public UInt32 ShaderChannels { get; private set; }
        public UInt32 AlphaTextureChannels { get; private set; }
        public String MaterialName { get; private set; }
        public U3DTextureInformation[] TextureInformation { get; private set; }

        public static U3DBlockLitTextureShader GetDefault(U3DFile pU3DFile)
        {
            return new U3DBlockLitTextureShader(pU3DFile, BLOCK_Lit_Texture_Shader, null);
        }

        public U3DBlockLitTextureShader(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
            if (pU3DReader == null)
            {
                Name = String.Empty;

                Attributes = AttributeFlags.LightingEnabled;
                AlphaTestReference = 0.0f;
                AlphaTestFunction = AlphaTestFunctionType.ALWAYS;
                ColorBlendFunction = ColorBlendFunctionType.FB_ALPHA_BLEND;
                RenderPassEnabledFlags = 0x1;
                ShaderChannels = 0x0;
                AlphaTextureChannels = 0x0;
                MaterialName = String.Empty;
                TextureInformation = new U3DTextureInformation[8];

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

        /// <summary>Sets the MaterialName, which is a name of another Block in the file.</summary>
        /// <remarks>This method also updates the internal data size.</remarks>
        /// <param name="materialName">The new name to set.</param>
        public void SetMaterialName(string materialName)
        {
            this.MaterialName = materialName;
            m_iDataSize = GetSize();
        }

        /// <summary>Gets the total size of the structure of the lit texture shader, including all modifying members.</summary>
        /// <returns>The total number of bytes for the entire structure.</returns>
        public int GetSize()
        {
            var data = 2;
            if (this.Name != null)
                data += this.Name.Length;

            data += sizeof(UInt32) + // Attributes
                    sizeof(Single) + // AlphaTestReference
                    sizeof(UInt32) + // AlphaTestFunction
                    sizeof(UInt32) + // ColorBlendFunction
                    sizeof(UInt32) + // RenderPassEnabledFlags
                    sizeof(UInt32) + // ShaderChannels
                    sizeof(UInt32) + // AlphaTextureChannels
                    2;               // MaterialName length

            if (this.MaterialName != null)
                data += this.MaterialName.Length;

            if (this.ShaderChannels > 0)
            {
                // For each enabled channel count the size of the texture information.
                for (var i = 0; i < 8; i++)
                {
                    if ((this.ShaderChannels & (1 << i)) > 0)
                    {
                        data += this.TextureInformation[i].GetSize();
                    }
                }
            }
            return data;
        }

        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32((UInt32)Attributes);
            WriteF32(AlphaTestReference);
            WriteU32((UInt32)AlphaTestFunction);
            WriteU32((UInt32)ColorBlendFunction);
            WriteU32(RenderPassEnabledFlags);
            WriteU32(ShaderChannels);
            WriteU32(AlphaTextureChannels);
            WriteString(MaterialName);
            if (ShaderChannels > 0)
            {
                // Write texture information blocks of each enabled channel.
                for (int i = 0; i < 8; i++)
                {
                    // Write texture information blocks of each enabled channel.
                    if ((ShaderChannels & (1 << i)) > 0)
                    {
                        TextureInformation[i].Write(this);
                    }
                }
            }
        }

        #region JSON Serialization
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            // Do not write Type since it's already in the Modifier Chain.  An implementation change
            // will need to occur in order to write the type information here, otherwise we will 
            // use what's already written in the modifier chain.
            writer.WritePropertyValue("Name", Name);
            writer.WritePropertyValue("Material Name", MaterialName);
            writer.WritePropertyValue("Attributes", Attributes);
            writer.WritePropertyValue("Alpha Test Reference", AlphaTestReference);
            writer.WritePropertyValue("Alpha Test Function", AlphaTestFunction);
            writer.WritePropertyValue("Color Blend Function", ColorBlendFunction);
            writer.WritePropertyValue("Render Pass Enabled Flags", RenderPassEnabledFlags);
            writer.WritePropertyValue("Shader Channels", ShaderChannels);
            writer.WritePropertyValue("Alpha Texture Channels", AlphaTextureChannels);
            if (ShaderChannels > 0)
            {
                // Write texture information blocks of each enabled channel.
                writer.WritePropertyName("Texture Information");
                writer.WriteStartArray();

                for (var i = 0; i < 8; i++)
                {
                    // Write texture information blocks of each enabled channel.
                    if ((ShaderChannels & (1 << i)) > 0)
                    {
                        TextureInformation[i].ToJSON(writer);
                    }
                }

                writer.WriteEndArray();
            }
            writer.WriteEndObject();
        }

        public override void ParseJson(JObject obj)
        {
            // Do not parse Type since it's already in the Modifier Chain.  An implementation change
            // will need to occur in order to parse the type information here, otherwise we will 
            // use what's already written in the modifier chain.

            Name = (string)obj["Name"];
            MaterialName = (string)obj["Material Name"];
            Attributes = (AttributeFlags)(uint)obj["Attributes"];
            AlphaTestReference = (float)obj["Alpha Test Reference"];
            AlphaTestFunction = (AlphaTestFunctionType)(uint)obj["Alpha Test Function"];
            ColorBlendFunction = (ColorBlendFunctionType)(uint)obj["Color Blend Function"];
            RenderPassEnabledFlags = (uint)obj["Render Pass Enabled Flags"];
            ShaderChannels = (uint)obj["Shader Channels"];
            AlphaTextureChannels = (uint)obj["Alpha Texture Channels"];

            if (ShaderChannels > 0)
            {
                var textureInformationArray = (JArray)(obj["Texture Information"]);
                var textureInfoNode = textureInformationArray.First;
                for (var i = 0; i < 8; i++)
                {
                    // Read texture information blocks of each enabled channel.
                    if ((ShaderChannels & (1 << i)) > 0)
                    {
                        TextureInformation[i] = new U3DTextureInformation("");
                        TextureInformation[i].ParseJson((JObject)textureInfoNode);
                        textureInfoNode = textureInfoNode.Next;
                    }
                }
            }
        }
        #endregion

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
                for (int i = 0; i < 8; i++)
                {
                    if ((ShaderChannels & (1 << i)) > 0)
                    {
                        TextureInformation[i] = new U3DTextureInformation(this);
                    }
                }
            }
        }

        /// <summary>Gets the block name and type as string.</summary>
        /// <returns>Containing name and type.</returns>
        public override String ToString()
        {
            return ("Block LitTextureShader");
        }

        /// <summary>Sets the texture information.</summary>
        /// <param name="pTextureInformation">The texture information.</param>
        public void SetTextureInformation(U3DTextureInformation[] pTextureInformation)
        {
            this.ShaderChannels = 0;

            for (int i = 0; i < 8; i++)
            {
                this.TextureInformation = pTextureInformation;
                if (pTextureInformation[i] != null)
                {
                    this.ShaderChannels |= (uint)(1 << i);
                }
            }
        }
    }
}
