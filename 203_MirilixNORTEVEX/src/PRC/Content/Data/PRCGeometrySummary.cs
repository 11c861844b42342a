/*
 * Reads a body count followed by that many body records, wrapping the read in Indent and Dedent
 * calls labelled GeometrySummary, and writes the same count and records back in order. After read,
 * BodyInformation is an empty array when the count is zero, while the constructor leaves it null.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    public class PRCGeometrySummary
    {
        public uint BodyCount { get; private set; }
        public PRCBodyInformation[] BodyInformation { get; private set; }

        public PRCGeometrySummary()
        {
            BodyCount = 0;
            BodyInformation = null;
        }

        internal static PRCGeometrySummary read(PRCReader reader)
        {
            PRCGeometrySummary result = new PRCGeometrySummary();
            reader.Indent("GeometrySummary");
            result.BodyCount = reader.ReadUnsignedInteger("BodyCount");
            List<PRCBodyInformation> bodyInformation = new List<PRCBodyInformation>();
            for (uint i = 0; i < result.BodyCount; i++)
            {
                bodyInformation.Add(PRCBodyInformation.read(reader));
            }
            result.BodyInformation = bodyInformation.ToArray();
            reader.Dedent("GeometrySummary");
            return result;
        }

        internal void write(PRCWriter writer)
        {
            writer.WriteUnsignedInteger(BodyCount);
            // Writes BodyCount records, not BodyInformation.Length, so the array must hold at
            // least BodyCount entries.
            for (int i = 0; i < BodyCount; i++)
            {
                BodyInformation[i].write(writer);
            }
        }
    }
}
