using System;

namespace DradeZa
{
    public partial class APreferences
        : Mirilix.Core.Utilities.Eventing.Weak.WeakPropertyChangedNotifier
        , Mirilix.Types.Core.Interfaces.IFlagSettings
        , Mirilix.Types.Core.Interfaces.IBatchSignSettings
        , Mirilix.Types.Core.Interfaces.IDimmerSettings
        , Mirilix.Types.Core.Interfaces.IAnnotationSettings
        , Mirilix.Types.Core.Interfaces.ICompareReportSettings
        , Mirilix.Types.Core.Interfaces.IMeasurementSettings
        , Mirilix.Types.Core.Interfaces.IStudioSettings
        , Mirilix.Types.Core.Interfaces.ILastUsedScaleSettings
    {
        /// <summary>
        /// Read once per instance from the region current at construction, so a later region change
        /// does not alter it; metric regions get Metric and all others English.
        /// </summary>
        readonly Mirilix.Types.Core.Enums.UnitsEnu DEFAULT_UNITS = System.Globalization.RegionInfo.CurrentRegion.IsMetric ? Mirilix.Types.Core.Enums.UnitsEnu.Metric : Mirilix.Types.Core.Enums.UnitsEnu.English;
        /// <summary>
        /// Resolved once per instance at construction, not on each use.
        /// </summary>
        readonly string DEFAULT_EXPORT_BOOKMARKS_OUTPUT_PATH = Mirilix.Core.Utilities.IO.LocalDirectorySource.GetSpecialFolderPath(Mirilix.Core.Utilities.IO.BBFolders.MyDocuments);
        public bool ParseAsXFA { get; set; } = true;
        /// <summary>
        /// Colors are held as packed ARGB integers rather than color objects.
        /// </summary>
        readonly int DEFAULT_WALL_TOOL_COLOR = Mirilix.Core.Graphics.BBColor.MidnightBlue.ToArgb();
        readonly int DEFAULT_FLOOR_TOOL_COLOR = Mirilix.Core.Graphics.BBColor.ForestGreen.ToArgb();
        public delegate void UnitsHandler(Mirilix.Types.Core.Enums.UnitsEnu pNewUnits);

        #region SaveLocale
        public bool SaveLocale { get => Get(KEY_SAVE_LOCALE, false); set => Set(KEY_SAVE_LOCALE, value); }
        #endregion

        #region SyncLanguage
        /// <summary>
        /// Must match the literal default in SyncLanguage's getter; the two are separate values and
        /// can drift apart.
        /// </summary>
        public bool SYNCLANGUAGE_DEFAULT => true;
        public bool SyncLanguage { get => Get(KEY_SYNC_LANGUAGE, true); set => Set(KEY_SYNC_LANGUAGE, value); }
        #endregion

        public enum CompressionEnu
        {
            LZW,
            CCITT_G4
        }

        public enum ImageColorspace
        {
            DetermineAutomatically,
            TrueColor,
            Grayscale8bit,
            Color8bit,
            Monochrome
        }

        public enum RecoveryTypeEnu
        {
            ProcessScannedContentOnly,
            ProcessAllContent,
            DoNotProcess
        }

        public enum WordReconstructionEnu
        {
            Flowing = 0,
            Continuous = 1,
            Exact = 2,
        }

        public enum WordHeadersFooters
        {
            Retain = 0,
            AddAsText = 1,
            Remove = 2,
        }

        public enum EdgeSensitivityEnum
        {
            Low = 0,
            High = 1
        }

        /// <summary>
        /// Each value is the resolution in pixels per inch. AutoDetect is -1, so it sorts below
        /// every real resolution.
        /// </summary>
        public enum ResolutionEnu
        {
            AutoDetect = -1,
            _72PPI = 72,
            _96PPI = 96,
            _100PPI = 100,
            _120PPI = 120,
            _150PPI = 150,
            _200PPI = 200,
            _250PPI = 250,
            _300PPI = 300,
            _350PPI = 350,
            _400PPI = 400,
            _450PPI = 450,
            _600PPI = 600,
            _1200PPI = 1200,
            _2400PPI = 2400
        }

        public enum WorkbookSettingsEnu
        {
            SingleWorksheet = 0,
            WorksheetPerPage = 1
        }

        public enum CameraToolResolutionEnu
        {
            Low = 0,
            Medium = 1,
            High = 2,
            Original = 3
        }

        public enum SymbolEnu
        {
            Comma,
            Period
        }

        public enum ThousandsEnu
        {
            Comma,
            Period,
            None
        }

        public enum PropertiesModeCommentOptionEnum
        {
            NoCommentsApplied = 0,
            ApplyCommentForNonTextBoxes = 1,
            AlwaysApplyComment = 2,
        }

        public enum AlgorithmEnum
        {
            SHA1,
            SHA256,
        }

        /// <summary>
        /// ConvertTransitionDirection parses these by name, so renaming a member changes which
        /// stored strings are accepted.
        /// </summary>
        public enum PresentationTransitionEnum
        {
            None = 0,
            Blind = 1,
            Box = 2,
            Comb = 3,
            Cover = 4,
            Desolve = 5,
            Fade = 6,
            Glitter = 7,
            Push = 8,
            Random = 9,
            Replace = 10,
            Split = 11,
            Uncover = 12,
            Wipe = 13,
            ZoomIn = 14,
            ZoomOut = 15,
            Spin = 16
        }

        public enum PresentationMouseEnum
        {
            Show,
            Hide,
            DelayHide,
        }

        /// <summary>
        /// ConvertTransitionDirection matches legacy directions by these integer values (0 to 3 and
        /// 8), so renumbering or reordering members changes its results.
        /// </summary>
        public enum PresentationDirectionEnum
        {
            Down = 0,
            DownLeft = 1,
            Left = 2,
            UpLeft = 3,
            Up = 4,
            UpRight = 5,
            Right = 6,
            DownRight = 7,
            Horizontal = 8,
            Veritical = 9,
            HorizontalIn = 10,
            VerticalIn = 11,
            HorizontalOut = 12,
            VerticalOut = 13,
            In = 14,
            Out = 15,
            Cycle = 16
        }

        public enum DocumentDisplayEnum
        {
            FitPage,
            FitWidth,
            ActualSize,
        }

        public enum DocumentPageLayoutEnum
        {
            SinglePage,
            Continuous,
            SideBySide,
            ContinuousSideBySide,
            DocumentBased,
            AutoDetectByPageSize,
        }

        /// <summary>
        /// Undefined is -1, so default(RenderingEngine2D) is GDI, not Undefined.
        /// </summary>
        public enum RenderingEngine2D
        {
            GDI,
            Skia,
            SkiaGpu,
            Undefined = -1
        }

        /// <summary>
        /// Undefined is -1, so default(RenderingEngine3D) is DirectX11Hardware, not Undefined.
        /// </summary>
        public enum RenderingEngine3D
        {
            DirectX11Hardware,
            DirectX11Software,
            Disabled,
            Undefined = -1
        }

        /// <summary>
        /// The values are the actual sizes, not ordinal positions.
        /// </summary>
        public enum IndicatorSizeEnum
        {
            Small = 5,
            Medium = 10,
            Large = 20
        }

        public enum MouseWheelZoomEnum
        {
            Scroll,
            Zoom
        }

        public enum SynchronizeViewsModeEnum
        {
            Document,
            Page,
            Auto,
        }

        public enum PreferenceImportResultEnu
        {
            Success,
            ErrorNewVersion,
            ErrorException,
        }

#if REPEATED_DECLARATION // repeats P PreferenceSharePointAuthMode kept in 086_DradeZa/src/APreferences.DMSSharePointToExport.cs
        public enum PreferenceSharePointAuthMode
        {
            Legacy = 0,
            CSOM = 1,
            AzureAD = 2,
        }
#endif // REPEATED_DECLARATION

        public enum DragBehaviorForShapesEnum
        {
            DragRectangle,
            DragCurves
        }

        /// <summary>
        /// Each value is a day count. Forever is Int32.MaxValue, so it compares above every real
        /// count, and adding it to anything overflows.
        /// </summary>
        public enum RecentFileMaxDaysEnum
        {
            _30Days = 30,
            _60Days = 60,
            _90Days = 90,
            _120Days = 120,
            _365Days = 365,
            Forever = Int32.MaxValue
        }

        public enum BrowserRuntimeVersionEnum
        {
            Auto,
            Evergreen,
            Fixed
        }

        public enum ModelNavigationEnum
        {
            Rotate,
            Spin
        }
        public enum PhotoDragDropBehaviorEnu
        {
            AttachPhoto = 0,
            CreateLink = 1,
            PinOnly = 2 // appended: only pin the photo (neither attach nor link)
        }

        /// <summary>
        /// Unlimited is -1, so an ordering comparison puts it below Twenty.
        /// </summary>
        public enum FrameRateEnum
        {
            Twenty = 20,
            Thirty = 30,
            Forty = 40,
            Sixty = 60,
            Unlimited = -1,
            f25 = 25 // appended: 25 frames a second (each member's value is its rate)
        }
#if REPEATED_DECLARATION // repeats P WheelModeEnum kept in 086_DradeZa/src/APreferences.DefaultPageToEncryptionLevel.cs
        public enum WheelModeEnum { Isolate, Build, Select }
#endif // REPEATED_DECLARATION

        /// <summary>
        /// The two modes correspond to the two password pairs below: EncodePassword/DecodePassword
        /// and EncryptPassword/DecryptPassword.
        /// </summary>
        public enum DMSPasswordStorageMode { CompressedEncoding, ProtectedData, Legacy, PlainText, WithSessionPassword, UserBased } // last four appended: the names the newer preference code compares with


        /// <summary>
        /// Maps a direction stored under the old compass numbering onto the members each transition
        /// now uses, and returns the new value as a number string. For example, ("Split", "UpLeft")
        /// gives "13", which is VerticalOut. Enum.Parse throws on a name it does not know, and it
        /// also accepts numeric strings. Any pair not listed keeps its direction unchanged.
        /// </summary>
        public string ConvertTransitionDirection(string pTransition, string pOldDirection)
        {
            DradeZa.APreferences.PresentationTransitionEnum transition = (DradeZa.APreferences.PresentationTransitionEnum)Enum.Parse(typeof(DradeZa.APreferences.PresentationTransitionEnum), pTransition);
            DradeZa.APreferences.PresentationDirectionEnum direction = (DradeZa.APreferences.PresentationDirectionEnum)Enum.Parse(typeof(DradeZa.APreferences.PresentationDirectionEnum), pOldDirection);
            // The cases below test the raw number, not a member name, because they match the
            // legacy meaning of each slot.
            int iDirection = (int)direction;

            switch (transition)
            {
                case DradeZa.APreferences.PresentationTransitionEnum.Blind:
                case DradeZa.APreferences.PresentationTransitionEnum.Comb:
                    switch (iDirection)
                    {
                        case 0: // Down => Horizontal
                            direction = DradeZa.APreferences.PresentationDirectionEnum.Horizontal;
                            break;
                        case 1: // DownLeft => Vertical
                            direction = DradeZa.APreferences.PresentationDirectionEnum.Veritical;
                            break;
                    }
                    break;
                case DradeZa.APreferences.PresentationTransitionEnum.Box:
                    switch (iDirection)
                    {
                        case 0: // Down => In
                            direction = DradeZa.APreferences.PresentationDirectionEnum.In;
                            break;
                        case 2: // Left => Out
                            direction = DradeZa.APreferences.PresentationDirectionEnum.Out;
                            break;
                    }
                    break;
                case DradeZa.APreferences.PresentationTransitionEnum.Split:
                    switch (iDirection)
                    {
                        case 0: // Down => HorizontalIn
                            direction = DradeZa.APreferences.PresentationDirectionEnum.HorizontalIn;
                            break;
                        case 1: // DownLeft => VerticalIn
                            direction = DradeZa.APreferences.PresentationDirectionEnum.VerticalIn;
                            break;
                        case 2: // Left => HorizontalOut
                            direction = DradeZa.APreferences.PresentationDirectionEnum.HorizontalOut;
                            break;
                        case 3: // UpLeft => VerticalOut
                            direction = DradeZa.APreferences.PresentationDirectionEnum.VerticalOut;
                            break;
                    }
                    break;
                case DradeZa.APreferences.PresentationTransitionEnum.Glitter:
                    switch (iDirection)
                    {
                        case 0: // Down => HorizontalIn
                            direction = DradeZa.APreferences.PresentationDirectionEnum.HorizontalIn;
                            break;
                        case 1: // DownLeft => VerticalIn
                            direction = DradeZa.APreferences.PresentationDirectionEnum.VerticalIn;
                            break;
                        case 2: // Left => HorizontalOut
                            direction = DradeZa.APreferences.PresentationDirectionEnum.HorizontalOut;
                            break;
                    }
                    break;
                case DradeZa.APreferences.PresentationTransitionEnum.Cover:
                case DradeZa.APreferences.PresentationTransitionEnum.Push:
                case DradeZa.APreferences.PresentationTransitionEnum.Uncover:
                case DradeZa.APreferences.PresentationTransitionEnum.Wipe:
                case DradeZa.APreferences.PresentationTransitionEnum.ZoomIn:
                case DradeZa.APreferences.PresentationTransitionEnum.ZoomOut:
                    // 8 is Horizontal under the current numbering. For these transitions it is
                    // read as the legacy slot for Cycle.
                    if (iDirection == 8)
                        direction = DradeZa.APreferences.PresentationDirectionEnum.Cycle;
                    break;
                case DradeZa.APreferences.PresentationTransitionEnum.None:
                case DradeZa.APreferences.PresentationTransitionEnum.Spin:
                    break;
                default:
                    break;
            }

            return ((int)direction).ToString();
        }

        /// <summary>
        /// Reverses EncodePassword, undoing its steps in the opposite order. A null or empty input
        /// gives an empty result.
        /// </summary>
        public string DecodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword))
                return string.Empty;

            string encoded = DradeZa.Util.PDFUtil.ZippedHexStringToString(pPassword);
            return XOR(encoded);
        }

        /// <summary>
        /// Flips the bits first and then zips to hex, so that DecodePassword can undo each step in
        /// reverse. The round trip holds only when the output of XOR is what gets zipped.
        /// </summary>
        public string EncodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword))
                return string.Empty;

            string encrypted = XOR(pPassword);
            return DradeZa.Util.PDFUtil.StringToZippedHexString(encrypted);
        }

        /// <summary>
        /// DataProtectionScope.CurrentUser means only the same user account can decrypt the result.
        /// Both an empty input and a failure return "", so a caller cannot tell them apart.
        /// </summary>
        public string EncryptPassword(string pPassword)
        {
            if (pPassword == null || pPassword.Length == 0)
                return "";

            byte[] clearBytes = System.Text.Encoding.UTF8.GetBytes(pPassword);
            try
            {
                // This must be the same entropy that DecryptPassword passes, or Unprotect fails.
                byte[] additionalEntropy = { 0, 0, 0, 0, 0 };
                byte[] encryptedBytes = System.Security.Cryptography.ProtectedData.Protect(clearBytes, additionalEntropy, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return Convert.ToBase64String(encryptedBytes);
            }
            catch (System.Security.Cryptography.CryptographicException ce)
            {
                DradeZa.Util.PDFUtil.Report.Err(ce);
            }
            return "";
        }

        /// <summary>
        /// This implementation is intended to *decrypt* data that was *encrypted* on the *same user account*, using the user account as the encryption key (not the password).
        /// </summary>
        public string DecryptPassword(string pEncryptedPassword)
        {
            if (string.IsNullOrEmpty(pEncryptedPassword))
                 return "";

            try
            {
                byte[] additionalEntropy = { 0, 0, 0, 0, 0 };
                byte[] encryptedBytes = Convert.FromBase64String(pEncryptedPassword);
                byte[] clearBytes = System.Security.Cryptography.ProtectedData.Unprotect(encryptedBytes, additionalEntropy, System.Security.Cryptography.DataProtectionScope.CurrentUser);
                return System.Text.Encoding.UTF8.GetString(clearBytes);
            }
            catch (Exception e)
            {
                DradeZa.Util.PDFUtil.Report.Err(e);
            }
            return "";
        }

        /// <summary>
        /// Inverts the low eight bits of each character and drops any higher bits, so applying it
        /// twice restores only characters up to U+00FF. For example, 'A' (0x41) becomes 0xBE.
        /// </summary>
        private string XOR(string pString)
        {
            var builder = new System.Text.StringBuilder();
            foreach (var b in pString.ToCharArray())
            {
                byte bb = (byte)b;
                bb = (byte)~bb; // flip the bits
                builder.Append((char)bb);
            }
            return builder.ToString();
        }
    }
}
