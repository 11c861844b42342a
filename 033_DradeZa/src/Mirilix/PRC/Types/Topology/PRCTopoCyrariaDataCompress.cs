/*
 * Reads a compressed topological body of type CyrariaDataCompress and turns it into a renderable
 * 3D part. Create reads a tolerance and a bit width, then uses that width to read the vertex and
 * edge reference counts and sets up a TopoBodyData from them. A flag then selects either one
 * compressed shell or several compressed connexes, followed by one base topology entry per face.
 * BuildPart fills a MeshInformation from whichever of the two was read and builds one device mesh.
 * It caches that mesh with its shader list for reuse on later calls.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Content.Data;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.CADBASE;
using Mirilix.PRC.Types.CADKERNEL;
using Mirilix.PRC.Types.RI;
using SlimDX.Direct3D9;

#endregion

namespace Mirilix.PRC.Types.Topology
{
    public class PRCTopoCyrariaDataCompress : APRCTopoBody
    {
        /// <summary>
        /// Cached device mesh from the first successful BuildPart; shaderList holds the shaders
        /// that belong to it.
        /// </summary>
        private Mesh mesh;
        private List<Shader3D> shaderList;
        public double CompressedTolerance { get; private set; }
        public uint VertexReferenceCount { get; private set; }
        public uint EdgeReferenceCount { get; private set; }
        public uint ReferenceBitCount { get; private set; }
        public bool IsSingleShell { get; private set; }
        public PRCCompressedShell CompressedShell { get; private set; }
        public PRCMultipleCompressedConnex CompressedConnexes { get; private set; }
        public PRCBaseTopology[] FaceTopoData { get; private set; }
        public TopoBodyData BodyData { get; private set; }

        public PRCTopoCyrariaDataCompress() : base((uint) PRCCommonType.CyrariaDataCompress)
        {
        }

        /// <summary>
        /// With bReadUInt32 true, the type tag is consumed here and null is returned on a mismatch;
        /// pass false when the caller has already read it. Read order follows the stream.
        /// </summary>
        internal static PRCTopoCyrariaDataCompress Create(PRCReader stream, PRCTopoContext ctx, bool bReadUInt32 = true)
        {
            if (bReadUInt32 && (PRCCommonType) stream.ReadUnsignedInteger(null) != PRCCommonType.CyrariaDataCompress)
            {
                return null;
            }

            stream.Indent("TopoCyrariaDataCompress");
            var pNew = new PRCTopoCyrariaDataCompress();
            pNew.ReadBase(stream, ctx);
            pNew.CompressedTolerance = stream.ReadDouble("CompressedTolerance");
            // The bit width is read first, and it sets how many bits each of the two reference
            // counts below takes.
            pNew.ReferenceBitCount = stream.ReadNumberOfBitsThenUnsignedInteger("ReferenceBitCount");
            pNew.VertexReferenceCount = stream.ReadUnsignedIntegerWithVariableBitNumber(pNew.ReferenceBitCount,
                "VertexReferenceCount");
            pNew.EdgeReferenceCount = stream.ReadUnsignedIntegerWithVariableBitNumber(pNew.ReferenceBitCount,
                "EdgeReferenceCount");
            // BodyData is set up before the shell data is read, and pNew is passed to the shell
            // readers, so they receive a body whose BodyData is already filled. The counts are
            // narrowed from uint to int here.
            pNew.BodyData = new TopoBodyData(ctx, pNew.CompressedTolerance, pNew.ReferenceBitCount,
                (int) pNew.VertexReferenceCount, (int) pNew.EdgeReferenceCount);
            pNew.IsSingleShell = stream.ReadBoolean("IsSingleShell");
            uint faceCount = 0;
            // Only one of CompressedShell and CompressedConnexes is set and the other stays null;
            // BuildPart takes the same branch from IsSingleShell.
            if (pNew.IsSingleShell)
            {
                pNew.CompressedShell = PRCCompressedShell.Create(stream, pNew);
                faceCount = pNew.CompressedShell.FaceCount;
            }
            else
            {
                pNew.CompressedConnexes = PRCMultipleCompressedConnex.Create(stream, pNew);
                faceCount = pNew.CompressedConnexes.TotalFaceCount;
            }

            stream.WriteString("faceCount: " + faceCount);
            // If reading a face entry throws, the message goes to the console and the remaining
            // entries stay null. The partly read body is still returned.
            try
            {
                pNew.FaceTopoData = new PRCBaseTopology[faceCount];

                for (var i = 0; i < faceCount; i++)
                {
                    pNew.FaceTopoData[i] = PRCBaseTopology.Create(stream);
                }
            }
            catch (Exception e)
            {
                Console.WriteLine("caught in topobrepdatacompress: " + e.Message);
            }

            stream.Dedent("TopoCyrariaDataCompress");
            return pNew;
        }

        internal override APart3D BuildPart(Part3DData pData, APRCRepresentationItem pParentRI,
            PRCProductOccurrence pParentPO)
        {
            var name = pData.Name;
            if (name == null)
            {
                name = (BaseTopology != null && BaseTopology.Name != null) ? BaseTopology.Name : "node";
            }

            var id = name + "." + pParentRI.getID() + pParentPO.getID();

            if (mesh != null)
            {
                // Reuse path: the cached mesh is shared, and each cached shader is passed through
                // pos() into a new list.
                var lsSl = shaderList.Select(sl => sl.pos()).ToList();
                var lsPgpList = new List<APart3D>(1)
                {
                    new Part3DMesh(pData.ParentAnnotation, name, id, mesh, pData.ParentTransform, ModelVisible.Front, lsSl)
                };
                return new Part3DGroup(pData.ParentDevice, pData.ParentAnnotation, name, id, lsPgpList,
                    pData.ParentTransform);
            }

            var mi = new MeshInformation(Context.Tolerance);
            if (IsSingleShell)
            {
                CompressedShell.BuildMeshes(mi, pData);
            }
            else
            {
                CompressedConnexes.BuildMeshes(mi, pData);
            }

            var m = mi.BuildMesh(pData.ParentDevice);
            // A null mesh leaves the cache empty, so the next call builds again from the
            // compressed data.
            if (m == null)
            {
                return null;
            }

            mesh = m;
            shaderList = mi.ShaderList;
            var lsPgp = new List<APart3D>(1)
            {
                new Part3DMesh(pData.ParentAnnotation, name, id, m, pData.ParentTransform, ModelVisible.Front,
                    mi.ShaderList)
            };
            return new Part3DGroup(pData.ParentDevice, pData.ParentAnnotation, name, id, lsPgp, pData.ParentTransform);
        }
    }
}
