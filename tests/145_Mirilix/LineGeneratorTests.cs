using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.NORTEVEX.U3D.Blocks;
using Mirilix.Core.NORTEVEX.U3D.Blocks.U3DExtTypes;
using Xunit;

namespace Mirilix.Tests.AcadAddin
{
    // The 3D export's line step (145's LineGenerator): a curve of the drawing is read as a chain of points and
    // written as a U3D line set, coloured like the entity (a ByLayer entity takes its layer's colour).
    public class LineGeneratorTests
    {
        [Fact]
        public void AClosedPolylineOnARedLayerBecomesARedLineSetThatTheSceneWrites()
        {
            var db = new Database();
            var layerId = db.AddObject(new LayerTableRecord { Color = Color.FromRgb(255, 0, 0) });
            var outline = new Polyline { Closed = true, LayerId = layerId };
            outline.Vertices.AddRange(new[] { new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0), new Point3d(0, 3, 0) });

            var generator = new LineGenerator();
            var points = generator.FromEntity(outline);
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            generator.CreateLineSet(u3d, points, "Outline", 0, outline);

            var lineSet = (U3DBlockLineSet)u3d.ModelResourcePalette["Outline"];
            Assert.Equal(8u, lineSet.PositionCount);
            Assert.Equal(4u, lineSet.LineSetDescription.LineCount);
            Assert.Equal(new[] { 0.0, 4, 4, 4, 4, 0, 0, 0 }, lineSet.Positions.Select(p => p.X).ToArray());
            Assert.All(lineSet.DiffuseColors, c => Assert.Equal((1f, 0f, 0f), (c.Red, c.Green, c.Blue)));

            var written = new MemoryStream();
            u3d.WriteToStream(written);
            var empty = new MemoryStream();
            new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null).WriteToStream(empty);
            Assert.True(written.Length > empty.Length);
        }

        // An open curve has one segment less than points: no closing segment back to the start.
        [Fact]
        public void AnOpenSplineGetsNoClosingSegment()
        {
            var spline = new Spline { Color = Color.FromRgb(0, 0, 255) };
            spline.ControlPoints.AddRange(new[] { new Point3d(0, 0, 0), new Point3d(1, 2, 0), new Point3d(3, 2, 1) });

            var generator = new LineGenerator();
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            generator.CreateLineSet(u3d, generator.FromEntity(spline), "Path", 0, spline);

            var lineSet = (U3DBlockLineSet)u3d.ModelResourcePalette["Path"];
            Assert.Equal(2u, lineSet.LineSetDescription.LineCount);
            Assert.Equal(new[] { 0.0, 1, 1, 3 }, lineSet.Positions.Select(p => p.X).ToArray());
        }

        // The written scene is read back by 049's U3DFile with the line set's per-vertex colours.
        [Fact]
        public void ALineSetIsReadBackWithItsColours()
        {
            var spline = new Spline { Color = Color.FromRgb(0, 0, 255) };
            spline.ControlPoints.AddRange(new[] { new Point3d(0, 0, 0), new Point3d(1, 2, 0), new Point3d(3, 2, 1) });

            var generator = new LineGenerator();
            var u3d = new U3DFile((Mirilix.Core.Utilities.IO.IFileSourceFactory)null);
            generator.CreateLineSet(u3d, generator.FromEntity(spline), "Path", 0, spline);
            var written = new MemoryStream();
            u3d.WriteToStream(written);

            bool cancel = false;
            var read = new U3DFile(new MemoryStream(written.ToArray()), ref cancel);
            var lineSet = (U3DBlockLineSet)read.ModelResourcePalette["Path"];
            Assert.NotEmpty(lineSet.DiffuseColors);
            Assert.All(lineSet.DiffuseColors, c => Assert.Equal((0f, 0f, 1f), (c.Red, c.Green, c.Blue)));
        }
    }

    // The texture step (145's TextureGenerator) takes the texture of the one channel the material uses.
    public class TextureGeneratorTests
    {
        [Fact]
        public void AMaterialUsingSeveralChannelsTakesTheDiffuseTexture()
        {
            var material = new Material { ChannelFlags = ChannelFlags.UseDiffuse | ChannelFlags.UseBump };
            material.Diffuse.Map.Texture = new ImageFileTexture("wood.png");
            material.Bump.Texture = new ImageFileTexture("grain.png");
            Autodesk.AutoCAD.GraphicsInterface.Mapper mapper = null;

            var texture = new TextureGenerator(new Database()).GetImageTexture(material, ref mapper);

            Assert.Equal("wood.png", ((ImageFileTexture)texture).SourceFileName);
            material.ChannelFlags = ChannelFlags.UseBump;
            Assert.Equal("grain.png", ((ImageFileTexture)new TextureGenerator(new Database()).GetImageTexture(material, ref mapper)).SourceFileName);
        }
    }
}
