namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology
{
#if USING_BBU
using Mirilix.Core.NORTEVEX.Meshing;
using Mirilix.Core.NORTEVEX.PRC.Content.Data;
using System;
using System.Collections.Generic;
#endif

    public class PRCFaceInShell
    {
        public PRCTopoFace Face { get; private set; }
        public byte Orientation { get; private set; }

        public PRCFaceInShell()
        {
        }

        internal static PRCFaceInShell Read(PRCReader prcReader, PRCTopoContext pContext, PRCTopoShell pShell)
        {
            PRCFaceInShell oFaceInShell = new PRCFaceInShell();
            prcReader.Indent("FaceInShell");

            oFaceInShell.Face = PRCPtrTopology.Read(prcReader, pContext) as PRCTopoFace;
            if (oFaceInShell.Face == null)
            {
                throw new Exception("Null face in shell");
            }
            oFaceInShell.Face.SetParentShell(pShell);
            oFaceInShell.Orientation = prcReader.ReadCharacter("Orientation");

            prcReader.Dedent("FaceInShell");

            return oFaceInShell;
        }

        internal void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
        {
            bool bOutward = true;
            if (this.Orientation == 0)
            {
                bOutward = false;
            }
            if (this.Orientation == 2)
            {
                bOutward = false;
                Logging.MsgSilent("Uknown Face Orientation");
            }
            if (!this.Face.Shell.IsClosed)
            {
                bOutward = !bOutward;
            }
            this.Face.AddToMesh(pMeshInfo, pShaderIndex, bOutward);
        }
    }

    public class PRCTopoShell : APRCTopo
    {
        public PRCBaseTopology BaseTopology { get; private set; }

        public bool IsClosed { get; private set; }

        public uint FaceCount { get; private set; }

        public PRCFaceInShell[] Faces { get; private set; }

        public PRCTopoConnex Connex { get; private set; }

        public void SetParentConnex(PRCTopoConnex pConnex)
        {
            this.Connex = pConnex;
        }

        public List<BBVector3> PointList { get; private set; }

        internal double Tolerance
        {
            get { return this.Connex.Tolerance; }
        }

        public PRCTopoShell()
            : base(0x96, false)
        {

        }

        internal static PRCTopoShell Read(PRCReader prcReader, PRCTopoContext pContext, bool pReadType = true)
        {
            if (pReadType)
            {
                uint iType = prcReader.ReadUnsignedInteger();
                if (iType != 0x96)
                {
                    return null;
                }
            }

            prcReader.Indent("TopoShell");

            PRCTopoShell oShell = new PRCTopoShell();
            oShell.BaseTopology = PRCBaseTopology.Read(prcReader);
            oShell.IsClosed = prcReader.ReadBoolean("IsClosed");
            oShell.FaceCount = prcReader.ReadUnsignedInteger("FaceCount");
            List<PRCFaceInShell> oFaces = new List<PRCFaceInShell>();
            for (int i = 0; i < oShell.FaceCount; ++i)
            {
                prcReader.WriteString("FaceInShell " + i);
                oFaces.Add(PRCFaceInShell.Read(prcReader, pContext, oShell));
            }
            oShell.Faces = oFaces.ToArray();

            prcReader.Dedent("TopoShell");

            return oShell;
        }
    }
}
