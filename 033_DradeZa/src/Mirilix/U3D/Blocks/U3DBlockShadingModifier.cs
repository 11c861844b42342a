/*
 * Reads, writes and resolves a shading modifier block, which ties a chain index to layers of
 * shader names. ParseData and WriteData process the same field order: name, chain index, attribute
 * flags, layer count, then for each layer a name count and the names. GetSize adds up the bytes
 * for that same layout, so all three must change together. The named constructor builds a block
 * with one layer holding one shader and stores its size. GetShaders later looks each name up in
 * the owning file and turns the matches into Shader3D objects for a Direct3D device.
 */
using System;
using System.Collections.Generic;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.Framework;
using DradeZa;
using DradeZa.PDFGraphics3D;

namespace Mirilix.U3D.Blocks
{
    public class U3DBlockShadingModifier : U3DBlockModifier
    {
        /// <summary>
        /// Bit flags cast straight from the block's attribute word, so any bits beyond the four
        /// named ones are kept as read.
        /// </summary>
        [Flags]
        private enum ShaderAttribFlags : uint
        {
            Mesh = 0x00000001,
            Line = 0x00000002,
            Point = 0x00000004,
            Glyph = 0x00000008,
        }

        private ShaderAttribFlags m_eAttributes;

        /// <summary>
        /// The outer list holds shader layers and each inner list holds the shader names of one
        /// layer, in file order.
        /// </summary>
        private List<List<string>> m_lstShaders;
        public List<List<string>> Shaders
        {
            get { return m_lstShaders; }
            private set { m_lstShaders = value;  }
        }

        public U3DBlockShadingModifier(U3DFile pU3DFile, uint pType, IU3DReader pU3DReader)
            : base(pU3DFile, pType, pU3DReader)
        {
        }

        public U3DBlockShadingModifier(String name, String shaderName)
            :base(0xFFFFFF45u)
        {
            Name = name;
            // A block built here sets every named flag bit.
            m_eAttributes = ShaderAttribFlags.Mesh | ShaderAttribFlags.Line | ShaderAttribFlags.Point | ShaderAttribFlags.Glyph;

            Shaders = new List<List<string>>();
            List<string> shaderLayer = new List<string>();
            shaderLayer.Add(shaderName);
            Shaders.Add(shaderLayer);
            // The size is computed once, after Name and Shaders are set, so later edits to either
            // do not update m_iDataSize.
            m_iDataSize = GetSize();
        }

        /// <summary>
        /// Returns the byte length of what WriteData emits: 2 plus the name length for the name, 12
        /// for chain index, attributes and layer count, then 4 per layer and 2 plus the length for
        /// each shader name. Example: name "Mod" with one layer holding "Shd" gives 2+3+12+4+2+3 =
        /// 26.
        /// </summary>
        public int GetSize()
        {
            int size = 2;
            if (Name != null) {
                size += Name.Length;
            }
            size += 12;
            if (Shaders != null && Shaders.Count > 0) {
                for(int i=0; i<Shaders.Count; i++){
                    List<string> shaderLayer = Shaders[i];
                    int layerShaderCount = 0;
                    // A null layer counts as an empty one, here and in WriteData, which writes a
                    // zero name count for it.
                    if (shaderLayer != null) {
                        layerShaderCount = shaderLayer.Count;
                    }
                    size += 4;
                    for(int j=0; j<layerShaderCount; j++) {
                        size += 2;
                        if (shaderLayer[j] != null) {
                            size += shaderLayer[j].Length;
                        }
                    }
                }
            }
            return size;
        }

        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(m_iChainIndex);
            WriteU32((uint)m_eAttributes);

            int shaderCount = Shaders.Count;
            WriteU32((uint)shaderCount);
            for (int i = 0; i < shaderCount; i++)
            {
                List<string> shaderLayer = Shaders[i];
                int layerShaderCount = 0;
                if (shaderLayer != null)
                {
                    layerShaderCount = shaderLayer.Count;

                }
                WriteU32((uint) layerShaderCount);
                for (int j = 0; j < layerShaderCount; j++)
                {
                    WriteString(shaderLayer[j]);
                }
            }
        }

        protected override void ParseData()
        {
            Name = ReadString();
            m_iChainIndex = ReadU32();
            m_eAttributes = (ShaderAttribFlags)ReadU32(); 
            
            uint shaderLayerCount = ReadU32();
            Shaders = new List<List<string>>();

            // Every layer is added, even one with no names, so the list length matches the layer
            // count read from the file.
            for (int i = 0; i < shaderLayerCount; i++)
            {
                uint shaderCount = ReadU32();
                List<string> shaderLayer = new List<string>();
                for (int j = 0; j < shaderCount; j++)
                {
                    String shader = ReadString();
                    shaderLayer.Add(shader); 
                }
                Shaders.Add(shaderLayer);
            }
        }

        /// <summary>
        /// Resolves each shader name through the file's resource lookup. Material resources are
        /// wrapped in a Shader3D, and lit texture shaders build theirs with the device. Texture
        /// resources and unmatched names only log a debug message and add nothing, so the list can
        /// be shorter than the total name count.
        /// </summary>
        internal List<Shader3D> GetShaders(Device pDevice)
        {
            List<Shader3D> list = new List<Shader3D>();

            U3DBlock block;
            foreach (List<string> modelList in Shaders)
            {
                foreach (string shader in modelList)
                {
                    block = m_oU3DFile.GetResource(shader);
                    if (block is U3DBlockMaterialResource)
                    {
                        list.Add(new Shader3D((block as U3DBlockMaterialResource).GetShader()));
                    }
                    else if (block is U3DBlockLitTextureShader)
                    {
                        list.Add((block as U3DBlockLitTextureShader).GetShader(pDevice));
                    }
                    else if (block is U3DBlockTextureResource)
                    {
                        Redline.DoMessageDebug("Texture Resource Found");
                    }
                    else
                    {
                        Redline.DoMessageDebug("Invalid Texture Shader");
                    }
                }
            }

            return list;
        }

        public override string ToString()
        {
            return "Block ShaderModifier";
        }
    }
}
