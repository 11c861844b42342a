/*
 * Holds a topology reference (type 206) and its optional target data. The target data locates a
 * body by file structure, topology context and body index, plus a list of extra indices.
 * PRCReferenceOnTopology reads a target type and a body flag, and reads PRCAdditionalTargetData
 * only when that flag is set. Both classes write fields back in the order they read them.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Misc
{
    public class PRCAdditionalTargetData
    {
        public bool InSameFileStructure { get; private set; }
        /// <summary>
        /// Non-null only when the target is in a different file structure.
        /// </summary>
        public Content.Data.PRCUniqueId FileStructureId { get; private set; }
        public UInt32 TopoContextIndex { get; private set; }
        public UInt32 BodyIndex { get; private set; }
        /// <summary>
        /// The count is stored as read. AdditionalIndices holds the values, and Write emits this
        /// count together with every array element.
        /// </summary>
        public UInt32 AdditionalIndexCount { get; private set; }
        public UInt32[] AdditionalIndices { get; private set; }

        /// <summary>
        /// Defaults describe a same-structure target with no indices. AdditionalIndices is null, so
        /// calling Write on a fresh instance throws at the foreach.
        /// </summary>
        public PRCAdditionalTargetData()
        {
            InSameFileStructure = true;
            FileStructureId = null;
            TopoContextIndex = 0;
            BodyIndex = 0;
            AdditionalIndexCount = 0;
            AdditionalIndices = null;
        }

        internal static PRCAdditionalTargetData Read(PRCReader prcReader)
        {
            PRCAdditionalTargetData retData = new PRCAdditionalTargetData();
            prcReader.Indent("AdditionalTargetData");
            retData.InSameFileStructure = prcReader.ReadBoolean("InSameFileStructure");
            if (!retData.InSameFileStructure)
            {
                retData.FileStructureId = Content.Data.PRCUniqueId.ReadCompressed(prcReader);
            }
            retData.TopoContextIndex = prcReader.ReadUnsignedInteger("TopoContextIndex");
            retData.BodyIndex = prcReader.ReadUnsignedInteger("BodyIndex");
            retData.AdditionalIndexCount = prcReader.ReadUnsignedInteger("AdditionalIndexCount");
            List<uint> additionalIndices = new List<uint>();
            // Reads exactly AdditionalIndexCount values. A count of 0 gives an empty array rather
            // than null.
            for (int i = 0; i < retData.AdditionalIndexCount; ++i)
            {
                additionalIndices.Add(prcReader.ReadUnsignedInteger("AdditionalIndices["+i+"]"));
            }
            retData.AdditionalIndices = additionalIndices.ToArray();

            prcReader.Dedent("AdditionalTargetData");
            return retData;
        }

        /// <summary>
        /// The count is written from the property and the elements from the array, so the two must
        /// agree for Read to consume the output correctly.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteBoolean(this.InSameFileStructure);
            if(!this.InSameFileStructure)
            {
                this.FileStructureId.WriteCompressed(pWriter);
            }
            pWriter.WriteUnsignedInteger(this.TopoContextIndex);
            pWriter.WriteUnsignedInteger(this.BodyIndex);
            pWriter.WriteUnsignedInteger(this.AdditionalIndexCount);
            foreach(UInt32 i in this.AdditionalIndices)
            {
                pWriter.WriteUnsignedInteger(i);
            }
        }
    }

    /// <summary>
    /// The target type is kept as a raw number. Whether target data follows depends only on
    /// HasBody.
    /// </summary>
    public class PRCReferenceOnTopology : PRCDataType
    {
        public uint TargetType { get; private set; }
        public bool HasBody { get; private set; }
        public PRCAdditionalTargetData TargetData { get; private set; }

        /// <summary>
        /// Starts with no body and null target data, which matches a stream whose HasBody is false.
        /// </summary>
        public PRCReferenceOnTopology() : base(206, false)
        {
            this.TargetType = 0;
            this.HasBody = false;
            this.TargetData = null;
        }

        /// <summary>
        /// Pass pReadType false when the 206 code was already consumed, as PRCReferenceData.Read
        /// does.
        /// </summary>
        internal static PRCReferenceOnTopology Read(PRCReader prcReader, bool pReadType = true)
        {
            if(pReadType && 206u != prcReader.ReadUnsignedInteger())
                return null;
            PRCReferenceOnTopology retRef = new PRCReferenceOnTopology();
            prcReader.Indent("ReferenceOnTopology");
            retRef.TargetType = prcReader.ReadUnsignedInteger("TargetType");
            retRef.HasBody = prcReader.ReadBoolean("HasBody");
            // Target data appears only when HasBody is true. Otherwise TargetData stays null.
            if (retRef.HasBody)
            {
                retRef.TargetData = PRCAdditionalTargetData.Read(prcReader);
            }
            prcReader.Dedent("ReferenceOnTopology");
            return retRef;
        }

        /// <summary>
        /// Writes its own 206 code. TargetData must be set when HasBody is true.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(206u);
            pWriter.WriteUnsignedInteger(this.TargetType);
            pWriter.WriteBoolean(this.HasBody);
            if(this.HasBody)
            {
                this.TargetData.Write(pWriter);
            }
        }
    }
}
