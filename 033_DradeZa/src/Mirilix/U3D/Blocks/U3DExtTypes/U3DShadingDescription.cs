/*
 * Describes one shader as a set of attribute flags, a variable-length list of texture coordinate
 * dimensions and a shading ID. It reads, writes and sizes that record in one field order:
 * attributes, texture count, each dimension, then the ID.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    public class U3DShadingDescription
    {
        /// <summary>
        /// These are bit flags, so Both equals 0x03, and a value read from the stream may also hold
        /// bits that are not named here.
        /// </summary>
        [Flags]
        public enum ShadingFlags : uint
        {
            None = 0x00,
            Diffues = 0x01,
            Specular = 0x02,
            Both = Diffues + Specular
        }

        /// <summary>
        /// Gets or sets the attributes.
        /// </summary>
        /// <value>The attributes.</value>
        public ShadingFlags Attributes { get; set; }

        /// <summary>
        /// Gets the texture coord dimensions.
        /// </summary>
        /// <value>The texture coord dimensions.</value>
        public List<UInt32> TextureCoordDimensions { get; private set; }

        /// <summary>
        /// Gets or sets the original shading ID.
        /// </summary>
        /// <value>The original shading ID.</value>
        public UInt32 OriginalShadingID { get; set; }

        /// <summary>
        /// The texture count read from the stream decides how many dimension values follow. A count
        /// of zero leaves the list empty and goes straight on to the ID.
        /// </summary>
        public U3DShadingDescription(U3DBlock pU3DBlock)
        {
            this.Attributes = (ShadingFlags)pU3DBlock.ReadU32();
            UInt32 textureCount = pU3DBlock.ReadU32();
            this.TextureCoordDimensions = new List<UInt32>();
            for (long i = 0; i < textureCount; i++)
            {
                this.TextureCoordDimensions.Add(pU3DBlock.ReadU32());
            }
            this.OriginalShadingID = pU3DBlock.ReadU32();

        }

        /// <summary>
        /// An empty record with no attribute bits and no texture layers.
        /// </summary>
        public U3DShadingDescription()
        {
            this.Attributes = ShadingFlags.None;
            this.TextureCoordDimensions = new List<UInt32>(0);
            this.OriginalShadingID = 1;
        }

        /// <summary>
        /// The count is taken from the list itself, so the written count always matches the
        /// dimensions that follow.
        /// </summary>
        public void Write(IU3DWriter writer)
        {
            writer.WriteU32((UInt32)this.Attributes);
            int textureCount = this.TextureCoordDimensions.Count;
            writer.WriteU32((UInt32)textureCount);
            for (int i = 0; i < textureCount; i++)
            {
                writer.WriteU32(this.TextureCoordDimensions[i]);
            }
            writer.WriteU32(this.OriginalShadingID);
        }

        /// <summary>
        /// Twelve bytes cover the three fixed U32 fields, plus four for each dimension: two layers
        /// give 12 + 2 * 4 = 20.
        /// </summary>
        public int GetSize()
        {
            int size = 12;

            if (TextureCoordDimensions != null)
            {
                size += TextureCoordDimensions.Count * 4;
            }

            return size;
        }
    }
}
