/*
 * Exposes a run of string values as read-only instance properties of CoreLocBind, each getter
 * returning the member of Resources with exactly the same name. The class holds no fields, and
 * nothing is cached or computed, so every read goes straight to Resources and yields whatever it
 * holds at that moment. The properties do not depend on one another and need no set-up call or
 * order of use. They are laid out largely in case-insensitive alphabetical order of the part after
 * the StrFeature prefix, from StrFeatureLineStyleSets to StrFeatureValidateSignature, with
 * Str3DNavigation set among the navigation entries.
 */
using Mirilix.Core.Localization.Properties;

namespace Mirilix.Core.Localization {
    public partial class CoreLocBind{
        /// <summary>
        /// No property here has a setter, so callers can only read them; to change the text one of
        /// them returns, change the matching Resources entry, since this code only passes the value
        /// through.
        /// </summary>
        public string StrFeatureLineStyleSets {
            get {
                return Resources.StrFeatureLineStyleSets;
            }
        }
        
        /// <summary>
        /// Each getter names its Resources member directly, so the property name and the Resources
        /// member name must stay in step; renaming one side without the other stops the build
        /// instead of failing at run time.
        /// </summary>
        public string StrFeatureLock {
            get {
                return Resources.StrFeatureLock;
            }
        }
        
        /// <summary>
        /// Nothing checks the returned value, so whatever Resources holds for the key, an empty
        /// string included, reaches the caller unchanged.
        /// </summary>
        public string StrFeatureLookUp {
            get {
                return Resources.StrFeatureLookUp;
            }
        }
        
        /// <summary>
        /// Because no value is stored in this class, two reads of the same property can give
        /// different strings if what Resources returns changes between the calls.
        /// </summary>
        public string StrFeatureMakeASuggestion {
            get {
                return Resources.StrFeatureMakeASuggestion;
            }
        }
        
        public string StrFeatureManageSettings {
            get {
                return Resources.StrFeatureManageSettings;
            }
        }
        
        /// <summary>
        /// StrFeatureMarkForRedaction and StrFeatureMarkTextForRedaction read two separate keys, so
        /// their texts can be edited apart and one never falls back to the other.
        /// </summary>
        public string StrFeatureMarkForRedaction {
            get {
                return Resources.StrFeatureMarkForRedaction;
            }
        }
        
        public string StrFeatureMarkTextForRedaction {
            get {
                return Resources.StrFeatureMarkTextForRedaction;
            }
        }
        
        /// <summary>
        /// StrFeatureMarkup, StrFeatureMarkupLegend, StrFeatureMarkups and
        /// StrFeatureMarkupSpellingMistakes are four distinct keys; the plural is not built from
        /// the singular here, so each needs its own entry.
        /// </summary>
        public string StrFeatureMarkup {
            get {
                return Resources.StrFeatureMarkup;
            }
        }
        
        public string StrFeatureMarkupLegend {
            get {
                return Resources.StrFeatureMarkupLegend;
            }
        }
        
        /// <summary>
        /// Name matching is case-sensitive, as all C# identifiers are, so StrFeatureMarkups and
        /// StrFeatureMarkupSpellingMistakes must keep their exact casing to find their Resources
        /// members.
        /// </summary>
        public string StrFeatureMarkups {
            get {
                return Resources.StrFeatureMarkups;
            }
        }
        
        public string StrFeatureMarkupSpellingMistakes {
            get {
                return Resources.StrFeatureMarkupSpellingMistakes;
            }
        }
        
        /// <summary>
        /// The measure entries from StrFeatureMeasure to StrFeatureMeasureVolume each return one
        /// whole string; no shared part is joined to a suffix at run time, so every variant must be
        /// supplied in full.
        /// </summary>
        public string StrFeatureMeasure {
            get {
                return Resources.StrFeatureMeasure;
            }
        }
        
        public string StrFeatureMeasureArea {
            get {
                return Resources.StrFeatureMeasureArea;
            }
        }
        
        public string StrFeatureMeasureGeometric {
            get {
                return Resources.StrFeatureMeasureGeometric;
            }
        }
        
        public string StrFeatureMeasureLength {
            get {
                return Resources.StrFeatureMeasureLength;
            }
        }
        
        public string StrFeatureMeasurePerimeter {
            get {
                return Resources.StrFeatureMeasurePerimeter;
            }
        }
        
        public string StrFeatureMeasurePolylength {
            get {
                return Resources.StrFeatureMeasurePolylength;
            }
        }
        
        public string StrFeatureMeasureRadius {
            get {
                return Resources.StrFeatureMeasureRadius;
            }
        }
        
        /// <summary>
        /// StrFeatureMeasureTool sits after StrFeatureMeasureRadius and before
        /// StrFeatureMeasureVolume, following the alphabetical layout; a new measure entry goes by
        /// its name in the same way.
        /// </summary>
        public string StrFeatureMeasureTool {
            get {
                return Resources.StrFeatureMeasureTool;
            }
        }
        
        public string StrFeatureMeasureVolume {
            get {
                return Resources.StrFeatureMeasureVolume;
            }
        }
        
        public string StrFeatureMenuBar {
            get {
                return Resources.StrFeatureMenuBar;
            }
        }
        
        /// <summary>
        /// StrFeatureMergeCounts and StrFeatureMergeData are separate keys with no link between
        /// them in this code.
        /// </summary>
        public string StrFeatureMergeCounts {
            get {
                return Resources.StrFeatureMergeCounts;
            }
        }
        
        public string StrFeatureMergeData {
            get {
                return Resources.StrFeatureMergeData;
            }
        }
        
        public string StrFeatureMigrateTypewrittenText {
            get {
                return Resources.StrFeatureMigrateTypewrittenText;
            }
        }
        
        /// <summary>
        /// StrFeatureNavigate, StrFeatureNavigation and StrFeatureNavigationBar differ only by
        /// suffix, yet each reads its own Resources member, so editing one leaves the others as
        /// they are.
        /// </summary>
        public string StrFeatureNavigate {
            get {
                return Resources.StrFeatureNavigate;
            }
        }
        
        public string StrFeatureNavigation {
            get {
                return Resources.StrFeatureNavigation;
            }
        }
        
        public string StrFeatureNavigationBar {
            get {
                return Resources.StrFeatureNavigationBar;
            }
        }
        
        /// <summary>
        /// Str3DNavigation lacks the StrFeature prefix that the other properties here carry, but it
        /// works the same way and must keep matching Resources.Str3DNavigation by that exact name.
        /// </summary>
        public string Str3DNavigation {
            get {
                return Resources.Str3DNavigation;
            }
        }
        
        public string StrFeatureNew {
            get {
                return Resources.StrFeatureNew;
            }
        }
        
        /// <summary>
        /// StrFeatureNewStudioDashboardTab and StrFeatureNewWebTab each read their own key and
        /// share no text with StrFeatureNew.
        /// </summary>
        public string StrFeatureNewStudioDashboardTab {
            get {
                return Resources.StrFeatureNewStudioDashboardTab;
            }
        }

        public string StrFeatureNewWebTab {
            get {
                return Resources.StrFeatureNewWebTab;
            }
        }
        
        /// <summary>
        /// The Next entries for document, measurement, page and view are one group;
        /// StrFeaturePreviousDocument, StrFeaturePreviousPage and StrFeaturePreviousView are
        /// separate keys, so each direction's text is kept apart.
        /// </summary>
        public string StrFeatureNextDocument {
            get {
                return Resources.StrFeatureNextDocument;
            }
        }
        
        public string StrFeatureNextMeasurement {
            get {
                return Resources.StrFeatureNextMeasurement;
            }
        }
        
        public string StrFeatureNextPage {
            get {
                return Resources.StrFeatureNextPage;
            }
        }
        
        public string StrFeatureNextView {
            get {
                return Resources.StrFeatureNextView;
            }
        }
        
        public string StrFeatureNote {
            get {
                return Resources.StrFeatureNote;
            }
        }
        
        public string StrFeatureNumberPages {
            get {
                return Resources.StrFeatureNumberPages;
            }
        }
        
        /// <summary>
        /// Acronym names such as StrFeatureOCR keep their upper-case form because the Resources
        /// member must be spelled the same way.
        /// </summary>
        public string StrFeatureOCR {
            get {
                return Resources.StrFeatureOCR;
            }
        }
        
        public string StrFeatureOneFullPage {
            get {
                return Resources.StrFeatureOneFullPage;
            }
        }
        
        public string StrFeatureOpen {
            get {
                return Resources.StrFeatureOpen;
            }
        }
        
        public string StrFeatureOpenPopUpNote {
            get {
                return Resources.StrFeatureOpenPopUpNote;
            }
        }
        
        public string StrFeatureOpenStudioProjectTab {
            get {
                return Resources.StrFeatureOpenStudioProjectTab;
            }
        }
        
        public string StrFeatureOrder {
            get {
                return Resources.StrFeatureOrder;
            }
        }
        
        /// <summary>
        /// StrFeaturePageDown and StrFeaturePageUp sit apart in the layout because of their
        /// alphabetical order, but they return separate strings from their own keys.
        /// </summary>
        public string StrFeaturePageDown {
            get {
                return Resources.StrFeaturePageDown;
            }
        }
        
        /// <summary>
        /// StrFeaturePageLabelRename and StrFeaturePageLabelReset read distinct keys even though
        /// their names share a prefix.
        /// </summary>
        public string StrFeaturePageLabelRename {
            get {
                return Resources.StrFeaturePageLabelRename;
            }
        }
        
        public string StrFeaturePageLabelReset {
            get {
                return Resources.StrFeaturePageLabelReset;
            }
        }
        
        public string StrFeaturePageLayout {
            get {
                return Resources.StrFeaturePageLayout;
            }
        }
        
        /// <summary>
        /// StrFeaturePages, StrFeaturePageSetup and StrFeaturePageUp follow case-insensitive order,
        /// which puts the plural ahead of names that continue with more letters.
        /// </summary>
        public string StrFeaturePages {
            get {
                return Resources.StrFeaturePages;
            }
        }
        
        public string StrFeaturePageSetup {
            get {
                return Resources.StrFeaturePageSetup;
            }
        }
        
        public string StrFeaturePageUp {
            get {
                return Resources.StrFeaturePageUp;
            }
        }
        
        public string StrFeaturePaint {
            get {
                return Resources.StrFeaturePaint;
            }
        }
        
        public string StrFeaturePan {
            get {
                return Resources.StrFeaturePan;
            }
        }
        
        public string StrFeaturePaste {
            get {
                return Resources.StrFeaturePaste;
            }
        }
        
        public string StrFeaturePasteInPlace {
            get {
                return Resources.StrFeaturePasteInPlace;
            }
        }
        
        public string StrFeaturePastePages {
            get {
                return Resources.StrFeaturePastePages;
            }
        }
        
        /// <summary>
        /// The PDF entries from StrFeaturePDF to StrFeaturePDFUncompressed form one alphabetical
        /// run, each with its own key; the plain StrFeaturePDF string is not reused inside the
        /// others by this code.
        /// </summary>
        public string StrFeaturePDF {
            get {
                return Resources.StrFeaturePDF;
            }
        }
        
        public string StrFeaturePDFArchive {
            get {
                return Resources.StrFeaturePDFArchive;
            }
        }
        
        /// <summary>
        /// The digits at the end of StrFeaturePDFCompressed15 are part of the member name and must
        /// stay as they are for the lookup to compile.
        /// </summary>
        public string StrFeaturePDFCompressed15 {
            get {
                return Resources.StrFeaturePDFCompressed15;
            }
        }
        
        public string StrFeaturePDFPackage {
            get {
                return Resources.StrFeaturePDFPackage;
            }
        }
        
        public string StrFeaturePDFSummary {
            get {
                return Resources.StrFeaturePDFSummary;
            }
        }
        
        public string StrFeaturePDFUncompressed {
            get {
                return Resources.StrFeaturePDFUncompressed;
            }
        }
        
        public string StrFeaturePen {
            get {
                return Resources.StrFeaturePen;
            }
        }
        
        /// <summary>
        /// StrFeaturePhotoFromCamera and StrFeaturePhotoFromFile are separate keys, so their texts
        /// can differ in more than the last word.
        /// </summary>
        public string StrFeaturePhotoFromCamera {
            get {
                return Resources.StrFeaturePhotoFromCamera;
            }
        }
        
        public string StrFeaturePhotoFromFile {
            get {
                return Resources.StrFeaturePhotoFromFile;
            }
        }
        
        public string StrFeaturePNG {
            get {
                return Resources.StrFeaturePNG;
            }
        }
        
        /// <summary>
        /// StrFeaturePolygon, StrFeaturePolygonCutout and StrFeaturePolygonSketchToScale each read
        /// a full string; the SketchToScale suffix is not added to StrFeatureSketchToScale at run
        /// time.
        /// </summary>
        public string StrFeaturePolygon {
            get {
                return Resources.StrFeaturePolygon;
            }
        }

        public string StrFeaturePolygonCutout {
            get {
                return Resources.StrFeaturePolygonCutout;
            }
        }

        public string StrFeaturePolygonSketchToScale {
            get {
                return Resources.StrFeaturePolygonSketchToScale;
            }
        }
        
        /// <summary>
        /// StrFeaturePolyline and StrFeaturePolylineSketchToScale follow the same
        /// one-key-per-variant rule as the polygon entries above.
        /// </summary>
        public string StrFeaturePolyline {
            get {
                return Resources.StrFeaturePolyline;
            }
        }
        
        public string StrFeaturePolylineSketchToScale {
            get {
                return Resources.StrFeaturePolylineSketchToScale;
            }
        }
        
        public string StrFeaturePowerPointPresentation {
            get {
                return Resources.StrFeaturePowerPointPresentation;
            }
        }
        
        public string StrFeaturePreferences {
            get {
                return Resources.StrFeaturePreferences;
            }
        }
        
        public string StrFeaturePreviousDocument {
            get {
                return Resources.StrFeaturePreviousDocument;
            }
        }
        
        public string StrFeaturePreviousPage {
            get {
                return Resources.StrFeaturePreviousPage;
            }
        }
        
        public string StrFeaturePreviousView {
            get {
                return Resources.StrFeaturePreviousView;
            }
        }
        
        /// <summary>
        /// StrFeaturePrint, StrFeaturePrintPages and StrFeaturePrintSummary share nothing but the
        /// name prefix; each getter reads its own Resources member.
        /// </summary>
        public string StrFeaturePrint {
            get {
                return Resources.StrFeaturePrint;
            }
        }
        
        public string StrFeaturePrintPages {
            get {
                return Resources.StrFeaturePrintPages;
            }
        }
        
        public string StrFeaturePrintSummary {
            get {
                return Resources.StrFeaturePrintSummary;
            }
        }
        
        public string StrFeatureProcess {
            get {
                return Resources.StrFeatureProcess;
            }
        }
        
        public string StrFeatureProductUpdates {
            get {
                return Resources.StrFeatureProductUpdates;
            }
        }
        
        public string StrFeatureProfiles {
            get {
                return Resources.StrFeatureProfiles;
            }
        }
        
        public string StrFeaturePublishAs {
            get {
                return Resources.StrFeaturePublishAs;
            }
        }
        
        public string StrFeatureQuickStartGuide {
            get {
                return Resources.StrFeatureQuickStartGuide;
            }
        }
        
        public string StrFeatureRecentFiles {
            get {
                return Resources.StrFeatureRecentFiles;
            }
        }
        
        /// <summary>
        /// StrFeatureRectangle and StrFeatureRectangleSketchToScale read separate keys, in the same
        /// way as the polygon and polyline pairs.
        /// </summary>
        public string StrFeatureRectangle {
            get {
                return Resources.StrFeatureRectangle;
            }
        }
        
        public string StrFeatureRectangleSketchToScale {
            get {
                return Resources.StrFeatureRectangleSketchToScale;
            }
        }
        
        public string StrFeatureRedaction {
            get {
                return Resources.StrFeatureRedaction;
            }
        }
        
        /// <summary>
        /// StrFeatureRedo is separate from StrFeatureUndo further down; in case-insensitive order
        /// Redo comes before ReDock, which is why StrFeatureReDock follows it.
        /// </summary>
        public string StrFeatureRedo {
            get {
                return Resources.StrFeatureRedo;
            }
        }
        
        public string StrFeatureReDock {
            get {
                return Resources.StrFeatureReDock;
            }
        }
        
        public string StrFeatureRefresh {
            get {
                return Resources.StrFeatureRefresh;
            }
        }
        
        /// <summary>
        /// StrFeatureRefresh and StrFeatureRefreshDocument read two keys, so the longer text is not
        /// built from the shorter one.
        /// </summary>
        public string StrFeatureRefreshDocument {
            get {
                return Resources.StrFeatureRefreshDocument;
            }
        }
        
        public string StrFeatureRegistration {
            get {
                return Resources.StrFeatureRegistration;
            }
        }
        
        /// <summary>
        /// The name StrFeatureRemoteFilesBFX is used as it stands and must match the Resources
        /// member of the same spelling.
        /// </summary>
        public string StrFeatureRemoteFilesBFX {
            get {
                return Resources.StrFeatureRemoteFilesBFX;
            }
        }
        
        /// <summary>
        /// StrFeatureRemoveFromGroup and StrFeatureRemoveGroupNesting are separate from
        /// StrFeatureUngroup near the end, each with its own key.
        /// </summary>
        public string StrFeatureRemoveFromGroup {
            get {
                return Resources.StrFeatureRemoveFromGroup;
            }
        }
        
        public string StrFeatureRemoveGroupNesting {
            get {
                return Resources.StrFeatureRemoveGroupNesting;
            }
        }
        
        public string StrFeatureReplacePages {
            get {
                return Resources.StrFeatureReplacePages;
            }
        }
        
        public string StrFeatureReplaceSelectedText {
            get {
                return Resources.StrFeatureReplaceSelectedText;
            }
        }
        
        public string StrFeatureReply {
            get {
                return Resources.StrFeatureReply;
            }
        }
        
        /// <summary>
        /// The Reset entries for caption position, extension length and form are kept apart from
        /// StrFeaturePageLabelReset, each reading its own member.
        /// </summary>
        public string StrFeatureResetCaptionPosition {
            get {
                return Resources.StrFeatureResetCaptionPosition;
            }
        }
        
        public string StrFeatureResetExtensionLength {
            get {
                return Resources.StrFeatureResetExtensionLength;
            }
        }
        
        public string StrFeatureResetForm {
            get {
                return Resources.StrFeatureResetForm;
            }
        }
        
        public string StrFeatureResources {
            get {
                return Resources.StrFeatureResources;
            }
        }
        
        /// <summary>
        /// StrFeatureResumeCount, StrFeatureResumePoly and StrFeatureResumeSequence are three keys
        /// whose texts can be edited on their own.
        /// </summary>
        public string StrFeatureResumeCount {
            get {
                return Resources.StrFeatureResumeCount;
            }
        }
        
        public string StrFeatureResumePoly {
            get {
                return Resources.StrFeatureResumePoly;
            }
        }
        
        public string StrFeatureResumeSequence {
            get {
                return Resources.StrFeatureResumeSequence;
            }
        }
        
        public string StrFeatureRevertAs {
            get {
                return Resources.StrFeatureRevertAs;
            }
        }
        
        public string StrFeatureReview {
            get {
                return Resources.StrFeatureReview;
            }
        }
        
        public string StrFeatureReviewText {
            get {
                return Resources.StrFeatureReviewText;
            }
        }
        
        /// <summary>
        /// StrFeatureRotateClockwise and StrFeatureRotateCounterclockwise read different keys from
        /// StrFeatureRotateViewClockwise and StrFeatureRotateViewCounterclockwise, so rotating and
        /// rotating the view can carry different wording.
        /// </summary>
        public string StrFeatureRotateClockwise {
            get {
                return Resources.StrFeatureRotateClockwise;
            }
        }
        
        public string StrFeatureRotateCounterclockwise {
            get {
                return Resources.StrFeatureRotateCounterclockwise;
            }
        }
        
        public string StrFeatureRotatePages {
            get {
                return Resources.StrFeatureRotatePages;
            }
        }
        
        public string StrFeatureRotateView {
            get {
                return Resources.StrFeatureRotateView;
            }
        }
        
        public string StrFeatureRotateViewClockwise {
            get {
                return Resources.StrFeatureRotateViewClockwise;
            }
        }
        
        public string StrFeatureRotateViewCounterclockwise {
            get {
                return Resources.StrFeatureRotateViewCounterclockwise;
            }
        }
        
        /// <summary>
        /// StrFeatureRTF comes after the Rotate entries because case-insensitive order puts "rt"
        /// after "ro".
        /// </summary>
        public string StrFeatureRTF {
            get {
                return Resources.StrFeatureRTF;
            }
        }
        
        public string StrFeatureRulers {
            get {
                return Resources.StrFeatureRulers;
            }
        }
        
        /// <summary>
        /// StrFeatureSave, StrFeatureSaveAll, StrFeatureSaveAs and the later Save entries are each
        /// tied to their own Resources member.
        /// </summary>
        public string StrFeatureSave {
            get {
                return Resources.StrFeatureSave;
            }
        }
        
        public string StrFeatureSaveAll {
            get {
                return Resources.StrFeatureSaveAll;
            }
        }
        
        public string StrFeatureSaveAs {
            get {
                return Resources.StrFeatureSaveAs;
            }
        }
        
        /// <summary>
        /// StrFeatureSaveAs1 is a separate key from StrFeatureSaveAs, so the two can return
        /// different text; the trailing digit must be kept for the lookup to match.
        /// </summary>
        public string StrFeatureSaveAs1 {
            get {
                return Resources.StrFeatureSaveAs1;
            }
        }
        
        /// <summary>
        /// StrFeatureSaveAsPDFA and StrFeatureSaveAsTemplate read their own keys and do not reuse
        /// the StrFeatureSaveAs text.
        /// </summary>
        public string StrFeatureSaveAsPDFA {
            get {
                return Resources.StrFeatureSaveAsPDFA;
            }
        }
        
        public string StrFeatureSaveAsTemplate {
            get {
                return Resources.StrFeatureSaveAsTemplate;
            }
        }
        
        public string StrFeatureScan {
            get {
                return Resources.StrFeatureScan;
            }
        }
        
        public string StrFeatureScript {
            get {
                return Resources.StrFeatureScript;
            }
        }
        
        public string StrFeatureScrollingPages {
            get {
                return Resources.StrFeatureScrollingPages;
            }
        }
        
        /// <summary>
        /// The three search entries for next result, previous result and results are independent
        /// keys.
        /// </summary>
        public string StrFeatureSearchNextResult {
            get {
                return Resources.StrFeatureSearchNextResult;
            }
        }
        
        public string StrFeatureSearchPreviousResult {
            get {
                return Resources.StrFeatureSearchPreviousResult;
            }
        }
        
        public string StrFeatureSearchResults {
            get {
                return Resources.StrFeatureSearchResults;
            }
        }
        
        public string StrFeatureSelect {
            get {
                return Resources.StrFeatureSelect;
            }
        }
        
        /// <summary>
        /// StrFeatureSelect1 is distinct from StrFeatureSelect in the same way as StrFeatureSaveAs1
        /// is from StrFeatureSaveAs, and keeps its digit for the same reason.
        /// </summary>
        public string StrFeatureSelect1 {
            get {
                return Resources.StrFeatureSelect1;
            }
        }
        
        public string StrFeatureSelectAll {
            get {
                return Resources.StrFeatureSelectAll;
            }
        }
        
        /// <summary>
        /// StrFeatureSelectAll and StrFeatureSelectAllText are two keys, as are
        /// StrFeatureSelectText and StrFeatureSelectPageRegion, so none of these texts is derived
        /// from another.
        /// </summary>
        public string StrFeatureSelectAllText {
            get {
                return Resources.StrFeatureSelectAllText;
            }
        }
        
        public string StrFeatureSelectPageRegion {
            get {
                return Resources.StrFeatureSelectPageRegion;
            }
        }
        
        public string StrFeatureSelectSequence {
            get {
                return Resources.StrFeatureSelectSequence;
            }
        }
        
        public string StrFeatureSelectText {
            get {
                return Resources.StrFeatureSelectText;
            }
        }
        
        /// <summary>
        /// StrFeatureSendBackward and StrFeatureSendToBack are separate entries, each passed
        /// through unchanged.
        /// </summary>
        public string StrFeatureSendBackward {
            get {
                return Resources.StrFeatureSendBackward;
            }
        }
        
        public string StrFeatureSendToBack {
            get {
                return Resources.StrFeatureSendToBack;
            }
        }
        
        public string StrFeatureSetAsDefault {
            get {
                return Resources.StrFeatureSetAsDefault;
            }
        }
        
        public string StrFeatureSetStatus {
            get {
                return Resources.StrFeatureSetStatus;
            }
        }
        
        /// <summary>
        /// StrFeatureSettings is a key of its own, apart from StrFeatureManageSettings, so the two
        /// texts can be changed independently.
        /// </summary>
        public string StrFeatureSettings {
            get {
                return Resources.StrFeatureSettings;
            }
        }
        
        public string StrFeatureShapes {
            get {
                return Resources.StrFeatureShapes;
            }
        }
        
        /// <summary>
        /// The Show entries each read a full string; StrFeatureShow is not joined with other words
        /// here to form them.
        /// </summary>
        public string StrFeatureShow {
            get {
                return Resources.StrFeatureShow;
            }
        }
        
        public string StrFeatureShowContextMenu {
            get {
                return Resources.StrFeatureShowContextMenu;
            }
        }
        
        public string StrFeatureShowGrid {
            get {
                return Resources.StrFeatureShowGrid;
            }
        }
        
        public string StrFeatureShowMarkupsTab {
            get {
                return Resources.StrFeatureShowMarkupsTab;
            }
        }
        
        public string StrFeatureShowPanels {
            get {
                return Resources.StrFeatureShowPanels;
            }
        }
        
        /// <summary>
        /// StrFeatureSideBySide and StrFeatureSideBySideMode are two keys, as are StrFeatureSingle
        /// and StrFeatureSinglePageMode below.
        /// </summary>
        public string StrFeatureSideBySide {
            get {
                return Resources.StrFeatureSideBySide;
            }
        }
        
        public string StrFeatureSideBySideMode {
            get {
                return Resources.StrFeatureSideBySideMode;
            }
        }
        
        public string StrFeatureSignatures {
            get {
                return Resources.StrFeatureSignatures;
            }
        }
        
        public string StrFeatureSignDocument {
            get {
                return Resources.StrFeatureSignDocument;
            }
        }
        
        public string StrFeatureSingle {
            get {
                return Resources.StrFeatureSingle;
            }
        }
        
        public string StrFeatureSinglePageMode {
            get {
                return Resources.StrFeatureSinglePageMode;
            }
        }
        
        /// <summary>
        /// StrFeatureSketchToScale stands on its own and is not combined with the shape entries
        /// that carry the same suffix.
        /// </summary>
        public string StrFeatureSketchToScale {
            get {
                return Resources.StrFeatureSketchToScale;
            }
        }
        
        public string StrFeatureSnapshot {
            get {
                return Resources.StrFeatureSnapshot;
            }
        }
        
        public string StrFeatureSnapshotLegend {
            get {
                return Resources.StrFeatureSnapshotLegend;
            }
        }
        
        /// <summary>
        /// The four SnapTo entries for content, grid, markup and space each return their own
        /// string.
        /// </summary>
        public string StrFeatureSnapToContent {
            get {
                return Resources.StrFeatureSnapToContent;
            }
        }
        
        public string StrFeatureSnapToGrid {
            get {
                return Resources.StrFeatureSnapToGrid;
            }
        }
        
        public string StrFeatureSnapToMarkup {
            get {
                return Resources.StrFeatureSnapToMarkup;
            }
        }
        
        public string StrFeatureSnapToSpace {
            get {
                return Resources.StrFeatureSnapToSpace;
            }
        }
        
        public string StrFeatureSpaceProperties {
            get {
                return Resources.StrFeatureSpaceProperties;
            }
        }
        
        public string StrFeatureSpelling {
            get {
                return Resources.StrFeatureSpelling;
            }
        }
        
        /// <summary>
        /// The Split entries, from StrFeatureSplitAll to StrFeatureSplitViewHorizontal, read
        /// separate keys; StrFeatureUnsplitView near the end is separate again.
        /// </summary>
        public string StrFeatureSplitAll {
            get {
                return Resources.StrFeatureSplitAll;
            }
        }
        
        public string StrFeatureSplitCounts {
            get {
                return Resources.StrFeatureSplitCounts;
            }
        }
        
        public string StrFeatureSplitDocument {
            get {
                return Resources.StrFeatureSplitDocument;
            }
        }
        
        public string StrFeatureSplitPoly {
            get {
                return Resources.StrFeatureSplitPoly;
            }
        }
        
        public string StrFeatureSplitView {
            get {
                return Resources.StrFeatureSplitView;
            }
        }
        
        public string StrFeatureSplitViewHorizontal {
            get {
                return Resources.StrFeatureSplitViewHorizontal;
            }
        }
        
        /// <summary>
        /// StrFeatureSquiggly and StrFeatureSquigglySelectedText follow the plain and SelectedText
        /// pairing also used for strikethrough and underline, with a key for each form.
        /// </summary>
        public string StrFeatureSquiggly {
            get {
                return Resources.StrFeatureSquiggly;
            }
        }
        
        public string StrFeatureSquigglySelectedText {
            get {
                return Resources.StrFeatureSquigglySelectedText;
            }
        }
        
        public string StrFeatureStamp {
            get {
                return Resources.StrFeatureStamp;
            }
        }
        
        public string StrFeatureStartPage {
            get {
                return Resources.StrFeatureStartPage;
            }
        }
        
        /// <summary>
        /// The Status entries for accepted, cancelled, completed, rejected and uncheck are separate
        /// keys; StrFeatureStatusBar falls among them only because of alphabetical order.
        /// </summary>
        public string StrFeatureStatusAccepted {
            get {
                return Resources.StrFeatureStatusAccepted;
            }
        }
        
        public string StrFeatureStatusBar {
            get {
                return Resources.StrFeatureStatusBar;
            }
        }
        
        public string StrFeatureStatusCancelled {
            get {
                return Resources.StrFeatureStatusCancelled;
            }
        }
        
        public string StrFeatureStatusCompleted {
            get {
                return Resources.StrFeatureStatusCompleted;
            }
        }
        
        public string StrFeatureStatusRejected {
            get {
                return Resources.StrFeatureStatusRejected;
            }
        }
        
        public string StrFeatureStatusUncheck {
            get {
                return Resources.StrFeatureStatusUncheck;
            }
        }
        
        /// <summary>
        /// StrFeatureStrikethrough and StrFeatureStrikethroughSelectedText each read their own
        /// member, so the selected-text form is not built from the plain one.
        /// </summary>
        public string StrFeatureStrikethrough {
            get {
                return Resources.StrFeatureStrikethrough;
            }
        }
        
        public string StrFeatureStrikethroughSelectedText {
            get {
                return Resources.StrFeatureStrikethroughSelectedText;
            }
        }
        
        public string StrFeatureStudio {
            get {
                return Resources.StrFeatureStudio;
            }
        }
        
        public string StrFeatureSubtractControlPoint {
            get {
                return Resources.StrFeatureSubtractControlPoint;
            }
        }
        
        public string StrFeatureSummary {
            get {
                return Resources.StrFeatureSummary;
            }
        }
        
        public string StrFeatureSwitch {
            get {
                return Resources.StrFeatureSwitch;
            }
        }
        
        public string StrFeatureTabs {
            get {
                return Resources.StrFeatureTabs;
            }
        }
        
        /// <summary>
        /// StrFeatureText and StrFeatureTextBox are distinct keys, and StrFeatureTIFF follows them
        /// in case-insensitive order.
        /// </summary>
        public string StrFeatureText {
            get {
                return Resources.StrFeatureText;
            }
        }
        
        public string StrFeatureTextBox {
            get {
                return Resources.StrFeatureTextBox;
            }
        }
        
        public string StrFeatureTIFF {
            get {
                return Resources.StrFeatureTIFF;
            }
        }
        
        /// <summary>
        /// The Toggle entries for crosshair, reuse, split orientation and sync each return a string
        /// of their own.
        /// </summary>
        public string StrFeatureToggleCrosshair {
            get {
                return Resources.StrFeatureToggleCrosshair;
            }
        }
        
        public string StrFeatureToggleReuse {
            get {
                return Resources.StrFeatureToggleReuse;
            }
        }
        
        public string StrFeatureToggleSplitOrientation {
            get {
                return Resources.StrFeatureToggleSplitOrientation;
            }
        }
        
        public string StrFeatureToggleSync {
            get {
                return Resources.StrFeatureToggleSync;
            }
        }
        
        /// <summary>
        /// StrFeatureToolbars and StrFeatureToolSets differ in casing inside the name, which the
        /// matching Resources members must keep.
        /// </summary>
        public string StrFeatureToolbars {
            get {
                return Resources.StrFeatureToolbars;
            }
        }
        
        public string StrFeatureToolSets {
            get {
                return Resources.StrFeatureToolSets;
            }
        }
        
        public string StrFeatureTranslateMarkups {
            get {
                return Resources.StrFeatureTranslateMarkups;
            }
        }
        
        public string StrFeatureTrustedIdentities {
            get {
                return Resources.StrFeatureTrustedIdentities;
            }
        }
        
        public string StrFeatureTutorials {
            get {
                return Resources.StrFeatureTutorials;
            }
        }
        
        public string StrFeatureTypewriter {
            get {
                return Resources.StrFeatureTypewriter;
            }
        }
        
        /// <summary>
        /// StrFeatureUnderline and StrFeatureUnderlineSelectedText complete the plain and
        /// SelectedText pairs.
        /// </summary>
        public string StrFeatureUnderline {
            get {
                return Resources.StrFeatureUnderline;
            }
        }
        
        public string StrFeatureUnderlineSelectedText {
            get {
                return Resources.StrFeatureUnderlineSelectedText;
            }
        }
        
        /// <summary>
        /// StrFeatureUndo pairs in meaning with StrFeatureRedo further up but reads its own key.
        /// </summary>
        public string StrFeatureUndo {
            get {
                return Resources.StrFeatureUndo;
            }
        }

        public string StrFeatureUnflattenMarkups {
            get {
                return Resources.StrFeatureUnflattenMarkups;
            }
        }

        public string StrFeatureUngroup {
            get {
                return Resources.StrFeatureUngroup;
            }
        }
        
        /// <summary>
        /// StrFeatureUnregistration is separate from StrFeatureRegistration, so neither text is
        /// made from the other.
        /// </summary>
        public string StrFeatureUnregistration {
            get {
                return Resources.StrFeatureUnregistration;
            }
        }
        
        public string StrFeatureUnsplitView {
            get {
                return Resources.StrFeatureUnsplitView;
            }
        }
        
        /// <summary>
        /// StrFeatureValidateSignature is the last entry in the alphabetical run; an entry sorting
        /// after it would be added below, and like the others it must have a Resources member of
        /// the same name.
        /// </summary>
        public string StrFeatureValidateSignature {
            get {
                return Resources.StrFeatureValidateSignature;
            }
        }
    }
}
