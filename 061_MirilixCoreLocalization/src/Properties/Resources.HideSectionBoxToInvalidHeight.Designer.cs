namespace Mirilix.Core.Localization.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {

        /// <summary>
        ///   Looks up a localized string similar to Hide Section Box.
        /// </summary>
        public static string StrHideSectionBox {
            get {
                return ResourceManager.GetString("StrHideSectionBox", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Structure.
        /// </summary>
        public static string StrHideStructure {
            get {
                return ResourceManager.GetString("StrHideStructure", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide toolbar.
        /// </summary>
        public static string StrHideToolbar {
            get {
                return ResourceManager.GetString("StrHideToolbar", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide toolbars.
        /// </summary>
        public static string StrHideToolBars {
            get {
                return ResourceManager.GetString("StrHideToolBars", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Unreferenced View Tags.
        /// </summary>
        public static string StrHideUnreferencedViewTags {
            get {
                return ResourceManager.GetString("StrHideUnreferencedViewTags", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hide Windows controls.
        /// </summary>
        public static string StrHideWindowControls {
            get {
                return ResourceManager.GetString("StrHideWindowControls", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to high (10).
        /// </summary>
        public static string StrHigh10 {
            get {
                return ResourceManager.GetString("StrHigh10", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight.
        /// </summary>
        public static string StrHighlight {
            get {
                return ResourceManager.GetString("StrHighlight", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight is checked. Do not change the value unless you know the reason. To uncheck, click on My Settings.
        /// </summary>
        public static string StrHighlightChecked {
            get {
                return ResourceManager.GetString("StrHighlightChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight Color:.
        /// </summary>
        public static string StrHighlightColorColon {
            get {
                return ResourceManager.GetString("StrHighlightColorColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlighter.
        /// </summary>
        public static string StrHighlighter {
            get {
                return ResourceManager.GetString("StrHighlighter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight Opacity:.
        /// </summary>
        public static string StrHighlightOpacityColon {
            get {
                return ResourceManager.GetString("StrHighlightOpacityColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you change these settings, all new documents using the highlight markup will use these default settings when created. Existing highlights will not be changed.
        /// </summary>
        public static string StrHighlightProperties {
            get {
                return ResourceManager.GetString("StrHighlightProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight, Underline, Squiggly, Strikethrough.
        /// </summary>
        public static string StrHighlightUnderlineSquigglyStrikethrough {
            get {
                return ResourceManager.GetString("StrHighlightUnderlineSquigglyStrikethrough", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Highlight Viewports.
        /// </summary>
        public static string StrHighlightViewports {
            get {
                return ResourceManager.GetString("StrHighlightViewports", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High Resolution:.
        /// </summary>
        public static string StrHighResolution {
            get {
                return ResourceManager.GetString("StrHighResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to High-Resolution:.
        /// </summary>
        public static string StrHighResolution1 {
            get {
                return ResourceManager.GetString("StrHighResolution1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Histogram (Bitmap):.
        /// </summary>
        public static string StrHistogramBitmapSpace {
            get {
                return ResourceManager.GetString("StrHistogramBitmapSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to History.
        /// </summary>
        public static string StrHistory {
            get {
                return ResourceManager.GetString("StrHistory", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to h:mm:ss tt.
        /// </summary>
        public static string StrHMMssTt {
            get {
                return ResourceManager.GetString("StrHMMssTt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to h:mm tt.
        /// </summary>
        public static string StrHMMTt {
            get {
                return ResourceManager.GetString("StrHMMTt", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home.
        /// </summary>
        public static string StrHome {
            get {
                return ResourceManager.GetString("StrHome", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Home Pages.
        /// </summary>
        public static string StrHomePages {
            get {
                return ResourceManager.GetString("StrHomePages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal Reverse.
        /// </summary>
        public static string StrHorizontalReverse {
            get {
                return ResourceManager.GetString("StrHorizontalReverse", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal Reversed.
        /// </summary>
        public static string StrHorizontalReversed {
            get {
                return ResourceManager.GetString("StrHorizontalReversed", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Horizontal Scaling:.
        /// </summary>
        public static string StrHorizontalScalingColon {
            get {
                return ResourceManager.GetString("StrHorizontalScalingColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host.
        /// </summary>
        public static string StrHost {
            get {
                return ResourceManager.GetString("StrHost", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Host:.
        /// </summary>
        public static string StrHostColon {
            get {
                return ResourceManager.GetString("StrHostColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hour:.
        /// </summary>
        public static string StrHour {
            get {
                return ResourceManager.GetString("StrHour", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hours:.
        /// </summary>
        public static string StrHour1 {
            get {
                return ResourceManager.GetString("StrHour1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hours (1).
        /// </summary>
        public static string StrHours1 {
            get {
                return ResourceManager.GetString("StrHours1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hue:.
        /// </summary>
        public static string StrHueColon {
            get {
                return ResourceManager.GetString("StrHueColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hue value.
        /// </summary>
        public static string StrHueValue {
            get {
                return ResourceManager.GetString("StrHueValue", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hyperlink is checked. Do not change the value unless you know the reason. To uncheck, click on My Settings.
        /// </summary>
        public static string StrHyperlinkChecked {
            get {
                return ResourceManager.GetString("StrHyperlinkChecked", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hyperlink:.
        /// </summary>
        public static string StrHyperlinkColon {
            get {
                return ResourceManager.GetString("StrHyperlinkColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to The hyperlink is not valid.
        /// </summary>
        public static string StrHyperLinkNotValid {
            get {
                return ResourceManager.GetString("StrHyperLinkNotValid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hyperlink Properties.
        /// </summary>
        public static string StrHyperlinkProperties {
            get {
                return ResourceManager.GetString("StrHyperlinkProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hyperlink removed.
        /// </summary>
        public static string StrHyperLinkRemoved {
            get {
                return ResourceManager.GetString("StrHyperLinkRemoved", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hyperlinks.
        /// </summary>
        public static string StrHyperlinks {
            get {
                return ResourceManager.GetString("StrHyperlinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Bookmark links in the AttendeesList are displayed as hyperlinks in Excel.
        /// </summary>
        public static string StrHyperlinksAsBookmarks {
            get {
                return ResourceManager.GetString("StrHyperlinksAsBookmarks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} hyperlinks automatically created in various typed objects.
        /// </summary>
        public static string StrHyperlinksCreated {
            get {
                return ResourceManager.GetString("StrHyperlinksCreated", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to {0} hyperlinks deleted in various typed objects.
        /// </summary>
        public static string StrHyperlinksDeleted {
            get {
                return ResourceManager.GetString("StrHyperlinksDeleted", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Hyperlinks in Workbook.
        /// </summary>
        public static string StrHyperlinksInWorkbook {
            get {
                return ResourceManager.GetString("StrHyperlinksInWorkbook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I accept the terms defined by the placement of my signature.
        /// </summary>
        public static string StrIAccept {
            get {
                return ResourceManager.GetString("StrIAccept", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I agree specified portions of this document.
        /// </summary>
        public static string StrIAgreeSpecifiedPortionsOfThisDocument {
            get {
                return ResourceManager.GetString("StrIAgreeSpecifiedPortionsOfThisDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I agree specified portions of this document:.
        /// </summary>
        public static string StrIAgreeSpecifiedPortionsOfThisDocument1 {
            get {
                return ResourceManager.GetString("StrIAgreeSpecifiedPortionsOfThisDocument1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I agree the terms defined by the placement of my signature:.
        /// </summary>
        public static string StrIAgreeTheTermsDefinedByThePlacementOfMySignature {
            get {
                return ResourceManager.GetString("StrIAgreeTheTermsDefinedByThePlacementOfMySignature", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I agree the terms defined by the placement of my signature:.
        /// </summary>
        public static string StrIAgreeTheTermsDefinedByThePlacementOfMySignature1 {
            get {
                return ResourceManager.GetString("StrIAgreeTheTermsDefinedByThePlacementOfMySignature1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I am approving this document.
        /// </summary>
        public static string StrIAmApprovingThisDocument {
            get {
                return ResourceManager.GetString("StrIAmApprovingThisDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I am approving this document:.
        /// </summary>
        public static string StrIAmApprovingThisDocument1 {
            get {
                return ResourceManager.GetString("StrIAmApprovingThisDocument1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I am the author of this document.
        /// </summary>
        public static string StrIAmTheAuthorOfThisDocument {
            get {
                return ResourceManager.GetString("StrIAmTheAuthorOfThisDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I am the author of this document:.
        /// </summary>
        public static string StrIAmTheAuthorOfThisDocument1 {
            get {
                return ResourceManager.GetString("StrIAmTheAuthorOfThisDocument1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I attest to the accuracy and integrity of this document.
        /// </summary>
        public static string StrIAttestTheAccuracyAndIntegrityOfThisDocument {
            get {
                return ResourceManager.GetString("StrIAttestTheAccuracyAndIntegrityOfThisDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I attest to the accuracy and integrity of this document:.
        /// </summary>
        public static string StrIAttestTheAccuracyAndIntegrityOfThisDocument1 {
            get {
                return ResourceManager.GetString("StrIAttestTheAccuracyAndIntegrityOfThisDocument1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon.
        /// </summary>
        public static string StrIcon {
            get {
                return ResourceManager.GetString("StrIcon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon:.
        /// </summary>
        public static string StrIconColon {
            get {
                return ResourceManager.GetString("StrIconColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon Color.
        /// </summary>
        public static string StrIconColor {
            get {
                return ResourceManager.GetString("StrIconColor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon is too big.
        /// </summary>
        public static string StrIconIsTooBig {
            get {
                return ResourceManager.GetString("StrIconIsTooBig", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Icon is too small.
        /// </summary>
        public static string StrIconIsTooSmall {
            get {
                return ResourceManager.GetString("StrIconIsTooSmall", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID.
        /// </summary>
        public static string StrID {
            get {
                return ResourceManager.GetString("StrID", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to ID:.
        /// </summary>
        public static string StrIDColon {
            get {
                return ResourceManager.GetString("StrIDColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I decline.
        /// </summary>
        public static string StrIDecline {
            get {
                return ResourceManager.GetString("StrIDecline", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Identity.
        /// </summary>
        public static string StrIdentity {
            get {
                return ResourceManager.GetString("StrIdentity", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to IFC Converter.
        /// </summary>
        public static string StrIFCConverter {
            get {
                return ResourceManager.GetString("StrIFCConverter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If this should NOT be treated as a SharePoint site, select Optionsâ€¦ and select the appropriate server type.
        /// </summary>
        public static string StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon {
            get {
                return ResourceManager.GetString("StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to If you update the links, Excel will attempt retrieve the latest version of the files, and will then update the file data appropriately..
        /// </summary>
        public static string StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe {
            get {
                return ResourceManager.GetString("StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore.
        /// </summary>
        public static string StrIgnore {
            get {
                return ResourceManager.GetString("StrIgnore", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore All.
        /// </summary>
        public static string StrIgnoreAll {
            get {
                return ResourceManager.GetString("StrIgnoreAll", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore Once.
        /// </summary>
        public static string StrIgnoreOnce {
            get {
                return ResourceManager.GetString("StrIgnoreOnce", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore Selected Parts.
        /// </summary>
        public static string StrIgnoreSelectedParts {
            get {
                return ResourceManager.GetString("StrIgnoreSelectedParts", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Ignore Tiny Line Segments.
        /// </summary>
        public static string StrIgnoreTinyLineSegments {
            get {
                return ResourceManager.GetString("StrIgnoreTinyLineSegments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I have reviewed this document.
        /// </summary>
        public static string StrIHaveReviewedThisDocument {
            get {
                return ResourceManager.GetString("StrIHaveReviewedThisDocument", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I have reviewed this document:.
        /// </summary>
        public static string StrIHaveReviewedThisDocument1 {
            get {
                return ResourceManager.GetString("StrIHaveReviewedThisDocument1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I…I.....I........I...........I.............I.................I.....................I.........................I.................................I.......................................I.................................I......................I...........
        ///I▎µí¶§⪿̈È˚ÆÇ␶␦␤␞␞␑␈␇␈␇␈␋␋␅␅∅–~
        ///
        ///.
        /// </summary>
        public static string StrIIIIIIEllipsis {
            get {
                return ResourceManager.GetString("StrIIIIIIEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to I…I.....I........I...........I.............I.................I.....................I.........................I.................................I.......................................I.................................I......................I...........
        ///I▎µí¶§⪿̈È˚ÆÇ␤␦␦␆␤␦␆␆␆␦␦␦␆␆▎≈∅∅~
        ///
        ///.
        /// </summary>
        public static string StrIIiIiiEllipsis_1 {
            get {
                return ResourceManager.GetString("StrIIiIiiEllipsis_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Illustration.
        /// </summary>
        public static string StrIllustration {
            get {
                return ResourceManager.GetString("StrIllustration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image.
        /// </summary>
        public static string StrImage {
            get {
                return ResourceManager.GetString("StrImage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Anti-Aliasing.
        /// </summary>
        public static string StrImageAntiAliasing {
            get {
                return ResourceManager.GetString("StrImageAntiAliasing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Band Limit (inches):.
        /// </summary>
        public static string StrImageBandLimitColon {
            get {
                return ResourceManager.GetString("StrImageBandLimitColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Band Size (in):.
        /// </summary>
        public static string StrImageBandSizeColon {
            get {
                return ResourceManager.GetString("StrImageBandSizeColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image:.
        /// </summary>
        public static string StrImageColon {
            get {
                return ResourceManager.GetString("StrImageColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Compression.
        /// </summary>
        public static string StrImageCompression {
            get {
                return ResourceManager.GetString("StrImageCompression", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Drag and Drop Behavior:.
        /// </summary>
        public static string StrImageDragDropBehaviorColon {
            get {
                return ResourceManager.GetString("StrImageDragDropBehaviorColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Files (*.BMP, *.JPG, *.PNG, *.TIF)|*.BMP;*.JPG;*.PNG;*.TIF.
        /// </summary>
        public static string StrImageEditOpenDialogFileFilter {
            get {
                return ResourceManager.GetString("StrImageEditOpenDialogFileFilter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image from File.
        /// </summary>
        public static string StrImageFromFile {
            get {
                return ResourceManager.GetString("StrImageFromFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Import Colorspace:.
        /// </summary>
        public static string StrImageImportColorspaceColon {
            get {
                return ResourceManager.GetString("StrImageImportColorspaceColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Import Resolution:.
        /// </summary>
        public static string StrImageImportResolutionColon {
            get {
                return ResourceManager.GetString("StrImageImportResolutionColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Preprocessing.
        /// </summary>
        public static string StrImagePreprocessing {
            get {
                return ResourceManager.GetString("StrImagePreprocessing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Properties.
        /// </summary>
        public static string StrImageProperties {
            get {
                return ResourceManager.GetString("StrImageProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Resolution.
        /// </summary>
        public static string StrImageResolution {
            get {
                return ResourceManager.GetString("StrImageResolution", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Resolution:.
        /// </summary>
        public static string StrImageResolutionColon {
            get {
                return ResourceManager.GetString("StrImageResolutionColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Resolutions.
        /// </summary>
        public static string StrImageResolutions {
            get {
                return ResourceManager.GetString("StrImageResolutions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Images.
        /// </summary>
        public static string StrImages {
            get {
                return ResourceManager.GetString("StrImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Images…..
        /// </summary>
        public static string StrImagesEllipsis {
            get {
                return ResourceManager.GetString("StrImagesEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Image Vector Grid.
        /// </summary>
        public static string StrImageVectorGrid {
            get {
                return ResourceManager.GetString("StrImageVectorGrid", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Autocad Line Styles….
        /// </summary>
        public static string StrImportAutoCADLineStylesEllipsis {
            get {
                return ResourceManager.GetString("StrImportAutoCADLineStylesEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Autocad Pattern….
        /// </summary>
        public static string StrImportAutoCADPatternEllipsis {
            get {
                return ResourceManager.GetString("StrImportAutoCADPatternEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Comments.
        /// </summary>
        public static string StrImportComments {
            get {
                return ResourceManager.GetString("StrImportComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import….
        /// </summary>
        public static string StrImportEllipsis {
            get {
                return ResourceManager.GetString("StrImportEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import FDF.
        /// </summary>
        public static string StrImportFDF {
            get {
                return ResourceManager.GetString("StrImportFDF", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Fields.
        /// </summary>
        public static string StrImportFields {
            get {
                return ResourceManager.GetString("StrImportFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import IE Favorites.
        /// </summary>
        public static string StrImportIEFavorites {
            get {
                return ResourceManager.GetString("StrImportIEFavorites", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Layer.
        /// </summary>
        public static string StrImportLayer {
            get {
                return ResourceManager.GetString("StrImportLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Layer from Page.
        /// </summary>
        public static string StrImportLayerFromPage {
            get {
                return ResourceManager.GetString("StrImportLayerFromPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Options.
        /// </summary>
        public static string StrImportOptions {
            get {
                return ResourceManager.GetString("StrImportOptions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Stamp.
        /// </summary>
        public static string StrImportStamp {
            get {
                return ResourceManager.GetString("StrImportStamp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import Template Files.
        /// </summary>
        public static string StrImportTemplateFiles {
            get {
                return ResourceManager.GetString("StrImportTemplateFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Import User Defined Columns….
        /// </summary>
        public static string StrImportUserDefinedColumns {
            get {
                return ResourceManager.GetString("StrImportUserDefinedColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In.
        /// </summary>
        public static string StrIn {
            get {
                return ResourceManager.GetString("StrIn", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inactive.
        /// </summary>
        public static string StrInactive {
            get {
                return ResourceManager.GetString("StrInactive", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inactive Session.
        /// </summary>
        public static string StrInactiveSession {
            get {
                return ResourceManager.GetString("StrInactiveSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inbound Count.
        /// </summary>
        public static string StrInboundCount {
            get {
                return ResourceManager.GetString("StrInboundCount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inch:.
        /// </summary>
        public static string StrInch {
            get {
                return ResourceManager.GetString("StrInch", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inches.
        /// </summary>
        public static string strInches {
            get {
                return ResourceManager.GetString("strInches", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inches ,,.
        /// </summary>
        public static string StrInches6 {
            get {
                return ResourceManager.GetString("StrInches6", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include.
        /// </summary>
        public static string StrInclude {
            get {
                return ResourceManager.GetString("StrInclude", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Absolute Hyperlinks.
        /// </summary>
        public static string StrIncludeAbsoluteHyperlinks {
            get {
                return ResourceManager.GetString("StrIncludeAbsoluteHyperlinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Annotations.
        /// </summary>
        public static string StrIncludeAnnotations {
            get {
                return ResourceManager.GetString("StrIncludeAnnotations", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Appearance Properties.
        /// </summary>
        public static string StrIncludeAppearanceProperties {
            get {
                return ResourceManager.GetString("StrIncludeAppearanceProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Attendees List.
        /// </summary>
        public static string StrIncludeAttendeesList {
            get {
                return ResourceManager.GetString("StrIncludeAttendeesList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Bookmarks.
        /// </summary>
        public static string StrIncludeBookmarks {
            get {
                return ResourceManager.GetString("StrIncludeBookmarks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Capture Media Addendum.
        /// </summary>
        public static string StrIncludeCaptureMediaAddendum {
            get {
                return ResourceManager.GetString("StrIncludeCaptureMediaAddendum", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include:.
        /// </summary>
        public static string StrIncludeColon {
            get {
                return ResourceManager.GetString("StrIncludeColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Column Headers.
        /// </summary>
        public static string StrIncludeColumnHeaders {
            get {
                return ResourceManager.GetString("StrIncludeColumnHeaders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Comments.
        /// </summary>
        public static string StrIncludeComments {
            get {
                return ResourceManager.GetString("StrIncludeComments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Date.
        /// </summary>
        public static string StrIncludeDate {
            get {
                return ResourceManager.GetString("StrIncludeDate", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Dependencies.
        /// </summary>
        public static string StrIncludeDependencies {
            get {
                return ResourceManager.GetString("StrIncludeDependencies", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Included In Sync.
        /// </summary>
        public static string StrIncludedInSync {
            get {
                return ResourceManager.GetString("StrIncludedInSync", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Document List.
        /// </summary>
        public static string StrIncludeDocumentList {
            get {
                return ResourceManager.GetString("StrIncludeDocumentList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Documents List.
        /// </summary>
        public static string StrIncludeDocumentsList {
            get {
                return ResourceManager.GetString("StrIncludeDocumentsList", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Empty Fields.
        /// </summary>
        public static string StrIncludeEmptyFields {
            get {
                return ResourceManager.GetString("StrIncludeEmptyFields", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include File Attachments.
        /// </summary>
        public static string StrIncludeFileAttachments {
            get {
                return ResourceManager.GetString("StrIncludeFileAttachments", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include File Extension.
        /// </summary>
        public static string StrIncludeFileExtension {
            get {
                return ResourceManager.GetString("StrIncludeFileExtension", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Filtered Record Items.
        /// </summary>
        public static string StrIncludeFilteredRecordItems {
            get {
                return ResourceManager.GetString("StrIncludeFilteredRecordItems", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Flattened Markups.
        /// </summary>
        public static string StrIncludeFlattenedMarkups {
            get {
                return ResourceManager.GetString("StrIncludeFlattenedMarkups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Hyperlinks.
        /// </summary>
        public static string StrIncludeHyperlinks {
            get {
                return ResourceManager.GetString("StrIncludeHyperlinks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include ID Columns.
        /// </summary>
        public static string StrIncludeIDColumns {
            get {
                return ResourceManager.GetString("StrIncludeIDColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Incremental changes.
        /// </summary>
        public static string StrIncludeIncrementalChanges {
            get {
                return ResourceManager.GetString("StrIncludeIncrementalChanges", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include In Totals.
        /// </summary>
        public static string StrIncludeInTotals {
            get {
                return ResourceManager.GetString("StrIncludeInTotals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Markup Quantity:.
        /// </summary>
        public static string StrIncludeMarkupQuantityColon {
            get {
                return ResourceManager.GetString("StrIncludeMarkupQuantityColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Markups.
        /// </summary>
        public static string StrIncludeMarkups {
            get {
                return ResourceManager.GetString("StrIncludeMarkups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Markups In Snapshots.
        /// </summary>
        public static string StrIncludeMarkupsInSnapshots {
            get {
                return ResourceManager.GetString("StrIncludeMarkupsInSnapshots", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Markups In Snapshots From Spaces.
        /// </summary>
        public static string StrIncludeMarkupsInSnapshotsFromSpaces {
            get {
                return ResourceManager.GetString("StrIncludeMarkupsInSnapshotsFromSpaces", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Measurement Units.
        /// </summary>
        public static string StrIncludeMeasurementUnits {
            get {
                return ResourceManager.GetString("StrIncludeMeasurementUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Model Space.
        /// </summary>
        public static string StrIncludeModelSpace {
            get {
                return ResourceManager.GetString("StrIncludeModelSpace", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Nested Bookmarks.
        /// </summary>
        public static string StrIncludeNestedBookmarks {
            get {
                return ResourceManager.GetString("StrIncludeNestedBookmarks", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Non Table Content.
        /// </summary>
        public static string StrIncludeNonTableContent {
            get {
                return ResourceManager.GetString("StrIncludeNonTableContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Option To Hide Layer.
        /// </summary>
        public static string StrIncludeOptionToHideLayer {
            get {
                return ResourceManager.GetString("StrIncludeOptionToHideLayer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Page Content.
        /// </summary>
        public static string StrIncludePageContent {
            get {
                return ResourceManager.GetString("StrIncludePageContent", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Page Numbers.
        /// </summary>
        public static string StrIncludePageNumbers {
            get {
                return ResourceManager.GetString("StrIncludePageNumbers", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Selected.
        /// </summary>
        public static string StrIncludeSelected {
            get {
                return ResourceManager.GetString("StrIncludeSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Sheet Prefix.
        /// </summary>
        public static string StrIncludeSheetPrefix {
            get {
                return ResourceManager.GetString("StrIncludeSheetPrefix", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Subfolders.
        /// </summary>
        public static string StrIncludeSubfolders {
            get {
                return ResourceManager.GetString("StrIncludeSubfolders", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Sub Folders.
        /// </summary>
        public static string StrIncludeSubFolders_1 {
            get {
                return ResourceManager.GetString("StrIncludeSubFolders_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Text From OCRed Files.
        /// </summary>
        public static string StrIncludeTextFromOCRedFiles {
            get {
                return ResourceManager.GetString("StrIncludeTextFromOCRedFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Totals.
        /// </summary>
        public static string StrIncludeTotals {
            get {
                return ResourceManager.GetString("StrIncludeTotals", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Units:.
        /// </summary>
        public static string StrIncludeUnitsColon {
            get {
                return ResourceManager.GetString("StrIncludeUnitsColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include Upper Case Words.
        /// </summary>
        public static string StrIncludeUpperCaseWords {
            get {
                return ResourceManager.GetString("StrIncludeUpperCaseWords", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Include User Markups.
        /// </summary>
        public static string StrIncludeUserMarkups {
            get {
                return ResourceManager.GetString("StrIncludeUserMarkups", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Including {0} {1,plural,one{image} other{images}} ({2}).
        /// </summary>
        public static string StrIncludingXImages {
            get {
                return ResourceManager.GetString("StrIncludingXImages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Incorrect Password.
        /// </summary>
        public static string StrIncorrectPassword {
            get {
                return ResourceManager.GetString("StrIncorrectPassword", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase Icon Size.
        /// </summary>
        public static string StrIncreaseIconSize {
            get {
                return ResourceManager.GetString("StrIncreaseIconSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increase thumbnail size.
        /// </summary>
        public static string StrIncreaseThumbnailSize {
            get {
                return ResourceManager.GetString("StrIncreaseThumbnailSize", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Increment:.
        /// </summary>
        public static string StrIncrementColon {
            get {
                return ResourceManager.GetString("StrIncrementColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Independent Units.
        /// </summary>
        public static string StrIndependentUnits {
            get {
                return ResourceManager.GetString("StrIndependentUnits", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index.
        /// </summary>
        public static string StrIndex {
            get {
                return ResourceManager.GetString("StrIndex", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Index Style:.
        /// </summary>
        public static string StrIndexStyle {
            get {
                return ResourceManager.GetString("StrIndexStyle", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inherit.
        /// </summary>
        public static string StrInherit {
            get {
                return ResourceManager.GetString("StrInherit", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to inherit.
        /// </summary>
        public static string StrInherit_1 {
            get {
                return ResourceManager.GetString("StrInherit_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inherits the user settings which were last changed, unless settings are changed in this section. In that case any newly opened document will use the modified value.
        /// 
        ///Caution: Changing settings here could negatively impact PDF file size..
        /// </summary>
        public static string StrInheritDesc {
            get {
                return ResourceManager.GetString("StrInheritDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inherit Zoom.
        /// </summary>
        public static string StrInheritZoom {
            get {
                return ResourceManager.GetString("StrInheritZoom", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialize Custom Columns.
        /// </summary>
        public static string StrInitializeCustomColumns {
            get {
                return ResourceManager.GetString("StrInitializeCustomColumns", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initialize Custom Status.
        /// </summary>
        public static string StrInitializeCustomStatus {
            get {
                return ResourceManager.GetString("StrInitializeCustomStatus", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initializing.
        /// </summary>
        public static string StrInitializing {
            get {
                return ResourceManager.GetString("StrInitializing", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Initial Workflow Wizard.
        /// </summary>
        public static string StrInitialWorkflowWizard {
            get {
                return ResourceManager.GetString("StrInitialWorkflowWizard", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Use this wizard in order to setup your administrative credentials, as well as configure the server location and status list.
        /// 
        ///You can modify these settings and change them at any time in this wizard or through the Administration Settings section under Program Settings. {0}.
        /// </summary>
        public static string StrInitialWorkflowWizardDescription {
            get {
                return ResourceManager.GetString("StrInitialWorkflowWizardDescription", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inline Image Color Issues.
        /// </summary>
        public static string StrInlineImageColorIssues {
            get {
                return ResourceManager.GetString("StrInlineImageColorIssues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inline Image Interpolation Issues.
        /// </summary>
        public static string StrInlineImageInterpolationIssues {
            get {
                return ResourceManager.GetString("StrInlineImageInterpolationIssues", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In Progress.
        /// </summary>
        public static string StrInProgress {
            get {
                return ResourceManager.GetString("StrInProgress", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input.
        /// </summary>
        public static string StrInput {
            get {
                return ResourceManager.GetString("StrInput", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Folder Location.
        /// </summary>
        public static string StrInputFolderLocation {
            get {
                return ResourceManager.GetString("StrInputFolderLocation", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Folder Location….
        /// </summary>
        public static string StrInputFolderLocationEllipsis {
            get {
                return ResourceManager.GetString("StrInputFolderLocationEllipsis", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Form.
        /// </summary>
        public static string StrInputForm {
            get {
                return ResourceManager.GetString("StrInputForm", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Input Text:.
        /// </summary>
        public static string StrInputTextColon {
            get {
                return ResourceManager.GetString("StrInputTextColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert.
        /// </summary>
        public static string StrInsert {
            get {
                return ResourceManager.GetString("StrInsert", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert 3D PDF Page.
        /// </summary>
        public static string StrInsert3DPDFPage {
            get {
                return ResourceManager.GetString("StrInsert3DPDFPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Blank Page.
        /// </summary>
        public static string StrInsertBlankPage {
            get {
                return ResourceManager.GetString("StrInsertBlankPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert:.
        /// </summary>
        public static string StrInsertColon {
            get {
                return ResourceManager.GetString("StrInsertColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserted Text Properties.
        /// </summary>
        public static string StrInsertedTextProperties {
            get {
                return ResourceManager.GetString("StrInsertedTextProperties", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Files.
        /// </summary>
        public static string StrInsertFiles {
            get {
                return ResourceManager.GetString("StrInsertFiles", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserting pages.
        /// </summary>
        public static string StrInsertingPages {
            get {
                return ResourceManager.GetString("StrInsertingPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inserting pages from {0}.
        /// </summary>
        public static string StrInsertingPagesFromX {
            get {
                return ResourceManager.GetString("StrInsertingPagesFromX", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Layered Page.
        /// </summary>
        public static string StrInsertLayeredPage {
            get {
                return ResourceManager.GetString("StrInsertLayeredPage", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert New.
        /// </summary>
        public static string StrInsertNew {
            get {
                return ResourceManager.GetString("StrInsertNew", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Page Break Per.
        /// </summary>
        public static string StrInsertPageBreakPer {
            get {
                return ResourceManager.GetString("StrInsertPageBreakPer", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Pages.
        /// </summary>
        public static string StrInsertPages {
            get {
                return ResourceManager.GetString("StrInsertPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Pages From Scanner.
        /// </summary>
        public static string StrInsertPagesFromScanner {
            get {
                return ResourceManager.GetString("StrInsertPagesFromScanner", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert, Reorder, or Delete Pages.
        /// </summary>
        public static string StrInsertReorderDeletePages {
            get {
                return ResourceManager.GetString("StrInsertReorderDeletePages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert, Reorder, or Delete pages .
        /// </summary>
        public static string StrInsertReorderDeletePages1 {
            get {
                return ResourceManager.GetString("StrInsertReorderDeletePages1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Revised Pages After Current Pages.
        /// </summary>
        public static string StrInsertRevisedPagesAfterCurrentPages {
            get {
                return ResourceManager.GetString("StrInsertRevisedPagesAfterCurrentPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insert Revised Pages Before Current Pages.
        /// </summary>
        public static string StrInsertRevisedPagesBeforeCurrentPages {
            get {
                return ResourceManager.GetString("StrInsertRevisedPagesBeforeCurrentPages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to In Session.
        /// </summary>
        public static string StrInSession {
            get {
                return ResourceManager.GetString("StrInSession", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Inset.
        /// </summary>
        public static string StrInset {
            get {
                return ResourceManager.GetString("StrInset", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Install Printer.
        /// </summary>
        public static string StrInstallPrinter {
            get {
                return ResourceManager.GetString("StrInstallPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instruction Label.
        /// </summary>
        public static string StrInstructionLabel {
            get {
                return ResourceManager.GetString("StrInstructionLabel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Instructions.
        /// </summary>
        public static string StrInstructions {
            get {
                return ResourceManager.GetString("StrInstructions", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Insufficient memory to load the selected printer's settings.
        /// </summary>
        public static string StrInsufficientMemoryToLoadSelectedPrinter {
            get {
                return ResourceManager.GetString("StrInsufficientMemoryToLoadSelectedPrinter", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Interleave Pages.
        /// </summary>
        public static string StrInterleavePages {
            get {
                return ResourceManager.GetString("StrInterleavePages", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Intersection:.
        /// </summary>
        public static string StrIntersectionColon {
            get {
                return ResourceManager.GetString("StrIntersectionColon", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Into.
        /// </summary>
        public static string StrInto {
            get {
                return ResourceManager.GetString("StrInto", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to into.
        /// </summary>
        public static string StrInto_1 {
            get {
                return ResourceManager.GetString("StrInto_1", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to into file:.
        /// </summary>
        public static string StrIntoFile {
            get {
                return ResourceManager.GetString("StrIntoFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid actions scheduled for deletion.
        /// </summary>
        public static string StrInvalidActionsScheduled {
            get {
                return ResourceManager.GetString("StrInvalidActionsScheduled", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalidate/Remove Digital Signatures.
        /// </summary>
        public static string StrInvalidateRemoveDigitalSignatures {
            get {
                return ResourceManager.GetString("StrInvalidateRemoveDigitalSignatures", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Author.
        /// </summary>
        public static string StrInvalidAuthor {
            get {
                return ResourceManager.GetString("StrInvalidAuthor", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Characters.
        /// </summary>
        public static string StrInvalidCharacters {
            get {
                return ResourceManager.GetString("StrInvalidCharacters", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Character!.
        /// </summary>
        public static string StrInvalidCharacterSave {
            get {
                return ResourceManager.GetString("StrInvalidCharacterSave", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Destination.
        /// </summary>
        public static string StrInvalidDestination {
            get {
                return ResourceManager.GetString("StrInvalidDestination", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid File.
        /// </summary>
        public static string StrInvalidFile {
            get {
                return ResourceManager.GetString("StrInvalidFile", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Invalid Height.
        /// </summary>
        public static string StrInvalidHeight {
            get {
                return ResourceManager.GetString("StrInvalidHeight", resourceCulture);
            }
        }
    }
}
