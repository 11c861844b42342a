/*
 * Exposes localized interface text as read-only instance properties of Translated, one property
 * per resource key. Every getter here forwards to the member of Properties.Translated.Resources
 * that has the identical name and returns that value unchanged. Nothing is cached, formatted or
 * given a fallback, so a caller sees whatever that member yields at the moment of the read. The
 * properties share no state and need no call order, so any of them can be read at any time on any
 * instance. The keys fall into families by prefix: buttons, check boxes, colour settings, column
 * headers and numbered combo-box items.
 */
namespace Mirilix.Plugin.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Button captions start here and run through ButtonWindow. The getter runs again on every
        /// read, so two reads of this property perform two lookups. A caller that needs one stable
        /// string across a longer operation should keep the returned value rather than read the
        /// property again.
        /// </summary>
        public string ButtonPageSizesRefresh
        {
            get
            {
                return Properties.Translated.Resources.ButtonPageSizesRefresh;
            }
        }

        /// <summary>
        /// The property name and the Resources member it reads are matched by hand. Renaming only
        /// the property leaves the key as it was. Renaming only the Resources member stops this
        /// reference from compiling, so a rename must be made on both sides together.
        /// </summary>
        public string ButtonPauseContinue
        {
            get
            {
                return Properties.Translated.Resources.ButtonPauseContinue;
            }
        }

        public string ButtonProjectsFolderBrowse
        {
            get
            {
                return Properties.Translated.Resources.ButtonProjectsFolderBrowse;
            }
        }

        public string ButtonRegister
        {
            get
            {
                return Properties.Translated.Resources.ButtonRegister;
            }
        }

        public string ButtonReinstallPrinter
        {
            get
            {
                return Properties.Translated.Resources.ButtonReinstallPrinter;
            }
        }

        public string ButtonResetLineWeights
        {
            get
            {
                return Properties.Translated.Resources.ButtonResetLineWeights;
            }
        }

        /// <summary>
        /// ButtonSaveGlobal and ButtonSaveTemplate are separate keys. Changing or translating one
        /// has no effect on the other, even if both hold similar text.
        /// </summary>
        public string ButtonSaveGlobal
        {
            get
            {
                return Properties.Translated.Resources.ButtonSaveGlobal;
            }
        }

        public string ButtonSaveTemplate
        {
            get
            {
                return Properties.Translated.Resources.ButtonSaveTemplate;
            }
        }

        public string ButtonSelect
        {
            get
            {
                return Properties.Translated.Resources.ButtonSelect;
            }
        }

        public string ButtonSelectViewsSheets
        {
            get
            {
                return Properties.Translated.Resources.ButtonSelectViewsSheets;
            }
        }

        public string ButtonSetDefault
        {
            get
            {
                return Properties.Translated.Resources.ButtonSetDefault;
            }
        }

        public string ButtonSetFolder
        {
            get
            {
                return Properties.Translated.Resources.ButtonSetFolder;
            }
        }

        /// <summary>
        /// The member is resolved by its exact spelling, including the abbreviated part, so this
        /// name must match the Resources member character for character.
        /// </summary>
        public string ButtonSetPtrConfigLoc
        {
            get
            {
                return Properties.Translated.Resources.ButtonSetPtrConfigLoc;
            }
        }

        /// <summary>
        /// The part after the underscore belongs to the member name and is not a parameter. Callers
        /// must use the full name with its suffix to reach this particular start-button text.
        /// </summary>
        public string ButtonStart_FailedToConvertDialog
        {
            get
            {
                return Properties.Translated.Resources.ButtonStart_FailedToConvertDialog;
            }
        }

        /// <summary>
        /// No null check or default value is applied here. If the Resources member yields null,
        /// callers of this property receive null as well and must handle it themselves.
        /// </summary>
        public string ButtonStop
        {
            get
            {
                return Properties.Translated.Resources.ButtonStop;
            }
        }

        public string ButtonWindow
        {
            get
            {
                return Properties.Translated.Resources.ButtonWindow;
            }
        }

        /// <summary>
        /// This key uses a menu-item prefix rather than a control-type prefix. It is still read
        /// from the same Resources class in the same way as its neighbours.
        /// </summary>
        public string ByTypeToolStripMenuItem
        {
            get
            {
                return Properties.Translated.Resources.ByTypeToolStripMenuItem;
            }
        }

        /// <summary>
        /// The string is passed through exactly as stored. This class does no formatting or
        /// substitution, so any further shaping of the message is left to the caller.
        /// </summary>
        public string CannotCreatePDFA
        {
            get
            {
                return Properties.Translated.Resources.CannotCreatePDFA;
            }
        }

        /// <summary>
        /// This caption is a standalone key and has no paired check-box or button entry in this
        /// class.
        /// </summary>
        public string CaptionUnprotect
        {
            get
            {
                return Properties.Translated.Resources.CaptionUnprotect;
            }
        }

        /// <summary>
        /// Check-box captions begin here and form the longest run, ending at CheckBoxZip. Most
        /// entries are in alphabetical order, so a new check-box key is easiest to find later if it
        /// is inserted at its alphabetical place.
        /// </summary>
        public string CheckBoxAbsolutePages
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAbsolutePages;
            }
        }

        /// <summary>
        /// CheckBoxAllowChanges is a separate key from the ComboBoxAllowChangesItems family further
        /// down. Editing one does not change the other.
        /// </summary>
        public string CheckBoxAllowChanges
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAllowChanges;
            }
        }

        public string CheckBoxAllowPrinting
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAllowPrinting;
            }
        }

        public string CheckBoxAllSheetsAddViews
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAllSheetsAddViews;
            }
        }

        public string CheckBoxAlphabeticalOrder
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAlphabeticalOrder;
            }
        }

        /// <summary>
        /// This is one of three page-size family captions, together with CheckBoxArchPageSizes and
        /// CheckBoxISOPageSizes. Each is its own key, so each one is translated and changed
        /// independently.
        /// </summary>
        public string CheckBoxAnsiPageSizes
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAnsiPageSizes;
            }
        }

        public string CheckBoxArchPageSizes
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxArchPageSizes;
            }
        }

        public string CheckBoxAutoCheckoutSP
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAutoCheckoutSP;
            }
        }

        /// <summary>
        /// This entry sits among the A-prefixed check-box keys rather than at its alphabetical
        /// place. A search by position will not find it next to the other Use-prefixed keys further
        /// down.
        /// </summary>
        public string CheckBoxUseMicrosoftPDF
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxUseMicrosoftPDF;
            }
        }

        public string CheckBoxAutoSort
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxAutoSort;
            }
        }

        public string CheckBoxBinding
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxBinding;
            }
        }

        /// <summary>
        /// CheckBoxBookmarks, CheckBoxBookmarksHeadings, CheckBoxEnableBookmarks,
        /// CheckBoxFileNameBookmarks and CheckBoxWordBookmarks are five distinct keys. The shared
        /// word in their names does not link their values in any way.
        /// </summary>
        public string CheckBoxBookmarks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxBookmarks;
            }
        }

        public string CheckBoxBookmarksHeadings
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxBookmarksHeadings;
            }
        }

        public string CheckBoxCenterThePlot
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxCenterThePlot;
            }
        }

        public string CheckBoxCombineAdjacentImages
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxCombineAdjacentImages;
            }
        }

        public string CheckBoxConfigurationSpecific
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxConfigurationSpecific;
            }
        }

        public string CheckBoxConvertDraftQualityViews
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxConvertDraftQualityViews;
            }
        }

        /// <summary>
        /// The Excel, PowerPoint and Word converter captions are three independent keys. Adding a
        /// further converter caption needs both a new Resources member and a matching property
        /// here.
        /// </summary>
        public string CheckBoxConverterExcel
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxConverterExcel;
            }
        }

        public string CheckBoxConverterPowerPoint
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxConverterPowerPoint;
            }
        }

        public string CheckBoxConverterWord
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxConverterWord;
            }
        }

        public string CheckBoxCopy
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxCopy;
            }
        }

        public string CheckBoxCopyForAccess
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxCopyForAccess;
            }
        }

        /// <summary>
        /// The assembly, drawing and part default captions are separate keys, one per member.
        /// Nothing here derives one from another.
        /// </summary>
        public string CheckBoxDefaultAssembly
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDefaultAssembly;
            }
        }

        public string CheckBoxDefaultDrawing
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDefaultDrawing;
            }
        }

        public string CheckBoxDefaultPart
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDefaultPart;
            }
        }

        /// <summary>
        /// CheckBoxDeleteTargetPS, CheckBoxDeleteTempFiles,
        /// CheckBoxDeleteTemporaryPostscriptFiles_BatchOptionsForm and CheckBoxDeleteTempPS each
        /// read their own key. Changing the text of one leaves the other three as they were.
        /// </summary>
        public string CheckBoxDeleteTargetPS
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDeleteTargetPS;
            }
        }

        public string CheckBoxDeleteTempFiles
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDeleteTempFiles;
            }
        }

        /// <summary>
        /// The underscore suffix is part of the member name. It keeps this key distinct from
        /// CheckBoxDeleteTempPS and CheckBoxDeleteTempFiles, so callers must use the full name.
        /// </summary>
        public string CheckBoxDeleteTemporaryPostscriptFiles_BatchOptionsForm
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDeleteTemporaryPostscriptFiles_BatchOptionsForm;
            }
        }

        public string CheckBoxDeleteTempPS
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDeleteTempPS;
            }
        }

        public string CheckBoxDescending
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDescending;
            }
        }

        public string CheckBoxDraftQuality
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxDraftQuality;
            }
        }

        /// <summary>
        /// The four Enable-prefixed captions that follow read four separate keys. They share
        /// nothing beyond the prefix.
        /// </summary>
        public string CheckBoxEnableBookmarks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxEnableBookmarks;
            }
        }

        public string CheckBoxEnableGlobalBookmarkOptions
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxEnableGlobalBookmarkOptions;
            }
        }

        public string CheckBoxEnableGlobalSettings
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxEnableGlobalSettings;
            }
        }

        public string CheckBoxEnablePermissions
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxEnablePermissions;
            }
        }

        /// <summary>
        /// The upper-case part of this name is kept exactly as it appears in Resources. Member
        /// lookup is case-sensitive, so changing its case on only one side breaks the reference.
        /// </summary>
        public string CheckBoxExcludeATTDEF
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxExcludeATTDEF;
            }
        }

        public string CheckBoxExportAdv3DViews
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxExportAdv3DViews;
            }
        }

        public string CheckBoxExportLinkedModels
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxExportLinkedModels;
            }
        }

        public string CheckBoxExportPolyLines
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxExportPolyLines;
            }
        }

        public string CheckBoxExportProperties
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxExportProperties;
            }
        }

        public string CheckBoxExportTags
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxExportTags;
            }
        }

        /// <summary>
        /// CheckBoxFileName and CheckBoxFileNameBookmarks are separate keys, even though one name
        /// is a prefix of the other.
        /// </summary>
        public string CheckBoxFileName
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxFileName;
            }
        }

        public string CheckBoxFileNameBookmarks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxFileNameBookmarks;
            }
        }

        public string CheckBoxFitToPage
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxFitToPage;
            }
        }

        public string CheckBoxFormatHiddenParagraphs
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxFormatHiddenParagraphs;
            }
        }

        public string CheckBoxFormFields
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxFormFields;
            }
        }

        public string CheckBoxFrameSlides
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxFrameSlides;
            }
        }

        public string CheckBoxGridlines
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxGridlines;
            }
        }

        public string CheckBoxHidden
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxHidden;
            }
        }

        /// <summary>
        /// The five Hide-prefixed captions that follow each map one-to-one to a key with the same
        /// name.
        /// </summary>
        public string CheckBoxHideCropBoundaries
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxHideCropBoundaries;
            }
        }

        public string CheckBoxHideObjects
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxHideObjects;
            }
        }

        public string CheckBoxHideRefWorkPlanes
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxHideRefWorkPlanes;
            }
        }

        public string CheckBoxHideScopeBoxes
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxHideScopeBoxes;
            }
        }

        public string CheckBoxHideUnreferencedViewTags
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxHideUnreferencedViewTags;
            }
        }

        public string CheckBoxHyperlinks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxHyperlinks;
            }
        }

        /// <summary>
        /// The Include-prefixed captions run from here through CheckBoxIncludeSheetPrefix. Each one
        /// reads only its own key.
        /// </summary>
        public string CheckBoxIncludeComments
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxIncludeComments;
            }
        }

        public string CheckBoxIncludeFileExtension
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxIncludeFileExtension;
            }
        }

        public string CheckBoxIncludeModel
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxIncludeModel;
            }
        }

        public string CheckBoxIncludePageNumbers
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxIncludePageNumbers;
            }
        }

        public string CheckBoxIncludePlot
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxIncludePlot;
            }
        }

        public string CheckBoxIncludeSheetPrefix
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxIncludeSheetPrefix;
            }
        }

        /// <summary>
        /// This is the third page-size family caption, after the ANSI and Arch entries above. It is
        /// a separate key from both of them.
        /// </summary>
        public string CheckBoxISOPageSizes
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxISOPageSizes;
            }
        }

        public string CheckBoxOnePDFPerPage
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxOnePDFPerPage;
            }
        }

        /// <summary>
        /// CheckBoxOpenInViewer, the StrOpenFileInViewer entry below and
        /// CheckBoxViewResultsInPDFReader are three different keys. Editing one does not update the
        /// others.
        /// </summary>
        public string CheckBoxOpenInViewer
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxOpenInViewer;
            }
        }

        /// <summary>
        /// This key uses a Str prefix rather than CheckBox, yet it is read in the same way. Callers
        /// must use the exact name, because no CheckBox-prefixed variant of it exists in this
        /// class.
        /// </summary>
        public string StrOpenFileInViewer
        {
            get
            {
                return Properties.Translated.Resources.StrOpenFileInViewer;
            }
        }


        /// <summary>
        /// This is another bookmark-related caption. It has its own key and is separate from the
        /// bookmark check boxes above.
        /// </summary>
        public string CheckBoxOpenReaderWithBookmarks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxOpenReaderWithBookmarks;
            }
        }

        public string CheckBoxOverrideOutput
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxOverrideOutput;
            }
        }

        /// <summary>
        /// The Plot-prefixed captions run from here through CheckBoxPlotWithPlotStyles, and each is
        /// looked up separately on every read.
        /// </summary>
        public string CheckBoxPlotObjectLineweights
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxPlotObjectLineweights;
            }
        }

        public string CheckBoxPlotPaperspaceLast
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxPlotPaperspaceLast;
            }
        }

        public string CheckBoxPlotTransparency
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxPlotTransparency;
            }
        }

        public string CheckBoxPlotWithPlotStyles
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxPlotWithPlotStyles;
            }
        }

        public string CheckBoxPrintWindow
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxPrintWindow;
            }
        }

        public string CheckBoxProcessWipeoutsTextmasksOLEObj
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxProcessWipeoutsTextmasksOLEObj;
            }
        }

        /// <summary>
        /// CheckBoxPromptAtCreation and CheckBoxPromptFileName are distinct keys that share only
        /// the prefix.
        /// </summary>
        public string CheckBoxPromptAtCreation
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxPromptAtCreation;
            }
        }

        public string CheckBoxPromptFileName
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxPromptFileName;
            }
        }

        public string CheckBoxRelativeLinks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxRelativeLinks;
            }
        }

        /// <summary>
        /// The three Remove-prefixed captions map to three separate keys. Their values are never
        /// combined here.
        /// </summary>
        public string CheckBoxRemoveClipping
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxRemoveClipping;
            }
        }

        public string CheckBoxRemoveSolidColorImages
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxRemoveSolidColorImages;
            }
        }

        public string CheckBoxRemoveTextClipping
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxRemoveTextClipping;
            }
        }

        public string CheckBoxReplaceAll
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxReplaceAll;
            }
        }

        public string CheckBoxReplaceHalftoneWithThinLines
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxReplaceHalftoneWithThinLines;
            }
        }

        /// <summary>
        /// CheckBoxRequireOpenPassword and CheckBoxRequiresAuthentication differ in spelling as
        /// well as meaning. Each property must be kept matched to its own exact Resources name.
        /// </summary>
        public string CheckBoxRequireOpenPassword
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxRequireOpenPassword;
            }
        }

        public string CheckBoxRequiresAuthentication
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxRequiresAuthentication;
            }
        }

        /// <summary>
        /// CheckBoxScaleLineweights and CheckBoxScaleToFit are separate keys. CheckBoxFitToPage
        /// above is a third, unrelated key.
        /// </summary>
        public string CheckBoxScaleLineweights
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxScaleLineweights;
            }
        }

        public string CheckBoxScaleToFit
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxScaleToFit;
            }
        }

        public string CheckBoxSheetNameAsPageLabel
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxSheetNameAsPageLabel;
            }
        }

        public string CheckBoxSheetNumberOnly
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxSheetNumberOnly;
            }
        }

        /// <summary>
        /// The four Show-prefixed captions that follow are independent lookups, one per key.
        /// </summary>
        public string CheckBoxShowComplete
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxShowComplete;
            }
        }

        public string CheckBoxShowOnNew
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxShowOnNew;
            }
        }

        public string CheckBoxShowOverwrite
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxShowOverwrite;
            }
        }

        public string CheckBoxShowStartup
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxShowStartup;
            }
        }

        /// <summary>
        /// The name is used exactly as it stands in Resources, including its upper-case letters.
        /// </summary>
        public string CheckBoxSHXText
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxSHXText;
            }
        }

        public string CheckBoxSilentProcessing
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxSilentProcessing;
            }
        }

        public string CheckBoxSimplifyPaths
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxSimplifyPaths;
            }
        }

        public string CheckBoxSingleDigest
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxSingleDigest;
            }
        }

        public string CheckBoxSourceIncludeDir
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxSourceIncludeDir;
            }
        }

        public string CheckBoxStaplerContextMenu
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxStaplerContextMenu;
            }
        }

        public string CheckBoxStriped
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxStriped;
            }
        }

        /// <summary>
        /// The Transfer-prefixed captions run from here through CheckBoxTransferProperties.
        /// CheckBoxTransferProperties and CheckBoxTransferCustProps are two distinct keys, as are
        /// CheckBoxTransferHyperlinks and CheckBoxTransferHyperlinkBookmarks.
        /// </summary>
        public string CheckBoxTransferBlockAttributeData
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxTransferBlockAttributeData;
            }
        }

        public string CheckBoxTransferBookmarks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxTransferBookmarks;
            }
        }

        public string CheckBoxTransferCustProps
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxTransferCustProps;
            }
        }

        public string CheckBoxTransferHyperlinkBookmarks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxTransferHyperlinkBookmarks;
            }
        }

        public string CheckBoxTransferHyperlinks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxTransferHyperlinks;
            }
        }

        public string CheckBoxTransferProperties
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxTransferProperties;
            }
        }

        public string CheckBoxUseDefaultTemplateForAll
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxUseDefaultTemplateForAll;
            }
        }

        /// <summary>
        /// The part after the underscore belongs to the member name. Callers must include it to
        /// reach this layout-name caption.
        /// </summary>
        public string CheckBoxUseLayoutName_AcadConversionSettingsTab
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxUseLayoutName_AcadConversionSettingsTab;
            }
        }

        public string CheckBoxUseSectionBox
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxUseSectionBox;
            }
        }

        public string CheckBoxUseSourceFolderTree
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxUseSourceFolderTree;
            }
        }

        public string CheckBoxUseStandardMargins
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxUseStandardMargins;
            }
        }

        public string CheckBoxViewLinksInBlue
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxViewLinksInBlue;
            }
        }

        public string CheckBoxViewResultsInPDFReader
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxViewResultsInPDFReader;
            }
        }

        public string CheckBoxWipeouts
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxWipeouts;
            }
        }

        public string CheckBoxWordBookmarks
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxWordBookmarks;
            }
        }

        /// <summary>
        /// This is the last entry in the CheckBox-prefixed run. A new check-box key placed in
        /// alphabetical order would go before it.
        /// </summary>
        public string CheckBoxZip
        {
            get
            {
                return Properties.Translated.Resources.CheckBoxZip;
            }
        }

        /// <summary>
        /// This key and the two that follow use a Check prefix without Box. Callers must use these
        /// exact names, because no CheckBox-prefixed variants of them exist in this class.
        /// </summary>
        public string CheckIncludeRoomAreaMeasurements
        {
            get
            {
                return Properties.Translated.Resources.CheckIncludeRoomAreaMeasurements;
            }
        }

        public string CheckRoomsToSpaces
        {
            get
            {
                return Properties.Translated.Resources.CheckRoomsToSpaces;
            }
        }

        public string CheckSubtractOpenings
        {
            get
            {
                return Properties.Translated.Resources.CheckSubtractOpenings;
            }
        }

        /// <summary>
        /// ColorDepthDesc16Color and ColorDepthDesc256Color are separate from ColorSetting16 and
        /// ColorSetting256 below. The two pairs read different keys even though their numbers
        /// match.
        /// </summary>
        public string ColorDepthDesc16Color
        {
            get
            {
                return Properties.Translated.Resources.ColorDepthDesc16Color;
            }
        }

        public string ColorDepthDesc256Color
        {
            get
            {
                return Properties.Translated.Resources.ColorDepthDesc256Color;
            }
        }

        /// <summary>
        /// The colour-setting family has six members: the unsuffixed ColorSetting plus the 16, 256,
        /// Gray, Mono and True variants. Each variant reads its own key, and none is built from the
        /// unsuffixed one.
        /// </summary>
        public string ColorSetting
        {
            get
            {
                return Properties.Translated.Resources.ColorSetting;
            }
        }

        public string ColorSetting16
        {
            get
            {
                return Properties.Translated.Resources.ColorSetting16;
            }
        }

        public string ColorSetting256
        {
            get
            {
                return Properties.Translated.Resources.ColorSetting256;
            }
        }

        public string ColorSettingGray
        {
            get
            {
                return Properties.Translated.Resources.ColorSettingGray;
            }
        }

        public string ColorSettingMono
        {
            get
            {
                return Properties.Translated.Resources.ColorSettingMono;
            }
        }

        public string ColorSettingTrue
        {
            get
            {
                return Properties.Translated.Resources.ColorSettingTrue;
            }
        }

        /// <summary>
        /// Column-header captions start here and run through ColumnHeaderTypeOrigin, with one key
        /// for each property.
        /// </summary>
        public string ColumnHeaderAction
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderAction;
            }
        }

        public string ColumnHeaderCommand
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderCommand;
            }
        }

        public string ColumnHeaderDate
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderDate;
            }
        }

        public string ColumnHeaderFile
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderFile;
            }
        }

        public string ColumnHeaderItem
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderItem;
            }
        }

        /// <summary>
        /// Two keys share the ColumnHeaderName base and are kept apart only by their underscore
        /// suffixes. Using the wrong suffix returns the other column header's text.
        /// </summary>
        public string ColumnHeaderName_FormManagePageSizes
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderName_FormManagePageSizes;
            }
        }

        public string ColumnHeaderName_FormCustomizeFileProperties
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderName_FormCustomizeFileProperties;
            }
        }

        public string ColumnHeaderRequired
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderRequired;
            }
        }

        public string ColumnHeaderRes
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderRes;
            }
        }

        public string ColumnHeaderResult
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderResult;
            }
        }

        /// <summary>
        /// These two Set headers are also separated only by suffix, one for FailedToConvertDialog
        /// and one for SelectViewsDialog. Each property reads only the key with its own suffix.
        /// </summary>
        public string ColumnHeaderSet_FailedToConvertDialog
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderSet_FailedToConvertDialog;
            }
        }

        public string ColumnHeaderSet_SelectViewsDialog
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderSet_SelectViewsDialog;
            }
        }

        public string ColumnHeaderSize
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderSize;
            }
        }

        public string ColumnHeaderState
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderState;
            }
        }

        public string ColumnHeaderTitle
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderTitle;
            }
        }

        public string ColumnHeaderType
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderType;
            }
        }

        /// <summary>
        /// ColumnHeaderTypeOrigin and ColumnHeaderType are distinct keys, even though one name
        /// begins with the other.
        /// </summary>
        public string ColumnHeaderTypeOrigin
        {
            get
            {
                return Properties.Translated.Resources.ColumnHeaderTypeOrigin;
            }
        }

        /// <summary>
        /// The AddViews item family has six keys: the unsuffixed one, then 1 through 5. Numbering
        /// starts at 1 after the unsuffixed entry, so the set reads base, 1, 2, 3, 4, 5. Each is a
        /// separate lookup.
        /// </summary>
        public string ComboBoxAddViewsItems
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAddViewsItems;
            }
        }

        public string ComboBoxAddViewsItems1
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAddViewsItems1;
            }
        }

        public string ComboBoxAddViewsItems2
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAddViewsItems2;
            }
        }

        public string ComboBoxAddViewsItems3
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAddViewsItems3;
            }
        }

        public string ComboBoxAddViewsItems4
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAddViewsItems4;
            }
        }

        public string ComboBoxAddViewsItems5
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAddViewsItems5;
            }
        }

        /// <summary>
        /// The AllowChanges item family has four keys: the unsuffixed one, then 1 through 3. It
        /// follows the same numbering as the AddViews family above.
        /// </summary>
        public string ComboBoxAllowChangesItems
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAllowChangesItems;
            }
        }

        public string ComboBoxAllowChangesItems1
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAllowChangesItems1;
            }
        }

        public string ComboBoxAllowChangesItems2
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAllowChangesItems2;
            }
        }

        public string ComboBoxAllowChangesItems3
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxAllowChangesItems3;
            }
        }

        /// <summary>
        /// The BlendAlpha item family has nine keys: the unsuffixed one, then 1 through 8. Each
        /// number maps to its own Resources member, and no index arithmetic is involved.
        /// </summary>
        public string ComboBoxBlendAlphaItems
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems;
            }
        }

        public string ComboBoxBlendAlphaItems1
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems1;
            }
        }

        public string ComboBoxBlendAlphaItems2
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems2;
            }
        }

        public string ComboBoxBlendAlphaItems3
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems3;
            }
        }

        public string ComboBoxBlendAlphaItems4
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems4;
            }
        }

        public string ComboBoxBlendAlphaItems5
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems5;
            }
        }

        public string ComboBoxBlendAlphaItems6
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems6;
            }
        }

        public string ComboBoxBlendAlphaItems7
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems7;
            }
        }

        /// <summary>
        /// This entry is the highest number in the BlendAlpha sequence. A further item needs both a
        /// new Resources member and a matching property here with the next number, 9.
        /// </summary>
        public string ComboBoxBlendAlphaItems8
        {
            get
            {
                return Properties.Translated.Resources.ComboBoxBlendAlphaItems8;
            }
        }
    }
}
