/*
 * Reads one language system table at an absolute offset: a skipped LookupOrder, the required
 * feature index and a list of indices into the feature list. The caller supplies the tag, which is
 * empty for a script's default language system, and restores the stream position afterwards.
 */
using Mirilix.Fonts.TrueType;
using System.Diagnostics;

namespace Mirilix.TrueType.Table
{
    /// <summary>
    /// Parses OpenType font's GPOS/GSUB language system information
    /// </summary>
    /// <remarks>
    /// Wikipedia (http://en.wikipedia.org/wiki/TrueType#OpenType) has a good explanation
    /// of how open type fonts function
    /// </remarks>
    [DebuggerDisplay("OTLangSys: {Tag}, FeatureCount: {FeatureListIndex.Length}")]
    internal class OTLangSys
    {
        internal uint ReqFeatureIndex
        {
            get;
            private set;
        }

        internal bool HasReqFeatureIndex
        {
            get;
            private set;
        }

        internal ushort[] FeatureListIndex
        {
            get;
            private set;
        }

        internal string Tag { get; private set; }

        internal OTLangSys(TTReadStream pReadStream, long pOffset, string pTag)
        {
            Tag = pTag;
            pReadStream.Position = pOffset;

            // Skip LookupOrder
            var lookupOrder = pReadStream.ReadUShort();

            ReqFeatureIndex = pReadStream.ReadUShort();
            // 0xFFFF marks that no feature is required, so HasReqFeatureIndex is false; a value of
            // 3 makes feature list entry 3 the required one.
            HasReqFeatureIndex = (ReqFeatureIndex != 0xFFFF);

            var ftrCount = pReadStream.ReadUShort();
            FeatureListIndex = new ushort[ftrCount];

            for (var i = 0; i < ftrCount; i++)
            {
                FeatureListIndex[i] = pReadStream.ReadUShort();
            }
        }
    }
}
