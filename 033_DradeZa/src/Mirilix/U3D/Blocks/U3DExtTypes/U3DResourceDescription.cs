/*
 * Groups the quality factors, inverse quantization values and resource parameters that describe a
 * resource. It reads them from a U3DBlock in that fixed order and writes them back in the same
 * order. GetSize reports the byte count of that layout by summing the parts.
 */
using Mirilix.U3D.Blocks.Compression;

namespace Mirilix.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// Specifies information about how to organize the resources.
    /// </summary>
    public class U3DResourceDescription
    {
        public U3DQualityFactors QualityFactor { get; private set; }

        public U3DInverseQuantization InverseQuantization { get; private set; }

        public U3DResourceParameters ResourceParameters { get; private set; }

        /// <summary>
        /// The three reads must stay in this order because each part consumes the next bytes of the
        /// block.
        /// </summary>
        public U3DResourceDescription(U3DBlock pU3DBlock)
        {
            this.QualityFactor = new U3DQualityFactors(pU3DBlock);
            this.InverseQuantization = new U3DInverseQuantization(pU3DBlock);
            this.ResourceParameters = new U3DResourceParameters(pU3DBlock);
        }

        /// <summary>
        /// Adds the byte size of each part that is present, and a null part adds nothing. The
        /// resource parameters always add 12, one float each for crease, update and tolerance.
        /// </summary>
        public int GetSize()
        {
            int size = 0;

            if (this.QualityFactor != null)
            {
                size += this.QualityFactor.GetSize();
            }

            if (this.InverseQuantization != null)
            {
                size += this.InverseQuantization.GetSize();
            }

            if (this.ResourceParameters != null)
            {
                size += this.ResourceParameters.GetSize();
            }

            return size;
        }

        public U3DResourceDescription()
        {
            this.QualityFactor = new U3DQualityFactors();
            this.InverseQuantization = new U3DInverseQuantization();
            this.ResourceParameters = new U3DResourceParameters();
        }

        /// <summary>
        /// Follows the constructor's read order, so the output can be parsed back by the block
        /// constructor.
        /// </summary>
        public void Write(IU3DWriter writer)
        {
            this.QualityFactor.Writer(writer);
            this.InverseQuantization.Write(writer);
            this.ResourceParameters.Write(writer);
        }
    }
}
