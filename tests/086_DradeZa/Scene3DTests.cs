using System.Collections.Generic;
using System.IO;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Dependencies;
using DradeZa.PDFGraphics3D.Rendering;
using DradeZa.PDFGraphics3D.Scene;
using DradeZa.PDFGraphics3D.U3D;
using DradeZa.PDFTypes;
using DradeZa.Util._3D;
using Mirilix.Core.Graphics;
using Mirilix.Core.NORTEVEX;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Windows.Utilities.Dependencies;
using Xunit;

namespace Mirilix.Tests.Part086
{
    public class Scene3DTests
    {
        /// <summary>
        /// A square view above the resolution limit is clamped to the limit on both sides.
        /// </summary>
        [Fact]
        public void LargeSquareViewIsClampedToTheResolutionLimit()
        {
            A3DRenderer.AdjustWidthHeight(4000, 4000, out int width, out int height);

            Assert.Equal(3000, width);
            Assert.Equal(3000, height);
        }

        /// <summary>
        /// A scene without a part tree finds no group node.
        /// </summary>
        [Fact]
        public void SceneWithoutPartTreeFindsNoGroupNode()
        {
            var scene = new SceneData(null, null, null);

            Assert.Null(scene.FindGroupNode("Part1"));
        }

        // A new document with one blank page holding an empty 3D markup.
        private static Annotation3D NewAnnotation3D()
        {
            WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            Document doc = new Documents().CreateNewDocument();
            doc.TransactionStart("3D", DocTransRebuildEnum.doc, null);
            doc.Pages.Insert(0, 400f, 300f, 1, Page.PageStyleEnum.Blank, null, ImageTypeEnum.None);
            var annotation = (Annotation3D)doc.DocCatalog.Pages[0].Annotations.Add(AnnotationTypeEnu.ThreeD, null);
            doc.TransactionEnd();
            return annotation;
        }

        /// <summary>
        /// A view node whose name is a Unicode text string is keyed by the decoded name.
        /// </summary>
        [Fact]
        public void AViewNodeNamedInUnicodeIsKeyedByTheDecodedName()
        {
            var view = DradeZa.PDFGraphics3D.View3D.CreateFromDictString(NewAnnotation3D(), "<< /XN (Front) /NA [ << /N <FEFF0057006800650065006C> >> ] >>");

            Assert.Equal(new[] { "Wheel" }, view.ViewNodeDict.Keys);
        }

        /// <summary>
        /// A point of a U3D point set that has no colour of its own is drawn in the set's colour
        /// (black without shaders), not in the colour of the point before it.
        /// </summary>
        [Fact]
        public void APointWithoutItsOwnColourTakesThePointSetsColour()
        {
            var annotation = NewAnnotation3D();

            var file = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            var pointSet = U3DBlockPointSet.GetDefault(file);
            // point 0 red, point 1 without a diffuse colour
            new U3DBlockPointSetContinuation(pointSet, "Points", new[] { new BBVector3(0, 0, 0), new BBVector3(1, 0, 0) }, new[] { new BBColor4(1f, 0f, 0f) });
            pointSet.Points[1].HasDiffuse = false;

            var builder = new U3DBuilder(file, new NullRenderer(annotation.Scene), annotation);
            var part = (Part3DPoint)Internals.Call(builder, "PointSet_BuildPart", pointSet, U3DBlock.ModelVisible.Front, null);

            // the display colour averages the points: red and black
            Assert.Equal(0.5f, part.GetDisplayColor().Value.Red);
        }

        /// <summary>
        /// A line strip of three points that a section plane cuts is exported as its two segments,
        /// the cut one ending at the plane.
        /// </summary>
        [Fact]
        public void ACutLineStripIsExportedSegmentBySegment()
        {
            var annotation = NewAnnotation3D();
            var renderer = new NullRenderer(annotation.Scene);
            var strip = new[] { new PositionColored(new BBVector3(0, 0, 1), BBColor.Red), new PositionColored(new BBVector3(0, 0, -1), BBColor.Red), new PositionColored(new BBVector3(1, 0, -1), BBColor.Red) };
            SceneNode node = new Part3DLines(renderer, "Strip", strip, ModelVisible.FrontAndBack, true).CreateParentNode(BBMatrix44.Identity);
            // the plane z = 0, keeping z <= 0
            var plane = new SectionPlane(null, new BBVector3(0, 0, 0), 0);

            U3DFile file = U3DFileBuilder.Build(new List<SceneNode> { node }, new List<SectionPlane> { plane }, null, null, out _);

            var lineSet = (U3DBlockLineSet)file.ModelResourcePalette["Strip"];
            Assert.Equal(new[] { new BBVector3(0, 0, 0), new BBVector3(0, 0, -1), new BBVector3(0, 0, -1), new BBVector3(1, 0, -1) }, lineSet.Positions);
        }

        /// <summary>
        /// A part rename kept in the document's transaction record is read back as the same rename.
        /// </summary>
        [Fact]
        public void APartRenameIsReadBackFromTheTransactionRecord()
        {
            var annotation = NewAnnotation3D();
            Document doc = annotation.Document;
            var written = new MemoryStream();
            new U3DDocumentTransactionItem(new U3DPartNameEdit("Part1", "Wheel"), annotation.Scene).WriteData(null, new TransactionWriter(written));

            var item = ADocumentTransactionItem.ReadRedo(doc, new BinaryReader(new MemoryStream(written.ToArray())));

            var rewritten = new MemoryStream();
            Assert.IsType<U3DDocumentTransactionItem>(item).WriteData(null, new TransactionWriter(rewritten));
            Assert.Equal(written.ToArray(), rewritten.ToArray());
        }
    }
}
