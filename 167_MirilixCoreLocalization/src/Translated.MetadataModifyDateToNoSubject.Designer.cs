namespace Mirilix.Core.Localization
{
    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public sealed partial class Translated {
        public string StrMetadataModifyDateMismatch
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMetadataModifyDateMismatch;
            }
        }
        
        public string StrMetadataProducerMismatch
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMetadataProducerMismatch;
            }
        }
        
        public string StrMetadataSubjectMismatch
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMetadataSubjectMismatch;
            }
        }
        
        public string StrMetadataTitleMismatch
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMetadataTitleMismatch;
            }
        }
        
        public string StrMethodColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMethodColon;
            }
        }
        
        public string StrMetric
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMetric;
            }
        }
        
        public string StrMiddleAlignment
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMiddleAlignment;
            }
        }
        
        public string StrMigrated
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigrated;
            }
        }
        
        public string StrMigratedX
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigratedX;
            }
        }
        
        public string StrMigrateTypewrittenText
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigrateTypewrittenText;
            }
        }
        
        public string StrMigrating
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigrating;
            }
        }
        
        public string StrMigratingTypewrittenText
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigratingTypewrittenText;
            }
        }
        
        public string StrMigratingTypewrittenTextWillAttemptMatchMarkups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigratingTypewrittenTextWillAttemptMatchMarkups;
            }
        }
        
        public string StrMigratingXofYFilesInProjectZ
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigratingXofYFilesInProjectZ;
            }
        }
        
        public string StrMigrationComplete
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigrationComplete;
            }
        }
        
        public string StrMigrationSkipped
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigrationSkipped;
            }
        }
        
        public string StrMigrationStatusFormatted
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMigrationStatusFormatted;
            }
        }
        
        public string StrMillimeters
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMillimeters;
            }
        }
        
        public string StrMillimeters1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMillimeters1;
            }
        }
        
        public string StrMinColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinColon;
            }
        }
        
        public string StrMinimize
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinimize;
            }
        }
        
        public string StrMinimizeFileSize
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinimizeFileSize;
            }
        }
        
        public string StrMinimum
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinimum;
            }
        }
        
        public string StrMinimumColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinimumColon;
            }
        }
        
        public string StrMinimum1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinimum1;
            }
        }
        
        public string StrMinor
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinor;
            }
        }
        
        public string StrMinus
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinus;
            }
        }
        
        public string StrMinutes
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMinutes;
            }
        }
        
        public string StrMiscellaneous
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMiscellaneous;
            }
        }
        
        public string StrMiscSettings
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMiscSettings;
            }
        }
        
        public string StrMissing
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMissing;
            }
        }
        
        public string StrMissingBBPrtMon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMissingBBPrtMon;
            }
        }
        
        public string StrMissingMediaFeaturePack
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMissingMediaFeaturePack;
            }
        }
        
        public string StrMissingUsernameOrComputerNameInToolSetLock
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMissingUsernameOrComputerNameInToolSetLock;
            }
        }
        
        public string StrMmmDYyyy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMmmDYyyy;
            }
        }
        
        public string StrMmmmDYyyy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMmmmDYyyy;
            }
        }
        
        public string StrMmmmyy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMmmmyy;
            }
        }
        
        public string StrMmmmyyyy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMmmmyyyy;
            }
        }
        
        public string StrMmmyy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMmmyy;
            }
        }
        
        public string StrMmmyyyy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMmmyyyy;
            }
        }
        
        public string StrModeColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModeColon;
            }
        }
        
        public string StrModel
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModel;
            }
        }
        
        public string StrModelColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModelColon;
            }
        }
        
        public string StrModelsColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModelsColon;
            }
        }
        
        public string StrModerate
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModerate;
            }
        }
        
        public string StrModified
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModified;
            }
        }
        
        public string StrModifiedBy
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifiedBy;
            }
        }
        
        public string StrModifiedColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifiedColon;
            }
        }
        
        public string StrModifiedDateColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifiedDateColon;
            }
        }
        
        public string StrModifiedYgjqp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifiedYgjqp;
            }
        }
        
        public string StrModify
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModify;
            }
        }
        
        public string StrModifyAmpEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyAmpEllipsis;
            }
        }
        
        public string StrModifyColors
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyColors;
            }
        }
        
        public string StrModifyColumn
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyColumn;
            }
        }
        
        public string StrModifyCustomWord
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyCustomWord;
            }
        }
        
        public string StrModifyDate
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyDate;
            }
        }
        
        public string StrModifyEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyEllipsis;
            }
        }
        
        public string StrModifyEmailAddress
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyEmailAddress;
            }
        }
        
        public string StrModifyEntry
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyEntry;
            }
        }
        
        public string StrModifySet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifySet;
            }
        }
        
        public string StrModifyToolbar
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyToolbar;
            }
        }
        
        public string StrModifyToolSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyToolSet;
            }
        }
        
        public string StrModifyViewport
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrModifyViewport;
            }
        }
        
        public string StrMomentarilyHideMarkups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMomentarilyHideMarkups;
            }
        }
        
        public string StrMonday
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonday;
            }
        }
        
        public string StrMonochrome
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonochrome;
            }
        }
        
        public string StrMonochrome1Bit
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonochrome1Bit;
            }
        }
        
        public string StrMonochrome1bit_1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonochrome1bit_1;
            }
        }
        
        public string StrMonochromeTIFFCompressColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonochromeTIFFCompressColon;
            }
        }
        
        public string StrMonth
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonth;
            }
        }
        
        public string StrMonthFullName
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonthFullName;
            }
        }
        
        public string StrMonthThreeLetter
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonthThreeLetter;
            }
        }
        
        public string StrMonthTwoDigit
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMonthTwoDigit;
            }
        }
        
        public string StrMore
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMore;
            }
        }
        
        public string StrMoreLayersColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMoreLayersColon;
            }
        }
        
        public string StrMostAccessed
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMostAccessed;
            }
        }
        
        public string StrMouseCursorColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMouseCursorColon;
            }
        }
        
        public string StrMouseWheel
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMouseWheel;
            }
        }
        
        public string StrMove
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMove;
            }
        }
        
        public string StrMoveCheckedItemsTheTop
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMoveCheckedItemsTheTop;
            }
        }
        
        public string StrMoveDown
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMoveDown;
            }
        }
        
        public string StrMoveMarkups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMoveMarkups;
            }
        }
        
        public string StrMoveSpaces
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMoveSpaces;
            }
        }
        
        public string StrMoveUp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMoveUp;
            }
        }
        
        public string StrMovingX
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMovingX;
            }
        }
        
        public string StrMsgAutoCompleteWordAlreadyDefined
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMsgAutoCompleteWordAlreadyDefined;
            }
        }
        
        public string StrMultiline
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultiline;
            }
        }
        
        public string StrMultiline1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultiline1;
            }
        }
        
        public string StrMultilineText
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultilineText;
            }
        }
        
        public string StrMultipleFilesFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultipleFilesFound;
            }
        }
        
        public string StrMultipleFoldersSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultipleFoldersSelected;
            }
        }
        
        public string StrMultipleLayerProperties
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultipleLayerProperties;
            }
        }
        
        public string StrMultipleProperties
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultipleProperties;
            }
        }
        
        public string StrMultipleSelection
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultipleSelection;
            }
        }
        
        public string StrMultipleSelection1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMultipleSelection1;
            }
        }
        
        public string StrMustSaveDocument
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMustSaveDocument;
            }
        }
        
        public string StrMyProjects
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMyProjects;
            }
        }
        
        public string StrMySessions
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMySessions;
            }
        }
        
        public string StrMyTools
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrMyTools;
            }
        }
        
        public string StrNA
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNA;
            }
        }
        
        public string StrName
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrName;
            }
        }
        
        public string StrNameColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNameColon;
            }
        }
        
        public string StrNameType
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNameType;
            }
        }
        
        public string StrNAMEVALUE
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNAMEVALUE;
            }
        }
        
        public string StrNative
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNative;
            }
        }
        
        public string StrNavigationBarLeft
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNavigationBarLeft;
            }
        }
        
        public string StrNavigationBarMiddle
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNavigationBarMiddle;
            }
        }
        
        public string StrNavigationBarRight
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNavigationBarRight;
            }
        }
        
        public string StrNegativeStyleColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNegativeStyleColon;
            }
        }
        
        public string StrNetConfig
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNetConfig;
            }
        }
        
        public string StrNetwork
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNetwork;
            }
        }
        
        public string StrNever
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNever;
            }
        }
        
        public string StrNeverRaster
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNeverRaster;
            }
        }
        
        public string strNew
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.strNew;
            }
        }
        
        public string StrNew3DPDF
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNew3DPDF;
            }
        }
        
        public string StrNewBatch
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewBatch;
            }
        }
        
        public string StrNewBatchAmpEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewBatchAmpEllipsis;
            }
        }
        
        public string StrNewBatchEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewBatchEllipsis;
            }
        }
        
        public string StrNewBatchSearch
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewBatchSearch;
            }
        }
        
        public string StrNewCategory
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCategory;
            }
        }
        
        public string StrNewConfiguration
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewConfiguration;
            }
        }
        
        public string StrNewCopyCurrentPage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCopyCurrentPage;
            }
        }
        
        public string StrNewCopyFileSuffixColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCopyFileSuffixColon;
            }
        }
        
        public string StrNewCopyOfDocumentA
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCopyOfDocumentA;
            }
        }
        
        public string StrNewCopyOfDocumentB
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCopyOfDocumentB;
            }
        }
        
        public string StrNewCopyRevisedPage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCopyRevisedPage;
            }
        }
        
        public string StrNewCustom
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCustom;
            }
        }
        
        public string StrNewCustomWord
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewCustomWord;
            }
        }
        
        public string StrNewDigitalID
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewDigitalID;
            }
        }
        
        public string StrNewEditorNotifiedByEmail
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewEditorNotifiedByEmail;
            }
        }
        
        public string StrNewEditorNotifiedByEmailAndChat
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewEditorNotifiedByEmailAndChat;
            }
        }
        
        public string StrNewEditorMustBeOnRecentRevu
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewEditorMustBeOnRecentRevu;
            }
        }
        
        public string StrNewEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewEllipsis;
            }
        }
        
        public string StrNewEmailTemplateEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewEmailTemplateEllipsis;
            }
        }
        
        public string StrNewEntryValue
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewEntryValue;
            }
        }
        
        public string StrNewField
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewField;
            }
        }
        
        public string StrNewFolder
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewFolder;
            }
        }
        
        public string StrNewInRevuX
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewInRevuX;
            }
        }
        
        public string StrNewJob
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewJob;
            }
        }
        
        public string StrNewLayer
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewLayer;
            }
        }
        
        public string StrNewLayerConfiguration
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewLayerConfiguration;
            }
        }
        
        public string StrNewLayerGroup
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewLayerGroup;
            }
        }
        
        public string StrNewOutputFileEllipsis
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewOutputFileEllipsis;
            }
        }
        
        public string StrNewPackage
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewPackage;
            }
        }
        
        public string StrNewParagraph
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewParagraph;
            }
        }
        
        public string StrNewPasswordColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewPasswordColon;
            }
        }
        
        public string StrNewPattern
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewPattern;
            }
        }
        
        public string StrNewProject
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewProject;
            }
        }
        
        public string StrNewRevisionColonSpace
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewRevisionColonSpace;
            }
        }
        
        public string StrNewServer
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewServer;
            }
        }
        
        public string StrNewSession
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewSession;
            }
        }
        
        public string StrNewSet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.strNewSet;
            }
        }
        
        public string StrNewsUpdatesCurrentlyUnavailable
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewsUpdatesCurrentlyUnavailable;
            }
        }
        
        public string StrNewTab
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewTab;
            }
        }
        
        public string StrNewTabInFront
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewTabInFront;
            }
        }
        
        public string StrNewToolbar
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewToolbar;
            }
        }
        
        public string StrNewValueMsg
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewValueMsg;
            }
        }
        
        public string StrNewVersionFoundQuestion
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewVersionFoundQuestion;
            }
        }
        
        public string StrNewView
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNewView;
            }
        }
        
        public string StrNext
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNext;
            }
        }
        
        public string StrNext1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNext1;
            }
        }
        
        public string StrNextAmp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNextAmp;
            }
        }
        
        public string StrNextWeeks
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNextWeeks;
            }
        }
        
        public string StrNHyperlinksWereCreated
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNHyperlinksWereCreated;
            }
        }
        
        public string StrNight
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNight;
            }
        }
        
        public string StrNine
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNine;
            }
        }
        
        public string StrNo
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNo;
            }
        }
        
        public string StrNoActiveProfileSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoActiveProfileSelected;
            }
        }
        
        public string StrNoAmp
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoAmp;
            }
        }
        
        public string StrNoAsZero
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoAsZero;
            }
        }
        
        public string StrNoChange
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoChange;
            }
        }
        
        public string StrNoChangesAllowed
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoChangesAllowed;
            }
        }
        
        public string StrNoChangesAllowed1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoChangesAllowed1;
            }
        }
        
        public string StrNodeVisibility
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNodeVisibility;
            }
        }
        
        public string StrNoDocumentsUploadedYet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoDocumentsUploadedYet;
            }
        }
        
        public string StrNoDrawingsUploadedYet
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoDrawingsUploadedYet;
            }
        }
        
        public string StrNoExistingLayerSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoExistingLayerSelected;
            }
        }
        
        public string StrNoFilter
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoFilter;
            }
        }
        
        public string StrNoFormFieldsDetected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoFormFieldsDetected;
            }
        }
        
        public string StrNoGroups
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoGroups;
            }
        }
        
        public string StrNoHatchSetFileLocationSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoHatchSetFileLocationSelected;
            }
        }
        
        public string StrNoHatchSetTitleSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoHatchSetTitleSelected;
            }
        }
        
        public string StrNoHyperlinksWereFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoHyperlinksWereFound;
            }
        }
        
        public string StrNoLayerName
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoLayerName;
            }
        }
        
        public string StrNoLights1
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoLights1;
            }
        }
        
        public string StrNoLineSetFileLocationSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoLineSetFileLocationSelected;
            }
        }
        
        public string StrNoLineSetTitleSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoLineSetTitleSelected;
            }
        }
        
        public string StrNoLower
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoLower;
            }
        }
        
        public string StrNoMargin
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoMargin;
            }
        }
        
        public string Strnone
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.Strnone;
            }
        }
        
        public string StrNone8
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNone8;
            }
        }
        
        public string StrNoneFeminineForm
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoneFeminineForm;
            }
        }
        
        public string StrNoNotifications
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoNotifications;
            }
        }
        
        public string StrNonZero
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNonZero;
            }
        }
        
        public string strNoObjectsSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.strNoObjectsSelected;
            }
        }
        
        public string StrNoOverwrite
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoOverwrite;
            }
        }
        
        public string StrNoPendingActivity
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoPendingActivity;
            }
        }
        
        public string StrNoResultsFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoResultsFound;
            }
        }
        
        public string StrNormal
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNormal;
            }
        }
        
        public string StrNormalColon
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNormalColon;
            }
        }
        
        public string StrNormalSize
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNormalSize;
            }
        }
        
        public string StrNoScale
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoScale;
            }
        }
        
        public string StrNoSecurity
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoSecurity;
            }
        }
        
        public string StrNoSelectionCriteria
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoSelectionCriteria;
            }
        }
        
        public string StrNoStampsFound
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoStampsFound;
            }
        }
        
        public string StrNoStructureFileLocationSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoStructureFileLocationSelected;
            }
        }
        
        public string StrNoStructureTitleSelected
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoStructureTitleSelected;
            }
        }
        
        public string StrNoSubject
        {
            get
            {
                return Mirilix.Core.Localization.Properties.Translated.Resources.StrNoSubject;
            }
        }
    }
}
