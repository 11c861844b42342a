/*
 * Reads and writes a count followed by that many graphics-information records, in matching order;
 * reading wraps the work in a named Indent/Dedent scope on the reader.
 */
using System.Collections.Generic;
using Mirilix.PRC.Types;

namespace Mirilix.PRC.Content.Data
{
    public class PRCContextGraphics
    {
        public uint TreatTypeCount { get; private set; }
        public PRCGraphicsInformation[] GraphicInformation { get; private set; }
 
        public PRCContextGraphics()
        {
            //STAGE I
            TreatTypeCount = 0;

            //STAGE II
            GraphicInformation = null;
        }

        /// <summary>
        /// Fills a list with exactly TreatTypeCount reads, so the array length always equals the
        /// count, and a count of 0 gives an empty array rather than null.
        /// </summary>
        internal static PRCContextGraphics ReadContextData(PRCReader binaryReadFile)
        {
            PRCContextGraphics result = new PRCContextGraphics();

            //XML
            binaryReadFile.Indent("ContextGraphics");

            //STAGE I
            result.TreatTypeCount = binaryReadFile.ReadUnsignedInteger("TreatTypeCount");

            //STAGE II
            List<PRCGraphicsInformation> graphicInformation = new List<PRCGraphicsInformation>();

            for (uint i = 0; i < result.TreatTypeCount; i++)
                graphicInformation.Add(PRCGraphicsInformation.ReadGraphicInformation(binaryReadFile));

            result.GraphicInformation = graphicInformation.ToArray();

            //XML
            binaryReadFile.Dedent("ContextGraphics");

            return result;
        }

        /// <summary>
        /// Indexes GraphicInformation up to TreatTypeCount, so the array must hold at least that
        /// many entries; a newly constructed object has a count of 0, so only the zero count is
        /// written.
        /// </summary>
        internal void Write(PRCWriter binaryWriteFile)
        {
            //STAGE I
            binaryWriteFile.WriteUnsignedInteger(TreatTypeCount);

            //STAGE II
            for (int i = 0; i < TreatTypeCount; i++)
                GraphicInformation[i].WriteGraphicInformation(binaryWriteFile);
        }
    }
}
