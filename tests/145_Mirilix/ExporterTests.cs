using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.Colors;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Microsoft.Win32;
using Mirilix.AcadAddin;
using Mirilix.AcadAddin.Dialogs;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.GUI;
using Xunit;

namespace Mirilix.Tests.AcadAddin
{
    // The add-in's 3D export (145's Exporter), as the BSIU3D command runs it once the licence check and the save
    // dialog are past: the progress form runs the export on a worker thread; the model space of the active drawing
    // becomes a U3D file (meshes, their layer groups, materials, lights and the current view as a camera).
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class ExporterTests
    {
        private static string SettingsKey => @"Software\Mirilix Software\"
            + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Plugins\AutoCAD";

        private sealed class Drawing
        {
            public Database Db = new Database();
            public Document Document;
            public BlockTableRecord ModelSpace = new BlockTableRecord { Name = BlockTableRecord.ModelSpace };
            public ObjectId Walls;
            public ViewportTableRecord Viewport = new ViewportTableRecord { Name = "*Active" };

            public Drawing()
            {
                var concrete = Db.AddObject(new Material { Name = "Concrete" });
                var layers = new LayerTable();
                Db.LayerTableId = Db.AddObject(layers);
                Walls = Db.AddObject(new LayerTableRecord { Name = "Walls", MaterialId = concrete, Color = Color.FromRgb(0, 128, 255) });
                layers.Records["Walls"] = Walls;
                Db.ViewTableId = Db.AddObject(new ViewTable());
                Db.CurrentSpaceId = Db.AddObject(ModelSpace);
                Document = Application.DocumentManager.Add(Db, "tower.dwg");
                Document.Editor.ActiveViewportId = Db.AddObject(Viewport);
            }

            public ObjectId ByLayerMaterial() => Db.AddObject(new Material { Name = "ByLayer" });

            public void Add(Entity entity) => ModelSpace.Entities.Add(Db.AddObject(entity));
        }

        // A slab as a polyface mesh: it explodes into two faces sharing an edge.
        private static PolyFaceMesh Slab(Drawing d)
        {
            var slab = new PolyFaceMesh { Layer = "Walls", LayerId = d.Walls, MaterialId = d.ByLayerMaterial() };
            slab.ExplodedPieces.Add(new Face(new Point3d(0, 0, 0), new Point3d(4, 0, 0), new Point3d(4, 3, 0), new Point3d(0, 3, 0)));
            slab.ExplodedPieces.Add(new Face(new Point3d(4, 0, 0), new Point3d(4, 0, 2), new Point3d(4, 3, 2), new Point3d(4, 3, 0)));
            return slab;
        }

        private static bool Export(Drawing d, string fileName, Command command = Command.U3D)
        {
            bool cancelled = true;
            using (FormProgressAcad.ProgressShow(null, state =>
            {
                var callback = (IProgressCallback)state;
                try
                {
                    callback.Begin(0, 100);
                    cancelled = new Exporter(d.Db, d.Document.Editor, new Vector3d(1, 1, 1), fileName, command, callback).Run();
                }
                finally
                {
                    callback.End();
                }
            }, "U3D"))
            { }
            return cancelled;
        }

        private static string Written(string fileName) => Encoding.ASCII.GetString(File.ReadAllBytes(fileName));

        [Fact]
        public void AMeshOnALayer_IsWrittenToTheU3DFileWithItsGroupMaterialLightAndView()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            var d = new Drawing();
            d.Add(Slab(d));
            var fileName = Path.Combine(Path.GetTempPath(), "g20-tower-" + Guid.NewGuid().ToString("N") + ".u3d");

            try
            {
                Assert.False(Export(d, fileName));

                var u3d = Written(fileName);
                Assert.StartsWith("U3D\0", u3d);
                Assert.Contains("PolyFaceMesh", u3d);
                Assert.Contains("Walls", u3d);
                Assert.Contains("Concrete", u3d);
                Assert.Contains("Default light 0", u3d);
                Assert.DoesNotContain("Default light 1", u3d);
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        // With the viewport's default lighting off, the viewport's sun lights the scene instead, when it is on.
        [Fact]
        public void WithDefaultLightingOff_TheSunIsWrittenOnlyWhenItIsOn()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            var fileName = Path.Combine(Path.GetTempPath(), "g20-sun-" + Guid.NewGuid().ToString("N") + ".u3d");
            try
            {
                foreach (var sunOn in new[] { true, false })
                {
                    File.Delete(fileName);
                    var d = new Drawing();
                    d.Viewport.DefaultLightingOn = false;
                    d.Viewport.SunId = d.Db.AddObject(new Sun { IsOn = sunOn, SunColor = Color.FromRgb(255, 240, 200) });
                    d.Add(Slab(d));

                    Assert.False(Export(d, fileName));

                    var u3d = Written(fileName);
                    Assert.Contains("PolyFaceMesh", u3d);
                    Assert.DoesNotContain("Default light", u3d);
                    Assert.Equal(sunOn, u3d.Contains("Sun"));
                }
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        // With the polyline setting off, curves are dropped before the export; with it on, a line becomes a line set.
        [Fact]
        public void ALine_IsExportedOnlyWhenThePolylineSettingIsOn()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            var fileName = Path.Combine(Path.GetTempPath(), "g20-edge-" + Guid.NewGuid().ToString("N") + ".u3d");
            try
            {
                foreach (var exportPolylines in new[] { false, true })
                {
                    File.Delete(fileName);
                    Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
                    new ThreeDSettings { ExportPolyLines = exportPolylines }.Save();
                    var d = new Drawing();
                    d.Viewport.DefaultLightingType = DefaultLightingType.TwoDistantLights;
                    d.Add(Slab(d));
                    d.Add(new Line(new Point3d(0, 0, 0), new Point3d(0, 0, 5)) { Layer = "Walls", LayerId = d.Walls, MaterialId = d.ByLayerMaterial() });

                    Assert.False(Export(d, fileName));

                    var u3d = Written(fileName);
                    Assert.Contains("PolyFaceMesh", u3d);
                    Assert.Contains("Default light 1", u3d);
                    Assert.Equal(exportPolylines, u3d.Contains("LINE Walls"));
                }
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
                File.Delete(fileName);
            }
        }

        // The polyline setting holds inside blocks too: with it off, a line that a block reference explodes into is dropped.
        [Fact]
        public void ALineInsideABlock_IsDroppedWhenThePolylineSettingIsOff()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            var fileName = Path.Combine(Path.GetTempPath(), "g20-block-" + Guid.NewGuid().ToString("N") + ".u3d");
            try
            {
                Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
                new ThreeDSettings { ExportPolyLines = false }.Save();
                var d = new Drawing();
                var core = new BlockReference { Name = "Core", Layer = "Walls", LayerId = d.Walls, MaterialId = d.ByLayerMaterial() };
                core.ExplodedPieces.Add(Slab(d));
                core.ExplodedPieces.Add(new Line(new Point3d(0, 0, 0), new Point3d(0, 0, 5)) { Layer = "Walls", LayerId = d.Walls, MaterialId = d.ByLayerMaterial() });
                d.Add(core);

                Assert.False(Export(d, fileName));

                var u3d = Written(fileName);
                Assert.Contains("PolyFaceMesh", u3d);
                Assert.DoesNotContain("Line", u3d);   // a block's parts are named by their type
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
                File.Delete(fileName);
            }
        }

        // Two block references inside a block: each one's face is a child of its own reference's node, and none is
        // left to a layer group of faces.
        [Fact]
        public void FacesOfTwoNestedBlocks_AreEachUnderTheirOwnBlock()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            var fileName = Path.Combine(Path.GetTempPath(), "g20-nested-" + Guid.NewGuid().ToString("N") + ".u3d");
            try
            {
                var d = new Drawing();
                var core = new BlockReference { Name = "Core", Layer = "Walls", LayerId = d.Walls, MaterialId = d.ByLayerMaterial() };
                foreach (var (name, z) in new[] { ("North", 0), ("South", 5) })
                {
                    var wing = new BlockReference { Name = name, Layer = "Walls", LayerId = d.Walls, MaterialId = d.ByLayerMaterial() };
                    wing.ExplodedPieces.Add(new Face(new Point3d(0, 0, z), new Point3d(4, 0, z), new Point3d(4, 3, z), new Point3d(0, 3, z))
                        { Layer = "Walls", LayerId = d.Walls, MaterialId = d.ByLayerMaterial() });
                    core.ExplodedPieces.Add(wing);
                }
                d.Add(core);

                Assert.False(Export(d, fileName));

                var u3d = Written(fileName);
                Assert.Contains("South Walls", u3d);
                Assert.DoesNotContain("FACE Walls", u3d);
            }
            finally
            {
                File.Delete(fileName);
            }
        }

        // The clipboard command exports to a U3D file that the add-in then puts on the clipboard: the file is written
        // as for the U3D command, with no error box.
        [Fact]
        public void TheClipboardCommand_WritesItsU3DFile()
        {
            if (UtilitiesFactory.Worker == null) Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            Registry.CurrentUser.DeleteSubKeyTree(SettingsKey, false);
            var fileName = Path.Combine(Path.GetTempPath(), "g20-clip-" + Guid.NewGuid().ToString("N") + ".u3d");
            var boxes = 0;
            var answer = new System.Windows.Forms.Timer { Interval = 200 };
            answer.Tick += (s, e) =>
            {
                foreach (var box in System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>()
                    .Where(f => f.GetType().Name == "MessageBoxForm").ToList())
                {
                    boxes++;
                    box.BeginInvoke(new Action(box.Close));
                }
            };
            try
            {
                var d = new Drawing();
                d.Add(Slab(d));
                answer.Start();
                Assert.False(Export(d, fileName, Command.Clipboard));
                answer.Stop();

                Assert.Equal(0, boxes);
                Assert.StartsWith("U3D\0", Written(fileName));
            }
            finally
            {
                answer.Dispose();
                File.Delete(fileName);
            }
        }
    }
}
