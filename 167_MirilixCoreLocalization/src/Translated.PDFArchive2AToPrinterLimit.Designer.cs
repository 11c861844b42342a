namespace Mirilix.Core.Localization {
    using System.Resources;
    using Mirilix.Core.Localization.Properties;
    
    public sealed partial class Translated {
        
        public string StrPDFArchive2A => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFArchive2A;

        public string StrPDFAXObjectOPIObjectRemove => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFAXObjectOPIObjectRemove;

        public string StrPDFAXObjectOPIObjectRemoved => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFAXObjectOPIObjectRemoved;

        public string StrPDFAXObjectOptionalContentIssues => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFAXObjectOptionalContentIssues;

        public string StrPDFAXObjectOptionalContentRemoved => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFAXObjectOptionalContentRemoved;

        public string StrPDFAXObjectTransparencyGroup => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFAXObjectTransparencyGroup;

        public string StrPDFAXObjectTransparencyGroupRemoved => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFAXObjectTransparencyGroupRemoved;

        public string StrPDFBookmarks => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFBookmarks;

        public string StrPDFContainsDocumentSecurity => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFContainsDocumentSecurity;

        public string StrPDFContainsEmbeddedFiles => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFContainsEmbeddedFiles;

        public string StrPDFContainsEmbeddedPostscript => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFContainsEmbeddedPostscript;

        public string StrPDFContainsSecurityRemoved => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFContainsSecurityRemoved;

        public string StrPDFDocumentInfoMismatch => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFDocumentInfoMismatch;

        public string StrPDFDoesNotHaveAnID => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFDoesNotHaveAnID;

        public string StrPDFFiles => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFFiles;

        public string StrPDFFilesExportDataFromColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFFilesExportDataFromColon;

        public string StrPDFFilesFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFFilesFilter;

        public string StrPDFFilesWillBeDiscarded => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFFilesWillBeDiscarded;

        public string StrPDFFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFFilter;

        public string StrPDFFlowReport => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFFlowReport;

        public string StrPDFHeaderIsNotAtStart => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFHeaderIsNotAtStart;

        public string StrPDFIconColor => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFIconColor;

        public string StrPDFIndirectRefErrors => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFIndirectRefErrors;

        public string StrPDFOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFOptions;

        public string StrPDFPackageReport => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFPackageReport;

        public string StrPDFPageContents => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFPageContents;

        public string StrPDFPostProcessSetting => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFPostProcessSetting;

        public string StrPDFProducerColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFProducerColon;

        public string StrPDFProstProcessSettings => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFProstProcessSettings;

        public string StrPDFSecurity => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFSecurity;

        public string StrPDFSettings => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFSettings;

        public string StrPDFStreamErrors => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFStreamErrors;

        public string StrPDFTypeColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFTypeColon;

        public string StrPDFVersion => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFVersion;

        public string StrPDFVersionColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFVersionColon;

        public string StrPDFXObjectResourceIssues => Mirilix.Core.Localization.Properties.Translated.Resources.StrPDFXObjectResourceIssues;

        public string StrPenAndHighlightCursorColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPenAndHighlightCursorColon;

        public string StrPenCommitmentIntervalColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPenCommitmentIntervalColon;

        public string StrPending => Mirilix.Core.Localization.Properties.Translated.Resources.StrPending;

        public string StrPendingActivityConfirmation => Mirilix.Core.Localization.Properties.Translated.Resources.StrPendingActivityConfirmation;

        public string StrPendingChanges => Mirilix.Core.Localization.Properties.Translated.Resources.StrPendingChanges;

        public string StrPendingDeletion => Mirilix.Core.Localization.Properties.Translated.Resources.StrPendingDeletion;

        public string StrPenInput => Mirilix.Core.Localization.Properties.Translated.Resources.StrPenInput;

        public string StrPenProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPenProperties;

        public string StrPercentageOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrPercentageOptions;

        public string StrPercent => Mirilix.Core.Localization.Properties.Translated.Resources.StrPercent;

        public string StrPercentDecrease => Mirilix.Core.Localization.Properties.Translated.Resources.StrPercentDecrease;

        public string StrPerimeterMeasurement => Mirilix.Core.Localization.Properties.Translated.Resources.StrPerimeterMeasurement;

        public string StrPerimeterMeasurementProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPerimeterMeasurementProperties;

        public string StrPeriod => Mirilix.Core.Localization.Properties.Translated.Resources.StrPeriod;

        public string StrPeriod2 => Mirilix.Core.Localization.Properties.Translated.Resources.StrPeriod2;

        public string StrPermission => Mirilix.Core.Localization.Properties.Translated.Resources.StrPermission;

        public string StrPermissionDenied => Mirilix.Core.Localization.Properties.Translated.Resources.StrPermissionDenied;

        public string StrPermissions => Mirilix.Core.Localization.Properties.Translated.Resources.StrPermissions;

        public string StrPermissionsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPermissionsColon;

        public string StrPermissionSetOnPDF => Mirilix.Core.Localization.Properties.Translated.Resources.StrPermissionSetOnPDF;

        public string StrPermittedChangesAfterCertifyingColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPermittedChangesAfterCertifyingColon;

        public string StrPermittedChangesColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPermittedChangesColon;

        public string StrPerspective => Mirilix.Core.Localization.Properties.Translated.Resources.StrPerspective;

        public string StrPerspectiveLeftTopFrontIso => Mirilix.Core.Localization.Properties.Translated.Resources.StrPerspectiveLeftTopFrontIso;

        public string StrPerspectiveLeftTopFrontOrthogonalIso => Mirilix.Core.Localization.Properties.Translated.Resources.StrPerspectiveLeftTopFrontOrthogonalIso;

        public string StrPhoneNumber => Mirilix.Core.Localization.Properties.Translated.Resources.StrPhoneNumber;

        public string StrPhoto => Mirilix.Core.Localization.Properties.Translated.Resources.StrPhoto;

        public string StrPhotographsJPEG => Mirilix.Core.Localization.Properties.Translated.Resources.StrPhotographsJPEG;

        public string StrPhotoResolutionColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPhotoResolutionColon;

        public string StrPhotoVideoAudio => Mirilix.Core.Localization.Properties.Translated.Resources.StrPhotoVideoAudio;

        public string StrPhysicalProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPhysicalProperties;

        public string StrPicas => Mirilix.Core.Localization.Properties.Translated.Resources.StrPicas;

        public string StrPicas1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrPicas1;

        public string StrPickCustomFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StrPickCustomFolder;

        public string StrPickPoints => Mirilix.Core.Localization.Properties.Translated.Resources.StrPickPoints;

        public string StrPin => Mirilix.Core.Localization.Properties.Translated.Resources.StrPin;

        public string StrPinFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrPinFile;

        public string StrPinFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StrPinFolder;

        public string StrPinned => Mirilix.Core.Localization.Properties.Translated.Resources.StrPinned;

        public string StrPinnedCategory => Mirilix.Core.Localization.Properties.Translated.Resources.StrPinnedCategory;

        public string StrPitch => Mirilix.Core.Localization.Properties.Translated.Resources.StrPitch;

        public string StrPixelDensityColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPixelDensityColon;

        public string StrPixelProximityAllowanceColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPixelProximityAllowanceColon;

        public string StrPixels => Mirilix.Core.Localization.Properties.Translated.Resources.StrPixels;

        public string StrPixelsinch => Mirilix.Core.Localization.Properties.Translated.Resources.StrPixelsinch;

        public string StrPKCS12Options => Mirilix.Core.Localization.Properties.Translated.Resources.StrPKCS12Options;

        public string StrPlace => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlace;

        public string StrPlacementColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlacementColon;

        public string StrPlaces => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlaces;

        public string StrPlaceSuggestionsInComment => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlaceSuggestionsInComment;

        public string StrPlaneColorColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlaneColorColon;

        public string StrPlay => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlay;

        public string StrPleaseChooseAValidTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseChooseAValidTitle;

        public string StrPleaseCloseTheFileAndTryAgain => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseCloseTheFileAndTryAgain;

        public string StrPleaseDescribeYourProblemBelow => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseDescribeYourProblemBelow;

        public string StrPleaseEnableMediaFeaturePack => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseEnableMediaFeaturePack;

        public string StrPleaseEnterAUserName => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseEnterAUserName;

        public string StrPleaseEnterNewFolderNameColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseEnterNewFolderNameColon;

        public string StrPleaseEnterYourSharePointLoginCredentialsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseEnterYourSharePointLoginCredentialsColon;

        public string StrPleaseLeaveYourCurrentProjectAndTryAgain => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain;

        public string StrPleaseNoteThatContentUsuallyCannotBeReduced => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseNoteThatContentUsuallyCannotBeReduced;

        public string StrPleaseSelectADownloadFolder => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseSelectADownloadFolder;

        public string StrPleaseSelectAFile => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseSelectAFile;

        public string StrPleaseSelectAUserProfileAndADesktopLookThatBest => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseSelectAUserProfileAndADesktopLookThatBest;

        public string StrPleaseSpecifySearchLocations => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseSpecifySearchLocations;

        public string StrPleaseWaitUntilAllFilesHaveFinishedDownloading => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseWaitUntilAllFilesHaveFinishedDownloading;

        public string StrPleaseWaitWhileSavingRemoteFilesEllipsis => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseWaitWhileSavingRemoteFilesEllipsis;

        public string StrPleaseWaitWhileWeRestoreTheRevision => Mirilix.Core.Localization.Properties.Translated.Resources.StrPleaseWaitWhileWeRestoreTheRevision;

        public string StrPlotArea => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotArea;

        public string StrPlotObjectLineweights => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotObjectLineweights;

        public string StrPlotOffset => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotOffset;

        public string StrPlotOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotOptions;

        public string StrPlotPaperspaceLast => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotPaperspaceLast;

        public string StrPlotQuality => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotQuality;

        public string StrPlotScale => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotScale;

        public string StrPlotStyleTablepenAssignments => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotStyleTablepenAssignments;

        public string StrPlotTransparency => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotTransparency;

        public string StrPlotWithPlotStyles => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlotWithPlotStyles;

        public string StrPluginLogsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPluginLogsColon;

        public string StrPlugins => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlugins;

        public string StrPlugIntoApplicationsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlugIntoApplicationsColon;

        public string StrPlus => Mirilix.Core.Localization.Properties.Translated.Resources.StrPlus;

        public string StrPoints => Mirilix.Core.Localization.Properties.Translated.Resources.StrPoints;

        public string StrPoints1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrPoints1;

        public string StrPolygonMarkup => Mirilix.Core.Localization.Properties.Translated.Resources.StrPolygonMarkup;

        public string StrPolygonProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPolygonProperties;

        public string StrPolygonSketchToScaleProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPolygonSketchToScaleProperties;

        public string StrPolylengthMeasurement => Mirilix.Core.Localization.Properties.Translated.Resources.StrPolylengthMeasurement;

        public string StrPolylengthMeasurementProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPolylengthMeasurementProperties;

        public string StrPolylineProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPolylineProperties;

        public string StrPolyLineSketchToScaleProperties => Mirilix.Core.Localization.Properties.Translated.Resources.StrPolyLineSketchToScaleProperties;

        public string StrPopup => Mirilix.Core.Localization.Properties.Translated.Resources.StrPopup;

        public string StrPopUpOpacityColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPopUpOpacityColon;

        public string StrPopupOptions => Mirilix.Core.Localization.Properties.Translated.Resources.StrPopupOptions;

        public string StrPortColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPortColon;

        public string StrPortMonitor => Mirilix.Core.Localization.Properties.Translated.Resources.StrPortMonitor;

        public string StrPortrait => Mirilix.Core.Localization.Properties.Translated.Resources.StrPortrait;

        public string StrPortraitCameraRotationColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPortraitCameraRotationColon;

        public string StrPortraitPages => Mirilix.Core.Localization.Properties.Translated.Resources.StrPortraitPages;

        public string StrPosition => Mirilix.Core.Localization.Properties.Translated.Resources.StrPosition;

        public string StrPositionColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPositionColon;

        public string StrPostProcess => Mirilix.Core.Localization.Properties.Translated.Resources.StrPostProcess;

        public string StrPowerPointPresentationFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrPowerPointPresentationFilter;

        public string StrPowerPointShowFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrPowerPointShowFilter;

        public string StrPowerPointTemplateFilter => Mirilix.Core.Localization.Properties.Translated.Resources.StrPowerPointTemplateFilter;

        public string StrPowerSave => Mirilix.Core.Localization.Properties.Translated.Resources.StrPowerSave;

        public string StrPrecision => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrecision;

        public string StrPreferencePanelCategoryInterface => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelCategoryInterface;

        public string StrPreferencePanelCategoryWindow => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelCategoryWindow;

        public string StrPreferencePanel3DRendering => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanel3DRendering;

        public string StrPreferencePanelGridAndSnap => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelGridAndSnap;

        public string StrPreferencePanelImportExport => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelImportExport;

        public string StrPreferencePanelPresentation => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelPresentation;

        public string StrPreferencePanelRendering => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelRendering;

        public string StrPreferencePanelSetsCategories => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelSetsCategories;

        public string StrPreferencePanelSketchToScale => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelSketchToScale;

        public string StrPreferencePanelSpelling => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelSpelling;

        public string StrPreferencePanelStartup => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelStartup;

        public string StrPreferencePanelTablet => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelTablet;

        public string StrPreferencePanelMarkupsList => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelMarkupsList;

        public string StrPreferencePanelRoomExtraction => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePanelRoomExtraction;

        public string StrPreferencePhotoDragDropAttachPhoto => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencePhotoDragDropAttachPhoto;

        public string StrPreferenceSet => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferenceSet;

        public string StrPreferencesMenuOption => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencesMenuOption;

        public string StrSourceFilesMenuOption => Mirilix.Core.Localization.Properties.Translated.Resources.StrSourceFilesMenuOption;

        public string StrPreferencesXML => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferencesXML;

        public string StrPreferenceTabletTouchPanZoomOff => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferenceTabletTouchPanZoomOff;

        public string StrPreferenceTabletTouchPanZoomOn => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreferenceTabletTouchPanZoomOn;

        public string StrPrefix => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrefix;

        public string StrPrefix1 => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrefix1;

        public string StrPrefixColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrefixColon;

        public string StrPrependedPagesFormat => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrependedPagesFormat;

        public string StrPrependedWith => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrependedWith;

        public string StrPrependSetNameToTitle => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrependSetNameToTitle;

        public string StrPreProcessResults => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreProcessResults;

        public string StrPresets => Mirilix.Core.Localization.Properties.Translated.Resources.StrPresets;

        public string StrPresetColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPresetColon;

        public string StrPressEscapeKey => Mirilix.Core.Localization.Properties.Translated.Resources.StrPressEscapeKey;

        public string StrPressFinishWhenTheScanJobIsComplete => Mirilix.Core.Localization.Properties.Translated.Resources.StrPressFinishWhenTheScanJobIsComplete;

        public string StrPressureSensitive => Mirilix.Core.Localization.Properties.Translated.Resources.StrPressureSensitive;

        public string StrPreview => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreview;

        public string StrPreviewColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreviewColon;

        public string StrPreviewFilenamepdf => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreviewFilenamepdf;

        public string StrPreviewTag => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreviewTag;

        public string StrPrevious => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrevious;

        public string StrPreviousRevisionColonSpace => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreviousRevisionColonSpace;

        public string StrPreviousRevisionsColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPreviousRevisionsColon;

        public string StrPrimaryColor => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrimaryColor;

        public string StrPrimaryColors => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrimaryColors;

        public string StrPrimaryServeColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrimaryServeColon;

        public string StrPrintAll => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrintAll;

        public string StrPrintBorder => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrintBorder;

        public string StrPrintColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrintColon;

        public string StrPrintColorAsBlack => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrintColorAsBlack;

        public string StrPrintDataTypeColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrintDataTypeColon;

        public string StrPrintEllipsis => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrintEllipsis;

        public string StrPrinter => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrinter;

        public string StrPrinterDriverColon => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrinterDriverColon;

        public string StrPrinterLimit => Mirilix.Core.Localization.Properties.Translated.Resources.StrPrinterLimit;
    }
}
