using System;
using System.IO;
using System.Linq;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.Windows.Utilities.Plugin;
using Xunit;

namespace Mirilix.Tests.AcadAddinCommon
{
    // The AutoCAD add-ins' extraction library (185 with 238 and 095, Mirilix.AcadAddin.Common.Acad21): the add-in
    // registers its processors with Acad21Tasks.AddTasks at start, and the plug-in framework asks the task factory
    // for them by name. The host's part: a drawing in the AutoCAD stand-in with a model layout and paper layouts.
    [Collection("AutoCAD host")]   // the stand-in's documents are process-wide, as AutoCAD's are
    public class Acad21TasksTests
    {
        // The product's utilities (brand, logger) that the plug-in framework starts with, as the host add-in does.
        public Acad21TasksTests() { Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true); }

        private static Database Drawing(string name)
        {
            var db = new Database { Filename = name };
            var dict = new DBDictionary();
            db.LayoutDictionaryId = db.AddObject(dict);
            void Add(string layout, int tab, bool model, bool selected) =>
                dict.SetAt(layout, db.AddObject(new Layout { LayoutName = layout, TabOrder = tab, ModelType = model, TabSelected = selected }));
            Add("Model", 0, true, false);
            Add("A-101 Plan", 1, false, true);
            Add("A-201 Sections", 2, false, false);
            Application.DocumentManager.Add(db, name);
            return db;
        }

        [Fact]
        public void RegisteredLayoutTaskListsTheActiveDrawingsPaperLayouts()
        {
            Mirilix.Acad21Tasks.AcadTasks.AddTasks();
            Drawing("plans.dwg");

            var reader = (ILayoutReader)TaskFactory<LayoutData>.GetTask("acad21layout");
            reader.Process(true);

            var layouts = reader.GetAllData();
            Assert.Equal(new[] { "A-101 Plan", "A-201 Sections" }, layouts.Select(l => l.Name).ToArray());
            Assert.Equal(new[] { 1, 2 }, layouts.Select(l => l.TabOrder).ToArray());
            Assert.Equal(new[] { true, false }, layouts.Select(l => l.IsSelected).ToArray());
        }

        // The Acad22 and Acad23 registrations (108, 084) register the same processors under their own keys.
        [Fact]
        public void EachReleaseRegistersItsSevenTasksUnderItsOwnPrefix()
        {
            Mirilix.Acad22Tasks.AcadTasks.AddTasks();
            Mirilix.Acad23Tasks.AcadTasks.AddTasks();
            foreach (var v in new[] { "22", "23" })
            {
                Assert.IsAssignableFrom<ILayoutReader>(TaskFactory<LayoutData>.GetTask("Acad" + v + "Layout"));
                Assert.IsAssignableFrom<IPlotSettingsReader>(TaskFactory<PlotSettingsData>.GetTask("Acad" + v + "PlotSetting"));
                Assert.NotNull(TaskFactory<HyperLinkData>.GetTask("Acad" + v + "Hyperlink"));
                Assert.NotNull(TaskFactory<TextData>.GetTask("Acad" + v + "SHXFont"));
                Assert.NotNull(TaskFactory<DSDData>.GetTask("Acad" + v + "DSDFile"));
                Assert.NotNull(TaskFactory<ViewData>.GetTask("Acad" + v + "View"));
                Assert.NotNull(TaskFactory<NativeDocumentData>.GetTask("Acad" + v + "NativeDocument"));
            }
            Assert.Null(TaskFactory<LayoutData>.GetTask("Acad24Layout"));
        }

        // A drawing that is neither open nor readable is logged, not thrown to the framework, and lists nothing; a
        // named drawing that is open is read from its document (names compared without case), model space kept
        // when not skipped.
        [Fact]
        public void LayoutsOfANamedDrawingComeFromItsOpenDocumentOrNone()
        {
            Mirilix.Acad21Tasks.AcadTasks.AddTasks();
            var reader = (ILayoutReader)TaskFactory<LayoutData>.GetTask("Acad21Layout");

            reader.Process(Path.Combine(Path.GetTempPath(), "missing-" + Guid.NewGuid().ToString("N") + ".dwg"), false);
            Assert.Empty(reader.GetAllData());

            Drawing("other.dwg");
            Drawing("active.dwg");
            reader.Process("OTHER.DWG", false);
            Assert.Equal(new[] { "Model", "A-101 Plan", "A-201 Sections" }, reader.GetAllData().Select(l => l.Name).ToArray());
        }

        // The "All Model Views" sheet filter of the native document gives one entry for each named view of the drawing.
        [Fact]
        public void TheAllModelViewsFilterListsTheDrawingsNamedViews()
        {
            Mirilix.Acad21Tasks.AcadTasks.AddTasks();
            Database db = Drawing("views.dwg");
            var views = new ViewTable();
            views.Records["North"] = db.AddObject(new ViewTableRecord { Name = "North" });
            db.ViewTableId = db.AddObject(views);

            var factory = (SelviDex.IDocumentFactory)TaskFactory<NativeDocumentData>.GetTask("Acad21NativeDocument");
            using (SelviDex.ANativeDoc doc = factory.CreateNativeDocument("views.dwg", null))
            {
                Assert.Equal(new[] { "VIEW=North" }, doc.FilterSheets("All Model Views"));
            }
        }

        // The Native page setup is the active drawing's current layout: its transparency is written there, where
        // the plot and the next read find it.
        [Fact]
        public void NativePlotTransparencyIsWrittenToTheCurrentLayout()
        {
            Mirilix.Acad21Tasks.AcadTasks.AddTasks();
            Database db = Drawing("transparent.dwg");
            var layouts = (DBDictionary)db.LayoutDictionaryId.GetObject(OpenMode.ForRead);
            var plan = (Layout)layouts.GetAt("A-101 Plan").GetObject(OpenMode.ForRead);
            db.CurrentSpaceId = db.AddObject(new BlockTableRecord { Name = BlockTableRecord.PaperSpace, LayoutId = plan.ObjectId });

            var reader = (IPlotSettingsReader)TaskFactory<PlotSettingsData>.GetTask("Acad21PlotSetting");
            reader.SetPlotTransparency("Native", true);
            Assert.True(plan.PlotTransparency);
            Assert.True(reader.GetPlotTransparency("Native"));
        }
    }
}
