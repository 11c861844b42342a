namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## ExtraGeometry  class represents a an extra set of PRC entities in an
    ///     instance of the PRCGraphicsContent class.
    ///     </para>
    /// </summary>
    public class PRCExtraGeometry
    {
        /// <summary>
        ///     Create a new ExtraGeometry
        /// </summary>
        public PRCExtraGeometry()
        {
            GeometrySummary = null;
            ContextGraphics = null;
        }

        public PRCGeometrySummary GeometrySummary { get; private set; }
        public PRCContextGraphics ContextGraphics { get; private set; }

        /// <summary>
        ///     Read the ExtraGeometry from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <returns> A new ExtraGeometry</returns>
        internal static PRCExtraGeometry Read(PRCReader prcReader)
        {
            PRCExtraGeometry extraGeometry = new PRCExtraGeometry();

            prcReader.Indent("ExtraGeometry");
            extraGeometry.GeometrySummary = PRCGeometrySummary.Read(prcReader);
            extraGeometry.ContextGraphics = PRCContextGraphics.Read(prcReader);
            prcReader.Dedent("ExtraGeometry");

            return extraGeometry;
        }

        /// <summary>
        ///     Write the ExtraGeometry to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter</param>
        internal void Write(PRCWriter pWriter)
        {
            GeometrySummary.Write(pWriter);
            ContextGraphics.Write(pWriter);
        }
    }
}
