using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Xunit;

namespace Mirilix.Tests.AcadAddin
{
    // The 3D export's text step (145's PreConverter): the texts of model space, lying in one plane, are exploded into
    // polylines by the host's TXTEXP command in a user coordinate system on that plane; the steps are counted so that
    // one UNDO takes them back after the export.
    public class PreConverterTests
    {
        [Fact]
        public void TextsInOnePlaneAreExplodedInTheirPlaneAndUndoneInOneGo()
        {
            var db = new Database();
            var doc = Application.DocumentManager.Add(db, "texts.dwg");
            db.AddObject(new DBText { TextString = "North", Position = new Point3d(1, 2, 0) });
            db.AddObject(new DBText { TextString = "South", Position = new Point3d(5, 2, 0) });
            db.AddObject(new Line(new Point3d(0, 0, 0), new Point3d(9, 0, 0)));
            Application.SetSystemVariable("INSUNITS", (short)1);

            var preConverter = new PreConverter(db, doc.Editor);
            Assert.True(preConverter.ExplodeDBText());
            preConverter.UndoPreConvert();

            Assert.Equal(new[] { "TXTEXP\nAll\n\n", "UNDO\n2\n\n\x1b" }, doc.SentCommands);
            var ucs = doc.Editor.CurrentUserCoordinateSystem;
            Assert.Equal((1.0, 2.0, 0.0), (ucs[0, 3], ucs[1, 3], ucs[2, 3]));
        }

        // Texts that face different ways have no one plane to explode them in: nothing is sent.
        [Fact]
        public void TextsInDifferentPlanesAreLeftAlone()
        {
            var db = new Database();
            var doc = Application.DocumentManager.Add(db, "tilted.dwg");
            db.AddObject(new DBText { TextString = "Flat" });
            db.AddObject(new DBText { TextString = "Wall", Normal = Vector3d.XAxis });

            Assert.True(new PreConverter(db, doc.Editor).ExplodeDBText());
            Assert.Empty(doc.SentCommands);
        }

        // TXTEXP works in inches: a drawing in other units is switched to inches for it and back afterwards.
        [Fact]
        public void AMillimetreDrawingIsExplodedInInchesAndSetBack()
        {
            var db = new Database();
            var doc = Application.DocumentManager.Add(db, "metric.dwg");
            db.AddObject(new DBText { TextString = "Room 1" });
            Application.SetSystemVariable("INSUNITS", (short)4);

            Assert.True(new PreConverter(db, doc.Editor).ExplodeDBText());
            Assert.Equal(new[] { "SETVAR\nINSUNITS\n1\nTXTEXP\nAll\n\nSETVAR\nINSUNITS\n4\n" }, doc.SentCommands);
        }
    }
}
