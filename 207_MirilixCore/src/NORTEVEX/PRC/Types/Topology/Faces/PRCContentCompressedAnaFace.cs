/*
 * Decodes the content of an analytic face: the orientation flag, the trimmed flag, its trim loops
 * and, in the torus case, an extra point. Loops are read until one with Type 1 arrives, and each
 * read gets the shared body data for vertex lookups and the face orientation. The GetLoopPoints
 * overloads then turn the stored loops into coordinate lists or mesh index lists, one per loop in
 * read order.
 */
using System.Collections.Generic;
using Mirilix.Core.NORTEVEX.Meshing;

namespace Mirilix.Core.NORTEVEX.PRC.Types.Topology.Faces
{
	public class PRCContentCompressedAnaFace : APRCContentCompressedFace
	{
		public bool IsTrimmed { get; private set; }
		public PRCAnaFaceTrimLoop[] TrimLoops { get; private set; }
		public PRCCompressedPoint PointOnTorus { get; private set; }

		public PRCContentCompressedAnaFace()
		{
			this.IsTrimmed = false;
			this.TrimLoops = null;
			this.PointOnTorus = null;
		}

		internal static PRCContentCompressedAnaFace Read(PRCReader prcReader, TopoBodyData pBodyData, bool pIsAnatorus=false)
		{
			prcReader.Indent("ContentCompressedAnaFace");
			PRCContentCompressedAnaFace face_output = new PRCContentCompressedAnaFace();

			face_output.OrientationSurfaceWithShell = prcReader.ReadBoolean("OrientationSurfaceWithShell");
			face_output.IsTrimmed = prcReader.ReadBoolean("IsTrimmed");

			// Starts true only for a trimmed face read with pIsAnatorus set, then stays true only
			// while every loop read is a vertex loop.
			bool isvertexloop = face_output.IsTrimmed & pIsAnatorus;

			var trimloops = new List<PRCAnaFaceTrimLoop>();
			// An untrimmed face reads no loops and gets an empty array; otherwise reading ends
			// only at a loop whose Type is 1.
			while (face_output.IsTrimmed)
			{
				prcReader.WriteString("loop "+trimloops.Count);
				var newLoop = PRCAnaFaceTrimLoop.Read(prcReader, pBodyData, face_output.OrientationSurfaceWithShell);
				trimloops.Add(newLoop);
				isvertexloop = isvertexloop && newLoop.IsVertexLoop;
				if (newLoop.Type == 1)
					break;
			}
			face_output.TrimLoops = trimloops.ToArray();

			// Mirilix decided this should happen if all loops are vertex loops, regardless if this is isoface or anatorus
			if (isvertexloop)
			{
				prcReader.WriteString("TorusPoint");
				face_output.PointOnTorus = PRCCompressedPoint.Read(prcReader, pBodyData.CompressedTolerance);
			}

			prcReader.Dedent("ContentCompressedAnaFace");
			return face_output;
		}

		/// <summary>
		/// Requires Read to have run, since TrimLoops is null after the constructor.
		/// </summary>
		internal List<List<BBVector3>> GetLoopPoints()
		{
			var loops = new List<List<BBVector3>>(TrimLoops.Length);
			foreach (var loop in TrimLoops)
			{
				var loopOut = loop.GetPoints();
				loops.Add(loopOut);
			}
			return loops;
		}

		/// <summary>
		/// Same walk over the loops, but each loop yields indices resolved through the mesh
		/// information.
		/// </summary>
		internal List<List<int>> GetLoopPoints(MeshInformation pMeshInfo)
		{
			var loops = new List<List<int>>(TrimLoops.Length);
			foreach (var loop in TrimLoops)
			{
				var loopOut = loop.GetPoints(pMeshInfo);
				loops.Add(loopOut);
			}
			return loops;
		}
	}
}
