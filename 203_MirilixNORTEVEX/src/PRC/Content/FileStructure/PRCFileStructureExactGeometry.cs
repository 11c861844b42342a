/*
 * Holds the B-Rep topology contexts of the geometry section and reads and writes them as a count
 * followed by that many contexts.
 */
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Entity geometry, B-Rep data
    /// </summary>
    public class PRCFileStructureExactGeometry
    {
        private uint _contextCount;
        private PRCTopoContext[] _contexts;

        public uint TopoContextCount
        {
            get { return this._contextCount; }
            private set { this._contextCount = value; }
        }

        public PRCTopoContext[] TopoContexts
        {
            get { return this._contexts; }
            private set { this._contexts = value; }
        }

        public PRCFileStructureExactGeometry()
        {
            this.TopoContextCount = 0;
            this.TopoContexts = null;
        }

        /// <summary>
        /// Checks pLoadedCancelled before each context. If it is set, returns null and drops the
        /// contexts already read; that early return skips the Dedent call.
        /// </summary>
        internal static PRCFileStructureExactGeometry Read(PRCReader prcReader, ref bool pLoadedCancelled)
        {
            prcReader.Indent("FileStructureExactGeometry");

            PRCFileStructureExactGeometry fileStructureExactGeometry = new PRCFileStructureExactGeometry();
            fileStructureExactGeometry.TopoContextCount = prcReader.ReadUnsignedInteger("ContextCount");
            List<PRCTopoContext> topoContexts = new List<PRCTopoContext>();
            for (int i = 0; i < fileStructureExactGeometry.TopoContextCount; i++)
            {
                if (pLoadedCancelled) return null;

                prcReader.WriteString("topo " + i);
                topoContexts.Add(PRCTopoContext.Read(prcReader, ref pLoadedCancelled, true));
            }
            fileStructureExactGeometry.TopoContexts = topoContexts.ToArray();
            prcReader.Dedent("FileStructureExactGeometry");
            return fileStructureExactGeometry;
        }

        /// <summary>
        /// Writes TopoContextCount, then that many entries, so the count must not exceed the array
        /// length; a default-constructed instance writes just 0.
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(this.TopoContextCount);
            for (int i = 0; i < this.TopoContextCount; i++)
            {
                this.TopoContexts[i].Write(pWriter);
            }
        }
    }
}
