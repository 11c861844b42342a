/*
 * Reads a topology entry that is either stored inline or given as a reference to one read earlier,
 * and resolves it to an APRCTopo. Inline entries are numbered in read order through the context's
 * TopoReferenceDictionary, and references look up that numbering, so entries must be read in
 * stream order with one shared context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.PRC.Content;
using Mirilix.PRC.Content.Data;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Topology
    {
    /// <summary>
    /// Maintains the topology of the file. Pointer refers to the topology being a pointer to something (i.e.)
    ///  from B to D, not A to C where A points to B points to C points to D
    /// 
    /// will only store ids for references.  otherwise will reserve an id and read the actual entity.
    /// </summary>
    public class PRCPtrTopology
        {
        public bool IsReference
            {
            get
                {
                return mIsReference;
                }
            private set
                {
                mIsReference = value;
                }
            }

        public APRCTopo ActualEntity
            {
            get
                {
                return mActualEntity;
                }
            private set
                {
                mActualEntity = value;
                }
            }

        public uint EntityId
            {
            get
                {
                return mEntityId;
                }
            private set
                {
                mEntityId = value;
                }
            }

        public PRCPtrTopology()
            {
            IsReference = false;
            ActualEntity = null;
            EntityId = 0;
            }

        /// <summary>
        /// Returns the inline entity or the one a reference points to; the PRCPtrTopology wrapper
        /// itself is not kept.
        /// </summary>
        internal static APRCTopo Read(PRCReader pReader, PRCTopoContext pContext)
            {
            PRCPtrTopology pTopo = new PRCPtrTopology();

            pReader.Indent("PtrTopology");
            pTopo.IsReference = pReader.ReadBoolean("IsReference");

            if (!pTopo.IsReference)
                {
                // The id is reserved with a null slot before the entity is read, so entries nested
                // inside it get later ids. For example, with 3 ids taken this entry is 4 and a
                // nested entry becomes 5; a reference to 4 met while the nested entry is read
                // resolves to null.
                int pEntityId = pContext.TopoReferenceDictionary.Count + 1;
                pContext.TopoReferenceDictionary[pEntityId] = null;

                pReader.WriteString("id: " + pEntityId);

                pTopo.ActualEntity = APRCTopo.Read(pReader, pContext);

                // Replaces the placeholder once the entity is fully read, so later references to
                // this id find it.
                pContext.TopoReferenceDictionary[pEntityId] = pTopo.ActualEntity;
                }
            else
                {
                // A reference keeps only the index; GetEntity then finds the entity in the
                // dictionary.
                pTopo.EntityId = pReader.ReadUnsignedInteger("Index");
                }
            
            pReader.Dedent("PtrTopology");

            APRCTopo pEntity = pTopo.GetEntity(pContext);
            if (pEntity == null)
                {
                return null;
                }

            return pEntity;
            }

        internal APRCTopo GetEntity(PRCTopoContext pContext)
            {
            if (IsReference)
                {
                return pContext.TopoReferenceDictionary[(int)EntityId];
                }
            else
                {
                return ActualEntity;
                }
            }

        /// <summary>
        /// The as cast gives null when the entry is not a loop, and only a real loop gets its
        /// parent face set; ReadCoEdge does the same for co-edges and their parent loop.
        /// </summary>
        internal static PRCTopoLoop ReadLoop(PRCReader pReader, PRCTopoContext pContext, PRCTopoFace pParentFace)
            {
            PRCTopoLoop pLoop = Read(pReader, pContext) as PRCTopoLoop;
            if (pLoop != null)
                pLoop.ParentFace = pParentFace;
            return pLoop;
            }

        internal static PRCTopoCoEdge ReadCoEdge(PRCReader pReader, PRCTopoContext pContext, PRCTopoLoop pParentLoop)
            {
            PRCTopoCoEdge pCoEdge = Read(pReader, pContext) as PRCTopoCoEdge;
            if (pCoEdge != null)
                pCoEdge.ParentLoop = pParentLoop;
            return pCoEdge;
            }

        private bool mIsReference;
        private APRCTopo mActualEntity;
        private uint mEntityId;
        }
    }
