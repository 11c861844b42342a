/*
 * Reads a vector picture fill pattern: base content, the next pattern index, two dimension values
 * and a markup tessellation. Unlike the other readers in these files, Read neither checks a type
 * code nor calls Indent; it starts directly at the base content.
 */
#region Includes
using Mirilix.Core.NORTEVEX.PRC.Types.Misc;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using Mirilix.Core.NORTEVEX.PRC.Types;
#endregion


namespace Mirilix.Core.NORTEVEX.PRC.Types.Graphics
{
    public class PRCVPicturePattern : APRCFillPattern
    {
        public PRCVPicturePattern(): base(726u)
        {
            // Dimensions always has two entries, which Read fills in order.
            Dimensions = new double[2];
            Dimensions[0] = 0;
            Dimensions[1] = 0;
            Markup = null;
        }

        public double[] Dimensions { get; private set; }

        public PRCTessMarkup Markup { get; private set; }

        internal static PRCVPicturePattern Read(PRCReader prcReader)
        {
            var pattern = new PRCVPicturePattern();

            pattern.ContentPRCBase = PRCContentPRCBase.Read(prcReader, pattern.IsReferenceable, pattern);

            pattern.NextPatternIndex = prcReader.ReadUnsignedInteger(null) - 1;
            pattern.Dimensions[0] = prcReader.ReadDouble(null);
            pattern.Dimensions[1] = prcReader.ReadDouble(null);

            // The markup is read last, after both dimensions, matching the stream order.
            pattern.Markup = PRCTessMarkup.Read(prcReader, true);
            return pattern;
        }
    }
}
