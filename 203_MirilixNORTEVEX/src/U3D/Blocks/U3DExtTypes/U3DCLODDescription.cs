/*
 * Carries the minimum and final maximum resolution of a continuous level of detail mesh. The
 * values are either read as two unsigned 32-bit values from a block or zeroed by the parameterless
 * constructor, and Write emits them back in the same order.
 */
namespace Mirilix.NORTEVEX.U3D.Blocks.U3DExtTypes
{
    /// <summary>
    /// continuous level of detail mesh declaration.
    /// </summary>
    public class U3DCLODDescription
    {
        private uint minimumResolution;
        private uint finalMaximumResolution;

        public uint MinimumResolution
        {
            get { return this.minimumResolution; }
            set { this.minimumResolution = value; }
        }
        public uint FinalMaximumResolution
        {
            get { return this.finalMaximumResolution; }
            set { this.finalMaximumResolution = value; }
        }

        public U3DCLODDescription(U3DBlock pU3DBlock)
        {
            this.MinimumResolution = pU3DBlock.ReadU32();
            this.FinalMaximumResolution = pU3DBlock.ReadU32();
        }

        /// <summary>
        /// Fixed at 8 because Write emits exactly two 4-byte unsigned values; keep it in step if
        /// fields are added.
        /// </summary>
        public int GetSize()
        {
            return 8;
        }

        public U3DCLODDescription()
        {
            this.MinimumResolution = 0;
            this.FinalMaximumResolution = 0;
        }

        public void Write(IU3DWriter writer)
        {
            writer.WriteU32(this.MinimumResolution);
            writer.WriteU32(this.FinalMaximumResolution);
        }
    }
}
