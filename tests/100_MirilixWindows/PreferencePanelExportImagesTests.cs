extern alias revu100;
using System.Linq;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Localization;
using revu100::Mirilix.Windows.Dialogs.PreferencePanels;
using Xunit;

namespace Mirilix.Tests.Part100
{
    using Prefs = DradeZa.APreferences;

    public class PreferencePanelExportImagesTests
    {
        /// <summary>
        /// The preferences' image export/import panel: it opens on the stored colour space,
        /// resolution and TIFF compression of image export, with their labels, and on OK stores the
        /// choices, the import ones too.
        /// </summary>
        [Fact]
        public void OpensOnTheStoredImageSettingsAndOKStoresTheNewOnes()
        {
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            WinPDFFactoryBase.Create(true);
            var keg = Prefs.Keg;
            var exportColorBefore = keg.ExportImageColorspace;
            var exportDpiBefore = keg.ExportImageDPI;
            var compressionBefore = keg.ExportImageMonochromeTiffCompression;
            var importColorBefore = keg.ImportImageColorspace;
            var importDpiBefore = keg.ImportImageDPI;
            var cameraBefore = keg.CameraToolResolution;
            var videoBefore = keg.VideoToolResolution;
            var captureBefore = keg.CaptureImageResolution;
            var dropBefore = keg.PhotoDragDropBehavior;
            bool flipBefore = keg.CameraToolReverseOnPortrait;
            bool multiBefore = keg.ExportCreateMultiPageTIFFs;
            bool jpegBefore = keg.ImportScanImageAsJPEG;
            string numberingBefore = keg.ExportImagePageNumbering;
            try
            {
                keg.ExportImageColorspace = Prefs.ImageColorspace.Grayscale8bit;
                keg.ExportImageDPI = Prefs.ResolutionEnu._300PPI;
                keg.ExportImageMonochromeTiffCompression = Prefs.CompressionEnu.CCITT_G4;
                keg.ImportImageColorspace = Prefs.ImageColorspace.TrueColor;
                keg.ImportImageDPI = Prefs.ResolutionEnu.AutoDetect;
                keg.CameraToolResolution = Prefs.CameraToolResolutionEnu.Medium;
                keg.VideoToolResolution = Prefs.CameraToolResolutionEnu.Low;
                keg.CaptureImageResolution = Prefs.CameraToolResolutionEnu.Original;

                var panel = new PreferencePanelExportImagesViewModel();
                Assert.Equal(CoreLoc.Translated.StrGrayscale8bit_1, panel.SelectedImageExportColorspace.ToString());
                Assert.Equal(CoreLoc.Translated.Str300Pixelsinch, panel.SelectedImageExportResolution.ToString());
                Assert.Equal(CoreLoc.Regional.StrCCITTG4, panel.TIFFCompressionSelectedItem.ToString());
                Assert.Equal(CoreLoc.Translated.StrTrueColor24bit, panel.SelectedImageImportColorspace.ToString());
                Assert.Equal(CoreLoc.Translated.StrAutoDetect, panel.SelectedImageImportResolution.ToString());

                panel.SelectedImageExportColorspace = panel.ImageColorspaces.First(i => i.Value == Prefs.ImageColorspace.Monochrome);
                panel.SelectedImageExportResolution = panel.ImageResolutions.First(i => i.Value == Prefs.ResolutionEnu._2400PPI);
                panel.TIFFCompressionSelectedItem = panel.TIFFCompressionItems.First(i => i.Value == Prefs.CompressionEnu.LZW);
                panel.SelectedImageImportResolution = panel.ImageResolutions.First(i => i.Value == Prefs.ResolutionEnu._72PPI);
                panel.UpdateSettings();

                Assert.Equal(Prefs.ImageColorspace.Monochrome, keg.ExportImageColorspace);
                Assert.Equal(Prefs.ResolutionEnu._2400PPI, keg.ExportImageDPI);
                Assert.Equal(Prefs.CompressionEnu.LZW, keg.ExportImageMonochromeTiffCompression);
                Assert.Equal(Prefs.ResolutionEnu._72PPI, keg.ImportImageDPI);
                Assert.Equal(Prefs.ImageColorspace.TrueColor, keg.ImportImageColorspace);
                Assert.Equal(Prefs.CameraToolResolutionEnu.Original, keg.CaptureImageResolution);
            }
            finally
            {
                keg.ExportImageColorspace = exportColorBefore;
                keg.ExportImageDPI = exportDpiBefore;
                keg.ExportImageMonochromeTiffCompression = compressionBefore;
                keg.ImportImageColorspace = importColorBefore;
                keg.ImportImageDPI = importDpiBefore;
                keg.CameraToolResolution = cameraBefore;
                keg.VideoToolResolution = videoBefore;
                keg.CaptureImageResolution = captureBefore;
                keg.PhotoDragDropBehavior = dropBefore;
                keg.CameraToolReverseOnPortrait = flipBefore;
                keg.ExportCreateMultiPageTIFFs = multiBefore;
                keg.ImportScanImageAsJPEG = jpegBefore;
                keg.ExportImagePageNumbering = numberingBefore;
            }
        }
    }
}
