using System;
using System.Collections.Generic;
using System.Globalization;
using Mirilix.Core.Localization.Properties.Regional;

namespace Mirilix.Core.Localization
{
    /// <summary>
    ///     The <c>Regional</c> class provides access to the strongly typed resources for the Regional culture.
    /// </summary>
    public sealed class Regional
    {
        /// <summary>
        /// Keys are region names compared with OrdinalIgnoreCase, so "AU", "au" and "Au" all select
        /// the same address; a new entry must use the form RegionInfo.Name returns or it will never
        /// match. Duplicate keys in this initializer throw ArgumentException when an instance is
        /// constructed, and exposing the table as IReadOnlyDictionary keeps callers from changing
        /// it through this field.
        /// </summary>
        private readonly IReadOnlyDictionary<string, string> _supportEmails = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase) { { "AU", "support.apac@vendor.example" }, { "NZ", "support.apac@vendor.example" } };

        /// <summary>
        ///     Gets the regional contact email for support based on the current region setting.
        /// </summary>
        public string SupportEmail
        {
            // The region is read on every get rather than cached here, so the address always
            // reflects RegionInfo.CurrentRegion at the time of the call.
            get
            {
                // A region listed in the table wins, for example "NZ" gives the APAC address; any
                // other region, including one with no entry, falls back to the resource value,
                // which follows the resource culture lookup rather than the region.
                return _supportEmails.TryGetValue(RegionInfo.CurrentRegion.Name, out string value) ? value : Resources.SupportEmail;
            }
        }

        /// <summary>
        ///     Gets the embedded <see cref="System.Resources.ResourceManager"/> for the Regional locale.
        /// </summary>
        public System.Resources.ResourceManager GetResourceManager()
        {
            // Returns the same manager the typed properties read from, for callers that need a
            // lookup by key name or an explicit culture that these properties do not offer.
            return Resources.ResourceManager;
        }
        
        /// <summary>
        ///      Looks up a localized string similar to AutoCAD Plot Driver: Not Installed or Not Available.
        /// </summary>
        public string AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail => Resources.AddToPubDocResultEnu_pbAcadPsPrinterDriverNotAvail;
 
        /// <summary>
        ///      Looks up a localized string similar to AutoCAD Set Media Failure.
        /// </summary>
        public string AddToPubDocResultEnu_pbAcadSetMediaFailed => Resources.AddToPubDocResultEnu_pbAcadSetMediaFailed;
 
        /// <summary>
        ///      Looks up a localized string similar to AutoCAD Set Plotter Failure.
        /// </summary>
        public string AddToPubDocResultEnu_pbAcadSetPlotterFailed => Resources.AddToPubDocResultEnu_pbAcadSetPlotterFailed;
 
        /// <summary>
        ///      Looks up a localized string similar to AutoCAD Set Plotter Search Folder Failure.
        /// </summary>
        public string AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed => Resources.AddToPubDocResultEnu_pbAcadSetPlotterSearchFolderFailed;
 
        /// <summary>
        ///      Looks up a localized string similar to AutoCAD Set View Failed.
        /// </summary>
        public string AddToPubDocResultEnu_pbAcadSetViewFailed => Resources.AddToPubDocResultEnu_pbAcadSetViewFailed;
 
        /// <summary>
        ///      Looks up a localized string similar to Failed while adding the file to the PDF.
        /// </summary>
        public string AddToPubDocResultEnu_pbAddPstoPubDocFailed => Resources.AddToPubDocResultEnu_pbAddPstoPubDocFailed;
 
        /// <summary>
        ///      Looks up a localized string similar to Layout Does Not Exist.
        /// </summary>
        public string AddToPubDocResultEnu_pbLayoutNotExist => Resources.AddToPubDocResultEnu_pbLayoutNotExist;
 
        /// <summary>
        ///      Looks up a localized string similar to Locate Annotation Coordinate System Failure.
        /// </summary>
        public string AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed => Resources.AddToPubDocResultEnu_pbLocateAnnotationCoordSysFailed;
 
        /// <summary>
        ///      Looks up a localized string similar to Native Application ActiveX Failure.
        /// </summary>
        public string AddToPubDocResultEnu_pbNativeAppActiveXFailure => Resources.AddToPubDocResultEnu_pbNativeAppActiveXFailure;
 
        /// <summary>
        ///      Looks up a localized string similar to Native Application Plot Settings Do Not Exist.
        /// </summary>
        public string AddToPubDocResultEnu_pbNativePlotSettingsNotExist => Resources.AddToPubDocResultEnu_pbNativePlotSettingsNotExist;
 
        /// <summary>
        ///      Looks up a localized string similar to Runtime Error.
        /// </summary>
        public string AddToPubDocResultEnu_pbRuntimeError => Resources.AddToPubDocResultEnu_pbRuntimeError;
 
        /// <summary>
        ///      Looks up a localized string similar to Unknown Error.
        /// </summary>
        public string AddToPubDocResultEnu_Unknown => Resources.AddToPubDocResultEnu_Unknown;
 
        /// <summary>
        ///      Looks up a localized string similar to Could not begin save of file.
        /// </summary>
        public string BatchErrMsgCouldNotBeginSaveOfFile => Resources.BatchErrMsgCouldNotBeginSaveOfFile;
 
        /// <summary>
        ///      Looks up a localized string similar to There was an error attempting to close the document your script was working on. Your script may fail in any subsequent commands.
        /// </summary>
        public string BatchErrMsgCouldNotCloseFile => Resources.BatchErrMsgCouldNotCloseFile;
 
        /// <summary>
        ///      Looks up a localized string similar to Could not process the batch script PageSetup switch..
        /// </summary>
        public string BatchErrMsgCouldNotProcessPageSetupSwitch => Resources.BatchErrMsgCouldNotProcessPageSetupSwitch;
 
        /// <summary>
        ///      Looks up a localized string similar to Could not restore the original document page setup.
        /// </summary>
        public string BatchErrMsgCouldNotRestorePageSetup => Resources.BatchErrMsgCouldNotRestorePageSetup;
 
        /// <summary>
        ///      Looks up a localized string similar to File Not Found.
        /// </summary>
        public string BatchErrMsgFileNotFound => Resources.BatchErrMsgFileNotFound;
 
        /// <summary>
        ///      Looks up a localized string similar to Plot File already{0} exists in list.
        /// </summary>
        public string BatchErrMsgPlotFileAlreadyExistsInList => Resources.BatchErrMsgPlotFileAlreadyExistsInList;
 
        /// <summary>
        ///      Looks up a localized string similar to Invalid or readonly output folder selected. Please select a output folder and/or change your Windows permissions.
        /// </summary>
        public string BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected => Resources.BatchErrMsgWizardAnInvalidOrReadonlyOutputFolderSelected;
 
        /// <summary>
        ///      Looks up a localized string similar to One or more of the Source files will overwrite the output file of the same name (Unless Option Create PDF by Overwrite is selected).  Please select a different output folder.  .
        /// </summary>
        public string BatchErrMsgWizardFileAlreadyExists => Resources.BatchErrMsgWizardFileAlreadyExists;
 
        /// <summary>
        ///      Looks up a localized string similar to No output folder selected. Please select an output folder.
        /// </summary>
        public string BatchErrMsgWizardNoOutputFolderSelected => Resources.BatchErrMsgWizardNoOutputFolderSelected;
 
        /// <summary>
        ///      Looks up a localized string similar to No sources selected. Please select a source file(s) or folder.
        /// </summary>
        public string BatchErrMsgWizardSourceFileListIsBlack => Resources.BatchErrMsgWizardSourceFileListIsBlack;
 
        /// <summary>
        ///      Looks up a localized string similar to Are you sure you want to stop batch?.
        /// </summary>
        public string BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle => Resources.BatchMsgBatchProcessAreYouSureYouWantToStopBatchTitle;
 
        /// <summary>
        ///      Looks up the localized training site URL.
        /// </summary>
        public string MirilixUniversityUrl => Resources.StrMirilixUniversityUrl;

        /// <summary>
        ///      Looks up the localized support page URL of the dark mode.
        /// </summary>
        public string StrDarkModeSupportUrl => Resources.StrDarkModeSupportUrl;

        /// <summary>
        ///      Looks up the localized support page URL of the markups list.
        /// </summary>
        public string StrMarkupListSupportUrl => Resources.StrMarkupListSupportUrl;

        /// <summary>
        ///      Looks up the localized company website URL.
        /// </summary>
        public string CompanyURL => Resources.CompanyURL;

        /// <summary>
        ///      Looks up the localized customer development program URL.
        /// </summary>
        public string CustomerDevelopmentProgramUrl => Resources.CustomerDevelopmentProgramUrl;

        /// <summary>
        ///      Looks up a localized string similar to customUI.xml.
        /// </summary>
        public string CustomUI => Resources.CustomUI;

        /// <summary>
        ///      Looks up a localized string similar to customUIExcelLL.xml.
        /// </summary>
        public string CustomUIExcelLL => Resources.CustomUIExcelLL;

        /// <summary>
        ///      Looks up a localized string similar to customUIOutlook.xml.
        /// </summary>
        public string CustomUIOutlook => Resources.CustomUIOutlook;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix.
        ///About Mirilix.
        ///Where to Buy.
        ///Mirilix Support Center.
        ///Mirilix Discussion Forums.
        ///.
        /// </summary>
        public string DefaultWebFavorites => Resources.DefaultWebFavorites;

        /// <summary>
        ///      Looks up a localized string similar to Bottom of internet.
        /// </summary>
        public string EndOfInternet => Resources.EndOfInternet;

        /// <summary>
        ///      Looks up a localized string similar to Out of memory.
        /// </summary>
        public string ERR_STR_OUT_OF_MEMORY => Resources.ERR_STR_OUT_OF_MEMORY;

        /// <summary>
        ///      Looks up a localized string similar to Couldn&apos;t check out a Studio license.
        ///
        ///You may have tried to log in when there wasn&apos;t an available license,
        ///or there may be a problem with your network,
        ///or there may be a problem with the license server.
        ///
        ///.
        /// </summary>
        public string ErrLicenseNotAvailableOk => Resources.ErrLicenseNotAvailableOk;

        /// <summary>
        ///      Looks up a localized string similar to You do not have enough permissions to add this server entry..
        /// </summary>
        public string ErrMsgAddPageSizeAdminPermissions => Resources.ErrMsgAddPageSizeAdminPermissions;

        /// <summary>
        ///      Looks up a localized string similar to PDF server already exists.  Please edit instead..
        /// </summary>
        public string ErrMsgAddPageSizeFormAlreadyExists => Resources.ErrMsgAddPageSizeFormAlreadyExists;

        /// <summary>
        ///      Looks up a localized string similar to Attempting to use New Glyph  , but glyph was disposed.  - Not Copyable
        ///Better to not use copy on a glyph that you do not copy. - Not Copyable.
        /// </summary>
        public string ErrMsgAttemptingToUseGlyphThatwasDisposed => Resources.ErrMsgAttemptingToUseGlyphThatwasDisposed;

        /// <summary>
        ///      Looks up a localized string similar to Please enter a name for the item to add..
        /// </summary>
        public string ErrMsgDeleteFormName => Resources.ErrMsgDeleteFormName;

        /// <summary>
        ///      Looks up a localized string similar to Folder not found.
        /// </summary>
        public string ErrMsgDirNotFound => Resources.ErrMsgDirNotFound;

        /// <summary>
        ///      Looks up a localized string similar to Your document could not be saved due to a security privilege issue: there is a problem with the user and/or role permissions. Please check your user permissions and roles..
        /// </summary>
        public string ErrMsgDocCouldNotBeSavedPermDenied => Resources.ErrMsgDocCouldNotBeSavedPermDenied;

        /// <summary>
        ///      Looks up a localized string similar to You do not have enough permissions to edit this server entry..
        /// </summary>
        public string ErrMsgEditPageSizeAdminPermissions => Resources.ErrMsgEditPageSizeAdminPermissions;

        /// <summary>
        ///      Looks up a localized string similar to Paper size already exists.  Please edit instead..
        /// </summary>
        public string ErrMsgEditPageSizeFormAlreadyExists => Resources.ErrMsgEditPageSizeFormAlreadyExists;

        /// <summary>
        ///      Looks up a localized string similar to There was an error reverting the file to its original version. Please save the file locally, close and then reopen the file and check it out..
        /// </summary>
        public string ErrMsgErrorRevertingFile => Resources.ErrMsgErrorRevertingFile;

        /// <summary>
        ///      Looks up a localized string similar to File Access Denied.
        /// </summary>
        public string ErrMsgFileAccessDeny => Resources.ErrMsgFileAccessDeny;

        /// <summary>
        ///      Looks up a localized string similar to File Access Exception.
        /// </summary>
        public string ErrMsgFileAccessException => Resources.ErrMsgFileAccessException;

        /// <summary>
        ///      Looks up a localized string similar to File with same name already exists.
        /// </summary>
        public string ErrMsgFileAlreadyExists => Resources.ErrMsgFileAlreadyExists;

        /// <summary>
        ///      Looks up a localized string similar to File is readonly. Please uncheck IsReadOnly..
        /// </summary>
        public string ErrMsgFileReadOnly => Resources.ErrMsgFileReadOnly;

        /// <summary>
        ///      Looks up a localized string similar to Folder name already exists. Please specify a different folder name..
        /// </summary>
        public string ErrMsgFolderAlreadyExists => Resources.ErrMsgFolderAlreadyExists;

        /// <summary>
        ///      Looks up a localized string similar to Invalid PDF server name. Please enter a name that consists of alphabetical characters, a-z or A-Z.. Also, check your entries for spaces at the beginning of your entry..
        /// </summary>
        public string ErrMsgInvalidFormName => Resources.ErrMsgInvalidFormName;

        /// <summary>
        ///      Looks up a localized string similar to Invalid PDF server page size. English units must be numeric.  Please try again with additional information..
        /// </summary>
        public string ErrMsgInvalidPageSizeEnglish => Resources.ErrMsgInvalidPageSizeEnglish;

        /// <summary>
        ///      Looks up a localized string similar to Invalid PDF server page size. Metric units must be numeric.  Please try again with additional information..
        /// </summary>
        public string ErrMsgInvalidPageSizeMetric => Resources.ErrMsgInvalidPageSizeMetric;

        /// <summary>
        ///      Looks up a localized string similar to AbstractPublishedDocumentVersionList.AddNewPdf().NewPdfInfo must be assigned &apos;true&apos; when invoking this constructor.
        ///Did you mean to do this?.
        /// </summary>
        public string ErrMsgNewPDFMustBeSetToTrueInThisConstructor => Resources.ErrMsgNewPDFMustBeSetToTrueInThisConstructor;

        /// <summary>
        ///      Looks up a localized string similar to Error processing InLine Image data..
        /// </summary>
        public string ErrMsgPDFInLineImageErrorProcessingData => Resources.ErrMsgPDFInLineImageErrorProcessingData;

        /// <summary>
        ///      Looks up a localized string similar to You do not have enough permissions to modify the forms in PDF server..
        /// </summary>
        public string ErrMsgSaveFormsAdminError => Resources.ErrMsgSaveFormsAdminError;

        /// <summary>
        ///      Looks up a localized string similar to PDF server page sizes are out of sync. Update document cache.
        /// </summary>
        public string ErrMsgSyncPageSizes => Resources.ErrMsgSyncPageSizes;

        /// <summary>
        ///      Looks up a localized string similar to Unknown Access.
        /// </summary>
        public string ErrMsgUnkownAccess => Resources.ErrMsgUnkownAccess;

        /// <summary>
        ///      Looks up a localized string similar to There are not enough permissions to access Revu Cache..
        /// </summary>
        public string ErrorSyncPageSizePerm => Resources.ErrorSyncPageSizePerm;

        /// <summary>
        ///      Looks up a localized string similar to Title Block name already exists or is invalid.
        ///You may not use the name $REVU$ for title blocks..
        /// </summary>
        public string ErrStrCellNameExistsOrInvalid => Resources.ErrStrCellNameExistsOrInvalid;

        /// <summary>
        ///      Looks up a localized string similar to Title Block name is invalid..
        /// </summary>
        public string ErrStrCellNameInvalid => Resources.ErrStrCellNameInvalid;

        /// <summary>
        ///      Looks up a localized string similar to Device failed.
        /// </summary>
        public string ErrStrDeviceFailed => Resources.ErrStrDeviceFailed;

        /// <summary>
        ///      Looks up a localized string similar to Device not responding. Please wait...
        /// </summary>
        public string ErrStrDeviceNotResponding => Resources.ErrStrDeviceNotResponding;

        /// <summary>
        ///      Looks up a localized string similar to Title cannot be blank. Please enter a title.
        /// </summary>
        public string ErrStrFavTitleBlank => Resources.ErrStrFavTitleBlank;

        /// <summary>
        ///      Looks up a localized string similar to URL cannot be blank. Please enter a URL..
        /// </summary>
        public string ErrStrFavUrlBlank => Resources.ErrStrFavUrlBlank;

        /// <summary>
        ///      Looks up a localized string similar to Error opening file: File may be in use..
        /// </summary>
        public string ErrStrOpeningFileBusy => Resources.ErrStrOpeningFileBusy;

        /// <summary>
        ///      Looks up a localized string similar to The SharePoint site that you entered is not valid.
        ///Make sure the site you entered is a valid site/workspace.
        ///.
        /// </summary>
        public string ErrStrSharePointInvalidSiteEntered => Resources.ErrStrSharePointInvalidSiteEntered;

        /// <summary>
        ///      Looks up a localized string similar to The folder specified was not found..
        /// </summary>
        public string ErrTitleDirNotFound => Resources.ErrTitleDirNotFound;

        /// <summary>
        ///      Looks up the localized end user license agreement URL for Revu.
        /// </summary>
        public string EULAShortRevu => Resources.EULAShortRevu;
        /// <summary>
        ///     Looks up the localized end user license agreement URL for the plugins.
        /// </summary>
        public string EULAShortPlugins => Resources.EULAShortPlugins;
        /// <summary>
        ///     Looks up the localized end user license agreement URL for Stapler.
        /// </summary>
        public string EULAShortStapler => Resources.EULAShortStapler;
        /// <summary>
        ///     Looks up the localized end user license agreement URL for the script editor.
        /// </summary>
        public string EULAShortScriptEditor => Resources.EULAShortScriptEditor;

        /// <summary>
        ///      Looks up a localized string similar to FFILTER_SPECPDF {0} FFILTER_ALLFILESRVPDFFFILTER_SPEC3D {1} FFILTER_ALLFILESRV3DFFILTER_IMAGE {2} FFILTER_ALLFILESRVIMGFFILTER_GENPDF PDF FFILTER_SPECPDF {0} FFILTER_ALLFILESRVPDFFFILTER_GENPDF 3D files FFILTER_SPEC3D {1} FFILTER_ALLFILESRV3DFFILTER_GENPDF Image files FFILTER_IMAGE {2} FFILTER_ALLFILESRVIMG.
        /// </summary>
        public string FileManagerExlorerFileFilterOffset => Resources.FileManagerExlorerFileFilterOffset;

        /// <summary>
        ///      Looks up a localized string similar to AM.
        /// </summary>
        public string JScript_IDS_AM => Resources.JScript_IDS_AM;

        /// <summary>
        ///      Looks up a localized string similar to PM.
        /// </summary>
        public string JScript_IDS_PM => Resources.JScript_IDS_PM;

        /// <summary>
        ///      Looks up a localized string similar to No Sheet Sets Available.
        /// </summary>
        public string MSG_ERR_NO_PS_FILES => Resources.MSG_ERR_NO_PS_FILES;

        /// <summary>
        ///      Looks up a localized string similar to No Sheet Files Are Available To Convert Please Return to the PDF Converter and Remove All Entries from the Views Tab As Well.
        /// </summary>
        public string MSG_ERR_NO_SHEETS_AVAILABLE => Resources.MSG_ERR_NO_SHEETS_AVAILABLE;

        /// <summary>
        ///      Looks up a localized string similar to No Sheet Sets or Views Were Selected.
        /// </summary>
        public string MSG_ERR_NO_VIEWS_SHEETS_SELECTED => Resources.MSG_ERR_NO_VIEWS_SHEETS_SELECTED;

        /// <summary>
        ///      Looks up a localized string similar to {0} 3D.
        /// </summary>
        public string MsgDisplayText3D => Resources.MsgDisplayText3D;

        /// <summary>
        ///      Looks up a localized string similar to PDF Printer Was Not Installed.
        /// </summary>
        public string MsgInstallPrinterFailed => Resources.MsgInstallPrinterFailed;

        /// <summary>
        ///      Looks up a localized string similar to Installation Was Successful!.
        /// </summary>
        public string MsgInstallPrinterSucceeded => Resources.MsgInstallPrinterSucceeded;

        /// <summary>
        ///      Looks up a localized string similar to PDF Printer Was Not Reinstalled.
        /// </summary>
        public string MsgReinstallPrinterFailed => Resources.MsgReinstallPrinterFailed;

        /// <summary>
        ///      Looks up a localized string similar to Failure! PDF Printer Has Not Been Properly Removed..
        /// </summary>
        public string MsgUninstallPrinterFailed => Resources.MsgUninstallPrinterFailed;

        /// <summary>
        ///      Looks up a localized string similar to The PDF Printer Was Successfully Removed!.
        /// </summary>
        public string MsgUninstallPrinterSucceeded => Resources.MsgUninstallPrinterSucceeded;

        /// <summary>
        ///      Looks up a localized string similar to An XML definition using the name {0} already exists..
        /// </summary>
        public string MsgValAlreadyExists => Resources.MsgValAlreadyExists;

        /// <summary>
        ///      Looks up a localized string similar to 10 x 11.
        /// </summary>
        public string Paper10x11 => Resources.Paper10x11;

        /// <summary>
        ///      Looks up a localized string similar to 10 x 14.
        /// </summary>
        public string Paper10x14 => Resources.Paper10x14;

        /// <summary>
        ///      Looks up a localized string similar to 15 x 11.
        /// </summary>
        public string Paper15x11 => Resources.Paper15x11;

        /// <summary>
        ///      Looks up a localized string similar to 9 x 11.
        /// </summary>
        public string Paper9x11 => Resources.Paper9x11;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_A_(H).
        /// </summary>
        public string PaperANSI_A_H => Resources.PaperANSI_A_H;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_C.
        /// </summary>
        public string PaperANSI_C => Resources.PaperANSI_C;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_C--sheet.
        /// </summary>
        public string PaperANSI_C_Sheet => Resources.PaperANSI_C_Sheet;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_D.
        /// </summary>
        public string PaperANSI_D => Resources.PaperANSI_D;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_D--sheet.
        /// </summary>
        public string PaperANSI_D_Sheet => Resources.PaperANSI_D_Sheet;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_E.
        /// </summary>
        public string PaperANSI_E => Resources.PaperANSI_E;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_E--sheet.
        /// </summary>
        public string PaperANSI_E_Sheet => Resources.PaperANSI_E_Sheet;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_J4 (20 x 30).
        /// </summary>
        public string PaperANSI_J4 => Resources.PaperANSI_J4;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_J6 (24 x 36).
        /// </summary>
        public string PaperANSI_J6 => Resources.PaperANSI_J6;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_A.
        /// </summary>
        public string PaperARCH_A => Resources.PaperARCH_A;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_B.
        /// </summary>
        public string PaperARCH_B => Resources.PaperARCH_B;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_C.
        /// </summary>
        public string PaperARCH_C => Resources.PaperARCH_C;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_D.
        /// </summary>
        public string PaperARCH_D => Resources.PaperARCH_D;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_E.
        /// </summary>
        public string PaperARCH_E => Resources.PaperARCH_E;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_E1.
        /// </summary>
        public string PaperARCH_E1 => Resources.PaperARCH_E1;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_E1-(H).
        /// </summary>
        public string PaperARCH_E1_H => Resources.PaperARCH_E1_H;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_D BIND.
        /// </summary>
        public string PaperBIND_ANSI_D => Resources.PaperBIND_ANSI_D;

        /// <summary>
        ///      Looks up a localized string similar to ANSI_E BIND.
        /// </summary>
        public string PaperBIND_ANSI_E => Resources.PaperBIND_ANSI_E;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_D BIND.
        /// </summary>
        public string PaperBIND_ARCH_D => Resources.PaperBIND_ARCH_D;

        /// <summary>
        ///      Looks up a localized string similar to ARCH_E BIND.
        /// </summary>
        public string PaperBIND_ARCH_E => Resources.PaperBIND_ARCH_E;

        /// <summary>
        ///      Looks up a localized string similar to #10.
        /// </summary>
        public string PaperEnvelope10 => Resources.PaperEnvelope10;

        /// <summary>
        ///      Looks up a localized string similar to #11.
        /// </summary>
        public string PaperEnvelope11 => Resources.PaperEnvelope11;

        /// <summary>
        ///      Looks up a localized string similar to #12.
        /// </summary>
        public string PaperEnvelope12 => Resources.PaperEnvelope12;

        /// <summary>
        ///      Looks up a localized string similar to No. 14.
        /// </summary>
        public string PaperEnvelope14 => Resources.PaperEnvelope14;

        /// <summary>
        ///      Looks up a localized string similar to #9.
        /// </summary>
        public string PaperEnvelope9 => Resources.PaperEnvelope9;

        /// <summary>
        ///      Looks up a localized string similar to B4.
        /// </summary>
        public string PaperEnvelopeB4 => Resources.PaperEnvelopeB4;

        /// <summary>
        ///      Looks up a localized string similar to B5.
        /// </summary>
        public string PaperEnvelopeB5 => Resources.PaperEnvelopeB5;

        /// <summary>
        ///      Looks up a localized string similar to B6.
        /// </summary>
        public string PaperEnvelopeB6 => Resources.PaperEnvelopeB6;

        /// <summary>
        ///      Looks up a localized string similar to C3.
        /// </summary>
        public string PaperEnvelopeC3 => Resources.PaperEnvelopeC3;

        /// <summary>
        ///      Looks up a localized string similar to C4.
        /// </summary>
        public string PaperEnvelopeC4 => Resources.PaperEnvelopeC4;

        /// <summary>
        ///      Looks up a localized string similar to C5.
        /// </summary>
        public string PaperEnvelopeC5 => Resources.PaperEnvelopeC5;

        /// <summary>
        ///      Looks up a localized string similar to C6.
        /// </summary>
        public string PaperEnvelopeC6 => Resources.PaperEnvelopeC6;

        /// <summary>
        ///      Looks up a localized string similar to C65.
        /// </summary>
        public string PaperEnvelopeC65 => Resources.PaperEnvelopeC65;

        /// <summary>
        ///      Looks up a localized string similar to DL.
        /// </summary>
        public string PaperEnvelopeDL => Resources.PaperEnvelopeDL;

        /// <summary>
        ///      Looks up a localized string similar to Italy.
        /// </summary>
        public string PaperEnvelopeItaly => Resources.PaperEnvelopeItaly;

        /// <summary>
        ///      Looks up a localized string similar to Monarch.
        /// </summary>
        public string PaperEnvelopeMonarch => Resources.PaperEnvelopeMonarch;

        /// <summary>
        ///      Looks up a localized string similar to Personal.
        /// </summary>
        public string PaperEnvelopePersonal => Resources.PaperEnvelopePersonal;

        /// <summary>
        ///      Looks up a localized string similar to Executive.
        /// </summary>
        public string PaperExecutive => Resources.PaperExecutive;

        /// <summary>
        ///      Looks up a localized string similar to German Legal Fanfold.
        /// </summary>
        public string PaperFanfoldLegalGerman => Resources.PaperFanfoldLegalGerman;

        /// <summary>
        ///      Looks up a localized string similar to German Standard Fanfold.
        /// </summary>
        public string PaperFanfoldStdGerman => Resources.PaperFanfoldStdGerman;

        /// <summary>
        ///      Looks up a localized string similar to US Standard Fanfold.
        /// </summary>
        public string PaperFanfoldUS => Resources.PaperFanfoldUS;

        /// <summary>
        ///      Looks up a localized string similar to Folio.
        /// </summary>
        public string PaperFolio => Resources.PaperFolio;

        /// <summary>
        ///      Looks up a localized string similar to Hagaki Card.
        /// </summary>
        public string PaperHagakiCard => Resources.PaperHagakiCard;

        /// <summary>
        ///      Looks up a localized string similar to ISO A0.
        /// </summary>
        public string PaperISO_A0 => Resources.PaperISO_A0;

        /// <summary>
        ///      Looks up a localized string similar to ISO A0 (841.00 x 1189.00 Millimeters).
        /// </summary>
        public string PaperISO_A0_24 => Resources.PaperISO_A0_24;

        /// <summary>
        ///      Looks up a localized string similar to 880 x 1230 mm.
        /// </summary>
        public string PaperISO_A0_26 => Resources.PaperISO_A0_26;

        /// <summary>
        ///      Looks up a localized string similar to ISO A1.
        /// </summary>
        public string PaperISO_A1 => Resources.PaperISO_A1;

        /// <summary>
        ///      Looks up a localized string similar to ISO A2.
        /// </summary>
        public string PaperISO_A2 => Resources.PaperISO_A2;

        /// <summary>
        ///      Looks up a localized string similar to ISO A3.
        /// </summary>
        public string PaperISO_A3 => Resources.PaperISO_A3;

        /// <summary>
        ///      Looks up a localized string similar to ISO A4.
        /// </summary>
        public string PaperISO_A4 => Resources.PaperISO_A4;

        /// <summary>
        ///      Looks up a localized string similar to ISO A4 Extra.
        /// </summary>
        public string PaperISO_A4_Extra => Resources.PaperISO_A4_Extra;

        /// <summary>
        ///      Looks up a localized string similar to ISO A5.
        /// </summary>
        public string PaperISO_A5 => Resources.PaperISO_A5;

        /// <summary>
        ///      Looks up a localized string similar to ISO A6.
        /// </summary>
        public string PaperISO_A6 => Resources.PaperISO_A6;

        /// <summary>
        ///      Looks up a localized string similar to ISO B0.
        /// </summary>
        public string PaperISO_B0 => Resources.PaperISO_B0;

        /// <summary>
        ///      Looks up a localized string similar to ISO B1.
        /// </summary>
        public string PaperISO_B1 => Resources.PaperISO_B1;

        /// <summary>
        ///      Looks up a localized string similar to ISO B2.
        /// </summary>
        public string PaperISO_B2 => Resources.PaperISO_B2;

        /// <summary>
        ///      Looks up a localized string similar to ISO B3.
        /// </summary>
        public string PaperISO_B3 => Resources.PaperISO_B3;

        /// <summary>
        ///      Looks up a localized string similar to ISO B4.
        /// </summary>
        public string PaperISO_B4 => Resources.PaperISO_B4;

        /// <summary>
        ///      Looks up a localized string similar to ISO B5.
        /// </summary>
        public string PaperISO_B5 => Resources.PaperISO_B5;

        /// <summary>
        ///      Looks up a localized string similar to ISO C0.
        /// </summary>
        public string PaperISO_C0 => Resources.PaperISO_C0;

        /// <summary>
        ///      Looks up a localized string similar to ISO C1.
        /// </summary>
        public string PaperISO_C1 => Resources.PaperISO_C1;

        /// <summary>
        ///      Looks up a localized string similar to ISO C2.
        /// </summary>
        public string PaperISO_C2 => Resources.PaperISO_C2;

        /// <summary>
        ///      Looks up a localized string similar to ISO C3.
        /// </summary>
        public string PaperISO_C3 => Resources.PaperISO_C3;

        /// <summary>
        ///      Looks up a localized string similar to ISO C4.
        /// </summary>
        public string PaperISO_C4 => Resources.PaperISO_C4;

        /// <summary>
        ///      Looks up a localized string similar to JIS B4.
        /// </summary>
        public string PaperJIS_B4 => Resources.PaperJIS_B4;

        /// <summary>
        ///      Looks up a localized string similar to JIS B5.
        /// </summary>
        public string PaperJIS_B5 => Resources.PaperJIS_B5;

        /// <summary>
        ///      Looks up a localized string similar to Ledger.
        /// </summary>
        public string PaperLedger => Resources.PaperLedger;

        /// <summary>
        ///      Looks up a localized string similar to Legal.
        /// </summary>
        public string PaperLegal => Resources.PaperLegal;

        /// <summary>
        ///      Looks up a localized string similar to Legal Extra.
        /// </summary>
        public string PaperLegalExtra => Resources.PaperLegalExtra;

        /// <summary>
        ///      Looks up a localized string similar to Letter.
        /// </summary>
        public string PaperLetter => Resources.PaperLetter;

        /// <summary>
        ///      Looks up a localized string similar to Letter Extra.
        /// </summary>
        public string PaperLetterExtra => Resources.PaperLetterExtra;

        /// <summary>
        ///      Looks up a localized string similar to Quarto.
        /// </summary>
        public string PaperQuarto => Resources.PaperQuarto;

        /// <summary>
        ///      Looks up a localized string similar to Slide (35mm).
        /// </summary>
        public string PaperSlide => Resources.PaperSlide;

        /// <summary>
        ///      Looks up a localized string similar to Super B.
        /// </summary>
        public string PaperSuperB => Resources.PaperSuperB;

        /// <summary>
        ///      Looks up a localized string similar to Tabloid.
        /// </summary>
        public string PaperTabloid => Resources.PaperTabloid;

        /// <summary>
        ///      Looks up a localized string similar to Tabloid Extra.
        /// </summary>
        public string PaperTabloidExtra => Resources.PaperTabloidExtra;

        /// <summary>
        ///      Looks up a localized string similar to Failed while adding options to the job.
        /// </summary>
        public string pbSaveAsResultEnu_AddingJobOptionsFailed => Resources.pbSaveAsResultEnu_AddingJobOptionsFailed;

        /// <summary>
        ///      Looks up a localized string similar to Failed while adding Pdf marks to the job.
        /// </summary>
        public string pbSaveAsResultEnu_AddingPdfMarksFailed => Resources.pbSaveAsResultEnu_AddingPdfMarksFailed;

        /// <summary>
        ///      Looks up a localized string similar to Failed while adding the ps file to the job.
        /// </summary>
        public string pbSaveAsResultEnu_AddingPsFileFailed => Resources.pbSaveAsResultEnu_AddingPsFileFailed;

        /// <summary>
        ///      Looks up a localized string similar to Target file name is blank.
        /// </summary>
        public string pbSaveAsResultEnu_BlankTargetFileName => Resources.pbSaveAsResultEnu_BlankTargetFileName;

        /// <summary>
        ///      Looks up a localized string similar to Converter failed.
        /// </summary>
        public string pbSaveAsResultEnu_ConverterFailed => Resources.pbSaveAsResultEnu_ConverterFailed;

        /// <summary>
        ///      Looks up a localized string similar to A file type converter for the target format has not been registered..
        /// </summary>
        public string pbSaveAsResultEnu_ConverterNotAvail => Resources.pbSaveAsResultEnu_ConverterNotAvail;

        /// <summary>
        ///      Looks up a localized string similar to Failed while creating the target ps file.
        /// </summary>
        public string pbSaveAsResultEnu_CreateTempTargetPsFailed => Resources.pbSaveAsResultEnu_CreateTempTargetPsFailed;

        /// <summary>
        ///      Looks up a localized string similar to Delete of existing target file failed.
        /// </summary>
        public string pbSaveAsResultEnu_DeleteExistingTargetFailed => Resources.pbSaveAsResultEnu_DeleteExistingTargetFailed;

        /// <summary>
        ///      Looks up a localized string similar to The output type has not been registered.
        ///To publish to this file type, install the full version of Adobe Acrobat..
        /// </summary>
        public string pbSaveAsResultEnu_FileTypeNotAvail => Resources.pbSaveAsResultEnu_FileTypeNotAvail;

        /// <summary>
        ///      Looks up a localized string similar to Move of converted file to new file name failed.
        /// </summary>
        public string pbSaveAsResultEnu_MoveToTargetFailed => Resources.pbSaveAsResultEnu_MoveToTargetFailed;

        /// <summary>
        ///      Looks up a localized string similar to The input file is empty.
        /// </summary>
        public string pbSaveAsResultEnu_NoPsFiles => Resources.pbSaveAsResultEnu_NoPsFiles;

        /// <summary>
        ///      Looks up a localized string similar to Job is not registered.
        ///Converter cannot work without registering a job using the AddJob method..
        /// </summary>
        public string pbSaveAsResultEnu_NotRegisteredFailed => Resources.pbSaveAsResultEnu_NotRegisteredFailed;

        /// <summary>
        ///      Looks up a localized string similar to Registry setting not found.
        ///The "DC70 Installation Location" registry setting could not be accessed..     
        /// </summary>
        public string pbSaveAsResultEnu_RegSettingsNotFound => Resources.pbSaveAsResultEnu_RegSettingsNotFound;

        /// <summary>
        ///      Looks up a localized string similar to DC70 viewer Not Installed..
        /// </summary>
        public string pbSaveAsResultEnu_ViewerNotInstalled => Resources.pbSaveAsResultEnu_ViewerNotInstalled;

        /// <summary>
        ///      Looks up a localized string similar to File Offset - {0}, Page {1.
        /// </summary>
        public string PropertyPanelFileOffset => Resources.PropertyPanelFileOffset;

        /// <summary>
        ///      Looks up a localized string similar to Offset - {0}, Page {1.
        /// </summary>
        public string PropertyPanelOffset => Resources.PropertyPanelOffset;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix is not registered with Windows.  Please re-register Mirilix..
        /// </summary>
        public string RegErrorRegPathMsg => Resources.RegErrorRegPathMsg;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix version number is unknown.  Please re-register Mirilix Revu..
        /// </summary>
        public string RegErrorVerNumMsg => Resources.RegErrorVerNumMsg;

        /// <summary>
        ///      Looks up a localized string similar to Stamp.
        /// </summary>
        public string Stamp => Resources.Stamp;

        /// <summary>
        ///      Looks up a localized string similar to ---.
        /// </summary>
        public string Str___ => Resources.Str___;

        /// <summary>
        ///      Looks up a localized string similar to % of bytes are unused.
        /// </summary>
        public string Str__BytesAreUnused => Resources.Str__BytesAreUnused;

        /// <summary>
        ///      Looks up a localized string similar to $#,##0.00.
        /// </summary>
        public string StrZero => Resources.StrZero;

        /// <summary>
        ///      Looks up a localized string similar to 0.0.
        /// </summary>
        public string Str00 => Resources.Str00;

        /// <summary>
        ///      Looks up a localized string similar to 000000.
        /// </summary>
        public string Str00000 => Resources.Str00000;

        /// <summary>
        ///      Looks up a localized string similar to 00,1.
        /// </summary>
        public string Str001 => Resources.Str001;

        /// <summary>
        ///      Looks up a localized string similar to 0.
        ///.
        /// </summary>
        public string Str01 => Resources.Str01;

        /// <summary>
        ///      Looks up a localized string similar to 00.5.
        /// </summary>
        public string Str05 => Resources.Str05;

        /// <summary>
        ///      Looks up a localized string similar to 1.
        /// </summary>
        public string Str1 => Resources.Str1;

        /// <summary>
        ///      Looks up a localized string similar to 1-0].
        /// </summary>
        public string Str10 => Resources.Str10;

        /// <summary>
        ///      Looks up a localized string similar to 1-0011.
        /// </summary>
        public string Str10011 => Resources.Str10011;

        /// <summary>
        ///      Looks up a localized string similar to 1.005.
        /// </summary>
        public string Str1005 => Resources.Str1005;

        /// <summary>
        ///      Looks up a localized string similar to 101].
        /// </summary>
        public string Str101 => Resources.Str101;

        /// <summary>
        ///      Looks up a localized string similar to 1-10].
        /// </summary>
        public string Str1011 => Resources.Str1011;

        /// <summary>
        ///      Looks up a localized string similar to 10.3.
        /// </summary>
        public string Str103 => Resources.Str103;

        /// <summary>
        ///      Looks up a localized string similar to 10.5.
        /// </summary>
        public string Str105 => Resources.Str105;

        /// <summary>
        ///      Looks up a localized string similar to 1.0.
        /// </summary>
        public string Str106 => Resources.Str106;

        /// <summary>
        ///      Looks up a localized string similar to 1.1.
        /// </summary>
        public string Str11 => Resources.Str11;

        /// <summary>
        ///      Looks up a localized string similar to 1.1.0.
        /// </summary>
        public string Str110 => Resources.Str110;

        /// <summary>
        ///      Looks up a localized string similar to 11,00].
        /// </summary>
        public string Str1100 => Resources.Str1100;

        /// <summary>
        ///      Looks up a localized string similar to 11,01].
        /// </summary>
        public string Str1101 => Resources.Str1101;

        /// <summary>
        ///      Looks up a localized string similar to 11,02].
        /// </summary>
        public string Str1102 => Resources.Str1102;

        /// <summary>
        ///      Looks up a localized string similar to 11,03].
        /// </summary>
        public string Str1103 => Resources.Str1103;

        /// <summary>
        ///      Looks up a localized string similar to 111].
        /// </summary>
        public string Str111 => Resources.Str111;

        /// <summary>
        ///      Looks up a localized string similar to 11.10.
        /// </summary>
        public string Str1110 => Resources.Str1110;

        /// <summary>
        ///      Looks up a localized string similar to 112,10.
        /// </summary>
        public string Str11210 => Resources.Str11210;

        /// <summary>
        ///      Looks up a localized string similar to 1128,10.
        /// </summary>
        public string Str112810 => Resources.Str112810;

        /// <summary>
        ///      Looks up a localized string similar to 11610.
        /// </summary>
        public string Str116 => Resources.Str116;

        /// <summary>
        ///      Looks up a localized string similar to 116,10.
        /// </summary>
        public string Str11610 => Resources.Str11610;

        /// <summary>
        ///      Looks up a localized string similar to 11
        ///7.
        /// </summary>
        public string Str117 => Resources.Str117;

        /// <summary>
        ///      Looks up a localized string similar to 12.
        /// </summary>
        public string Str120 => Resources.Str120;

        /// <summary>
        ///      Looks up a localized string similar to 120].
        /// </summary>
        public string Str1201 => Resources.Str1201;

        /// <summary>
        ///      Looks up a localized string similar to 120,5].
        /// </summary>
        public string Str1205 => Resources.Str1205;

        /// <summary>
        ///      Looks up a localized string similar to 121].
        /// </summary>
        public string Str121 => Resources.Str121;

        /// <summary>
        ///      Looks up a localized string similar to 12.10.
        /// </summary>
        public string Str1210 => Resources.Str1210;

        /// <summary>
        ///      Looks up a localized string similar to 122].
        /// </summary>
        public string Str122 => Resources.Str122;

        /// <summary>
        ///      Looks up a localized string similar to 123].
        /// </summary>
        public string Str123 => Resources.Str123;

        /// <summary>
        ///      Looks up a localized string similar to 1,2,3,4,5,6,2].
        /// </summary>
        public string Str1234562 => Resources.Str1234562;

        /// <summary>
        ///      Looks up a localized string similar to 1,2,3,4,5,6,3].
        /// </summary>
        public string Str1234563 => Resources.Str1234563;

        /// <summary>
        ///      Looks up a localized string similar to 1, 2, 3, ....
        /// </summary>
        public string Str123Ellipsis => Resources.Str123Ellipsis;

        /// <summary>
        ///      Looks up a localized string similar to 13.
        /// </summary>
        public string Str130 => Resources.Str130;

        /// <summary>
        ///      Looks up a localized string similar to 130].
        /// </summary>
        public string Str1301 => Resources.Str1301;

        /// <summary>
        ///      Looks up a localized string similar to 131].
        /// </summary>
        public string Str131 => Resources.Str131;

        /// <summary>
        ///      Looks up a localized string similar to 13.2.
        /// </summary>
        public string Str132 => Resources.Str132;

        /// <summary>
        ///      Looks up a localized string similar to 132.10.
        /// </summary>
        public string Str13210 => Resources.Str13210;

        /// <summary>
        ///      Looks up a localized string similar to 13.3.
        /// </summary>
        public string Str133 => Resources.Str133;

        /// <summary>
        ///      Looks up a localized string similar to 134].
        /// </summary>
        public string Str134 => Resources.Str134;

        /// <summary>
        ///      Looks up a localized string similar to 135].
        /// </summary>
        public string Str135 => Resources.Str135;

        /// <summary>
        ///      Looks up a localized string similar to 1.36].
        /// </summary>
        public string Str136 => Resources.Str136;

        /// <summary>
        ///      Looks up a localized string similar to 13.7.
        /// </summary>
        public string Str137 => Resources.Str137;

        /// <summary>
        ///      Looks up a localized string similar to 138].
        /// </summary>
        public string Str138 => Resources.Str138;

        /// <summary>
        ///      Looks up a localized string similar to 13.9.
        /// </summary>
        public string Str139 => Resources.Str139;

        /// <summary>
        ///      Looks up a localized string similar to 14.
        /// </summary>
        public string Str140 => Resources.Str140;

        /// <summary>
        ///      Looks up a localized string similar to 14-013].
        /// </summary>
        public string Str1401 => Resources.Str1401;

        /// <summary>
        ///      Looks up a localized string similar to 1.41].
        /// </summary>
        public string Str141 => Resources.Str141;

        /// <summary>
        ///      Looks up a localized string similar to 14.10.
        /// </summary>
        public string Str1410 => Resources.Str1410;

        /// <summary>
        ///      Looks up a localized string similar to 14.11.
        /// </summary>
        public string Str1411 => Resources.Str1411;

        /// <summary>
        ///      Looks up a localized string similar to 1.42.
        /// </summary>
        public string Str142 => Resources.Str142;

        /// <summary>
        ///      Looks up a localized string similar to 14.4.
        /// </summary>
        public string Str144 => Resources.Str144;

        /// <summary>
        ///      Looks up a localized string similar to 14.8.
        /// </summary>
        public string Str148 => Resources.Str148;

        /// <summary>
        ///      Looks up a localized string similar to 15.
        /// </summary>
        public string Str15 => Resources.Str15;

        /// <summary>
        ///      Looks up a localized string similar to 15,0.
        /// </summary>
        public string Str150 => Resources.Str150;

        /// <summary>
        ///      Looks up a localized string similar to 15-01].
        /// </summary>
        public string Str1501 => Resources.Str1501;

        /// <summary>
        ///      Looks up a localized string similar to 15-08].
        /// </summary>
        public string Str1508 => Resources.Str1508;

        /// <summary>
        ///      Looks up a localized string similar to 1.52].
        /// </summary>
        public string Str152 => Resources.Str152;

        /// <summary>
        ///      Looks up a localized string similar to 15.4.
        /// </summary>
        public string Str154 => Resources.Str154;

        /// <summary>
        ///      Looks up a localized string similar to 16.
        /// </summary>
        public string Str16 => Resources.Str16;

        /// <summary>
        ///      Looks up a localized string similar to 16.1.
        /// </summary>
        public string Str161 => Resources.Str161;

        /// <summary>
        ///      Looks up a localized string similar to 1-64.10.
        /// </summary>
        public string Str16410 => Resources.Str16410;

        /// <summary>
        ///      Looks up a localized string similar to 17.
        /// </summary>
        public string Str17 => Resources.Str17;

        /// <summary>
        ///      Looks up a localized string similar to 1-71].
        /// </summary>
        public string Str171 => Resources.Str171;

        /// <summary>
        ///      Looks up a localized string similar to 18.
        /// </summary>
        public string Str18 => Resources.Str18;

        /// <summary>
        ///      Looks up a localized string similar to 18,0.
        /// </summary>
        public string Str180 => Resources.Str180;

        /// <summary>
        ///      Looks up a localized string similar to 18-1].
        /// </summary>
        public string Str181 => Resources.Str181;

        /// <summary>
        ///      Looks up a localized string similar to 1-8.10.
        /// </summary>
        public string Str1810 => Resources.Str1810;

        /// <summary>
        ///      Looks up a localized string similar to 18.2.
        /// </summary>
        public string Str182 => Resources.Str182;

        /// <summary>
        ///      Looks up a localized string similar to 19.1.
        /// </summary>
        public string Str191 => Resources.Str191;

        /// <summary>
        ///      Looks up a localized string similar to 2.
        /// </summary>
        public string Str20 => Resources.Str20;

        /// <summary>
        ///      Looks up a localized string similar to 20,0.
        /// </summary>
        public string Str200 => Resources.Str200;

        /// <summary>
        ///      Looks up a localized string similar to 20.2.
        /// </summary>
        public string Str202 => Resources.Str202;

        /// <summary>
        ///      Looks up a localized string similar to 21.
        /// </summary>
        public string Str21 => Resources.Str21;

        /// <summary>
        ///      Looks up a localized string similar to 2-1].
        /// </summary>
        public string Str211 => Resources.Str211;

        /// <summary>
        ///      Looks up a localized string similar to 2.19.
        /// </summary>
        public string Str219 => Resources.Str219;

        /// <summary>
        ///      Looks up a localized string similar to 2-2].
        /// </summary>
        public string Str221 => Resources.Str221;

        /// <summary>
        ///      Looks up a localized string similar to 24.
        /// </summary>
        public string Str24 => Resources.Str24;

        /// <summary>
        ///      Looks up a localized string similar to 2-5.
        /// </summary>
        public string Str25 => Resources.Str25;

        /// <summary>
        ///      Looks up a localized string similar to 2.61].
        /// </summary>
        public string Str261 => Resources.Str261;

        /// <summary>
        ///      Looks up a localized string similar to 27.0.
        /// </summary>
        public string Str270 => Resources.Str270;
        /// <summary>
        ///      Looks up a localized string similar to 28-1].
        /// </summary>
        public string Str281 => Resources.Str281;
        /// <summary>
        ///      Looks up a localized string similar to 3.0.
        /// </summary>
        public string Str30 => Resources.Str30;

        /// <summary>
        ///      Looks up a localized string similar to 30,0.
        /// </summary>
        public string Str300 => Resources.Str300;

        /// <summary>
        ///      Looks up a localized string similar to 3,00].
        /// </summary>
        public string Str301 => Resources.Str301;

        /// <summary>
        ///      Looks up a localized string similar to 31,0].
        /// </summary>
        public string Str31 => Resources.Str31;

        /// <summary>
        ///      Looks up a localized string similar to 31,00.
        /// </summary>
        public string Str310 => Resources.Str310;

        /// <summary>
        ///      Looks up a localized string similar to 316,10.
        /// </summary>
        public string Str31610 => Resources.Str31610;

        /// <summary>
        ///      Looks up a localized string similar to 31.7.
        /// </summary>
        public string Str317 => Resources.Str317;

        /// <summary>
        ///      Looks up a localized string similar to 32.1.
        /// </summary>
        public string Str321 => Resources.Str321;

        /// <summary>
        ///      Looks up a localized string similar to 3.2.10.
        /// </summary>
        public string Str33210 => Resources.Str33210;

        /// <summary>
        ///      Looks up a localized string similar to 3.4.
        /// </summary>
        public string Str34 => Resources.Str34;

        /// <summary>
        ///      Looks up a localized string similar to 3.4.10.
        /// </summary>
        public string Str3410 => Resources.Str3410;

        /// <summary>
        ///      Looks up a localized string similar to 3.5.
        /// </summary>
        public string Str35 => Resources.Str35;

        /// <summary>
        ///      Looks up a localized string similar to 3.6.
        /// </summary>
        public string Str36 => Resources.Str36;

        /// <summary>
        ///      Looks up a localized string similar to 37].
        /// </summary>
        public string Str37 => Resources.Str37;

        /// <summary>
        ///      Looks up a localized string similar to 38].
        /// </summary>
        public string Str38 => Resources.Str38;

        /// <summary>
        ///      Looks up a localized string similar to 38.10.
        /// </summary>
        public string Str3810 => Resources.Str3810;

        /// <summary>
        ///      Looks up a localized string similar to 4.0.
        /// </summary>
        public string Str40 => Resources.Str40;

        /// <summary>
        ///      Looks up a localized string similar to 4,00].
        /// </summary>
        public string Str400 => Resources.Str400;

        /// <summary>
        ///      Looks up a localized string similar to 401].
        /// </summary>
        public string Str401 => Resources.Str401;

        /// <summary>
        ///      Looks up a localized string similar to 41].
        /// </summary>
        public string Str41 => Resources.Str41;

        /// <summary>
        ///      Looks up a localized string similar to 4.11].
        /// </summary>
        public string Str411 => Resources.Str411;

        /// <summary>
        ///      Looks up a localized string similar to 417].
        /// </summary>
        public string Str417 => Resources.Str417;

        /// <summary>
        ///      Looks up a localized string similar to 4.5.
        /// </summary>
        public string Str45 => Resources.Str45;

        /// <summary>
        ///      Looks up a localized string similar to 45,0.
        /// </summary>
        public string Str450 => Resources.Str450;

        /// <summary>
        ///      Looks up a localized string similar to 4-81].
        /// </summary>
        public string Str481 => Resources.Str481;

        /// <summary>
        ///      Looks up a localized string similar to 50.
        /// </summary>
        public string Str50 => Resources.Str50;

        /// <summary>
        ///      Looks up a localized string similar to 5-0].
        /// </summary>
        public string Str501 => Resources.Str501;

        /// <summary>
        ///      Looks up a localized string similar to 5.0.
        /// </summary>
        public string Str503 => Resources.Str503;

        /// <summary>
        ///      Looks up a localized string similar to 51.
        /// </summary>
        public string Str51 => Resources.Str51;

        /// <summary>
        ///      Looks up a localized string similar to 5.5.
        /// </summary>
        public string Str55 => Resources.Str55;

        /// <summary>
        ///      Looks up a localized string similar to 600.
        /// </summary>
        public string Str600 => Resources.Str600;

        /// <summary>
        ///      Looks up a localized string similar to 6-00].
        /// </summary>
        public string Str601 => Resources.Str601;

        /// <summary>
        ///      Looks up a localized string similar to 6.0.
        /// </summary>
        public string Str602 => Resources.Str602;

        /// <summary>
        ///      Looks up a localized string similar to 6.1.
        /// </summary>
        public string Str61 => Resources.Str61;

        /// <summary>
        ///      Looks up a localized string similar to 6.10.
        /// </summary>
        public string Str610 => Resources.Str610;

        /// <summary>
        ///      Looks up a localized string similar to 6.4.
        /// </summary>
        public string Str64 => Resources.Str64;

        /// <summary>
        ///      Looks up a localized string similar to 6.6.
        /// </summary>
        public string Str66 => Resources.Str66;

        /// <summary>
        ///      Looks up a localized string similar to 70.
        /// </summary>
        public string Str70 => Resources.Str70;

        /// <summary>
        ///      Looks up a localized string similar to 7,01].
        /// </summary>
        public string Str701 => Resources.Str701;

        /// <summary>
        ///      Looks up a localized string similar to 7.10.
        /// </summary>
        public string Str710 => Resources.Str710;

        /// <summary>
        ///      Looks up a localized string similar to 7.2.
        /// </summary>
        public string Str72 => Resources.Str72;

        /// <summary>
        ///      Looks up a localized string similar to 73].
        /// </summary>
        public string Str73 => Resources.Str73;

        /// <summary>
        ///      Looks up a localized string similar to 75,0.
        /// </summary>
        public string Str750 => Resources.Str750;

        /// <summary>
        ///      Looks up a localized string similar to 7.8.
        /// </summary>
        public string Str78 => Resources.Str78;

        /// <summary>
        ///      Looks up a localized string similar to 8.
        /// </summary>
        public string Str80 => Resources.Str80;

        /// <summary>
        ///      Looks up a localized string similar to 8-01].
        /// </summary>
        public string Str801 => Resources.Str801;

        /// <summary>
        ///      Looks up a localized string similar to 8.1.
        /// </summary>
        public string Str81 => Resources.Str81;

        /// <summary>
        ///      Looks up a localized string similar to 8.11].
        /// </summary>
        public string Str811 => Resources.Str811;

        /// <summary>
        ///      Looks up a localized string similar to 9.0.
        /// </summary>
        public string Str90 => Resources.Str90;

        /// <summary>
        ///      Looks up a localized string similar to 901].
        /// </summary>
        public string Str901 => Resources.Str901;

        /// <summary>
        ///      Looks up a localized string similar to 903].
        /// </summary>
        public string Str903 => Resources.Str903;

        /// <summary>
        ///      Looks up a localized string similar to 9.07.
        /// </summary>
        public string Str907 => Resources.Str907;

        /// <summary>
        ///      Looks up a localized string similar to 9.1.
        /// </summary>
        public string Str91 => Resources.Str91;

        /// <summary>
        ///      Looks up a localized string similar to 9.6.
        /// </summary>
        public string Str96 => Resources.Str96;

        /// <summary>
        ///      Looks up a localized string similar to 9.9.
        /// </summary>
        public string Str99 => Resources.Str99;

        /// <summary>
        ///      Looks up a localized string similar to A3.
        /// </summary>
        public string StrA3 => Resources.StrA3;

        /// <summary>
        ///      Looks up a localized string similar to A4.
        /// </summary>
        public string StrA4 => Resources.StrA4;

        /// <summary>
        ///      Looks up a localized string similar to a1, a2, a3, ....
        /// </summary>
        public string StrABCEllipsis => Resources.StrABCEllipsis;

        /// <summary>
        ///      Looks up a localized string similar to A1, A2, A3, ....
        /// </summary>
        public string StrABCEllipsis1 => Resources.StrABCEllipsis1;

        /// <summary>
        ///      Looks up a localized string similar to ANSI.
        /// </summary>
        public string StrANSI => Resources.StrANSI;

        /// <summary>
        ///      Looks up a localized string similar to A.
        /// </summary>
        public string StrAreaFirstLetter => Resources.StrAreaFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to Arial.
        /// </summary>
        public string StrArial => Resources.StrArial;

        /// <summary>
        ///      Looks up a localized string similar to @.
        /// </summary>
        public string StrAt => Resources.StrAt;

        /// <summary>
        ///      Looks up a localized string similar to AutoCAD.
        /// </summary>
        public string StrAutoCAD => Resources.StrAutoCAD;

        /// <summary>
        ///      Looks up a localized string similar to AutoMark.
        /// </summary>
        public string StrAutoMark => Resources.StrAutoMark;

        /// <summary>
        ///      Looks up a localized string similar to (BCF).
        /// </summary>
        public string StrBCFSuffix => Resources.StrBCFSuffix;

        /// <summary>
        ///      Looks up a localized string similar to Bex.
        /// </summary>
        public string StrBexTitle => Resources.StrBexTitle;

        /// <summary>
        ///      Looks up a localized string similar to (blank).
        /// </summary>
        public string Strblank => Resources.Strblank;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix.
        /// </summary>
        public string StrMirilix => Resources.StrMirilix;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix Express.
        /// </summary>
        public string StrGalviTropress => Resources.StrGalviTropress;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix Revu - x64.
        /// </summary>
        public string StrMirilixRevu64 => Resources.StrMirilixRevu64;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix Stapler.
        /// </summary>
        public string StrMirilixStapler => Resources.StrMirilixStapler;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix Script Studio.
        /// </summary>
        public string StrMirilixStudio => Resources.StrMirilixStudio;

        /// <summary>
        ///      Looks up the localized terms of use agreement for the script studio.
        /// </summary>
        public string StrMIRILIXSTUDIOTERMSOFUSEAGREEMENTThisMirilix => Resources.StrMIRILIXSTUDIOTERMSOFUSEAGREEMENTThisMirilix;

        /// <summary>
        ///      Looks up a localized string similar to Mirilix Revu eXtreme.
        /// </summary>
        public string StrBrandName => Resources.StrBrandName;

        /// <summary>
        ///      Looks up a localized string similar to Can markup.
        /// </summary>
        public string StrCanMarkup => Resources.StrCanMarkup;

        /// <summary>
        ///      Looks up a localized string similar to Cannot remove deffault server.
        /// </summary>
        public string StrCannotRemoveDeffaultServer => Resources.StrCannotRemoveDeffaultServer;

        /// <summary>
        ///      Looks up a localized string similar to Can print.
        /// </summary>
        public string StrCanPrint => Resources.StrCanPrint;

        /// <summary>
        ///      Looks up a localized string similar to Can save.
        /// </summary>
        public string StrCanSave => Resources.StrCanSave;

        /// <summary>
        ///      Looks up a localized string similar to CCITT.
        /// </summary>
        public string StrCCITT => Resources.StrCCITT;

        /// <summary>
        ///      Looks up a localized string similar to CCITTG4.
        /// </summary>
        public string StrCCITTG4 => Resources.StrCCITTG4;

        /// <summary>
        ///      Looks up a localized string similar to CCITTG41.
        /// </summary>
        public string StrCCITTG41 => Resources.StrCCITTG41;

        /// <summary>
        ///      Looks up a localized string similar to F.
        /// </summary>
        public string StrCheckBoxBoolean => Resources.StrCheckBoxBoolean;

        /// <summary>
        ///      Looks up a localized string similar to CHF.
        /// </summary>
        public string StrCHF => Resources.StrCHF;

        /// <summary>
        ///      Looks up a localized string similar to C.
        /// </summary>
        public string StrCircumferenceFirstLetter => Resources.StrCircumferenceFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterDWF.exe.
        /// </summary>
        public string StrCleanConverterDWF => Resources.StrCleanConverterDWF;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterExcel.exe.
        /// </summary>
        public string StrCleanConverterExcel => Resources.StrCleanConverterExcel;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterMime.exe.
        /// </summary>
        public string StrCleanConverterMime => Resources.StrCleanConverterMime;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterPostScript.exe.
        /// </summary>
        public string StrCleanConverterPostScript => Resources.StrCleanConverterPostScript;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterPowerPoint.exe.
        /// </summary>
        public string StrCleanConverterPowerPoint => Resources.StrCleanConverterPowerPoint;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterRevit.exe.
        /// </summary>
        public string StrCleanConverterRevit => Resources.StrCleanConverterRevit;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterSolidWorks.exe.
        /// </summary>
        public string StrCleanConverterSolidWorks => Resources.StrCleanConverterSolidWorks;

        /// <summary>
        ///      Looks up a localized string similar to CleanConverterWord.exe.
        /// </summary>
        public string StrCleanConverterWord => Resources.StrCleanConverterWord;

        /// <summary>
        ///      Looks up a localized string similar to X.
        /// </summary>
        public string StrColon => Resources.StrColon;

        /// <summary>
        ///      Looks up a localized string similar to Compressed Size.
        /// </summary>
        public string StrCompressedSizeValue => Resources.StrCompressedSizeValue;

        /// <summary>
        ///      Looks up a localized string similar to Created On.
        /// </summary>
        public string StrCreatedOn => Resources.StrCreatedOn;

        /// <summary>
        ///      Looks up a localized string similar to CSV (Comma delimited) files (*.csv).
        /// </summary>
        public string StrCSV => Resources.StrCSV;

        /// <summary>
        ///      Looks up a localized string similar to csv.
        /// </summary>
        public string Strcsv_1 => Resources.Strcsv_1;

        /// <summary>
        ///      Looks up a localized string similar to (CSV).
        /// </summary>
        public string StrCSVSuffix => Resources.StrCSVSuffix;

        /// <summary>
        ///      Looks up a localized string similar to date.
        /// </summary>
        public string Strdate_1 => Resources.Strdate_1;

        /// <summary>
        ///      Looks up a localized string similar to dddd, MMMM d, yyyy.
        /// </summary>
        public string StrDdddMMMMDYyyy => Resources.StrDdddMMMMDYyyy;

        /// <summary>
        ///      Looks up a localized string similar to ddd, MMM d, yyyy.
        /// </summary>
        public string StrDddMMMDYyyy => Resources.StrDddMMMDYyyy;

        /// <summary>
        ///      Looks up a localized string similar to ddd, MMMM d, yyyy.
        /// </summary>
        public string StrDddMMMMDYyyy => Resources.StrDddMMMMDYyyy;

        /// <summary>
        ///      Looks up a localized string similar to ddd, yyyy MMM dd HH:mm.
        /// </summary>
        public string StrDddYyyyMMMddHHmm => Resources.StrDddYyyyMMMddHHmm;

        /// <summary>
        ///      Looks up a localized string similar to dd/MM/yy.
        /// </summary>
        public string StrDdMMyy => Resources.StrDdMMyy;

        /// <summary>
        ///      Looks up a localized string similar to dd/MM/yyyy.
        /// </summary>
        public string StrDdMMyyyy => Resources.StrDdMMyyyy;

        /// <summary>
        ///      Looks up a localized string similar to Sheet Number.
        /// </summary>
        public string StrDefaultDrawingLogSheetNumber => Resources.StrDefaultDrawingLogSheetNumber;

        /// <summary>
        ///      Looks up a localized string similar to D.
        /// </summary>
        public string StrDepthFirstLetter => Resources.StrDepthFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to Device is busy.
        /// </summary>
        public string StrDeviceIsBusy => Resources.StrDeviceIsBusy;

        /// <summary>
        ///      Looks up a localized string similar to Select source base page files and select create from selected files.
        ///.
        /// </summary>
        public string StrDialogBatchDocumentBase => Resources.StrDialogBatchDocumentBase;

        /// <summary>
        ///      Looks up a localized string similar to Select source overlay and/or underlay page files and select create from selected files..
        /// </summary>
        public string StrDialogBatchOverlayPages => Resources.StrDialogBatchOverlayPages;

        /// <summary>
        ///      Looks up a localized string similar to Select source overlay and or underlay page files and select create from selected files.
        ///.
        /// </summary>
        public string StrDialogBatchPageMatchBase2 => Resources.StrDialogBatchPageMatchBase2;

        /// <summary>
        ///      Looks up a localized string similar to Select source slip sheet file and then select create slip sheets from selected files..
        /// </summary>
        public string StrDialogBatchSlipSheet => Resources.StrDialogBatchSlipSheet;

        /// <summary>
        ///      Looks up a localized string similar to Select A first set of source file(s) and A second set of source file(s) and then select create a comparison from selected files..
        /// </summary>
        public string StrDialogBatchSlipSheet2 => Resources.StrDialogBatchSlipSheet2;

        /// <summary>
        ///      Looks up a localized string similar to Select source A file and source B file and then select create a comparison from selected files..
        /// </summary>
        public string StrDialogCompareBase => Resources.StrDialogCompareBase;

        /// <summary>
        ///      Looks up a localized string similar to Form Field Input Dialog.
        /// </summary>
        public string StrDialogFormFieldInput => Resources.StrDialogFormFieldInput;

        /// <summary>
        ///      Looks up a localized string similar to Help.
        /// </summary>
        public string StrDialogHelpList => Resources.StrDialogHelpList;

        /// <summary>
        ///      Looks up a localized string similar to Manage Appearances.
        /// </summary>
        public string StrDialogManageAppearancesTitleFormat => Resources.StrDialogManageAppearancesTitleFormat;

        /// <summary>
        ///      Looks up a localized string similar to Multi-Line Textbox.
        /// </summary>
        public string StrDialogMultilineTextbox => Resources.StrDialogMultilineTextbox;

        /// <summary>
        ///      Looks up a localized string similar to Reduce PDF File Size.
        /// </summary>
        public string StrDialogReduceFileSize => Resources.StrDialogReduceFileSize;

        /// <summary>
        ///      Looks up a localized string similar to Reduce PDF File Size.
        /// </summary>
        public string StrDialogReduceFileSizeSimple => Resources.StrDialogReduceFileSizeSimple;

        /// <summary>
        ///      Looks up a localized string similar to Selected item.
        /// </summary>
        public string StrDialogSharePointBrowseBase => Resources.StrDialogSharePointBrowseBase;

        /// <summary>
        ///      Looks up a localized string similar to Edit Hyperlink.
        /// </summary>
        public string StrDialogSharePointDocPropsHyperlink => Resources.StrDialogSharePointDocPropsHyperlink;

        /// <summary>
        ///      Looks up a localized string similar to Edit Multiple Choice.
        /// </summary>
        public string StrDialogSharePointDocPropsMultiChoice => Resources.StrDialogSharePointDocPropsMultiChoice;

        /// <summary>
        ///      Looks up a localized string similar to Edit People.
        /// </summary>
        public string StrDialogSharePointDocPropsPeople => Resources.StrDialogSharePointDocPropsPeople;

        /// <summary>
        ///      Looks up a localized string similar to Edit Text Field.
        /// </summary>
        public string StrDialogSharePointDocPropsText => Resources.StrDialogSharePointDocPropsText;

        /// <summary>
        ///      Looks up a localized string similar to Task Progress.
        /// </summary>
        public string StrDialogTaskProgress => Resources.StrDialogTaskProgress;

        /// <summary>
        ///      Looks up a localized string similar to R.
        /// </summary>
        public string StrDiameterFirstLetter => Resources.StrDiameterFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to Display PDF in Internet Explorer.
        /// </summary>
        public string StrDisplayPDFInInternetExplorer => Resources.StrDisplayPDFInInternetExplorer;

        /// <summary>
        ///      Looks up a localized string similar to d/M/yy.
        /// </summary>
        public string StrDMyy => Resources.StrDMyy;

        /// <summary>
        ///      Looks up a localized string similar to d/M/yyyy.
        /// </summary>
        public string StrDMyyyy => Resources.StrDMyyyy;

        /// <summary>
        ///      Looks up a localized string similar to DN.
        /// </summary>
        public string StrDN => Resources.StrDN;

        /// <summary>
        ///      Looks up a localized string similar to GW.
        /// </summary>
        public string StrDummyString => Resources.StrDummyString;

        /// <summary>
        ///      Looks up a localized string similar to GW.
        /// </summary>
        public string StrDummyText => Resources.StrDummyText;

        /// <summary>
        ///      Looks up a localized string similar to ....
        /// </summary>
        public string StrEllipsis => Resources.StrEllipsis;

        /// <summary>
        ///      Looks up a localized string similar to EMF.
        /// </summary>
        public string StrEMF => Resources.StrEMF;

        /// <summary>
        ///      Looks up a localized string similar to An error loading Tool Set has occurred. Can not complete this action at this time.
        /// </summary>
        public string StrErrorLoadingToolSetCanNotCompleteThisActionAtThisTime => Resources.StrErrorLoadingToolSetCanNotCompleteThisActionAtThisTime;

        /// <summary>
        ///      Looks up a localized string similar to Errors.
        /// </summary>
        public string strErrors => Resources.strErrors;

        /// <summary>
        ///      Looks up a localized string similar to Excel.
        /// </summary>
        public string StrExcel => Resources.StrExcel;

        /// <summary>
        ///      Looks up a localized string similar to Excel-csv 2007.
        /// </summary>
        public string StrExcelcsv => Resources.StrExcelcsv;

        /// <summary>
        ///      Looks up a localized string similar to Excel-xlsx 2010.
        /// </summary>
        public string StrExcelxlsx => Resources.StrExcelxlsx;

        /// <summary>
        ///      Looks up a localized string similar to Executive.
        /// </summary>
        public string StrExecutive => Resources.StrExecutive;

        /// <summary>
        ///      Looks up a localized string similar to Explorer.
        /// </summary>
        public string StrExplorer => Resources.StrExplorer;

        /// <summary>
        ///      Looks up a localized string similar to FDF.
        /// </summary>
        public string StrFDF => Resources.StrFDF;

        /// <summary>
        ///      Looks up a localized string similar to Batch OCR.
        /// </summary>
        public string StrFeatureBatchOCR => Resources.StrFeatureBatchOCR;

        /// <summary>
        ///      Looks up a localized string similar to BMP.
        /// </summary>
        public string StrFeatureBMP => Resources.StrFeatureBMP;

        /// <summary>
        ///      Looks up a localized string similar to GIF.
        /// </summary>
        public string StrFeatureGIF => Resources.StrFeatureGIF;

        /// <summary>
        ///      Looks up a localized string similar to HTML.
        /// </summary>
        public string StrFeatureHTML => Resources.StrFeatureHTML;

        /// <summary>
        ///      Looks up a localized string similar to JPEG.
        /// </summary>
        public string StrFeatureJPEG => Resources.StrFeatureJPEG;

        /// <summary>
        ///      Looks up a localized string similar to New Web Tab.
        /// </summary>
        public string StrFeatureNewWebTab => Resources.StrFeatureNewWebTab;

        /// <summary>
        ///      Looks up a localized string similar to PDF.
        /// </summary>
        public string StrFeaturePDF => Resources.StrFeaturePDF;

        /// <summary>
        ///      Looks up a localized string similar to PNG.
        /// </summary>
        public string StrFeaturePNG => Resources.StrFeaturePNG;

        /// <summary>
        ///      Looks up a localized string similar to Revu.
        /// </summary>
        public string StrFeatureRevu => Resources.StrFeatureRevu;

        /// <summary>
        ///      Looks up a localized string similar to RTF.
        /// </summary>
        public string StrFeatureRTF => Resources.StrFeatureRTF;

        /// <summary>
        ///      Looks up a localized string similar to TIFF.
        /// </summary>
        public string StrFeatureTIFF => Resources.StrFeatureTIFF;

        /// <summary>
        ///      Looks up a localized string similar to ZIP.
        /// </summary>
        public string StrFieldZip => Resources.StrFieldZip;

        /// <summary>
        ///      Looks up a localized string similar to File Access.
        /// </summary>
        public string StrFileAccess => Resources.StrFileAccess;

        /// <summary>
        ///      Looks up a localized string similar to filename.
        /// </summary>
        public string Strfilename_1 => Resources.Strfilename_1;

        /// <summary>
        ///      Looks up a localized string similar to FileName.
        /// </summary>
        public string StrFileName12 => Resources.StrFileName12;

        /// <summary>
        ///      Looks up a localized string similar to File_Name.
        /// </summary>
        public string StrFileName13 => Resources.StrFileName13;

        /// <summary>
        ///      Looks up a localized string similar to 3D files (*.ifc;*.ifczip;.glb).
        /// </summary>
        public string StrFilterOpenFiles3d => Resources.StrFilterOpenFiles3d;

        /// <summary>
        ///      Looks up a localized string similar to All files (*.*)|*.*.
        /// </summary>
        public string StrFilterOpenFilesAll => Resources.StrFilterOpenFilesAll;

        /// <summary>
        ///      Looks up a localized string similar to Image files (*.bmp;*.dib;*.rle;*.png;*.jfif;*.jpg;*.jpe;*.jpeg;*.jxr;*.wdp;*.hdp;*.gif;*.tif;*.tiff;*.bin).
        /// </summary>
        public string StrFilterOpenFilesImage => Resources.StrFilterOpenFilesImage;

        /// <summary>
        ///      Looks up a localized string similar to PDF files (*.pdf).
        /// </summary>
        public string StrFilterOpenFilesPdf => Resources.StrFilterOpenFilesPdf;

        /// <summary>
        ///      Looks up a localized string similar to * Found.
        /// </summary>
        public string StrFound => Resources.StrFound;

        /// <summary>
        ///      Looks up a localized string similar to ft.
        /// </summary>
        public string StrFt => Resources.StrFt;

        /// <summary>
        ///      Looks up a localized string similar to Global Javascript.
        /// </summary>
        public string StrGlobalJavaScript => Resources.StrGlobalJavaScript;

        /// <summary>
        ///      Looks up the localized technical support site URL.
        /// </summary>
        public string StrGlobalTechnicalSupportURL => Resources.StrGlobalTechnicalSupportURL;

        /// <summary>
        ///      Looks up a localized string similar to {0}/{1}.
        /// </summary>
        public string StrHeaderFooterPageNumberFormat1slashn => Resources.StrHeaderFooterPageNumberFormat1slashn;

        /// <summary>
        ///      Looks up a localized string similar to Heidi.
        /// </summary>
        public string StrHeidi => Resources.StrHeidi;

        /// <summary>
        ///      Looks up a localized string similar to H.
        /// </summary>
        public string StrHeightFirstLetter => Resources.StrHeightFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to Hue.
        /// </summary>
        public string StrHueValue => Resources.StrHueValue;

        /// <summary>
        ///      Looks up a localized string similar to ID.
        /// </summary>
        public string StrID => Resources.StrID;

        /// <summary>
        ///      Looks up a localized string similar to i1, i2, i3, ....
        /// </summary>
        public string StrIIIIIIEllipsis => Resources.StrIIIIIIEllipsis;

        /// <summary>
        ///      Looks up a localized string similar to I, II, III, ....
        /// </summary>
        public string StrIIiIiiEllipsis_1 => Resources.StrIIiIiiEllipsis_1;

        /// <summary>
        ///      Looks up a localized string similar to ISO.
        /// </summary>
        public string StrISO => Resources.StrISO;

        /// <summary>
        ///      Looks up a localized string similar to iso.
        /// </summary>
        public string StrIso_1 => Resources.StrIso_1;

        /// <summary>
        ///      Looks up a localized string similar to JavaScript.
        /// </summary>
        public string StrJavaScript => Resources.StrJavaScript;

        /// <summary>
        ///      Looks up a localized string similar to JBIG2.
        /// </summary>
        public string StrJBIG2 => Resources.StrJBIG2;

        /// <summary>
        ///      Looks up a localized string similar to ?UserName=[LOGIN_USERNAME]&amp;Password=[LOGIN_PASSWORD].
        /// </summary>
        public string StrJoinUrl => Resources.StrJoinUrl;

        /// <summary>
        ///      Looks up a localized string similar to JPEG.
        /// </summary>
        public string StrJpeg => Resources.StrJpeg;

        /// <summary>
        ///      Looks up a localized string similar to JPEG2000.
        /// </summary>
        public string StrJpeg2000 => Resources.StrJpeg2000;

        /// <summary>
        ///      Looks up a localized string similar to JPEG2000.
        /// </summary>
        public string StrJPEG2000_1 => Resources.StrJPEG2000_1;

        /// <summary>
        ///      Looks up a localized string similar to K.
        /// </summary>
        public string StrK => Resources.StrK;

        /// <summary>
        ///      Looks up a localized string similar to Revu.TxtKeyboardShortcuts.
        /// </summary>
        public string StrKeyboardShortcutsFilename => Resources.StrKeyboardShortcutsFilename;

        /// <summary>
        ///      Looks up a localized string similar to Tilde (~).
        /// </summary>
        public string StrKeyOem1 => Resources.StrKeyOem1;

        /// <summary>
        ///      Looks up a localized string similar to Semicolon (;).
        /// </summary>
        public string StrKeyOem3 => Resources.StrKeyOem3;

        /// <summary>
        ///      Looks up a localized string similar to Quotation Mark (&apos;).
        /// </summary>
        public string StrKeyOem6 => Resources.StrKeyOem6;

        /// <summary>
        ///      Looks up a localized string similar to Caret (^).
        /// </summary>
        public string StrKeyOem7 => Resources.StrKeyOem7;

        /// <summary>
        ///      Looks up a localized string similar to Close Brackets (]).
        /// </summary>
        public string StrKeyOemCloseBrackets => Resources.StrKeyOemCloseBrackets;

        /// <summary>
        ///      Looks up a localized string similar to Open Brackets ([).
        /// </summary>
        public string StrKeyOemOpenBrackets => Resources.StrKeyOemOpenBrackets;

        /// <summary>
        ///      Looks up a localized string similar to Kn.
        /// </summary>
        public string StrKn => Resources.StrKn;

        /// <summary>
        ///      Looks up a localized string similar to Kr.
        /// </summary>
        public string StrKr => Resources.StrKr;

        /// <summary>
        ///      Looks up a localized string similar to label.
        /// </summary>
        public string StrLabel1 => Resources.StrLabel1;

        /// <summary>
        ///      Looks up a localized string similar to label.
        /// </summary>
        public string StrLabel2 => Resources.StrLabel2;

        /// <summary>
        ///      Looks up a localized string similar to label.
        /// </summary>
        public string StrLabel3 => Resources.StrLabel3;

        /// <summary>
        ///      Looks up a localized string similar to Base Scale:.
        /// </summary>
        public string StrLabelBaseScale => Resources.StrLabelBaseScale;

        /// <summary>
        ///      Looks up a localized string similar to Caption.
        /// </summary>
        public string StrLabelCaption => Resources.StrLabelCaption;

        /// <summary>
        ///      Looks up a localized string similar to Language:.
        /// </summary>
        public string StrLabelCompver => Resources.StrLabelCompver;

        /// <summary>
        ///      Looks up a localized string similar to Name.
        /// </summary>
        public string StrLabelName => Resources.StrLabelName;

        /// <summary>
        ///      Looks up a localized string similar to Serial Number:.
        /// </summary>
        public string StrLabelSerialNumber => Resources.StrLabelSerialNumber;

        /// <summary>
        ///      Looks up a localized string similar to Version.
        /// </summary>
        public string StrLabelVersion => Resources.StrLabelVersion;

        /// <summary>
        ///      Looks up a localized string similar to Legal.
        /// </summary>
        public string StrLegal => Resources.StrLegal;

        /// <summary>
        ///      Looks up a localized string similar to Lei.
        /// </summary>
        public string StrLei => Resources.StrLei;

        /// <summary>
        ///      Looks up a localized string similar to Letter.
        /// </summary>
        public string StrLetter => Resources.StrLetter;

        /// <summary>
        ///      Looks up a localized string similar to Local copy file not found.
        /// </summary>
        public string StrLocalFileCopyNotFound => Resources.StrLocalFileCopyNotFound;

        /// <summary>
        ///      Looks up a localized string similar to location.
        /// </summary>
        public string Strlocation_1 => Resources.Strlocation_1;

        /// <summary>
        ///      Looks up a localized string similar to Ls.
        /// </summary>
        public string StrLs => Resources.StrLs;

        /// <summary>
        ///      Looks up a localized string similar to Lt.
        /// </summary>
        public string StrLt => Resources.StrLt;

        /// <summary>
        ///      Looks up a localized string similar to Luminosity.
        /// </summary>
        public string StrLuminosityValue => Resources.StrLuminosityValue;

        /// <summary>
        ///      Looks up a localized string similar to LZW.
        /// </summary>
        public string StrLZW => Resources.StrLZW;

        /// <summary>
        ///      Looks up a localized string similar to Register / Unregister Title Block for Revu in {0}.
        /// </summary>
        public string StrMenuRegisterUnRegisterFormat => Resources.StrMenuRegisterUnRegisterFormat;

        /// <summary>
        ///      Looks up a localized string similar to MenuStrip1.
        /// </summary>
        public string StrMenuStrip1 => Resources.StrMenuStrip1;

        /// <summary>
        ///      Looks up a localized string similar to Message.
        /// </summary>
        public string StrMessage2 => Resources.StrMessage2;

        /// <summary>
        ///      Looks up a localized string similar to The method or operation is not implemented..
        /// </summary>
        public string StrMethodNotSupported => Resources.StrMethodNotSupported;

        /// <summary>
        ///      Looks up a localized string similar to mm.
        /// </summary>
        public string StrMm => Resources.StrMm;

        /// <summary>
        ///      Looks up a localized string similar to M/d/yy.
        /// </summary>
        public string StrMMddyy => Resources.StrMMddyy;

        /// <summary>
        ///      Looks up a localized string similar to MMddyy.
        /// </summary>
        public string StrMmddyy_1 => Resources.StrMmddyy_1;

        /// <summary>
        ///      Looks up a localized string similar to M/d/yyyy.
        /// </summary>
        public string StrMMddyyyy => Resources.StrMMddyyyy;

        /// <summary>
        ///      Looks up a localized string similar to MMddyyyy.
        /// </summary>
        public string StrMmddyyyy_1 => Resources.StrMmddyyyy_1;

        /// <summary>
        ///      Looks up a localized string similar to MMddyyyyhmmtt.
        /// </summary>
        public string StrMMddyyyyHmmTt => Resources.StrMMddyyyyHmmTt;

        /// <summary>
        ///      Looks up a localized string similar to M/dd/yy.
        /// </summary>
        public string StrMMyy => Resources.StrMMyy;

        /// <summary>
        ///      Looks up a localized string similar to MMyy.
        /// </summary>
        public string StrMmyy_1 => Resources.StrMmyy_1;

        /// <summary>
        ///      Looks up a localized string similar to M/dd/yyyy.
        /// </summary>
        public string StrMMyyyy => Resources.StrMMyyyy;

        /// <summary>
        ///      Looks up a localized string similar to MMyyyy.
        /// </summary>
        public string StrMmyyyy_1 => Resources.StrMmyyyy_1;

        /// <summary>
        ///      Looks up a localized string similar to Modified Date.
        /// </summary>
        public string StrModifiedDateValue => Resources.StrModifiedDateValue;

        /// <summary>
        ///      Looks up a localized string similar to ms.
        /// </summary>
        public string StrMs => Resources.StrMs;

        /// <summary>
        ///      Looks up a localized string similar to Name already exists.  Please specify a different name..
        /// </summary>
        public string strNameAlreadyExists => Resources.strNameAlreadyExists;

        /// <summary>
        ///      Looks up a localized string similar to Please specify a name that contains at least 1 alphbetical character or is unused..
        /// </summary>
        public string strNameNonEmpty => Resources.strNameNonEmpty;

        /// <summary>
        ///      Looks up a localized string similar to Navisworks.
        /// </summary>
        public string StrNavisworks => Resources.StrNavisworks;

        /// <summary>
        ///      Looks up a localized string similar to No devices were found.
        /// </summary>
        public string StrNoDevicesWereFound => Resources.StrNoDevicesWereFound;

        /// <summary>
        ///      Looks up a localized string similar to No printers were found.
        /// </summary>
        public string StrNoPrintersWhereFound => Resources.StrNoPrintersWhereFound;

        /// <summary>
        ///      Looks up a localized string similar to NT.
        /// </summary>
        public string StrNT => Resources.StrNT;

        /// <summary>
        ///      Looks up a localized string similar to Adobe Log Job Files (*.joboptions) | *.joboptions | All Files (*.*) | *.*.
        /// </summary>
        public string StrOpenJobFilter => Resources.StrOpenJobFilter;

        /// <summary>
        ///      Looks up a localized string similar to Operation.
        /// </summary>
        public string StrOperation1 => Resources.StrOperation1;

        /// <summary>
        ///      Looks up a localized string similar to Outlook.
        /// </summary>
        public string StrOutlook => Resources.StrOutlook;

        /// <summary>
        ///      Looks up a localized string similar to Overall Text.
        /// </summary>
        public string StrOverallText => Resources.StrOverallText;

        /// <summary>
        ///      Looks up a localized string similar to P.
        /// </summary>
        public string StrP => Resources.StrP;

        /// <summary>
        ///      Looks up a localized string similar to // Depending on the default database settings, existing layout designations, and style of title blocks being used, there will be permutations to the below dialog.
        ///.
        /// </summary>
        public string StrPageInfo => Resources.StrPageInfo;

        /// <summary>
        ///      Looks up a localized string similar to *.xml.
        /// </summary>
        public string StrPageSetFileExt => Resources.StrPageSetFileExt;

        /// <summary>
        ///      Looks up a localized string similar to Page Sets.
        /// </summary>
        public string StrPageSets => Resources.StrPageSets;

        /// <summary>
        ///      Looks up a localized string similar to Passwords don&apos;t match. Try again?.
        /// </summary>
        public string StrPassMismatch => Resources.StrPassMismatch;

        /// <summary>
        ///      Looks up a localized string similar to Given path for PDF files does not exist. Please enter a location that already exists..
        /// </summary>
        public string StrPathToSavePDFFileNotExist => Resources.StrPathToSavePDFFileNotExist;

        /// <summary>
        ///      Looks up a localized string similar to Path to save PDF file(s) not set. Please select a location to save PDF file(s)..
        /// </summary>
        public string StrPathToSavePDFFilesNotSet => Resources.StrPathToSavePDFFilesNotSet;

        /// <summary>
        ///      Looks up a localized string similar to L.
        /// </summary>
        public string StrPerimeterFirstLetter => Resources.StrPerimeterFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to .pdf.
        /// </summary>
        public string StrPDF => Resources.StrPDF;

        /// <summary>
        ///      Looks up a localized string similar to PDF-A1.
        /// </summary>
        public string StrPDFA1 => Resources.StrPDFA1;

        /// <summary>
        ///      Looks up a localized string similar to PDF-A1b.
        /// </summary>
        public string StrPDFA1b => Resources.StrPDFA1b;

        /// <summary>
        ///      Looks up a localized string similar to PDF-A2.
        /// </summary>
        public string StrPDFA2 => Resources.StrPDFA2;

        /// <summary>
        ///      Looks up a localized string similar to Adobe PDF Files (*.pdf)|*.pdf.
        /// </summary>
        public string strPDFFilter_1 => Resources.strPDFFilter_1;

        /// <summary>
        ///      Looks up a localized string similar to PDFPDF.
        /// </summary>
        public string StrPDFpdf => Resources.StrPDFpdf;

        /// <summary>
        ///      Looks up a localized string similar to (PDF).
        /// </summary>
        public string StrPDFSuffix => Resources.StrPDFSuffix;

        /// <summary>
        ///      Looks up a localized string similar to {0}.
        /// </summary>
        public string StrPLACEHOLDER => Resources.StrPLACEHOLDER;

        /// <summary>
        ///      Looks up a localized string similar to placeholder.
        /// </summary>
        public string StrPlaceholder_1 => Resources.StrPlaceholder_1;

        /// <summary>
        ///      Looks up a localized string similar to &lt;product name&gt;.
        /// </summary>
        public string StrPLACEHOLDERForProductName => Resources.StrPLACEHOLDERForProductName;

        /// <summary>
        ///      Looks up a localized string similar to PowerPoint.
        /// </summary>
        public string StrPowerPoint => Resources.StrPowerPoint;

        /// <summary>
        ///      Looks up a localized string similar to PowerPoint....
        /// </summary>
        public string StrPowerPointEllipsis => Resources.StrPowerPointEllipsis;

        /// <summary>
        ///      Looks up a localized string similar to p/in.
        /// </summary>
        public string StrPpi => Resources.StrPpi;

        /// <summary>
        ///      Looks up a localized string similar to Studio.
        /// </summary>
        public string StrPreferencePanelStudio => Resources.StrPreferencePanelStudio;

        /// <summary>
        ///      Looks up a localized string similar to Web Tab.
        /// </summary>
        public string StrPreferencePanelWebTab => Resources.StrPreferencePanelWebTab;

        /// <summary>
        ///      Looks up a localized string similar to Blah blah blah blah blah blah blah blah blah.
        /// </summary>
        public string StrPresetDescriptionBlahBlahBlahBlahBlahBlahBlahBlah => Resources.StrPresetDescriptionBlahBlahBlahBlahBlahBlahBlahBlah;

        /// <summary>
        ///      Looks up a localized string similar to ProjectID.
        /// </summary>
        public string StrProjectID2 => Resources.StrProjectID2;

        /// <summary>
        ///      Looks up a localized string similar to Project Name.
        /// </summary>
        public string StrProjectName1 => Resources.StrProjectName1;

        /// <summary>
        ///      Looks up a localized string similar to ProjectName.
        /// </summary>
        public string StrProjectName2 => Resources.StrProjectName2;

        /// <summary>
        ///      Looks up a localized string similar to Project Size.
        /// </summary>
        public string StrProjectSize => Resources.StrProjectSize;

        /// <summary>
        ///      Looks up a localized string similar to ProjectWise.
        /// </summary>
        public string StrProjectWise => Resources.StrProjectWise;

        /// <summary>
        ///      Looks up a localized string similar to ProjectWise V10 - Bentley.
        /// </summary>
        public string StrProjectWiseV10 => Resources.StrProjectWiseV10;

        /// <summary>
        ///      Looks up a localized string similar to ProjectWise Explorer V2023.
        /// </summary>
        public string StrProjectWise2023 => Resources.StrProjectWise2023;

        /// <summary>
        ///      Looks up a localized string similar to pt.
        /// </summary>
        public string StrPt => Resources.StrPt;

        /// <summary>
        ///      Looks up a localized string similar to R.
        /// </summary>
        public string StrR => Resources.StrR;

        /// <summary>
        ///      Looks up a localized string similar to R1.
        /// </summary>
        public string StrR1 => Resources.StrR1;

        /// <summary>
        ///      Looks up a localized string similar to Rendering.
        /// </summary>
        public string StrRenderProgressDialog => Resources.StrRenderProgressDialog;

        /// <summary>
        ///      Looks up a localized string similar to Unable to add measurement {0} to reporting interface.
        /// </summary>
        public string StrReportItemError => Resources.StrReportItemError;

        /// <summary>
        ///      Looks up a localized string similar to Revu.
        /// </summary>
        public string StrRevu => Resources.StrRevu;

        /// <summary>
        ///      Looks up a localized string similar to RevuHelp.chm.
        /// </summary>
        public string StrRevuHelpFilename => Resources.StrRevuHelpFilename;

        /// <summary>
        ///      Looks up a localized string similar to <code></code>
        /// </summary>
        public string StrRevuHelpWebResource => Resources.StrRevuHelpWebResource;

        /// <summary>
        ///      Looks up a localized string similar to RevuHelp_Mac.chm.
        /// </summary>
        public string StrRevuHelpWebResourceMac => Resources.StrRevuHelpWebResourceMac;

        /// <summary>
        ///      Looks up a localized string similar to Rex Fill Speed.
        /// </summary>
        public string StrRexFillSpeed => Resources.StrRexFillSpeed;

        /// <summary>
        ///      Looks up a localized string similar to Saturation.
        /// </summary>
        public string StrSaturationValue => Resources.StrSaturationValue;

        /// <summary>
        ///      Looks up a localized string similar to Area.
        /// </summary>
        public string StrScaleValue => Resources.StrScaleValue;

        /// <summary>
        ///      Looks up a localized string similar to SelectedLayers.
        /// </summary>
        public string StrSelectedLayersKey => Resources.StrSelectedLayersKey;

        /// <summary>
        ///      Looks up a localized string similar to a, b, c, ....
        /// </summary>
        public string StrSequenceStyleLetterBig => Resources.StrSequenceStyleLetterBig;

        /// <summary>
        ///      Looks up a localized string similar to A, B, C, ....
        /// </summary>
        public string StrSequenceStyleLetterSmall => Resources.StrSequenceStyleLetterSmall;

        /// <summary>
        ///      Looks up a localized string similar to 1, 2, 3, ....
        /// </summary>
        public string StrSequenceStyleNumber => Resources.StrSequenceStyleNumber;

        /// <summary>
        ///      Looks up a localized string similar to i, ii, iii, ....
        /// </summary>
        public string StrSequenceStyleRomanBig => Resources.StrSequenceStyleRomanBig;

        /// <summary>
        ///      Looks up a localized string similar to I, II, III, ....
        /// </summary>
        public string StrSequenceStyleRomanSmall => Resources.StrSequenceStyleRomanSmall;

        /// <summary>
        ///      Looks up a localized string similar to Server could not be reached. Please try again later..
        /// </summary>
        public string StrServerCouldNotBeReached => Resources.StrServerCouldNotBeReached;

        /// <summary>
        ///      Looks up a localized string similar to SHA1.
        /// </summary>
        public string StrSHA1 => Resources.StrSHA1;

        /// <summary>
        ///      Looks up a localized string similar to SHA256.
        /// </summary>
        public string StrSHA256 => Resources.StrSHA256;

        /// <summary>
        ///      Looks up a localized string similar to SharePoint.
        /// </summary>
        public string StrSharePoint => Resources.StrSharePoint;

        /// <summary>
        ///      Looks up a localized string similar to Alt.
        /// </summary>
        public string StrShortcutAlt => Resources.StrShortcutAlt;

        /// <summary>
        ///      Looks up a localized string similar to Size.
        /// </summary>
        public string StrSizeValue => Resources.StrSizeValue;

        /// <summary>
        ///      Looks up a localized string similar to /120.
        /// </summary>
        public string StrSlopePitchUnits1 => Resources.StrSlopePitchUnits1;

        /// <summary>
        ///      Looks up a localized string similar to SMTP.
        /// </summary>
        public string StrSMTP => Resources.StrSMTP;

        /// <summary>
        ///      Looks up a localized string similar to spinner1.
        /// </summary>
        public string StrSpinner1 => Resources.StrSpinner1;

        /// <summary>
        ///      Looks up a localized string similar to status.
        /// </summary>
        public string Strstatus_1 => Resources.Strstatus_1;

        /// <summary>
        ///      Looks up a localized string similar to StatusStrip1.
        /// </summary>
        public string StrStatusStrip1 => Resources.StrStatusStrip1;

        /// <summary>
        ///      Looks up the localized script studio downloads URL.
        /// </summary>
        public string StrStudiomirilixcom => Resources.StrStudiomirilixcom;

        /// <summary>
        ///      Looks up a localized string similar to V.
        /// </summary>
        public string StrStudioV => Resources.StrStudioV;

        /// <summary>
        ///      Looks up a localized string similar to Successful.
        /// </summary>
        public string strSuccess => Resources.strSuccess;

        /// <summary>
        ///      Looks up a localized string similar to Successfully changed master password.  The master password must be inserted in the attention focus again on this document before adding or changing document passwords..
        /// </summary>
        public string StrSuccessfullyChangedPassword => Resources.StrSuccessfullyChangedPassword;

        /// <summary>
        ///      Looks up a localized string similar to Tabin.
        /// </summary>
        public string StrTabin => Resources.StrTabin;

        /// <summary>
        ///      Looks up a localized string similar to Tabloid.
        /// </summary>
        public string StrTabloid => Resources.StrTabloid;

        /// <summary>
        ///      Looks up a localized string similar to Tab ToolChest.
        /// </summary>
        public string StrTabToolChest => Resources.StrTabToolChest;

        /// <summary>
        ///      Looks up a localized string similar to Terms of Use Already Accepted.
        /// </summary>
        public string StrTermsAlreadyAccepted => Resources.StrTermsAlreadyAccepted;

        /// <summary>
        ///      Looks up a localized string similar to Terms of Use Have Not been Accepted Yet..
        /// </summary>
        public string StrTermsNotYetAccepted => Resources.StrTermsNotYetAccepted;

        /// <summary>
        ///      Looks up the localized terms of use URL.
        /// </summary>
        public string StrTermsUrl => Resources.StrTermsUrl;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages To Which Headers Can Be Added..
        /// </summary>
        public string StrThereAreNoPagesAddHeaders => Resources.StrThereAreNoPagesAddHeaders;

        /// <summary>
        ///      Looks up a localized string similar to You Must Specify At Least One Page Size And Determine Crop And Page Setup Scope.
        /// </summary>
        public string StrThereAreNoPagesCropAndPageSetup => Resources.StrThereAreNoPagesCropAndPageSetup;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages From Which Headers Can Be Removed..
        /// </summary>
        public string StrThereAreNoPagesDeleteHeaders => Resources.StrThereAreNoPagesDeleteHeaders;

        /// <summary>
        ///      Looks up a localized string similar to You Must Specify At Least One Page Set And Determine Page Scope.
        /// </summary>
        public string StrThereAreNoPagesToAdd => Resources.StrThereAreNoPagesToAdd;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages Within The Current Document.
        /// </summary>
        public string StrThereAreNoPagesToDelete => Resources.StrThereAreNoPagesToDelete;

        /// <summary>
        ///      Looks up a localized string similar to No pages to extract.
        /// </summary>
        public string StrThereAreNoPagesToExtract => Resources.StrThereAreNoPagesToExtract;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages To Flatten.
        /// </summary>
        public string StrThereAreNoPagesToFlatten => Resources.StrThereAreNoPagesToFlatten;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages To Which You May Assign A Label.
        /// </summary>
        public string StrThereAreNoPagesToLabel => Resources.StrThereAreNoPagesToLabel;

        /// <summary>
        ///      Looks up a localized string similar to You Must Specify At Least One Page Size, Scale and Rotate Type To Remove..
        /// </summary>
        public string StrThereAreNoPagesToRemove => Resources.StrThereAreNoPagesToRemove;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages To Repair.
        /// </summary>
        public string StrThereAreNoPagesToRepair => Resources.StrThereAreNoPagesToRepair;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages To Rotate..
        /// </summary>
        public string StrThereAreNoPagesToRotate => Resources.StrThereAreNoPagesToRotate;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages To Stamp.
        /// </summary>
        public string StrThereAreNoPagesToStamp => Resources.StrThereAreNoPagesToStamp;

        /// <summary>
        ///      Looks up a localized string similar to There Are No Pages to Unflatten.
        /// </summary>
        public string StrThereAreNoPagesToUnFlatten => Resources.StrThereAreNoPagesToUnFlatten;

        /// <summary>
        ///      Looks up a localized string similar to times.
        /// </summary>
        public string StrTimes => Resources.StrTimes;

        /// <summary>
        ///      Looks up a localized string similar to The tips.xml file does not exist or does not contain any valid tips.
        ///.
        /// </summary>
        public string StrTipsXMLDoesNotContainAnyTips => Resources.StrTipsXMLDoesNotContainAnyTips;

        /// <summary>
        ///      Looks up a localized string similar to Title.
        /// </summary>
        public string StrTitle => Resources.StrTitle;

        /// <summary>
        ///      Looks up a localized string similar to TL.
        /// </summary>
        public string StrTL => Resources.StrTL;

        /// <summary>
        ///      Looks up a localized string similar to ToolStrip.
        /// </summary>
        public string StrToolStrip => Resources.StrToolStrip;

        /// <summary>
        ///      Looks up a localized string similar to ToolStrip1.
        /// </summary>
        public string StrToolStrip1 => Resources.StrToolStrip1;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton1.
        /// </summary>
        public string StrToolStripButton1 => Resources.StrToolStripButton1;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton10.
        /// </summary>
        public string StrToolStripButton10 => Resources.StrToolStripButton10;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton11.
        /// </summary>
        public string StrToolStripButton11 => Resources.StrToolStripButton11;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton121.
        /// </summary>
        public string StrToolStripButton121 => Resources.StrToolStripButton121;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton2.
        /// </summary>
        public string StrToolStripButton2 => Resources.StrToolStripButton2;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton3.
        /// </summary>
        public string StrToolStripButton3 => Resources.StrToolStripButton3;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton4.
        /// </summary>
        public string StrToolStripButton4 => Resources.StrToolStripButton4;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton5.
        /// </summary>
        public string StrToolStripButton5 => Resources.StrToolStripButton5;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton6.
        /// </summary>
        public string StrToolStripButton6 => Resources.StrToolStripButton6;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton7.
        /// </summary>
        public string StrToolStripButton7 => Resources.StrToolStripButton7;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton8.
        /// </summary>
        public string StrToolStripButton8 => Resources.StrToolStripButton8;

        /// <summary>
        ///      Looks up a localized string similar to toolStripButton9.
        /// </summary>
        public string StrToolStripButton9 => Resources.StrToolStripButton9;

        /// <summary>
        ///      Looks up a localized string similar to toolStripContainer.
        /// </summary>
        public string StrToolStripContainer => Resources.StrToolStripContainer;

        /// <summary>
        ///      Looks up a localized string similar to Batch Destination.
        /// </summary>
        public string StrToolStripDestinations => Resources.StrToolStripDestinations;

        /// <summary>
        ///      Looks up a localized string similar to Add To.
        /// </summary>
        public string StrToolStripHyperlinks => Resources.StrToolStripHyperlinks;

        /// <summary>
        ///      Looks up a localized string similar to Target Point.
        /// </summary>
        public string StrToolStripMenuItemTargetPoint => Resources.StrToolStripMenuItemTargetPoint;

        /// <summary>
        ///      Looks up a localized string similar to Style.
        /// </summary>
        public string StrToolStripStyle => Resources.StrToolStripStyle;

        /// <summary>
        ///      Looks up a localized string similar to Total Files.
        /// </summary>
        public string StrTotalFiles => Resources.StrTotalFiles;

        /// <summary>
        ///      Looks up a localized string similar to Total Folders.
        /// </summary>
        public string StrTotalFolders => Resources.StrTotalFolders;

        /// <summary>
        ///      Looks up a localized string similar to Total Space.
        /// </summary>
        public string StrTotalSpace => Resources.StrTotalSpace;

        /// <summary>
        ///      Looks up a localized string similar to Total Users.
        /// </summary>
        public string StrTotalUsers => Resources.StrTotalUsers;

        /// <summary>
        ///      Looks up a localized string similar to Trying to unzip archive but zip file is missing..
        /// </summary>
        public string StrTryingToUnzipArchiveButZipFileIsMissing => Resources.StrTryingToUnzipArchiveButZipFileIsMissing;

        /// <summary>
        ///      Looks up a localized string similar to Version.
        /// </summary>
        public string StrVersion3 => Resources.StrVersion3;

        /// <summary>
        ///      Looks up a localized string similar to V.
        /// </summary>
        public string StrVolumeFirstLetter => Resources.StrVolumeFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to VS20.
        /// </summary>
        public string StrVS20 => Resources.StrVS20;

        /// <summary>
        ///      Looks up a localized string similar to TL, TR, BRBL.
        /// </summary>
        public string StrWallAreaFirstLetters => Resources.StrWallAreaFirstLetters;

        /// <summary>
        ///      Looks up a localized string similar to Web Tab.
        /// </summary>
        public string StrWebTab => Resources.StrWebTab;

        /// <summary>
        ///      Looks up the localized what's new page URL.
        /// </summary>
        public string StrWhatsNewURL => Resources.StrWhatsNewURL;

        /// <summary>
        ///      Looks up a localized string similar to W.
        /// </summary>
        public string StrWidthFirstLetter => Resources.StrWidthFirstLetter;

        /// <summary>
        ///      Looks up a localized string similar to WizardFrame....
        /// </summary>
        public string StrWizardFrame => Resources.StrWizardFrame;

        /// <summary>
        ///      Looks up a localized string similar to Word.
        /// </summary>
        public string StrWordProduct => Resources.StrWordProduct;

        /// <summary>
        ///      Looks up a localized string similar to X.
        /// </summary>
        public string StrX => Resources.StrX;

        /// <summary>
        ///      Looks up a localized string similar to X1.
        /// </summary>
        public string StrX1 => Resources.StrX1;

        /// <summary>
        ///      Looks up a localized string similar to x1.
        /// </summary>
        public string StrX11 => Resources.StrX11;

        /// <summary>
        ///      Looks up a localized string similar to X1:.
        /// </summary>
        public string StrX1Colon => Resources.StrX1Colon;

        /// <summary>
        ///      Looks up a localized string similar to X2.
        /// </summary>
        public string StrX2 => Resources.StrX2;

        /// <summary>
        ///      Looks up a localized string similar to X2:.
        /// </summary>
        public string StrX2Colon => Resources.StrX2Colon;

        /// <summary>
        ///      Looks up a localized string similar to X4.
        /// </summary>
        public string StrX4 => Resources.StrX4;

        /// <summary>
        ///      Looks up a localized string similar to XFDF.
        /// </summary>
        public string StrXFDF => Resources.StrXFDF;

        /// <summary>
        ///      Looks up a localized string similar to XML.
        /// </summary>
        public string StrXML => Resources.StrXML;

        /// <summary>
        ///      Looks up a localized string similar to XMLToBBCloud.
        /// </summary>
        public string StrXMLToBBCloud => Resources.StrXMLToBBCloud;

        /// <summary>
        ///      Looks up a localized string similar to .xml.
        /// </summary>
        public string StrXMLExtension => Resources.StrXMLExtension;

        /// <summary>
        ///      Looks up a localized string similar to XML Files(*.xml)|*.xml.
        /// </summary>
        public string StrXMLFiles => Resources.StrXMLFiles;

        /// <summary>
        ///      Looks up a localized string similar to (XML).
        /// </summary>
        public string StrXMLSuffix => Resources.StrXMLSuffix;

        /// <summary>
        ///      Looks up a localized string similar to Y1.
        /// </summary>
        public string StrY1 => Resources.StrY1;

        /// <summary>
        ///      Looks up a localized string similar to y1.
        /// </summary>
        public string StrY11 => Resources.StrY11;

        /// <summary>
        ///      Looks up a localized string similar to Y2.
        /// </summary>
        public string StrY2 => Resources.StrY2;

        /// <summary>
        ///      Looks up a localized string similar to y2.
        /// </summary>
        public string StrY21 => Resources.StrY21;

        /// <summary>
        ///      Looks up a localized string similar to Y2:.
        /// </summary>
        public string StrY2Colon => Resources.StrY2Colon;

        /// <summary>
        ///      Looks up a localized string similar to Y4.
        /// </summary>
        public string StrY4 => Resources.StrY4;

        /// <summary>
        ///      Looks up a localized string similar to YGJQP.
        /// </summary>
        public string StrYgjqp => Resources.StrYgjqp;

        /// <summary>
        ///      Looks up a localized string similar to yyyy/M/d.
        /// </summary>
        public string StrYyyyM => Resources.StrYyyyM;

        /// <summary>
        ///      Looks up a localized string similar to yyyy/M/d.
        /// </summary>
        public string StrYyyyMd => Resources.StrYyyyMd;

        /// <summary>
        ///      Looks up a localized string similar to yyyy/MM.
        /// </summary>
        public string StrYyyyMM => Resources.StrYyyyMM;

        /// <summary>
        ///      Looks up a localized string similar to yyyy/MM/dd.
        /// </summary>
        public string StrYyyyMMdd => Resources.StrYyyyMMdd;

        /// <summary>
        ///      Looks up a localized string similar to yyyymmdd.
        /// </summary>
        public string StrYyyymmdd_1 => Resources.StrYyyymmdd_1;

        /// <summary>
        ///      Looks up a localized string similar to yyyy/MM/dd HH:mm.
        /// </summary>
        public string StrYyyyMMddHHmm => Resources.StrYyyyMMddHHmm;

        /// <summary>
        ///      Looks up a localized string similar to yyyy/MM/dd hh:mmtt.
        /// </summary>
        public string StrYyyyMMddTtHmm => Resources.StrYyyyMMddTtHmm;

        /// <summary>
        ///      Looks up a localized string similar to yyyyMMM dd.
        /// </summary>
        public string StrYyyyMMMdd => Resources.StrYyyyMMMdd;

        /// <summary>
        ///      Looks up a localized string similar to Z1.
        /// </summary>
        public string StrZ1 => Resources.StrZ1;

        /// <summary>
        ///      Looks up a localized string similar to Z2.
        /// </summary>
        public string StrZ2 => Resources.StrZ2;

        /// <summary>
        ///      Looks up a localized string similar to Zapfdingbats.
        /// </summary>
        public string StrZapfdingbats => Resources.StrZapfdingbats;

        /// <summary>
        ///      Looks up a localized string similar to (ZIP).
        /// </summary>
        public string StrZipSuffix => Resources.StrZipSuffix;

        /// <summary>
        ///      Looks up a localized string similar to ft.
        /// </summary>
        public string UnitsFt => Resources.UnitsFt;

        /// <summary>
        ///      Looks up a localized string similar to 1x10m^2.
        /// </summary>
        public string UnitsHectare => Resources.UnitsHectare;

        /// <summary>
        ///      Looks up a localized string similar to in.
        /// </summary>
        public string UnitsInFraction => Resources.UnitsInFraction;

        /// <summary>
        ///      Looks up a localized string similar to km.
        /// </summary>
        public string UnitsKm => Resources.UnitsKm;

        /// <summary>
        ///      Looks up a localized string similar to m.
        /// </summary>
        public string UnitsM => Resources.UnitsM;

        /// <summary>
        ///      Looks up a localized string similar to mi.
        /// </summary>
        public string UnitsMi => Resources.UnitsMi;

        /// <summary>
        ///      Looks up a localized string similar to tsubo.
        /// </summary>
        public string UnitsTsubo => Resources.UnitsTsubo;

        /// <summary>
        ///      Looks up a localized string similar to TsuboKanji.
        /// </summary>
        public string UnitsTsuboKanji => Resources.UnitsTsuboKanji;

        /// <summary>
        ///      Looks up the localized about page URL.
        /// </summary>
        public string URLAboutStudio => Resources.URLAboutStudio;

        /// <summary>
        ///      Looks up the localized product resources page URL.
        /// </summary>
        public string URLProductResources => Resources.URLProductResources;

        /// <summary>
        ///      Looks up the localized product updates page URL.
        /// </summary>
        public string URLProductUpdates => Resources.URLProductUpdates;

        /// <summary>
        ///      Looks up the localized Studio hyperlink format with project, form and item placeholders.
        /// </summary>
        public string URLStudioHyperlinkFormat => Resources.URLStudioHyperlinkFormat;

        /// <summary>
        ///      Looks up the localized community site URL.
        /// </summary>
        public string MirilixCommunityUrl => Resources.StrMirilixCommunityUrl;
    }
}
