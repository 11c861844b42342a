/*
 * Backs a preferences panel for image export, image import, camera, video and photo capture
 * settings. The constructor copies each stored preference from Keg into either a plain property or
 * a drop-down selection, and UpdateSettings copies the current values back. Each drop-down offers
 * a fixed list of value and label pairs through a read-only property, and a selection is found by
 * matching the stored value against an item's Value, so it holds one of those same list instances.
 * Choosing the export colorspace also recomputes a private compression flag that raises a change
 * notification. Video capture availability is read once from the entitlement service and is never
 * saved.
 */
#region

using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using static DradeZa.APreferences;
using Mirilix.Revu.ViewModel.Core;
using static Mirilix.Core.Localization.Properties.Translated.Resources;

#endregion
namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelExportImagesViewModel : WindowViewModel
    {
        #region Private Backing Fields

        /// <summary>
        /// Holds the export colorspace selection behind SelectedImageExportColorspace, whose setter
        /// also updates EnableCompression.
        /// </summary>
        private DropDownItem<ImageColorspace> _colorspaceSelectedItem;

        #endregion
        #region Loading Preferences

        /// <summary>
        /// Copies every stored preference into this view model and is called once, from the
        /// constructor. Each lookup matches the stored value against an item's Value and leaves the
        /// property null when nothing matches. For example, a stored High video resolution finds
        /// nothing, because the video list holds only Low and Medium.
        /// </summary>
        private void LoadSettings()
        {
            // Goes through the property setter, so EnableCompression is also computed here from
            // the stored colorspace. SingleOrDefault would throw if two items shared a value, but
            // each list here holds distinct values.
            SelectedImageExportColorspace = _colorSpaces.SingleOrDefault
                (x => x.Value == Keg.ExportImageColorspace);
            // List.Find returns the first match or null, unlike the SingleOrDefault call that the
            // import resolution makes over this same list.
            SelectedImageExportResolution = _imageResolutions.Find
                (item => item.Value == Keg.ExportImageDPI);
            TIFFCompressionSelectedItem = TIFFCompressionItems.Find
                (item => item.Value == Keg.ExportImageMonochromeTiffCompression);
            CreateMultiPageTIFFs = Keg.ExportCreateMultiPageTIFFs;
            PageNumber = Keg.ExportImagePageNumbering;
            CameraToolSelectedResolution = _cameraToolResolutions.SingleOrDefault
                (x => x.Value == Keg.CameraToolResolution);
            VideoToolSelectedResolution = _videoToolResolutions.SingleOrDefault
                (x => x.Value == Keg.VideoToolResolution);
            // Maps the stored bool to the Normal option (false) or the inverted portrait option
            // (true).
            CameraToolReverseOnPortrait = _cameraFlip.SingleOrDefault
                (x => x.Value == Keg.CameraToolReverseOnPortrait);
            SelectedCaptureImageResolution = _captureImageResolutions.SingleOrDefault
                (x => x.Value == Keg.CaptureImageResolution);
             SelectPhotoDragDropBehavior = _imageDragDropBehaviors.SingleOrDefault
                (x => x.Value == Keg.PhotoDragDropBehavior);
            // The import colorspace and import resolution reuse the export option lists, so they
            // offer identical choices. Setting the import colorspace goes through an auto-property
            // and leaves EnableCompression unchanged.
            SelectedImageImportColorspace = _colorSpaces.SingleOrDefault
                (x => x.Value == Keg.ImportImageColorspace);
            SelectedImageImportResolution = _imageResolutions.SingleOrDefault
                (x => x.Value == Keg.ImportImageDPI);
            ScannedColorImagesAsJPEG = Keg.ImportScanImageAsJPEG;
            // Set only here, through a private setter with no change notification, so the flag
            // reflects the entitlement as of construction. UpdateSettings never writes it back.
            EnableVideoCapture = UtilitiesFactory.Worker.GetEntitlementService().IsFeatureEnabled
                ("SpecialtyMarkup.CaptureVideo");
        }
        #endregion
        #region Public Methods

        /// <summary>
        /// Writes each value back to Keg in the same order as LoadSettings. Every drop-down
        /// property is read through Value, so each must hold an item when this runs.
        /// </summary>
        public void UpdateSettings()
        {
            Keg.ExportImageColorspace = SelectedImageExportColorspace.Value;
            Keg.ExportImageDPI = SelectedImageExportResolution.Value;
            Keg.ExportImageMonochromeTiffCompression = TIFFCompressionSelectedItem.Value;
            Keg.ExportCreateMultiPageTIFFs = CreateMultiPageTIFFs;
            Keg.ExportImagePageNumbering = PageNumber;
            Keg.CameraToolResolution = CameraToolSelectedResolution.Value;
            Keg.VideoToolResolution = VideoToolSelectedResolution.Value;
            Keg.CameraToolReverseOnPortrait = CameraToolReverseOnPortrait.Value;
            Keg.CaptureImageResolution = SelectedCaptureImageResolution.Value;
            Keg.PhotoDragDropBehavior = SelectPhotoDragDropBehavior.Value;
            Keg.ImportImageColorspace = SelectedImageImportColorspace.Value;
            Keg.ImportImageDPI = SelectedImageImportResolution.Value;
            Keg.ImportScanImageAsJPEG = ScannedColorImagesAsJPEG;
        }

        #endregion
        #region Image Colorspaces

        /// <summary>
        /// Order matters here. The SelectedImageExportColorspace setter treats index 0
        /// (auto-detect) and index 3 (monochrome) as the choices that enable compression, so
        /// reordering or inserting items changes that result.
        /// </summary>
        private readonly List<DropDownItem<ImageColorspace>> _colorSpaces =
            new List<DropDownItem<ImageColorspace>>
            { new DropDownItem<ImageColorspace>(ImageColorspace.DetermineAutomatically, StrAutoDetect),
                new DropDownItem<ImageColorspace>
                    (ImageColorspace.TrueColor, StrTrueColor24bit),
                new DropDownItem<ImageColorspace>
                    (ImageColorspace.Grayscale8bit, StrGrayscale8bit_1),
                new DropDownItem<ImageColorspace>
                     (ImageColorspace.Monochrome, StrMonochrome1bit_1) };

        /// <summary>
        /// Returns the same list instance, so the items the view selects are the very objects the
        /// colorspace setter compares by reference.
        /// </summary>
        public List<DropDownItem<ImageColorspace>> ImageColorspaces => _colorSpaces;
        #endregion
        #region Image Resolutions

        /// <summary>
        /// Shared by the export and import resolution selections.
        /// </summary>
        private readonly List<DropDownItem<ResolutionEnu>> _imageResolutions =
            new List<DropDownItem<ResolutionEnu>>
            { new DropDownItem<ResolutionEnu>(ResolutionEnu.AutoDetect, StrAutoDetect),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._72PPI, Str72Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._96PPI, Str96Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._100PPI, Str100Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._120PPI, Str120Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._150PPI, Str150Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._200PPI, Str200Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._250PPI, Str250Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._300PPI, Str300Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._350PPI, Str350Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._400PPI, Str400Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._450PPI, Str450Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._600PPI, Str600Pixelsinch),
                new DropDownItem<ResolutionEnu>(ResolutionEnu._1200PPI, Str1200Pixelsinch),
                new DropDownItem<ResolutionEnu>
                    (ResolutionEnu._2400PPI, Str2400Pixelsinch) };

        public List<DropDownItem<ResolutionEnu>> ImageResolutions => _imageResolutions;
        #endregion
        #region TIFF Compressions

        private readonly List<DropDownItem<CompressionEnu>> _tiffCompressions =
            new List<DropDownItem<CompressionEnu>>
            { new DropDownItem<CompressionEnu>(CompressionEnu.LZW, CoreLoc.Regional.StrLZW),
                new DropDownItem<CompressionEnu>
                     (CompressionEnu.CCITT_G4, CoreLoc.Regional.StrCCITTG4)};

        public List<DropDownItem<CompressionEnu>> TIFFCompressionItems => _tiffCompressions;
        #endregion
        #region Camera Resolutions

        private readonly List<DropDownItem<CameraToolResolutionEnu>>
            _cameraToolResolutions =
                new List<DropDownItem<CameraToolResolutionEnu>>
            { new DropDownItem<CameraToolResolutionEnu>(CameraToolResolutionEnu.Low, StrCameraResLow),
                new DropDownItem<CameraToolResolutionEnu>
                    (CameraToolResolutionEnu.Medium, StrCameraResMedium),
                new DropDownItem<CameraToolResolutionEnu>
                     (CameraToolResolutionEnu.High, StrCameraResHigh)};

        public List<DropDownItem<CameraToolResolutionEnu>> CameraResolutions =>
            _cameraToolResolutions;
        #endregion
        #region Video Resolutions

        /// <summary>
        /// Offers Low and Medium only, so a stored High or Original value matches no item and the
        /// selection stays null.
        /// </summary>
        private readonly List<DropDownItem<CameraToolResolutionEnu>> _videoToolResolutions =
            new List<DropDownItem<CameraToolResolutionEnu>>
            { new DropDownItem<CameraToolResolutionEnu>(CameraToolResolutionEnu.Low, StrCameraResLow),
                new DropDownItem<CameraToolResolutionEnu>
                     (CameraToolResolutionEnu.Medium, StrCameraResMedium)};
        public List<DropDownItem<CameraToolResolutionEnu>> VideoResolutions =>
            _videoToolResolutions;
        #endregion
        #region Camera Flip

        private readonly List<DropDownItem<bool>> _cameraFlip =
            new List<DropDownItem<bool>>
            { new DropDownItem<bool>(false, StrNormal),
                new DropDownItem<bool>(true, StrCameraPortraitRotationInverted)};
        public List<DropDownItem<bool>> CameraToolReverseOnPortraitOptions =>
            _cameraFlip;
        #endregion
        #region Capture Photos

        /// <summary>
        /// Adds Original to the three camera resolution levels.
        /// </summary>
        private readonly List<DropDownItem<CameraToolResolutionEnu>> _captureImageResolutions =
            new List<DropDownItem<CameraToolResolutionEnu>>
            { new DropDownItem<CameraToolResolutionEnu>(CameraToolResolutionEnu.Low, StrCameraResLow),
                new DropDownItem<CameraToolResolutionEnu>
                    (CameraToolResolutionEnu.Medium, StrCameraResMedium),
                new DropDownItem<CameraToolResolutionEnu>
                     (CameraToolResolutionEnu.High, StrCameraResHigh),
                new DropDownItem<CameraToolResolutionEnu>
                     (CameraToolResolutionEnu.Original, StrCameraResOriginal)};
        public List<DropDownItem<CameraToolResolutionEnu>> CaptureImageResolutions =>
            _captureImageResolutions;
        #endregion
        #region Image Drop Behaviors

        private readonly List<DropDownItem<PhotoDragDropBehaviorEnu>>
            _imageDragDropBehaviors =
                new List<DropDownItem<PhotoDragDropBehaviorEnu>>
            { 
                new DropDownItem<PhotoDragDropBehaviorEnu>
                    (PhotoDragDropBehaviorEnu.AttachPhoto, StrPreferencePhotoDragDropAttachPhoto),
                new DropDownItem<PhotoDragDropBehaviorEnu>
                    (PhotoDragDropBehaviorEnu.CreateLink, StrCreateLink)
            };
        public List<DropDownItem<PhotoDragDropBehaviorEnu>> ImageDragDropBehaviors =>
            _imageDragDropBehaviors;
        #endregion
        #region Constructor

        /// <summary>
        /// Field initializers run before this body, so all option lists exist when LoadSettings
        /// searches them.
        /// </summary>
        public PreferencePanelExportImagesViewModel()
        {
            LoadSettings();
        }
        #endregion
        #region Properties

        public DropDownItem<ImageColorspace> SelectedImageExportColorspace
        {
            get => _colorspaceSelectedItem;
            set
            {
                // Compares by reference against the list entries. Auto-detect (index 0) or
                // monochrome (index 3) gives true, while 24-bit true color (index 1) or 8-bit
                // grayscale (index 2) gives false. An item not taken from _colorSpaces, or null,
                // also gives false. The flag is set before the backing field, and this setter
                // raises no change notification for the selection itself.
                EnableCompression = value == _colorSpaces[0] || value == _colorSpaces[3];
                _colorspaceSelectedItem = value;
            }
        }
        public DropDownItem<ResolutionEnu> SelectedImageExportResolution { get; set; }
        public DropDownItem<CompressionEnu> TIFFCompressionSelectedItem { get; set; }
        public bool CreateMultiPageTIFFs { get; set; }
        public string PageNumber { get; set; }
        public DropDownItem<CameraToolResolutionEnu> CameraToolSelectedResolution { get; set; }
        public DropDownItem<CameraToolResolutionEnu> VideoToolSelectedResolution { get; set; }
        public DropDownItem<bool> CameraToolReverseOnPortrait { get; set; }
        public DropDownItem<CameraToolResolutionEnu> SelectedCaptureImageResolution { get; set; }
        public DropDownItem<PhotoDragDropBehaviorEnu> SelectPhotoDragDropBehavior { get; set; }
        public DropDownItem<ImageColorspace> SelectedImageImportColorspace { get; set; }
        public DropDownItem<ResolutionEnu> SelectedImageImportResolution { get; set; }
        public bool ScannedColorImagesAsJPEG { get; set; }
        #endregion
        #region Private Properties

        private bool _enableCompression;
        /// <summary>
        /// Raises a change notification through RaisePropertyChanged only when the value actually
        /// changes. The early return skips repeated notifications, for example when switching from
        /// auto-detect to monochrome keeps the flag true.
        /// </summary>
        private bool EnableCompression
        {
            get => _enableCompression;
            set
            {
                if (_enableCompression == value) return;
                _enableCompression = value;
                RaisePropertyChanged(nameof(EnableCompression));
            }
        }
        #endregion
        #region Public Properties

        public bool EnableVideoCapture { get; private set; }
        #endregion
    }
}
