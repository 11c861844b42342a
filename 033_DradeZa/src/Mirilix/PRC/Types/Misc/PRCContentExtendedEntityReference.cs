/*
 * Reads and writes the PRC structures that refer to other entities, plus a general 4x4
 * transformation. Each Read consumes fields in a fixed order between matching Indent and Dedent
 * calls, and each Write emits the same fields in the same order so the data round-trips. Classes
 * with their own type code (203 to 207) check it first and return null on a mismatch.
 * PRCReferenceData reads the 205 or 206 code itself and then calls the chosen reader with
 * pReadType false, while the nested Write methods always emit their code, which keeps both
 * directions aligned.
 */
using Mirilix.PRC.Content;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.PRC.Types.Misc
{
    /// <summary>
    /// Holds exactly one of two reference kinds, chosen by the type code in Read. IsTopoReference
    /// tells which property is filled; the other stays null.
    /// </summary>
    public class PRCReferenceData
    {
        #region Variables
        private bool m_bIsTopoReference;

        #endregion

        #region Properties
        public bool IsTopoReference
        {
            get { return m_bIsTopoReference; }
            private set { m_bIsTopoReference = value; }
        }

        public PRCReferenceOnTopology TopoReference
        {
            get { return m_oTopoReference; }
            private set { m_oTopoReference = value; }
        }
        private PRCReferenceOnTopology m_oTopoReference;

        public PRCReferenceOnPRCBase NonTopoReference
        {
            get { return m_oNonTopoReference; }
            private set { m_oNonTopoReference = value; }
        }
        private PRCReferenceOnPRCBase m_oNonTopoReference;

        #endregion

        #region Constructors
        public PRCReferenceData()
        {
            TopoReference = null;
            NonTopoReference = null;
        }
        #endregion

        #region Read / Write Method
        internal static PRCReferenceData Read(PRCReader reader)
        {
            PRCReferenceData prcReferenceData = new PRCReferenceData();
            reader.Indent("ReferenceData");

            uint uiReferenceType = reader.ReadUnsignedInteger("Type");
            // Code 206 means a topology reference and 205 a reference on a PRC base. Any other
            // code throws, so Read never returns an object with both references null.
            prcReferenceData.IsTopoReference = uiReferenceType == 206u;
            if (uiReferenceType == 206u)
            {
                // False because the type code was just consumed above, so the nested reader must
                // not read it again.
                prcReferenceData.TopoReference = PRCReferenceOnTopology.Read(reader, false);
            }
            else
            {
                if (uiReferenceType != 205u)
                {
                    throw new Exception("invalid type in referencedata");
                }
                prcReferenceData.NonTopoReference = PRCReferenceOnPRCBase.Read(reader, false);
            }
            reader.Dedent("ReferenceData");
            return prcReferenceData;
        }

        internal void Write(PRCWriter writer)
        {
            // No type code is written here: each nested Write emits its own 205 or 206, which is
            // the code Read consumes at the top.
            if (!IsTopoReference)
            {
                this.NonTopoReference.Write(writer);
            }
            else
            {
                this.TopoReference.Write(writer);
            }
        }
        #endregion
    }

    /// <summary>
    /// Common content of an entity reference: base-with-graphics data, a coordinate system index,
    /// and reference data that is present only when EntityExists is true.
    /// </summary>
    public class PRCContentEntityReference
    {
        #region Variables
        #endregion

        #region Properties
        public PRCContentPRCBaseWithGraphics ContentPRCBaseWithGraphics
        {
            get { return m_oContentPRCBaseWithGraphics; }
            private set { m_oContentPRCBaseWithGraphics = value; }
        }
        private PRCContentPRCBaseWithGraphics m_oContentPRCBaseWithGraphics;

        /// <summary>
        /// This member specifies the index the local coordinate system mapping from the frame of reference of the PRC file, 
        /// where this entity is a member, to the frame of reference of the [remote] product occurrence, in which this entity is a member. 
        /// If no local coordinate system is applicable, this member is equal to NO_ASSOCIATED_CS.
        /// </summary>
        public uint LocalCoordSystemIndex
        {
            get { return m_uiLocalCoordSystemIndex; }
            private set { m_uiLocalCoordSystemIndex = value; }
        }
        private uint m_uiLocalCoordSystemIndex;

        /// <summary>
        /// This boolean specifies if a product occurrence is known in the frame of reference specified by this entity reference. 
        /// It can be false, if the context of the frame of reference is not known, in which case the other data of this data structure can be ignored.
        /// </summary>
        public bool EntityExists
        {
            get { return m_bEntityExists; }
            private set { m_bEntityExists = value; }
        }
        private bool m_bEntityExists;

        /// <summary>
        /// The data for reference to the entity, this should be filled in if
        /// EntityExists is true.
        /// </summary>
        public PRCReferenceData ReferenceData
        {
            get { return m_oReferenceData; }
            private set { m_oReferenceData = value; }
        }
        private PRCReferenceData m_oReferenceData;
        #endregion

        #region Constructors
        public PRCContentEntityReference()
        {
            ContentPRCBaseWithGraphics = null;
            LocalCoordSystemIndex = 0;
            EntityExists = false;
            ReferenceData = null;
        }
        #endregion

        #region Read Method
        internal static PRCContentEntityReference Read(PRCReader reader, bool isReferenceable)
        {
            reader.Indent("ContentEntityReference");
            PRCContentEntityReference entityReference = new PRCContentEntityReference();
            // isReferenceable is forwarded unchanged; Write must be given the same value for its
            // output to match what was read.
            entityReference.ContentPRCBaseWithGraphics = PRCContentPRCBaseWithGraphics.Read(reader, isReferenceable, null);
            entityReference.LocalCoordSystemIndex = reader.ReadUnsignedInteger("LocalCoordSystemIndex");
            entityReference.EntityExists = reader.ReadBoolean("EntityExists");
            // When EntityExists is false nothing more is read and ReferenceData stays null.
            if (entityReference.EntityExists)
            {
                entityReference.ReferenceData = PRCReferenceData.Read(reader);
            }
            reader.Dedent("ContentEntityReference");
            return entityReference;
        }

        internal void Write(PRCWriter writer, bool isReferenceable)
        {
            ContentPRCBaseWithGraphics.Write(writer, isReferenceable);
            writer.WriteUnsignedInteger(LocalCoordSystemIndex);
            writer.WriteBoolean(EntityExists);
            // EntityExists alone decides whether reference data is emitted, so when it is true
            // ReferenceData must be set, and when it is false any ReferenceData is dropped.
            if (EntityExists)
            {
                ReferenceData.Write(writer);
            }
        }
        #endregion
    }

    /// <summary>
    /// Wraps a remote product occurrence reference with an optional extra reference data block.
    /// </summary>
    public class PRCContentExtendedEntityReference
    {
        #region Variables
        #endregion

        #region Properties
        public PRCContentEntityReference RemoteProductOccurenceReference
        {
            get { return m_oRemoteProductOccurenceReference; }
            private set { m_oRemoteProductOccurenceReference = value; }
        }
        private PRCContentEntityReference m_oRemoteProductOccurenceReference;

        /// <summary>
        /// If null then there is not entity reference data associated with the
        /// product occurence.
        /// </summary>
        public PRCReferenceData EntityReferenceData
        {
            get { return m_oEntityRefereceData; }
            private set { m_oEntityRefereceData = value; }
        }
        private PRCReferenceData m_oEntityRefereceData;
        #endregion

        #region Constructors
        public PRCContentExtendedEntityReference()
        {
            RemoteProductOccurenceReference = null;
            EntityReferenceData = null;
        }
        #endregion

        #region Read / Write Method
        internal static PRCContentExtendedEntityReference Read(PRCReader reader)
        {
            reader.Indent("ContentExtendedEntityReference");
            PRCContentExtendedEntityReference extendedEntityReference = new PRCContentExtendedEntityReference();
            // The remote content is always read with isReferenceable true, and Write passes true
            // as well, so the layout stays symmetric.
            extendedEntityReference.RemoteProductOccurenceReference = PRCContentEntityReference.Read(reader, true);
            // A boolean flag precedes the optional block; when it is false EntityReferenceData
            // stays null.
            if (reader.ReadBoolean("hasentityreference"))
            {
                extendedEntityReference.EntityReferenceData = PRCReferenceData.Read(reader);
            }
            reader.Dedent("ContentExtendedEntityReference");
            return extendedEntityReference;
        }

        internal void Write(PRCWriter writer)
        {
            RemoteProductOccurenceReference.Write(writer, true);
            // The presence flag is derived from EntityReferenceData rather than stored, so null is
            // written as false and the block is skipped.
            writer.WriteBoolean(EntityReferenceData != null);
            if (EntityReferenceData != null)
            {
                EntityReferenceData.Write(writer);
            }
        }
        #endregion
    }

    /// <summary>
    /// Type 203: an entity reference made of content followed by user data.
    /// </summary>
    public class PRCEntityReference : PRCDataType
    {
        #region Variables
        #endregion

        #region Properties
        public PRCContentEntityReference ContentEntityReference
        {
            get { return m_oContentEntityReference; }
            private set { m_oContentEntityReference = value; }
        }
        private PRCContentEntityReference m_oContentEntityReference;

        public PRCUserData UserData
        {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }
        private PRCUserData m_oUserData;
        #endregion

        #region Constructors
        public PRCEntityReference() : base(203u, true)
        {
            ContentEntityReference = null;
            UserData = null;
        }
        #endregion

        #region Read / Write Method
        internal static PRCEntityReference Read(PRCReader reader)
        {
            // The type code is consumed even on a mismatch, and null is returned without rewinding
            // the reader.
            if (reader.ReadUnsignedInteger("entityReference") != 203u)
            {
                return null;
            }
            reader.Indent("EntityReference");
            PRCEntityReference entityReference = new PRCEntityReference();

            // IsReferenceable comes from the PRCDataType base and is passed to the content, so
            // reading and writing use the same mode.
            entityReference.ContentEntityReference = PRCContentEntityReference.Read(reader, entityReference.IsReferenceable);
            // User data follows the content directly; Write emits it in the same position.
            entityReference.UserData = PRCUserData.Read(reader);
            reader.Dedent("EntityReference");
            return entityReference;
        }

        internal void Write(PRCWriter writer)
        {
            // Write always emits the 203 type code, matching the check at the start of Read.
            writer.WriteUnsignedInteger(203u);
            ContentEntityReference.Write(writer, IsReferenceable);
            UserData.Write(writer);
        }
        #endregion
    }

    /// <summary>
    /// Type 207: a transformation stored as 16 doubles and also exposed as a SlimDX matrix through
    /// the inherited TransformMatrix.
    /// </summary>
    public class PRCGeneralTransformation : APRCTransformation
    {
        #region Variables
        private double[] m_adValues;
        #endregion

        #region Properties
        public double[] values
        {
            get { return m_adValues; }
            private set { m_adValues = value; }
        }
        #endregion

        #region Constructors
        public PRCGeneralTransformation() : base(PRCTypes.PRC_TYPE_MISC_GeneralTransformation)
        {
            // Allocated with 16 elements so Read can fill it by index.
            values = new double[16];
        }
        #endregion

        /// <summary>
        /// With pReadType true, the 207 code is read and checked first; false is for callers that
        /// have already consumed it.
        /// </summary>
        internal static PRCGeneralTransformation Read(PRCReader reader, bool pReadType = true)
        {
            if (pReadType && reader.ReadUnsignedInteger(null) != 207u)
            {
                return null;
            }
            reader.Indent("GeneralTransformation");
            PRCGeneralTransformation prcGeneralTransformation = new PRCGeneralTransformation();
            for (int i = 0; i < 16; i++)
            {
                prcGeneralTransformation.values[i] = reader.ReadDouble("[" + i + "]");
            }
            // Element values[r*4+c] goes to M(r+1)(c+1), a straight row-by-row copy; for example,
            // values[13] lands in M42. Each double is narrowed to float, so precision beyond float
            // is lost in the matrix but kept in values.
            prcGeneralTransformation.TransformMatrix = new SlimDX.Matrix
            {
                M11 = (float)prcGeneralTransformation.values[0],
                M21 = (float)prcGeneralTransformation.values[4],
                M31 = (float)prcGeneralTransformation.values[8],
                M41 = (float)prcGeneralTransformation.values[12],
                M12 = (float)prcGeneralTransformation.values[1],
                M22 = (float)prcGeneralTransformation.values[5],
                M32 = (float)prcGeneralTransformation.values[9],
                M42 = (float)prcGeneralTransformation.values[13],
                M13 = (float)prcGeneralTransformation.values[2],
                M23 = (float)prcGeneralTransformation.values[6],
                M33 = (float)prcGeneralTransformation.values[10],
                M43 = (float)prcGeneralTransformation.values[14],
                M14 = (float)prcGeneralTransformation.values[3],
                M24 = (float)prcGeneralTransformation.values[7],
                M34 = (float)prcGeneralTransformation.values[11],
                M44 = (float)prcGeneralTransformation.values[15]
            };
            reader.Dedent("GeneralTransformation");
            return prcGeneralTransformation;
        }
    }
    
    /// <summary>
    /// Type 204: a link from markup to an item in a remote product occurrence, with four show/hide
    /// and delete flags and user data.
    /// </summary>
    public class PRCMarkupLinkedItem : PRCDataType
    {
        #region Variables
        #endregion

        #region Properties
        public PRCContentExtendedEntityReference RemoteProductOccurrenceReference
        {
            get { return m_oRemoteProductOccurrenceReference; }
            private set { m_oRemoteProductOccurrenceReference = value; }
        }
        private PRCContentExtendedEntityReference m_oRemoteProductOccurrenceReference;

        public bool DoMarkupShowHide
        {
            get { return m_bDoMarkupShowHide; }
            private set { m_bDoMarkupShowHide = value; }
        }
        private bool m_bDoMarkupShowHide;

        public bool DoMarkupDelete
        {
            get { return m_bDoMarkupDelete; }
            private set { m_bDoMarkupDelete = value; }
        }
        private bool m_bDoMarkupDelete;

        public bool DoLeaderShowHide
        {
            get { return m_bDoLeaderShowHide; }
            private set { m_bDoLeaderShowHide = value; }
        }
        private bool m_bDoLeaderShowHide;

        public bool DoLeaderDelete
        {
            get { return m_bDoLeaderDelete; }
            private set { m_bDoLeaderDelete = value; }
        }
        private bool m_bDoLeaderDelete;

        public PRCUserData UserData
        {
            get { return m_oUserData; }
            private set { m_oUserData = value; }
        }
        private PRCUserData m_oUserData;
        #endregion

        #region Constructors
        public PRCMarkupLinkedItem() : base(204u, false)
        {
            RemoteProductOccurrenceReference = null;
            DoMarkupShowHide = false;
            DoMarkupDelete = false;
            DoLeaderShowHide = false;
            DoLeaderShowHide = false;
        }
        #endregion

        #region Read / Write Method
        internal static PRCMarkupLinkedItem Read(PRCReader reader)
        {
            // Reading the type code always consumes it; on a mismatch null is returned with the
            // reader already past the code.
            if (reader.ReadUnsignedInteger("MISC_MarkupLinkedItem(" + 204 + ")") == 204u)
            {
                reader.Indent("MarkupLinkedItem");
                PRCMarkupLinkedItem prcMarkupLinkedItem = new PRCMarkupLinkedItem();
                // The field order here (reference, then the four flags, then user data) must match
                // Write.
                prcMarkupLinkedItem.RemoteProductOccurrenceReference = PRCContentExtendedEntityReference.Read(reader);
                prcMarkupLinkedItem.DoMarkupShowHide = reader.ReadBoolean("DoMarkupShowHide");
                prcMarkupLinkedItem.DoMarkupDelete = reader.ReadBoolean("DoMarkupDelete");
                prcMarkupLinkedItem.DoLeaderShowHide = reader.ReadBoolean("DoLeaderShowHide");
                prcMarkupLinkedItem.DoLeaderDelete = reader.ReadBoolean("DoLeaderDelete");
                prcMarkupLinkedItem.UserData = PRCUserData.Read(reader);
                reader.Dedent("MarkupLinkedItem");
                return prcMarkupLinkedItem;
            }
            return null;
        }

        /// <summary>
        /// Emits the 204 code and then the fields in Read's order; RemoteProductOccurrenceReference
        /// and UserData must be set first.
        /// </summary>
        internal void Write(PRCWriter writer)
        {
            writer.WriteUnsignedInteger(204u);
            RemoteProductOccurrenceReference.Write(writer);
            writer.WriteBoolean(DoMarkupShowHide);
            writer.WriteBoolean(DoMarkupDelete);
            writer.WriteBoolean(DoLeaderShowHide);
            writer.WriteBoolean(DoLeaderDelete);
            UserData.Write(writer);
        }
        #endregion
    }

    /// <summary>
    /// Type 205: points at an entity by id, either in the file structure it was read from or in
    /// another structure identified by a unique id.
    /// </summary>
    public class PRCReferenceOnPRCBase : PRCDataType
    {
        #region Variables
        #endregion

        #region Properties
        public uint TargetEntityType
        {
            get { return m_uiTargetEntityType; }
            private set { m_uiTargetEntityType = value; }
        }
        private uint m_uiTargetEntityType;

        public bool InSameFileStructure
        {
            get { return m_bInSameFileStructure; }
            private set { m_bInSameFileStructure = value; }
        }
        private bool m_bInSameFileStructure;

        /// <summary>
        /// If this has a value then the InSameFileStructure flag
        /// is set to false
        /// </summary>
        public Content.Data.PRCUniqueId TargetFileStructureId
        {
            get { return m_oTargetFileStructureId; }
            private set { m_oTargetFileStructureId = value; }
        }
        private Content.Data.PRCUniqueId m_oTargetFileStructureId;

        public uint TargetEntityId
        {
            get { return m_uiTargetEntityId; }
            private set { m_uiTargetEntityId = value; }
        }
        private uint m_uiTargetEntityId;
        #endregion

        #region Constructors
        public PRCReferenceOnPRCBase() : base(205u, false)
        {
            TargetEntityType = 0u;
            // The defaults describe a reference within the same file structure, so Write on a new
            // object emits no unique id.
            InSameFileStructure = true;
            TargetFileStructureId = null;
            TargetEntityId = 0u;
        }
        #endregion

        #region Read / Write Method
        internal static PRCReferenceOnPRCBase Read(PRCReader reader, bool pReadType = true)
        {
            if (pReadType && reader.ReadUnsignedInteger("ReferenceOnPRCBaseType(" + 205 + ")") != 205u)
            {
                return null;
            }
            reader.Indent("ReferenceOnPRCBase");
            PRCReferenceOnPRCBase prcReferenceOnPRCBase = new PRCReferenceOnPRCBase();
            // Remembers the file structure being read, which GetEntity later needs to resolve
            // TargetEntityId.
            prcReferenceOnPRCBase.FileStructure = reader.CurrentFileStructure;
            prcReferenceOnPRCBase.TargetEntityType = reader.ReadUnsignedInteger("TargetEntityType");
            prcReferenceOnPRCBase.InSameFileStructure = reader.ReadBoolean("InSameFileStructure");
            // The unique id is present in the stream only when the target lives in another file
            // structure; otherwise TargetFileStructureId stays null.
            if (!prcReferenceOnPRCBase.InSameFileStructure)
            {
                prcReferenceOnPRCBase.TargetFileStructureId = PRC.Content.Data.PRCUniqueId.Read(reader);
            }
            // The target id comes last in the stream, after the optional unique id.
            prcReferenceOnPRCBase.TargetEntityId = reader.ReadUnsignedInteger("TargetEntityID");
            reader.Dedent("ReferenceOnPRCBase");
            return prcReferenceOnPRCBase;
        }

        /// <summary>
        /// Resolves the target on demand. In the same structure it looks up TargetEntityId
        /// directly; otherwise it goes through the parent file to the structure with
        /// TargetFileStructureId and looks the id up there. It depends on FileStructure, which Read
        /// sets.
        /// </summary>
        public PRCDataType GetEntity()
        {
            if(InSameFileStructure) {
                return FileStructure.GetEntity(TargetEntityId); 
            }
            return FileStructure.ParentFile.GetFileStructure(TargetFileStructureId).GetEntity(TargetEntityId);
        }

        internal void Write(PRCWriter writer)
        {
            // Always writes the 205 code, which PRCReferenceData.Read consumes before calling Read
            // with pReadType false.
            writer.WriteUnsignedInteger(205u);
            writer.WriteUnsignedInteger(TargetEntityType);
            writer.WriteBoolean(InSameFileStructure);
            if (!InSameFileStructure)
            {
                TargetFileStructureId.Write(writer);
            }
            writer.WriteUnsignedInteger(TargetEntityId);
        }
        #endregion
    }

    /// <summary>
    /// Extra target data for a topology reference: an optional file structure id, two indices and a
    /// counted list of further indices.
    /// </summary>
    public class PRCAdditionalTargetData
    {
        #region Variables
        #endregion

        #region Properties
        public bool InSameFileStructure
        {
            get { return m_bInSameFileStructure; }
            private set { m_bInSameFileStructure = value; }
        }
        private bool m_bInSameFileStructure;

        /// <summary>
        /// If this has a value then the InSameFileStructure flag
        /// is set to false
        /// </summary>
        public Content.Data.PRCUniqueId FileStructureId
        {
            get { return m_oFileStructureId; }
            private set { m_oFileStructureId = value; }
        }
        private Content.Data.PRCUniqueId m_oFileStructureId;

        public uint TopoContextIndex
        {
            get { return m_uiTopoContextIndex; }
            private set { m_uiTopoContextIndex = value; }
        }
        private uint m_uiTopoContextIndex;

        public uint BodyIndex
        {
            get { return m_uiBodyIndex; }
            private set { m_uiBodyIndex = value; }
        }
        private uint m_uiBodyIndex;

        public uint AdditionalIndexCount
        {
            get { return m_uiAdditionalIndexCount; }
            private set { m_uiAdditionalIndexCount = value; }
        }
        private uint m_uiAdditionalIndexCount;

        public uint[] AdditionalIndices
        {
            get { return m_auiAdditionalIndices; }
            private set { m_auiAdditionalIndices = value; }
        }
        private uint[] m_auiAdditionalIndices;
        #endregion

        #region Constructors
        /// <summary>
        /// The defaults mark the target as in the same file structure, so Write skips the unique
        /// id; AdditionalIndices stays null until Read fills it.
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
        #endregion

        #region Read / Write Method
        internal static PRCAdditionalTargetData Read(PRCReader reader)
        {
            PRCAdditionalTargetData prcAdditionalTargetData = new PRCAdditionalTargetData();
            reader.Indent("AdditionalTargetData");
            prcAdditionalTargetData.InSameFileStructure = reader.ReadBoolean("InSameFileStructure");
            // The unique id is read only for a target in another file structure, mirroring the
            // same test in Write.
            if (!prcAdditionalTargetData.InSameFileStructure)
            {
                prcAdditionalTargetData.FileStructureId = Content.Data.PRCUniqueId.Read(reader);
            }
            prcAdditionalTargetData.TopoContextIndex = reader.ReadUnsignedInteger("TopoContextIndex");
            prcAdditionalTargetData.BodyIndex = reader.ReadUnsignedInteger("BodyIndex");
            prcAdditionalTargetData.AdditionalIndexCount = reader.ReadUnsignedInteger("AdditionalIndexCount");
            List<uint> additionalIndices = new List<uint>();
            // The count is read first, then that many unsigned values; a count of 0 gives an empty
            // array rather than null. The long loop variable lets the comparison cover the whole
            // uint range.
            for (long i = 0; i < (long)((ulong)prcAdditionalTargetData.AdditionalIndexCount); i++)
            {
                additionalIndices.Add(reader.ReadUnsignedInteger("AdditionalIndices[" + i + "]"));
            }
            prcAdditionalTargetData.AdditionalIndices = additionalIndices.ToArray();
            reader.Dedent("AdditionalTargetData");
            return prcAdditionalTargetData;
        }

        internal void Write(PRCWriter writer)
        {
            writer.WriteBoolean(InSameFileStructure);
            if (!InSameFileStructure)
            {
                FileStructureId.Write(writer);
            }
            writer.WriteUnsignedInteger(TopoContextIndex);
            writer.WriteUnsignedInteger(BodyIndex);
            // The stored count is written as is, followed by every element of AdditionalIndices.
            // The array must be set, and the count must equal its length for the data to be reread
            // correctly.
            writer.WriteUnsignedInteger(AdditionalIndexCount);
            foreach (uint current in AdditionalIndices)
            {
                writer.WriteUnsignedInteger(current);
            }
        }
        #endregion
    }

    /// <summary>
    /// Type 206: a reference on topology with a target type and, when HasBody is true, additional
    /// target data.
    /// </summary>
    public class PRCReferenceOnTopology : PRCDataType
    {
        #region Variables
        #endregion

        #region Properties
        public uint TargetType
        {
            get { return m_uiTargetType; }
            private set { m_uiTargetType = value; }
        }
        private uint m_uiTargetType;

        /// <summary>
        /// If true then TargetData must have valid data
        /// </summary>
        public bool HasBody
        {
            get { return m_bHasBody; }
            private set { m_bHasBody = value; }
        }
        private bool m_bHasBody;

        /// <summary>
        /// Data is only valid if HasBody is true
        /// </summary>
        public PRCAdditionalTargetData TargetData
        {
            get { return m_oTargetData; }
            private set { m_oTargetData = value; }
        }
        private PRCAdditionalTargetData m_oTargetData;
        #endregion

        #region Constructors
        public PRCReferenceOnTopology() : base(206u, false)
        {
            TargetType = 0u;
            HasBody = false;
            TargetData = null;
        }
        #endregion

        #region Read / Write Method
        internal static PRCReferenceOnTopology Read(PRCReader reader, bool pReadType = true)
        {
            // A mismatched code returns null after the code has been consumed; PRCReferenceData
            // passes false because it has already read the code.
            if (pReadType && reader.ReadUnsignedInteger(null) != 206u)
            {
                return null;
            }
            PRCReferenceOnTopology prcReferenceOnTopology = new PRCReferenceOnTopology();
            
            reader.Indent("ReferenceOnTopology");

            prcReferenceOnTopology.TargetType = reader.ReadUnsignedInteger("TargetType");
            prcReferenceOnTopology.HasBody = reader.ReadBoolean("HasBody");
            // TargetData is read only when HasBody is true and stays null otherwise; Write follows
            // the same rule, so TargetData must be set whenever HasBody is true.
            if (prcReferenceOnTopology.HasBody)
            {
                prcReferenceOnTopology.TargetData = PRCAdditionalTargetData.Read(reader);
            }
            reader.Dedent("ReferenceOnTopology");
            return prcReferenceOnTopology;
        }

        internal void Write(PRCWriter writer)
        {
            // Writes the 206 code first, which is why the PRCReferenceData wrapper writes no code
            // of its own.
            writer.WriteUnsignedInteger(206u);
            writer.WriteUnsignedInteger(TargetType);
            writer.WriteBoolean(HasBody);
            if (HasBody)
            {
                TargetData.Write(writer);
            }
        }
        #endregion
    }
}
