/*
 * Exposes string resources as read-only instance properties, each of which returns the static
 * member of the same name on Resources. No field, cache or constructor appears among these
 * members, so every read goes back to Resources and gets whatever that member yields at the moment
 * of the call. No property has a setter, so callers cannot replace text through this class. Each
 * property name matches its Resources member exactly, including case, numeric suffixes and
 * spelling, so a rename on either side has to be made on both or the build breaks.
 */
using System;
using System.Resources;

using Mirilix.Core;
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// The getter does no null or empty check of its own, so if Resources yields null or an
        /// empty string for this entry, callers receive exactly that.
        /// </summary>
        public String StrPDFAXObjectTransparencyGroup
        {
            get { return Resources.StrPDFAXObjectTransparencyGroup; }
        }

        /// <summary>
        /// This entry is separate from StrPDFAXObjectTransparencyGroup above. Nothing here derives
        /// one from the other, so changing one resource leaves the other as it was.
        /// </summary>
        public String StrPDFAXObjectTransparencyGroupRemoved
        {
            get { return Resources.StrPDFAXObjectTransparencyGroupRemoved; }
        }

        public String StrPDFBookmarks
        {
            get { return Resources.StrPDFBookmarks; }
        }

        /// <summary>
        /// StrPDFContainsSecurityRemoved further down reads a different Resources member. The two
        /// texts are kept apart rather than built from a shared base string.
        /// </summary>
        public String StrPDFContainsDocumentSecurity
        {
            get { return Resources.StrPDFContainsDocumentSecurity; }
        }

        public String StrPDFContainsEmbeddedFiles
        {
            get { return Resources.StrPDFContainsEmbeddedFiles; }
        }

        /// <summary>
        /// The getter returns the same text on every read unless the Resources member itself
        /// changes what it yields, because no value is stored in this instance.
        /// </summary>
        public String StrPDFContainsEmbeddedPostscript
        {
            get { return Resources.StrPDFContainsEmbeddedPostscript; }
        }

        public String StrPDFContainsSecurityRemoved
        {
            get { return Resources.StrPDFContainsSecurityRemoved; }
        }

        /// <summary>
        /// The result is returned as is. No trimming, casing or punctuation is added in this class,
        /// so what appears on screen is decided entirely by the resource entry.
        /// </summary>
        public String StrPDFDocumentInfoMismatch
        {
            get { return Resources.StrPDFDocumentInfoMismatch; }
        }

        public String StrPDFDoesNotHaveAnID
        {
            get { return Resources.StrPDFDoesNotHaveAnID; }
        }

        /// <summary>
        /// StrPDFFiles, StrPDFFilesExportDataFromColon, StrPDFFilesFilter and
        /// StrPDFFilesWillBeDiscarded each read their own member. No text is joined or shared
        /// between them here.
        /// </summary>
        public String StrPDFFiles
        {
            get { return Resources.StrPDFFiles; }
        }

        public String StrPDFFilesExportDataFromColon
        {
            get { return Resources.StrPDFFilesExportDataFromColon; }
        }

        /// <summary>
        /// The filter text is passed through untouched. Any separators inside it are not parsed,
        /// split or checked by this getter, so a malformed entry reaches the caller unchanged.
        /// </summary>
        public String StrPDFFilesFilter
        {
            get { return Resources.StrPDFFilesFilter; }
        }

        public String StrPDFFilesWillBeDiscarded
        {
            get { return Resources.StrPDFFilesWillBeDiscarded; }
        }

        public String StrPDFFilter
        {
            get { return Resources.StrPDFFilter; }
        }

        /// <summary>
        /// This name starts with a lowercase s, unlike the properties around it. C# names are
        /// case-sensitive, so callers must use this exact spelling, and it remains a different
        /// member from StrPDFFilter above.
        /// </summary>
        public String strPDFFilter_1
        {
            get { return Resources.strPDFFilter_1; }
        }

        public String StrPDFFlowReport
        {
            get { return Resources.StrPDFFlowReport; }
        }

        public String StrPDFHeaderIsNotAtStart
        {
            get { return Resources.StrPDFHeaderIsNotAtStart; }
        }

        public String StrPDFIconColor
        {
            get { return Resources.StrPDFIconColor; }
        }

        /// <summary>
        /// Like every getter in this class, this one reads no instance state. Concurrent reads on
        /// one object share nothing here; whether they are safe depends only on Resources.
        /// </summary>
        public String StrPDFIndirectRefErrors
        {
            get { return Resources.StrPDFIndirectRefErrors; }
        }

        public String StrPDFOptions
        {
            get { return Resources.StrPDFOptions; }
        }

        public String StrPDFPackageReport
        {
            get { return Resources.StrPDFPackageReport; }
        }

        public String StrPDFPageContents
        {
            get { return Resources.StrPDFPageContents; }
        }

        /// <summary>
        /// The lowercase tail of the name is kept as it stands because it must match the Resources
        /// member. No casing logic is applied to the name or the value.
        /// </summary>
        public String StrPDFpdf
        {
            get { return Resources.StrPDFpdf; }
        }

        /// <summary>
        /// This one is StrPDFPostProcessSetting, in the singular. StrPDFProstProcessSettings a few
        /// entries below maps to a different Resources member, and neither getter falls back to the
        /// other.
        /// </summary>
        public String StrPDFPostProcessSetting
        {
            get { return Resources.StrPDFPostProcessSetting; }
        }

        public String StrPDFProducerColon
        {
            get { return Resources.StrPDFProducerColon; }
        }

        /// <summary>
        /// The spelling of this name is the key to its Resources member. Renaming only this
        /// property, or only the resource, makes the build fail rather than silently returning
        /// other text.
        /// </summary>
        public String StrPDFProstProcessSettings
        {
            get { return Resources.StrPDFProstProcessSettings; }
        }

        public String StrPDFSecurity
        {
            get { return Resources.StrPDFSecurity; }
        }

        public String StrPDFSettings
        {
            get { return Resources.StrPDFSettings; }
        }

        public String StrPDFStreamErrors
        {
            get { return Resources.StrPDFStreamErrors; }
        }

        public String StrPDFSuffix
        {
            get { return Resources.StrPDFSuffix; }
        }

        /// <summary>
        /// Entries whose names end in Colon are separate members from their plain forms, for
        /// example StrPDFVersion and StrPDFVersionColon. Any colon comes from the resource itself,
        /// since this class never appends one.
        /// </summary>
        public String StrPDFTypeColon
        {
            get { return Resources.StrPDFTypeColon; }
        }

        public String StrPDFVersion
        {
            get { return Resources.StrPDFVersion; }
        }

        /// <summary>
        /// Returns the Colon variant directly rather than adding punctuation to StrPDFVersion, so
        /// the two stay separately translatable.
        /// </summary>
        public String StrPDFVersionColon
        {
            get { return Resources.StrPDFVersionColon; }
        }

        public String StrPDFXObjectResourceIssues
        {
            get { return Resources.StrPDFXObjectResourceIssues; }
        }

        public String StrPenAndHighlightCursorColon
        {
            get { return Resources.StrPenAndHighlightCursorColon; }
        }

        public String StrPenCommitmentIntervalColon
        {
            get { return Resources.StrPenCommitmentIntervalColon; }
        }

        /// <summary>
        /// StrPending, StrPendingActivityConfirmation, StrPendingChanges and StrPendingDeletion
        /// each read their own member. Nothing here combines a shared prefix with a suffix.
        /// </summary>
        public String StrPending
        {
            get { return Resources.StrPending; }
        }

        public String StrPendingActivityConfirmation
        {
            get { return Resources.StrPendingActivityConfirmation; }
        }

        public String StrPendingChanges
        {
            get { return Resources.StrPendingChanges; }
        }

        public String StrPendingDeletion
        {
            get { return Resources.StrPendingDeletion; }
        }

        public String StrPenInput
        {
            get { return Resources.StrPenInput; }
        }

        public String StrPenProperties
        {
            get { return Resources.StrPenProperties; }
        }

        public String StrPercentageOptions
        {
            get { return Resources.StrPercentageOptions; }
        }

        /// <summary>
        /// StrPercent and StrPercentDecrease are read independently. No number formatting or sign
        /// handling is done in this class.
        /// </summary>
        public String StrPercent
        {
            get { return Resources.StrPercent; }
        }

        public String StrPercentDecrease
        {
            get { return Resources.StrPercentDecrease; }
        }

        public String StrPerimeterMeasurement
        {
            get { return Resources.StrPerimeterMeasurement; }
        }

        public String StrPerimeterMeasurementProperties
        {
            get { return Resources.StrPerimeterMeasurementProperties; }
        }

        public String StrPeriod
        {
            get { return Resources.StrPeriod; }
        }

        /// <summary>
        /// The 2 is part of the member name, not an index, so StrPeriod2 and StrPeriod are two
        /// unrelated lookups with nothing shared between them.
        /// </summary>
        public String StrPeriod2
        {
            get { return Resources.StrPeriod2; }
        }

        public String StrPermission
        {
            get { return Resources.StrPermission; }
        }

        public String StrPermissionDenied
        {
            get { return Resources.StrPermissionDenied; }
        }

        /// <summary>
        /// StrPermissions, StrPermissionsColon and StrPermission are three members. Callers must
        /// pick the exact name they need, because no plural or punctuation rule is applied here.
        /// </summary>
        public String StrPermissions
        {
            get { return Resources.StrPermissions; }
        }

        public String StrPermissionsColon
        {
            get { return Resources.StrPermissionsColon; }
        }

        public String StrPermissionSetOnPDF
        {
            get { return Resources.StrPermissionSetOnPDF; }
        }

        public String StrPermittedChangesAfterCertifyingColon
        {
            get { return Resources.StrPermittedChangesAfterCertifyingColon; }
        }

        public String StrPermittedChangesColon
        {
            get { return Resources.StrPermittedChangesColon; }
        }

        public String StrPerspective
        {
            get { return Resources.StrPerspective; }
        }

        /// <summary>
        /// The two perspective entries differ only in the middle of their names. Each maps
        /// one-to-one to its Resources member, and there is no shared lookup between them.
        /// </summary>
        public String StrPerspectiveLeftTopFrontIso
        {
            get { return Resources.StrPerspectiveLeftTopFrontIso; }
        }

        public String StrPerspectiveLeftTopFrontOrthogonalIso
        {
            get { return Resources.StrPerspectiveLeftTopFrontOrthogonalIso; }
        }

        public String StrPhoneNumber
        {
            get { return Resources.StrPhoneNumber; }
        }

        public String StrPhoto
        {
            get { return Resources.StrPhoto; }
        }

        public String StrPhotographsJPEG
        {
            get { return Resources.StrPhotographsJPEG; }
        }

        public String StrPhotoResolutionColon
        {
            get { return Resources.StrPhotoResolutionColon; }
        }

        public String StrPhotoVideoAudio
        {
            get { return Resources.StrPhotoVideoAudio; }
        }

        public String StrPhysicalProperties
        {
            get { return Resources.StrPhysicalProperties; }
        }

        public String StrPicas
        {
            get { return Resources.StrPicas; }
        }

        /// <summary>
        /// The numeric suffix marks a distinct member from StrPicas. The same one-to-one pattern
        /// holds for StrPoints1 and StrPrefix1 below.
        /// </summary>
        public String StrPicas1
        {
            get { return Resources.StrPicas1; }
        }

        public String StrPickCustomFolder
        {
            get { return Resources.StrPickCustomFolder; }
        }

        public String StrPickPoints
        {
            get { return Resources.StrPickPoints; }
        }

        public String StrPin
        {
            get { return Resources.StrPin; }
        }

        public String StrPinFile
        {
            get { return Resources.StrPinFile; }
        }

        public String StrPinFolder
        {
            get { return Resources.StrPinFolder; }
        }

        public String StrPinned
        {
            get { return Resources.StrPinned; }
        }

        public String StrPinnedCategory
        {
            get { return Resources.StrPinnedCategory; }
        }

        public String StrPitch
        {
            get { return Resources.StrPitch; }
        }

        /// <summary>
        /// Returns the raw entry. Any unit or colon shown to the user comes from the resource,
        /// because this getter performs no formatting.
        /// </summary>
        public String StrPixelDensityColon
        {
            get { return Resources.StrPixelDensityColon; }
        }

        public String StrPixelProximityAllowanceColon
        {
            get { return Resources.StrPixelProximityAllowanceColon; }
        }

        public String StrPixels
        {
            get { return Resources.StrPixels; }
        }

        public String StrPixelsinch
        {
            get { return Resources.StrPixelsinch; }
        }

        public String StrPKCS12Options
        {
            get { return Resources.StrPKCS12Options; }
        }

        public String StrPlace
        {
            get { return Resources.StrPlace; }
        }

        /// <summary>
        /// StrPLACEHOLDER, StrPlaceholder_1 and StrPLACEHOLDERForProductName differ in case as well
        /// as suffix. Each must be written exactly as declared to reach its own member.
        /// </summary>
        public String StrPLACEHOLDER
        {
            get { return Resources.StrPLACEHOLDER; }
        }

        /// <summary>
        /// Mixed case and an underscore suffix set this member apart from StrPLACEHOLDER. C# treats
        /// the two names as unrelated identifiers.
        /// </summary>
        public String StrPlaceholder_1
        {
            get { return Resources.StrPlaceholder_1; }
        }

        /// <summary>
        /// Returns the entry without substituting anything into it. Any replacement a caller wants
        /// to make is done on the returned string, not here.
        /// </summary>
        public String StrPLACEHOLDERForProductName
        {
            get { return Resources.StrPLACEHOLDERForProductName; }
        }

        public String StrPlacementColon
        {
            get { return Resources.StrPlacementColon; }
        }

        public String StrPlaces
        {
            get { return Resources.StrPlaces; }
        }

        public String StrPlaceSuggestionsInComment
        {
            get { return Resources.StrPlaceSuggestionsInComment; }
        }

        public String StrPlaneColorColon
        {
            get { return Resources.StrPlaneColorColon; }
        }

        public String StrPlay
        {
            get { return Resources.StrPlay; }
        }

        public String StrPleaseChooseAValidTitle
        {
            get { return Resources.StrPleaseChooseAValidTitle; }
        }

        /// <summary>
        /// Each Please entry is a full sentence kept as its own resource. Wording changes are made
        /// in the resource, with no edit needed in this class.
        /// </summary>
        public String StrPleaseCloseTheFileAndTryAgain
        {
            get { return Resources.StrPleaseCloseTheFileAndTryAgain; }
        }

        public String StrPleaseDescribeYourProblemBelow
        {
            get { return Resources.StrPleaseDescribeYourProblemBelow; }
        }

        public String StrPleaseEnterAUserName
        {
            get { return Resources.StrPleaseEnterAUserName; }
        }

        public String StrPleaseEnterNewFolderNameColon
        {
            get { return Resources.StrPleaseEnterNewFolderNameColon; }
        }

        /// <summary>
        /// The text is only displayed through this property. No credentials are read, stored or
        /// checked by this getter.
        /// </summary>
        public String StrPleaseEnterYourSharePointLoginCredentialsColon
        {
            get { return Resources.StrPleaseEnterYourSharePointLoginCredentialsColon; }
        }

        public String StrPleaseLeaveYourCurrentProjectAndTryAgain
        {
            get { return Resources.StrPleaseLeaveYourCurrentProjectAndTryAgain; }
        }

        public String StrPleaseNoteThatContentUsuallyCannotBeReduced
        {
            get { return Resources.StrPleaseNoteThatContentUsuallyCannotBeReduced; }
        }

        public String StrPleaseSelectADownloadFolder
        {
            get { return Resources.StrPleaseSelectADownloadFolder; }
        }

        public String StrPleaseSelectAFile
        {
            get { return Resources.StrPleaseSelectAFile; }
        }

        public String StrPleaseSelectAUserProfileAndADesktopLookThatBest
        {
            get { return Resources.StrPleaseSelectAUserProfileAndADesktopLookThatBest; }
        }

        public String StrPleaseSpecifySearchLocations
        {
            get { return Resources.StrPleaseSpecifySearchLocations; }
        }

        public String StrPleaseWaitUntilAllFilesHaveFinishedDownloading
        {
            get { return Resources.StrPleaseWaitUntilAllFilesHaveFinishedDownloading; }
        }

        /// <summary>
        /// StrPleaseWaitWhileSavingRemoteFilesEllipsis is a separate member. Any trailing ellipsis
        /// comes from the resource, as this class adds none.
        /// </summary>
        public String StrPleaseWaitWhileSavingRemoteFilesEllipsis
        {
            get { return Resources.StrPleaseWaitWhileSavingRemoteFilesEllipsis; }
        }

        public String StrPleaseWaitWhileWeRestoreTheRevision
        {
            get { return Resources.StrPleaseWaitWhileWeRestoreTheRevision; }
        }

        public String StrPlotArea
        {
            get { return Resources.StrPlotArea; }
        }

        public String StrPlotObjectLineweights
        {
            get { return Resources.StrPlotObjectLineweights; }
        }

        public String StrPlotOffset
        {
            get { return Resources.StrPlotOffset; }
        }

        /// <summary>
        /// The Plot entries each map to their own member. No grouping or ordering among them is
        /// enforced here, so their order in this class has no effect at run time.
        /// </summary>
        public String StrPlotOptions
        {
            get { return Resources.StrPlotOptions; }
        }

        public String StrPlotPaperspaceLast
        {
            get { return Resources.StrPlotPaperspaceLast; }
        }

        public String StrPlotQuality
        {
            get { return Resources.StrPlotQuality; }
        }

        public String StrPlotScale
        {
            get { return Resources.StrPlotScale; }
        }

        /// <summary>
        /// The name is used exactly as declared, including the lowercase pen, because it must match
        /// the Resources member letter for letter.
        /// </summary>
        public String StrPlotStyleTablepenAssignments
        {
            get { return Resources.StrPlotStyleTablepenAssignments; }
        }

        public String StrPlotTransparency
        {
            get { return Resources.StrPlotTransparency; }
        }

        public String StrPlotWithPlotStyles
        {
            get { return Resources.StrPlotWithPlotStyles; }
        }

        public String StrPluginLogsColon
        {
            get { return Resources.StrPluginLogsColon; }
        }

        public String StrPlugins
        {
            get { return Resources.StrPlugins; }
        }

        /// <summary>
        /// StrPlugins and StrPlugIntoApplicationsColon differ in case inside the name. Each is a
        /// distinct identifier and maps to a different member.
        /// </summary>
        public String StrPlugIntoApplicationsColon
        {
            get { return Resources.StrPlugIntoApplicationsColon; }
        }

        public String StrPlus
        {
            get { return Resources.StrPlus; }
        }

        public String StrPoints
        {
            get { return Resources.StrPoints; }
        }

        /// <summary>
        /// The suffix separates this member from StrPoints. Both are returned unchanged, and
        /// neither falls back to the other if one is empty.
        /// </summary>
        public String StrPoints1
        {
            get { return Resources.StrPoints1; }
        }

        public String StrPolygonMarkup
        {
            get { return Resources.StrPolygonMarkup; }
        }

        public String StrPolygonProperties
        {
            get { return Resources.StrPolygonProperties; }
        }

        public String StrPolygonSketchToScaleProperties
        {
            get { return Resources.StrPolygonSketchToScaleProperties; }
        }

        public String StrPolylengthMeasurement
        {
            get { return Resources.StrPolylengthMeasurement; }
        }

        public String StrPolylengthMeasurementProperties
        {
            get { return Resources.StrPolylengthMeasurementProperties; }
        }

        public String StrPolylineProperties
        {
            get { return Resources.StrPolylineProperties; }
        }

        /// <summary>
        /// StrPolyLineSketchToScaleProperties uses a capital L, while StrPolylineProperties above
        /// does not. C# matches names by exact case, so the two are never confused.
        /// </summary>
        public String StrPolyLineSketchToScaleProperties
        {
            get { return Resources.StrPolyLineSketchToScaleProperties; }
        }

        public String StrPopup
        {
            get { return Resources.StrPopup; }
        }

        /// <summary>
        /// StrPopup, StrPopUpOpacityColon and StrPopupOptions differ in case inside the name.
        /// Callers have to use each spelling exactly to reach the intended member.
        /// </summary>
        public String StrPopUpOpacityColon
        {
            get { return Resources.StrPopUpOpacityColon; }
        }

        public String StrPopupOptions
        {
            get { return Resources.StrPopupOptions; }
        }

        public String StrPortColon
        {
            get { return Resources.StrPortColon; }
        }

        public String StrPortMonitor
        {
            get { return Resources.StrPortMonitor; }
        }

        public String StrPortrait
        {
            get { return Resources.StrPortrait; }
        }

        /// <summary>
        /// Returns the Colon form as stored. Any trailing punctuation or spacing in the entry is
        /// kept, because nothing is trimmed.
        /// </summary>
        public String StrPortraitCameraRotationColon
        {
            get { return Resources.StrPortraitCameraRotationColon; }
        }

        public String StrPortraitPages
        {
            get { return Resources.StrPortraitPages; }
        }

        public String StrPosition
        {
            get { return Resources.StrPosition; }
        }

        public String StrPositionColon
        {
            get { return Resources.StrPositionColon; }
        }

        public String StrPostProcess
        {
            get { return Resources.StrPostProcess; }
        }

        public String StrPowerPoint
        {
            get { return Resources.StrPowerPoint; }
        }

        public String StrPowerPointEllipsis
        {
            get { return Resources.StrPowerPointEllipsis; }
        }

        /// <summary>
        /// Like StrPDFFilesFilter, the three PowerPoint filter entries are returned raw. Their
        /// inner structure is not split or validated here.
        /// </summary>
        public String StrPowerPointPresentationFilter
        {
            get { return Resources.StrPowerPointPresentationFilter; }
        }

        public String StrPowerPointShowFilter
        {
            get { return Resources.StrPowerPointShowFilter; }
        }

        public String StrPowerPointTemplateFilter
        {
            get { return Resources.StrPowerPointTemplateFilter; }
        }

        public String StrPowerSave
        {
            get { return Resources.StrPowerSave; }
        }

        public String StrPrecision
        {
            get { return Resources.StrPrecision; }
        }

        public String StrPreferencePanelCategoryInterface
        {
            get { return Resources.StrPreferencePanelCategoryInterface; }
        }

        public String StrPreferencePanelCategoryWindow
        {
            get { return Resources.StrPreferencePanelCategoryWindow; }
        }

        /// <summary>
        /// The PreferencePanel entries are independent lookups. Adding a new panel name means
        /// adding both a Resources member and a matching property here.
        /// </summary>
        public String StrPreferencePanel3DRendering
        {
            get { return Resources.StrPreferencePanel3DRendering; }
        }

        public String StrPreferencePanelGridAndSnap
        {
            get { return Resources.StrPreferencePanelGridAndSnap; }
        }

        public String StrPreferencePanelImportExport
        {
            get { return Resources.StrPreferencePanelImportExport; }
        }

        public String StrPreferencePanelPresentation
        {
            get { return Resources.StrPreferencePanelPresentation; }
        }

        public String StrPreferencePanelRendering
        {
            get { return Resources.StrPreferencePanelRendering; }
        }

        public String StrPreferencePanelSetsCategories
        {
            get { return Resources.StrPreferencePanelSetsCategories; }
        }

        public String StrPreferencePanelSketchToScale
        {
            get { return Resources.StrPreferencePanelSketchToScale; }
        }

        public String StrPreferencePanelSpelling
        {
            get { return Resources.StrPreferencePanelSpelling; }
        }

        public String StrPreferencePanelStartup
        {
            get { return Resources.StrPreferencePanelStartup; }
        }

        public String StrPreferencePanelStudio
        {
            get { return Resources.StrPreferencePanelStudio; }
        }

        public String StrPreferencePanelTablet
        {
            get { return Resources.StrPreferencePanelTablet; }
        }

        public String StrPreferencePanelWebTab
        {
            get { return Resources.StrPreferencePanelWebTab; }
        }

        public String StrPreferencePanelMarkupsList
        {
            get { return Resources.StrPreferencePanelMarkupsList; }
        }

        public String StrPreferencePanelRoomExtraction
        {
            get { return Resources.StrPreferencePanelRoomExtraction; }
        }

        public String StrPreferencePhotoDragDropAttachPhoto
        {
            get { return Resources.StrPreferencePhotoDragDropAttachPhoto; }
        }

        public String StrPreferenceSet
        {
            get { return Resources.StrPreferenceSet; }
        }

        public String StrPreferencesMenuOption
        {
            get { return Resources.StrPreferencesMenuOption; }
        }

        public String StrPreferencesXML
        {
            get { return Resources.StrPreferencesXML; }
        }

        /// <summary>
        /// The On and Off entries are separate members. No boolean maps to either of them in this
        /// class, so the caller picks which one to read.
        /// </summary>
        public String StrPreferenceTabletTouchPanZoomOff
        {
            get { return Resources.StrPreferenceTabletTouchPanZoomOff; }
        }

        public String StrPreferenceTabletTouchPanZoomOn
        {
            get { return Resources.StrPreferenceTabletTouchPanZoomOn; }
        }

        public String StrPrefix
        {
            get { return Resources.StrPrefix; }
        }

        /// <summary>
        /// This is a distinct member from StrPrefix and StrPrefixColon. All three are read
        /// independently, and none is built from another.
        /// </summary>
        public String StrPrefix1
        {
            get { return Resources.StrPrefix1; }
        }

        public String StrPrefixColon
        {
            get { return Resources.StrPrefixColon; }
        }

        /// <summary>
        /// Returned raw. This getter does no string formatting, so any substitution the caller
        /// needs is applied to the returned text.
        /// </summary>
        public String StrPrependedPagesFormat
        {
            get { return Resources.StrPrependedPagesFormat; }
        }

        public String StrPrependedWith
        {
            get { return Resources.StrPrependedWith; }
        }

        public String StrPrependSetNameToTitle
        {
            get { return Resources.StrPrependSetNameToTitle; }
        }

        public String StrPreProcessResults
        {
            get { return Resources.StrPreProcessResults; }
        }

        /// <summary>
        /// The name is kept exactly as the Resources member. The getter returns that entry's text
        /// unchanged, whatever its length.
        /// </summary>
        public String StrPresetDescriptionBlahBlahBlahBlahBlahBlahBlahBlah
        {
            get { return Resources.StrPresetDescriptionBlahBlahBlahBlahBlahBlahBlahBlah; }
        }

        public String StrPresets
        {
            get { return Resources.StrPresets; }
        }

        /// <summary>
        /// StrPresets and StrPresetColon read different members. One is not the other with a colon
        /// added by code.
        /// </summary>
        public String StrPresetColon
        {
            get { return Resources.StrPresetColon; }
        }

        public String StrPressEscapeKey
        {
            get { return Resources.StrPressEscapeKey; }
        }

        public String StrPressFinishWhenTheScanJobIsComplete
        {
            get { return Resources.StrPressFinishWhenTheScanJobIsComplete; }
        }

        public String StrPressureSensitive
        {
            get { return Resources.StrPressureSensitive; }
        }

        public String StrPreview
        {
            get { return Resources.StrPreview; }
        }

        public String StrPreviewColon
        {
            get { return Resources.StrPreviewColon; }
        }

        /// <summary>
        /// Returns the entry as stored. Nothing in this class builds or checks a file name from it.
        /// </summary>
        public String StrPreviewFilenamepdf
        {
            get { return Resources.StrPreviewFilenamepdf; }
        }

        public String StrPreviewTag
        {
            get { return Resources.StrPreviewTag; }
        }

        public String StrPrevious
        {
            get { return Resources.StrPrevious; }
        }

        /// <summary>
        /// Any trailing space in this entry is kept for the caller, because the getter returns the
        /// text without trimming.
        /// </summary>
        public String StrPreviousRevisionColonSpace
        {
            get { return Resources.StrPreviousRevisionColonSpace; }
        }

        public String StrPreviousRevisionsColon
        {
            get { return Resources.StrPreviousRevisionsColon; }
        }

        public String StrPrimaryColor
        {
            get { return Resources.StrPrimaryColor; }
        }

        public String StrPrimaryColors
        {
            get { return Resources.StrPrimaryColors; }
        }

        /// <summary>
        /// The name stands as declared and must match its Resources member exactly. Any change to
        /// it has to be made on both sides together.
        /// </summary>
        public String StrPrimaryServeColon
        {
            get { return Resources.StrPrimaryServeColon; }
        }

        public String StrPrintAll
        {
            get { return Resources.StrPrintAll; }
        }

        public String StrPrintBorder
        {
            get { return Resources.StrPrintBorder; }
        }

        public String StrPrintColon
        {
            get { return Resources.StrPrintColon; }
        }

        public String StrPrintColorAsBlack
        {
            get { return Resources.StrPrintColorAsBlack; }
        }

        public String StrPrintDataTypeColon
        {
            get { return Resources.StrPrintDataTypeColon; }
        }

        /// <summary>
        /// StrPrintEllipsis and StrPrintColon are separate members from any plain print text. Their
        /// punctuation comes from the resources.
        /// </summary>
        public String StrPrintEllipsis
        {
            get { return Resources.StrPrintEllipsis; }
        }

        public String StrPrinter
        {
            get { return Resources.StrPrinter; }
        }

        public String StrPrinterDriverColon
        {
            get { return Resources.StrPrinterDriverColon; }
        }

        public String StrPrinterLimit
        {
            get { return Resources.StrPrinterLimit; }
        }

        public String StrPrinterMonitor
        {
            get { return Resources.StrPrinterMonitor; }
        }

        /// <summary>
        /// The Printer entries are plain lookups. This class opens no printer and reads no printer
        /// state when a property is read.
        /// </summary>
        public String StrPrinterOptions
        {
            get { return Resources.StrPrinterOptions; }
        }

        public String StrPrinterPageManager
        {
            get { return Resources.StrPrinterPageManager; }
        }

        public String StrPrinterSetup
        {
            get { return Resources.StrPrinterSetup; }
        }

        public String StrPrintGrid
        {
            get { return Resources.StrPrintGrid; }
        }

        public String StrPrintImage
        {
            get { return Resources.StrPrintImage; }
        }

        /// <summary>
        /// StrPrintImageVectorGrid is a distinct member from StrPrintImage and StrPrintGrid, not a
        /// combination of them built at run time.
        /// </summary>
        public String StrPrintImageVectorGrid
        {
            get { return Resources.StrPrintImageVectorGrid; }
        }

        public String StrPrinting
        {
            get { return Resources.StrPrinting; }
        }

        /// <summary>
        /// Like every property above, this one returns its own Resources member directly. It has no
        /// setter, field or fallback text.
        /// </summary>
        public String StrPrintingColon
        {
            get { return Resources.StrPrintingColon; }
        }
    }
}
