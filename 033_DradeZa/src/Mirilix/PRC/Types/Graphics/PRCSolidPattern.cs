/*
 * Reads a PRC solid fill pattern of type 725: the shared content base, a link to the next pattern,
 * a material flag and a colour or material index.
 */
using SlimDX;

namespace Mirilix.PRC.Types.Graphics
{
    internal class PRCSolidPattern : APRCFillPattern
    {
        /// <summary>
        /// Is the fill a material or a color.
        /// </summary>
        public bool IsMaterial
        {
            get { return _isMaterial; }
            private set { _isMaterial = value; }
        }

        /// <summary>
        /// The index of the color or material.
        /// </summary>
        public uint ColorIndex
        {
            get { return _colorIndex; }
            private set { _colorIndex = value; }
        }

        private bool _isMaterial;
        private uint _colorIndex;

        /// <summary>
        /// Starts as a colour fill with index zero until Read overwrites both fields.
        /// </summary>
        public PRCSolidPattern()
            : base(725)
        {
            IsMaterial = false;
            ColorIndex = 0;
        }

        /// <summary>
        /// No type code is read here. The next-pattern index is shifted to zero-based, but
        /// ColorIndex is kept exactly as stored.
        /// </summary>
        internal static PRCSolidPattern Read(PRCReader pReader)
        {
            PRCSolidPattern pPattern = new PRCSolidPattern();

            pPattern.ContentPRCBase = PRCContentPRCBase.Read(pReader, pPattern.IsReferenceable, pPattern);
            pPattern.NextPatternIndex = pReader.ReadUnsignedInteger() - 1;
            pPattern.IsMaterial = pReader.ReadBoolean();
            pPattern.ColorIndex = pReader.ReadUnsignedInteger();

            return pPattern;
        }
    }
}
