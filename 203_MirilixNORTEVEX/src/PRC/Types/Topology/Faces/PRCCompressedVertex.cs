/*
 * Reads one compressed vertex. A flag chooses between a new point and a reference. A new point is
 * decoded at the body's compressed tolerance and added through AddIsoVertex or AddAnaVertex,
 * depending on isIso. A reference is an index ReferenceBitCount bits wide, resolved through
 * GetVertex. Either way, the returned object carries only the position.
 */
using Mirilix.NORTEVEX.PRC.Content.Data;
using System;

namespace Mirilix.NORTEVEX.PRC.Types.Topology.Faces
{
    /// <summary>
    /// Hold data for CompressedVertex
    /// </summary>
    public class PRCCompressedVertex
    {
        public BBVector3 Position { get; private set; } //Logical

        public PRCCompressedVertex()
        {
            this.Position = BBVector3.Zero;
        }

        public PRCCompressedVertex(BBVector3 vector3)
        {
            this.Position = vector3;
        }

        internal static PRCCompressedVertex Read(PRCReader read, TopoBodyData body, Boolean isIso )
        {
            read.Indent("CompressedVertex");

            PRCCompressedVertex cv = new PRCCompressedVertex();
            Boolean isNew = read.ReadBoolean();
            if (isNew)
            {
                var newV = PRCCompressedPoint.Read(read, body.CompressedTolerance); 
                cv.Position = newV.Position;

                int idx;
                if (isIso) {
                    idx = body.AddIsoVertex(cv.Position);
                }else {
                    idx = body.AddAnaVertex(cv.Position);
                }
                read.WriteString("NewVertex[" + idx + "]: " + cv.Position);
            }
            else
            {
                // The width comes from the body, so it must match the body's vertex count scheme
                // when this is read.
                UInt32 vIndex = read.ReadUnsignedIntegerWithVariableBitNumber(body.ReferenceBitCount, "Index");
                cv.Position = body.GetVertex(vIndex);
                read.WriteString("Vertex[" + vIndex + "]: " + cv.Position);
            }

            read.Dedent("CompressedVertex"); return cv;
        }
    }
}
