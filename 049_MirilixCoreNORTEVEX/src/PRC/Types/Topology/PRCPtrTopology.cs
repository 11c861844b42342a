/*
 * Reads a topology pointer, which is either an inline entity or a reference to one read earlier,
 * and returns the entity itself rather than the pointer object. Inline entities are numbered from
 * 1 in the context's reference dictionary, in the order their reading begins, and references look
 * that number up. ReadTopoLoop and ReadTopoCoEdge wrap Read to cast the result and link it to its
 * parent face or loop.
 */
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using System;
using System.Collections.Generic;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
    public class PRCPtrTopology
    {
        #region Properties

        public bool IsReference { get; private set; }
        public APRCTopo ActualEntity{ get; private set; }
        public uint EntityId { get; private set; }

        #endregion

        public PRCPtrTopology()
        {
            IsReference = false;
            ActualEntity = null;
            EntityId = 0;
        }

        internal static APRCTopo Read(PRCReader prcReader, PRCTopoContext pContext)
        {
            PRCPtrTopology currentType = new PRCPtrTopology();
            prcReader.Indent("PtrTopology");

            // read status of ptr
            currentType.IsReference = prcReader.ReadBoolean("IsReference");

            if (currentType.IsReference == false)
            {
                // ptr is an actual entity!

                // add pointer to reference dictionary
                int uiIndex = pContext.TopoReferenceDictionary.Count + 1;
                // The slot is reserved before the entity is read, so entities nested inside it get
                // later numbers: with an empty dictionary this entity is 1 and its first inline
                // child is 2. A reference to a slot whose entity is still being read returns null.
                pContext.TopoReferenceDictionary[uiIndex] = null;
                prcReader.WriteString("id: " + uiIndex);

                // read actual entity
                currentType.ActualEntity = APRCTopo.Read(prcReader, pContext);
                pContext.TopoReferenceDictionary[uiIndex] = currentType.ActualEntity;
            }
            else
            {
                // ptr is only a reference to another entity!
                // read index
                currentType.EntityId = prcReader.ReadUnsignedInteger("Index");
            }
            prcReader.Dedent("PtrTopology");

            APRCTopo retVal = currentType.GetEntity(pContext);
            if (retVal == null)
            {
                return null;
            }
            return retVal;
        }

        internal APRCTopo GetEntity(PRCTopoContext pContext)
        {
            if (IsReference)
            {
                // The stored index is used as the dictionary key unchanged, matching the one-based
                // numbering above.
                return pContext.TopoReferenceDictionary[(int)EntityId];
            }
            else
            {
                return ActualEntity;
            }
        }

        internal static PRCTopoLoop ReadTopoLoop(PRCReader prcReader, PRCTopoContext pContext, PRCTopoFace pFace)
        {
            // The as cast yields null for a null result or for an entity of another type, and the
            // parent link is set only when the cast succeeds.
            PRCTopoLoop loop = Read(prcReader, pContext) as PRCTopoLoop;
            if (loop != null)
            {
                loop.ParentFace = pFace;
            }
            return loop;
        }

        internal static PRCTopoCoEdge ReadTopoCoEdge(PRCReader prcReader, PRCTopoContext pContext, PRCTopoLoop pLoop)
        {
            PRCTopoCoEdge coEdge = Read(prcReader, pContext) as PRCTopoCoEdge;
            if (coEdge != null)
            {
                coEdge.ParentLoop = pLoop;
            }
            return coEdge;
        }
    }
}
