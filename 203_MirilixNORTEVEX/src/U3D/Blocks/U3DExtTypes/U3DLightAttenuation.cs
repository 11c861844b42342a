/*
 * Holds the attenuation factors of a light: a constant, a linear and a quadratic term. The stream
 * constructor reads them as three 32-bit floats and Write emits them in the same order, so the two
 * must stay in step; the values cannot be changed from outside the class.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// A light attenuation factor
    /// </summary>
    public class U3DLightAttenuation
    {
        private float distance;
        private float constant;
        private float linearFactor;
        private float quadraticFactor;

        /// <summary>
        /// maximum distance of the light.
        /// </summary>
        public float Distance
        {
            get { return this.distance; }
            private set { this.distance = value; }
        }
        /// <summary>
        /// constant attenuation factor.
        /// </summary>
        public float Constant
        {
            get { return this.constant; }
            private set { this.constant = value; }
        }
        /// <summary>
        /// linear attenuation factor.
        /// </summary>
        public float LinearFactor
        {
            get { return this.linearFactor; }
            private set { this.linearFactor = value; }
        }
        /// <summary>
        /// quadratic attenuation factor.
        /// </summary>
        public float QuadraticFactor
        {
            get { return this.quadraticFactor; }
            private set { this.quadraticFactor = value; }
        }

        /// <summary>
        /// Requires the block's read position to be at the constant term, and consumes twelve
        /// bytes.
        /// </summary>
        public U3DLightAttenuation(U3DBlock pU3DBlock)
        {
            this.Constant = pU3DBlock.ReadF32();
            this.LinearFactor = pU3DBlock.ReadF32();
            this.QuadraticFactor = pU3DBlock.ReadF32();
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteF32(this.Constant);
            writer.WriteF32(this.LinearFactor);
            writer.WriteF32(this.QuadraticFactor);
        }
    }
}
