/*
 * Builds a vector picture fill pattern from a PRC reader by reading, in stream order, the base
 * content, the one-based next-pattern index, two dimension values and a tessellation markup.
 */
using Mirilix.NORTEVEX.PRC.Types.Tess;

namespace Mirilix.NORTEVEX.PRC.Types.Graphics
{
    public class PRCVPicturePattern : APRCFillPattern
    {
        /// <summary>Gets or sets the dimensions.</summary>
        /// <value>The dimensions.</value>
        public double[] Dimensions { get; private set; }

        /// <summary>Gets or sets the markup.</summary>
        /// <value>The markup.</value>
        public PRCTessMarkup Markup { get; private set; }

        /// <summary>Initializes a new instance of the <see cref="PRCVPicturePattern"/> class.</summary>
        public PRCVPicturePattern() : base(726)
        {
            Dimensions = new double[2];
            Dimensions[0] = 0;
            Dimensions[1] = 0;
            Markup = null;
        }

        /// <summary>
        /// Reads no type tag first, so the reader must already be past it, and the field order here
        /// must match the stream.
        /// </summary>
        internal static PRCVPicturePattern PRCVPicturePatternRead(PRCReader pReader)
        {
            PRCVPicturePattern almeliaPrcVPicturePattern = new PRCVPicturePattern();
            almeliaPrcVPicturePattern.ContentPRCBase = PRCContentPRCBase.Read(pReader, almeliaPrcVPicturePattern.IsReferenceable, almeliaPrcVPicturePattern);
            // The stored index is one-based, and subtracting 1 makes it zero-based, so a stored 3
            // becomes 2.
            almeliaPrcVPicturePattern.NextPatternIndex = pReader.ReadUnsignedInteger() - 1;
            almeliaPrcVPicturePattern.Dimensions[0] = pReader.ReadDouble();
            almeliaPrcVPicturePattern.Dimensions[1] = pReader.ReadDouble();
            almeliaPrcVPicturePattern.Markup = PRCTessMarkup.Read(pReader, true);
            return almeliaPrcVPicturePattern;
        }
    }
}
