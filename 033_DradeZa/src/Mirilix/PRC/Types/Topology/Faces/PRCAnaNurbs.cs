/*
 * Reads an analytic face on a compressed NURBS surface: its boundary, followed by the surface. It
 * is meshed through NurbsBuilder only when both knot vectors are non-decreasing. A private helper
 * samples the surface on a 21 by 21 grid and builds a line part showing the grid and the U and V
 * normals at every sample.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SlimDX;
using SlimDX.Direct3D9;
using Mirilix.PRC;
using Mirilix.Util;
using Mirilix.Util._3D;
using Mirilix.PRC.Types.Surface;

using LineType = DradeZa.PDFGraphics3D.Part3DLines;
using GroupType = DradeZa.PDFGraphics3D.Part3DGroup;
using APart3D = DradeZa.PDFGraphics3D.APart3D;
using PositionColored = DradeZa.PDFGraphics3D.PositionColored;
using Annotation3D = DradeZa.Annotations.Annotation3D;
namespace Mirilix.PRC.Types.Topology.Faces
{
    public class PRCAnaNurbs : APRCCompressedFace
    {

        /// <summary>
        /// Shared counter that gives each face read its m_iCount; the count also appears in the
        /// closing log label, for example "AnaNurbs 3" for the fourth face.
        /// </summary>
        public static int nurbscount = 0;

        private int count;

        public PRCContentCompressedAnaFace Boundary { get; private set; }

        public PRCCompressedNurbs Surface { get; private set; }

        public PRCAnaNurbs(PRCCompressedShell pShell)
            : base(APRCCompressedFace.AnaNurbs, pShell)
        { }

        internal static PRCAnaNurbs ReadCompressedAnaNurbs(PRCReader pPRCReader, PRCCompressedShell pShell, bool pReadType = true)
        {
            if (pReadType && (pPRCReader.ReadCompressedEntityType() != APRCCompressedFace.AnaNurbs))
            {
                return null;
            }
            pPRCReader.Indent("AnaNurbs");
            PRCAnaNurbs surface = new PRCAnaNurbs(pShell);
            surface.m_iCount = nurbscount++;

            surface.Boundary = PRCContentCompressedAnaFace.ReadContentCompressedAnaFace(pPRCReader, pShell.CyrariaData.BodyData, false);
            // A failure while reading the NURBS surface is written to the console and passed on to
            // the caller, since the stream position after it would be undefined.
            try
            {
                surface.Surface = PRCCompressedNurbs.ReadCompressedNurbs(pPRCReader, pShell.CyrariaData);
            }
            catch (Exception e)
            {
                Console.WriteLine("ananurbs: " + e.Message);
                throw;
            }
            pPRCReader.Dedent("AnaNurbs " + surface.m_iCount);
            return surface;
        }

        internal override void AddToMesh(MeshInformation pMeshInfo, int pShaderIndex)
        {
            // A face whose surface was never read adds nothing to the mesh.
            if (Surface == null)
            {
                return;
            }
            PRCSurfaceNURBS surf = Surface.GetNurbs();
            // Any exception from the knot check or from the builder is caught here and not passed
            // on to the caller.
            try
            {
                bool b = false;
                // A knot vector is rejected if any knot is lower than the one before it; U knots
                // 0,0,1,0.5 fail at the last pair, while repeated knots such as 0,0,1,1 pass.
                for (int i = 1; i < surf.KnotCountU; i++)
                {
                    if (surf.KnotsU[i] < surf.KnotsU[i - 1])
                    {
                        b = true;
                    }
                }
                for (int i = 1; i < surf.KnotCountV; i++)
                {
                    if (surf.KnotsV[i] < surf.KnotsV[i - 1])
                    {
                        b = true;
                    }
                }
                // The boundary is added to the mesh only when the knots are accepted, so a
                // rejected face contributes no boundary vertices.
                if (!b)
                {
                    List<List<int>> points = Boundary.AddToMesh(pMeshInfo);
                    NurbsBuilder nb = new NurbsBuilder(this);
                    nb.AddToMesh(pMeshInfo, points, pShaderIndex);
                }
            }
            catch (Exception)
            {
            }
        }

        private APart3D BuildNormalsDebugPart(Device pDevice, Annotation3D pAnnot, string name, Matrix pTransform)
        {
            PRCSurfaceNURBS nurbs = Surface.GetNurbs();

            List<APart3D> parts = new List<APart3D>(1);

            // Sample grids of 21 by 21 points with their normalised U and V normals; i and j map
            // to u = i/20 and v = j/20, so i = 10 gives u = 0.5.
            Vector3[,] points = new Vector3[21, 21];
            Vector3[,] normals = new Vector3[21, 21];
            Vector3[,] normalsv = new Vector3[21, 21];
            int ix = points.GetLength(0);
            for (int i = 0; i < ix; i++)
            {
                for (int j = 0; j < ix; j++)
                {
                    double u = (double)i / (ix - 1), v = (double)j / (ix - 1);
                    points[i, j] = (Vector3)nurbs.EvaluatePoint(u, v);
                    normals[i, j] = (Vector3)nurbs.EvaluateeUNormalSnapshot(u, v);
                    normals[i, j].Normalize();
                    normalsv[i, j] = (Vector3)nurbs.EvaluateVNormalSnapshot(u, v);
                    normalsv[i, j].Normalize();
                }
            }




            List<PositionColored> vertices = new List<PositionColored>();
            Color4 lines = new Color4(unchecked((int)0xff000000));
            Color4 normalscolor = new Color4(unchecked((int)0xffff0000));
            Color4 normalscolorv = new Color4(unchecked((int)0xff00ff00));
            for (int i = 0; i < ix; i++)
            {
                // Each pass adds one segment along j and, with the indices swapped, one along i,
                // so both directions of the grid are drawn; 21 times 20 times 4 gives 1680
                // vertices.
                for (int j = 0; j < ix - 1; j++)
                {
                    vertices.Add(new PositionColored(points[i, j], lines));
                    vertices.Add(new PositionColored(points[i, j + 1], lines));
                    vertices.Add(new PositionColored(points[j, i], lines));
                    vertices.Add(new PositionColored(points[j + 1, i], lines));
                }
            }
            for (int i = 0; i < ix; i++)
            {
                for (int j = 0; j < ix; j++)
                {
                    vertices.Add(new PositionColored(points[i, j], normalscolor));
                    // Each normal is drawn as a segment from its sample point, one 125th of a unit
                    // long after normalising; these add 21 times 21 times 4, or 1764, vertices.
                    vertices.Add(new PositionColored(points[i, j] + normals[i, j] / 125, normalscolor));
                    vertices.Add(new PositionColored(points[i, j], normalscolorv));
                    vertices.Add(new PositionColored(points[i, j] + normalsv[i, j] / 125, normalscolorv));
                }
            }
            parts.Add(new LineType(pDevice, pAnnot, name + "testlines", vertices.ToArray(), pTransform));

            // The line part is wrapped in a group that uses the same transform.
            return new GroupType(pDevice, pAnnot, name + "group", parts, pTransform);


        }

    }
}
