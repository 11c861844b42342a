using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Form = System.Windows.Forms.Form;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Clash;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;
using NavisworksExportBIM;
using NavisworksExportBIM.Config;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Mirilix.Tests.NavisworksExportBim
{
    [Collection("Navisworks host")]
    public class BimDataExportTests
    {
        private sealed class Partition : InwOaPartition2
        {
            public string ObjectName => "partition";
            public int AngularUnits => 0;
        }

        // Plays the host's COM state: only the model's angular units are read.
        private sealed class State : InwOpState10
        {
            public string ObjectName => "state";
            public InwOaPartition CurrentPartition => new Partition();
            public InwOpView CurrentView => throw new NotSupportedException();
            public object ObjectFactory(nwEObjectType type, object arg1, object arg2) => throw new NotSupportedException();
            public InwOpPluginsColl Plugins() => throw new NotSupportedException();
            public InwOaPropertyVec GetIOPluginOptions(string pluginName) => throw new NotSupportedException();
            public void DriveIOPlugin(string pluginName, string fileName, InwOaPropertyVec options) => throw new NotSupportedException();
        }

        private static ModelItem Element(string name, string type, params DataProperty[] more)
        {
            var item = new ModelItem
            {
                DisplayName = name, ClassName = "Solid",
                Geometry = new ModelGeometry { ActiveColor = new ModelColor(1, 0, 0), ActiveTransparency = 0 }
            };
            var cat = new PropertyCategory("LcOaNode", "Item");
            cat.Properties.Add(new DataProperty("Name", "Name", VariantData.FromDisplayString(name)));
            cat.Properties.Add(new DataProperty("Layer", "Layer", VariantData.FromDisplayString("L1")));
            cat.Properties.Add(new DataProperty("Type", "Type", VariantData.FromDisplayString(type)));
            cat.Properties.Add(new DataProperty("GUID", "GUID", VariantData.FromDisplayString(item.InstanceGuid.ToString())));
            cat.Properties.AddRange(more);
            item.PropertyCategories.Add(cat);
            return item;
        }

        [Fact]
        public void GenerateBimData_WritesTheModelsJsonFilesAndItsGlb()
        {
            // Plays the host: a Revit model on one level with a wall and a duct that clash.
            var file = new ModelItem { DisplayName = "house.rvt", ClassName = "File", ClassDisplayName = "File", HasModel = true, Box = new BoundingBox3D(new Point3D(0, 0, 0), new Point3D(10, 10, 3)) };
            var fileCat = new PropertyCategory("LcOaNode", "Item");
            fileCat.Properties.Add(new DataProperty("LcOaSceneBaseUserName", "Name", VariantData.FromDisplayString("house.rvt")));
            fileCat.Properties.Add(new DataProperty("LcOaNodeCreator", "Creator", VariantData.FromDisplayString("Revit")));
            fileCat.Properties.Add(new DataProperty("Type", "Type", VariantData.FromDisplayString("File")));
            fileCat.Properties.Add(new DataProperty("Source File Name", "Source File Name", VariantData.FromDisplayString("house.rvt")));
            file.PropertyCategories.Add(fileCat);
            var wall = Element("Wall 1", "Basic Wall", new DataProperty("Length", "Length", VariantData.FromDoubleLength(12.5)));
            var duct = Element("Duct 1", "Round Duct");
            file.AddChild(wall);
            file.AddChild(duct);
            var root = new ModelItem { ClassName = "Root" };
            root.AddChild(file);

            var document = new Document();
            document.Models.Add(new Model(root));
            document.Grids.ActiveSystem = new GridSystem();
            document.Grids.ActiveSystem.Levels.Add(new GridLevel("L1", 0));
            var clash = new ClashResult { DisplayName = "Clash1", Item1 = wall, Item2 = duct, Center = new Point3D(1, 2, 1) };
            var test = new ClashTest { DisplayName = "Walls vs ducts" };
            test.Children.Add(clash);
            document.GetClash().TestsData.Tests.Add(test);
            Application.ActiveDocument = document;
            ComApiBridge.Converter = items => new Navisworks3DProcessorTests.Selection(items.Count);
            ComApiBridge.State = new State();

            var config = new PluginConfig
            {
                UseBimProperties = true,
                Disciplines = new List<Discipline>
                {
                    new Discipline { Name = "Architectural", ElementCategories = new List<string> { "Wall" } },
                    new Discipline { Name = "MEP", ElementCategories = new List<string> { "Duct" } }
                },
                BuildingOutlinesCategories = new List<string>()
            };
            string dir = Path.Combine(Path.GetTempPath(), "bimexport-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(dir, "3d"));
            using (var hostWindow = new Form())
            {
                Application.Gui.MainWindow = hostWindow;
                try
                {
                    var generator = new BIMDataGenerator(new List<string> { clash.Guid.ToString() }, dir, document, config,
                        "House", "house.nwd", "p1", "m1", new Dictionary<string, string> { { "Basic Wall", "IfcWall" } },
                        new List<string> { "Architectural", "MEP" });
                    generator.GenerateBimData(3000, 0);

                    // Each object's one triangle: three positions in its mesh.
                    Assert.All(SharpGLTF.Schema2.ModelRoot.Load(Path.Combine(dir, "3d", "m1.glb")).LogicalAccessors, a => Assert.Equal(3, a.Count));
                    var model = JObject.Parse(File.ReadAllText(Path.Combine(dir, "model.json")));
                    Assert.Equal("House", (string)model["Name"]);
                    Assert.Equal("L1", (string)model["Levels"][0]["Name"]);
                    Assert.Equal("house.rvt", (string)model["ModelFiles"][0]["Name"]);
                    var objects = JArray.Parse(File.ReadAllText(Path.Combine(dir, "objects.json")));
                    Assert.Equal(new[] { "Duct 1", "Wall 1" }, objects.Select(o => (string)o["Name"]).OrderBy(n => n));
                    var wallProps = objects.Single(o => (string)o["Name"] == "Wall 1")["PropertySets"][0]["Properties"];
                    Assert.Equal("IfcWall", (string)wallProps.Single(p => (string)p["Name"] == "IfcType")["Value"]);
                    Assert.Equal("Feet", (string)wallProps.Single(p => (string)p["Name"] == "Length")["Unit"]);
                    var clashes = JArray.Parse(File.ReadAllText(Path.Combine(dir, "clashes.json")));
                    var saved = Assert.Single(clashes);                           // the clash on L1, its ends named by object id
                    Assert.Equal("L1", (string)saved["LevelName"]);
                    Assert.Contains((string)saved["ClashObject"][0], objects.Select(o => (string)o["ObjectId"]));
                    var projections = JObject.Parse(File.ReadAllText(Path.Combine(dir, "bimObjectsToProjection.json")));
                    Assert.Contains(wall.InstanceGuid.ToString(), projections.ToString());
                    Assert.True(File.Exists(Path.Combine(dir, "files.json")));
                }
                finally
                {
                    Application.Gui.MainWindow = null;
                    Directory.Delete(dir, true);
                }
            }
        }
    }
}
