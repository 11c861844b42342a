using Mirilix.Core.NORTEVEX.PRC.Types;

namespace Mirilix.Core.NORTEVEX.PRC.Content.Data
{
    /// <summary>
    ///     <para>The ## Element  class represents a set of PRC entities in an
    ///     instance of the PRCGraphicsContent class.
    ///     </para>
    /// </summary>
    public class PRCElementInformation
    {
        public bool HasGraphics { get; private set; }
        public uint GraphicsCount { get; private set; }
        public PRCGraphicsData Graphics { get; private set; }

        /// <summary>
        ///     Create a new Element
        /// </summary>
        public PRCElementInformation()
        {
            HasGraphics = false;
            GraphicsCount = 1;
            Graphics = null;
        }

        /// <summary>
        ///     Read the Element from a BitStream
        /// </summary>
        /// <param name="prcReader"> The PRCReader </param>
        /// <returns> A new Element </returns>
        internal static PRCElementInformation Read(PRCReader prcReader)
        {
            prcReader.Indent("ElementInformation");
            PRCElementInformation elementInformation = new PRCElementInformation();

            elementInformation.HasGraphics = prcReader.ReadBoolean("HasGraphics");
            if (elementInformation.HasGraphics)
                elementInformation.Graphics = prcReader.ReadGraphicContext();
            prcReader.Dedent("ElementInformation");

            return elementInformation;
        }

        /// <summary>
        ///     Write the Element to a BitStream
        /// </summary>
        /// <param name="pWriter">The PRCWriter</param>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(HasGraphics);
            if (HasGraphics)
                pWriter.WriteGraphicContext(Graphics);
        }
    }
}
