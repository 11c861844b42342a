using System;

namespace Mirilix.NORTEVEX.PRC.Types.ASM
{
    /// <summary>
    /// Layer management is necessary for a consistent work in assembly file
    /// representation. It also facilitates designer activities and offers a direct
    /// mechanism to file filtering.
    /// </summary>
    public class PRCFilter : PRCDataType
    {
        /// <summary>
        /// Content of the PRC base data type
        /// </summary>
        public PRCContentPRCBase ContentPRCBase { get; private set; }
        /// <summary>
        /// Layer filtering
        /// </summary>
        public PRCContentLayerFilterItems LayerFilter { get; private set; }
        /// <summary>
        /// Entity filtering
        /// </summary>
        public PRCContentEntityFilterItems EntityFilter { get; private set; }
        /// <summary>
        /// Provide user extensibility
        /// </summary>
        public PRCUserData UserData { get; private set; }
        /// <summary>
        /// This Boolean indicates if the filter is active or not. A filter that is inactive
        /// is not to be used at all.
        /// </summary>
        public bool IsActive { get; private set; }
        /// <summary>
        /// If not 0 this ID is a unique identifier of the filter in the entire PRC file. The
        /// unique id of the filter is supplied by PRCFile. Contrarily to a structure index,
        /// a unique identifier is stable through the different PRC revisions.  The application
        /// that manages the PRC file is responsible for updating this field and for targeting
        /// filters with this ID. PRCFile::GetUniqueId is the entry function. Until a Structure
        /// index is read from file, the runtime version of the Filter will have a UniqueID
        /// set to 0
        /// </summary>
        public uint PRCUniqueIdentifier { get; private set; }

        /// <summary>
        /// Instantiate a new PRCFilter instance
        /// </summary>
        public PRCFilter()
            : base(0, true)
        {
            // These stay null until Read runs; Write dereferences each, so only a read filter can
            // be written.
            ContentPRCBase = null;
            LayerFilter = null;
            EntityFilter = null;
            UserData = null;
            IsActive = false;
        }

        /// <summary>
        /// Read a PRCFilter object and return it
        /// </summary>
        /// <param name="pReader"></param>
        /// <returns></returns>
        internal static PRCFilter Read(PRCReader pReader)
        {
            // 320 is the filter type tag; a mismatch consumes it and yields null.
            if (pReader.ReadUnsignedInteger("FilterType") != 320)
                return null;

            pReader.Indent("Filter");
            PRCFilter filter = new PRCFilter();
            filter.ContentPRCBase = PRCContentPRCBase.Read(pReader, filter.IsReferenceable, filter);
            // The order IsActive, layer filter, entity filter, user data must match Write.
            filter.IsActive = pReader.ReadBoolean("IsActive");
            filter.LayerFilter = PRCContentLayerFilterItems.Read(pReader);
            filter.EntityFilter = PRCContentEntityFilterItems.Read(pReader);
            filter.UserData = PRCUserData.Read(pReader);
            pReader.Dedent("Filter");
            return filter;
        }

        internal void Write(PRCWriter pWriter)
        {
            // Field order must match Read.
            pWriter.WriteUnsignedInteger(320);
            ContentPRCBase.Write(pWriter, IsReferenceable);
            pWriter.WriteBoolean(IsActive);
            LayerFilter.Write(pWriter);
            EntityFilter.Write(pWriter);
            UserData.Write(pWriter);
        }
    }
}
