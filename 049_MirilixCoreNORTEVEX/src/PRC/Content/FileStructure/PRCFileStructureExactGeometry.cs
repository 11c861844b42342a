using System.Collections.Generic;
using System.IO;
using Mirilix.Core.NORTEVEX.PRC.Types.Topology;

namespace Mirilix.Core.NORTEVEX.PRC.Content.FileStructure
{
    /// <summary>
    /// Container class for exact tessellation geometry 
    /// </summary>
    public class PRCFileStructureExactGeometry
    {
        /// <summary>
        /// Gets the number of topology contexts
        /// </summary>
        public uint TopoContextCount
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the array of topology contexts
        /// </summary>
        public PRCTopoContext[] TopoContexts
        {
            get;
            private set;
        }

        /// <summary>
        /// Creates a new default uninitialized prc file structure exact geometry
        /// </summary>
        public PRCFileStructureExactGeometry()
        {
            TopoContextCount = 0;
            TopoContexts = null;
        }

        /// <summary>
        /// Reads in a PRC File Structure Exact Geometry with a PRC Reader
        /// </summary>
        internal static PRCFileStructureExactGeometry Read(PRCReader prcReader, ref bool pLoadCancelled)
        {
            prcReader.Indent("FileStructureExactGeometry");

            var exactGeometry = new PRCFileStructureExactGeometry();

            exactGeometry.TopoContextCount = prcReader.ReadUnsignedInteger("ContextCount");

            var topoContexts = new List<PRCTopoContext>();

            for (int i = 0; i < exactGeometry.TopoContextCount; i++)
            {
                if (pLoadCancelled)
                {
                    return null;
                }

                prcReader.WriteString("topo " + i);
                topoContexts.Add(PRCTopoContext.Read(prcReader, ref pLoadCancelled, true));
            }

            exactGeometry.TopoContexts = topoContexts.ToArray();

            prcReader.Dedent("FileStructureExactGeometry");
            return exactGeometry;
        }

        /// <summary>
        /// Writes this exact geometry with the given PRC Writer
        /// </summary>
        internal void Write(PRCWriter pWriter)
        {
            pWriter.WriteUnsignedInteger(TopoContextCount);

            for (int i = 0; i < TopoContextCount; i++)
            {
                TopoContexts[i].Write(pWriter);
            }
        }
    }
}
