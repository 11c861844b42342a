/*
 * Reads a connex record, which holds a counted list of shell pointers, and links each shell back
 * to its connex as it is read. Afterwards the connex either converts every shell to part data,
 * keeping the non-null results, or has each shell build its mesh into a shared MeshInformation.
 * Tolerance can only be read after SetCyrariaData.
 */
using System;
using System.Collections.Generic;
using Mirilix.PRC.Content.Data;
using DradeZa.PDFGraphics3D;
using Mirilix.Util._3D;

namespace Mirilix.PRC.Types.Topology
{
    /// <summary>
    /// A group of shells read from the PRC stream, linked to the cyraria data that supplies its
    /// tolerance.
    /// </summary>
    public class PRCTopoConnex : APRCTopo
    {
        /// <summary>
        /// Base information
        /// </summary>
        public PRCBaseTopology BaseTopology { get; private set; }

        /// <summary>
        /// The count as read from the stream; after reading it equals the length of Shells.
        /// </summary>
        public UInt32 ShellCount { get; private set; }
        public PRCTopoShell[] Shells { get; private set; }

        public PRCTopoCyrariaData CyrariaData { get; private set; }


        internal double Tolerance
        {
            // Throws until SetCyrariaData has been called.
            get { return CyrariaData.Context.Tolerance; }
        }


        public PRCTopoConnex()
            : base(151, false)
        {
        }


        public void SetCyrariaData(PRCTopoCyrariaData pCyrariaData)
        {
            CyrariaData = pCyrariaData;
        }


        internal static PRCTopoConnex ReadPRCTopoConnex(PRCReader reader, PRCTopoContext context, bool readType = true)
        {
            // Returns null when the type code is checked and is not 151, the code passed to the
            // constructor.
            if (readType && reader.ReadUnsignedInteger(null) != 151) return null;
            reader.Indent("TopoConnex");

            PRCTopoConnex connex = new PRCTopoConnex();
            connex.BaseTopology = PRCBaseTopology.Read(reader);
            connex.ShellCount = reader.ReadUnsignedInteger("ShellCount");
            List<PRCTopoShell> shells = new List<PRCTopoShell>();
            for (long i = 0; i < (long) connex.ShellCount; i++)
            {
                PRCTopoShell shell = PRCPtrTopology.Read(reader, context) as PRCTopoShell;
                // The back link is set as each shell is read, before the array is built.
                shell.SetParentConnex(connex);
                shells.Add(shell);
            }
            connex.Shells = shells.ToArray();

            reader.Dedent("TopoConnex");
            return connex;
        }

        internal List<APart3D> createPart3DDataForPRC(Part3DData partData)
        {
            List<APart3D> shellArray = new List<APart3D>();

            for (int i = 0; i < ShellCount; i++)
            {
                PRCTopoShell shell = Shells[i];

                APart3D p = shell.CreatePart3DData(partData);

                // Shells that produce no part are skipped, so the result can be shorter than
                // ShellCount.
                if (p != null)
                {
                    shellArray.Add(p);
                }
            }
           
           return shellArray;
        }

        internal void ComputeGeometry(MeshInformation meshInfo, Part3DData partData)
        {
            foreach (PRCTopoShell shell in Shells)
            {
                shell.CreateMeshing(meshInfo, partData); 
            }
            
        }
    }
}
