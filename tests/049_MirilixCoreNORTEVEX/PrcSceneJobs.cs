using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFTypes;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.PRC;
using Mirilix.Core.NORTEVEX.PRC.Types.Tess;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Nortevex
{
    public class PrcSceneJobs
    {
        // The engine's NullRenderer stands where a Direct3D renderer would (none runs on this
        // machine); its factory here keeps the mesh it is handed, which the device would take over.
        private sealed class KeepingFactory : NullFactory
        {
            public List<BBVector3> Vertices;
            public uint[] Indices;
            public uint[] Attributes;

            public KeepingFactory(NullRenderer pRenderer) : base(pRenderer) { }

            public override A3DMesh CreateMeshPN(List<BBVector3> pVertexList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
            {
                Vertices = pVertexList;
                Indices = pIndexBuffer;
                return base.CreateMeshPN(pVertexList, pIndexBuffer, pAttributBuffer);
            }

            public override A3DMesh CreateMeshPND(List<BBVector3> pPositionList, List<BBVector3> pNormalList, List<int> pDiffuseList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
            {
                Indices = pIndexBuffer;
                Attributes = pAttributBuffer;
                return base.CreateMeshPND(pPositionList, pNormalList, pDiffuseList, pIndexBuffer, pAttributBuffer);
            }
        }

        private sealed class KeepingRenderer : NullRenderer
        {
            public readonly KeepingFactory Kept;

            public KeepingRenderer(Scene3D pScene) : base(pScene) { Kept = new KeepingFactory(this); }

            public override A3DFactory Factory => Kept;
        }

        // The engine makes a one-page PDF whose 3D annotation holds pPrc (as 019's converter does
        // with a model file), the PDF is opened, and the annotation's Scene3D builds its parts from
        // the PRC stream through PRCSceneBuilder, here on the engine's NullRenderer.
        private static KeepingRenderer BuildScene(Stream pPrc, string pPath)
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var documents = new Documents();
            Document doc = documents.CreateNewDocument();
            doc.TransactionStart("3D", DocTransRebuildEnum.doc, null);
            doc.Pages.Insert(0, 400f, 300f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
            Page page = doc.DocCatalog.Pages[0];
            var annotation = (Annotation3D)page.Annotations.Add(AnnotationTypeEnu.ThreeD, null);
            Assert.True(annotation.SetModelData(pPrc, new BBRectangleF(0f, 0f, 400f, 300f)));
            page.Annotations.Unload(true);
            Assert.True(doc.SaveAs(pPath, Document.SaveTypeEnum.Publish, -1));
            doc.TransactionEnd();

            Document opened = documents.Open(pPath, true, out Documents.DocumentOpenResultEnu result);
            Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
            opened.Pages[0].Annotations.Load(false, true);
            Annotation3D read = Assert.Single(opened.Pages[0].Annotations.OfType<Annotation3D>());
            Assert.Equal("PRC", read.Stream3D.SubType);

            var renderer = new KeepingRenderer(read.Scene);
            Assert.True(read.Scene.InitScene(renderer, true, false));
            Assert.Equal(A3DRenderer.Load3DStatus.Ready, renderer.LoadStatus);
            Assert.Single(read.Scene.SceneData.PartTree.AllParts.OfType<Part3DMesh>());
            return renderer;
        }

        // Job: a PDF whose 3D annotation holds mesh.prc is opened and its scene built.
        [Fact]
        public void PdfWithPrcAnnotation_BuildsTheMeshIntoTheScene()
        {
            string path = Path.Combine(Path.GetTempPath(), "prc-" + Guid.NewGuid().ToString("N") + ".pdf");
            try
            {
                KeepingRenderer renderer = BuildScene(PrcFileTests.Sample("mesh.prc"), path);
                // The mesh reaches the renderer's factory as positions and normals by turns, with
                // its two triangles' corners; each drawn point stands among the positions.
                KeepingFactory kept = renderer.Kept;
                Assert.Equal(6, kept.Indices.Length);
                BBVector3[] positions = kept.Vertices.Where((v, i) => i % 2 == 0).ToArray();
                double[] expected = PrcFileTests.MeshCoordinates;
                for (int i = 0; i < 4; i++)
                {
                    Assert.Contains(positions, p => Math.Abs(p.X - expected[3 * i]) < 1e-6 && Math.Abs(p.Y - expected[3 * i + 1]) < 1e-6 && Math.Abs(p.Z - expected[3 * i + 2]) < 1e-6);
                }
            }
            finally
            {
                File.Delete(path);
            }
        }

        // Job: a PRC tessellation without normals (they are to be calculated) gets them from its
        // triangles: the triangle (0,0,0), (1,0,0), (0,1,0), counter-clockwise seen from +Z, faces +Z.
        [Fact]
        public void PrcMeshWithoutNormals_GetsNormalsFacingItsFrontSide()
        {
            string prcPath = Path.Combine(Path.GetTempPath(), "prc-" + Guid.NewGuid().ToString("N") + ".prc");
            string path = Path.ChangeExtension(prcPath, ".pdf");
            try
            {
                bool cancel = false;
                var prc = new PRCFile(PrcFileTests.Sample("mesh.prc"), ref cancel);
                List<APRCTessBase> tessellations = prc.FileStructures[0].FileStructureTessellation.Tessellations;
                tessellations[tessellations.FindIndex(t => t is PRCTess3D)] = new PRCTess3D(
                    new List<BBVector3> { new BBVector3(0, 0, 0), new BBVector3(1, 0, 0), new BBVector3(0, 1, 0) }, new[] { 0, 1, 2 });
                var written = new PRCFile(new FileSourceFactory());
                written.FileStructures.AddRange(prc.FileStructures);
                written.ModelFile.RootProductOccurrences.AddRange(prc.ModelFile.RootProductOccurrences);
                written.ModelFile.FileStructureIndexInModelFile.AddRange(prc.ModelFile.FileStructureIndexInModelFile);
                written.Write(prcPath);

                KeepingFactory kept;
                using (Stream stream = File.OpenRead(prcPath))
                {
                    kept = BuildScene(stream, path).Kept;
                }
                BBVector3[] normals = kept.Vertices.Where((v, i) => i % 2 == 1).ToArray();
                Assert.Equal(3, normals.Length);
                Assert.All(normals, n => Assert.Equal(1.0, n.Z, 6));
            }
            finally
            {
                File.Delete(prcPath);
                File.Delete(path);
            }
        }

        // Job: a PRC tessellation whose faces carry vertex colours is built by 034's Tess3DBuilder
        // (as PRCSceneBuilder calls it once it has given each face its style index) with each
        // triangle tagged with its face's style.
        [Fact]
        public void VertexColouredFacesKeepTheirOwnStyles()
        {
            var stream = new MemoryStream();
            var writer = new PRCWriter(stream);
            MethodInfo writeDouble = typeof(PRCWriter).GetMethod("WriteDouble", BindingFlags.Instance | BindingFlags.NonPublic);
            void Doubles(params double[] pValues)
            {
                writer.WriteUnsignedInteger((uint)pValues.Length);
                foreach (double value in pValues)
                {
                    writeDouble.Invoke(writer, new object[] { value });
                }
            }
            void Numbers(params uint[] pValues)
            {
                foreach (uint value in pValues)
                {
                    writer.WriteUnsignedInteger(value);
                }
            }
            void Bits(params uint[] pBits)
            {
                foreach (uint bit in pBits)
                {
                    writer.WriteBit(bit);
                }
            }
            // not calculated; four points; no faces or loops flag, normals given: one, +Z
            Bits(0);
            Doubles(0, 0, 0, 1, 0, 0, 0, 1, 0, 1, 1, 0);
            Bits(0, 0, 0);
            Doubles(0, 0, 1);
            // no wire indices; (normal, position) indices of the triangles (0,1,2) and (1,3,2)
            Numbers(0, 12, 0, 0, 0, 3, 0, 6, 0, 3, 0, 9, 0, 6);
            // two faces of one triangle each, without line attributes, wires or texture
            // coordinates, each with vertex colours (RGB, not optimized): red three times
            Numbers(2);
            for (uint face = 0; face < 2; face++)
            {
                Numbers(174, 0, 0, 0, PRCTessFace.PRC_FACETESSDATA_Triangle, 6 * face, 1, 1, 0);
                Bits(1, 0, 0);
                writer.WriteCharacter((char)255);
                writer.WriteCharacter((char)0);
                writer.WriteCharacter((char)0);
                Bits(1, 1);
            }
            // no texture coordinates
            Numbers(0);
            writer.Close();
            MethodInfo read = typeof(PRCTess3D).GetMethod("Read", BindingFlags.Static | BindingFlags.NonPublic);
            var tess = (PRCTess3D)read.Invoke(null, new object[] { new PRCReader(stream.ToArray()), false });
            tess.FaceTessellations[1].AttributeIndex = 1;

            var renderer = new KeepingRenderer(null);
            Type builderType = typeof(Annotation3D).Assembly.GetType("DradeZa.PDFGraphics3D.PRC.Tess3DBuilder");
            object builder = Activator.CreateInstance(builderType, renderer, null);
            Internals.Call(builder, "BuildMesh", tess, null);

            Assert.Equal(6, renderer.Kept.Indices.Length);
            Assert.Equal(new uint[] { 0, 1 }, renderer.Kept.Attributes);
        }
    }
}
