/*
 * Reads the content of a compressed analytic face and exposes its trim loops for debug drawing and
 * texture lookup. Read takes the orientation and trimmed flags, then reads trim loops until one of
 * type OuterLoop. It finally reads an extra point on a torus when the face qualifies as a vertex
 * loop. ToDevice, GetDeviations and GetTexturecoords each walk TrimLoops in order, so they need an
 * instance produced by Read; a default-constructed face has TrimLoops null.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.PRC.Geom;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.PDFGraphics3D;
using SlimDX;
using SlimDX.Direct3D9;

namespace Mirilix.PRC.Types.Topology.Faces {
    /// <summary>
    /// The analytical face in a topologically-compressed PRC file.
    /// </summary>
    public class PRCContentCompressedAnaFace : APRCContentCompressedFace {

        public bool IsTrimmed { get; private set; }
        public PRCAnaFaceTrimLoop[] TrimLoops { get; private set; }
        public PRCCompressedPoint PointOnTorus { get; private set; }

        /// <summary>
        /// Creates a new instance of PRCContentCompressedAnaFace.
        /// </summary>
        public PRCContentCompressedAnaFace() {
            IsTrimmed = false;
            TrimLoops = null;
            PointOnTorus = null;
        }

        internal static PRCContentCompressedAnaFace Read(PRCReader reader, TopoBodyData pTopoData, Boolean pIsFaceVertexLoop = false) {
            reader.Indent(@"ContentCompressedAnaFace");
            var result = new PRCContentCompressedAnaFace();
            result.OrientationSurfaceWithShell = reader.ReadBoolean(@"OrientationSurfaceWithShell");
            result.IsTrimmed = reader.ReadBoolean(@"IsTrimmed");
            // The torus point is read only when the caller passes pIsFaceVertexLoop, the face is
            // trimmed and every loop read below reports IsVertexLoop; a single non-vertex loop
            // clears this for the rest of the face.
            var lIsVertexLoop = (result.IsTrimmed && pIsFaceVertexLoop);

            var lTrimLoops = new List<PRCAnaFaceTrimLoop>();
            // Loops are read until an outer loop arrives, so any inner loops come before it in the
            // stream; an untrimmed face reads none and gets an empty array.
            while(result.IsTrimmed) {
                reader.WriteString(@"loop " + lTrimLoops.Count);
                var lTrimLoop = PRCAnaFaceTrimLoop.Read(reader, pTopoData, result.OrientationSurfaceWithShell);
                lTrimLoops.Add(lTrimLoop);
                lIsVertexLoop = lIsVertexLoop && lTrimLoop.IsVertexLoop;
                if(lTrimLoop.Type == PRCFaceTrimLoopType.OuterLoop) {
                    break;
                }
            }
            result.TrimLoops = lTrimLoops.ToArray();
            if(lIsVertexLoop) {
                reader.WriteString("TorusPoint");
                result.PointOnTorus = PRCCompressedPoint.Read(reader, pTopoData.CompressedTolerance);
            }
            reader.Dedent(@"ContentCompressedAnaFace");

            return result;
        }

        #region deviate
        /// <summary>
        /// Draws each trim loop's deviation points as a closed line strip, gathered into one group.
        /// Point i of n gets gray level i/n, and the closing copy of the first point is white; for
        /// example 4 points give 0, 0.25, 0.5, 0.75, then 1. Loops with no points are skipped.
        /// </summary>
        internal APart3D ToDevice(Device pdevice, Annotation3D pAnnot, Matrix world, String name) {
            var plist = new List<APart3D>();
            for(int j = 0; j < TrimLoops.Length; j++) {
                var pline = TrimLoops[j].GetDeviationPoints();
                if(pline.Count > 0) {
                    var points = new PositionColored[pline.Count + 1];
                    for(int i = 0; i < pline.Count; i++) {
                        var col = (float)i / (float)pline.Count;
                        points[i] = new PositionColored((Vector3)pline[i], new Color4(col, col, col));
                    }
                    points[pline.Count] = new PositionColored((Vector3)pline[0], new Color4(1, 1, 1));

                    APart3D part = new Part3DLines(pdevice, pAnnot, name + "errorlines", points, world, ModelVisible.Front, true);
                    if(part != null) {
                        plist.Add(part);
                    }
                }
            }
            return new Part3DGroup(pdevice, pAnnot, name + "loopLines", plist, world);
        }

        /// <summary>
        /// One list per trim loop in TrimLoops order, so entry k belongs to TrimLoops[k];
        /// GetTexturecoords keeps the same pairing.
        /// </summary>
        internal List<List<PRCVector3d>> GetDeviations() {
            var lResult = new List<List<PRCVector3d>>(TrimLoops.Length);
            foreach(var itrimLoop in TrimLoops) {
                lResult.Add(itrimLoop.GetDeviationPoints());
            }
            return lResult;
        }

        internal List<List<Int32>> GetTexturecoords(MeshInformation pMeshInformation) {
            var lResult = new List<List<Int32>>(TrimLoops.Length);
            foreach(var itrimLoop in TrimLoops) {
                lResult.Add(itrimLoop.GetTextureCoords(pMeshInformation));
            }
            return lResult;
        }
        #endregion
    }
}
