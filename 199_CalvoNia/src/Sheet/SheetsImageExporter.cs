/*
 * Renders the given sheets to 72-DPI PNGs through a single Revit image export. It then renames
 * each file Revit wrote to the sheet's escaped title.
 */
using System;
using System.Collections.Generic;
using System.IO;
using CalvoNia.Utils;
using Autodesk.Revit.DB;
using WinForms = System.Windows.Forms;

namespace CalvoNia.Sheet
{
    public class SheetsImageExporter
    {
        private const string ImagePrefix = "Img";

        public void ExportSheetsToImages(Autodesk.Revit.DB.Document document, List<SheetMetadata> sheets, String outDirPath)
        {
            // Every SheetMetadata needs a non-null ViewSheet, since its Id is read here and again
            // when renaming.
            IList<ElementId> imageExportList = new List<ElementId>();
            sheets.ForEach(
                sheet =>
                {
                    imageExportList.Add(sheet.ViewSheet.Id);
                });
            ImageExportOptions options = new ImageExportOptions
            {
                ExportRange = ExportRange.SetOfViews,
                ZoomType = ZoomFitType.Zoom,
                Zoom = 100,
                PixelSize = 128,
                FilePath = outDirPath + "/" + ImagePrefix,
                HLRandWFViewsFileType = ImageFileType.PNG,
                ShadowViewsFileType = ImageFileType.PNG,
                ImageResolution = Autodesk.Revit.DB.ImageResolution.DPI_72
            };
            options.SetViewsAndSheets(imageExportList);
            document.ExportImage(options);

            sheets.ForEach(sheet =>
            {
                // GetFileName gives the name Revit used for this view, which follows the Img
                // prefix set in FilePath; the file is then moved to the escaped SheetTitle with a
                // .png extension.
                String viewName = ImageExportOptions.GetFileName(document, sheet.ViewSheet.Id);
                String imageOutputPath = outDirPath + "/" + ImagePrefix + viewName + ".png";
                String imageOutputPathFixed = outDirPath + "/" + EscapeCharsUtil.GetFilenameEscaped(sheet.SheetTitle) +     ".png";

                // File.Move throws if the target exists, so two sheets with the same escaped title
                // stop the loop at the second one. DoEvents keeps the WinForms UI responsive
                // between moves.
                File.Move(imageOutputPath, imageOutputPathFixed);
                WinForms.Application.DoEvents();
            });

        }
    }
}
