using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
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

            public KeepingFactory(NullRenderer pRenderer) : base(pRenderer) { }

            public override A3DMesh CreateMeshPN(List<BBVector3> pVertexList, uint[] pIndexBuffer, uint[] pAttributBuffer = null)
            {
                Vertices = pVertexList;
                Indices = pIndexBuffer;
                return base.CreateMeshPN(pVertexList, pIndexBuffer, pAttributBuffer);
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
    }
}
