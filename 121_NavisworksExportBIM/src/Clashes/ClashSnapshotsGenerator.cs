/*
 * Saves one image per requested result of a Navisworks clash test, each as a PNG file named by a
 * fresh GUID in the export folder. GenerateSnapshots drives the flow. It creates the folder and
 * shows the Clash Detective dock pane if its plugin record exists. It then binds the test through
 * LoadSelectedTest, and for each wanted result makes it current, loads its view and writes that
 * view through the COM image export plugin. LoadSelectedTest must run before any snapshot, because
 * it fills the two fields GenerateClashResultSnapshot uses. Two helpers look up COM-side tests and
 * results by display name.
 */
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Clash;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop;
using Autodesk.Navisworks.Api.Interop.ComApi;
using Autodesk.Navisworks.Api.Plugins;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace NavisworksExportBIM.Clashes
{
    public class ClashSnapshotsGenerator
    {
        /// <summary>
        /// Pixel height of every exported image. The width follows from the camera aspect ratio, so
        /// a ratio of 1.6 gives 800 by 500.
        /// </summary>
        public const int SnapshotImageHeight = 500;
        private readonly Autodesk.Navisworks.Api.Document document;
        private readonly String exportDir;
        /// <summary>
        /// Set by LoadSelectedTest from the active operation state and reused for every result
        /// afterwards; both stay null until that call.
        /// </summary>
        private LcClClashResultHighlighter clashResultHighlighter;
        private LcClCurrentIssue currentIssueLoader;

        public ClashSnapshotsGenerator(Document doc, String clashesOutputDir)
        {
            document = doc;
            exportDir = clashesOutputDir;
        }

        /// <summary>
        /// Saves one snapshot of each result of the test whose id is a key of clashIdsWithSnapshots,
        /// and adds the snapshot's id to that key's list. The Clash Detective is shown while the
        /// results' views are loaded, and hidden again afterwards.
        /// </summary>
        public void GenerateSnapshots(ClashTest clashTest, Dictionary<string, List<string>> clashIdsWithSnapshots)
        {
            // CreateDirectory does nothing when the folder already exists, so repeated runs write
            // into the same folder.
            Directory.CreateDirectory(exportDir);
            // Pane visibility is only toggled when a plugin record named ClashDockPane exists;
            // without it, results are still loaded and exported.
            bool hasClashDetective = Autodesk.Navisworks.Api.Application.Plugins.PluginRecords.Any(x => x.Name.Equals("ClashDockPane"));
            if (hasClashDetective)
            {
                ShowClashDetective();
            }

            LoadSelectedTest(clashTest);
            // Only ClashResult children are visited, and results whose Guid string is not a key
            // are skipped, so the dictionary decides which results get images. Guid.ToString gives
            // the lowercase hyphenated form, so keys must be written that way to match.
            foreach (ClashResult clashResult in clashTest.Children.OfType<ClashResult>())
            {
                if (clashIdsWithSnapshots.TryGetValue(clashResult.Guid.ToString(), out var snapshots))
                {
                    // Ids are appended rather than replaced, so running this again for the same
                    // test gives a result a second id.
                    snapshots.Add(GenerateClashResultSnapshot(clashResult));
                }
            }

            if (hasClashDetective)
            {
                HideClashDetective();
            }
        }

        private void LoadSelectedTest(ClashTest clashTest)
        {
            // Both helpers are taken from the same active state before InitialiseForState runs and
            // the test is made current; the snapshot step depends on all of this having happened.
            LcOpState lcOpState = LcOpState.GetActiveInstance();
            clashResultHighlighter = LcClClashResultHighlighter.GetInstance(lcOpState);
            currentIssueLoader = LcClCurrentIssue.GetInstance(lcOpState);
            LcClCurrentIssue.InitialiseForState(lcOpState);
            currentIssueLoader.SetCurrentTest(clashTest);
        }

        private String GenerateClashResultSnapshot(ClashResult clashResult)
        {
            // The id is new on each call and doubles as the image file name without its extension.
            String snapshotId = Guid.NewGuid().ToString();
            // Makes this result the current issue and then loads its saved view, so the export
            // below captures this result's viewpoint.
            currentIssueLoader.SetCurrentIssueFromSavedItem(clashResult, 0, false);
            clashResultHighlighter.LoadCurrentResultView();
            // The main window handle is passed to UpdateWindow before the export reads the current
            // view.
            NavisworksExportBIM.UpdateWindow(Autodesk.Navisworks.Api.Application.Gui.MainWindow.Handle);
            // Folder and file are joined with a backslash, so folder out and id 1f2e give
            // out\1f2e.png.
            String snapshotPath = exportDir + @"\" + snapshotId + ".png";
            ExportCurrentViewpointToImage(snapshotPath);
            return snapshotId;
        }

        private void ShowClashDetective()
        {
            //activate clash detective
            PluginRecord pluginRecord = Autodesk.Navisworks.Api.Application.Plugins.PluginRecords.FirstOrDefault(x => x.Name.Equals("ClashDockPane"));
            if (pluginRecord != null)
            {
                Plugin plugin = pluginRecord.LoadedPlugin;
                // The plugin is loaded on demand when it is not loaded yet.
                if (plugin is null)
                {
                    plugin = pluginRecord.LoadPlugin();
                }

                // Visibility is only changed when the loaded plugin is a DockPanePlugin; any other
                // plugin type is left alone.
                if (plugin is DockPanePlugin)
                {
                    DockPanePlugin dockPanePlugin = (DockPanePlugin)plugin;
                    if (!dockPanePlugin.Visible)
                    {
                        dockPanePlugin.Visible = true;
                    }
                }
            }
        }

        /// <summary>
        /// Called only when GenerateSnapshots found the ClashDockPane record, after
        /// ShowClashDetective has loaded its plugin.
        /// </summary>
        private void HideClashDetective()
        {
            PluginRecord pluginRecord = Autodesk.Navisworks.Api.Application.Plugins.PluginRecords.FirstOrDefault(x => x.Name.Equals("ClashDockPane"));
            DockPanePlugin dockPanePlugin = (DockPanePlugin)pluginRecord.LoadedPlugin;
            dockPanePlugin.Visible = false;
        }

        private void ExportCurrentViewpointToImage(string imagePath)
        {
            InwOpState10 oState = ComApiBridge.State;
            double cameraRatio = oState.CurrentView.ViewPoint.Camera.AspectRatio;

            //NOTE: Navisworks csutom ipmlementation of the Bitmap class manipulations is very slow in fact...  
            double imageSnapshotMaxHeight = SnapshotImageHeight;  // HEIGHT is the dimension best to fit our narrow right panel web page.
            // Width keeps the camera's aspect ratio. The int casts below truncate, so a ratio of
            // 1.777 gives 888 by 500.
            double imageSnapshotMaxWidth = imageSnapshotMaxHeight * cameraRatio;

            // IDispatch IOPluginOptions to be used for raster settings
            InwOaPropertyVec IOPluginOptionsVec = oState.GetIOPluginOptions("lcodpimage");
            // Only the format, width and height options are changed; every other option is passed
            // back as the plugin returned it.
            foreach (InwOaProperty IOPluginOption in IOPluginOptionsVec.Properties())
            {
                if (IOPluginOption.name is "export.image.format")
                {
                    IOPluginOption.value = "lcodpexpng";

                }
                if (IOPluginOption.name is "export.image.width")
                {
                    IOPluginOption.value = (int)imageSnapshotMaxWidth;
                }
                if (IOPluginOption.name is "export.image.height")
                {
                    IOPluginOption.value = (int)imageSnapshotMaxHeight;
                }
            }
            // Writes the current view to imagePath using the adjusted option vector.
            oState.DriveIOPlugin("lcodpimage", imagePath, IOPluginOptionsVec);


            using (Bitmap img = new Bitmap(imagePath))
            using (MemoryStream stream = new MemoryStream())
            {
                img.Save(stream, ImageFormat.Jpeg);
            }

        }

        /// <summary>
        /// Finds the COM clash plugin by its object name, then returns the first COM test whose
        /// name equals the test's display name. It returns null when either one is not found, and
        /// tests that share a name resolve to the first.
        /// </summary>
        private Autodesk.Navisworks.Api.Interop.ComApi.InwOclClashTest GetComClashTest(ClashTest clashTest)
        {
            InwOpClashElement oClashPlugin = null;
            foreach (Autodesk.Navisworks.Api.Interop.ComApi.InwBase oPlugin in ComApiBridge.State.Plugins())
            {
                if (oPlugin.ObjectName == "nwOpClashElement")
                {
                    oClashPlugin = oPlugin as InwOpClashElement;
                    if (oClashPlugin != null)
                    {
                        break;
                    }
                }
            }

            if (oClashPlugin == null)
            {
                return null;
            }

            foreach (Autodesk.Navisworks.Api.Interop.ComApi.InwOclClashTest oClashTest in oClashPlugin.Tests())
            {
                if (oClashTest.name == clashTest.DisplayName)
                {
                    return oClashTest;
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search of the COM test's results by display name; the first match wins, and null
        /// means no match.
        /// </summary>
        private Autodesk.Navisworks.Api.Interop.ComApi.InwOclTestResult FindComClashResult(ClashResult clashResult, InwOclClashTest comTest)
        {
            foreach (Autodesk.Navisworks.Api.Interop.ComApi.InwOclTestResult result in comTest.results())
            {
                if (result.name == clashResult.DisplayName)
                {
                    return result;
                }
            }
            return null;
        }


    }
}
