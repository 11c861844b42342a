using Mirilix.Fonts.TrueType;

namespace Mirilix.TrueType.Table
{
    /// <summary>
    /// Factory for the OTCoverage classes
    /// </summary>
    internal class OTCoverageFactory
    {
        /// <summary>
        /// Create and returns the typed coverage based on the format
        /// </summary>
        /// <param name="pReadStream"></param>
        /// <param name="pCoverageOffset"></param>
        /// <returns></returns>
        public static IOTCoverage CreateCoverage(TTReadStream pReadStream, long pCoverageOffset)
        {
            // Peeks the format only; each coverage class reads it again from the same offset.
            pReadStream.Position = pCoverageOffset;
            var format = pReadStream.ReadUShort();

            switch (format)
            {
                case 1:
                {
                    return new OTCoverage1(pReadStream, pCoverageOffset);
                }
                case 2:
                {
                    return new OTCoverage2(pReadStream, pCoverageOffset);
                }
                default:
                {
                    // Unknown formats yield null, so callers must check the result before use.
                    return null;
                }
            }
        }

    }
}
