/*
 * Exposes a batch of localized user-interface strings as read-only instance properties, each of
 * which returns a member of Properties.Translated.Resources every time it is read. The class keeps
 * no fields, caching or shared state of its own, so the properties can be read in any order and
 * each read simply forwards to the resources class. Most property names match the resource member
 * they read. A few map to a resource with a different name, different casing, or one shared with
 * another property, which matters when renaming either side. The class is partial, so other
 * declarations of Translated can add more properties to the same type.
 */
using System.Resources;

namespace Mirilix.Core.Localization
{
    public sealed partial class Translated
    {
        /// <summary>
        /// Every property in this class follows this shape: a getter with no setter and no backing
        /// field. Because the getter names the resource member directly, renaming or removing that
        /// resource entry breaks the build here rather than failing quietly at run time.
        /// </summary>
        public string WarnStrThisActionRequiresAScale
        {
            get
            {
                // Nothing is cached, so the resources class is read again on every access. A
                // caller that keeps the returned string keeps the text it got at that moment, and
                // must read the property again to see a newer value from the resources class.
                return Properties.Translated.Resources.WarnStrThisActionRequiresAScale;
            }
        }

        public string WarnStrTrialHasExpired
        {
            get
            {
                // No null check or fallback is added in this getter or any other in the class.
                // Whatever the resources member returns, null included, is passed straight to the
                // caller.
                return Properties.Translated.Resources.WarnStrTrialHasExpired;
            }
        }

        public string WarnStrTrialHasExpired_Beta
        {
            get
            {
                // This reads its own entry, apart from WarnStrTrialHasExpired above. The two texts
                // are independent, so editing one never changes the other.
                return Properties.Translated.Resources.WarnStrTrialHasExpired_Beta;
            }
        }

        public string WarnStrWebTabDebuggingMessages
        {
            get
            {
                return Properties.Translated.Resources.WarnStrWebTabDebuggingMessages;
            }
        }

        public string WarnStrYouOriginallyCheckedOutXOnADifferentMachine
        {
            get
            {
                // The text comes back exactly as stored. Nothing here calls string.Format or fills
                // in other values, so any joining with runtime data is left to the caller.
                return Properties.Translated.Resources.WarnStrYouOriginallyCheckedOutXOnADifferentMachine;
            }
        }

        public string WarnStrYourChangesWillBeOverwrittenByTheFileYouSelect
        {
            get
            {
                // Like the other warning strings, this getter only supplies text. Showing the
                // warning and acting on the user's answer happen in whatever code reads the
                // property.
                return Properties.Translated.Resources.WarnStrYourChangesWillBeOverwrittenByTheFileYouSelect;
            }
        }

        public string WarnTooltipColumnCalculationOrder
        {
            get
            {
                // The property name and resource name are identical, so a rename must change both
                // the public property and the resource key together, or callers and the resource
                // will no longer line up.
                return Properties.Translated.Resources.WarnTooltipColumnCalculationOrder;
            }
        }

        public string WarnZipFileNoProfile
        {
            get
            {
                return Properties.Translated.Resources.WarnZipFileNoProfile;
            }
        }

        public string WORD_PAGE_SETUP_INVALID_MARGINS
        {
            get
            {
                // The upper-case, underscore-separated name is kept exactly as the resource member
                // spells it. C# identifiers are case-sensitive, so the reference must match the
                // resource's spelling character for character.
                return Properties.Translated.Resources.WORD_PAGE_SETUP_INVALID_MARGINS;
            }
        }

        public string WrongVersion
        {
            get
            {
                // This reads its own resource entry. No version number or comparison is involved
                // in this getter.
                return Properties.Translated.Resources.WrongVersion;
            }
        }

        public string StrWorkflowWizard
        {
            get
            {
                return Properties.Translated.Resources.StrWorkflowWizard;
            }
        }

        public string StrWorkflowWizardDescription
        {
            get
            {
                return Properties.Translated.Resources.StrWorkflowWizardDescription;
            }
        }

        public string StrErrorImportingWorkflow
        {
            get
            {
                return Properties.Translated.Resources.StrErrorImportingWorkflow;
            }
        }

        public string StrRGBColon
        {
            get
            {
                return Properties.Translated.Resources.StrRGBColon;
            }
        }

        public string ErrCannotLoadUrlX
        {
            get
            {
                // As with the other texts in this class, the raw resource string is returned
                // unformatted. The caller supplies and inserts any value the message is about.
                return Properties.Translated.Resources.ErrCannotLoadUrlX;
            }
        }

        public string Encrypt128RC4
        {
            get
            {
                // Each of the three encryption labels reads a separate entry. The list of choices
                // a caller offers depends only on which of these properties it reads, not on
                // anything computed here.
                return Properties.Translated.Resources.Encrypt128RC4;
            }
        }

        public string Encrypt128AES
        {
            get
            {
                return Properties.Translated.Resources.Encrypt128AES;
            }
        }

        public string Encrypt256AES
        {
            get
            {
                return Properties.Translated.Resources.Encrypt256AES;
            }
        }

        public string StrShowDocumentProperties
        {
            get
            {
                return Properties.Translated.Resources.StrShowDocumentProperties;
            }
        }

        public string StrFileTypeColon
        {
            get
            {
                return Properties.Translated.Resources.StrFileTypeColon;
            }
        }

        public string StrFillColon
        {
            get
            {
                return Properties.Translated.Resources.StrFillColon;
            }
        }
        public string StrBCFFiles
        {
            get
            {
                return Properties.Translated.Resources.StrBCFFiles;
            }
        }

        public string FilterBlank
        {
            get
            {
                // Filter labels such as this one and FilterHasDate below are plain text. Any
                // filtering they describe is done elsewhere by whoever reads them.
                return Properties.Translated.Resources.FilterBlank;
            }
        }

        public string FilterHasDate
        {
            get
            {
                return Properties.Translated.Resources.FilterHasDate;
            }
        }

        public string CustomColumnName
        {
            get
            {
                return Properties.Translated.Resources.CustomColumnName;
            }
        }

        public string StrSelectColon
        {
            get
            {
                return Properties.Translated.Resources.StrSelectColon;
            }
        }
        public string NewFromTemplate
        {
            get
            {
                // The public name drops the Str prefix that the resource member carries. Callers
                // compile against NewFromTemplate, while the resource key stays
                // StrNewFromTemplate, so search for both names when tracing this text.
                return Properties.Translated.Resources.StrNewFromTemplate;
            }
        }
        public string StrColumnHeaders
        {
            get
            {
                return Properties.Translated.Resources.StrColumnHeaders;
            }
        }
        public string StrDate_2
        {
            get
            {
                // The same resource member is also read by the StrDate property further down.
                // StrDate_2 and StrDate therefore always return the same string, and editing this
                // one entry changes both.
                return Properties.Translated.Resources.StrDate_2;
            }
        }
        public string NewStudioProject
        {
            get
            {
                // The Str prefix is dropped here too: callers use NewStudioProject, and the getter
                // reads StrNewStudioProject. StrStudioProject, further down, is a separate entry
                // and is not affected by changes to this one.
                return Properties.Translated.Resources.StrNewStudioProject;
            }
        }
        public string StrFillOpacity
        {
            get
            {
                return Properties.Translated.Resources.StrFillOpacity;
            }
        }
        public string StrLineOpacity
        {
            get
            {
                return Properties.Translated.Resources.StrLineOpacity;
            }
        }
        public string StrLineThickness
        {
            get
            {
                return Properties.Translated.Resources.StrLineThickness;
            }
        }
        public string StrEllipse
        {
            get
            {
                return Properties.Translated.Resources.StrEllipse;
            }
        }
        public string StrPolygon
        {
            get
            {
                return Properties.Translated.Resources.StrPolygon;
            }
        }
        public string StrRectangle
        {
            get
            {
                return Properties.Translated.Resources.StrRectangle;
            }
        }
        public string StrHighlighter
        {
            get
            {
                return Properties.Translated.Resources.StrHighlighter;
            }
        }
        public string StrPen
        {
            get
            {
                return Properties.Translated.Resources.StrPen;
            }
        }
        public string StrLineWeight
        {
            get
            {
                return Properties.Translated.Resources.StrLineWeight;
            }
        }
        public string StrCloudSizeAndInvert
        {
            get
            {
                return Properties.Translated.Resources.StrCloudSizeAndInvert;
            }
        }
        public string StrStyle
        {
            get
            {
                return Properties.Translated.Resources.StrStyle;
            }
        }

        public string StrCaption
        {
            get
            {
                return Properties.Translated.Resources.StrCaption;
            }
        }

        public string StrLabel
        {
            get
            {
                return Properties.Translated.Resources.StrLabel;
            }
        }

        public string StrOpenRecent
        {
            get
            {
                return Properties.Translated.Resources.StrOpenRecent;
            }
        }

        public string StrOpenHomePageInWebTabOnStartup
        {
            get
            {
                return Properties.Translated.Resources.StrOpenHomePageInWebTabOnStartup;
            }
        }

        public string StrOpenOnStartupColon
        {
            get
            {
                return Properties.Translated.Resources.StrOpenOnStartupColon;
            }
        }

        public string StrViewMode
        {
            get
            {
                return Properties.Translated.Resources.StrViewMode;
            }
        }

        public string StrMarkupMode
        {
            get
            {
                return Properties.Translated.Resources.StrMarkupMode;
            }
        }

        public string StrUndoHistory
        {
            get
            {
                return Properties.Translated.Resources.StrUndoHistory;
            }
        }

        public string StrPdfContent
        {
            get
            {
                return Properties.Translated.Resources.StrPdfContent;
            }
        }
        public string StrSnapshotContent
        {
            get
            {
                return Properties.Translated.Resources.StrSnapshotContent;
            }
        }
        public string StrMarkupsAndFormFields
        {
            get
            {
                return Properties.Translated.Resources.StrMarkupsAndFormFields;
            }
        }

        public string StrSynchronizeDocument
        {
            get
            {
                return Properties.Translated.Resources.StrSynchronizeDocument;
            }
        }

        public string StrSynchronizePage
        {
            get
            {
                return Properties.Translated.Resources.StrSynchronizePage;
            }
        }

        public string StrSetDimmerPercentage
        {
            get
            {
                return Properties.Translated.Resources.StrSetDimmerPercentage;
            }
        }

        public string StrBlankPageEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrBlankPageEllipsis;
            }
        }

        public string StrPagesFromDocEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrPagesFromDocEllipsis;
            }
        }

        public string StrLayeredPagesEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrLayeredPagesEllipsis;
            }
        }

        public string StrFromScannerCameraEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrFromScannerCameraEllipsis;
            }
        }

        public string StrFeatureEdit
        {
            get
            {
                return Properties.Translated.Resources.StrFeatureEdit;
            }
        }
        public string StrFeatureBatch
        {
            get
            {
                return Properties.Translated.Resources.StrFeatureBatch;
            }
        }
        public string StrFeatureTools
        {
            get
            {
                return Properties.Translated.Resources.StrFeatureTools;
            }
        }
        public string StrImage
        {
            get
            {
                return Properties.Translated.Resources.StrImage;
            }
        }

        public string StrSignature
        {
            get
            {
                return Properties.Translated.Resources.StrSignature;
            }
        }

        public string StrFromFileEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrFromFileEllipsis;
            }
        }

        public string StrFromScannerEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrFromScannerEllipsis;
            }
        }

        public string StrPanelTabs
        {
            get
            {
                return Properties.Translated.Resources.StrPanelTabs;
            }
        }
        public string StrLength
        {
            get
            {
                return Properties.Translated.Resources.StrLength;
            }
        }
        public string StrPolyline
        {
            get
            {
                return Properties.Translated.Resources.StrPolyline;
            }
        }
        public string StrRadius
        {
            get
            {
                return Properties.Translated.Resources.StrRadius;
            }
        }
        public string StrStartSize
        {
            get
            {
                return Properties.Translated.Resources.StrStartSize;
            }
        }
        public string StrEndSize
        {
            get
            {
                return Properties.Translated.Resources.StrEndSize;
            }
        }
        public string StrVolume
        {
            get
            {
                return Properties.Translated.Resources.StrVolume;
            }
        }
        public string StrTextBox2
        {
            get
            {
                // The trailing digit is part of the resource member's name. This getter reads that
                // entry only, and nothing here relates it to any other text-box string.
                return Properties.Translated.Resources.StrTextBox2;
            }
        }
        public string StrTypewriter
        {
            get
            {
                return Properties.Translated.Resources.StrTypewriter;
            }
        }
        public string StrLineEndColor
        {
            get
            {
                return Properties.Translated.Resources.StrLineEndColor;
            }
        }
        public string StrShape
        {
            get
            {
                return Properties.Translated.Resources.StrShape;
            }
        }

        public string StrNewPdfDotDotDot
        {
            get
            {
                // The property spells Pdf in mixed case, but the resource member spells PDF in
                // capitals. Since names are case-sensitive, a rename of the resource must keep
                // this reference in step, or the build fails at this line.
                return Properties.Translated.Resources.StrNewPDFDotDotDot;
            }
        }

        public string StrFontColor
        {
            get
            {
                return Properties.Translated.Resources.StrFontColor;
            }
        }

        public string StrFontColorColon
        {
            get
            {
                return Properties.Translated.Resources.StrFontColorColon;
            }
        }

        public string StrShortcut
        {
            get
            {
                // StrShortcut and StrShortcutColon at 641 read two separate entries. A translator
                // can give them different wording, and nothing here derives one from the other.
                return Properties.Translated.Resources.StrShortcut;
            }
        }

        public string StrFunction
        {
            get
            {
                return Properties.Translated.Resources.StrFunction;
            }
        }

        public string StrCommands
        {
            get
            {
                return Properties.Translated.Resources.StrCommands;
            }
        }

        public string StrShortcutColon
        {
            get
            {
                return Properties.Translated.Resources.StrShortcutColon;
            }
        }

        public string StrNewProjectDotDotDot
        {
            get
            {
                return Properties.Translated.Resources.StrNewProjectDotDotDot;
            }
        }

        public string StrFontStyle
        {
            get
            {
                return Properties.Translated.Resources.StrFontStyle;
            }
        }

        public string StrFullScreenCrosshair
        {
            get
            {
                return Properties.Translated.Resources.StrFullScreenCrosshair;
            }
        }
        public string StrContinuousPages
        {
            get
            {
                return Properties.Translated.Resources.StrContinuousPages;
            }
        }
        public string StrDimContent
        {
            get
            {
                return Properties.Translated.Resources.StrDimContent;
            }
        }
        public string StrPanels
        {
            get
            {
                return Properties.Translated.Resources.StrPanels;
            }
        }
        public string StrIcon
        {
            get
            {
                return Properties.Translated.Resources.StrIcon;
            }
        }
        public string StrMaskColon
        {
            get
            {
                return Properties.Translated.Resources.StrMaskColon;
            }
        }
        public string StrMaskColor
        {
            get
            {
                return Properties.Translated.Resources.StrMaskColor;
            }
        }
        public string StrIconColor
        {
            get
            {
                return Properties.Translated.Resources.StrIconColor;
            }
        }
        public string StrToleranceColon
        {
            get
            {
                return Properties.Translated.Resources.StrToleranceColon;
            }
        }

        public string StrSnapshot
        {
            get
            {
                return Properties.Translated.Resources.StrSnapshot;
            }
        }

        public string WarnStrReservedShortcut
        {
            get
            {
                // Together with StrUnassigned, StrCurrentlyAssignedTo, StrSelectReassign and
                // StrReassign that follow, this supplies shortcut-assignment texts. All five are
                // independent entries, with no ordering or logic between them in this class.
                return Properties.Translated.Resources.WarnStrReservedShortcut;
            }
        }

        public string StrUnassigned
        {
            get
            {
                return Properties.Translated.Resources.StrUnassigned;
            }
        }

        public string StrCurrentlyAssignedTo
        {
            get
            {
                return Properties.Translated.Resources.StrCurrentlyAssignedTo;
            }
        }

        public string StrSelectReassign
        {
            get
            {
                return Properties.Translated.Resources.StrSelectReassign;
            }
        }

        public string StrReassign
        {
            get
            {
                return Properties.Translated.Resources.StrReassign;
            }
        }

        public string StrServerURLColon
        {
            get
            {
                return Properties.Translated.Resources.StrServerURLColon;
            }
        }
        public string StrSmallEraser
        {
            get
            {
                return Properties.Translated.Resources.StrSmallEraser;
            }
        }
        public string StrMediumEraser
        {
            get
            {
                return Properties.Translated.Resources.StrMediumEraser;
            }
        }
        public string StrLargeEraser
        {
            get
            {
                return Properties.Translated.Resources.StrLargeEraser;
            }
        }
        public string StrStrokeEraser
        {
            get
            {
                return Properties.Translated.Resources.StrStrokeEraser;
            }
        }
        public string StrAnnotationEraser
        {
            get
            {
                return Properties.Translated.Resources.StrAnnotationEraser;
            }
        }
        public string StrInitialWorkflowWizard
        {
            get
            {
                return Properties.Translated.Resources.StrInitialWorkflowWizard;
            }
        }
        public string StrInitialWorkflowWizardDescription
        {
            get
            {
                return Properties.Translated.Resources.StrInitialWorkflowWizardDescription;
            }
        }
        public string StrPropertiesToolbar
        {
            get
            {
                return Properties.Translated.Resources.StrPropertiesToolbar;
            }
        }
        public string StrOwnerColon
        {
            get
            {
                return Properties.Translated.Resources.StrOwnerColon;
            }
        }
        public string StrStudioProject
        {
            get
            {
                return Properties.Translated.Resources.StrStudioProject;
            }
        }
        public string StrPreferenceDefaultModeColon
        {
            get
            {
                return Properties.Translated.Resources.StrPreferenceDefaultModeColon;
            }
        }
        public string StrPreferenceModeLastUsed
        {
            get
            {
                return Properties.Translated.Resources.StrPreferenceModeLastUsed;
            }
        }
        public string StrProjectColon
        {
            get
            {
                return Properties.Translated.Resources.StrProjectColon;
            }
        }
        public string StrLoadXProfile
        {
            get
            {
                return Properties.Translated.Resources.StrLoadXProfile;
            }
        }
        public string StrIDColon
        {
            get
            {
                return Properties.Translated.Resources.StrIDColon;
            }
        }
        public string StrSessionColon
        {
            get
            {
                return Properties.Translated.Resources.StrSessionColon;
            }
        }

        public string StrDisciplineColon
        {
            get
            {
                return Properties.Translated.Resources.StrDisciplineColon;
            }
        }

        public string StrNumberColon
        {
            get
            {
                return Properties.Translated.Resources.StrNumberColon;
            }
        }

        public string StrRevisionColon
        {
            get
            {
                return Properties.Translated.Resources.StrRevisionColon;
            }
        }

        public string StrDrawingPropertiesDotDotDot
        {
            get
            {
                return Properties.Translated.Resources.StrDrawingPropertiesDotDotDot;
            }
        }

        public string StrCurrentVersion
        {
            get
            {
                return Properties.Translated.Resources.StrCurrentVersion;
            }
        }

        public string StrReduceFileSizeEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrReduceFileSizeEllipsis;
            }
        }

        public string StrRepairPdfEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrRepairPdfEllipsis;
            }
        }
        public string StrArchiveAsPdfEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrArchiveAsPdfEllipsis;
            }
        }
        public string StrListAsTxt
        {
            get
            {
                return Properties.Translated.Resources.StrListAsTxt;
            }
        }

        public string StrNoItems
        {
            get
            {
                return Properties.Translated.Resources.StrNoItems;
            }
        }

        public string StrNoItemsInstructions
        {
            get
            {
                return Properties.Translated.Resources.StrNoItemsInstructions;
            }
        }

        public string StrNoJoinedAttendeesFound
        {
            get
            {
                return Properties.Translated.Resources.StrNoJoinedAttendeesFound;
            }
        }

        public string StrViewModeMessage
        {
            get
            {
                return Properties.Translated.Resources.StrViewModeMessage;
            }
        }
        public string StrIncludeAbsoluteHyperlinks
        {
            get
            {
                return Properties.Translated.Resources.StrIncludeAbsoluteHyperlinks;
            }
        }

        public string StrIncludeReplies
        {
            get
            {
                return Properties.Translated.Resources.StrIncludeReplies;
            }
        }
        public string StrIncludeFullStatusHistory
        {
            get
            {
                return Properties.Translated.Resources.StrIncludeFullStatusHistory;
            }
        }
        public string StrIncludeStatusAuthorAndTime
        {
            get
            {
                return Properties.Translated.Resources.StrIncludeStatusAuthorAndTime;
            }
        }

        public string WarnStrLanguageChange
        {
            get
            {
                return Properties.Translated.Resources.WarnStrLanguageChange;
            }
        }

        public string StrSymbolsColon
        {
            get
            {
                return Properties.Translated.Resources.StrSymbolsColon;
            }
        }
        public string StrAddToFavorites
        {
            get
            {
                return Properties.Translated.Resources.StrAddToFavorites;
            }
        }
        public string StrTableStyle
        {
            get
            {
                return Properties.Translated.Resources.StrTableStyle;
            }
        }
        public string StrTitle3
        {
            get
            {
                // The digit is part of the resource name as it stands. This getter reads that
                // single entry and nothing else.
                return Properties.Translated.Resources.StrTitle3;
            }
        }
        public string StrGroup
        {
            get
            {
                return Properties.Translated.Resources.StrGroup;
            }
        }
        public string StrSubject
        {
            get
            {
                return Properties.Translated.Resources.StrSubject;
            }
        }
        public string StrSubtractPointMsg
        {
            get
            {
                return Properties.Translated.Resources.StrSubtractPointMsg;
            }
        }
        public string StrLock
        {
            get
            {
                return Properties.Translated.Resources.StrLock;
            }
        }

        public string StrDate
        {
            get
            {
                // This reads StrDate_2 rather than an entry named StrDate. StrDate and StrDate_2
                // always return the same string: changing that one resource entry changes both,
                // and neither can be translated separately without editing this getter.
                return Properties.Translated.Resources.StrDate_2;
            }
        }
        public string Str3DView
        {
            get
            {
                return Properties.Translated.Resources.Str3DView;
            }
        }
        public string StrLayer
        {
            get
            {
                return Properties.Translated.Resources.StrLayer;
            }
        }
        public string StrSpace
        {
            get
            {
                return Properties.Translated.Resources.StrSpace;
            }
        }
        public string StrNote
        {
            get
            {
                return Properties.Translated.Resources.StrNote;
            }
        }

        public string StrTextHighlight
        {
            get
            {
                return Properties.Translated.Resources.StrTextHighlight;
            }
        }

        public string StrToggleZoomTool
        {
            get
            {
                return Properties.Translated.Resources.StrToggleZoomTool;
            }
        }

        public string StrMarkupsColon
        {
            get
            {
                return Properties.Translated.Resources.StrMarkupsColon;
            }
        }

        public string StrCreateAreaFromSpace
        {
            get
            {
                return Properties.Translated.Resources.StrCreateAreaFromSpace;
            }
        }

        public string StrTheseFilesCannotBeProcessed
        {
            get
            {
                return Properties.Translated.Resources.StrTheseFilesCannotBeProcessed;
            }
        }

        public string StrSomeFilesCannotBeAdded
        {
            get
            {
                return Properties.Translated.Resources.StrSomeFilesCannotBeAdded;
            }
        }

        public string StrTutorialsEllipsis
        {
            get
            {
                return Properties.Translated.Resources.StrTutorialsEllipsis;
            }
        }
        public string StrCloseProjectDocWithProjectTab
        {
            get
            {
                return Properties.Translated.Resources.StrCloseProjectDocWithProjectTab;
            }
        }
        public string StrOpenProjectDocSplitView
        {
            get
            {
                return Properties.Translated.Resources.StrOpenProjectDocSplitView;
            }
        }
        public string StudioUnableModifyCloudServerConfig
        {
            get
            {
                return Properties.Translated.Resources.StudioUnableModifyCloudServerConfig;
            }
        }
        public string StrFeatureHelpReportIssue
        {
            get
            {
                return Properties.Translated.Resources.StrFeatureHelpReportIssue;
            }
        }
        public string StrFeatureHelpKeyShortcuts
        {
            get
            {
                return Properties.Translated.Resources.StrFeatureHelpKeyShortcuts;
            }
        }
        public string StrOfflineAccess
        {
            get
            {
                return Properties.Translated.Resources.StrOfflineAccess;
            }
        }

        public string StrDoYouWantToSetUpPIN
        {
            get
            {
                // This begins a group of PIN texts running through StrOfflineErrorSettingPIN. Each
                // reads its own entry, and the getters do no validation of their own; deciding
                // when a PIN is invalid or mismatched is left to the callers that show these
                // messages.
                return Properties.Translated.Resources.StrDoYouWantToSetUpPIN;
            }
        }

        public string StrPINColon
        {
            get
            {
                return Properties.Translated.Resources.StrPINColon;
            }
        }

        public string StrSetUpPIN
        {
            get
            {
                return Properties.Translated.Resources.StrSetUpPIN;
            }
        }

        public string StrSkipForNow
        {
            get
            {
                return Properties.Translated.Resources.StrSkipForNow;
            }
        }

        public string StrSkipPINInstructions
        {
            get
            {
                return Properties.Translated.Resources.StrSkipPINInstructions;
            }
        }

        public string StrGoBack
        {
            get
            {
                return Properties.Translated.Resources.StrGoBack;
            }
        }

        public string StrPINInstructions
        {
            get
            {
                return Properties.Translated.Resources.StrPINInstructions;
            }
        }

        public string StrPINSetupLocation
        {
            get
            {
                return Properties.Translated.Resources.StrPINSetupLocation;
            }
        }
        public string StrEmailNotFound
        {
            get
            {
                return Properties.Translated.Resources.StrEmailNotFound;
            }
        }

        public string StrEmailNotMatch
        {
            get
            {
                return Properties.Translated.Resources.StrEmailNotMatch;
            }
        }

        public string StrTryAgain
        {
            get
            {
                return Properties.Translated.Resources.StrTryAgain;
            }
        }

        public string StrTryNewMirilixProducts
        {
            get
            {
                // The getter reads the resource member of the same name, and the returned text is
                // whatever that entry holds.
                return Properties.Translated.Resources.StrTryNewMirilixProducts;
            }
        }
        public string StrInvalidPIN
        {
            get
            {
                return Properties.Translated.Resources.StrInvalidPIN;
            }
        }

        public string StrPINNotMatch
        {
            get
            {
                return Properties.Translated.Resources.StrPINNotMatch;
            }
        }

        public string StrOfflineErrorSettingPIN
        {
            get
            {
                return Properties.Translated.Resources.StrOfflineErrorSettingPIN;
            }
        }
        public string StrProjectActivity
        {
            get
            {
                return Properties.Translated.Resources.StrProjectActivity;
            }
        }

        public string StrNoActivity
        {
            get
            {
                return Properties.Translated.Resources.StrNoActivity;
            }
        }

        public string StrUploadStatus
        {
            get
            {
                return Properties.Translated.Resources.StrUploadStatus;
            }
        }

        public string StrUploads
        {
            get
            {
                return Properties.Translated.Resources.StrUploads;
            }
        }
        public string StrGettingFiles
        {
            get
            {
                return Properties.Translated.Resources.StrGettingFiles;
            }
        }

        public string StrGettingFoldersXofY
        {
            get
            {
                // Like the other texts here, this is returned unformatted. If the text is to show
                // counts, the caller must put them in; this getter does no substitution.
                return Properties.Translated.Resources.StrGettingFoldersXofY;
            }
        }

        public string StrGettingFilesXofY
        {
            get
            {
                return Properties.Translated.Resources.StrGettingFilesXofY;
            }
        }
        public string StrHatchColor
        {
            get
            {
                return Properties.Translated.Resources.StrHatchColor;
            }
        }
        public string StrHatchScale
        {
            get
            {
                return Properties.Translated.Resources.StrHatchScale;
            }
        }

        public string StrDirection
        {
            get
            {
                return Properties.Translated.Resources.StrDirection;
            }
        }
        public string StrSaveAccessText
        {
            get
            {
                // StrSaveAccessText, StrDontSaveAccessText and StrCancelAccessText each read their
                // own entry. Changing one leaves the other two as they are.
                return Properties.Translated.Resources.StrSaveAccessText;
            }
        }
        public string StrDontSaveAccessText
        {
            get
            {
                return Properties.Translated.Resources.StrDontSaveAccessText;
            }
        }
        public string StrCancelAccessText
        {
            get
            {
                return Properties.Translated.Resources.StrCancelAccessText;
            }
        }

        public string StrConnected
        {
            get
            {
                return Properties.Translated.Resources.StrConnected;
            }
        }

        public string StrListOpenDocuments
        {
            get
            {
                return Properties.Translated.Resources.StrListOpenDocuments;
            }
        }

        public string StrMaximizeRestore
        {
            get
            {
                // StrMaximizeRestore and StrMaximize at 1502 are distinct entries. Reading one
                // never yields the other's text.
                return Properties.Translated.Resources.StrMaximizeRestore;
            }
        }
        public string StrLicenseAgreement
        {
            get
            {
                return Properties.Translated.Resources.StrLicenseAgreement;
            }
        }
        public string StrIAccept
        {
            get
            {
                return Properties.Translated.Resources.StrIAccept;
            }
        }

        public string StrIDecline
        {
            get
            {
                return Properties.Translated.Resources.StrIDecline;
            }
        }
        public string StrStudioServerStatus
        {
            get
            {
                return Properties.Translated.Resources.StrStudioServerStatus;
            }
        }
        public string StrConfiguration
        {
            get
            {
                return Properties.Translated.Resources.StrConfiguration;
            }
        }

        public string StrMaximize
        {
            get
            {
                return Properties.Translated.Resources.StrMaximize;
            }
        }
        public string StrSetToSync
        {
            get
            {
                return Properties.Translated.Resources.StrSetToSync;
            }
        }

        public string StrIncludedInSync
        {
            get
            {
                return Properties.Translated.Resources.StrIncludedInSync;
            }
        }

        public string StrConflict
        {
            get
            {
                return Properties.Translated.Resources.StrConflict;
            }
        }

        public string StrOfflineEdits
        {
            get
            {
                return Properties.Translated.Resources.StrOfflineEdits;
            }
        }

        public string StrAvailableForCheckOut
        {
            get
            {
                // The property spells CheckOut with a capital O, but the resource member is
                // StrAvailableForCheckout with a lower-case o. Callers must use the property's
                // spelling, and the getter must keep the resource's spelling, or the build fails.
                return Properties.Translated.Resources.StrAvailableForCheckout;
            }
        }
        public string StrApplyUnsavedChanges
        {
            get
            {
                return Properties.Translated.Resources.StrApplyUnsavedChanges;
            }
        }
        public string StrCouldNotLoadShortcutPresetFile
        {
            get
            {
                // This message and the export message below read separate entries. Loading and
                // exporting can be worded independently, and neither getter does any file
                // handling.
                return Properties.Translated.Resources.StrCouldNotLoadShortcutPresetFile;
            }
        }

        public string StrCouldNotExportShortcutPresetFile
        {
            get
            {
                // This is the last property in this declaration. Because the class is partial,
                // more properties may be declared for Translated elsewhere, and a new string can
                // be added here or there in the same getter-only shape.
                return Properties.Translated.Resources.StrCouldNotExportShortcutPresetFile;
            }
        }
    }
}
