using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.Text;
using System.Runtime.CompilerServices;
using System.Linq;

using Mirilix.Types.Core.Interfaces;
using Mirilix.Types.Core.Enums;

using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Util;

using System.Security.Cryptography;

namespace DradeZa
{
    public partial class APreferences : WeakPropertyChangedNotifier, IFlagSettings, IBatchSignSettings, IDimmerSettings, IAnnotationSettings, INotifyPropertyChanged, ICompareReportSettings, IMeasurementSettings, IStudioSettings
    {
        // RevuApp Checkin Prefs
        private const string KEY_REVUAPP_DEFAULTMODE = "General.RevuAppDefaultModeInt";
        private const string KEY_REVUAPP_LASTUSEDMODE = "General.RevuAppLastUsedModeInt";

        /// <summary>
        /// Old transisions had "outward/inward" and "slide" directions instead of the
        /// new "In/Out" and Directions. Convert these.
        /// Required due to prior PDF spec thing.
        /// </summary>
        public string ConvertTransitionDirection(string pTransition, string pOldDirection)
        {
            var transition = (PresentationTransitionEnum)Enum.Parse(typeof(PresentationTransitionEnum), pTransition);
            var direction = (PresentationDirectionEnum)Enum.Parse(typeof(PresentationDirectionEnum), pOldDirection);

            int oldDir = (int)direction;   // Old transitions used different names

            switch (transition)
            {
                case PresentationTransitionEnum.Blind:
                case PresentationTransitionEnum.Comb:
                    switch (oldDir)
                    {
                        case 0:
                            direction = PresentationDirectionEnum.Horizontal;
                            break;
                        case 1:
                            direction = PresentationDirectionEnum.Veritical;
                            break;
                    }
                    break;
                case PresentationTransitionEnum.Box:
                    switch (oldDir)
                    {
                        case 0:
                            direction = PresentationDirectionEnum.In;
                            break;
                        case 2:
                            direction = PresentationDirectionEnum.Out;
                            break;
                    }
                    break;
                case PresentationTransitionEnum.Split:
                    switch (oldDir)
                    {
                        case 0:
                            direction = PresentationDirectionEnum.HorizontalIn;
                            break;
                        case 1:
                            direction = PresentationDirectionEnum.VerticalIn;
                            break;
                        case 2:
                            direction = PresentationDirectionEnum.HorizontalOut;
                            break;
                        case 3:
                            direction = PresentationDirectionEnum.VerticalOut;
                            break;
                    }
                    break;
                case PresentationTransitionEnum.Glitter:
                    switch (oldDir)
                    {
                        case 0:
                            direction = PresentationDirectionEnum.HorizontalIn;
                            break;
                        case 1:
                            direction = PresentationDirectionEnum.VerticalIn;
                            break;
                        case 2:
                            direction = PresentationDirectionEnum.HorizontalOut;
                            break;
                    }
                    break;
                case PresentationTransitionEnum.Cover:
                case PresentationTransitionEnum.Push:
                case PresentationTransitionEnum.Uncover:
                case PresentationTransitionEnum.Wipe:
                case PresentationTransitionEnum.ZoomIn:
                case PresentationTransitionEnum.ZoomOut:
                    if (oldDir == 8) direction = PresentationDirectionEnum.Cycle;
                    break;
                case PresentationTransitionEnum.None:
                case PresentationTransitionEnum.Spin:
                default:
                    // Do nothing
                    break;
            }

            return ((int)direction).ToString();
        }

        public string DecodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword)) return string.Empty;
            return XOR(PDFUtil.ZippedHexStringToString(pPassword));
        }

        public string EncodePassword(string pPassword)
        {
            if (string.IsNullOrEmpty(pPassword)) return string.Empty;
            return PDFUtil.StringToZippedHexString(XOR(pPassword));
        }

        public string EncryptPassword(string pPassword)
        {
            if (pPassword == null || pPassword.Length == 0)
                return "";

            var clearText = Encoding.UTF8.GetBytes(pPassword);
            try
            {
                byte[] additionalEntropy = { 0, 0, 0, 0, 0 };

                return Convert.ToBase64String(ProtectedData.Protect(clearText, additionalEntropy, DataProtectionScope.CurrentUser));
            }
            catch (CryptographicException e)
            {
                PDFUtil.Report.Err(e);	// For us, if this fails, then for all other products likely too. (This usually will happen in the case of netowork drves)
            }

            return "";
        }

        public string DecryptPassword(string pEncryptedPassword)
        {
            if (string.IsNullOrEmpty(pEncryptedPassword))
                return "";

            try
            {
                byte[] additionalEntropy = { 0, 0, 0, 0, 0 };
                var cryptotext = ProtectedData.Unprotect(Convert.FromBase64String(pEncryptedPassword), additionalEntropy, DataProtectionScope.CurrentUser);

                return Encoding.UTF8.GetString(cryptotext);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
            return "";
        }


        private string XOR(string pString)
        {
            StringBuilder result = new StringBuilder();
            foreach (char ch in pString)
            {
                byte by = (byte)ch;
                by = (byte)~by;
                result.Append((char)by);
            }
            return result.ToString();
        }

        #region RevuApp Settings

        public RevuAppModesEnum DefaultRevuAppMode
        {
            get { return (RevuAppModesEnum)Limit(Get(KEY_REVUAPP_DEFAULTMODE, (int)RevuAppModesEnum.LastUsed), 2, 0); }     // We default to the last used item, so this needs to be between last used, markup and view
            set { Set(KEY_REVUAPP_DEFAULTMODE, (int)value); }
        }

        public RevuAppModesEnum LastUsedRevuAppMode
        {
            get
            {
                var rv = (RevuAppModesEnum)Get(KEY_REVUAPP_LASTUSEDMODE, (int)RevuAppModesEnum.Markup);

                if (rv != RevuAppModesEnum.View && rv != RevuAppModesEnum.Markup) rv = RevuAppModesEnum.Markup;      // Safe guard against anything weird

                return rv;
            }
            set { Set(KEY_REVUAPP_LASTUSEDMODE, (int)value); }
        }

        #endregion

        public enum AlgorithmEnum
        {
            SHA1 = 0,
            SHA256
        }

        public enum CompressionEnu
        {
            LZW = 0,
            CCITT_G4
        }

        public enum ModelNavigationEnum
        {
            Rotate = 0,
            Spin
        }

        public enum SynchronizeViewsModeEnum
        {
            Document = 0,
            Page
        }

        public enum MouseWheelZoomEnum
        {
            Scroll = 0,
            Zoom
        }

        public enum DocumentDisplayEnum
        {
            FitPage = 0,
            FitWidth,
            ActualSize
        }

        public enum DocumentPageLayoutEnum
        {
            SinglePage = 0,
            Continuous,
            SideBySide,
            ContinuousSideBySide,
            DocumentBased,
            AutoDetectByPageSize
        }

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

        public enum ImageColorspace
        {
            DetermineAutomatically = 0,
            TrueColor,
            Grayscale8bit,
            Color8bit,
            Monochrome
        }

        public enum RecentFileMaxDaysEnum
        {
            _30Days = 30,
            _60Days = 60,
            _90Days = 90,
            _120Days = 120,
            _365Days = 365,
            Forever = int.MaxValue
        }

        public enum SymbolEnu
        {
            Comma = 0,
            Period
        }

        public enum ThousandsEnu
        {
            Comma = 0,
            Period,
            None
        }

        public delegate void UnitsHandler(UnitsEnu pNewUnits);

        private readonly UnitsEnu DEFAULT_UNITS = (RegionInfo.CurrentRegion.IsMetric ? UnitsEnu.Metric : UnitsEnu.Imperial);

        public bool ParseAsXFA { get; set; } = true;

        private readonly string DEFAULT_EXPORT_BOOKMARKS_OUTPUT_PATH = LocalDirectorySource.GetSpecialFolderPath(Mirilix.Core.SharedUtilities.IO.BBFolders.MyDocuments);

        public enum EdgeSensitivityEnum
        {
            Low = 0,
            High
        }

        public enum DragBehaviorForShapesEnum
        {
            DragRectangle = 0,
            DragCurves
        }

        public enum PresentationTransitionEnum
        {
            None = 0,   // all
            Blind,  // horizontal, vertical
            Box,    // in, out
            Comb,   // horizontal, vertical
            Cover,  // all
            Desolve,// all
            Fade,   // all
            Glitter,// all
            Push,   // all
            Random, //        -- use this option
            Replace,//        -- used by Preview for 2 page layout
            Split,  // horizontal in, out, vertical in, out
            Uncover,// all
            Wipe,   // all
            ZoomIn, // all
            ZoomOut,// all
            Spin,
        }

        public enum PresentationDirectionEnum
        {
            Down = 0,   // Down: Default direction of travel and may be left as is.  Should be shown when the destination transition is Cover, Push, Uncover, Wipe, ZoomIn, ZoomOut
            DownLeft,   // Down Left: Should be shown when the destination transition is Cover, Push, Uncover, Wipe, ZoomIn, ZoomOut
            Left,       // left: shown when the destination transition is Blinds, Cover, Push, Replace
                        //		Wipe, uncover,Comb
            UpLeft,     // Up Left: Should be shown when the destination transition is Cover, Push, Uncover, Wipe, ZoomIn, ZoomOut
            Up,         // up: shown when the destination transition is Blinds, Cover, Push, Replace
                        //		Wipe, uncover,Comb
            UpRight,    // Up Right: Should be shown when the destination transition is Cover, Push, Uncover, Wipe, ZoomIn, ZoomOut
            Right,      // right: shown when the destination transition is Blinds, Cover, Push, Replace
                        //		Wipe, uncover,Comb
            DownRight,	// Down Right: Should be shown when the destination transition is Cover, Push, Uncover, Wipe, ZoomIn, ZoomOut

            Horizontal, // new (orinally old in/out)
            Veritical,	// new (orginally old slide )
            HorizontalIn,// right: shown when the destination transition is Blinds, Cover, Push, Replace
                        //		Wipe, uncover,Comb
            VerticalIn, // down
            HorizontalOut,// new
            VerticalOut,
            In,         // new (originally 0/outward old)
            Out,        // new (origianlly 1/inward old)
            Cycle       // new (originally 8)
        }

        public enum DragModeEnum
        {
            MODE_FINE_ADJUST = 0,
            MODE_ADJUST_32_48,
            MODE_ADJUST_17_22,
            MODE_COARSE_ADJUST,
            MODE_ZOOM
        }

        public enum PhotoDragDropBehaviorEnu
        {
            AttachPhoto = 0,
            CreateLink
        }

        public enum CameraToolResolutionEnu
        {
            Low = 0,
            Medium,
            High,
            Original
        }

        public enum FrameRateEnum
        {
            Twenty = 20,
            Thirty = 30,
            Forty = 40,
            Sixty = 60,
            Unlimited = -1
        }

        public enum DMSPasswordStorageMode
        {
            // Compressed Base64-encoded UTF-8
            CompressedEncoding = 0,
            // DPAPI - ProtectedData class in .Net 4.0
            ProtectedData
        }

        public enum RecoveryTypeEnu
        {
            ProcessScannedContentOnly = 0,
            ProcessAllContent = 1,
            DoNotProcess = 2
        }

        public enum RenderingEngine2D
        {
            GDI = 0,
            Skia,
            SkiaGpu,
            Undefined = -1,
        }

        public enum RenderingEngine3D
        {
            DirectX11Hardware = 0,
            DirectX11Software,
            Disabled,
            Undefined = -1,
        }

        public enum PreferenceImportResultEnu
        {
            Success = 0,
            ErrorNewVersion,
            ErrorException,
        }

        public enum PresentationMouseEnum
        {
            Show = 0,
            Hide,
            DelayHide
        }

        public enum IndicatorSizeEnum
        {
            Small = 5,
            Medium = 10,
            Large = 20
        }

        public enum WheelModeEnum
        {
            Isolate = 0,
            Build,
            Select
        }

        public enum RevuAppModesEnum
        {
            LastUsed = 0,
            Markup = 1,
            View = 2,
        }

        private readonly int DEFAULT_WALL_TOOL_COLOR = BBColor.MidnightBlue.ToArgb();
        private readonly int DEFAULT_FLOOR_TOOL_COLOR = BBColor.ForestGreen.ToArgb();

        public enum WordReconstructionEnu
        {
            Flowing = 0,
            Continuous,
            Exact
        }
        public enum WordHeadersFooters
        {
            Retain = 0,
            AddAsText,
            Remove
        }
        public enum WorkbookSettingsEnu
        {
            SingleWorksheet = 0,
            WorksheetPerPage
        }

        public APreferences()
        {
        }
    }
}
