/*
 * Copies the selected parts of the active 3D scene to the clipboard as a U3D view. OnCopyViews
 * opens a modal progress dialog whose callback, CopyViewsProcess, builds a U3D file from the
 * selection, writes it to a temp file and adds a View3D. The callback leaves the temp path in apy
 * and the view in apz. After the dialog closes, OnCopyViews reads both fields, passes them to the
 * clipboard utility together with the control's bounds in PDF space, then clears them.
 */
using System;
using Mirilix.Core.NORTEVEX.U3D;
using Mirilix.Core.Graphics;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dock;
using Mirilix.Framework.View;
using DradeZa.PDFGraphics3D;
using DradeZa.PDFGraphics3D.U3D;
using Mirilix.Properties;
using Mirilix.Utilities.Redline;
using System.Collections.Generic;
using System.Windows.Forms;
using System.IO;

namespace Mirilix.Framework.Tabs
{
    public partial class DockTabModel3DTree : DockTab, ICollapsePanelContainer
    {
        /// <summary>
        /// The copy runs only if the dialog callback stored both fields. With no active scene, the
        /// fields stay null and nothing is copied.
        /// </summary>
        internal void OnCopyViews(object o, EventArgs args)
        {
            DialogProgress dialog = new DialogProgress();
            dialog.Message = Resources.StrProcessing;
            dialog.OnProgressProcess += CopyViewsProcess;
            dialog.ShowDialog();
            dialog.Dispose();

            BB3DControl displayControl = GetActive3DControl();
            if (null != displayControl && apz != null && apy != null)
            {
                string data = apz.GetCopyData();
                // The control's screen rectangle is converted through the active document canvas,
                // so the clipboard receives PDF coordinates.
                BBRectangleF boundingBox = new BBRectangleF(displayControl.Location.X, displayControl.Location.Y, displayControl.Width, displayControl.Height);
                boundingBox = Redline.Core.ActiveDocumentCanvas.ScreenToPDF(boundingBox);
                U3DClipboardUtil.Copy2Clipboard(apy, data, apz.BackgroundColor.ToArgb(), (int)apz.RenderMode.RenderModeType, (int)apz.Lighting.LightingType, WinExtentions.ToGDI(boundingBox));
            }
            // The fields are cleared even when no copy ran, so a later call cannot reuse an old
            // view or file.
            apy = null;
            apz = null;
        }

        private void CopyViewsProcess(DialogProgress dialog)
        {
            var scene = GetActiveScene3D();
            if (null != scene)
            {
                // Build the hidden View3D first.
                List<DradeZa.PDFGraphics3D.Scene.SceneNode> alWholeParts = scene.PartGroup.GetSelectedParts();
                // Build U3D clip part and export only visible parts.
                List<DradeZa.PDFGraphics3D.Scene.SceneNode> alExportParts;
                // Section planes are passed to the builder, which returns in alExportParts the
                // subset of parts it actually exported.
                U3DFile u3dFile = U3DFileBuilder.Build(alWholeParts, scene.RenderState.CrossSectionManager.SectionPlaneList, ((p) =>
                {
                    dialog.Progress = p;
                }), ((m) =>
                {
                    dialog.Message = m;
                }), out alExportParts);
                // Create temp file for u3dFile
                string tempFile = System.IO.Path.GetTempFileName();
                u3dFile.WriteToFile(tempFile);

                // The view is built from the exported parts rather than the whole selection, so
                // its nodes match the U3D content.
                View3D currentView = scene.RenderState.BuildView3D(alExportParts, true);
                currentView.HasViewArrayReset = true;
                currentView.HasBackground3D = true;
                currentView.HasLighting = true;
                currentView.HasRenderMode = true;
                currentView.HasViewNodes = true;
                currentView.HasCrossSection = false;
                currentView.Add();

                if (dialog != null)
                {
                    dialog.Progress = 1;
                }
                // Once the view is added then assign this to member variables
                apy = tempFile;
                apz = currentView;
            }
        }
    }
}
