/*
 * Reads one OpenType feature table at an absolute stream offset: a FeatureParams value, then a
 * count and that many indices into the lookup list. The tag comes from the caller, and CompareTo
 * orders features by that tag, so an array of them can be sorted or searched by tag.
 */
using Mirilix.Fonts.TrueType;
using System;
using System.Diagnostics;

namespace Mirilix.TrueType.Table
{
    /// <summary>
    /// Parses the OpenType font's GPOS/GSUB features
    /// </summary>
    [DebuggerDisplay("OTFeature: {Tag}, LookupList size: {LookupListIndex.Length}")]
    internal class OTFeature : IComparable
    {
        internal string Tag { get; private set; }

        internal ushort FeatureParams
        {
            get;
            private set;
        }

        internal ushort[] LookupListIndex
        {
            get;
            private set;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="pReadStream"></param>
        /// <param name="pOffset"></param>
        /// <param name="pTag"></param>
        internal OTFeature(TTReadStream pReadStream, long pOffset, string pTag)
        {
            Tag = pTag;

            // Leaves the stream just past the last index, so callers walking a list restore their
            // own position afterwards.
            pReadStream.Position = pOffset;
            FeatureParams = pReadStream.ReadUShort();

            var lookupCount = pReadStream.ReadUShort();
            LookupListIndex = new ushort[lookupCount];

            for (var i = 0; i < lookupCount; i++)
            {
                LookupListIndex[i] = pReadStream.ReadUShort();
            }
        }

        /// <summary>
        /// Implementation for IComparable interface
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public int CompareTo(object obj)
        {
            var feature = obj as OTFeature;
            // obj must be an OTFeature. Ordering uses the string's culture-aware CompareTo on the
            // tags.
            return this.Tag.CompareTo(feature.Tag);
        }
    }
}
