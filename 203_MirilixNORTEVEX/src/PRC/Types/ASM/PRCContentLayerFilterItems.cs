using System;
using System.Collections.Generic;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
    /// <summary>
    /// Filter based on graphical layer
    /// </summary>
    public class PRCContentLayerFilterItems
    {
        /// <summary>
        /// If true the filter includes all the layers that are recorded in this filter. If
        /// false the filter includes all other layers.
        /// </summary>
        public bool IsInclusive { get; private set; }

        /// <summary>
        /// Number of layers that are stored in this filter when the filter is inclusive and
        /// number of layer that are removed from the filter in the other case (exclusive
        /// filter).
        /// </summary>
        public uint LayerCount { get; private set; }

        /// <summary>
        /// Array of layer indexes of layers that are inclusive or exclusive in the filter.
        /// The layer indexes correspond to a position in an array of graphics layer indexes
        /// that are stored in the model file data block. This is an array of size Count.
        /// </summary>
        public uint[] Layers { get; private set; }

        /// <summary>
        /// Instantiate a new PRCContentLayerFilterItems instance
        /// </summary>
        public PRCContentLayerFilterItems()
        {
            IsInclusive = false;
            LayerCount = 0;
            Layers = null;
        }

        internal static PRCContentLayerFilterItems Read(PRCReader prcReader)
        {
            prcReader.Indent("ContentLayerFilterItems");
            PRCContentLayerFilterItems item = new PRCContentLayerFilterItems();
            item.IsInclusive = prcReader.ReadBoolean("IsInclusive");
            item.LayerCount = prcReader.ReadUnsignedInteger("LayerCount");
            List<uint> layers = new List<uint>();
            for (uint i = 0; i < item.LayerCount; ++i)
            {
                layers.Add(prcReader.ReadUnsignedInteger("Layer[" + i + "]"));
            }
            // The array is always created, empty for a count of zero, so Write never finds it null
            // after a read.
            item.Layers = layers.ToArray();
            prcReader.Dedent("ContentLayerFilterItems");
            return item;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(IsInclusive);
            // LayerCount is written separately from Layers, so both must agree. A freshly built
            // instance has null Layers and throws here.
            pWriter.WriteUnsignedInteger(LayerCount);
            // Layers is null after the default constructor, so this loop throws unless Read has
            // filled it.
            foreach (uint layer in Layers)
            {
                pWriter.WriteUnsignedInteger(layer);
            }
        }
    }
}
