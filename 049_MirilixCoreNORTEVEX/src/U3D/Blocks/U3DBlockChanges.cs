/*
 * Defines three edits to U3D blocks. Each one records an old and a new value, and its Do writes
 * only the new value into the block it is given. If that block is not of the expected type, Do
 * changes nothing and reports nothing. The old values are stored but Do never reads them.
 */
using System;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    public class TextureItemBlendFunctionChange : U3DBlockChange
    {
        public readonly Int32 Index;
        public readonly U3DTextureInformation.BlendFunctionType OldBlendFunctionType;
        public readonly U3DTextureInformation.BlendFunctionType NewBlendFunctionType;

        public TextureItemBlendFunctionChange(U3DBlockPointer blockPointer, Int32 index,
            U3DTextureInformation.BlendFunctionType oldBlendFunctionType,
            U3DTextureInformation.BlendFunctionType newBlendFunctionType)
            : base(blockPointer)
        {
            this.Index = index;
            this.OldBlendFunctionType = oldBlendFunctionType;
            this.NewBlendFunctionType = newBlendFunctionType;
        }

        /// <summary>
        /// Index selects one of the shader's TextureInformation entries. An Index outside that
        /// array throws IndexOutOfRangeException.
        /// </summary>
        public override void Do(U3DBlock block)
        {
            if (block is U3DBlockLitTextureShader)
            {
                (block as U3DBlockLitTextureShader).TextureInformation[this.Index].BlendFunction = this.NewBlendFunctionType;
            }
        }
    }

    public class MaterialColorChange : U3DBlockChange 
    {
        public BBColor4 OldColor;
        public BBColor4 NewColor;

        public MaterialColorChange(U3DBlockPointer blockPointer) : base(blockPointer)
        {}

        /// <summary>
        /// Only the diffuse color is replaced. Ambient, specular and emissive colors, reflectivity
        /// and opacity keep their values.
        /// </summary>
        public override void Do(U3DBlock block)
        {
            if (block is U3DBlockMaterialResource)
            {
                (block as U3DBlockMaterialResource).DiffuseColor = this.NewColor;
            }
        }
    }

    public class MaterialChange : U3DBlockChange
    {
        public string OldMaterialName;
        public string NewMaterialName;

        public MaterialChange(U3DBlockPointer blockPointer)
            : base(blockPointer) { }

        /// <summary>
        /// The shader's MaterialName has a private setter, so the change goes through
        /// SetMaterialName, which also recomputes the block's cached m_iDataSize.
        /// </summary>
        public override void Do(U3DBlock block)
        {
            if (block is U3DBlockLitTextureShader)
            {
                (block as U3DBlockLitTextureShader).SetMaterialName(this.NewMaterialName);
            }
        }
    }
}
