using System.Collections.Generic;
using Mirilix.NORTEVEX.PRC.Content.Data;
using Mirilix.NORTEVEX.PRC.Types.Topology.Faces;

namespace Mirilix.NORTEVEX.PRC.Types.Topology {
    public class PRCTopoShell : APRCTopo {
        public PRCBaseTopology BaseTopology { get; private set; }

        #region IsClosed
        public bool IsClosed { get; private set; }
        #endregion

        #region FaceCount
        public uint FaceCount { get; private set; }
        #endregion

        #region Faces
        public PRCFaceInShell[] Faces { get; private set; }
        #endregion

        #region Connex
        public PRCTopoConnex Connex { get; private set; }

        /// <summary>
        /// Sets the parent connex node.
        /// </summary>
        /// <param name="pConnex">Parent connex node</param>
        public void SetParentConnex(PRCTopoConnex pConnex) {
            this.Connex = pConnex;
        }
        #endregion

        #region PointList
        /// <summary>
        /// This is mostly for debugging.
        /// </summary>
        public List<Mirilix.Core.Utilities.BBVector3> PointList { get; private set; }
        #endregion
        /// <summary>
        /// Throws if SetParentConnex has not been called yet, since Connex starts out null.
        /// </summary>
        internal double GetScale() {
            return this.Connex.GetScale();
        }
        /// <summary>
        /// Will create a new PRCTopoShell.
        /// </summary>
        public PRCTopoShell()
            : base(150u, false) {
        }
        /// <summary>
        /// Will parse a PRC file and create a PRCTopoShell out of it.
        /// </summary>
        /// <param name="pReader">Reader object .</param>
        /// <param name="pContext">PRC context</param>
        /// <param name="bReadType">Should read the type or not</param>
        internal static PRCTopoShell Read(PRCReader pReader, PRCTopoContext pContext, bool bReadType = true) {
            // Returns null without reading further when the type tag is not 150, so the caller
            // must check for null before using the shell.
            if (bReadType && pReader.ReadUnsignedInteger() != 150u)
                return null;

            PRCTopoShell pts = new PRCTopoShell();

            // Indent and Dedent must stay paired around every read so the reader's nesting stays
            // balanced.
            pReader.Indent("TopoShell");
            pts.BaseTopology = PRCBaseTopology.Read(pReader);

            pts.IsClosed = pReader.ReadBoolean("IsClosed");

            // FaceCount comes from the file; a count of zero leaves Faces as an empty array, never
            // null.
            pts.FaceCount = pReader.ReadUnsignedInteger("FaceCount");
            var faces = new List<PRCFaceInShell>();
            for (uint i = 0; i < pts.FaceCount; i++) {
                pReader.WriteString("FaceInShell " + i);

                // The shell itself is passed as the parent, so each face is created already linked
                // to this shell.
                faces.Add(PRCFaceInShell.Read(pReader, pContext, pts));
            }
            pts.Faces = faces.ToArray();
            pReader.Dedent("TopoShell");

            return pts;
        }
    }
}
