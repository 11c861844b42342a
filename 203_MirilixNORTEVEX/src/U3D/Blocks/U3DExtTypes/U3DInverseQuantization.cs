/*
 * Holds the step sizes used to turn quantized integers back into position, normal, texture
 * coordinate, diffuse and specular values. The stream constructor and Write both handle five
 * 32-bit floats in that order, and GetSize reports their 20 bytes, so all three must change
 * together if the layout changes. The parameterless constructor fills in default steps for blocks
 * built in memory.
 */
using System;

namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// An inverse quantization value for each attribute used for compressed line set blocks
    /// </summary>
    public class U3DInverseQuantization
    {
        private float positionInverseQuant;
        private float normalInverseQuant;
        private float textureCoordInverseQuant;
        private float diffuseColorInverseQuant;
        private float specularColorInverseQuant;

        public float PositionInverseQuant
        {
            get { return this.positionInverseQuant; }
            set { this.positionInverseQuant = value; }
        }
        public float NormalInverseQuant
        {
            get { return this.normalInverseQuant; }
            set { this.normalInverseQuant = value; }
        }
        public float TextureCoordInverseQuant
        {
            get { return this.textureCoordInverseQuant; }
            set { this.textureCoordInverseQuant = value; }
        }
        /// <summary>
        /// Ignored for line sets.
        /// </summary>
        public float DiffuseColorInverseQuant
        {
            get { return this.diffuseColorInverseQuant; }
            set { this.diffuseColorInverseQuant = value; }
        }
        /// <summary>
        /// Ignored for line sets.
        /// </summary>
        public float SpecularColorInverseQuant
        {
            get { return this.specularColorInverseQuant; }
            set { this.specularColorInverseQuant = value; }
        }

        public U3DInverseQuantization(U3DBlock pU3DBlock)
        {
            this.PositionInverseQuant = pU3DBlock.ReadF32();
            this.NormalInverseQuant = pU3DBlock.ReadF32();
            this.TextureCoordInverseQuant = pU3DBlock.ReadF32();
            this.DiffuseColorInverseQuant = pU3DBlock.ReadF32();
            this.SpecularColorInverseQuant = pU3DBlock.ReadF32();

            // When the stream holds NaN for the position step, the normal step takes its place;
            // this relies on the normal step having been read just before.
            if (Single.IsNaN(this.PositionInverseQuant))
            {
                this.PositionInverseQuant = this.NormalInverseQuant;
            }
        }

        /// <summary>
        /// Five floats of four bytes each, matching what Write emits.
        /// </summary>
        public int GetSize()
        {
            return 5 * 4;
        }

        public U3DInverseQuantization()
        {
            // The diffuse, normal, specular and texture coordinate steps share one default value,
            // and only the position step gets its own.
            this.DiffuseColorInverseQuant = 0.00006103515625f;
            this.NormalInverseQuant = 0.00006103515625f;
            this.PositionInverseQuant = 0.00020812836929503818546498909925238f;
            this.SpecularColorInverseQuant = 0.00006103515625f;
            this.TextureCoordInverseQuant = 0.00006103515625f;

        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(this.PositionInverseQuant);
            writer.WriteF32(this.NormalInverseQuant);
            writer.WriteF32(this.TextureCoordInverseQuant);
            writer.WriteF32(this.DiffuseColorInverseQuant);
            writer.WriteF32(this.SpecularColorInverseQuant);
        }
    }
}
