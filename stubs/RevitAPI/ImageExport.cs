// Stand-in for the Revit API (RevitAPI.dll): image export of views and sheets
// (ImageExportOptions, Document.ExportImage). Only the members the add-ins call. The host's
// part is played plainly: one PNG of the asked pixel size per view, named as the host names it.
using System.Collections.Generic;
using System.IO;

namespace Autodesk.Revit.DB
{
    public enum ExportRange { VisibleRegionOfCurrentView, CurrentView, SetOfViews }
    public enum ZoomFitType { FitToPage, Zoom }
    public enum ImageFileType { BMP, JPEGLossless, JPEGMedium, JPEGSmallest, PNG, TARGA, TIFF }
    public enum ImageResolution { DPI_72, DPI_150, DPI_300, DPI_600 }

    public class ImageExportOptions
    {
        public ExportRange ExportRange { get; set; }
        public ZoomFitType ZoomType { get; set; }
        public int Zoom { get; set; }
        public int PixelSize { get; set; }
        public string FilePath { get; set; }
        public ImageFileType HLRandWFViewsFileType { get; set; }
        public ImageFileType ShadowViewsFileType { get; set; }
        public ImageResolution ImageResolution { get; set; }
        internal IList<ElementId> Views { get; private set; } = new List<ElementId>();
        public void SetViewsAndSheets(IList<ElementId> views) { Views = views; }
        /// <summary>The name the host gives a view's image: " - " + view type + " - " + name.</summary>
        public static string GetFileName(Document document, ElementId id)
        {
            var view = document.GetElement(id) as View;
            string kind = view is ViewSheet ? "Sheet" : view?.ViewType.ToString();
            string name = view is ViewSheet s ? s.SheetNumber + " - " + s.Name : view?.Name;
            // the host leaves no character out of a file name that the file system refuses
            return string.Join("-", (" - " + kind + " - " + name).Split(Path.GetInvalidFileNameChars()));
        }
    }

    public partial class Document
    {
        public void ExportImage(ImageExportOptions options)
        {
            var ids = options.ExportRange == ExportRange.SetOfViews ? options.Views : new List<ElementId> { ActiveView.Id };
            foreach (ElementId id in ids)
            {
                using (var bmp = new System.Drawing.Bitmap(options.PixelSize, options.PixelSize))
                    bmp.Save(options.FilePath + ImageExportOptions.GetFileName(this, id) + ".png", System.Drawing.Imaging.ImageFormat.Png);
            }
        }
    }
}
