/*
 * Reads an uncompressed topological body of type CyrariaData from a PRC stream and turns it into a
 * renderable 3D part. Create reads an optional type tag, the base body fields, a counted list of
 * connex entities each linked back to this body, and a bounding box when BBBehavior is positive.
 * BuildPart asks every connex to add its geometry to one MeshInformation and builds a single
 * device mesh from it. It keeps that mesh and its shader list so later calls reuse them.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using DradeZa.PDFGraphics3D;
using Mirilix.PRC.Types.ASM;
using Mirilix.PRC.Types.CADBASE;
using Mirilix.PRC.Types.CADKERNEL;
using Mirilix.PRC.Types.NURBSSURFACE;
using Mirilix.PRC.Types.RI;
using SlimDX.Direct3D9;

#endregion

namespace Mirilix.PRC.Types.Topology
{
    public class PRCTopoCyrariaData : APRCTopoBody
    {
        /// <summary>
        /// Device mesh built by the first successful BuildPart call; while it is null, BuildPart
        /// rebuilds it from ConnexEntities.
        /// </summary>
        private Mesh mesh;

        private List<Shader3D> shaderList;
        public uint ConnexEntityCount { get; private set; }
        public PRCTopoConnex[] ConnexEntities { get; private set; }
        public PRCBoundingBox BoundingBox { get; private set; }

        public PRCTopoCyrariaData() : base((uint) PRCCommonType.CyrariaData)
        {
            ConnexEntityCount = 0;
            ConnexEntities = null;
            BoundingBox = null;
        }

        /// <summary>
        /// When bReadUInt32 is true, the type tag is read here and null is returned if it is not
        /// CyrariaData, with the tag already consumed; pass false when the caller has already read
        /// the tag. Fields are read in stream order, so the steps below cannot be reordered.
        /// </summary>
        internal static PRCTopoCyrariaData Create(PRCReader stream, PRCTopoContext ctx, bool bReadUInt32 = true)
        {
            if (bReadUInt32 && (PRCCommonType) stream.ReadUnsignedInteger(null) != PRCCommonType.CyrariaData)
            {
                return null;
            }

            stream.Indent("TopoCyrariaData");
            var pNew = new PRCTopoCyrariaData();
            pNew.ReadBase(stream, ctx);
            pNew.ConnexEntityCount = stream.ReadUnsignedInteger("ConnexEntityCount");
            var connexEntities = new List<PRCTopoConnex>();
            for (var i = 0u; i < pNew.ConnexEntityCount; i++)
            {
                var connex = (PRCTopoConnex) PRCPtrTopology.Create(stream, ctx);
                // Each connex keeps a reference back to the body that owns it.
                connex.SetCyrariaData(pNew);
                connexEntities.Add(connex);
            }

            pNew.ConnexEntities = connexEntities.ToArray();

            // The bounding box is in the stream only when BBBehavior is positive; otherwise
            // BoundingBox stays null.
            if (pNew.BBBehavior > 0)
            {
                pNew.BoundingBox = PRCBoundingBox.Read(stream);
            }

            stream.Dedent("TopoCyrariaData");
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

            // The RI and PO ids are joined with no separator between them, so name node with ids 3
            // and 7 gives node.37.
            var id = name + "." + pParentRI.getID() + pParentPO.getID();

            // Reuse path: the cached mesh is shared, and each cached shader is passed through
            // pos() into a new list.
            if (mesh != null)
            {
                var lsSl = new List<Shader3D>(shaderList.Count);
                foreach (var sl in shaderList)
                {
                    lsSl.Add(sl.pos());
                }

                var lsPgpList = new List<APart3D>(1)
                {
                    new Part3DMesh(pData.ParentAnnotation, name, id, mesh, pData.ParentTransform, ModelVisible.Front, lsSl)
                };
                return new Part3DGroup(pData.ParentDevice, pData.ParentAnnotation, name, id, lsPgpList,
                    pData.ParentTransform);
            }

            var mi = new MeshInformation(Context.Tolerance);
            foreach (var connex in ConnexEntities)
            {
                connex.BuildMeshes(mi, pData);
            }

            var m = mi.BuildMesh(pData.ParentDevice);
            // Nothing is cached when no mesh comes out, so a later call tries the build again.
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
