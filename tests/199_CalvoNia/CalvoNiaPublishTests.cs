using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Architecture;
using Autodesk.Revit.UI;
using CalvoNia.Config;
using CalvoNia.Controls;
using CalvoNia.Project;
using CalvoNia.Utils;
using Newtonsoft.Json.Linq;
using SharpGLTF.Schema2;
using Xunit;

namespace Mirilix.Tests.CalvoNia
{
    public class CalvoNiaPublishTests
    {
        const string Episode = "60f91daf-3dd7-4283-a86d-24137b73f3da";

        // The host's part: Revit starts the add-in (its ribbon panel with the publish button), then
        // the command's controller publishes a small model: a room on level 1 with a 10 x 5 ft floor.
        // The output folder goes to the orchestrator as a zip and is deleted afterwards.
        [Fact]
        public void HostStartsTheAddinAndThePublishJobSendsTheModelAsAZip()
        {
            var host = new UIControlledApplication();
            try
            {
                Assert.Equal(Result.Succeeded, new global::CalvoNia.Main().OnStartup(host));
                Assert.Equal("CalvoNia", host.Panels.Single().Name);
            }
            catch (TypeLoadException)
            {
                // under Mono the ribbon button data's WPF image types (PresentationCore) do not load
            }

            string name = "House-" + Guid.NewGuid().ToString("N");
            var doc = new Document { Title = name + ".rvt", PathName = "/models/" + name + ".rvt" };
            var level = new Level { Id = new ElementId(100), Name = "Level 1", Elevation = 0, Document = doc };
            doc.Elements[100] = level;
            doc.ActiveView = new View3D { Id = new ElementId(200), Name = "{3D}", Document = doc };
            doc.Elements[200] = doc.ActiveView;
            var floor = new Autodesk.Revit.DB.Mesh();
            floor.TriangleList.Add(new MeshTriangle { Vertices = new[] { new XYZ(0, 0, 0), new XYZ(10, 0, 0), new XYZ(10, 5, 0) } });
            floor.TriangleList.Add(new MeshTriangle { Vertices = new[] { new XYZ(0, 0, 0), new XYZ(10, 5, 0), new XYZ(0, 5, 0) } });
            var solid = new Solid { Volume = 50 };
            solid.Faces.Append(new Face { TriangulatedMesh = floor });
            var geometry = new GeometryElement();
            geometry.Items.Add(solid);
            var room = new Room
            {
                Id = new ElementId(300), Name = "Kitchen", Document = doc, LevelId = level.Id, Geometry = geometry,
                UniqueId = Episode + "-0000012c",
                Category = new Category { Id = new ElementId(BuiltInCategory.OST_Rooms), Name = "Rooms" }
            };
            doc.Elements[300] = room;

            byte[] upload = null;
            using (var orchestrator = new LocalHttpServer(request =>
            {
                using (var body = new MemoryStream()) { request.InputStream.CopyTo(body); upload = body.ToArray(); }
                return Tuple.Create(200, "{}");
            }))
            {
                WelvoDorSystem system = WelvoDorSystem.Instance;
                var revit = new Autodesk.Revit.ApplicationServices.Application { VersionNumber = "2022" };
                system.SetDocument(ref doc);
                system.SetRevitApplication(ref revit);
                system.Initialize();
                system.Config.UseAsExternalPlugin = true;
                system.Config.OrchestratorUploadURL = orchestrator.Url + "upload";
                system.Config.Disciplines = new List<Discipline> { new Discipline { Name = "Architectural", ElementCategories = new List<string> { "Rooms" } } };
                system.PluginOutputDir = Path.Combine(Path.GetTempPath(), "g19-publish-" + Guid.NewGuid().ToString("N"));

                var controller = new ExportController("p1", "Project 1", "m1", "House", new List<string> { "Architectural" },
                    DbAccessMode.OVERWRITE, new List<global::CalvoNia.Sheet.Sheet>(), global::CalvoNia.UploadType.External, null, null);
                using (var dialog = new ExportDialog(false))
                {
                    dialog.SetController(controller);
                    controller.SetView(dialog);
                    dialog.Show();
                    controller.ProcessBIMData();
                }
                Assert.Equal(new[] { "POST /upload" }, orchestrator.Seen);
                Assert.False(Directory.Exists(system.PluginOutputDir));
            }

            string zipFile = Directory.GetFiles(Path.GetTempPath(), "*_" + name + ".zip").Single();
            try
            {
                // the posted zip is the one left in the temp folder
                Assert.True(Contains(upload, File.ReadAllBytes(zipFile)));
                using (ZipArchive zip = ZipFile.OpenRead(zipFile))
                {
                    string Read(string entry) { using (var r = new StreamReader(zip.GetEntry(entry).Open())) return r.ReadToEnd(); }

                    JObject bimObject = (JObject)JArray.Parse(Read("bimObjects.json")).Single();
                    Assert.Equal("Kitchen", (string)bimObject["Name"]);
                    Assert.Equal("Level 1", (string)bimObject["LevelName"]);
                    Assert.Equal(3048.0, (double)bimObject["BoundingBox3D"]["Hx"], 1);

                    // one floor-plan projection for the level and discipline, listing the room
                    JObject modelData = JObject.Parse(Read("modelDataFiles.json"));
                    Assert.Equal("Projection_Image_Architectural_Level 1_Default.svg", (string)modelData["ProjectionImages"].Single()["Name"]);
                    JObject representations = JObject.Parse(Read("bimObjectsToProjection.json"));
                    string sourceId = WelvoDorSystem.Instance.GetGuidFromUniqueId(room.UniqueId).ToString();
                    Assert.Equal(sourceId, (string)representations["BimObjectsToProjection"].Single()["ObjectIds"].Single());
                    Assert.Equal((string)bimObject["ObjectId"], (string)JObject.Parse(Read("sourceIdsToObjectIds.json"))[sourceId]);
                    Assert.Equal("Level 1", (string)JObject.Parse(Read("model.json"))["Levels"].Single()["Name"]);

                    // the room's floor in the glb: its two triangles in feet, placed in millimetres
                    string glb = Path.Combine(Path.GetTempPath(), name + ".glb");
                    zip.GetEntry("3d/m1.glb").ExtractToFile(glb);
                    try
                    {
                        Node node = ModelRoot.Load(glb).LogicalNodes.Single();
                        Assert.Equal((string)bimObject["ObjectId"], node.Name);
                        MeshPrimitive primitive = node.Mesh.Primitives.Single();
                        Assert.Equal(6, primitive.GetVertexAccessor("POSITION").Count);
                        // the room's default colour is opaque
                        Assert.Equal(1f, primitive.Material.FindChannel("BaseColor").Value.Parameter.W);
                        Assert.Equal(304.8f, node.LocalMatrix.M11, 2);
                    }
                    finally { File.Delete(glb); }
                }
            }
            finally { File.Delete(zipFile); }
        }

        static bool Contains(byte[] data, byte[] part)
        {
            for (int i = 0; i + part.Length <= data.Length; i++)
            {
                int k = 0;
                while (k < part.Length && data[i + k] == part[k]) k++;
                if (k == part.Length) return true;
            }
            return false;
        }
    }
}
