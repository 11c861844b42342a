/*
 * Builds a fixed snapshot of the conversion options for one application by merging three sources:
 * string values read from that application's registry key and its Encryption subkey, the job
 * options passed in, and the flags passed as arguments. Every property has a private setter and is
 * set only in the constructor, so code such as ADistilleryDoc.DoPostprocessing reads one
 * unchanging set of options for the whole conversion. ToString lists every property for logging,
 * with the two password values masked.
 */
#region Using

using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using SelviDex;
using System;
using System.ComponentModel;
using System.Text;
using Mirilix.Core.Utilities.Dependencies;

#endregion

namespace Mirilix.DistilleryMS
{
    /// <summary>
    /// A simple DTO that takes the conversion settings as accessed via
    /// the registry and converts it into something that is minimally
    /// decoupled from the UI
    /// </summary>
    public class ConversionSettings
    {
        /// <summary>
        /// The registry fallbacks are strings because each value is read as text and then parsed or
        /// compared with "0". A flag default of "1" turns that option on when the value is absent.
        /// </summary>
        private const string DEFAULT_FILETYPE_EXT = ".pdf";
        private const string DEFAULT_COLOR_DEPTH = "4";
        private const string DEFAULT_APPEND_MODE = "0";
        private const string DEFAULT_DELETETARGETPS = "1";
        private const string DEFAULT_DELETESOURCEPS = "1";
        private const string DEFAULT_OPENINVIEWER = "1";
        private const string DEFAULT_FORMAT_HIDDEN_PARAGRAPHS = "1";
        private const string DEFAULT_LINE_QUALITY = "0";
        /// <summary>
        /// Used when the job options give a resolution below zero; see the constructor.
        /// </summary>
        private const int DEFAULT_ASPOSE_IMAGE_RESOLUTION = 220;
        /// <summary>
        /// Computed once, when the type is first used, from the brand's product year. The
        /// application name is appended per instance, so each application reads its own key. If the
        /// brand lookup throws here, the type fails to initialize and no instance can be built.
        /// </summary>
        private static readonly string BREWERY_REG_KEY = @"Software\Mirilix Software\" + UtilitiesFactory.Worker.GetBrand().ProductYear + @"\Brewery\V45\";

        public string DefaultFileTypeExtension { get; private set; }
        public ConverterAppendMode AppendMode { get; private set; }
        public bool ShouldOpenInViewer { get; private set; }
        public bool DeleteSourcePs { get; private set; }
        public bool DeleteTargetPs { get; private set; }
        public bool FormatHiddenParagraphs { get; private set; }
        public bool TransferProperties { get; private set; }
        public bool TransferHyperlinks { get; private set; }
        public bool TransferFormFields { get; private set; }
        public bool TransferBookmarks { get; private set; }
        public bool TransferWordBookmarks { get; private set; }
        public bool TransferWordHeadings { get; private set; }
        public bool BookmarkHyperlinks { get; private set; }
        public int HeadingBookmarkLevels { get; private set; }
        public APageSetup PageSetup { get; private set; }
        public bool LineQuality { get; private set; }
        public ConverterColorDepth ColorDepth { get; private set; }
        public int ImageResolution { get; private set; }
        public ConverterImageCompression ImageCompression { get; private set; }
        public AliasLevel AliasGraphics { get; private set; }
        public AliasLevel AliasText { get; private set; }
        public bool LineMerge { get; private set; }
        public int JpegQuality { get; private set; }
        public double BlendAlpha { get; private set; }
        public int BlendMode { get; private set; }
        /// <summary>
        /// Held decrypted in memory. ADistilleryDoc.Password returns this value when it is not null
        /// or empty, and otherwise falls back to OwnerPassword.
        /// </summary>
        public string PermissionsPassword { get; private set; }
        public string OwnerPassword { get; private set; }
        public bool HasPermissionsEnable { get; private set; }
        public bool HasOwnerEnable { get; private set; }
        public bool HasEnablePrintingPermission { get; private set; }
        public bool HasPrintQualityPermission { get; private set; }
        public bool HasModifyPermission { get; private set; }
        public bool HasAnnotationsPermission { get; private set; }
        public bool HasSignPermission { get; private set; }
        public bool HasInsertPermission { get; private set; }
        public bool HasCopyPermission { get; private set; }
        public bool HasCopyForAccessPermission { get; private set; }
        public bool PostProcess { get; private set; }
        public bool ProcessMasks { get; private set; }
        public bool FixStripedImageTransparency { get; private set; }
        public bool CombineStripedImages { get; private set; }
        public bool OptimizeSolidColorImages { get; private set; }
        public bool RemoveTextClipping { get; private set; }
        public bool ReduceClippingComplexity { get; private set; }
        /// <summary>
        /// This is only the starting output version. DoPostprocessing raises it to 1.7 for
        /// documents with images unless it is vA_1b.
        /// </summary>
        public PDFVersion PDFVersion { get; private set; }

        public ConversionSettings(string appName, JobOpts jobOptions,
            APageSetup pageSetup,
            bool transferCustomProperties,
            bool transferHyperlinks,
            bool transferFormFields,
            bool transferBookmarks,
            bool transferWordBookmarks,
            bool transferWordHeadings,
            bool bookmarkHyperlinks,
            int headingBookmarkLevels)
        {
            // Both keys are disposed at the end of the constructor by the using declarations, so
            // every registry read must happen inside the constructor.
            var path = BREWERY_REG_KEY + appName;
            using var subkeyMain = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(path);
            using var subkeyEncrypt = BBRegistryFactory.GetRegistry().CurrentUser.CreateSubKey(path + @"\Encryption");

            // A null main key stops construction with a plain Exception, so callers never receive
            // partly filled settings.
            if (subkeyMain == null)
            {
                throw new Exception("RegistryKey '" + path + " does not exist");
            }

            // Each value is cast to string, so a value stored as a number instead of text throws
            // InvalidCastException. int.Parse also throws on text that is not a number.
            DefaultFileTypeExtension = (string) subkeyMain.GetValue("DefaultFileType", DEFAULT_FILETYPE_EXT);
            AppendMode =
                (ConverterAppendMode) int.Parse((string) subkeyMain.GetValue("AppendMode", DEFAULT_APPEND_MODE));
            // A flag is true for any stored text other than "0", for example "1" or "yes". A
            // missing value uses the default constant above.
            ShouldOpenInViewer = (string) subkeyMain.GetValue("OpenInViewer", DEFAULT_OPENINVIEWER) != "0";
            DeleteSourcePs = (string) subkeyMain.GetValue("DeleteSourcePs", DEFAULT_DELETESOURCEPS) != "0";
            DeleteTargetPs = (string) subkeyMain.GetValue("DeleteTargetPs", DEFAULT_DELETETARGETPS) != "0";
            FormatHiddenParagraphs = (string) subkeyMain.GetValue("FormatHiddenParagraphs",
                                                                  DEFAULT_FORMAT_HIDDEN_PARAGRAPHS) != "0";
            // These values come straight from the caller. TransferProperties controls both the
            // custom and the document property transfer in DoPostprocessing.
            TransferProperties = transferCustomProperties;
            TransferHyperlinks = transferHyperlinks;
            TransferFormFields = transferFormFields;
            TransferBookmarks = transferBookmarks;
            BookmarkHyperlinks = bookmarkHyperlinks;
            TransferWordBookmarks = transferWordBookmarks;
            TransferWordHeadings = transferWordHeadings;
            HeadingBookmarkLevels = headingBookmarkLevels;
            // May be null, in which case DoPostprocessing skips page resizing.
            PageSetup = pageSetup;
            LineQuality = (string) subkeyMain.GetValue("LineQuality", DEFAULT_LINE_QUALITY) != "0";
            ColorDepth =
                (ConverterColorDepth) int.Parse((string) subkeyMain.GetValue("ColorDepth", DEFAULT_COLOR_DEPTH));
            // Any negative resolution, such as -1, means unset and gives 220. A value of 0 or more
            // is kept as it is, so 0 stays 0.
            ImageResolution = jobOptions.ImageResolution > -1
                                  ? jobOptions.ImageResolution
                                  : DEFAULT_ASPOSE_IMAGE_RESOLUTION;
            ImageCompression = (ConverterImageCompression) jobOptions.ImageCompression;
            AliasGraphics = (AliasLevel) jobOptions.ImageAliasingGraphics;
            AliasText = (AliasLevel) jobOptions.ImageAliasingText;
            JpegQuality = jobOptions.JpegQuality;
            LineMerge = jobOptions.LineMergeOn;
            BlendAlpha = jobOptions.BlendAlpha;
            BlendMode = jobOptions.BlendMode;
            // The stored values are passed through BBEncryption.Decrypt once per settings object.
            // A missing value is read as an empty string before decryption.
            PermissionsPassword = BBEncryption.Decrypt((string) subkeyEncrypt.GetValue("PermissionsPW", ""));
            OwnerPassword = BBEncryption.Decrypt((string) subkeyEncrypt.GetValue("OwnerPW", ""));
            // Each value in the Encryption key defaults to "0" when it is missing.
            HasPermissionsEnable = (string) subkeyEncrypt.GetValue("Permissions", "0") != "0";
            HasOwnerEnable = (string) subkeyEncrypt.GetValue("Owner", "0") != "0";
            HasEnablePrintingPermission = (string) subkeyEncrypt.GetValue("EnablePrinting", "0") != "0";
            HasPrintQualityPermission = (string) subkeyEncrypt.GetValue("PrintQuality", "0") == "0";
            HasModifyPermission = (string) subkeyEncrypt.GetValue("Modify", "0") != "0";
            HasAnnotationsPermission = (string) subkeyEncrypt.GetValue("Annotations", "0") != "0";
            HasSignPermission = (string) subkeyEncrypt.GetValue("Sign", "0") != "0";
            HasInsertPermission = (string) subkeyEncrypt.GetValue("Insert", "0") != "0";
            HasCopyPermission = (string) subkeyEncrypt.GetValue("Copy", "0") != "0";
            HasCopyForAccessPermission = (string) subkeyEncrypt.GetValue("CopyForAccess", "0") != "0";
            // The remaining fields come only from the job options.
            PostProcess = jobOptions.PDFPostProcess;
            ProcessMasks = jobOptions.PDFProcessMasks;
            FixStripedImageTransparency = jobOptions.PDFFixStripedImageTransparency;
            CombineStripedImages = jobOptions.PDFCombineAdjacentImages;
            OptimizeSolidColorImages = jobOptions.PDFOptimizeSolidColorImages;
            RemoveTextClipping = jobOptions.PDFRemoveTextClipping;
            ReduceClippingComplexity = jobOptions.PDFSimplifyClippingPaths;
            PDFVersion = (PDFVersion) jobOptions.PDFVersion;
        }

        /// <summary>
        /// Walks the properties through TypeDescriptor and writes one Name=Value line for each. The
        /// two password properties are matched by name and written as ****, so renaming either
        /// property would remove the mask. Any failure returns an error text instead of throwing,
        /// so logging the settings cannot break a conversion.
        /// </summary>
        public override string ToString()
        {
            try
            {
                var sb = new StringBuilder();

                foreach (PropertyDescriptor descriptor in TypeDescriptor.GetProperties(this))
                {
                    var value = descriptor.Name == "PermissionsPassword" || descriptor.Name == "OwnerPassword"
                                    ? (object) "****"
                                    : descriptor.GetValue(this);
                    sb.AppendLine(string.Format("{0}={1}", descriptor.Name, value));
                }

                return sb.ToString();
            }
            catch (Exception e)
            {
                return "ConversionSettings.ToString() error! " + e.ToString();
            }
        }
    }
}
