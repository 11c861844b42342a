/*
 * Holds the settings and running results of an image check: defaults are a mono bitmap type, 72
 * DPI, no image width yet (-1) and all images inline.
 */
using DradeZa.PDFTypes;

namespace DradeZa.PDFGraphics.Cleanse {
    public class OCRCheckOptions {
        public OCRCheckOptions() {
            CanOCR = true;
            ImageType = ImageTypeEnum.BitmapMono;
            MaxDPI = 72;
            MaxImageSize = -1;
            AllInline = true;
        }

        public bool CanOCR { get; set; }
        public int MaxDPI { get; set; }
        public int MaxImageSize { get; set; }
        public ImageTypeEnum ImageType { get; set; }
        public bool AllInline { get; set; }
    }
}
