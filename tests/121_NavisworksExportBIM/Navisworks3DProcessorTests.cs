extern alias Nav2014;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;
using NavisworksExportBIM.Config;
using Nav2014::NavisworksRibbon2014.U3D;
using Xunit;

namespace Mirilix.Tests.NavisworksExportBim
{
    /// <summary>
    /// Plays Navisworks for the BIM export's geometry pass: a model tree and the COM path the host
    /// hands out for each item, whose one fragment is a triangle and an edge.
    /// </summary>
    [Collection("Navisworks host")]
    public class Navisworks3DProcessorTests
    {
        private sealed class Vertex : InwSimpleVertex
        {
            private readonly Array values = Array.CreateInstance(typeof(float), new[] { 3 }, new[] { 1 });
            public Vertex(float x, float y, float z) { values.SetValue(x, 1); values.SetValue(y, 2); values.SetValue(z, 3); }
            public string ObjectName => "vertex";
            public object coord => values;
            public object normal => null;
            public object color => null;
        }

        private sealed class Transform : InwLTransform3f
        {
            public string ObjectName => "transform";
            public object Matrix
            {
                get
                {
                    var m = Array.CreateInstance(typeof(double), new[] { 16 }, new[] { 1 });
                    for (int i = 0; i < 16; i++) m.SetValue(i % 5 == 0 ? 1.0 : 0.0, i + 1);
                    m.SetValue(4.0, 13);
                    return m;
                }
            }
        }

        private sealed class Fragment : InwOaFragment3
        {
            public string ObjectName => "fragment";
            public InwLTransform3f GetLocalToWorldMatrix() => new Transform();
            public void GenerateSimplePrimitives(nwEVertexProperty bits, InwSimplePrimitivesCB cb)
            {
                cb.Triangle(new Vertex(0, 0, 0), new Vertex(1, 0, 0), new Vertex(1, 1, 0));
                cb.Line(new Vertex(0, 0, 0), new Vertex(0, 0, 3));
            }
        }

        private sealed class Fragments : InwNodeFragsColl
        {
            public string ObjectName => "fragments";
            public int Count => 1;
            public IEnumerator GetEnumerator() { yield return new Fragment(); }
        }

        private sealed class Path : InwOaPath3
        {
            public string ObjectName => "path";
            public InwNodeFragsColl Fragments() => new Fragments();
        }

        private sealed class Paths : InwSelectionPathsColl
        {
            private readonly int count;
            public Paths(int count) { this.count = count; }
            public string ObjectName => "paths";
            public IEnumerator GetEnumerator() { for (int i = 0; i < count; i++) yield return new Path(); }
        }

        internal sealed class Selection : InwOpSelection
        {
            private readonly int count;
            public Selection(int count) { this.count = count; }
            public string ObjectName => "selection";
            public InwSelectionPathsColl Paths() => new Paths(count);
        }

        private static object NewProcessor() =>
            Internals.New(typeof(PluginConfig).Assembly, "NavisworksExportBIM.GlbExport.Navisworks3DProcessor");

        [Fact]
        public void ModelWithOneWall_GivesOneObjectWithItsTriangleEdgeAndColour()
        {
            var wall = new ModelItem
            {
                DisplayName = "Wall", ClassName = "Solid",
                Geometry = new ModelGeometry { ActiveColor = new ModelColor(0.5, 0.25, 0), ActiveTransparency = 40 }
            };
            var level = new ModelItem { DisplayName = "Level 1", ClassName = "Layer" };
            level.AddChild(wall);
            var tag = new ModelItem { DisplayName = "Tag", ClassName = "AcDbATTDEF" };
            var model = new ModelItemCollection { level, tag };
            ComApiBridge.Converter = items => new Selection(items.Count);

            var processor = NewProcessor();
            var args = new object[] { model, "", true, new ModelItemCollection(), new List<NavisworksElement>() };
            Assert.True((bool)Internals.Call(processor, "ParseChildren", args));
            var elements = (List<NavisworksElement>)args[4];
            var element = Assert.Single(elements);                       // the ATTDEF item is left out
            Assert.Same(wall, element.Item);
            Assert.Equal("Level 1", element.ParentName);                 // the level became its category

            var objects = new List<Navisworks3DObject>();
            Internals.Call(processor, "Generate3DObjects", new object[] { objects, elements });

            var obj = Assert.Single(objects);
            Assert.Equal("Wall", obj.DisplayName);
            Assert.Same(wall, obj.modelItem);
            Assert.True(obj.HasGeometry);
            Assert.Equal(Color.FromArgb(127, 63, 0), obj.ActiveColor);
            Assert.Equal(0.6f, obj.Opacity, 3);                            // 40 read as a percentage
            Assert.Equal(4.0, obj.TransformationMatrix.M41);              // placed at the fragment's origin
            Assert.Equal(3, Assert.Single(obj.Meshes).Vertices.Count);
            Assert.Single(obj.Meshes[0].Triangles);
            Assert.Equal(2, obj.Lines.Count);                             // the edge's two ends
        }

        [Fact]
        public void GetName_NumbersARepeatedName()
        {
            var processor = NewProcessor();
            Assert.Equal("Door", Internals.Call(processor, "GetName", "Door"));
            Assert.Equal("Door - 2", Internals.Call(processor, "GetName", "Door"));
            Assert.Equal("Door - 3", Internals.Call(processor, "GetName", "Door\u00e9"));   // non-ASCII is stripped first
        }
    }
}
