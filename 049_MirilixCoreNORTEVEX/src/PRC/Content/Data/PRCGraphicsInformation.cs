using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## GraphicsInformation  class represents the graphics of a set of PRC entities in an
    ///     instance of the PRCGraphicsContent class.
    ///     </para>
    /// </summary>
    public class PRCGraphicsInformation
    {
        public uint ElementIndex;

        /// <summary>
        ///     Create a new GraphicsInformation
        /// </summary>
        public PRCGraphicsInformation()
        {
            ElementType = 0;
            ElementCount = 0;
            Elements = null;
            ElementIndex = 0;
        }

        public uint ElementType { get; private set; }
        public uint ElementCount { get; private set; }
        public PRCElementInformation[] Elements { get; private set; }

        /// <summary>
        ///     Read the GraphicsInformation from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader</param>
        /// <returns> A new GraphicsInformation</returns>
        internal static PRCGraphicsInformation Read(PRCReader prcReader)
        {
            PRCGraphicsInformation graphicsInformation = new PRCGraphicsInformation();

            prcReader.Indent("GraphicsInformation");
            graphicsInformation.ElementType = prcReader.ReadUnsignedInteger("ElementType");
            graphicsInformation.ElementCount = prcReader.ReadUnsignedInteger("ElementCount");
            List<PRCElementInformation> elements = new List<PRCElementInformation>();
            for (uint i = 0; i < graphicsInformation.ElementCount; i++)
                elements.Add(PRCElementInformation.Read(prcReader));
            graphicsInformation.Elements = elements.ToArray();
            prcReader.Dedent("GraphicsInformation");

            return graphicsInformation;
        }

        /// <summary>
        ///     Write the GraphicsInformation to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter</param>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(ElementType);
            pWriter.WriteUnsignedInteger(ElementCount);
            for (uint i = 0; i < ElementCount; i++)
                Elements[i].Write(pWriter);
        }

        public int GetNextStyleIndex()
        {
            if (ElementIndex >= ElementCount)
                return 0;

            PRCElementInformation element = Elements[ElementIndex++];
            return element.HasGraphics && element.Graphics.IndexOfLineStyle != -1 ? element.Graphics.IndexOfLineStyle : 0;
        }

        public void Reset()
        {
            ElementIndex = 0;
        }
    }
}
