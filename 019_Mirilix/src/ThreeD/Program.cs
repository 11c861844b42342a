/*
 * Entry point of a helper process that converts IFC or U3D files and reports the outcome only
 * through its exit code. Main sets up the utilities and PDF factories and refuses to run unless at
 * least one plugin feature is entitled. It then picks a mode from the argument count: a window
 * handle plus an XML configuration for a U3D-to-PDF job, or a handle, a source file, a destination
 * file and an optional boolean-operation flag. DoConversion sends .ifc sources to
 * IFCConversionDialog and other sources to a progress dialog that runs the U3D-to-PDF conversion.
 * Each dialog runs its own message loop, and its handlers write the static exit code that Main
 * returns.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using Mirilix.Core.Registration;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Core.Utilities.UI.Framework;
using DradeZa.Dependencies;
using CoreLoc = Mirilix.Plugin.Localization.CoreLoc;
using Mirilix.U3D2PDF;
using Mirilix.ThreeD.IFC;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Utilities.Redline;

namespace Mirilix.ThreeD
{
    public class Program
    {
        /// <summary>
        /// The value stays Unknown unless the XML-configuration form of the arguments was used, and
        /// DoConversion rejects non-IFC sources while it is Unknown.
        /// </summary>
        enum ConversionTypeEnum
        {
            Unknown = 0,
            U3D2PDF = 1,
        };

        /// <summary>
        /// Returned from Main as the process exit code: 1 for success and a negative value for each
        /// kind of failure.
        /// </summary>
        enum ExitCodeEnum
        {
            Success = 1,
            GeneralError = -1,
            Exception = -2,
            RegistrationFailed = -3,
            InvalidArguments = -4,
            Cancelled = -5,
            UnsupportedFileType = -6,
            OpenDocFailed = -7,
            ExportFailed = -8,

        };

        static ConversionTypeEnum ConversionType = ConversionTypeEnum.Unknown;

        static string ApplicationName = String.Empty;
        /// <summary>
        /// Kept as text: in DoConversion only the exact string "0" turns boolean operations off,
        /// and the empty default leaves them on.
        /// </summary>
        static string ApplyBooleanOperation = String.Empty;

        static private ExitCodeEnum s_eExitCode;

        static string s_sSourceFile;
        static string s_sDestFile;

        /// <summary>
        /// The caller's main window handle, parsed from the first argument; zero means the dialogs
        /// are not repositioned.
        /// </summary>
        static IntPtr s_iHandle;


        [STAThread]
        public static int Main(String[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // The preferences, the logger and the entitlement service read the utilities factory's worker.
            Mirilix.Windows.Utilities.Dependencies.WinUtilitiesFactory.Create(true);
            PreferenceCan.Initialize();

            // This value is pessimistic: if no handler sets a code before a dialog's message loop
            // ends, Main returns -1.
            s_eExitCode = ExitCodeEnum.GeneralError;

            try
            {
                // initialize the core
                WinPDFFactoryBase.Create(true);

                // Entitlement
                IEntitlementService entitlementService = UtilitiesFactory.Worker.GetEntitlementService();

                //Check to make sure that the application has an entitlement to at least one plugin
                if (!entitlementService.IsFeatureEnabled("Plugins.AutoCadAddIn")
                    && !entitlementService.IsFeatureEnabled("Plugins.ExcelAddIn")
                    && !entitlementService.IsFeatureEnabled("Plugins.NavisworksAddIn")
                    && !entitlementService.IsFeatureEnabled("Plugins.OutlookAddIn")
                    && !entitlementService.IsFeatureEnabled("Plugins.PowerPointAddIn")
                    && !entitlementService.IsFeatureEnabled("Plugins.RevitAddIn")
                    && !entitlementService.IsFeatureEnabled("Plugins.SolidWorksAddIn")
                    && !entitlementService.IsFeatureEnabled("Plugins.WordAddIn"))
                {
                    // Returns before any conversion, with exit code -3.
                    return (int)ExitCodeEnum.RegistrationFailed;
                }

                if (args.Length == 2)
                {
                    // Parsed as a 64-bit integer; a non-numeric argument throws FormatException,
                    // which ends in exit code -2, and "0" gives IntPtr.Zero, so no centering.
                    IntPtr pHandle = new IntPtr(Int64.Parse(args[0]));
                    ConverterConfiguration oConverter = new ConverterConfiguration();
                    // A missing U3DFileName or PDFFileName element throws here and also yields
                    // exit code -2.
                    oConverter.LoadFromXMLFile(args[1]);

                    // Only this branch selects U3D2PDF, so a non-IFC source given in the three- or
                    // four-argument form ends as UnsupportedFileType.
                    ConversionType = ConversionTypeEnum.U3D2PDF;
                    ApplicationName = oConverter.Application;
                    ApplyBooleanOperation = oConverter.ApplyBooleanOperation;

                    DoConversion(oConverter.U3DFileName, oConverter.PDFFileName, pHandle);

                }
                else if (args.Length == 3 || args.Length == 4)
                {
                    IntPtr pHandle = new IntPtr(Int64.Parse(args[0]));
                    string sSourceFile = args[1]; // File to convert (IFC)
                    string sDestinationFile = args[2]; // Destination File
                    if (args.Length == 4)
                    {
                        // The optional fourth argument carries the boolean-operation flag, where
                        // "0" disables the operation.
                        ApplyBooleanOperation = args[3];
                    }

                    DoConversion(sSourceFile, sDestinationFile, pHandle);
                }
                else
                {
                    return (int)ExitCodeEnum.InvalidArguments;
                }
            }
            catch (Exception)
            {
                // Catches failures from factory setup, argument parsing and configuration loading,
                // and overrides any code set before them.
                s_eExitCode = ExitCodeEnum.Exception;
            }

            return (int)s_eExitCode;
        }

        #region PDF3D
        /// <summary>
        /// Do the conversion
        /// </summary>
        private static void DoConversion(String pSourceFile, String pDestFile, IntPtr pHandle)
        {
            s_sSourceFile = pSourceFile;
            s_sDestFile = pDestFile;
            s_iHandle = pHandle;


            // The extension is lowercased, so ".IFC" also selects the IFC path, and that path
            // ignores ConversionType, so an XML configuration naming an .ifc file goes there too.
            string sExtension = Path.GetExtension(s_sSourceFile).ToLower();
            DialogProgressWinforms dp;
            if (sExtension == ".ifc")
            {
                IFCConversionDialog oIFCConversionDialog = new IFCConversionDialog(s_sSourceFile, s_sDestFile);
                oIFCConversionDialog.ApplyBooleanOperation = ApplyBooleanOperation != "0";
                // Forced on here, which overrides the dialog's default of false.
                oIFCConversionDialog.ParallelTokenizer = true;
                oIFCConversionDialog.Cancel += IFCProcessCancel;
                oIFCConversionDialog.Error += IFCProcessError;
                oIFCConversionDialog.Success += IFCProcessSuccess;

                SetDialogLocation(oIFCConversionDialog, s_iHandle);

                // Run blocks until the dialog closes, and by then its Cancel, Error or Success
                // handler has set s_eExitCode.
                System.Windows.Forms.Application.Run(oIFCConversionDialog);
                return;
            }

            dp = new DialogProgressWinforms();
            dp.Message = CoreLoc.Translated.StrProgressInitializing;
            dp.Abortable = false;

            if (ConversionType == ConversionTypeEnum.U3D2PDF)
            {
                // This handler does the whole conversion and sets the exit code for this path.
                dp.OnProgressProcess += dp_U3D2PDFOnProgressProcess;
            }
            else
            {
                // Returns without showing a dialog, so Main returns -6.
                s_eExitCode = ExitCodeEnum.UnsupportedFileType;
                return;
            }

            SetDialogLocation(dp, s_iHandle);
            System.Windows.Forms.Application.Run(dp);
        }

        private static void SetDialogLocation(DialogWinForms dlg, IntPtr pHandle)
        {
            //If a main window handle was supplied, attempt to position the dialog in the center of the main application window
            if (pHandle != IntPtr.Zero)
            {
                dlg.StartPosition = FormStartPosition.Manual;
                User32.RECT r = new User32.RECT();
                // s_iHandle holds the same value as pHandle, because DoConversion assigns it
                // before either call here.
                User32.GetWindowRect(s_iHandle, ref r);

                var parentMidX = (r.left + r.right) / 2;
                var parentMidY = (r.top + r.bottom) / 2;

                // For example, a parent rectangle with left 100, right 1100, top 50 and bottom 850
                // has its midpoint at (600, 450); a 400 by 200 dialog is then placed at (400,
                // 350).
                dlg.Location = new Point(parentMidX - dlg.Width / 2, parentMidY - dlg.Height / 2);
            }
        }
        private static void dp_U3D2PDFOnProgressProcess(DialogProgressWinforms pDialogProgress)
        {
            try
            {
                pDialogProgress.Message = CoreLoc.Translated.StrConvertingU3D2PDF;
                // A fixed halfway value, because the converter call below reports no progress of
                // its own.
                pDialogProgress.Progress = 0.5f;
                // ok go.
                bool bRet = U3D2PDF.U3D2PDFConverter.GeneratePDFFromU3D(s_sSourceFile, s_sDestFile, ApplicationName);
                if (bRet == false)
                {
                    // A false result maps to -8, while a thrown exception maps to -2 in the catch
                    // below.
                    s_eExitCode = ExitCodeEnum.ExportFailed;
                }
                else
                {
                    s_eExitCode = ExitCodeEnum.Success;
                }

            }
            catch (Exception)
            {
                s_eExitCode = ExitCodeEnum.Exception;
            }
        }

        private static void IFCProcessCancel(IFCConversionDialog ifcConversionDialog)
        {
            s_eExitCode = ExitCodeEnum.Cancelled;
        }

        private static void IFCProcessError(IFCConversionDialog ifcConversionDialog)
        {
            s_eExitCode = ExitCodeEnum.ExportFailed;
        }

        private static void IFCProcessSuccess(IFCConversionDialog ifcConversionDialog)
        {
            s_eExitCode = ExitCodeEnum.Success;
        }
        #endregion


    }




}
