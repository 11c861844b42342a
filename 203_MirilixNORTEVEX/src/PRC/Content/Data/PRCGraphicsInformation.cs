/*
 * Reads and writes an element type, a count and that many element records, and adds a cursor for
 * walking the elements in order. GetNextStyleIndex advances the public ElementIndex by one per
 * call, and Reset puts it back to the start; the cursor is not part of the stream, so read leaves
 * it at zero.
 */
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Content.Data
{
    public class PRCGraphicsInformation
    {
        /// <summary>
        /// Position of the next element for GetNextStyleIndex; it is public, so outside code can
        /// move it as well as Reset.
        /// </summary>
        public uint ElementIndex;

        public uint ElementType { get; private set; }
        public uint ElementCount { get; private set; }
        public PRCElementInformation[] Elements { get; private set; }

        public PRCGraphicsInformation()
        {
            ElementType = 0;
            ElementCount = 0;
            Elements = null;
            ElementIndex = 0;
        }

        internal static PRCGraphicsInformation read(PRCReader reader)
        {
            PRCGraphicsInformation result = new PRCGraphicsInformation();
            reader.Indent("GraphicsInformation");
            result.ElementType = reader.ReadUnsignedInteger("ElementType");
            result.ElementCount = reader.ReadUnsignedInteger("ElementCount");
            List<PRCElementInformation> elements = new List<PRCElementInformation>();
            for (uint i = 0; i < result.ElementCount; i++)
            {
                elements.Add(PRCElementInformation.read(reader));
            }
            result.Elements = elements.ToArray();
            reader.Dedent("GraphicsInformation");
            return result;
        }

        internal void write(PRCWriter writer)
        {
            writer.WriteUnsignedInteger(ElementType);
            writer.WriteUnsignedInteger(ElementCount);
            for (int i = 0; i < ElementCount; i++)
            {
                Elements[i].write(writer);
            }
        }

        /// <summary>
        /// Returns the line style of the next element and moves the cursor. With two elements, the
        /// first two calls return their styles and every later call returns 0 until Reset. A result
        /// of 0 cannot be told apart from a real style index of 0.
        /// </summary>
        public int GetNextStyleIndex()
        {
            if (ElementIndex >= ElementCount)
            {
                return 0;
            }
            PRCElementInformation element = Elements[ElementIndex++];
            // Elements without graphics, or whose line style index is -1, also yield 0, but still
            // consume one cursor step.
            if (element.HasGraphics && element.Graphics.IndexOfLineStyle != -1)
            {
                return (int)element.Graphics.IndexOfLineStyle;
            }
            return 0;
        }

        public void Reset()
        {
            ElementIndex = 0;
        }
    }
}
