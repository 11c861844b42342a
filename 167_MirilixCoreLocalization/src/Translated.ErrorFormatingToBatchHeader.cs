/*
 * Exposes localized text as read-only string properties on the sealed Translated class, one
 * property per entry. Each getter reads the member with the same name reached through
 * Mirilix.Core.Localization.Properties.Translated.Resources and returns it unchanged;
 * StrErrorInvalidImageInFile is the one exception, noted at that property. The class holds no
 * field, cache or other state, so the properties can be read in any order and any number of times,
 * and each read goes to Resources again. Every getter is a direct member access, so renaming or
 * removing an entry in Resources breaks compilation here instead of failing at run time.
 */
namespace Mirilix.Core.Localization
{
    
    
    public sealed partial class Translated
    {
        
        /// <summary>
        /// The getter keeps no local copy of the entry. Whatever the Resources member yields, null
        /// included, comes back as is. Any exception it throws reaches the caller, because nothing
        /// here catches it.
        /// </summary>
        public string StrErrorFormatingPageContents
        {
            // There is only a getter, so callers cannot assign these texts through this class.
            // Changing a text means changing what Resources returns.
            get
            {
                // The path is fully qualified from the root namespace so that its inner Translated
                // segment is not bound to this enclosing class, which has the same simple name. A
                // shortened form starting with Translated.Resources would look for Resources as a
                // member of this class instead.
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorFormatingPageContents;
            }
        }
        
        /// <summary>
        /// The spellings in this group differ: Formating in the property above and Formatting here
        /// and in the next two. Each property and its Resources member share the same spelling, so
        /// a text search for one spelling misses the other.
        /// </summary>
        public string StrErrorFormattingAnnotations
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorFormattingAnnotations;
            }
        }
        
        /// <summary>
        /// These are instance properties even though none of them reads instance state, so a caller
        /// needs a Translated object. Because the class is sealed, no subclass can override a
        /// getter to return different text.
        /// </summary>
        public string StrErrorFormattingFileAttachments
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorFormattingFileAttachments;
            }
        }
        
        public string StrErrorFormattingStreams
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorFormattingStreams;
            }
        }
        
        /// <summary>
        /// The six Importing entries each map one to one onto a Resources member of identical name.
        /// The class offers no lookup by key string, so a caller picks the message by choosing the
        /// property at compile time.
        /// </summary>
        public string StrErrorImportingHatchPattern
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorImportingHatchPattern;
            }
        }
        
        public string StrErrorImportingHatchSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorImportingHatchSet;
            }
        }
        
        /// <summary>
        /// No getter writes anything, so calls from several threads share no state defined in this
        /// class.
        /// </summary>
        public string StrErrorImportingProfile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorImportingProfile;
            }
        }
        
        public string StrErrorImportingStamp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorImportingStamp;
            }
        }
        
        public string StrErrorImportingStructure
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorImportingStructure;
            }
        }
        
        public string StrErrorImportingToolSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorImportingToolSet;
            }
        }
        
        /// <summary>
        /// This property reads a Resources member with a different name, ErrStrInvalidImageInFile,
        /// with the Err and Str parts swapped, unlike its neighbours. Renaming the property
        /// therefore leaves the key alone, and renaming the key means editing this return line
        /// rather than matching the property name.
        /// </summary>
        public string StrErrorInvalidImageInFile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.ErrStrInvalidImageInFile;
            }
        }
        
        public string StrErrorInvalidUserDefinedColumns
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorInvalidUserDefinedColumns;
            }
        }
        
        /// <summary>
        /// This is the general loading entry. The more specific loading entries below, such as the
        /// FileNotFound and InvalidFile variants, are separate members. Nothing in this class falls
        /// back from a specific one to this one when a specific entry is empty or null.
        /// </summary>
        public string StrErrorLoading
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoading;
            }
        }
        
        public string StrErrorLoadingBatchLinkConfig
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingBatchLinkConfig;
            }
        }
        
        public string StrErrorLoadingHatchPatternSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingHatchPatternSet;
            }
        }
        
        public string StrErrorLoadingHatchPatternSetFileNotFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingHatchPatternSetFileNotFound;
            }
        }
        
        public string StrErrorLoadingLineSetFileNotFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingLineSetFileNotFound;
            }
        }
        
        /// <summary>
        /// This property uses the stem LineStyleSet, while the FileNotFound entry above uses
        /// LineSet. Each reads the member whose name it carries, so the two do not form a general
        /// and specific pair by name.
        /// </summary>
        public string StrErrorLoadingLineStyleSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingLineStyleSet;
            }
        }
        
        public string StrErrorLoadingProfile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingProfile;
            }
        }
        
        public string StrErrorLoadingStructure
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingStructure;
            }
        }
        
        /// <summary>
        /// The Structure entries for importing, loading, loading when the file is not found, and
        /// saving are four independent reads. Choosing among them by failure kind is left to
        /// whoever calls them.
        /// </summary>
        public string StrErrorLoadingStructureFileNotFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingStructureFileNotFound;
            }
        }
        
        public string StrErrorLoadingToolSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingToolSet;
            }
        }
        
        public string StrErrorLoadingToolSetFileNotFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingToolSetFileNotFound;
            }
        }
        
        public string StrErrorLoadingToolSetInvalidFile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingToolSetInvalidFile;
            }
        }
        
        public string StrErrorLoadingUserPreferences
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorLoadingUserPreferences;
            }
        }
        
        /// <summary>
        /// The name begins with a lowercase s, unlike most properties here. C# member names are
        /// case sensitive, so this property, the Resources member it reads and every caller must
        /// keep that exact casing.
        /// </summary>
        public string strErrorMessage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.strErrorMessage;
            }
        }
        
        public string StrErrorNotABEXFile
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorNotABEXFile;
            }
        }
        
        public string StrErrorProcessingImages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorProcessingImages;
            }
        }
        
        public string StrErrorReport
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorReport;
            }
        }
        
        public string StrErrorSavingAsPDFA
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorSavingAsPDFA;
            }
        }
        
        public string StrErrorSavingStructure
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorSavingStructure;
            }
        }
        
        /// <summary>
        /// The name is singular (UserPreference), while the loading counterpart above is plural
        /// (UserPreferences). Each matches its own Resources member, so the two names are not
        /// interchangeable.
        /// </summary>
        public string StrErrorSavingUserPreference
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorSavingUserPreference;
            }
        }
        
        public string StrErrorServerConfiguredWithLDAP
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorServerConfiguredWithLDAP;
            }
        }
        
        public string StrErrorSettingProfilePath
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorSettingProfilePath;
            }
        }
        
        public string StrErrorsOccurredWhileDownloadingTheseFiles
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorsOccurredWhileDownloadingTheseFiles;
            }
        }
        
        public string StrErrorSpaces
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorSpaces;
            }
        }
        
        /// <summary>
        /// The Validating entries mirror some of the Formatting ones by subject, but each is its
        /// own Resources member, and no text is shared or derived between a Formatting entry and
        /// its Validating counterpart.
        /// </summary>
        public string StrErrorValidatingAnnotations
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorValidatingAnnotations;
            }
        }
        
        public string StrErrorValidatingIndirectRefs
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorValidatingIndirectRefs;
            }
        }
        
        public string StrErrorValidatingPageContents
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorValidatingPageContents;
            }
        }
        
        public string StrErrorValidatingResources
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorValidatingResources;
            }
        }
        
        public string StrErrorValidatingStreams
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrorValidatingStreams;
            }
        }
        
        /// <summary>
        /// The StrErrPreProcess entries use the shorter Err prefix on both the property and the
        /// Resources member. The six of them are independent reads, and deciding which one fits a
        /// given failure is left to the caller.
        /// </summary>
        public string StrErrPreProcessFileLocked
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrPreProcessFileLocked;
            }
        }
        
        public string StrErrPreProcessFileNotFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrPreProcessFileNotFound;
            }
        }
        
        public string StrErrPreProcessFilePermissions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrPreProcessFilePermissions;
            }
        }
        
        public string StrErrPreProcessPasswordRequired
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrPreProcessPasswordRequired;
            }
        }
        
        public string StrErrPreProcessUnknownError
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrPreProcessUnknownError;
            }
        }
        
        public string StrErrPreProcessXFAError
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrPreProcessXFAError;
            }
        }
        
        public string StrErrPrinting
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrPrinting;
            }
        }
        
        public string StrErrProjectWiseV10NotFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrProjectWiseV10NotFound;
            }
        }
        
        public string StrErrRoomExtraction
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrRoomExtraction;
            }
        }
        
        public string StrErrSavingJobs
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrSavingJobs;
            }
        }
        
        public string StrErrShowingError
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrShowingError;
            }
        }
        
        public string StrErrStapling
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrStapling;
            }
        }
        
        public string StrErrValidatingPDFDocInfo
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrValidatingPDFDocInfo;
            }
        }
        
        public string StrErrWizard
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrWizard;
            }
        }
        
        public string StrErrWritingOutput
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrErrWritingOutput;
            }
        }
        
        public string StrESC
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrESC;
            }
        }
        
        /// <summary>
        /// StrEstimated and StrEstimatedColon are distinct Resources members. This class does not
        /// derive one from the other by adding text, so both must exist in Resources for this code
        /// to compile.
        /// </summary>
        public string StrEstimated
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEstimated;
            }
        }
        
        public string StrEstimatedColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEstimatedColon;
            }
        }
        
        /// <summary>
        /// The EULA pair, like the other Amp and Ellipsis variants in this file, are separate keys
        /// read independently. No text is built or trimmed here, so editing one stored value leaves
        /// the other as it was.
        /// </summary>
        public string StrEULAAmpEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEULAAmpEllipsis;
            }
        }
        
        public string StrEULAEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEULAEllipsis;
            }
        }
        
        public string StrEven
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEven;
            }
        }
        
        public string StrEvenAndOddPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEvenAndOddPages;
            }
        }
        
        public string StrEvenPagesOnly
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEvenPagesOnly;
            }
        }
        
        public string StrEveryone
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEveryone;
            }
        }
        
        public string StrExact
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExact;
            }
        }
        
        /// <summary>
        /// Strexample has a lowercase e after the prefix. As with the other lowercase names here,
        /// the property and its Resources member must match character for character, including
        /// case.
        /// </summary>
        public string Strexample
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Strexample;
            }
        }
        
        /// <summary>
        /// The template and workbook filter entries are returned exactly as stored. Whatever format
        /// a consumer expects in these strings must already be in the Resources value, because
        /// nothing here checks or builds it.
        /// </summary>
        public string StrExcelTemplateFilter
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcelTemplateFilter;
            }
        }
        
        public string StrExcelWorkbookEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcelWorkbookEllipsis;
            }
        }
        
        public string StrExcelWorkbookFilter
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcelWorkbookFilter;
            }
        }
        
        public string StrExcludeATTDEFElements
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcludeATTDEFElements;
            }
        }
        
        public string StrExcludeFilteredMarkups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcludeFilteredMarkups;
            }
        }
        
        public string StrExcludeFilteredMarkupsOnExport
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcludeFilteredMarkupsOnExport;
            }
        }
        
        public string StrExcludeHiddenColumns
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcludeHiddenColumns;
            }
        }
        
        public string StrExcludeLayersThatDoNotIncludeMarkups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcludeLayersThatDoNotIncludeMarkups;
            }
        }
        
        public string StrExcludeSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcludeSelected;
            }
        }
        
        public string StrExcludeSupersededSheets
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExcludeSupersededSheets;
            }
        }
        
        public string StrExecute
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExecute;
            }
        }
        
        public string StrExecuteScriptColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExecuteScriptColon;
            }
        }
        
        public string StrExisting
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExisting;
            }
        }
        
        public string StrExistingDateField
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExistingDateField;
            }
        }
        
        /// <summary>
        /// strExistingFiles starts with a lowercase s, unlike the Existing entries around it.
        /// Callers must use that casing to reach this property.
        /// </summary>
        public string strExistingFiles
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.strExistingFiles;
            }
        }
        
        public string StrExistingSignatureField
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExistingSignatureField;
            }
        }
        
        /// <summary>
        /// StrExit, StrExit1 and StrExitAmp are three distinct members. The trailing 1 is part of
        /// the name on both sides and does not index into anything, so StrExit1 is not computed
        /// from StrExit.
        /// </summary>
        public string StrExit
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExit;
            }
        }
        
        public string StrExit1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExit1;
            }
        }
        
        public string StrExitAmp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExitAmp;
            }
        }
        
        public string StrExpand
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExpand;
            }
        }
        
        public string StrExpandAll
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExpandAll;
            }
        }
        
        public string StrExpirationColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExpirationColon;
            }
        }
        
        public string StrExpires
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExpires;
            }
        }
        
        public string StrExpiresColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExpiresColon;
            }
        }
        
        public string StrExplore
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExplore;
            }
        }
        
        public string StrExploreLogFolder
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExploreLogFolder;
            }
        }
        
        /// <summary>
        /// The Export entries that follow are the longest run of properties sharing a prefix. Each
        /// one still maps to the Resources member of the same name, and none reads another property
        /// of this class.
        /// </summary>
        public string StrExport
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExport;
            }
        }
        
        public string StrExportAll
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAll;
            }
        }
        
        public string StrExportAsColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsColon;
            }
        }
        
        public string StrExportAsExcelWorkbookOptions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsExcelWorkbookOptions;
            }
        }
        
        public string StrExportAsImageDPIError
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsImageDPIError;
            }
        }
        
        public string StrExportAsImageOptions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsImageOptions;
            }
        }
        
        public string StrExportAsImageRendering
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsImageRendering;
            }
        }
        
        public string StrExportAsPowerPointOptions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsPowerPointOptions;
            }
        }
        
        public string StrExportAsStandardFavorites
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsStandardFavorites;
            }
        }
        
        public string StrExportAsWordDocumentOptions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportAsWordDocumentOptions;
            }
        }
        
        public string StrExportBookmarks
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportBookmarks;
            }
        }
        
        public string StrExportColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportColon;
            }
        }
        
        public string StrExportCurrent
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportCurrent;
            }
        }
        
        public string StrExportDigitalID
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportDigitalID;
            }
        }
        
        public string StrExportDrawingLog
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportDrawingLog;
            }
        }
        
        public string StrExportEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportEllipsis;
            }
        }
        
        public string StrExportFormat
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportFormat;
            }
        }
        
        public string StrExportLayerToPage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportLayerToPage;
            }
        }
        
        public string StrExportLinkedModels
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportLinkedModels;
            }
        }
        
        public string StrExportLog
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportLog;
            }
        }
        
        public string StrExportOptions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportOptions;
            }
        }
        
        public string StrExportPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportPages;
            }
        }
        
        public string StrExportPolyLines
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportPolyLines;
            }
        }
        
        /// <summary>
        /// StrAdvanced3DViews sits among the Export entries. The order of members in a class has no
        /// effect on lookup or behaviour, so its position matters only to someone scanning the list
        /// by name.
        /// </summary>
        public string StrAdvanced3DViews
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrAdvanced3DViews;
            }
        }
        
        public string StrExportProperties
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportProperties;
            }
        }
        
        /// <summary>
        /// StrExportProperties1 reads its own key, distinct from StrExportProperties above. The two
        /// can hold different texts, and callers must choose between them explicitly.
        /// </summary>
        public string StrExportProperties1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportProperties1;
            }
        }
        
        public string StrExportRoomsToAreaMeasurements
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportRoomsToAreaMeasurements;
            }
        }
        
        public string StrExportRoomsToSpaces
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportRoomsToSpaces;
            }
        }
        
        public string StrExportSheetPropertiesAsTags
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportSheetPropertiesAsTags;
            }
        }
        
        public string StrExportSummary
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportSummary;
            }
        }
        
        public string StrExportToColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportToColon;
            }
        }
        
        public string StrExportToCSV
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportToCSV;
            }
        }
        
        public string StrExportToDoc
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportToDoc;
            }
        }
        
        public string StrExportToPDF
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportToPDF;
            }
        }
        
        /// <summary>
        /// StrExportToPDF1 is likewise a separate member from StrExportToPDF. Neither getter
        /// consults the other, so an empty value in one is not replaced by the other.
        /// </summary>
        public string StrExportToPDF1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportToPDF1;
            }
        }
        
        public string StrExportUserDefinedColumns
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportUserDefinedColumns;
            }
        }
        
        public string StrExportValueColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportValueColon;
            }
        }
        
        /// <summary>
        /// StrExportValueColon1 pairs with StrExportValueColon in the same way. Each returns only
        /// its own Resources member.
        /// </summary>
        public string StrExportValueColon1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExportValueColon1;
            }
        }
        
        public string StrExpressionColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExpressionColon;
            }
        }
        
        public string StrExpressionUndefined
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExpressionUndefined;
            }
        }
        
        public string StrExtendedDebugging
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtendedDebugging;
            }
        }
        
        public string StrExtendedDebuggingOn
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtendedDebuggingOn;
            }
        }
        
        public string StrExtractEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractEllipsis;
            }
        }
        
        public string StrExtractingContentForAccessibilityColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractingContentForAccessibilityColon;
            }
        }
        
        public string StrExtractingPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractingPages;
            }
        }
        
        /// <summary>
        /// StrExtractingPagesTo is read as a whole stored entry. This class does not add a target
        /// or anything else to StrExtractingPages to produce it, and it takes no argument to fill
        /// one in.
        /// </summary>
        public string StrExtractingPagesTo
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractingPagesTo;
            }
        }
        
        public string StrExtractingText
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractingText;
            }
        }
        
        public string StrExtractPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractPages;
            }
        }
        
        public string StrExtractPagesAmp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractPagesAmp;
            }
        }
        
        public string StrExtractPagesAsSeparateFiles
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractPagesAsSeparateFiles;
            }
        }
        
        /// <summary>
        /// StrExtractPagesAsSeparateFiles1 is independent of StrExtractPagesAsSeparateFiles. As
        /// with the other numbered names here, the digit only makes the member name distinct.
        /// </summary>
        public string StrExtractPagesAsSeparateFiles1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractPagesAsSeparateFiles1;
            }
        }
        
        public string StrExtractPagesComplete
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractPagesComplete;
            }
        }
        
        public string StrExtractRoom
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrExtractRoom;
            }
        }
        
        public string StrEyedropper
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrEyedropper;
            }
        }
        
        public string StrFacing
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFacing;
            }
        }
        
        public string StrFade
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFade;
            }
        }
        
        /// <summary>
        /// The Failed entries, like all others, return plain stored text with no parameters. Any
        /// value a message might include has to be inserted by the caller after reading it.
        /// </summary>
        public string StrFailed
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFailed;
            }
        }
        
        public string StrFailedToExtractLayerToPage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFailedToExtractLayerToPage;
            }
        }
        
        public string StrFailedToOpenDocumentRegionSelection
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFailedToOpenDocumentRegionSelection;
            }
        }
        
        public string StrFailedToOpenXFinalization
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFailedToOpenXFinalization;
            }
        }
        
        public string StrFailedToSaveXFinalization
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFailedToSaveXFinalization;
            }
        }
        
        public string StrFailedToVerify
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFailedToVerify;
            }
        }
        
        public string StrFailedToVerifyThatViewXDownloadedCorrectly
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFailedToVerifyThatViewXDownloadedCorrectly;
            }
        }
        
        /// <summary>
        /// StrFAILURE and StrFailed differ in name and casing and are two members. Both names must
        /// match their Resources members exactly, upper case included.
        /// </summary>
        public string StrFAILURE
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFAILURE;
            }
        }
        
        /// <summary>
        /// StrFalse is only stored text. Nothing here converts between it and a bool value.
        /// </summary>
        public string StrFalse
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFalse;
            }
        }
        
        public string StrFast
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFast;
            }
        }
        
        public string StrFastWebViewColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFastWebViewColon;
            }
        }
        
        public string StrFavorites
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFavorites;
            }
        }
        
        /// <summary>
        /// The four Favorites entries for adding and editing a favorite or a homepage are separate
        /// keys. None is assembled from a shared verb and noun, so each combination must exist in
        /// Resources.
        /// </summary>
        public string StrFavoritesAddFavorite
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFavoritesAddFavorite;
            }
        }
        
        public string StrFavoritesAddHomepage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFavoritesAddHomepage;
            }
        }
        
        public string StrFavoritesEditFavorite
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFavoritesEditFavorite;
            }
        }
        
        public string StrFavoritesEditHomepage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFavoritesEditHomepage;
            }
        }
        
        public string StrFDFReturnStatus
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFDFReturnStatus;
            }
        }
        
        /// <summary>
        /// The StrFeature entries continue to the end of the class in the same pattern. A name such
        /// as StrFeature3D is a valid identifier because the digit is not its first character.
        /// </summary>
        public string StrFeature3D
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeature3D;
            }
        }
        
        public string StrFeatureAcroforms
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAcroforms;
            }
        }
        
        public string StrFeatureActualSize
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureActualSize;
            }
        }
        
        public string StrFeatureAddBookmark
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddBookmark;
            }
        }
        
        public string StrFeatureAddControlPoint
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddControlPoint;
            }
        }
        
        public string StrFeatureAddNote
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddNote;
            }
        }
        
        public string StrFeatureAddRadioButton
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddRadioButton;
            }
        }
        
        public string StrFeatureAddTextBox
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddTextBox;
            }
        }
        
        public string StrFeatureAddToLegend
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddToLegend;
            }
        }
        
        public string StrFeatureAddToOpenSessionOfStudio
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddToOpenSessionOfStudio;
            }
        }
        
        public string StrFeatureAddToToolChest
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAddToToolChest;
            }
        }
        
        public string StrFeatureAdministrator
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAdministrator;
            }
        }
        
        public string StrFeatureAlignDistributeHorizontally
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAlignDistributeHorizontally;
            }
        }
        
        public string StrFeatureAlignDistributeVertically
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAlignDistributeVertically;
            }
        }
        
        public string StrFeatureAlwaysOnTop
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAlwaysOnTop;
            }
        }
        
        public string StrFeatureAppClosedFilesOpen
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAppClosedFilesOpen;
            }
        }
        
        public string StrFeatureApplyRedactions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureApplyRedactions;
            }
        }
        
        public string StrFeatureApplyStamp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureApplyStamp;
            }
        }
        
        /// <summary>
        /// StrFeatureApplytoAllPages has a lowercase t where its neighbours capitalise each word.
        /// The Resources member has the same casing, and callers must match it exactly.
        /// </summary>
        public string StrFeatureApplytoAllPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureApplytoAllPages;
            }
        }
        
        public string StrFeatureApplyToPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureApplyToPages;
            }
        }
        
        public string StrFeatureApplyToSelectedPages
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureApplyToSelectedPages;
            }
        }
        
        public string StrFeatureArrow
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureArrow;
            }
        }
        
        public string StrFeatureAttach
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAttach;
            }
        }
        
        public string StrFeatureAutoCreate
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAutoCreate;
            }
        }
        
        public string StrFeatureAutoHideTabs
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAutoHideTabs;
            }
        }
        
        public string StrFeatureAutoHidePanelAccess
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureAutoHidePanelAccess;
            }
        }
        
        /// <summary>
        /// The Batch entries read their members the same way as every other property here. They
        /// have no link to one another beyond the shared prefix in their names.
        /// </summary>
        public string StrFeatureBatchCropAndPageSetup
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchCropAndPageSetup;
            }
        }
        
        public string StrFeatureBatchFlattenMarkups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchFlattenMarkups;
            }
        }
        
        /// <summary>
        /// To add another entry in this pattern, add the Resources member first, because a getter
        /// naming a member that does not exist will not compile.
        /// </summary>
        public string StrFeatureBatchHeaderAndFooters
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrFeatureBatchHeaderAndFooters;
            }
        }
    }
}
