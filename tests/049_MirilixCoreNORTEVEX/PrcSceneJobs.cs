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

        // Job: the engine makes a one-page PDF whose 3D annotation holds mesh.prc (as 019's
        // converter does with a model file), the PDF is opened, and the annotation's Scene3D builds
        // its parts from the PRC stream through PRCSceneBuilder, here on the engine's NullRenderer.
        [Fact]
        public void PdfWithPrcAnnotation_BuildsTheMeshIntoTheScene()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            string path = Path.Combine(Path.GetTempPath(), "prc-" + Guid.NewGuid().ToString("N") + ".pdf");
            var documents = new Documents();
            try
            {
                Document doc = documents.CreateNewDocument();
                doc.TransactionStart("3D", DocTransRebuildEnum.doc, null);
                doc.Pages.Insert(0, 400f, 300f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
                Page page = doc.DocCatalog.Pages[0];
                var annotation = (Annotation3D)page.Annotations.Add(AnnotationTypeEnu.ThreeD, null);
                Assert.True(annotation.SetModelData(PrcFileTests.Sample("mesh.prc"), new BBRectangleF(0f, 0f, 400f, 300f)));
                page.Annotations.Unload(true);
                Assert.True(doc.SaveAs(path, Document.SaveTypeEnum.Publish, -1));
                doc.TransactionEnd();

                Document opened = documents.Open(path, true, out Documents.DocumentOpenResultEnu result);
                Assert.Equal(Documents.DocumentOpenResultEnu.Success, result);
                opened.Pages[0].Annotations.Load(false, true);
                Annotation3D read = Assert.Single(opened.Pages[0].Annotations.OfType<Annotation3D>());
                Assert.Equal("PRC", read.Stream3D.SubType);

                var renderer = new KeepingRenderer(read.Scene);
                Assert.True(read.Scene.InitScene(renderer, true, false));
                Assert.Equal(A3DRenderer.Load3DStatus.Ready, renderer.LoadStatus);
                Assert.Single(read.Scene.SceneData.PartTree.AllParts.OfType<Part3DMesh>());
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
    }
}
