/*
 * Exposes localized strings as read-only instance properties, each of which passes straight
 * through to the member of the same name on Properties.Translated.Resources. No value is kept in
 * the class: every read goes back to that member, so a caller always gets what it returns at the
 * moment of access. The class is declared partial, so the compiler merges these properties with
 * any other declarations of Translated into a single sealed type.
 */
namespace Mirilix.Plugin.Localization
{
  public sealed partial class Translated
  {
    /// <summary>
    /// Every property below follows one pattern. It has a get-only accessor with no backing field,
    /// so outside code cannot assign to it. The body names the resource member directly, so the
    /// property name and the resource name must match. Renaming one side without the other breaks
    /// the build instead of failing at run time.
    /// </summary>
    public string SaveAsDialogRadioButtonResolutionDraft
    {
      // The value comes from the resource member unchanged. The getter adds no fallback, trimming
      // or formatting, so an empty or null value there reaches the caller as it is.
      get => Properties.Translated.Resources.SaveAsDialogRadioButtonResolutionDraft;
    }

    public string SaveAsDialogTitle
    {
      get => Properties.Translated.Resources.SaveAsDialogTitle;
    }

    public string SaveAsToolStripMenuItem
    {
      get => Properties.Translated.Resources.SaveAsToolStripMenuItem;
    }

    public string SaveFileDialogSettingsBackupFilter
    {
      get => Properties.Translated.Resources.SaveFileDialogSettingsBackupFilter;
    }

    public string SaveJobsToolStripMenuItem
    {
      get => Properties.Translated.Resources.SaveJobsToolStripMenuItem;
    }

    public string SaveMode
    {
      get => Properties.Translated.Resources.SaveMode;
    }

    public string SaveModeAppend
    {
      get => Properties.Translated.Resources.SaveModeAppend;
    }

    public string SaveModeOverwrite
    {
      get => Properties.Translated.Resources.SaveModeOverwrite;
    }

    public string SaveModePrepend
    {
      get => Properties.Translated.Resources.SaveModePrepend;
    }

    public string ScreenTipAdditionalMenuItems
    {
      get => Properties.Translated.Resources.ScreenTipAdditionalMenuItems;
    }

    public string ScreenTipOpenAbout
    {
      get => Properties.Translated.Resources.ScreenTipOpenAbout;
    }

    public string ScreenTipOpenHelp
    {
      get => Properties.Translated.Resources.ScreenTipOpenHelp;
    }

    public string ScreenTipOpenLog
    {
      get => Properties.Translated.Resources.ScreenTipOpenLog;
    }

    public string SelectFolders
    {
      get => Properties.Translated.Resources.SelectFolders;
    }

    public string SelectFoldersToolTip
    {
      get => Properties.Translated.Resources.SelectFoldersToolTip;
    }

    public string SetCheckedItemsToTheTopToolStripMenuItem
    {
      get => Properties.Translated.Resources.SetCheckedItemsToTheTopToolStripMenuItem;
    }

    public string SettingsToolStripMenuItem
    {
      get => Properties.Translated.Resources.SettingsToolStripMenuItem;
    }

    public string ShowHelpToolStripMenuItem
    {
      get => Properties.Translated.Resources.ShowHelpToolStripMenuItem;
    }

    public string SortAlphabeticallyToolStripMenuItem
    {
      get => Properties.Translated.Resources.SortAlphabeticallyToolStripMenuItem;
    }

    public string SortOnViewTypeToolStripMenuItem
    {
      get => Properties.Translated.Resources.SortOnViewTypeToolStripMenuItem;
    }

    public string StapleToolStripMenuItem
    {
      get => Properties.Translated.Resources.StapleToolStripMenuItem;
    }

    public string StatementUnprotect
    {
      get => Properties.Translated.Resources.StatementUnprotect;
    }

    public string STR_MIRILIX_WARNING
    {
      get => Properties.Translated.Resources.STR_MIRILIX_WARNING;
    }

    /// <summary>
    /// The STR_BSILIST entries are ordered character by character, not by number. That puts MSG10
    /// and MSG11 right after MSG1 and before MSG2, so a new entry such as MSG12 would go in the
    /// same place. The order is only for readers: member order in a class does not change lookup or
    /// behaviour.
    /// </summary>
    public string STR_BSILIST_MSG1
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG1;
    }

    public string STR_BSILIST_MSG10
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG10;
    }

    public string STR_BSILIST_MSG11
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG11;
    }

    public string STR_BSILIST_MSG2
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG2;
    }

    public string STR_BSILIST_MSG3
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG3;
    }

    public string STR_BSILIST_MSG4
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG4;
    }

    public string STR_BSILIST_MSG6
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG6;
    }

    public string STR_BSILIST_MSG7
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG7;
    }

    public string STR_BSILIST_MSG8
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG8;
    }

    public string STR_BSILIST_MSG9
    {
      get => Properties.Translated.Resources.STR_BSILIST_MSG9;
    }

    public string STR_COLLISION_TYPE
    {
      get => Properties.Translated.Resources.STR_COLLISION_TYPE;
    }

    public string STR_COLOR_DESCRIPTION
    {
      get => Properties.Translated.Resources.STR_COLOR_DESCRIPTION;
    }

    public string STR_COLOR_METHOD
    {
      get => Properties.Translated.Resources.STR_COLOR_METHOD;
    }

    public string STR_CRITICAL_ERROR_MSG
    {
      get => Properties.Translated.Resources.STR_CRITICAL_ERROR_MSG;
    }

    public string STR_CRITICAL_ERROR_TITLE
    {
      get => Properties.Translated.Resources.STR_CRITICAL_ERROR_TITLE;
    }

    public string STR_CUSTOM
    {
      get => Properties.Translated.Resources.STR_CUSTOM;
    }

    public string STR_ENTER_FILENAME
    {
      get => Properties.Translated.Resources.STR_ENTER_FILENAME;
    }

    public string STR_GENERATING_U3D
    {
      get => Properties.Translated.Resources.STR_GENERATING_U3D;
    }

    public string STR_LAYER
    {
      get => Properties.Translated.Resources.STR_LAYER;
    }

    public string STR_LAYOUT_3D_EXPORT_DISALLOWED
    {
      get => Properties.Translated.Resources.STR_LAYOUT_3D_EXPORT_DISALLOWED;
    }

    public string STR_MATERIAL
    {
      get => Properties.Translated.Resources.STR_MATERIAL;
    }

    public string STR_MATERIAL_DESCRIPTION
    {
      get => Properties.Translated.Resources.STR_MATERIAL_DESCRIPTION;
    }

    public string STR_MATERIAL_PROJECTION
    {
      get => Properties.Translated.Resources.STR_MATERIAL_PROJECTION;
    }

    public string STR_MATERIALTYPE_GLOBAL
    {
      get => Properties.Translated.Resources.STR_MATERIALTYPE_GLOBAL;
    }

    public string STR_PROPT_FOR_FILENAME
    {
      get => Properties.Translated.Resources.STR_PROPT_FOR_FILENAME;
    }

    public string STR_SAVE_U3D_FILE
    {
      get => Properties.Translated.Resources.STR_SAVE_U3D_FILE;
    }

    /// <summary>
    /// These four entries are also sorted character by character rather than numerically. Because
    /// '1' sorts before '2', '3' and '9', Str180 comes first and Str90 last, even though 90 is the
    /// smallest number.
    /// </summary>
    public string Str180
    {
      get => Properties.Translated.Resources.Str180;
    }

    public string Str270
    {
      get => Properties.Translated.Resources.Str270;
    }

    public string Str32bit
    {
      get => Properties.Translated.Resources.Str32bit;
    }

    public string Str90
    {
      get => Properties.Translated.Resources.Str90;
    }

    public string StrAddFileAttachment
    {
      get => Properties.Translated.Resources.StrAddFileAttachment;
    }

    public string StrAddingFiles
    {
      get => Properties.Translated.Resources.StrAddingFiles;
    }

    public string StrAllCategoriesGenerated
    {
      get => Properties.Translated.Resources.StrAllCategoriesGenerated;
    }

    public string StrAllElementsProcessed
    {
      get => Properties.Translated.Resources.StrAllElementsProcessed;
    }

    public string StrAllFilesFilter
    {
      get => Properties.Translated.Resources.StrAllFilesFilter;
    }

    public string StrAssemblyFilter
    {
      get => Properties.Translated.Resources.StrAssemblyFilter;
    }

    public string StrAuto
    {
      get => Properties.Translated.Resources.StrAuto;
    }

    /// <summary>
    /// Each blend-mode entry is a separate pass-through of its own, and nothing here lists or maps
    /// them together. Adding a mode needs a new property here and a resource member with the
    /// identical name.
    /// </summary>
    public string StrBlendModeColor
    {
      get => Properties.Translated.Resources.StrBlendModeColor;
    }

    public string StrBlendModeColorBurn
    {
      get => Properties.Translated.Resources.StrBlendModeColorBurn;
    }

    public string StrBlendModeColorDodge
    {
      get => Properties.Translated.Resources.StrBlendModeColorDodge;
    }

    public string StrBlendModeDarken
    {
      get => Properties.Translated.Resources.StrBlendModeDarken;
    }

    public string StrBlendModeDifference
    {
      get => Properties.Translated.Resources.StrBlendModeDifference;
    }

    public string StrBlendModeExclusion
    {
      get => Properties.Translated.Resources.StrBlendModeExclusion;
    }

    public string StrBlendModeHardLight
    {
      get => Properties.Translated.Resources.StrBlendModeHardLight;
    }

    public string StrBlendModeHue
    {
      get => Properties.Translated.Resources.StrBlendModeHue;
    }

    public string StrBlendModeLighten
    {
      get => Properties.Translated.Resources.StrBlendModeLighten;
    }

    public string StrBlendModeLuminosity
    {
      get => Properties.Translated.Resources.StrBlendModeLuminosity;
    }

    public string StrBlendModeMultiply
    {
      get => Properties.Translated.Resources.StrBlendModeMultiply;
    }

    public string StrBlendModeNormal
    {
      get => Properties.Translated.Resources.StrBlendModeNormal;
    }

    public string StrBlendModeOverlay
    {
      get => Properties.Translated.Resources.StrBlendModeOverlay;
    }

    public string StrBlendModeSaturation
    {
      get => Properties.Translated.Resources.StrBlendModeSaturation;
    }

    public string StrBlendModeScreen
    {
      get => Properties.Translated.Resources.StrBlendModeScreen;
    }

    public string StrBlendModeSoftLight
    {
      get => Properties.Translated.Resources.StrBlendModeSoftLight;
    }

    public string StrMirilixStapler
    {
      get => Properties.Translated.Resources.StrMirilixStapler;
    }

    public string StrByLayout
    {
      get => Properties.Translated.Resources.StrByLayout;
    }

    public string StrCannotBeSaved
    {
      get => Properties.Translated.Resources.StrCannotBeSaved;
    }

    /// <summary>
    /// The StrCleanConverter entries share only a name prefix. Each one reads its own resource
    /// member independently, so changing one leaves the others untouched.
    /// </summary>
    public string StrCleanConverterAutoCAD
    {
      get => Properties.Translated.Resources.StrCleanConverterAutoCAD;
    }

    public string StrCleanConverterCopy
    {
      get => Properties.Translated.Resources.StrCleanConverterCopy;
    }

    public string StrCleanConverterDWF
    {
      get => Properties.Translated.Resources.StrCleanConverterDWF;
    }

    public string StrCleanConverterExcel
    {
      get => Properties.Translated.Resources.StrCleanConverterExcel;
    }

    public string StrCleanConverterImage
    {
      get => Properties.Translated.Resources.StrCleanConverterImage;
    }

    public string StrCleanConverterMime
    {
      get => Properties.Translated.Resources.StrCleanConverterMime;
    }

    public string StrCleanConverterPostScript
    {
      get => Properties.Translated.Resources.StrCleanConverterPostScript;
    }

    public string StrCleanConverterPowerPoint
    {
      get => Properties.Translated.Resources.StrCleanConverterPowerPoint;
    }

    public string StrCleanConverterRevit
    {
      get => Properties.Translated.Resources.StrCleanConverterRevit;
    }

    public string StrCleanConverterSolidWorks
    {
      get => Properties.Translated.Resources.StrCleanConverterSolidWorks;
    }

    public string StrCleanConverterWord
    {
      get => Properties.Translated.Resources.StrCleanConverterWord;
    }

    public string StrCM
    {
      get => Properties.Translated.Resources.StrCM;
    }

    public string StrColon
    {
      get => Properties.Translated.Resources.StrColon;
    }

    public string StrColumnApplication
    {
      get => Properties.Translated.Resources.StrColumnApplication;
    }

    public string StrColumnDate
    {
      get => Properties.Translated.Resources.StrColumnDate;
    }

    public string StrColumnFilename
    {
      get => Properties.Translated.Resources.StrColumnFilename;
    }

    public string StrColumnPath
    {
      get => Properties.Translated.Resources.StrColumnPath;
    }

    public string StrConfirmClear
    {
      get => Properties.Translated.Resources.StrConfirmClear;
    }

    public string StrContactInformation
    {
      get => Properties.Translated.Resources.StrContactInformation;
    }

    public string StrConversionError
    {
      get => Properties.Translated.Resources.StrConversionError;
    }

    public string StrConversionErrorMessage
    {
      get => Properties.Translated.Resources.StrConversionErrorMessage;
    }

    public string StrConvertingU3D2PDF
    {
      get => Properties.Translated.Resources.StrConvertingU3D2PDF;
    }

    public string StrCreateU3DFile
    {
      get => Properties.Translated.Resources.StrCreateU3DFile;
    }

    public string StrCreatingIFCObjects
    {
      get => Properties.Translated.Resources.StrCreatingIFCObjects;
    }

    public string StrCreatingU3DObjects
    {
      get => Properties.Translated.Resources.StrCreatingU3DObjects;
    }

    public string StrCurrentTabOnly
    {
      get => Properties.Translated.Resources.StrCurrentTabOnly;
    }

    public string StrDefault
    {
      get => Properties.Translated.Resources.StrDefault;
    }

    public string StrDefaultPDF
    {
      get => Properties.Translated.Resources.StrDefaultPDF;
    }

    public string StrDefaultPDFFileName
    {
      get => Properties.Translated.Resources.StrDefaultPDFFileName;
    }

    public string StrDefaultU3DFile
    {
      get => Properties.Translated.Resources.StrDefaultU3DFile;
    }

    public string StrDefaultU3DFileName
    {
      get => Properties.Translated.Resources.StrDefaultU3DFileName;
    }

    public string StrDrawingFilter
    {
      get => Properties.Translated.Resources.StrDrawingFilter;
    }

    public string StrElement
    {
      get => Properties.Translated.Resources.StrElement;
    }

    public string StrElementID
    {
      get => Properties.Translated.Resources.StrElementID;
    }

    /// <summary>
    /// The StrErr entries are grouped by their shared prefix. Like every other property here, each
    /// one returns text only; whatever error handling uses them happens outside this class.
    /// </summary>
    public string StrErrCaptionCritical
    {
      get => Properties.Translated.Resources.StrErrCaptionCritical;
    }

    public string StrErrCaptionPrinter
    {
      get => Properties.Translated.Resources.StrErrCaptionPrinter;
    }

    public string StrErrCaptionUnhandled
    {
      get => Properties.Translated.Resources.StrErrCaptionUnhandled;
    }

    public string StrErrClearJobs
    {
      get => Properties.Translated.Resources.StrErrClearJobs;
    }

    public string StrErrCombining
    {
      get => Properties.Translated.Resources.StrErrCombining;
    }

    public string StrErrConfigure
    {
      get => Properties.Translated.Resources.StrErrConfigure;
    }

    public string StrErrConverting
    {
      get => Properties.Translated.Resources.StrErrConverting;
    }

    public string StrErrConvertingAfter
    {
      get => Properties.Translated.Resources.StrErrConvertingAfter;
    }

    public string StrErrConvertingBefore
    {
      get => Properties.Translated.Resources.StrErrConvertingBefore;
    }

    public string StrErrConvertingFileNotFound
    {
      get => Properties.Translated.Resources.StrErrConvertingFileNotFound;
    }

    public string StrErrCreatingDirectory
    {
      get => Properties.Translated.Resources.StrErrCreatingDirectory;
    }

    public string StrErrDirectoryNotRooted
    {
      get => Properties.Translated.Resources.StrErrDirectoryNotRooted;
    }

    public string StrErrDirectoryWizard
    {
      get => Properties.Translated.Resources.StrErrDirectoryWizard;
    }

    public string StrErrDirectoryWizardFailed
    {
      get => Properties.Translated.Resources.StrErrDirectoryWizardFailed;
    }

    public string StrErrDuplicateStapler
    {
      get => Properties.Translated.Resources.StrErrDuplicateStapler;
    }

    public string StrErrDWFViewerNotAvailable
    {
      get => Properties.Translated.Resources.StrErrDWFViewerNotAvailable;
    }

    public string StrErrDwgDwf
    {
      get => Properties.Translated.Resources.StrErrDwgDwf;
    }

    public string StrErrEmptyFile
    {
      get => Properties.Translated.Resources.StrErrEmptyFile;
    }

    public string StrErrEnterFilename
    {
      get => Properties.Translated.Resources.StrErrEnterFilename;
    }

    public string StrErrEnterFiletype
    {
      get => Properties.Translated.Resources.StrErrEnterFiletype;
    }

    public string StrErrGenericContinue
    {
      get => Properties.Translated.Resources.StrErrGenericContinue;
    }

    public string StrErrInputFileMissing
    {
      get => Properties.Translated.Resources.StrErrInputFileMissing;
    }

    public string StrErrInvalidFileTypes
    {
      get => Properties.Translated.Resources.StrErrInvalidFileTypes;
    }

    public string StrErrInvalidPath
    {
      get => Properties.Translated.Resources.StrErrInvalidPath;
    }

    public string StrErrMain
    {
      get => Properties.Translated.Resources.StrErrMain;
    }

    public string StrErrOpenJobs
    {
      get => Properties.Translated.Resources.StrErrOpenJobs;
    }

    public string StrError
    {
      get => Properties.Translated.Resources.StrError;
    }

    public string StrErrorMessage
    {
      get => Properties.Translated.Resources.StrErrorMessage;
    }

    public string StrErrors
    {
      get => Properties.Translated.Resources.StrErrors;
    }

    public string StrErrorSpaces
    {
      get => Properties.Translated.Resources.StrErrorSpaces;
    }

    public string StrErrPreProcessFileLocked
    {
      get => Properties.Translated.Resources.StrErrPreProcessFileLocked;
    }

    public string StrErrPreProcessFileNotFound
    {
      get => Properties.Translated.Resources.StrErrPreProcessFileNotFound;
    }

    public string StrErrPreProcessFilePermissions
    {
      get => Properties.Translated.Resources.StrErrPreProcessFilePermissions;
    }

    public string StrErrPreProcessPasswordRequired
    {
      get => Properties.Translated.Resources.StrErrPreProcessPasswordRequired;
    }

    public string StrErrPreProcessUnknownError
    {
      get => Properties.Translated.Resources.StrErrPreProcessUnknownError;
    }

    public string StrErrPreProcessXFAError
    {
      get => Properties.Translated.Resources.StrErrPreProcessXFAError;
    }

    public string StrErrPrinting
    {
      get => Properties.Translated.Resources.StrErrPrinting;
    }

    public string StrErrSavingJobs
    {
      get => Properties.Translated.Resources.StrErrSavingJobs;
    }

    public string StrErrShowingError
    {
      get => Properties.Translated.Resources.StrErrShowingError;
    }

    public string StrErrStapling
    {
      get => Properties.Translated.Resources.StrErrStapling;
    }

    public string StrErrWizard
    {
      get => Properties.Translated.Resources.StrErrWizard;
    }

    public string StrErrWritingOutput
    {
      get => Properties.Translated.Resources.StrErrWritingOutput;
    }

    public string StrExcelTemplateFilter
    {
      get => Properties.Translated.Resources.StrExcelTemplateFilter;
    }

    public string StrExcelWorkbookFilter
    {
      get => Properties.Translated.Resources.StrExcelWorkbookFilter;
    }

    public string StrExistingFiles
    {
      get => Properties.Translated.Resources.StrExistingFiles;
    }

    public string StrFilePropertiesCaption
    {
      get => Properties.Translated.Resources.StrFilePropertiesCaption;
    }

    public string StrFilterBVL
    {
      get => Properties.Translated.Resources.StrFilterBVL;
    }

    public string StrFolder
    {
      get => Properties.Translated.Resources.StrFolder;
    }

    public string StrGenerateCategoriesProgress
    {
      get => Properties.Translated.Resources.StrGenerateCategoriesProgress;
    }

    public string StrGeneratingCategories
    {
      get => Properties.Translated.Resources.StrGeneratingCategories;
    }

    public string StrGenerationU3DObjects
    {
      get => Properties.Translated.Resources.StrGenerationU3DObjects;
    }

    public string StrGenericCategory
    {
      get => Properties.Translated.Resources.StrGenericCategory;
    }

    public string StrHyperlinksModelAndPaperSpace
    {
      get => Properties.Translated.Resources.StrHyperlinksModelAndPaperSpace;
    }

    public string StrHyperlinksModelSpaceOnly
    {
      get => Properties.Translated.Resources.StrHyperlinksModelSpaceOnly;
    }

    public string StrID
    {
      get => Properties.Translated.Resources.StrID;
    }

    public string StrInches
    {
      get => Properties.Translated.Resources.StrInches;
    }

    public string StrIsProtectedPleaseEnterAPassword
    {
      get => Properties.Translated.Resources.StrIsProtectedPleaseEnterAPassword;
    }

    public string StrLevel
    {
      get => Properties.Translated.Resources.StrLevel;
    }

    public string StrMarginsTooHigh
    {
      get => Properties.Translated.Resources.StrMarginsTooHigh;
    }

    public string StrMissingBBPrtMon
    {
      get => Properties.Translated.Resources.StrMissingBBPrtMon;
    }

    public string StrNameAlreadyExists
    {
      get => Properties.Translated.Resources.StrNameAlreadyExists;
    }

    public string StrNameNonEmpty
    {
      get => Properties.Translated.Resources.StrNameNonEmpty;
    }

    public string StrNew
    {
      get => Properties.Translated.Resources.StrNew;
    }

    public string StrNewSet
    {
      get => Properties.Translated.Resources.StrNewSet;
    }

    public string StrNone
    {
      get => Properties.Translated.Resources.StrNone;
    }

    public string StrNoObjectsSelected
    {
      get => Properties.Translated.Resources.StrNoObjectsSelected;
    }

    public string StrNoSubject
    {
      get => Properties.Translated.Resources.StrNoSubject;
    }

    public string StrNoU3DObjectsGenerated
    {
      get => Properties.Translated.Resources.StrNoU3DObjectsGenerated;
    }

    public string StrObject
    {
      get => Properties.Translated.Resources.StrObject;
    }

    public string StrOpenJobFilter
    {
      get => Properties.Translated.Resources.StrOpenJobFilter;
    }

    public string StrOperatingSystem
    {
      get => Properties.Translated.Resources.StrOperatingSystem;
    }

    public string StrParensOnePerCADFilename
    {
      get => Properties.Translated.Resources.StrParensOnePerCADFilename;
    }

    public string StrParensOnePerCADLayout
    {
      get => Properties.Translated.Resources.StrParensOnePerCADLayout;
    }

    public string StrParensOnePerFilename
    {
      get => Properties.Translated.Resources.StrParensOnePerFilename;
    }

    public string StrParensOnePerSheet
    {
      get => Properties.Translated.Resources.StrParensOnePerSheet;
    }

    public string StrParensSourceFolder
    {
      get => Properties.Translated.Resources.StrParensSourceFolder;
    }

    public string StrParsing
    {
      get => Properties.Translated.Resources.StrParsing;
    }

    public string StrPartFilter
    {
      get => Properties.Translated.Resources.StrPartFilter;
    }

    /// <summary>
    /// Like StrIsProtectedPleaseEnterAPassword above, this property only returns display text. It
    /// reads nothing from the user and stores nothing.
    /// </summary>
    public string StrPassword
    {
      get => Properties.Translated.Resources.StrPassword;
    }
  }
}
