using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## GeometrySummary  class represents a summary of the bodies of PRC entities in an
    ///     instance of the PRCGraphicsContent class.
    ///     </para>
    /// </summary>
    public class PRCGeometrySummary
    {
        /// <summary>
        ///     Create a new GeometrySummary
        /// </summary>
        public PRCGeometrySummary()
        {
            BodyCount = 0;
            BodyInformation = null;
        }

        public uint BodyCount { get; private set; }
        public PRCBodyInformation[] BodyInformation { get; private set; }

        /// <summary>
        ///     Read the GeometrySummary from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <returns> A new GeometrySummary</returns>
        internal static PRCGeometrySummary Read(PRCReader prcReader)
        {
            PRCGeometrySummary geometrySummary = new PRCGeometrySummary();

            prcReader.Indent("GeometrySummary");
            geometrySummary.BodyCount = prcReader.ReadUnsignedInteger("BodyCount");
            List<PRCBodyInformation> bodyInformation = new List<PRCBodyInformation>();
            for (uint i = 0; i < geometrySummary.BodyCount; i++)
                bodyInformation.Add(PRCBodyInformation.Read(prcReader));
            geometrySummary.BodyInformation = bodyInformation.ToArray();
            prcReader.Dedent("GeometrySummary");

            return geometrySummary;
        }

        /// <summary>
        ///     Write the GeometrySummary to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter</param>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(BodyCount);
            for (uint i = 0; i < BodyCount; i++)
                BodyInformation[i].Write(pWriter);
        }
    }
}
