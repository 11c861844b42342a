/*
 * Reads and writes the exact-geometry part of a file structure: a count followed by that many
 * topological contexts. Each context is read through PRCTopoContext.Read with the shared
 * cancellation flag and written back in the same order.
 */
using System;
using System.Collections.Generic;

using Mirilix.PRC.Types.Topology;
using Mirilix.PRC.Utilities;

namespace Mirilix.PRC.Content.FileStructure
{
    /// <summary>
    /// PRC format file structure data. Essentially a container
    /// for PRC entities.
    /// </summary>
    public class PRCFileStructureExactGeometry
    {
        public UInt32 TopoContextCount { get; private set; }
        public PRCTopoContext[] TopoContexts { get; private set; }
   
        #region Constructors & Destructors

        public PRCFileStructureExactGeometry()
        {
            this.TopoContextCount = 0u;
            this.TopoContexts = null;
        }

        #endregion // Constructors & Destructors

        #region Reading & Writing

        internal static PRCFileStructureExactGeometry Read(PRCReader prcReader, ref bool pLoadCancelled)
        {
            prcReader.Indent("FileStructureExactGeometry");
            PRCFileStructureExactGeometry prcFSExactGeometry = new PRCFileStructureExactGeometry();

            prcFSExactGeometry.TopoContextCount = prcReader.ReadUnsignedInteger("ContextCount");
            List<PRCTopoContext> topoContexts = new List<PRCTopoContext>();
            // The count comes from the stream; zero leaves an empty array.
            for (int iii = 0; iii < prcFSExactGeometry.TopoContextCount; ++iii)
            {
                // Cancellation between contexts returns null at once, so callers must handle a
                // null result.
                if (pLoadCancelled)
                    return null;

                // Writes a per-context label through the reader before each context is read.
                prcReader.WriteString("topo " + iii);
                topoContexts.Add(PRCTopoContext.Read(prcReader, ref pLoadCancelled, true));
            }
            prcFSExactGeometry.TopoContexts = topoContexts.ToArray();

            prcReader.Dedent("FileStructureExactGeometry");
            return prcFSExactGeometry;
        }

        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(this.TopoContextCount);
            // TopoContextCount drives the loop, so TopoContexts must hold at least that many
            // entries; the default instance writes only a zero count.
            for (int iii = 0; iii < this.TopoContextCount; ++iii)
            {
                this.TopoContexts[iii].Write(pWriter);
            }
        }

        #endregion // Reading & Writing
    }

}
