/*
 * Describes one texture layer: its name, intensity, blend settings, mapping mode, two transform
 * matrices and repeat flags. The constructor and Write walk these fields in the same order.
 * GetSize computes a byte count for that layout.
 */
using SlimDX;
using System;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DTextureInformation
    {
        /// <summary>
        /// These are flags, so 0x03 repeats in both directions and 0x00 repeats in neither.
        /// </summary>
        [Flags]
        public enum TextureRepeatType : byte
        {
            FirstDirection = 0x01,
            SecondDirection = 0x02
        }

        public enum TextureModeType : byte
        {
            TM_NONE = 0,
            TM_PLANAR = 1,
            TM_CYLINDRICAL = 2,
            TM_SPHERICAL = 3,
            TM_REFLECTION = 4
        }

        public enum BlendFunctionType : byte
        {
            Multiple = 0,
            Add = 1,
            Replace = 2,
            Blend = 3,
        }

        public enum BlendSourceType : byte
        {
            Alpha = 0,
            Blending = 1
        }

        public string Name { get; private set; }

        public float Intensity { get; private set; }

        public BlendFunctionType BlendFunction { get; private set; }

        public BlendSourceType BlendSource { get; private set; }

        public float BlendConstant { get; private set; }

        public TextureModeType TextureMode { get; private set; }

        public Matrix TextureTransform { get; private set; }

        public Matrix TextureWrapTransform { get; private set; }

        public TextureRepeatType TextureRepeat { get; private set; }

        /// <summary>
        /// Each enum is cast straight from the byte read, so a byte outside the named members is
        /// kept as an unnamed value.
        /// </summary>
        public U3DTextureInformation(U3DBlock pU3DBlock)
        {
            this.Name = pU3DBlock.ReadString();
            this.Intensity = pU3DBlock.ReadF32();
            this.BlendFunction = (BlendFunctionType)pU3DBlock.ReadU8();
            this.BlendSource = (BlendSourceType)pU3DBlock.ReadU8();
            this.BlendConstant = pU3DBlock.ReadF32();
            this.TextureMode = (TextureModeType)pU3DBlock.ReadU8();
            this.TextureTransform = U3DMatrix.Read(pU3DBlock);
            this.TextureWrapTransform = U3DMatrix.Read(pU3DBlock);
            this.TextureRepeat = (TextureRepeatType)pU3DBlock.ReadU8();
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

        /// <summary>
        /// Starts with 2 bytes for the string and adds one per character of Name, or none when Name
        /// is null. For example, a name of three characters gives 2 + 3 + 11 + 96 + 1 = 113.
        /// </summary>
        public int GetSize()
        {
            int size = 2;

            if (Name != null)
            {
                size += Name.Length;
            }

            size += 11;      // 2 f32 + 3 u8
            // 2 matrix
            size += 48 * 2;

            // The last byte is the repeat flags, written after the two matrices.
            size += 1 * 1;
            return size;
        }
    }
}
