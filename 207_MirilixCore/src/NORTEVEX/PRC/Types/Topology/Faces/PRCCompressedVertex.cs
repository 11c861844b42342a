/*
 * Decodes one topology vertex, which is either a new compressed point or a back-reference to a
 * vertex already read into the body data. New points go into the iso or the analytic vertex list,
 * chosen by pIsoFace, so later vertices can refer to them by index.
 */
namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
    // PRC 5.1.5
	public class PRCCompressedVertex
	{
        public BBVector3 Position { get; private set; }

		public PRCCompressedVertex()
		{
			this.Position = BBVector3.Zero;
		}

		public PRCCompressedVertex(BBVector3 vector3)
		{
			this.Position = vector3;
		}

		internal static PRCCompressedVertex Read(PRCReader prcReader, TopoBodyData pBodyData, bool pIsoFace)
		{
			prcReader.Indent("CompressedVertex");
            PRCCompressedVertex vertexOutput = new PRCCompressedVertex();

			// A set flag means a new point follows; a clear flag means an index of
			// ReferenceBitCount bits into the body's stored vertices.
			if (prcReader.ReadBoolean())
			{
				//Reads a three-dimensional point with compression
				var point =	PRCCompressedPoint.Read(prcReader, pBodyData.CompressedTolerance);

                vertexOutput.Position = point.Position;

				int intPositionInArray;
				if (pIsoFace)
				{
					// The returned position is used only for the log line.
					intPositionInArray = pBodyData.AddIsoVertex(vertexOutput.Position);
				}
				else
				{
					intPositionInArray = pBodyData.AddAnaVertex(vertexOutput.Position);
				}
				prcReader.WriteString("NewVertex["+intPositionInArray+"]: "+vertexOutput.Position);
			}
			else
			{
				var intOffsetIntoVertexArray = prcReader.ReadUnsignedIntegerWithVariableBitNumber(pBodyData.ReferenceBitCount, "Index");

				//We have already read this point
				vertexOutput.Position = pBodyData.GetVertex(intOffsetIntoVertexArray);
				prcReader.WriteString("Vertex[" + intOffsetIntoVertexArray + "]: " + vertexOutput.Position);
			}
			prcReader.Dedent("CompressedVertex");
			return vertexOutput;
		}
	}
}
