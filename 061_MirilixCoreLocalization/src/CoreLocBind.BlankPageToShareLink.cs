/*
 * Exposes a fixed set of user-interface strings as read-only instance properties of CoreLocBind,
 * each getter returning one member of Properties.Resources. The getters hold no fields and store
 * nothing, so they share no state, need no setup and can be read in any order, and each read
 * returns whatever Properties.Resources yields at that moment. In most properties the name matches
 * the resource member it reads, but a few map to a differently spelled member, and those pairs
 * must be kept together when either side is renamed.
 */
namespace Mirilix.Core.Localization
{
	public partial class CoreLocBind
	{
		/// <summary>
		/// Like every property here, this has only a getter, so callers cannot assign the text
		/// through this class. The resource is read as a member access, not looked up by a string
		/// key, so renaming or removing the resource entry breaks the build instead of yielding
		/// null at run time.
		/// </summary>
		public string StrBlankPageEllipsis
		{
			get
			{
				return Properties.Resources.StrBlankPageEllipsis;
			}
		}

		public string StrPagesFromDocEllipsis
		{
			get
			{
				return Properties.Resources.StrPagesFromDocEllipsis;
			}
		}

		public string StrLayeredPagesEllipsis
		{
			get
			{
				return Properties.Resources.StrLayeredPagesEllipsis;
			}
		}

		public string StrFromScannerCameraEllipsis
		{
			get
			{
				return Properties.Resources.StrFromScannerCameraEllipsis;
			}
		}

		public string StrFeatureEdit
		{
			get
			{
				return Properties.Resources.StrFeatureEdit;
			}
		}

		public string StrFeatureRevu
		{
			get
			{
				return Properties.Resources.StrFeatureRevu;
			}
		}

		public string StrFeatureBatch
		{
			get
			{
				return Properties.Resources.StrFeatureBatch;
			}
		}

		public string StrFeatureTools
		{
			get
			{
				return Properties.Resources.StrFeatureTools;
			}
		}

		public string StrImage
		{
			get
			{
				return Properties.Resources.StrImage;
			}
		}

		public string StrSignature
		{
			get
			{
				return Properties.Resources.StrSignature;
			}
		}

		public string StrFromFileEllipsis
		{
			get
			{
				return Properties.Resources.StrFromFileEllipsis;
			}
		}

		public string StrFromScannerEllipsis
		{
			get
			{
				return Properties.Resources.StrFromScannerEllipsis;
			}
		}

		public string StrPanelTabs
		{
			get
			{
				return Properties.Resources.StrPanelTabs;
			}
		}

		public string StrLength
		{
			get
			{
				return Properties.Resources.StrLength;
			}
		}

		public string StrPolyline
		{
			get
			{
				return Properties.Resources.StrPolyline;
			}
		}

		public string StrRadius
		{
			get
			{
				return Properties.Resources.StrRadius;
			}
		}

		public string StrStartSize
		{
			get
			{
				return Properties.Resources.StrStartSize;
			}
		}

		public string StrEndSize
		{
			get
			{
				return Properties.Resources.StrEndSize;
			}
		}

		public string StrVolume
		{
			get
			{
				return Properties.Resources.StrVolume;
			}
		}

		/// <summary>
		/// The trailing 2 is part of the resource member's name, so this reads StrTextBox2 and not
		/// a member called StrTextBox.
		/// </summary>
		public string StrTextBox2
		{
			get
			{
				return Properties.Resources.StrTextBox2;
			}
		}

		public string StrTypewriter
		{
			get
			{
				return Properties.Resources.StrTypewriter;
			}
		}

		public string StrLineEndColor
		{
			get
			{
				return Properties.Resources.StrLineEndColor;
			}
		}

		public string StrShape
		{
			get
			{
				return Properties.Resources.StrShape;
			}
		}

		/// <summary>
		/// The property spells Pdf in mixed case but reads the resource member StrNewPDFDotDotDot.
		/// C# names are case-sensitive, so the resource must keep PDF in capitals for this getter
		/// to compile.
		/// </summary>
		public string StrNewPdfDotDotDot
		{
			get
			{
				return Properties.Resources.StrNewPDFDotDotDot;
			}
		}

		public string StrFontColor
		{
			get
			{
				return Properties.Resources.StrFontColor;
			}
		}

		public string StrShortcut
		{
			get
			{
				return Properties.Resources.StrShortcut;
			}
		}

		public string StrFunction
		{
			get
			{
				return Properties.Resources.StrFunction;
			}
		}

		public string StrCommands
		{
			get
			{
				return Properties.Resources.StrCommands;
			}
		}

		public string StrShortcutColon
		{
			get
			{
				return Properties.Resources.StrShortcutColon;
			}
		}

		public string StrNewProjectDotDotDot
		{
			get
			{
				return Properties.Resources.StrNewProjectDotDotDot;
			}
		}

		public string StrWebTab
		{
			get
			{
				return Properties.Resources.StrWebTab;
			}
		}

		public string StrFontStyle
		{
			get
			{
				return Properties.Resources.StrFontStyle;
			}
		}

		public string StrFullScreenCrosshair
		{
			get
			{
				return Properties.Resources.StrFullScreenCrosshair;
			}
		}

		public string StrContinuousPages
		{
			get
			{
				return Properties.Resources.StrContinuousPages;
			}
		}

		public string StrDimContent
		{
			get
			{
				return Properties.Resources.StrDimContent;
			}
		}

		public string StrPanels
		{
			get
			{
				return Properties.Resources.StrPanels;
			}
		}

		public string StrIcon
		{
			get
			{
				return Properties.Resources.StrIcon;
			}
		}

		public string StrMaskColon
		{
			get
			{
				return Properties.Resources.StrMaskColon;
			}
		}

		public string StrMaskColor
		{
			get
			{
				return Properties.Resources.StrMaskColor;
			}
		}

		public string StrIconColor
		{
			get
			{
				return Properties.Resources.StrIconColor;
			}
		}

		public string StrToleranceColon
		{
			get
			{
				return Properties.Resources.StrToleranceColon;
			}
		}

		public string StrSnapshot
		{
			get
			{
				return Properties.Resources.StrSnapshot;
			}
		}

		public string WarnStrReservedShortcut
		{
			get
			{
				return Properties.Resources.WarnStrReservedShortcut;
			}
		}

		public string StrUnassigned
		{
			get
			{
				return Properties.Resources.StrUnassigned;
			}
		}

		public string StrCurrentlyAssignedTo
		{
			get
			{
				return Properties.Resources.StrCurrentlyAssignedTo;
			}
		}

		public string StrSelectReassign
		{
			get
			{
				return Properties.Resources.StrSelectReassign;
			}
		}

		public string StrReassign
		{
			get
			{
				return Properties.Resources.StrReassign;
			}
		}

		public string StrServerURLColon
		{
			get
			{
				return Properties.Resources.StrServerURLColon;
			}
		}

		public string StrSmallEraser
		{
			get
			{
				return Properties.Resources.StrSmallEraser;
			}
		}

		public string StrMediumEraser
		{
			get
			{
				return Properties.Resources.StrMediumEraser;
			}
		}

		public string StrLargeEraser
		{
			get
			{
				return Properties.Resources.StrLargeEraser;
			}
		}

		public string StrStrokeEraser
		{
			get
			{
				return Properties.Resources.StrStrokeEraser;
			}
		}

		public string StrAnnotationEraser
		{
			get
			{
				return Properties.Resources.StrAnnotationEraser;
			}
		}

		public string StrInitialWorkflowWizard
		{
			get
			{
				return Properties.Resources.StrInitialWorkflowWizard;
			}
		}

		public string StrInitialWorkflowWizardDescription
		{
			get
			{
				return Properties.Resources.StrInitialWorkflowWizardDescription;
			}
		}

		public string StrPropertiesToolbar
		{
			get
			{
				return Properties.Resources.StrPropertiesToolbar;
			}
		}

		public string StrOwnerColon
		{
			get
			{
				return Properties.Resources.StrOwnerColon;
			}
		}

		public string StrStudioProject
		{
			get
			{
				return Properties.Resources.StrStudioProject;
			}
		}

		public string StrPreferenceDefaultModeColon
		{
			get
			{
				return Properties.Resources.StrPreferenceDefaultModeColon;
			}
		}

		public string StrPreferenceModeLastUsed
		{
			get
			{
				return Properties.Resources.StrPreferenceModeLastUsed;
			}
		}

		public string StrProjectColon
		{
			get
			{
				return Properties.Resources.StrProjectColon;
			}
		}

		public string StrLoadXProfile
		{
			get
			{
				return Properties.Resources.StrLoadXProfile;
			}
		}

		public string StrIDColon
		{
			get
			{
				return Properties.Resources.StrIDColon;
			}
		}

		public string StrSessionColon
		{
			get
			{
				return Properties.Resources.StrSessionColon;
			}
		}

		public string StrDisciplineColon
		{
			get
			{
				return Properties.Resources.StrDisciplineColon;
			}
		}

		public string StrNumberColon
		{
			get
			{
				return Properties.Resources.StrNumberColon;
			}
		}

		public string StrRevisionColon
		{
			get
			{
				return Properties.Resources.StrRevisionColon;
			}
		}

		public string StrDrawingPropertiesDotDotDot
		{
			get
			{
				return Properties.Resources.StrDrawingPropertiesDotDotDot;
			}
		}

		public string StrCurrentVersion
		{
			get
			{
				return Properties.Resources.StrCurrentVersion;
			}
		}

		public string StrReduceFileSizeEllipsis
		{
			get
			{
				return Properties.Resources.StrReduceFileSizeEllipsis;
			}
		}

		public string StrRepairPdfEllipsis
		{
			get
			{
				return Properties.Resources.StrRepairPdfEllipsis;
			}
		}

		public string StrArchiveAsPdfEllipsis
		{
			get
			{
				return Properties.Resources.StrArchiveAsPdfEllipsis;
			}
		}

		public string StrListAsTxt
		{
			get
			{
				return Properties.Resources.StrListAsTxt;
			}
		}

		public string StrNoItems
		{
			get
			{
				return Properties.Resources.StrNoItems;
			}
		}

		public string StrNoItemsInstructions
		{
			get
			{
				return Properties.Resources.StrNoItemsInstructions;
			}
		}

		public string StrViewModeMessage
		{
			get
			{
				return Properties.Resources.StrViewModeMessage;
			}
		}

		public string StrIncludeAbsoluteHyperlinks
		{
			get
			{
				return Properties.Resources.StrIncludeAbsoluteHyperlinks;
			}
		}

		/// <summary>
		/// The text is returned exactly as stored; no string.Format call or argument substitution
		/// happens in this getter.
		/// </summary>
		public string StrMenuRegisterUnRegisterFormat
		{
			get
			{
				return Properties.Resources.StrMenuRegisterUnRegisterFormat;
			}
		}

		public string WarnStrLanguageChange
		{
			get
			{
				return Properties.Resources.WarnStrLanguageChange;
			}
		}

		public string StrSymbolsColon
		{
			get
			{
				return Properties.Resources.StrSymbolsColon;
			}
		}

		public string StrAddToFavorites
		{
			get
			{
				return Properties.Resources.StrAddToFavorites;
			}
		}

		public string StrTableStyle
		{
			get
			{
				return Properties.Resources.StrTableStyle;
			}
		}

		/// <summary>
		/// As with StrTextBox2, the digit belongs to the resource name, so this reads StrTitle3.
		/// </summary>
		public string StrTitle3
		{
			get
			{
				return Properties.Resources.StrTitle3;
			}
		}

		public string StrGroup
		{
			get
			{
				return Properties.Resources.StrGroup;
			}
		}

		public string StrSubject
		{
			get
			{
				return Properties.Resources.StrSubject;
			}
		}

		public string StrLock
		{
			get
			{
				return Properties.Resources.StrLock;
			}
		}

		/// <summary>
		/// The property name drops the suffix and reads StrDate_2. A resource member named plain
		/// StrDate, if there is one, is never returned by this property.
		/// </summary>
		public string StrDate
		{
			get
			{
				return Properties.Resources.StrDate_2;
			}
		}

		public string Str3DView
		{
			get
			{
				return Properties.Resources.Str3DView;
			}
		}

		public string StrLayer
		{
			get
			{
				return Properties.Resources.StrLayer;
			}
		}

		public string StrSpace
		{
			get
			{
				return Properties.Resources.StrSpace;
			}
		}

		public string StrNote
		{
			get
			{
				return Properties.Resources.StrNote;
			}
		}

		public string StrTextHighlight
		{
			get
			{
				return Properties.Resources.StrTextHighlight;
			}
		}

		public string StrToggleZoomTool
		{
			get
			{
				return Properties.Resources.StrToggleZoomTool;
			}
		}

		public string StrMarkupsColon
		{
			get
			{
				return Properties.Resources.StrMarkupsColon;
			}
		}

		public string StrCreateAreaFromSpace
		{
			get
			{
				return Properties.Resources.StrCreateAreaFromSpace;
			}
		}

		public string StrTheseFilesCannotBeProcessed
		{
			get
			{
				return Properties.Resources.StrTheseFilesCannotBeProcessed;
			}
		}

		public string StrSomeFilesCannotBeAdded
		{
			get
			{
				return Properties.Resources.StrSomeFilesCannotBeAdded;
			}
		}

		/// <summary>
		/// This and StrRevuHelpWebResourceMac each read their own resource member. Neither getter
		/// chooses between the two, so any choice between them is made by the code that reads them.
		/// </summary>
		public string StrRevuHelpWebResource
		{
			get
			{
				return Properties.Resources.StrRevuHelpWebResource;
			}
		}

		public string StrRevuHelpWebResourceMac
		{
			get
			{
				return Properties.Resources.StrRevuHelpWebResourceMac;
			}
		}

		public string StrTutorialsEllipsis
		{
			get
			{
				return Properties.Resources.StrTutorialsEllipsis;
			}
		}

		public string StrCloseProjectDocWithProjectTab
		{
			get
			{
				return Properties.Resources.StrCloseProjectDocWithProjectTab;
			}
		}

		public string StrOpenProjectDocSplitView
		{
			get
			{
				return Properties.Resources.StrOpenProjectDocSplitView;
			}
		}

		/// <summary>
		/// Unlike most properties here, the name has no Str prefix, but it reads the resource
		/// member of exactly the same name.
		/// </summary>
		public string StudioUnableModifyCloudServerConfig
		{
			get
			{
				return Properties.Resources.StudioUnableModifyCloudServerConfig;
			}
		}

		public string StrFeatureHelpReportIssue
		{
			get
			{
				return Properties.Resources.StrFeatureHelpReportIssue;
			}
		}

		public string StrFeatureHelpKeyShortcuts
		{
			get
			{
				return Properties.Resources.StrFeatureHelpKeyShortcuts;
			}
		}

		/// <summary>
		/// Returned as stored, like every other value here; this getter does not check or change
		/// the text.
		/// </summary>
		public string StrGlobalTechnicalSupportURL
		{
			get
			{
				return Properties.Resources.StrGlobalTechnicalSupportURL;
			}
		}

		/// <summary>
		/// The value comes from the resource table like any label, so changing the resource entry
		/// changes the returned text without touching this code.
		/// </summary>
		public string StrKeyboardShortcutsFilename
		{
			get
			{
				return Properties.Resources.StrKeyboardShortcutsFilename;
			}
		}

		public string StrOfflineAccess
		{
			get
			{
				return Properties.Resources.StrOfflineAccess;
			}
		}

		public string StrDoYouWantToSetUpPIN
		{
			get
			{
				return Properties.Resources.StrDoYouWantToSetUpPIN;
			}
		}

		public string StrPINColon
		{
			get
			{
				return Properties.Resources.StrPINColon;
			}
		}

		public string StrSetUpPIN
		{
			get
			{
				return Properties.Resources.StrSetUpPIN;
			}
		}

		public string StrSkipForNow
		{
			get
			{
				return Properties.Resources.StrSkipForNow;
			}
		}

		public string StrSkipPINInstructions
		{
			get
			{
				return Properties.Resources.StrSkipPINInstructions;
			}
		}

		public string StrGoBack
		{
			get
			{
				return Properties.Resources.StrGoBack;
			}
		}

		public string StrPINInstructions
		{
			get
			{
				return Properties.Resources.StrPINInstructions;
			}
		}

		public string StrPINSetupLocation
		{
			get
			{
				return Properties.Resources.StrPINSetupLocation;
			}
		}

		public string StrEmailNotFound
		{
			get
			{
				return Properties.Resources.StrEmailNotFound;
			}
		}

		public string StrEmailNotMatch
		{
			get
			{
				return Properties.Resources.StrEmailNotMatch;
			}
		}

		public string StrTryAgain
		{
			get
			{
				return Properties.Resources.StrTryAgain;
			}
		}

		public string StrInvalidPIN
		{
			get
			{
				return Properties.Resources.StrInvalidPIN;
			}
		}

		public string StrPINNotMatch
		{
			get
			{
				return Properties.Resources.StrPINNotMatch;
			}
		}

		public string StrOfflineErrorSettingPIN
		{
			get
			{
				return Properties.Resources.StrOfflineErrorSettingPIN;
			}
		}

		public string StrProjectActivity
		{
			get
			{
				return Properties.Resources.StrProjectActivity;
			}
		}

		public string StrNoActivity
		{
			get
			{
				return Properties.Resources.StrNoActivity;
			}
		}

		public string StrUploadStatus
		{
			get
			{
				return Properties.Resources.StrUploadStatus;
			}
		}

		public string StrUploads
		{
			get
			{
				return Properties.Resources.StrUploads;
			}
		}

		public string StrGettingFiles
		{
			get
			{
				return Properties.Resources.StrGettingFiles;
			}
		}

		/// <summary>
		/// Returned unformatted; no values are put into the text here. The same holds for
		/// StrGettingFilesXofY below.
		/// </summary>
		public string StrGettingFoldersXofY
		{
			get
			{
				return Properties.Resources.StrGettingFoldersXofY;
			}
		}

		public string StrGettingFilesXofY
		{
			get
			{
				return Properties.Resources.StrGettingFilesXofY;
			}
		}

		public string StrHatchColor
		{
			get
			{
				return Properties.Resources.StrHatchColor;
			}
		}

		public string StrHatchScale
		{
			get
			{
				return Properties.Resources.StrHatchScale;
			}
		}

		public string StrDirection
		{
			get
			{
				return Properties.Resources.StrDirection;
			}
		}

		public string StrSaveAccessText
		{
			get
			{
				return Properties.Resources.StrSaveAccessText;
			}
		}

		public string StrDontSaveAccessText
		{
			get
			{
				return Properties.Resources.StrDontSaveAccessText;
			}
		}

		public string StrCancelAccessText
		{
			get
			{
				return Properties.Resources.StrCancelAccessText;
			}
		}

		public string StrConnected
		{
			get
			{
				return Properties.Resources.StrConnected;
			}
		}

		public string StrListOpenDocuments
		{
			get
			{
				return Properties.Resources.StrListOpenDocuments;
			}
		}

		public string StrMaximizeRestore
		{
			get
			{
				return Properties.Resources.StrMaximizeRestore;
			}
		}

		public string StrLicenseAgreement
		{
			get
			{
				return Properties.Resources.StrLicenseAgreement;
			}
		}

		public string StrIAccept
		{
			get
			{
				return Properties.Resources.StrIAccept;
			}
		}

		public string StrIDecline
		{
			get
			{
				return Properties.Resources.StrIDecline;
			}
		}

		public string StrStudioServerStatus
		{
			get
			{
				return Properties.Resources.StrStudioServerStatus;
			}
		}

		public string StrConfiguration
		{
			get
			{
				return Properties.Resources.StrConfiguration;
			}
		}

		public string StrMaximize
		{
			get
			{
				return Properties.Resources.StrMaximize;
			}
		}

		public string StrSetToSync
		{
			get
			{
				return Properties.Resources.StrSetToSync;
			}
		}

		public string StrIncludedInSync
		{
			get
			{
				return Properties.Resources.StrIncludedInSync;
			}
		}

		public string StrConflict
		{
			get
			{
				return Properties.Resources.StrConflict;
			}
		}

		public string StrOfflineEdits
		{
			get
			{
				return Properties.Resources.StrOfflineEdits;
			}
		}

		/// <summary>
		/// The property writes CheckOut with a capital O, while the resource member it reads is
		/// StrAvailableForCheckout with a lower-case o. Both spellings must be kept as they are, or
		/// the getter will no longer compile.
		/// </summary>
		public string StrAvailableForCheckOut
		{
			get
			{
				return Properties.Resources.StrAvailableForCheckout;
			}
		}

		public string StrKeyOemOpenBrackets
		{
			get
			{
				return Properties.Resources.StrKeyOemOpenBrackets;
			}
		}

		public string StrKeyOemCloseBrackets
		{
			get
			{
				return Properties.Resources.StrKeyOemCloseBrackets;
			}
		}

		/// <summary>
		/// This getter and the three after it, for Oem3, Oem6 and Oem7, each read the resource
		/// member of identical name. The numbers are part of those names, and the series has no
		/// entries for 2, 4 or 5.
		/// </summary>
		public string StrKeyOem1
		{
			get
			{
				return Properties.Resources.StrKeyOem1;
			}
		}

		public string StrKeyOem3
		{
			get
			{
				return Properties.Resources.StrKeyOem3;
			}
		}

		public string StrKeyOem6
		{
			get
			{
				return Properties.Resources.StrKeyOem6;
			}
		}

		public string StrKeyOem7
		{
			get
			{
				return Properties.Resources.StrKeyOem7;
			}
		}

		public string StrApplyUnsavedChanges
		{
			get
			{
				return Properties.Resources.StrApplyUnsavedChanges;
			}
		}

		public string StrCouldNotLoadShortcutPresetFile
		{
			get
			{
				return Properties.Resources.StrCouldNotLoadShortcutPresetFile;
			}
		}

		public string StrCouldNotExportShortcutPresetFile
		{
			get
			{
				return Properties.Resources.StrCouldNotExportShortcutPresetFile;
			}
		}

		public string StrFeaturePublishAsFlattened
		{
			get
			{
				return Properties.Resources.StrFeaturePublishAsFlattened;
			}
		}

		public string StrAreYouSureRecalculate
		{
			get
			{
				return Properties.Resources.StrAreYouSureRecalculate;
			}
		}

		public string StrAllMeasurementMarkupsOnPageWillBeUpdated
		{
			get
			{
				return Properties.Resources.StrAllMeasurementMarkupsOnPageWillBeUpdated;
			}
		}

		public string StrAuthority
		{
			get
			{
				return Properties.Resources.StrAuthority;
			}
		}

		public string StrPrintCurrentView
		{
			get
			{
				return Properties.Resources.StrPrintCurrentView;
			}
		}

		public string StrSelectPrintWindow
		{
			get
			{
				return Properties.Resources.StrSelectPrintWindow;
			}
		}

		/// <summary>
		/// The property name is longer than the member it reads. The resource member is
		/// StrHelpMirilixImproveByAutomaticallySendingUsageData, which lacks the ItsProducts part.
		/// Renaming the property does not affect the resource, and the reverse also holds.
		/// </summary>
		public string StrHelpMirilixImproveItsProductsByAutomaticallySendingUsageData
		{
			get
			{
				return Properties.Resources.StrHelpMirilixImproveByAutomaticallySendingUsageData;
			}
		}

		/// <summary>
		/// The property is singular but reads the plural resource member StrFeatures. A member
		/// named StrFeature, if there is one, is not what this returns.
		/// </summary>
		public string StrFeature
		{
			get
			{
				return Properties.Resources.StrFeatures;
			}
		}

		public string StrAcceleratedRendering
		{
			get
			{
				return Properties.Resources.StrAcceleratedRendering;
			}
		}

		public string StrShowDrawingProgressInTab
		{
			get
			{
				return Properties.Resources.StrShowDrawingProgressInTab;
			}
		}

		public string StrSendMirilixUsageData
		{
			get
			{
				return Properties.Resources.StrSendMirilixUsageData;
			}
		}

		public string StrSignatureUpdatedSinceSigned
		{
			get
			{
				return Properties.Resources.StrSignatureUpdatedSinceSigned;
			}
		}

		public string StrSignatureLockedOnSigning
		{
			get
			{
				return Properties.Resources.StrSignatureLockedOnSigning;
			}
		}

		public string StrMeasuredDistanceColon
		{
			get
			{
				return Properties.Resources.StrMeasuredDistanceColon;
			}
		}

		public string StrApplyScale
		{
			get
			{
				return Properties.Resources.StrApplyScale;
			}
		}

		/// <summary>
		/// The property ends in Folder but reads StrDragAndDropFilesFolders, with a plural s. Keep
		/// the resource member's spelling when editing either name.
		/// </summary>
		public string StrDragAndDropFilesFolder
		{
			get
			{
				return Properties.Resources.StrDragAndDropFilesFolders;
			}
		}

		public string StrOrSelectOptionBelow
		{
			get
			{
				return Properties.Resources.StrOrSelectOptionBelow;
			}
		}

		public string StrSaveScaleInPage
		{
			get
			{
				return Properties.Resources.StrSaveScaleInPage;
			}
		}

		public string StrPasswordError
		{
			get
			{
				return Properties.Resources.StrPasswordError;
			}
		}

		public string StrIProtectedPrompt
		{
			get
			{
				return Properties.Resources.StrIProtectedPrompt;
			}
		}

		public string StrPDFPackageRevuMessage
		{
			get
			{
				return Properties.Resources.StrPDFPackageRevuMessage;
			}
		}

		public string WarnStrGpuChange
		{
			get
			{
				return Properties.Resources.WarnStrGpuChange;
			}
		}

		public string StrUpdateRevu
		{
			get
			{
				return Properties.Resources.StrUpdateRevu;
			}
		}

		public string StrNewRevuVersion
		{
			get
			{
				return Properties.Resources.StrNewRevuVersion;
			}
		}

		public string StrSkipThisVersion
		{
			get
			{
				return Properties.Resources.StrSkipThisVersion;
			}
		}

		public string StrRemindMeLater
		{
			get
			{
				return Properties.Resources.StrRemindMeLater;
			}
		}

		public string StrDownload
		{
			get
			{
				return Properties.Resources.StrDownload;
			}
		}

		public string StrConfirmSkipUpdateHeader
		{
			get
			{
				return Properties.Resources.StrConfirmSkipUpdateHeader;
			}
		}

		public string StrConfirmSkipUpdateMsg
		{
			get
			{
				return Properties.Resources.StrConfirmSkipUpdateMsg;
			}
		}

		public string StrUpdateInsufficientDiskSpace
		{
			get
			{
				return Properties.Resources.StrUpdateInsufficientDiskSpace;
			}
		}

		/// <summary>
		/// Returned raw, like StrUpdateInsufficientDiskSpace just above; this getter does not
		/// insert any size into the text.
		/// </summary>
		public string StrUpdateInsufficientDiskSpaceSize
		{
			get
			{
				return Properties.Resources.StrUpdateInsufficientDiskSpaceSize;
			}
		}

		public string StrUpdateInstall
		{
			get
			{
				return Properties.Resources.StrUpdateInstall;
			}
		}

		public string StrUpdateReady
		{
			get
			{
				return Properties.Resources.StrUpdateReady;
			}
		}

		public string StrUpdateReadyMsg
		{
			get
			{
				return Properties.Resources.StrUpdateReadyMsg;
			}
		}

		public string StrAreYouSureYouWantToCancel
		{
			get
			{
				return Properties.Resources.StrAreYouSureYouWantToCancel;
			}
		}

		public string StrUpdateCancelMsg
		{
			get
			{
				return Properties.Resources.StrUpdateCancelMsg;
			}
		}

		public string StrTimeRemaining
		{
			get
			{
				return Properties.Resources.StrTimeRemaining;
			}
		}

		/// <summary>
		/// Returned without formatting; the getter passes no numbers into the text.
		/// </summary>
		public string StrDownloadedMBOfMB
		{
			get
			{
				return Properties.Resources.StrDownloadedMBOfMB;
			}
		}

		public string StrErrDownloadingUpdate
		{
			get
			{
				return Properties.Resources.StrErrDownloadingUpdate;
			}
		}

		public string StrErrDownloadingUpdateMsg
		{
			get
			{
				return Properties.Resources.StrErrDownloadingUpdateMsg;
			}
		}

		public string StrRevuUpToDate
		{
			get
			{
				return Properties.Resources.StrRevuUpToDate;
			}
		}

		public string StrRevuUpToDateMsg
		{
			get
			{
				return Properties.Resources.StrRevuUpToDateMsg;
			}
		}

		public string StrCheckingForUpdates
		{
			get
			{
				return Properties.Resources.StrCheckingForUpdates;
			}
		}

		public string StrUnableToConnect
		{
			get
			{
				return Properties.Resources.StrUnableToConnect;
			}
		}

		public string StrUnableToConnectMsg
		{
			get
			{
				return Properties.Resources.StrUnableToConnectMsg;
			}
		}

		public string StrDynamicToolSetScaler
		{
			get
			{
				return Properties.Resources.StrDynamicToolSetScaler;
			}
		}

		public string StrSelectEnterOrCalibrate
		{
			get
			{
				return Properties.Resources.StrSelectEnterOrCalibrate;
			}
		}

		public string StrUseScale
		{
			get
			{
				return Properties.Resources.StrUseScale;
			}
		}

		public string StrAddCurrentFileToNewSession
		{
			get
			{
				return Properties.Resources.StrAddCurrentFileToNewSession;
			}
		}

		public string StrVerifyingThatDocumentsCanBeSavedToDestination
		{
			get
			{
				return Properties.Resources.StrVerifyingThatDocumentsCanBeSavedToDestination;
			}
		}

		public string StrCheckOutSelectedFiles
		{
			get
			{
				return Properties.Resources.StrCheckOutSelectedFiles;
			}
		}

		public string StrCreateANewFolderWithinTheCurrentFolder
		{
			get
			{
				return Properties.Resources.StrCreateANewFolderWithinTheCurrentFolder;
			}
		}

		public string StrOpenCurrentProjectCopy
		{
			get
			{
				return Properties.Resources.StrOpenCurrentProjectCopy;
			}
		}

		public string StrOpenTheFile
		{
			get
			{
				return Properties.Resources.StrOpenTheFile;
			}
		}

		public string StrReplaceCurrentSelection
		{
			get
			{
				return Properties.Resources.StrReplaceCurrentSelection;
			}
		}

		public string StrRevertChangesForCurrentSelection
		{
			get
			{
				return Properties.Resources.StrRevertChangesForCurrentSelection;
			}
		}

		public string StrShareLinkToSelectedFile
		{
			get
			{
				return Properties.Resources.StrShareLinkToSelectedFile;
			}
		}
	}
}
