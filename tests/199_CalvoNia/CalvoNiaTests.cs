using System;
using System.Collections.Generic;
using System.IdentityModel.Tokens.Jwt;
using System.IO;
using System.Security.Claims;
using Authentication;
using Autodesk.Revit.DB;
using CalvoNia.Config;
using CalvoNia.Sheet;
using Xunit;

namespace Mirilix.Tests.CalvoNia
{
    public class CalvoNiaTests
    {
        static (Document, List<SheetMetadata>) Sheets(params (int id, string number, string name)[] sheets)
        {
            var doc = new Document();
            var list = new List<SheetMetadata>();
            foreach (var s in sheets)
            {
                var vs = new ViewSheet { Id = new ElementId(s.id), Name = s.name, SheetNumber = s.number, ViewType = ViewType.DrawingSheet, Document = doc };
                doc.Elements[s.id] = vs;
                list.Add(new SheetMetadata { SheetNumber = s.number, SheetName = s.name, ViewSheet = vs });
            }
            return (doc, list);
        }

        [Fact]
        public void ExportsEachSheetAsAnImageNamedByItsEscapedTitle()
        {
            string dir = Path.Combine(Path.GetTempPath(), "g19-sheets-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var (doc, sheets) = Sheets((11, "A-101", "Plan/Level 1"), (12, "A-102", "Roof"));
                new SheetsImageExporter().ExportSheetsToImages(doc, sheets, dir);
                var names = new List<string>(Directory.GetFiles(dir)).ConvertAll(Path.GetFileName);
                names.Sort(StringComparer.Ordinal);
                Assert.Equal(new[] { "A-101 - Plan-Level 1.png", "A-102 - Roof.png" }, names);
            }
            finally { Directory.Delete(dir, true); }
        }

        [Fact]
        public void TwoSheetsWithTheSameEscapedTitleStopTheExport()
        {
            string dir = Path.Combine(Path.GetTempPath(), "g19-sheets-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                var (doc, sheets) = Sheets((21, "A-1", "a-b"), (22, "A-1", "a/b"));
                Assert.ThrowsAny<IOException>(() => new SheetsImageExporter().ExportSheetsToImages(doc, sheets, dir));
            }
            finally { Directory.Delete(dir, true); }
        }

        // The sheets' PDF export: each selected sheet goes to Revit's own PDF export alone, into the
        // output folder, under its escaped title.
        [Fact]
        public void PrintsEachSheetThroughRevitsPdfExportUnderItsEscapedTitle()
        {
            var (doc, sheets) = Sheets((31, "A-101", "Plan/Level 1"), (32, "A-102", "Roof"));

            new SheetsPrintManager().PrintSheets(doc, sheets, "/tmp/out");

            Assert.Equal(2, doc.PdfExports.Count);
            Assert.All(doc.PdfExports, e => Assert.Equal("/tmp/out", e.Folder));
            Assert.Equal("A-101 - Plan-Level 1", doc.PdfExports[0].FileName);
            Assert.Equal(new[] { new ElementId(31) }, doc.PdfExports[0].ViewIds);
            Assert.Equal("A-102 - Roof", doc.PdfExports[1].FileName);
        }

        // The sheets list of the publish window: printable sheets only, sorted by title; a sheet with a
        // floor plan placed on it is connected to the model and labelled by its viewport.
        [Fact]
        public void LoadsPrintableSheetsSortedAndConnectsThoseShowingAPlanToTheModel()
        {
            var (doc, sheets) = Sheets((41, "A-102", "Sections"), (42, "A-101", "Ground floor"), (43, "X-1", "Draft"));
            sheets[2].ViewSheet.CanBePrinted = false;
            var plan = new ViewPlan { Id = new ElementId(50), Name = "Level 0", ViewType = ViewType.FloorPlan, Document = doc };
            var viewport = new Viewport { Id = new ElementId(51), ViewId = plan.Id, SheetId = sheets[1].ViewSheet.Id, Document = doc };
            viewport.BuiltInParameters[BuiltInParameter.VIEWPORT_SHEET_NUMBER] = new Parameter { Value = "1" };
            viewport.BuiltInParameters[BuiltInParameter.VIEWPORT_VIEW_NAME] = new Parameter { Value = "Level 0" };
            doc.Elements[50] = plan;
            doc.Elements[51] = viewport;
            sheets[1].ViewSheet.PlacedViewIds.Add(plan.Id);
            sheets[1].ViewSheet.ViewportIds.Add(viewport.Id);

            List<Sheet> loaded = SheetsLoader.GetSheetsForModel(doc);

            Assert.Equal(new[] { "A-101 - Ground floor", "A-102 - Sections" }, loaded.ConvertAll(l => l.Title));
            Assert.Equal("Yes", loaded[0].WillBeConnectedToBIMYesNo);
            Assert.Equal("Model", loaded[0].SheetType);
            Assert.Equal("1 - Level 0", loaded[0].ConnectedDrawingLabel);
            Assert.Equal("No", loaded[1].WillBeConnectedToBIMYesNo);
            Assert.Equal("Other", loaded[1].SheetType);
        }

        // Sheet to sheet image, as the drawings' connections are placed: sheet feet become 72-dpi image
        // points with y running down from the sheet's top edge.
        [Fact]
        public void SheetPointsLandOnTheSheetImageAtSeventyTwoDpiWithYDown()
        {
            var sheet = new ViewSheet { Outline = new BoundingBoxUV(0, 0, 2, 1) };
            var helper = new Matching2Dto3DHelper();

            double[] toImage = helper.FindTransformationFromSheetToSheetImage(sheet);
            XYZ topMiddle = helper.ApplyTransformationOnPoint(new XYZ(1, 1, 0), toImage);
            XYZ bottomRight = helper.ApplyTransformationOnPoint(new XYZ(2, 0, 0), toImage);

            Assert.Equal(864, topMiddle.X, 3);
            Assert.Equal(0, topMiddle.Y, 3);
            Assert.Equal(1728, bottomRight.X, 3);
            Assert.Equal(864, bottomRight.Y, 3);
        }

        static string Token(params (string type, string value)[] claims)
        {
            var list = new List<Claim>();
            foreach (var c in claims) list.Add(new Claim(c.type, c.value));
            return new JwtSecurityTokenHandler().WriteToken(new JwtSecurityToken(claims: list));
        }

        [Fact]
        public void SessionTakesTheNodeIdFromUidOrElseBbid()
        {
            var auth = new AuthenticationUtil(new PluginConfig { ClientId = "c", AuthorizeURL = "https://localhost/auth", RedirectURL = "http://localhost/cb", Scope = "openid", ResponseType = "code" });
            string uid = new string('u', 36);
            auth.CreateSession(Token(("sub", "ann"), ("uid", uid)));
            Assert.True(auth.IsUserAuthenticated());
            Assert.Equal(uid, auth.GetAuthInfo().UserId);
            Assert.Equal("ann", auth.GetAuthInfo().UserName);

            auth.CreateSession(Token(("sub", "bob"), ("uid", "short"), ("bbid", "node-7")));
            Assert.Equal("node-7", auth.GetAuthInfo().UserId);

            // a short uid without bbid is refused, and the session stays as it was
            Assert.Throws<InvalidOperationException>(() => auth.CreateSession(Token(("sub", "eve"), ("uid", "short"))));
            Assert.Equal("bob", auth.GetAuthInfo().UserName);

            auth.ClearSession();
            Assert.False(auth.IsUserAuthenticated());

            string url = auth.GetLoginUrl();
            Assert.StartsWith("https://localhost/auth?", url);
            Assert.Contains("client_id=c", url);
            Assert.Contains("response_type=code", url);
        }
    }
}
