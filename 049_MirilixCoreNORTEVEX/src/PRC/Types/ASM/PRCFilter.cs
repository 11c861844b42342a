/*
 * Serialises a PRC filter, tagged 312, and the two lists it nests: layer indices and entity
 * references. Each list begins with an inclusive flag and a count. PRCFilter.Read reads, in order,
 * the base content, the active flag, the layer list, the entity list and the user data.
 * PRCFilter.Write emits them in that same order, and Write for each list follows that list's own
 * Read. The counts are kept as properties of their own, and Write emits the property rather than
 * the array length, so the two must agree.
 */
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.ASM
{
    public class PRCContentLayerFilterItems
    {
        // Name: PRC_TYPE_ASM_CProContentLayerFilterItems
        public bool IsInclusive { get; private set; }
        public uint LayerCount { get; private set; }
        public uint[] Layers { get; private set; }

        public PRCContentLayerFilterItems()
        {
            IsInclusive = false;
            LayerCount = 0;
            Layers = null;
        }

        /// <summary>
        /// Reads the inclusive flag, then LayerCount, then that many unsigned layer indices. A
        /// count of zero leaves Layers as an empty array, not null.
        /// </summary>
        internal static PRCContentLayerFilterItems Read(PRCReader prcReader)
        {
            prcReader.Indent("ContentLayerFilterItems");
            PRCContentLayerFilterItems retVal = new PRCContentLayerFilterItems();

            retVal.IsInclusive = prcReader.ReadBoolean("IsInclusive");
            retVal.LayerCount = prcReader.ReadUnsignedInteger("LayerCount");
            var layers = new List<uint>();
            for (int i = 0; i < retVal.LayerCount; i++)
            {
                layers.Add(prcReader.ReadUnsignedInteger("Layer[" + i + "]"));
            }
            retVal.Layers = layers.ToArray();
            prcReader.Dedent("ContentLayerFilterItems");
            return retVal;
        }

        /// <summary>
        /// Write has no separate tag or indent, because the enclosing filter places this block
        /// between its own fields.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(IsInclusive);
            pWriter.WriteUnsignedInteger(LayerCount);

            // LayerCount has already been written, so Layers must hold exactly that many entries
            // or the stream will not read back.
            foreach (uint layer in Layers)
            {
                pWriter.WriteUnsignedInteger(layer);
            }
        }
    }

    public class PRCContentEntityFilterItems
    {
        // Name: PRC_TYPE_ASM_CProContentEntityFilterItems
        public bool IsInclusive { get; private set; }
        public uint EntityCount { get; private set; }
        public Misc.PRCEntityReference[] Entities { get; private set; }

        public PRCContentEntityFilterItems()
        {
            IsInclusive = false;
            EntityCount = 0;
            Entities = null;
        }

        /// <summary>
        /// Works like the layer list, but each element is an entity reference read by
        /// PRCEntityReference.Read rather than a plain unsigned integer.
        /// </summary>
        internal static PRCContentEntityFilterItems Read(PRCReader prcReader)
        {
            prcReader.Indent("ContentEntityFilterItems");
            PRCContentEntityFilterItems retVal = new PRCContentEntityFilterItems();

            retVal.IsInclusive = prcReader.ReadBoolean("IsInclusive");
            retVal.EntityCount = prcReader.ReadUnsignedInteger("EntityCount");
            var entities = new List<Misc.PRCEntityReference>();
            for (int i = 0; i < retVal.EntityCount; i++)
            {
                entities.Add(PRC.Types.Misc.PRCEntityReference.Read(prcReader));
            }
            retVal.Entities = entities.ToArray();
            prcReader.Dedent("ContentEntityFilterItems");
            return retVal;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(IsInclusive);
            pWriter.WriteUnsignedInteger(EntityCount);

            // A null Entities array is treated as empty here, so nothing follows the count.
            // EntityCount should then be zero for the stream to read back.
            foreach (Misc.PRCEntityReference entity in Entities ?? new Misc.PRCEntityReference[0])
            {
                entity.Write(pWriter);
            }
        }

    }

    /// <summary>
    /// Holds one filter record. Product occurrences use it for their entity filter and their
    /// display filters.
    /// </summary>
    public class PRCFilter : PRCDataType
    {
        // Name: PRC_TYPE_ASM_CProFilter
        public PRCContentPRCBase ContentPRCBase { get; private set; }
        public PRCContentLayerFilterItems LayerFilter { get; private set; }
        public PRCContentEntityFilterItems EntityFilter { get; private set; }
        public PRCUserData UserData { get; private set; }
        public bool IsActive { get; private set; }
        public uint PRCUniqueIdentifier { get; private set; }

        public PRCFilter() : base(0, true)
        {
            ContentPRCBase = null;
            LayerFilter = null;
            EntityFilter = null;
            UserData = null;
            IsActive = false;
        }

        /// <summary>
        /// Consumes the type word and returns null when it is not 312. On a match it reads the body
        /// inside a "Filter" indent.
        /// </summary>
        internal static PRCFilter Read(PRCReader prcReader)
        {
            uint type = prcReader.ReadUnsignedInteger("FilterType");
            if (type != 312u)
            {
                return null;
            }
            else
            {
                prcReader.Indent("Filter");
                PRCFilter retVal = new PRCFilter();

                // retVal is passed to the base-content reader while the rest of its fields are
                // still unset.
                retVal.ContentPRCBase = PRCContentPRCBase.Read(prcReader, retVal.IsReferenceable, retVal);

                retVal.IsActive = prcReader.ReadBoolean("IsActive");
                retVal.LayerFilter = PRCContentLayerFilterItems.Read(prcReader);
                retVal.EntityFilter = PRCContentEntityFilterItems.Read(prcReader);
                retVal.UserData = PRCUserData.Read(prcReader);
                prcReader.Dedent("Filter");
                return retVal;
            }
        }

        /// <summary>
        /// Every nested member must be non-null, so this only works on an instance filled by Read.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(312u);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteBoolean(IsActive);
            LayerFilter.Write(pWriter);
            EntityFilter.Write(pWriter);
            UserData.Write(pWriter);
        }
    }
}
