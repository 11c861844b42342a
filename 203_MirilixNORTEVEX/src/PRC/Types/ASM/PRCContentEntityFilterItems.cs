using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Misc;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
    /// <summary>
    /// Filter based on PRC entities
    /// </summary>
    public class PRCContentEntityFilterItems
    {
        /// <summary>
        /// If true the filter includes all the entities that are recorded in this filter. If
        /// false the filter includes all other entities.
        /// </summary>
        public bool IsInclusive { get; private set; }

        /// <summary>
        /// Number of entities that are stored in this filter when the filter is inclusive and
        /// number of entities that are removed from the filter in the other case (exclusive
        /// filter).
        /// </summary>
        public uint EntityCount { get; private set; }

        /// <summary>
        /// Array of entities that are inclusive or exclusive in the filter. This is an array
        /// of size Count.
        /// </summary>
        public PRCEntityReference[] Entities { get; private set; }

        /// <summary>
        /// Instantiate a new PRCContentEntityFilterItems instance
        /// </summary>
        public PRCContentEntityFilterItems()
        {
            IsInclusive = false;
            EntityCount = 0;
            Entities = null;
        }

        internal static PRCContentEntityFilterItems Read(PRCReader prcReader)
        {
            prcReader.Indent("ContentEntityFilterItems");
            PRCContentEntityFilterItems item = new PRCContentEntityFilterItems();
            item.IsInclusive = prcReader.ReadBoolean("IsInclusive");
            item.EntityCount = prcReader.ReadUnsignedInteger("EntityCount");
            List<PRCEntityReference> entities = new List<PRCEntityReference>();
            for (uint i = 0; i < item.EntityCount; ++i)
            {
                entities.Add(PRCEntityReference.Read(prcReader));
            }
            // Always non-null after Read, empty when EntityCount is 0.
            item.Entities = entities.ToArray();
            prcReader.Dedent("ContentEntityFilterItems");
            return item;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(IsInclusive);
            // EntityCount must equal the length of Entities, since the reader reads back exactly
            // that many references.
            pWriter.WriteUnsignedInteger(EntityCount);
            // Entities is null after the default constructor, so an empty array stands in for it
            // unless Read has filled it.
            foreach (PRCEntityReference item in Entities ?? new PRCEntityReference[0])
            {
                item.Write(pWriter);
            }
        }
    }
}
