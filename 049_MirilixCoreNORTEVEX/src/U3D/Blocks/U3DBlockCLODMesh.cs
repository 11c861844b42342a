/*
 * Holds a CLOD mesh declaration block. ParseData reads the name, chain index and the mesh, CLOD,
 * resource and skeleton descriptions in that order, and WriteData writes them back in the same
 * order. Continuation blocks are attached afterwards through AddContinuation or rebuilt from JSON.
 * MeshData is an empty container for decoded geometry, created after parsing. GetDefault builds a
 * reader-less instance with empty descriptions, and SetName and AddShadingDescription refresh the
 * stored payload size so Size follows edits.
 */
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Core.NORTEVEX.U3D.Blocks
{
    /// <summary>
    /// Arrays and lists for decoded geometry; nothing in this class fills them.
    /// </summary>
    public class MeshData
    {
        public BBVector3[] Positions;
        public BBVector3[] Normals;

        public BBColor4[] DiffuseColors;
        public BBColor4[] SpecularColors;
        public U3DTextureCoord[] TextureCoords;
        public U3DBaseFace[] BaseFaces;
        public U3DMeshDescription CurrentMeshDesc;

        public IEnumerable<U3DBaseFace> CurrentBaseFaces
        {
            get
            {
                // Stops at the first null slot, so BaseFaces may be allocated larger than the
                // faces filled so far. Example: [f0, f1, null, f3] yields f0 and f1 only.
                return BaseFaces.TakeWhile(bf => bf != null);
            }
        }

        public List<U3DResolutionUpdate> ResolutionUpdateList = new List<U3DResolutionUpdate>();

    }

    public class U3DBlockCLODMesh : U3DBlock
    {
        private UInt32 m_iChainIndex;
        private U3DCLODDescription m_oCLODDescription;
        private U3DSkeletonDescription m_oSkeletonDescription;
        public U3DMeshDescription MeshDescription;
        /// <summary>
        /// A field initializer runs before the base constructor, so this list already exists while
        /// ParseData runs.
        /// </summary>
        private List<AU3DBlockCLODMeshBaseContinuation> m_oCLODMeshBaseContinuations = new List<AU3DBlockCLODMeshBaseContinuation>();

        public U3DCLODDescription CLODDescription { get { return m_oCLODDescription; } set { m_oCLODDescription = value; } }
        public U3DResourceDescription ResourceDescription { get; private set; }
        public List<AU3DBlockCLODMeshBaseContinuation> CLODMeshBaseContinuations { get { return m_oCLODMeshBaseContinuations; } }
        public MeshData MeshData { get; private set; }

        /// <summary>
        /// Gets a default instance of U3DBlockCLODMesh. 
        /// Default instances are used when a parsed U3D file does not contain referenced blocks.
        /// </summary>
        /// <returns></returns>
        public static U3DBlockCLODMesh GetDefault(U3DFile pU3DFile)
        {
            // A null reader makes the base constructor read nothing; the constructor then fills in
            // empty descriptions.
            return new U3DBlockCLODMesh(pU3DFile, BLOCK_CLOD_Mesh_Generator1, null);
        }

        public U3DBlockCLODMesh(U3DFile pU3DFile, UInt32 pType, IU3DReader pU3DReader) : base(pU3DFile, pType, pU3DReader)
        {
            // Assigned after the base constructor has already called ParseData, so ParseData
            // cannot use MeshData.
            MeshData = new MeshData();

            // When a reader is given, these fields come from ParseData instead, provided the
            // payload was not empty.
            if (pU3DReader == null) // default constructor
            {
                Name = "";
                m_iChainIndex = 0;
                MeshDescription = new U3DMeshDescription();
                m_oCLODDescription = new U3DCLODDescription();
                ResourceDescription = new U3DResourceDescription();
                m_oSkeletonDescription = new U3DSkeletonDescription();
            }
        }

        public void AddShadingDescription(U3DShadingDescription shadingDescription)
        {
            // MeshDescription must already exist, parsed or default. The data size is recomputed
            // so Size includes the added description.
            MeshDescription.AddShadingDescription(shadingDescription);
            m_iDataSize = GetSize();
        }

        public override void SetName(string newName)
        {
            Name = newName;
            m_iDataSize = GetSize();
        }

        #region Overridden Methods
        protected override void ParseData()
        {
            Name = this.ReadString();
            m_iChainIndex = this.ReadU32();

            MeshDescription = new U3DMeshDescription(this);
            m_oCLODDescription = new U3DCLODDescription(this);
            ResourceDescription = new U3DResourceDescription(this);
            m_oSkeletonDescription = new U3DSkeletonDescription(this);
        }
        #endregion
        #region Write
        public Int32 GetSize()
        {
            // Adds 6 bytes for the chain index and the name length prefix, the name's character
            // count, and each non-null description's own size. Example: name "Box" with every
            // description null gives 6 + 3 = 9.
            Int32 size = 6; // 4 Byte UInt32 ChainIndex + sizeof(UInt16) Name Length
            if (Name != null)
                size += Name.Length;
            if (MeshDescription != null)
                size += MeshDescription.GetSize();
            if (m_oCLODDescription != null)
                size += m_oCLODDescription.GetSize();
            if (ResourceDescription != null)
                size += ResourceDescription.GetSize();
            if (m_oSkeletonDescription != null)
                size += m_oSkeletonDescription.GetSize();
            return size;
        }

        protected override void WriteData()
        {
            WriteString(Name);
            WriteU32(m_iChainIndex);
            // The extra-face option comes from the owning file; a block without a file writes
            // without it.
            bool writeExtraFace = (m_oU3DFile != null && m_oU3DFile.WriteExtraFace == true);
            MeshDescription.Write(this, writeExtraFace);
            m_oCLODDescription.Write(this);
            ResourceDescription.Write(this);
            m_oSkeletonDescription.Write(this);
        }
        #endregion
        #region ToJson
        public override void ToJSON(JsonTextWriter writer)
        {
            writer.WriteStartObject();
            // "Type" holds the full class name; ParseJson recognises continuation entries by the
            // same GetType().ToString() form.
            writer.WritePropertyValue("Type", this.GetType().ToString());
            writer.WritePropertyValue("Name", Name);
            writer.WritePropertyValue("Chain Index", m_iChainIndex);
            writer.WritePropertyName("Mesh Description");
            MeshDescription.ToJSON(writer);
            writer.WritePropertyName("CLOD Description");
            m_oCLODDescription.ToJSON(writer);
            writer.WritePropertyName("Resource Description");
            ResourceDescription.ToJSON(writer);
            writer.WritePropertyName("Continuations");
            writer.WriteStartArray();
            foreach (var cont in m_oCLODMeshBaseContinuations)
            {
                cont.ToJSON(writer);
            }
            writer.WriteEndArray();
            writer.WriteEndObject();
        }

        public override void ParseJson(JObject obj)
        {
            // Calls FromJson on the existing description objects, so they must already exist, as
            // in a parsed block or one from GetDefault. Continuations are appended to the current
            // list, and entries whose Type matches neither continuation class are skipped.
            Name = (string)obj["Name"];
            m_iChainIndex = (UInt32)obj["Chain Index"];
            MeshDescription.FromJson((JObject)obj["Mesh Description"]);
            m_oCLODDescription.FromJson((JObject)obj["CLOD Description"]);
            ResourceDescription.FromJson((JObject)obj["Resource Description"]);
            foreach (var token in ((JArray)obj["Continuations"]).Select(t => (JObject)t))
            {
                string contintuationType = (string)token["Type"];
                if (contintuationType == typeof(U3DBlockCLODMeshContinuation).ToString())
                {
                    m_oCLODMeshBaseContinuations.Add(new U3DBlockCLODMeshContinuation(this, token));
                }
                else if (contintuationType == typeof(U3DBlockCLODMeshProgressiveContinuation).ToString())
                {
                    m_oCLODMeshBaseContinuations.Add(new U3DBlockCLODMeshProgressiveContinuation(this, token));
                }
            }
        }
        #endregion
        #region Methods
        public UInt32 TextureLayerCount
        {
            get
            {
                if ((MeshDescription != null) && (MeshDescription.ShadingCount > 0))
                {
                    // Counts only the first shading description's texture coordinate dimensions;
                    // it is 0 with no mesh description or no shading.
                    return (UInt32)MeshDescription.ShadingDescriptions[0].TextureCoordDimensions.Count;
                }
                else
                {
                    return 0;
                }
            }
        }

        public void AddContinuation(AU3DBlockCLODMeshBaseContinuation pCLODBaseMeshContinuation)
        {
            m_oCLODMeshBaseContinuations.Add(pCLODBaseMeshContinuation);
        }

        #endregion
        #region Overrides
        public override string ToString()
        {
            return "Block CLODMeshDeclaration : " + Name;
        }
        #endregion
    }
}
