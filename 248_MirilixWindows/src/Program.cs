/*
 * Runs one command-line driven PDF conversion behind a progress dialog and returns an exit code.
 * Main sets up localization and visual styles, unpacks the embedded license text using the first
 * argument as the zip password, reads the parent window handle, source and destination paths, and
 * parses optional key:value switches into static fields. DoConversion centers a progress dialog
 * over the parent window and runs it. The dialog's process callback picks a SolidFramework
 * converter by destination extension, configures it from those fields and converts, while
 * s_oConverterLock keeps cancel and disposal from overlapping. The exit code stays -1 unless a
 * conversion finishes, then becomes 1 on success and 0 otherwise.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using System.Text;
using System.Drawing;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.UI.Framework;
using SolidFramework;
using SolidFramework.Configuration;
using SolidFramework.Converters;
using SolidFramework.Converters.Plumbing;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Core.Utilities.Interop;

namespace Mirilix.Windows
{
    /// <summary>
    /// All run state lives in static fields because the dialog callbacks are static methods and
    /// reach the arguments only through them.
    /// </summary>
    public class Program
    {
        /// <summary>
        /// Hex text of zipped, password-protected data; Main inflates it, reads the first entry
        /// with args[0] as password and transforms the bytes into s_sLicense.
        /// </summary>
        private const string DATA = "789c0bf06666d165e064e06038d66be93a596461f07f28e061106170cecf2b49cd2b29d64b492c6164106058cd00017ba0f404ad9f35efd6a7dbe869b9058b082e7ad12b1814f8f04c2877e64ce1dfcf8b4f2e7c167a35d32365cd7ac9e7d54b2c4b15bb337a67f049fe8a9d945c577ccc6ebea4f6019959793987f29c779ab6fd569d322dd22d76a27987ce8cacc70ee1793e993b5d72a727ce36ff5737ef89ddc42cd9de534bf7a6a99a48f3bfb5fc39d12922a54074cde9dcfef91344246ace565bce9def5a745c99f5029f43cd2a9fd542e7430b1c2a97fbfa39964f796c29b739f49d947982615ae583354a2d93b71bbc297c3d2fc09b9d03e45f985f607e0bf066643266c01d26a88050080578b3b281684620f403d2428c201e00c49f8156";
        /// <summary>
        /// License text produced in Main and passed to License.Import before the conversion; stays
        /// null if Main never reaches the license region.
        /// </summary>
        private static string s_sLicense;
        private const string SOLID_VERSION = "9_2_8072_1";

        /// <summary>
        /// Converter for the current run; set and cleared by the process callback and read by the
        /// cancel callback, so disposal and cancel both go through s_oConverterLock.
        /// </summary>
        private static Exporter s_oConverter;
        private static readonly object s_oConverterLock = new object();
        private static string s_sSource;
        private static string s_sDest;
        /// <summary>
        /// Parent window handle from args[1]; IntPtr.Zero means no parent, and the dialog keeps its
        /// default position.
        /// </summary>
        private static IntPtr s_iHandle;
        /// <summary>
        /// Result returned by Main: -1 until a conversion completes, then 1 for Succeeded and 0 for
        /// any other status.
        /// </summary>
        private static int m_iExitCode;
        /// <summary>
        /// Option fields filled from key:value switches; those not given keep the default 0 or
        /// false, which the converter switches mostly map to their first case.
        /// </summary>
        private static int sExcelWorksheetMode;
        private static bool sExcelIncludeNonTableContent;
        private static bool sExcelCombineTables;
        private static int sExcelThousandsSeparator;
        private static int sExcelDecimalSymbol;
        private static bool sKeepInvisibleText;
        private static bool sExcelAutoDetectSeparator;
        private static bool sPptDetectLists;
        private static bool sPptIncludeMarkups;
        private static int sWordReconstructionMode;
        private static int sWordHeadersFooters;
        private static int sWordImageAnchoring;
        private static bool sWordDetectLists;
        private static bool sWordIncludeMarkups;
        private static int sNonStandardEncoding;
        private static int sUsageOfOCR;
        private static string sRegionInfo;

        [STAThread]
        public static int Main(string[] args)
        {
            // the build's UtilitiesFactory has no worker until a start sets one (the localization and brand lookups below read it)
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            CultureInfo cultureInfoFromLangPref;
            // With a stored language preference, the UI culture for every new thread is set to it,
            // so the dialog's translated strings follow that preference.
            if (LocalizationUtil.TryProcessLanguage(out cultureInfoFromLangPref))
            {
                CultureInfo.DefaultThreadCurrentUICulture = cultureInfoFromLangPref;
            }
            else
            {
                // Only when no preference is found does SharpZipLib's default code page for entry
                // names change; the license unpacking below runs in either case.
                ZipConstants.DefaultCodePage = 850;
            }

            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            Mirilix.Core.Utilities.Redline.PreferenceCan.Initialize();

            // -1 is the result for every early return before a conversion finishes.
            m_iExitCode = -1;

            // Expected layout: args[0] zip password, args[1] parent window handle as a number,
            // args[2] source path, args[3] destination path, then optional switches.
            if (args.Length < 4) return m_iExitCode;

            #region "License"

            try
            {
                string sType = args[0];
                // The hex text becomes compressed bytes, and the zip stream reads the entry with
                // the password from args[0]. Any failure here, such as a wrong password, lands in
                // the catch and ends with -1.
                byte[] src = DradeZa.Util.PDFUtil.ZippedHexStringToByteArray(Program.DATA);
                MemoryStream inputms = new MemoryStream(src);
                ZipInputStream zis = new ZipInputStream(inputms);
                zis.Password = sType;

                ZipEntry ze = zis.GetNextEntry();
                MemoryStream buffer = new MemoryStream();
                Byte[] b = new Byte[4096];
                Int32 sz = -1;
                // Read returns 0 at the end of the entry; that last pass writes zero bytes. Only
                // the first entry is read.
                while (sz != 0)
                {
                    sz = zis.Read(b, 0, 4096);
                    buffer.Write(b, 0, sz);
                }
                zis.Close();
                byte[] dst = buffer.ToArray();

                string sKey = "XOR_KEY_PLACEHLD";
                // Each byte is XORed with the key character at position i mod 16, so the key
                // repeats every 16 bytes, and the result is shifted right by one bit before UTF-8
                // decoding.
                for (int i = 0; i < dst.Length; ++i)
                {
                    dst[i] = (byte)((dst[i] ^ (byte)sKey[i % 16]) >> 1);
                }
                Program.s_sLicense = System.Text.Encoding.UTF8.GetString(dst);
            }
            catch
            {
                return m_iExitCode;
            }
            #endregion

            // Int64.Parse expects a decimal handle, e.g. "0" gives IntPtr.Zero; a non-numeric
            // value throws here and is not caught.
            s_iHandle = new IntPtr(Int64.Parse(args[1]));
            string sSource = args[2];
            string sDest = args[3];
            sRegionInfo = null;

            #region "Arguments"
            // The source is checked only after the license has unpacked; the destination is not
            // checked here.
            if (!File.Exists(sSource))
                return m_iExitCode;

            // Switches take the form KEY:VALUE; entries without a colon and unknown keys are
            // skipped. Split breaks at every colon, so "R_INFO:a:b" stores only "a". int.Parse and
            // bool.Parse throw on malformed values, and nothing in Main catches them.
            for (int i = 4; i < args.Length; i++)
            {
                char[] delim = { ':' };
                if (!args[i].Contains(":")) continue;

                string[] sArgs = args[i].Split(delim);

                switch (sArgs[0])
                {
                    case "E_WM":
                        sExcelWorksheetMode = int.Parse(sArgs[1]);
                        break;
                    case "E_INTC":
                        sExcelIncludeNonTableContent = bool.Parse(sArgs[1]);
                        break;
                    case "E_CT":
                        sExcelCombineTables = bool.Parse(sArgs[1]);
                        break;
                    case "E_TS":
                        sExcelThousandsSeparator = int.Parse(sArgs[1]);
                        break;
                    case "E_DS":
                        sExcelDecimalSymbol = int.Parse(sArgs[1]);
                        break;
                    case "E_ADS":
                        sExcelAutoDetectSeparator = bool.Parse(sArgs[1]);
                        break;
                    case "P_DT":
                        sPptDetectLists = bool.Parse(sArgs[1]);
                        break;
                    case "P_IM":
                        sPptIncludeMarkups = bool.Parse(sArgs[1]);
                        break;
                    case "W_RM":
                        sWordReconstructionMode = int.Parse(sArgs[1]);
                        break;
                    case "W_HF":
                        sWordHeadersFooters = int.Parse(sArgs[1]);
                        break;
                    case "W_IA":
                        sWordImageAnchoring = int.Parse(sArgs[1]);
                        break;
                    case "W_DL":
                        sWordDetectLists = bool.Parse(sArgs[1]);
                        break;
                    case "W_IM":
                        sWordIncludeMarkups = bool.Parse(sArgs[1]);
                        break;
                    // R_INFO is kept as text and parsed into a selected area only when a converter
                    // is built.
                    case "R_INFO":
                        sRegionInfo = sArgs[1];
                        break;
                    case "O_NSE":
                        sNonStandardEncoding = int.Parse(sArgs[1]);
                        break;
                    case "O_U":
                        sUsageOfOCR = int.Parse(sArgs[1]);
                        break;
                    case "O_KIT":
                        sKeepInvisibleText = bool.Parse(sArgs[1]);
                        break;
                }

            }
            #endregion

            // Blocks until the progress dialog closes; the work callback sets m_iExitCode in the
            // meantime.
            DoConversion(sSource, sDest, s_iHandle);
            return m_iExitCode;
        }

        /// <summary>
        /// Stores the paths and handle in the static fields the dialog callbacks read, then runs
        /// the progress dialog as the application's message loop.
        /// </summary>
        public static void DoConversion(string pSourceFile, string pDestFile, IntPtr pHandle)
        {
            Program.s_sSource = pSourceFile;
            Program.s_sDest = pDestFile;
            Program.s_iHandle = pHandle;

            DialogProgressWinforms dp = new DialogProgressWinforms();
            dp.Message = CoreLoc.Translated.StrProgressInitializing;
            dp.ApartmentState = ApartmentState.STA;
            // dp_OnProgressProcess does the conversion and dp_OnProgressCancel stops it; both must
            // be attached before Application.Run shows the dialog.
            dp.OnProgressProcess += new DialogProgressWinforms.ProgressProcess(dp_OnProgressProcess);
            dp.OnProgressCancel += new DialogProgressWinforms.ProgressProcess(dp_OnProgressCancel);

            if (s_iHandle != IntPtr.Zero)
            {
                dp.StartPosition = FormStartPosition.Manual;

                User32.RECT rect = new User32.RECT();
                User32.GetWindowRect(s_iHandle, ref rect);

                // Centers the dialog on the parent's screen rectangle: for Left 100, Right 900,
                // Top 50, Bottom 650 the center is (500, 350), and a 400 by 200 dialog is placed
                // at (300, 250).
                int nCenterWindowX = (rect.Left + rect.Right)/ 2;
                int nCenterWindowY = (rect.Top + rect.Bottom)/ 2;

                dp.Location = new Point(nCenterWindowX - dp.Width/2, nCenterWindowY  - dp.Height/2);
            }

            // Returns only when the dialog closes.
            Application.Run(dp);
        }

        /// <summary>
        /// Runs on a cancel request. The lock makes it wait while the finally block in
        /// dp_OnProgressProcess disposes the converter, after which it finds null and does nothing;
        /// before a converter exists it also does nothing.
        /// </summary>
        private static void dp_OnProgressCancel(DialogProgressWinforms pDialogProgress)
        {
            lock (s_oConverterLock)
            {
                if (s_oConverter != null)
                    s_oConverter.Cancel();
            }
        }

        /// <summary>
        /// Builds, configures and runs one converter, reporting into the dialog it is given.
        /// Exceptions are written to a temp text file instead of propagating, so a failure before
        /// the status is known leaves m_iExitCode at -1.
        /// </summary>
        private static void dp_OnProgressProcess(DialogProgressWinforms pDialogProgress)
        {
            try
            {
                s_oConverter = null;

                // The extension is lowercased, so ".DOCX" and ".docx" pick the same converter.
                string sExtension = Path.GetExtension(s_sDest).ToLower();
                // Overwrite is always requested, so an existing destination file is replaced.
                bool bOverwrite = true;

                try
                {
                    var platform = Installer.GetNativePlatform();
                    var nativePlatformDir = Installer.GetNativePlatformDirectory(platform);
                    // The native library search directory is set before License.Import, so the
                    // platform-specific native parts resolve from there.
                    Kernel32.SetDllDirectory(nativePlatformDir);

                    License.Import(s_sLicense);
                }
                catch (Exception ex)
                {
                    // Setup failures are logged to a temp file and the conversion is still
                    // attempted. GetTempFileName creates an empty file; the log goes to that name
                    // plus ".txt", a separate file.
                    string em = string.Format("Exception: {0}", ex.Message);
                    string fn = Path.GetTempFileName() + ".txt";
                    File.WriteAllText(fn, em + "\n\n Entire Exeption: " + ex.ToString());
                }


                // Any extension outside these six leaves s_oConverter null, and the method returns
                // early with exit code -1. The Word options apply only to ".docx"; ".rtf" and
                // ".htm" use the converters' default settings.
                switch (sExtension)
                {
                    case ".rtf":
                        {
                            PdfToWordConverter pc = new PdfToWordConverter {OutputType = WordDocumentType.Rtf};
                            s_oConverter = new Exporter(pc);
                        }
                        break;

                    case ".docx":
                        {
                            PdfToWordConverter pc = new PdfToWordConverter
                                                        {OutputType = WordDocumentType.Docx};

                            // Out-of-range values fall to default, e.g. W_RM:7 gives the same
                            // Complex mode as 0; the option switches below follow the same
                            // pattern.
                            switch (sWordReconstructionMode)
                            {
                                case 0:
                                default: pc.ReconstructionMode = ReconstructionMode.Complex;
                                    break;

                                case 1: pc.ReconstructionMode = ReconstructionMode.Block;
                                    break;

                                case 2: pc.ReconstructionMode = ReconstructionMode.Frame;
                                    break;

                                case 3: pc.ReconstructionMode = ReconstructionMode.TextBox;
                                    break;
                            }

                            switch (sWordHeadersFooters)
                            {
                                case 0:
                                default: pc.HeaderAndFooterMode = HeaderAndFooterMode.WithImages;
                                    break;

                                case 1: pc.HeaderAndFooterMode = HeaderAndFooterMode.WithoutImages;
                                    break;

                                case 2: pc.HeaderAndFooterMode = HeaderAndFooterMode.None;
                                    break;
                            }

                            switch (sWordImageAnchoring)
                            {
                                case 0:
                                default: pc.ImageAnchoringMode = ImageAnchoringMode.InLine;
                                    break;

                                case 1: pc.ImageAnchoringMode = ImageAnchoringMode.StopAtText;
                                    break;

                                case 2: pc.ImageAnchoringMode = ImageAnchoringMode.BreakAtText;
                                    break;

                                case 3: pc.ImageAnchoringMode = ImageAnchoringMode.Frame;
                                    break;
                            }

                            pc.DetectLists = sWordDetectLists;
                            pc.DetectTables = sWordDetectLists;

                            if (sWordIncludeMarkups)
                                pc.MarkupAnnotConversionType = MarkupAnnotConversionType.WithReplyAnnots;
                            else
                                pc.MarkupAnnotConversionType = MarkupAnnotConversionType.AsBitmap;

                            // Here the default shares case 1, so an unset O_NSE (0) gives
                            // Outlined, but an out-of-range value gives ReplaceWithEquivalent.
                            switch (sNonStandardEncoding)
                            {
                                case 0:
                                    pc.TextRecoveryNseType = TextRecoveryNSE.Outlined;
                                    break;

                                case 1:
                                default:
                                    pc.TextRecoveryNseType = TextRecoveryNSE.ReplaceWithEquivalent;
                                    break;

                                case 2:
                                    pc.TextRecoveryNseType = TextRecoveryNSE.Standard;
                                    break;
                            }

                            switch (sUsageOfOCR)
                            {
                                case 0: // always use OCR
                                default:
                                    pc.TextRecoveryType = TextRecovery.ImageTextOnly;
                                    break;

                                case 1: // don't use OCR
                                    pc.TextRecoveryType = TextRecovery.OriginalTextOnly;
                                    break;

                                case 2: // use as a last resort
                                    pc.TextRecoveryType = TextRecovery.OriginalWithImageFallback;
                                    break;
                            }

                            pc.KeepInvisibleText = sKeepInvisibleText;

                            // A region limits conversion to one parsed area. If parsing or adding
                            // throws, the exception is swallowed and the conversion goes on; a
                            // failure after the new collection is assigned leaves it empty.
                            if (!String.IsNullOrEmpty(sRegionInfo))
                            {
                                try
                                {
                                    var areaToConvert = SelectedArea.Parse(sRegionInfo);
                                    pc.SelectedAreas = new SelectedAreas();
                                    pc.SelectedAreas.Add(areaToConvert);
                                }
                                catch
                                {
                                }
                            }

                            s_oConverter = new Exporter(pc);
                        }

                        break;

                    case ".htm":
                        {
                            PdfToHtmlConverter pc = new PdfToHtmlConverter();
                            s_oConverter = new Exporter(pc);
                        }
                        break;

                    case ".xlsx":
                        {
                            PdfToExcelConverter pc = new PdfToExcelConverter {OutputType = ExcelDocumentType.Xlsx};

                            pc.KeepNonTableContent = sExcelIncludeNonTableContent;
                            pc.AutoDetectSeparators = sExcelAutoDetectSeparator;

                            // Mode 1 uses E_CT to choose between one sheet for all tables and one
                            // sheet per table; every other mode value gives SingleTable and
                            // ignores E_CT.
                            switch (sExcelWorksheetMode)
                            {
                                case 1:
                                    if (sExcelCombineTables)
                                        pc.SingleTable = ExcelTablesOnSheet.AllTables;
                                    else
                                        pc.SingleTable = ExcelTablesOnSheet.EachTableOnSeparateSheet;
                                    break;
                                case 0:
                                default:
                                    pc.SingleTable = ExcelTablesOnSheet.SingleTable;
                                    break;
                            }

                            // Explicit separators are set only when auto-detection is off; with
                            // E_ADS:true, E_TS and E_DS have no effect.
                            if (!sExcelAutoDetectSeparator)
                            {
                                switch (sExcelThousandsSeparator)
                                {
                                    case 0:
                                    default:
                                        pc.ThousandsSeparator = ThousandsSeparator.None;
                                        break;
                                    case 1:
                                        pc.ThousandsSeparator = ThousandsSeparator.Comma;
                                        break;
                                    case 2:
                                        pc.ThousandsSeparator = ThousandsSeparator.Point;
                                        break;
                                }

                                switch (sExcelDecimalSymbol)
                                {
                                    case 0:
                                    default:
                                        pc.DecimalSeparator = DecimalSeparator.Point;
                                        break;
                                    case 1:
                                        pc.DecimalSeparator = DecimalSeparator.Comma;
                                        break;
                                }
                            }

                            switch (sNonStandardEncoding)
                            {
                                case 0:
                                    pc.TextRecoveryNseType = TextRecoveryNSE.Outlined;
                                    break;

                                case 1:
                                default:
                                    pc.TextRecoveryNseType = TextRecoveryNSE.ReplaceWithEquivalent;
                                    break;

                                case 2:
                                    pc.TextRecoveryNseType = TextRecoveryNSE.Standard;
                                    break;
                            }

                            switch (sUsageOfOCR)
                            {
                                case 0: // always use OCR
                                default:
                                    pc.TextRecoveryType = TextRecovery.ImageTextOnly;
                                    break;

                                case 1: // don't use OCR
                                    pc.TextRecoveryType = TextRecovery.OriginalTextOnly;
                                    break;

                                case 2: // use as a last resort
                                    pc.TextRecoveryType = TextRecovery.OriginalWithImageFallback;
                                    break;
                            }

                            pc.KeepInvisibleText = sKeepInvisibleText;

                            if (!String.IsNullOrEmpty(sRegionInfo))
                            {
                                try
                                {
                                    var areaToConvert = SelectedArea.Parse(sRegionInfo);
                                    pc.SelectedAreas = new SelectedAreas();
                                    pc.SelectedAreas.Add(areaToConvert);
                                }
                                catch
                                {
                                }
                            }

                            s_oConverter = new Exporter(pc);
                        }
                        break;

                    case ".pptx":
                        {
                            PdfToPowerPointConverter pc = new PdfToPowerPointConverter();
                            pc.DetectLists = sPptDetectLists;

                            switch (sNonStandardEncoding)
                            {
                                case 0: pc.TextRecoveryNseType = TextRecoveryNSE.Outlined; break;
                                case 1:
                                default: pc.TextRecoveryNseType = TextRecoveryNSE.ReplaceWithEquivalent; break;
                                case 2: pc.TextRecoveryNseType = TextRecoveryNSE.Standard; break;
                            }

                            switch (sUsageOfOCR)
                            {
                                case 0: // always use OCR
                                default: pc.TextRecoveryType = TextRecovery.ImageTextOnly; break;
                                case 1: pc.TextRecoveryType = TextRecovery.OriginalTextOnly; break; // don't use OCR
                                case 2: pc.TextRecoveryType = TextRecovery.OriginalWithImageFallback; break;// use as a last resort
                            }

                            pc.KeepInvisibleText = sKeepInvisibleText;

                            if (!String.IsNullOrEmpty(sRegionInfo))
                            {
                                try
                                {
                                    var areaToConvert = SelectedArea.Parse(sRegionInfo);
                                    pc.SelectedAreas = new SelectedAreas();
                                    pc.SelectedAreas.Add(areaToConvert);
                                }
                                catch
                                {
                                }
                            }

                            s_oConverter = new Exporter(pc);
                        }
                        break;

                    // Without braces, dC is scoped to the whole switch, so its name must stay
                    // unique among the cases.
                    case ".pdf":
                        PdfToPdfAConverter dC = new PdfToPdfAConverter();
                        s_oConverter = new Exporter(dC);
                        break;
                }

                // Reached for an unknown extension; the dialog shows no error message and
                // m_iExitCode stays -1.
                if (s_oConverter == null)
                {
                    return;
                }

                // Turns known status keys into localized dialog text; unknown keys leave the
                // current message in place but still update the percentage.
                s_oConverter.Progress += (sender, pea) =>
                {
                    string sMessage = null;

                    switch (pea.StatusDescription)
                    {
                        case "PDFPreScanInfoText":
                            sMessage = CoreLoc.Translated.StrProgressValidating;
                            break;

                        case "PDFLoadingInfoText":
                            sMessage = CoreLoc.Translated.StrLoading;
                            break;

                        case "PDFConvertingInfoText":
                            sMessage = CoreLoc.Translated.StrProgressConverting;
                            break;

                        case "WritingFileMessage":
                        case "PDFWritingInfoText":
                            sMessage = CoreLoc.Translated.StrProgressSaving;
                            break;

                    }

                    if (sMessage != null)
                    {
                        pDialogProgress.Message = sMessage;
                    }

                    // Percent of work done, e.g. Progress 30 of MaxProgress 120 gives 25.
                    pDialogProgress.Progress = (((float) (pea.Progress))/((float) (pea.MaxProgress))*100);
                };

                s_oConverter.Warning += (sender, wea) =>
                {
                    // Ignore specific warnings
                    string sanitizedMsg = wea.Message.ToLower();
                    // The comparison is on the lowercased message, so this one warning is dropped
                    // whatever its case; every other warning is shown.
                    if (sanitizedMsg != "converter.warning.no.texttext")
                    {
                        // Shows the warning, therefore blocking until the warning is confirmed
                        pDialogProgress.Invoke(new MessageHandler(DoWarning), new object[] {pDialogProgress, wea.Message});
                    }
                };

                // Exactly one source file is added per run.
                s_oConverter.AddSourceFile(Program.s_sSource);
                ConversionStatus status;
                try
                {
                    status = s_oConverter.ConvertTo(s_sDest, bOverwrite);
                }
                finally
                {
                    // The finally block disposes and clears the converter even when ConvertTo
                    // throws, under the same lock the cancel callback takes, so Cancel never
                    // reaches a disposed converter.
                    lock (s_oConverterLock)
                    {
                        s_oConverter.Dispose();
                        s_oConverter = null;
                    }
                }
                // A cancelled or failed conversion yields 0.
                m_iExitCode = status == ConversionStatus.Succeeded ? 1 : 0;

                if (status != ConversionStatus.Succeeded)
                {
                    // Shows the status name as a modal error, then removes any partial output at
                    // the destination.
                    pDialogProgress.Invoke(new MessageHandler(DoError), new object[] {pDialogProgress, status.ToString()});
                    if (File.Exists(Program.s_sDest))
                    {
                        File.Delete(Program.s_sDest);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from building, converting or showing dialogs end here; the exception text
                // goes to a temp file, and the exit code stays as already set.
                string fn = Path.GetTempFileName() + ".txt";
                File.WriteAllText(fn, ex.ToString());
            }
        }

        /// <summary>
        /// Signature shared by DoWarning and DoError, so either can be passed to Control.Invoke
        /// with a form and a text.
        /// </summary>
        private delegate void MessageHandler(Form pForm, string pWarning);

        /// <summary>
        /// Shows a modal warning owned by the given form; reached through Invoke, it blocks the
        /// conversion callback until the warning is closed.
        /// </summary>
        private static void DoWarning(Form pForm, string pWarning)
        {
            DialogMessageWinForms dialogMessage = new DialogMessageWinForms(DialogMessageWinForms.DialogMessageEnum.Warning, pWarning);
            dialogMessage.ShowDialog(pForm);
        }

        /// <summary>
        /// Modal error counterpart of DoWarning, used for a conversion status other than Succeeded.
        /// </summary>
        private static void DoError(Form pForm, string pError)
        {
            DialogMessageWinForms dialogMessage = new DialogMessageWinForms(DialogMessageWinForms.DialogMessageEnum.Error, pError);
            dialogMessage.ShowDialog(pForm);
        }

        /// <summary>
        /// Wraps either a SolidConverterPdf or a PdfToPdfAConverter, so the process callback can
        /// add sources, convert, cancel and dispose without knowing which; each constructor sets
        /// exactly one of the two typed fields.
        /// </summary>
        private class Exporter
        {
            private readonly SolidConverterPdf m_oSolidConverter;
            private readonly PdfToPdfAConverter m_oPDFAConverter;
            /// <summary>
            /// Common base of both kinds; AddSourceFile, ConvertTo and Dispose go through it.
            /// </summary>
            private readonly Converter m_oConverter;

            #region "events"
            /// <summary>
            /// Re-raised from the wrapped converter's own events, which the constructors subscribe
            /// to.
            /// </summary>
            public event EventHandler<ProgressEventArgs> Progress;
            public event EventHandler<WarningEventArgs> Warning;
            #endregion

            #region Constructor
            public Exporter(SolidConverterPdf pSolidConverterPdf)
            {
                m_oSolidConverter = pSolidConverterPdf;
                m_oConverter = m_oSolidConverter;

                // Subscription is chosen by the exact runtime type name; a converter with any
                // other name gets no event forwarding, though conversion still runs.
                switch (pSolidConverterPdf.GetType().Name)
                {
                    case "PdfToWordConverter":
                        var pcWord = m_oSolidConverter as PdfToWordConverter;
                        pcWord.Progress += Converter_Progress;
                        pcWord.Warning += Converter_Warning;
                        break;

                    case "PdfToHtmlConverter":
                        var pcHtml = m_oSolidConverter as PdfToHtmlConverter;
                        pcHtml.Progress += Converter_Progress;
                        pcHtml.Warning += Converter_Warning;
                        break;

                    case "PdfToExcelConverter":
                        var pcExcel = m_oSolidConverter as PdfToExcelConverter;
                        pcExcel.Progress += Converter_Progress;
                        pcExcel.Warning += Converter_Warning;
                        break;

                    case "PdfToPowerPointConverter":
                        var pcPowerPoint = m_oSolidConverter as PdfToPowerPointConverter;
                        pcPowerPoint.Progress += Converter_Progress;
                        pcPowerPoint.Warning += Converter_Warning;
                        break;
                }
            }

            /// <summary>
            /// Used for ".pdf" output; subscribes to this converter's progress and warning events
            /// directly.
            /// </summary>
            public Exporter(PdfToPdfAConverter pPDFAConverter)
            {
                m_oPDFAConverter = pPDFAConverter;
                m_oConverter = m_oPDFAConverter;

                m_oPDFAConverter.Progress += Converter_Progress;
                m_oPDFAConverter.Warning += Converter_Warning;
            }
            #endregion

            #region Event Handlers
            /// <summary>
            /// Passes the event on with the original sender, only when a handler is attached.
            /// </summary>
            void Converter_Progress(object sender, ProgressEventArgs e)
            {
                if (Progress != null)
                {
                    Progress(sender, e);
                }
            }

            void Converter_Warning(object sender, WarningEventArgs e)
            {
                if (Warning != null)
                {
                    Warning(sender, e);
                }
            }
            #endregion

            #region Methods
            public void AddSourceFile(string pSourceFile)
            {
                m_oConverter.AddSourceFile(pSourceFile);
            }

            /// <summary>
            /// Converts all added source files to the specified destination file.
            /// </summary>
            /// <param name="pDestFile">The destination file.</param>
            /// <param name="pOverwrite">Determines whether or not to overwrite an existing file.</param>
            public ConversionStatus ConvertTo(string pDestFile, bool pOverwrite)
            {
                return m_oConverter.ConvertTo(pDestFile, pOverwrite);
            }

            /// <summary>
            /// Cancel the conversion process
            /// </summary>
            public void Cancel()
            {
                // Only one field is set per instance, so this cancels the wrapped converter
                // whichever kind it is.
                if (m_oSolidConverter != null)
                {
                    m_oSolidConverter.Cancel();
                }
                else if (m_oPDFAConverter != null)
                {
                    m_oPDFAConverter.Cancel();
                }
            }

            /// <summary>
            /// Disposes the wrapped converter; the process callback drops the wrapper right after.
            /// </summary>
            public void Dispose()
            {
                m_oConverter.Dispose();
            }

            #endregion
        }
    }
}
