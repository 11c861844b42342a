/*
 * Reads a connex, a group of shells, from a PRC stream and links each shell back to it.
 * PRCTopoCyrariaData.Read creates connexes and calls SetCyrariaData on each. The internal
 * tolerance property depends on that call, because it reads the tolerance from the owning body's
 * context.
 */
using System;
using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Exceptions;

namespace Mirilix.NORTEVEX.PRC.Types.Topology
{
    /// <summary>
    /// Defines a connection of shells.
    /// </summary>
    public class PRCTopoConnex : APRCTopo
    {
        private PRCBaseTopology m_baseTopology;
        private UInt32 m_shellCount;
        private PRCTopoShell[] m_shells;
        private PRCTopoCyrariaData m_cyrariaData;

        /// <summary>
        /// Base information.
        /// </summary>
        public PRCBaseTopology BaseTopology
        {
            get { return m_baseTopology; }
            private set { m_baseTopology = value; }
        }

        /// <summary>
        /// Number of shells connected.
        /// </summary>
        public UInt32 ShellCount
        {
            get { return m_shellCount; }
            private set { m_shellCount = value; }
        }

        /// <summary>
        /// An array of shells.
        /// </summary>
        public PRCTopoShell[] Shells
        {
            get { return m_shells; }
            private set { m_shells = value; }
        }

        /// <summary>
        /// This body's PRCTopoCyrariaData.
        /// </summary>
        public PRCTopoCyrariaData CyrariaData
        {
            get { return m_cyrariaData; }
            private set { m_cyrariaData = value; }
        }

        /// <summary>
        /// Throws if CyrariaData has not been set, as on a connex made with the public constructor
        /// and never attached to a body.
        /// </summary>
        internal Double tolerance
        {
            get
            {
                return CyrariaData.Context.Tolerance;
            }
        }

        /// <summary>
        /// Creates an empty PRCTopoConnex
        /// </summary>
        public PRCTopoConnex()
            : base(151, false)
        {
        }

        /// <summary>
        /// Sets the PRCTopoCyrariaData for this object.
        /// </summary>
        /// <param name="pCyrariaData">The PRCTopoCyrariaData to assign to this object.</param>
        public void SetCyrariaData(PRCTopoCyrariaData pCyrariaData)
        {
            CyrariaData = pCyrariaData;
        }

        /// <summary>
        /// A type identifier mismatch returns null after the identifier has been consumed.
        /// Otherwise ShellCount is read, and exactly that many shell pointers follow.
        /// </summary>
        internal static PRCTopoConnex Read(PRCReader reader, PRCTopoContext context, Boolean typeId = true)
        {
            if (typeId && reader.ReadUnsignedInteger(null) != 151)
            {
                return null;
            }

            reader.Indent("TopoConnex");

            PRCTopoConnex connex = new PRCTopoConnex();

            connex.BaseTopology = PRCBaseTopology.Read(reader);
            connex.ShellCount = reader.ReadUnsignedInteger("ShellCount");
            List<PRCTopoShell> shells = new List<PRCTopoShell>();

            for (UInt32 i = 0; i < connex.ShellCount; i++)
            {
                // The as cast yields null for a pointer that is not a shell, and the
                // SetParentConnex call then throws. Each shell is linked to this connex before the
                // array is built.
                PRCTopoShell shell = PRCPtrTopology.Read(reader, context) as PRCTopoShell;
                shell.SetParentConnex(connex);
                shells.Add(shell);
            }
            connex.Shells = shells.ToArray();

            reader.Dedent("TopoConnex");

            return connex;
        }
    }
}
