namespace Mirilix.Core.Localization.Properties {
    using System;
    
    
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    public partial class Resources {
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;Previous View.
      /// </summary>
      public static string StrFeaturePreviousView {
          // Each read performs a fresh lookup. Nothing is stored in this class between reads, so
          // the culture in effect at the moment of the read decides the text.
          get {
              // The quoted key, not the property name, picks the entry. It must match a name in
              // the resource tables exactly, and ResourceManager compares names case-sensitively
              // unless IgnoreCase is set. GetString searches from the requested culture through
              // its parent cultures down to the neutral resources. If no table holds the key, it
              // returns null rather than throwing, so every property in this class can yield null.
              return ResourceManager.GetString("StrFeaturePreviousView", resourceCulture);
          }
      }

      /// <summary>
      ///   Looks up a localized string similar to &amp;Print....
      /// </summary>
      public static string StrFeaturePrint {
          // Each summary above ends with a period added after the value, and '&amp;' is the XML
          // escape for a single '&'. So '&amp;Print....' stands for the text '&Print...', which is
          // an ampersand before 'P' followed by three dots.
          get {
              // When resourceCulture is null, GetString uses the calling thread's
              // CurrentUICulture. A thread that switches UI culture therefore gets different text
              // from the same property. If the assembly carries no neutral resources at all,
              // GetString throws MissingManifestResourceException instead of returning null.
              return ResourceManager.GetString("StrFeaturePrint", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Print Pages.
      /// </summary>
      public static string StrFeaturePrintPages {
          get {
              return ResourceManager.GetString("StrFeaturePrintPages", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Pri&amp;nt Markup Summary....
      /// </summary>
      public static string StrFeaturePrintSummary {
          get {
              // The value is 'Pri&nt Markup Summary...', where the '&' marks 'n', not 'P'. With
              // the trailing summary period removed, the text ends in three dots.
              return ResourceManager.GetString("StrFeaturePrintSummary", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Process.
      /// </summary>
      public static string StrFeatureProcess {
          get {
              return ResourceManager.GetString("StrFeatureProcess", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Are Product Updates on or off?.
      /// </summary>
      public static string StrFeatureProductUpdates {
          get {
              // With the trailing summary period removed, this value ends in '?'. The question
              // mark belongs to the stored text.
              return ResourceManager.GetString("StrFeatureProductUpdates", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Are there any saved profiles?.
      /// </summary>
      public static string StrFeatureProfiles {
          get {
              return ResourceManager.GetString("StrFeatureProfiles", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Publish as PDF....
      /// </summary>
      public static string StrFeaturePublishAs {
          get {
              // With the trailing summary period removed, the text is 'Publish as PDF...' with
              // three dots.
              return ResourceManager.GetString("StrFeaturePublishAs", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Publish as Flattened PDF....
      /// </summary>
      public static string StrFeaturePublishAsFlattened {
          get {
              // With the trailing summary period removed, the text is 'Publish as Flattened
              // PDF...' with three dots.
              return ResourceManager.GetString("StrFeaturePublishAsFlattened", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a link to the getting started guide?.
      /// </summary>
      public static string StrFeatureQuickStartGuide {
          get {
              return ResourceManager.GetString("StrFeatureQuickStartGuide", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Are there any recent files?.
      /// </summary>
      public static string StrFeatureRecentFiles {
          get {
              return ResourceManager.GetString("StrFeatureRecentFiles", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Rectangle tool?.
      /// </summary>
      public static string StrFeatureRectangle {
          get {
              return ResourceManager.GetString("StrFeatureRectangle", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Rectangle Sketch to Scale Tool?.
      /// </summary>
      public static string StrFeatureRectangleSketchToScale {
          get {
              return ResourceManager.GetString("StrFeatureRectangleSketchToScale", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Are these values below what you need to include in the PDF?.
      /// </summary>
      public static string StrFeatureRedaction {
          get {
              return ResourceManager.GetString("StrFeatureRedaction", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;Redo.
      /// </summary>
      public static string StrFeatureRedo {
          get {
              // The value is '&Redo' with the access key on 'R'.
              return ResourceManager.GetString("StrFeatureRedo", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Reinsert.
      /// </summary>
      public static string StrFeatureReDock {
          get {
              // The key says 'ReDock' while the text reads 'Reinsert'. Lookup goes by the key, so
              // the two need not agree.
              return ResourceManager.GetString("StrFeatureReDock", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Re&amp;fresh.
      /// </summary>
      public static string StrFeatureRefresh {
          get {
              // Refresh and RefreshDocument both mark 'f' as the access key ('Re&fresh').
              return ResourceManager.GetString("StrFeatureRefresh", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Re&amp;fresh Document.
      /// </summary>
      public static string StrFeatureRefreshDocument {
          get {
              return ResourceManager.GetString("StrFeatureRefreshDocument", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to User Setup.
      /// </summary>
      public static string StrFeatureRegistration {
          get {
              // The key says 'Registration' while the text reads 'User Setup'. Only the quoted key
              // matters to the lookup.
              return ResourceManager.GetString("StrFeatureRegistration", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to .
      /// </summary>
      public static string StrFeatureRemoteFilesBFX {
          get {
              return ResourceManager.GetString("StrFeatureRemoteFilesBFX", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a remove from group item?.
      /// </summary>
      public static string StrFeatureRemoveFromGroup {
          get {
              return ResourceManager.GetString("StrFeatureRemoveFromGroup", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a remove group nesting item?.
      /// </summary>
      public static string StrFeatureRemoveGroupNesting {
          get {
              return ResourceManager.GetString("StrFeatureRemoveGroupNesting", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is the item for inserting pages named Insert Pages or Replace pages?.
      /// </summary>
      public static string StrFeatureReplacePages {
          get {
              return ResourceManager.GetString("StrFeatureReplacePages", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Replace Selected Text tool?.
      /// </summary>
      public static string StrFeatureReplaceSelectedText {
          get {
              return ResourceManager.GetString("StrFeatureReplaceSelectedText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a reply button?.
      /// </summary>
      public static string StrFeatureReply {
          get {
              return ResourceManager.GetString("StrFeatureReply", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the caption for the reset caption position button?.
      /// </summary>
      public static string StrFeatureResetCaptionPosition {
          get {
              return ResourceManager.GetString("StrFeatureResetCaptionPosition", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Reset Extension Line Length Label?.
      /// </summary>
      public static string StrFeatureResetExtensionLength {
          get {
              return ResourceManager.GetString("StrFeatureResetExtensionLength", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a reset form button and what&apos;s the label?.
      /// </summary>
      public static string StrFeatureResetForm {
          get {
              return ResourceManager.GetString("StrFeatureResetForm", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is the Tool Chest titled &quot;Resources&quot;?.
      /// </summary>
      public static string StrFeatureResources {
          get {
              return ResourceManager.GetString("StrFeatureResources", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a resume count tool?.
      /// </summary>
      public static string StrFeatureResumeCount {
          get {
              return ResourceManager.GetString("StrFeatureResumeCount", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a resume poly tool?.
      /// </summary>
      public static string StrFeatureResumePoly {
          get {
              return ResourceManager.GetString("StrFeatureResumePoly", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a resume sequence tool?.
      /// </summary>
      public static string StrFeatureResumeSequence {
          get {
              return ResourceManager.GetString("StrFeatureResumeSequence", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a revert as button?.
      /// </summary>
      public static string StrFeatureRevertAs {
          get {
              return ResourceManager.GetString("StrFeatureRevertAs", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there another instance of Revu Open?.
      /// </summary>
      public static string StrFeatureReview {
          get {
              return ResourceManager.GetString("StrFeatureReview", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Are any Revu tools set to Insert Text?.
      /// </summary>
      public static string StrFeatureReviewText {
          get {
              return ResourceManager.GetString("StrFeatureReviewText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Revu.
      /// </summary>
      public static string StrFeatureRevu {
          get {
              return ResourceManager.GetString("StrFeatureRevu", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the label for the rotate clockwise button?.
      /// </summary>
      public static string StrFeatureRotateClockwise {
          get {
              return ResourceManager.GetString("StrFeatureRotateClockwise", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the label for the rotate counterclockwise button?.
      /// </summary>
      public static string StrFeatureRotateCounterclockwise {
          get {
              return ResourceManager.GetString("StrFeatureRotateCounterclockwise", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Rotate &amp;Pages.
      /// </summary>
      public static string StrFeatureRotatePages {
          get {
              // The access key is 'P' here and 'V' in StrFeatureRotateView. The two captions share
              // the 'Rotate ' prefix but keep different marked letters.
              return ResourceManager.GetString("StrFeatureRotatePages", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Rotate &amp;View.
      /// </summary>
      public static string StrFeatureRotateView {
          get {
              return ResourceManager.GetString("StrFeatureRotateView", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Rotate View Clockwise.
      /// </summary>
      public static string StrFeatureRotateViewClockwise {
          get {
              return ResourceManager.GetString("StrFeatureRotateViewClockwise", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Rotate View Counterclockwise.
      /// </summary>
      public static string StrFeatureRotateViewCounterclockwise {
          get {
              return ResourceManager.GetString("StrFeatureRotateViewCounterclockwise", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Rich-Text Edit button?.
      /// </summary>
      public static string StrFeatureRTF {
          get {
              return ResourceManager.GetString("StrFeatureRTF", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;Rulers.
      /// </summary>
      public static string StrFeatureRulers {
          get {
              // The value is '&Rulers' with the access key on 'R'.
              return ResourceManager.GetString("StrFeatureRulers", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Features.
      /// </summary>
      public static string StrFeatures {
          get {
              // StrFeatures is the plural entry and is a separate key from every 'StrFeature...'
              // caption. A key prefix search would match both.
              return ResourceManager.GetString("StrFeatures", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Save.
      /// </summary>
      public static string StrFeatureSave {
          get {
              return ResourceManager.GetString("StrFeatureSave", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Save All.
      /// </summary>
      public static string StrFeatureSaveAll {
          get {
              return ResourceManager.GetString("StrFeatureSaveAll", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to S&amp;ave As....
      /// </summary>
      public static string StrFeatureSaveAs {
          get {
              // SaveAs and SaveAs1 are distinct keys whose texts differ only in where the '&' sits
              // ('S&ave As...' against '&Save As...'). Each must keep its own key; they are not
              // interchangeable.
              return ResourceManager.GetString("StrFeatureSaveAs", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;Save As....
      /// </summary>
      public static string StrFeatureSaveAs1 {
          get {
              // This entry places the '&' before 'S', while StrFeatureSaveAs places it before 'a'.
              // A translation that changes one need not change the other.
              return ResourceManager.GetString("StrFeatureSaveAs1", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Save as PDF/A....
      /// </summary>
      public static string StrFeatureSaveAsPDFA {
          get {
              // With the trailing summary period removed, the text is 'Save as PDF/A...'. The '/'
              // is part of the value.
              return ResourceManager.GetString("StrFeatureSaveAsPDFA", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Save as Template....
      /// </summary>
      public static string StrFeatureSaveAsTemplate {
          get {
              // With the trailing summary period removed, the text is 'Save as Template...' with
              // three dots.
              return ResourceManager.GetString("StrFeatureSaveAsTemplate", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a scan button in the app bar?.
      /// </summary>
      public static string StrFeatureScan {
          get {
              return ResourceManager.GetString("StrFeatureScan", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Script Tool.
      /// </summary>
      public static string StrFeatureScript {
          get {
              return ResourceManager.GetString("StrFeatureScript", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Scrolling Pages.
      /// </summary>
      public static string StrFeatureScrollingPages {
          get {
              return ResourceManager.GetString("StrFeatureScrollingPages", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there an item for the next search result?.
      /// </summary>
      public static string StrFeatureSearchNextResult {
          get {
              return ResourceManager.GetString("StrFeatureSearchNextResult", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a search for the previous search results?.
      /// </summary>
      public static string StrFeatureSearchPreviousResult {
          get {
              return ResourceManager.GetString("StrFeatureSearchPreviousResult", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Search Results.
      /// </summary>
      public static string StrFeatureSearchResults {
          get {
              return ResourceManager.GetString("StrFeatureSearchResults", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the label for the select item?.
      /// </summary>
      public static string StrFeatureSelect {
          get {
              // Select and Select1 are distinct keys. This one holds a question, while Select1
              // holds '&Select Tool', so the numeric suffix marks a different entry rather than an
              // alias.
              return ResourceManager.GetString("StrFeatureSelect", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;Select Tool.
      /// </summary>
      public static string StrFeatureSelect1 {
          get {
              // The text carries a literal '&' ahead of 'S'. Code that shows or compares this
              // string outside a menu control receives the '&' as well.
              return ResourceManager.GetString("StrFeatureSelect1", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Select &amp;All.
      /// </summary>
      public static string StrFeatureSelectAll {
          get {
              // The value is 'Select &All', with the access key on 'A' of the second word.
              return ResourceManager.GetString("StrFeatureSelectAll", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Select All text tool?.
      /// </summary>
      public static string StrFeatureSelectAllText {
          get {
              return ResourceManager.GetString("StrFeatureSelectAllText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a tool to select text same with to the previous selection?.
      /// </summary>
      public static string StrFeatureSelectPageRegion {
          get {
              return ResourceManager.GetString("StrFeatureSelectPageRegion", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Drag Select tool?.
      /// </summary>
      public static string StrFeatureSelectSequence {
          get {
              return ResourceManager.GetString("StrFeatureSelectSequence", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a select text tool?.
      /// </summary>
      public static string StrFeatureSelectText {
          get {
              return ResourceManager.GetString("StrFeatureSelectText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Send Backward item?.
      /// </summary>
      public static string StrFeatureSendBackward {
          get {
              return ResourceManager.GetString("StrFeatureSendBackward", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the label for the send to back item?.
      /// </summary>
      public static string StrFeatureSendToBack {
          get {
              return ResourceManager.GetString("StrFeatureSendToBack", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a set as default button and what&apos;s the label?.
      /// </summary>
      public static string StrFeatureSetAsDefault {
          get {
              return ResourceManager.GetString("StrFeatureSetAsDefault", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there an item for setting the markup status?.
      /// </summary>
      public static string StrFeatureSetStatus {
          get {
              return ResourceManager.GetString("StrFeatureSetStatus", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a settings button?.
      /// </summary>
      public static string StrFeatureSettings {
          get {
              return ResourceManager.GetString("StrFeatureSettings", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Shapes tool?.
      /// </summary>
      public static string StrFeatureShapes {
          get {
              return ResourceManager.GetString("StrFeatureShapes", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Show or Hide Tool Chest item?.
      /// </summary>
      public static string StrFeatureShow {
          get {
              return ResourceManager.GetString("StrFeatureShow", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a show context menu button in the Control Center?.
      /// </summary>
      public static string StrFeatureShowContextMenu {
          get {
              return ResourceManager.GetString("StrFeatureShowContextMenu", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What is the caption for the show grid item?.
      /// </summary>
      public static string StrFeatureShowGrid {
          get {
              return ResourceManager.GetString("StrFeatureShowGrid", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Show in Explorer item?.
      /// </summary>
      public static string StrFeatureShowInFinder {
          get {
              return ResourceManager.GetString("StrFeatureShowInFinder", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Show Markups Tab button?.
      /// </summary>
      public static string StrFeatureShowMarkupsTab {
          get {
              return ResourceManager.GetString("StrFeatureShowMarkupsTab", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Show Panels.
      /// </summary>
      public static string StrFeatureShowPanels {
          get {
              return ResourceManager.GetString("StrFeatureShowPanels", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Side-by-side.
      /// </summary>
      public static string StrFeatureSideBySide {
          get {
              return ResourceManager.GetString("StrFeatureSideBySide", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Side by Side Mode.
      /// </summary>
      public static string StrFeatureSideBySideMode {
          get {
              return ResourceManager.GetString("StrFeatureSideBySideMode", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a button labeled signatures?.
      /// </summary>
      public static string StrFeatureSignatures {
          get {
              return ResourceManager.GetString("StrFeatureSignatures", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Sign Document item?.
      /// </summary>
      public static string StrFeatureSignDocument {
          get {
              return ResourceManager.GetString("StrFeatureSignDocument", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a single page mode button?.
      /// </summary>
      public static string StrFeatureSingle {
          get {
              return ResourceManager.GetString("StrFeatureSingle", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Single Page Mode.
      /// </summary>
      public static string StrFeatureSinglePageMode {
          get {
              return ResourceManager.GetString("StrFeatureSinglePageMode", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Sketch To Scale tool?.
      /// </summary>
      public static string StrFeatureSketchToScale {
          get {
              return ResourceManager.GetString("StrFeatureSketchToScale", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Snapshot Tool?.
      /// </summary>
      public static string StrFeatureSnapshot {
          get {
              return ResourceManager.GetString("StrFeatureSnapshot", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a legend on the size dialog for the snapshot?.
      /// </summary>
      public static string StrFeatureSnapshotLegend {
          get {
              return ResourceManager.GetString("StrFeatureSnapshotLegend", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a snap to content item?.
      /// </summary>
      public static string StrFeatureSnapToContent {
          get {
              return ResourceManager.GetString("StrFeatureSnapToContent", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a snap to grid menu item?.
      /// </summary>
      public static string StrFeatureSnapToGrid {
          get {
              return ResourceManager.GetString("StrFeatureSnapToGrid", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a snap to markups toggle in the tool chest&apos;s context menu with the name &quot;Snap to Markups&quot;?.
      /// </summary>
      public static string StrFeatureSnapToMarkup {
          get {
              return ResourceManager.GetString("StrFeatureSnapToMarkup", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a snap to space item?.
      /// </summary>
      public static string StrFeatureSnapToSpace {
          get {
              return ResourceManager.GetString("StrFeatureSnapToSpace", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a space properties tool?.
      /// </summary>
      public static string StrFeatureSpaceProperties {
          get {
              return ResourceManager.GetString("StrFeatureSpaceProperties", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a spelling tool, and what is it named?.
      /// </summary>
      public static string StrFeatureSpelling {
          get {
              return ResourceManager.GetString("StrFeatureSpelling", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to I&amp;nvalid Words.
      /// </summary>
      public static string StrFeatureSpellingMistakes {
          get {
              // The key says 'SpellingMistakes' but the text is 'I&nvalid Words', with the
              // access-key '&' before 'n'. Only the key string ties this property to its entry.
              return ResourceManager.GetString("StrFeatureSpellingMistakes", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there an item that will split all selected markups, and if so, does it have to do with polys?.
      /// </summary>
      public static string StrFeatureSplitAll {
          get {
              return ResourceManager.GetString("StrFeatureSplitAll", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Split count tool.
      /// </summary>
      public static string StrFeatureSplitCounts {
          get {
              return ResourceManager.GetString("StrFeatureSplitCounts", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Split Document item?.
      /// </summary>
      public static string StrFeatureSplitDocument {
          get {
              return ResourceManager.GetString("StrFeatureSplitDocument", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a split poly tool?.
      /// </summary>
      public static string StrFeatureSplitPoly {
          get {
              return ResourceManager.GetString("StrFeatureSplitPoly", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the caption for the split view button?.
      /// </summary>
      public static string StrFeatureSplitView {
          get {
              return ResourceManager.GetString("StrFeatureSplitView", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &quot;.
      /// </summary>
      public static string StrFeatureSplitViewHorizontal {
          get {
              return ResourceManager.GetString("StrFeatureSplitViewHorizontal", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Squiggly.
      /// </summary>
      public static string StrFeatureSquiggly {
          get {
              return ResourceManager.GetString("StrFeatureSquiggly", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Squiggly Selected T&amp;ext.
      /// </summary>
      public static string StrFeatureSquigglySelectedText {
          get {
              // The '&' here falls before the second 'e' of 'Text' ('T&ext'). The strikethrough
              // caption uses 'x' and the underline caption uses 'U', so these sibling captions
              // have different access-key letters.
              return ResourceManager.GetString("StrFeatureSquigglySelectedText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Stamp tool?.
      /// </summary>
      public static string StrFeatureStamp {
          get {
              return ResourceManager.GetString("StrFeatureStamp", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a button with the label Start Page?.
      /// </summary>
      public static string StrFeatureStartPage {
          get {
              return ResourceManager.GetString("StrFeatureStartPage", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Accepted.
      /// </summary>
      public static string StrFeatureStatusAccepted {
          get {
              return ResourceManager.GetString("StrFeatureStatusAccepted", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the caption for the status bar item in the View tab?.
      /// </summary>
      public static string StrFeatureStatusBar {
          get {
              return ResourceManager.GetString("StrFeatureStatusBar", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Cancelled.
      /// </summary>
      public static string StrFeatureStatusCancelled {
          get {
              return ResourceManager.GetString("StrFeatureStatusCancelled", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Completed.
      /// </summary>
      public static string StrFeatureStatusCompleted {
          get {
              return ResourceManager.GetString("StrFeatureStatusCompleted", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Rejected.
      /// </summary>
      public static string StrFeatureStatusRejected {
          get {
              return ResourceManager.GetString("StrFeatureStatusRejected", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Uncheck.
      /// </summary>
      public static string StrFeatureStatusUncheck {
          get {
              return ResourceManager.GetString("StrFeatureStatusUncheck", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Strikethrough.
      /// </summary>
      public static string StrFeatureStrikethrough {
          get {
              return ResourceManager.GetString("StrFeatureStrikethrough", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Strikethrough Selected Te&amp;xt.
      /// </summary>
      public static string StrFeatureStrikethroughSelectedText {
          get {
              // The '&' here falls before 'x' ('Te&xt'), unlike the 'e' in the squiggly caption.
              return ResourceManager.GetString("StrFeatureStrikethroughSelectedText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there any mention of studio?.
      /// </summary>
      public static string StrFeatureStudio {
          get {
              return ResourceManager.GetString("StrFeatureStudio", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a sub control point?.
      /// </summary>
      public static string StrFeatureSubControlPoint {
          get {
              return ResourceManager.GetString("StrFeatureSubControlPoint", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a button labeled subtract control point?.
      /// </summary>
      public static string StrFeatureSubtractControlPoint {
          get {
              return ResourceManager.GetString("StrFeatureSubtractControlPoint", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Markup Summary.
      /// </summary>
      public static string StrFeatureSummary {
          get {
              // The key says 'Summary' while the text is 'Markup Summary'. Lookup depends only on
              // the key.
              return ResourceManager.GetString("StrFeatureSummary", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the label for the switch button?.
      /// </summary>
      public static string StrFeatureSwitch {
          get {
              return ResourceManager.GetString("StrFeatureSwitch", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a tabs item?.
      /// </summary>
      public static string StrFeatureTabs {
          get {
              return ResourceManager.GetString("StrFeatureTabs", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a text tool?.
      /// </summary>
      public static string StrFeatureText {
          get {
              return ResourceManager.GetString("StrFeatureText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a text box tool?.
      /// </summary>
      public static string StrFeatureTextBox {
          get {
              return ResourceManager.GetString("StrFeatureTextBox", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a TIFF checkbox in &quot;Samples:&quot;, &quot;Mac Screenshot:&quot;, or &quot;Windows Screenshot:&quot;?.
      /// </summary>
      public static string StrFeatureTIFF {
          get {
              return ResourceManager.GetString("StrFeatureTIFF", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a toggle crosshair item?.
      /// </summary>
      public static string StrFeatureToggleCrosshair {
          get {
              return ResourceManager.GetString("StrFeatureToggleCrosshair", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a toggle reuse markup properties tool?.
      /// </summary>
      public static string StrFeatureToggleReuse {
          get {
              return ResourceManager.GetString("StrFeatureToggleReuse", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Toggle Split Orientation button?.
      /// </summary>
      public static string StrFeatureToggleSplitOrientation {
          get {
              return ResourceManager.GetString("StrFeatureToggleSplitOrientation", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What is the sync toggle captioned?.
      /// </summary>
      public static string StrFeatureToggleSync {
          get {
              return ResourceManager.GetString("StrFeatureToggleSync", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Toolbars item?.
      /// </summary>
      public static string StrFeatureToolbars {
          get {
              return ResourceManager.GetString("StrFeatureToolbars", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is &quot;Tool Chest&quot; referred to as &quot;Tools&quot;?.
      /// </summary>
      public static string StrFeatureTools {
          get {
              return ResourceManager.GetString("StrFeatureTools", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Can users create new tool sets?.
      /// </summary>
      public static string StrFeatureToolSets {
          get {
              return ResourceManager.GetString("StrFeatureToolSets", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there an item that can be used to translate all markups?.
      /// </summary>
      public static string StrFeatureTranslateMarkups {
          get {
              return ResourceManager.GetString("StrFeatureTranslateMarkups", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a button labeled trusted identities?.
      /// </summary>
      public static string StrFeatureTrustedIdentities {
          get {
              return ResourceManager.GetString("StrFeatureTrustedIdentities", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a tutorials item?.
      /// </summary>
      public static string StrFeatureTutorials {
          get {
              return ResourceManager.GetString("StrFeatureTutorials", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a Typewriter tool?.
      /// </summary>
      public static string StrFeatureTypewriter {
          get {
              return ResourceManager.GetString("StrFeatureTypewriter", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Underline.
      /// </summary>
      public static string StrFeatureUnderline {
          get {
              return ResourceManager.GetString("StrFeatureUnderline", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;Underline Selected Text.
      /// </summary>
      public static string StrFeatureUnderlineSelectedText {
          get {
              // The '&' here falls before 'U' at the start of the caption, unlike the squiggly and
              // strikethrough captions, which mark a letter inside 'Text'.
              return ResourceManager.GetString("StrFeatureUnderlineSelectedText", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Should the undo caption include word boundaries?.
      /// </summary>
      public static string StrFeatureUndo {
          get {
              return ResourceManager.GetString("StrFeatureUndo", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a unflatten markups button?.
      /// </summary>
      public static string StrFeatureUnflattenMarkups {
          get {
              return ResourceManager.GetString("StrFeatureUnflattenMarkups", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Does &quot;Ungroup&quot; exist and is disabled?.
      /// </summary>
      public static string StrFeatureUngroup {
          get {
              return ResourceManager.GetString("StrFeatureUngroup", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &quot;Unregister&quot;.
      /// </summary>
      public static string StrFeatureUnregistration {
          // The quotation marks are part of the stored value. '&quot;' is the XML escape for '"',
          // so the caption comes back wrapped in double quotes.
          get {
              return ResourceManager.GetString("StrFeatureUnregistration", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there an item that will unsplit the view?.
      /// </summary>
      public static string StrFeatureUnsplitView {
          get {
              return ResourceManager.GetString("StrFeatureUnsplitView", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Validate Signature.
      /// </summary>
      public static string StrFeatureValidateSignature {
          get {
              return ResourceManager.GetString("StrFeatureValidateSignature", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is &quot;Validate Signatures&quot; on the Settings button menu and under File Attachments Tools?.
      /// </summary>
      public static string StrFeatureValidateSignatures {
          get {
              return ResourceManager.GetString("StrFeatureValidateSignatures", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;View.
      /// </summary>
      public static string StrFeatureView {
          get {
              // The value is '&View' with the access key on 'V'. StrFeatureRotateView also marks
              // 'V', but in the second word.
              return ResourceManager.GetString("StrFeatureView", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to &amp;Window.
      /// </summary>
      public static string StrFeatureWindow {
          get {
              // The value is '&Window' with the access key on 'W'.
              return ResourceManager.GetString("StrFeatureWindow", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a menu item that will balance out the lengths of the document windows in the current tab group?.
      /// </summary>
      public static string StrFeatureWindowsBalance {
          get {
              return ResourceManager.GetString("StrFeatureWindowsBalance", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Word Document.
      /// </summary>
      public static string StrFeatureWordDocument {
          get {
              return ResourceManager.GetString("StrFeatureWordDocument", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Word Document (97-2003).
      /// </summary>
      public static string StrFeatureWordDocument97 {
          get {
              // The parentheses and digits are part of the stored text. StrFeatureWordDocument is
              // the separate entry without them.
              return ResourceManager.GetString("StrFeatureWordDocument97", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there an xml summary export mode with only comment and coordinates?.
      /// </summary>
      public static string StrFeatureXMLSummary {
          get {
              return ResourceManager.GetString("StrFeatureXMLSummary", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is there a zoom toggle in the Control Center context menu named &quot;Zoom Mode&quot;?.
      /// </summary>
      public static string StrFeatureZoom {
          get {
              return ResourceManager.GetString("StrFeatureZoom", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the label for the button to zoom in?.
      /// </summary>
      public static string StrFeatureZoomIn {
          get {
              return ResourceManager.GetString("StrFeatureZoomIn", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to What&apos;s the label for the button to zoom out?.
      /// </summary>
      public static string StrFeatureZoomOut {
          get {
              return ResourceManager.GetString("StrFeatureZoomOut", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to February.
      /// </summary>
      public static string StrFebruary {
          get {
              // This is text from the resource tables and is independent of
              // CultureInfo.DateTimeFormat month names. For the same culture the two sources can
              // differ.
              return ResourceManager.GetString("StrFebruary", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Field.
      /// </summary>
      public static string StrField {
          get {
              // StrField and StrFields are separate keys. A prefix match on 'StrField' would also
              // catch every form field name below.
              return ResourceManager.GetString("StrField", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Address.
      /// </summary>
      public static string StrFieldAddress {
          get {
              return ResourceManager.GetString("StrFieldAddress", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to City.
      /// </summary>
      public static string StrFieldCity {
          get {
              return ResourceManager.GetString("StrFieldCity", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to :.
      /// </summary>
      public static string StrFieldColon {
          get {
              // The colon is looked up rather than written into code, so a culture's table can
              // supply a different separator. Labels built by appending this value take whatever
              // that table holds.
              return ResourceManager.GetString("StrFieldColon", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Company.
      /// </summary>
      public static string StrFieldCompany {
          get {
              return ResourceManager.GetString("StrFieldCompany", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Contact.
      /// </summary>
      public static string StrFieldContact {
          get {
              return ResourceManager.GetString("StrFieldContact", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Country.
      /// </summary>
      public static string StrFieldCountry {
          get {
              return ResourceManager.GetString("StrFieldCountry", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Fax.
      /// </summary>
      public static string StrFieldFax {
          get {
              return ResourceManager.GetString("StrFieldFax", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to First Name.
      /// </summary>
      public static string StrFieldFirstName {
          get {
              return ResourceManager.GetString("StrFieldFirstName", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to From.
      /// </summary>
      public static string StrFieldFrom {
          get {
              return ResourceManager.GetString("StrFieldFrom", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Is Used For File Selection.
      /// </summary>
      public static string StrFieldIsUsedForFileSelection {
          get {
              return ResourceManager.GetString("StrFieldIsUsedForFileSelection", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Last Name.
      /// </summary>
      public static string StrFieldLastName {
          get {
              return ResourceManager.GetString("StrFieldLastName", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Middle.
      /// </summary>
      public static string StrFieldMiddle {
          get {
              return ResourceManager.GetString("StrFieldMiddle", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Must be Filled In.
      /// </summary>
      public static string StrFieldMustBeFilledIn {
          get {
              // 'Must be Filled In' is stored with its own capitalization. Case changes made in
              // code will not carry over to other cultures' tables.
              return ResourceManager.GetString("StrFieldMustBeFilledIn", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Name.
      /// </summary>
      public static string StrFieldName {
          get {
              // StrFieldName returns 'Name' with no colon. StrFIELDNAME_1 returns 'Field Name:'
              // with one, so the two are not interchangeable for labels.
              return ResourceManager.GetString("StrFieldName", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Field Name:.
      /// </summary>
      public static string StrFIELDNAME_1 {
          get {
              // This key mixes upper and lower case ('StrFIELDNAME_1'), and lookups are
              // case-sensitive by default. 'StrFieldName' is a different entry with different
              // text.
              return ResourceManager.GetString("StrFIELDNAME_1", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Notes.
      /// </summary>
      public static string StrFieldNotes {
          get {
              return ResourceManager.GetString("StrFieldNotes", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Number.
      /// </summary>
      public static string StrFieldNumber {
          get {
              // Number and NumberAbbr are separate keys with separate texts. Substituting one for
              // the other changes what the user sees, even where both read the same in some
              // language.
              return ResourceManager.GetString("StrFieldNumber", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to No..
      /// </summary>
      public static string StrFieldNumberAbbr {
          // With the trailing summary period removed, the value is 'No.', and that period belongs
          // to the text. A caller that trims or appends punctuation should expect the value to
          // already end in '.'.
          get {
              return ResourceManager.GetString("StrFieldNumberAbbr", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Options.
      /// </summary>
      public static string StrFieldOptions {
          get {
              return ResourceManager.GetString("StrFieldOptions", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Percent.
      /// </summary>
      public static string StrFieldPercent {
          get {
              return ResourceManager.GetString("StrFieldPercent", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Phone.
      /// </summary>
      public static string StrFieldPhone {
          get {
              return ResourceManager.GetString("StrFieldPhone", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Fields.
      /// </summary>
      public static string StrFields {
          get {
              // StrFields returns the bare word. StrFieldsColon is the separate entry for the form
              // that ends in a colon.
              return ResourceManager.GetString("StrFields", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Fields:.
      /// </summary>
      public static string StrFieldsColon {
          get {
              // This value already includes its colon. Appending StrFieldColon to it would produce
              // a doubled separator.
              return ResourceManager.GetString("StrFieldsColon", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Selection.
      /// </summary>
      public static string StrFieldSelection {
          get {
              return ResourceManager.GetString("StrFieldSelection", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Signed.
      /// </summary>
      public static string StrFieldSigned {
          get {
              return ResourceManager.GetString("StrFieldSigned", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to SSN.
      /// </summary>
      public static string StrFieldSSN {
          get {
              return ResourceManager.GetString("StrFieldSSN", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to State.
      /// </summary>
      public static string StrFieldState {
          get {
              return ResourceManager.GetString("StrFieldState", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Tel.
      /// </summary>
      public static string StrFieldTel {
          get {
              // Tel and Telephone are separate keys with separate texts. One is not derived from
              // the other.
              return ResourceManager.GetString("StrFieldTel", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Telephone.
      /// </summary>
      public static string StrFieldTelephone {
          get {
              return ResourceManager.GetString("StrFieldTelephone", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to To.
      /// </summary>
      public static string StrFieldTo {
          get {
              return ResourceManager.GetString("StrFieldTo", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Total.
      /// </summary>
      public static string StrFieldTotal {
          get {
              return ResourceManager.GetString("StrFieldTotal", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Transaction.
      /// </summary>
      public static string StrFieldTransaction {
          get {
              return ResourceManager.GetString("StrFieldTransaction", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Value in Range:.
      /// </summary>
      public static string StrFieldValueIsInRangeColon {
          get {
              // The key says 'IsInRangeColon' while the text reads 'Value in Range:'. Lookup
              // depends only on the key, so rewording the text needs no change here.
              return ResourceManager.GetString("StrFieldValueIsInRangeColon", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Value is Not Validated.
      /// </summary>
      public static string StrFieldValueIsNotValidated {
          get {
              // The value is a whole phrase. It is returned as stored and not assembled from
              // StrField plus other parts.
              return ResourceManager.GetString("StrFieldValueIsNotValidated", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Zip.
      /// </summary>
      public static string StrFieldZip {
          get {
              return ResourceManager.GetString("StrFieldZip", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File.
      /// </summary>
      public static string StrFile {
          get {
              // StrFile is the bare word. Keys that start with 'StrFile' hold unrelated texts, so
              // matching by prefix is not meaningful.
              return ResourceManager.GetString("StrFile", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Access.
      /// </summary>
      public static string StrFileAccess {
          get {
              return ResourceManager.GetString("StrFileAccess", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Access Error.
      /// </summary>
      public static string StrFileAccessError {
          get {
              // StrFileAccess and StrFileAccessError are separate keys. The error text is not
              // built by appending to the shorter one.
              return ResourceManager.GetString("StrFileAccessError", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File already exists, can not add new file.
      /// </summary>
      public static string StrFileAlreadyExistsCanNotAdd {
          get {
              return ResourceManager.GetString("StrFileAlreadyExistsCanNotAdd", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File %1&apos; already exists. Do you want to overwrite it?.
      /// </summary>
      public static string StrFileAlreadyExistsDoYouWantToOverwrite {
          get {
              // The text contains '%1' literally, and this getter does no substitution.
              // String.Format only acts on brace placeholders, so passing this value through
              // String.Format leaves '%1' in place.
              return ResourceManager.GetString("StrFileAlreadyExistsDoYouWantToOverwrite", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to About File Attachments.
      /// </summary>
      public static string StrFileAttachment {
          get {
              // The key is singular but the text is 'About File Attachments'. Lookup follows the
              // key only.
              return ResourceManager.GetString("StrFileAttachment", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Attachment Deleted.
      /// </summary>
      public static string StrFileAttachmentDeleted {
          get {
              return ResourceManager.GetString("StrFileAttachmentDeleted", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Attachment Description.
      /// </summary>
      public static string StrFileAttachmentDescription {
          get {
              return ResourceManager.GetString("StrFileAttachmentDescription", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Attachment Properties.
      /// </summary>
      public static string StrFileAttachmentProperties {
          get {
              return ResourceManager.GetString("StrFileAttachmentProperties", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Attachments.
      /// </summary>
      public static string StrFileAttachments {
          get {
              // The singular and plural forms are separate keys (StrFileAttachment,
              // StrFileAttachments). Choosing between them is up to the caller, since nothing here
              // selects by count.
              return ResourceManager.GetString("StrFileAttachments", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Attachments Deleted.
      /// </summary>
      public static string StrFileAttachmentsDeleted {
          get {
              // This key and StrFileAttachmentDeleted hold separate texts. No pluralization is
              // computed from a count.
              return ResourceManager.GetString("StrFileAttachmentsDeleted", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Attachments Tools.
      /// </summary>
      public static string StrFileAttachmentsTools {
          get {
              return ResourceManager.GetString("StrFileAttachmentsTools", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to Saving disabled. The file is currently checked out by another user..
      /// </summary>
      public static string StrFileCheckedOutByAnotherUserReadOnly {
          get {
              // With the trailing summary period removed, the value ends in its own period after
              // 'user'. It also begins with 'Saving disabled.', so it is two sentences in one
              // string.
              return ResourceManager.GetString("StrFileCheckedOutByAnotherUserReadOnly", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File:.
      /// </summary>
      public static string StrFileColon {
          get {
              // This value includes its colon, while StrFile returns the bare word.
              return ResourceManager.GetString("StrFileColon", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Copy Key.
      /// </summary>
      public static string StrFileCopyKey {
          get {
              return ResourceManager.GetString("StrFileCopyKey", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Data.
      /// </summary>
      public static string StrFileData {
          get {
              return ResourceManager.GetString("StrFileData", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File is being edited outside of Revu.
      /// </summary>
      public static string StrFileEditedOutsideRevu {
          get {
              return ResourceManager.GetString("StrFileEditedOutsideRevu", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Error.
      /// </summary>
      public static string StrFileError {
          get {
              return ResourceManager.GetString("StrFileError", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File exceeds maximum allowed limit.
      /// </summary>
      public static string StrFileExceedsAllowedLimit {
          get {
              return ResourceManager.GetString("StrFileExceedsAllowedLimit", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Exists.
      /// </summary>
      public static string StrFileExists {
          get {
              // StrFileExists and StrFileAlreadyExistsCanNotAdd are separate entries. The second
              // holds a full sentence, not a suffix added to the first.
              return ResourceManager.GetString("StrFileExists", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File has been modified. Do you want to overwrite the latest version?.
      /// </summary>
      public static string StrFileHasBeenModifiedQuestion {
          get {
              return ResourceManager.GetString("StrFileHasBeenModifiedQuestion", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File has unsaved changes. Continue?.
      /// </summary>
      public static string StrFileHasUnsavedChangesContinue {
          get {
              return ResourceManager.GetString("StrFileHasUnsavedChangesContinue", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Icon.
      /// </summary>
      public static string StrFileIcon {
          get {
              return ResourceManager.GetString("StrFileIcon", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Information.
      /// </summary>
      public static string StrFileInformation {
          get {
              return ResourceManager.GetString("StrFileInformation", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File is currently checked out by another user.
      /// </summary>
      public static string StrFileIsCurrentlyCheckedOutByAnotherUser {
          get {
              // This entry and StrFileCheckedOutByAnotherUserReadOnly are distinct keys with
              // different wording. Only the latter begins with 'Saving disabled.'.
              return ResourceManager.GetString("StrFileIsCurrentlyCheckedOutByAnotherUser", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to %1 is locked for editing..
      /// </summary>
      public static string StrFileIsLockedForEditing {
          get {
              // '%1' sits at the start of this text. A translation may move it, so the
              // substitution has to be found by token, not by position.
              return ResourceManager.GetString("StrFileIsLockedForEditing", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File is Protected.
      /// </summary>
      public static string StrFileIsProtected {
          get {
              // StrFileIsProtected has no placeholder. StrFileIsProtectedCannotReplacePages is the
              // one holding '%1'.
              return ResourceManager.GetString("StrFileIsProtected", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File is %1. Pages can not be replaced in this document..
      /// </summary>
      public static string StrFileIsProtectedCannotReplacePages {
          get {
              // The value holds one '%1' token mid-sentence, and it is returned unfilled. With the
              // trailing summary period removed, the text ends in a single period.
              return ResourceManager.GetString("StrFileIsProtectedCannotReplacePages", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File is unlocked.
      /// </summary>
      public static string StrFileIsUnlocked {
          get {
              // StrFileIsUnlocked and StrFileLocked are independent entries, so a culture's table
              // may supply one without the other. Each lookup falls back on its own.
              return ResourceManager.GetString("StrFileIsUnlocked", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File-%1.
      /// </summary>
      public static string StrFileLabelIndexFormat {
          get {
              // The text is 'File-' followed by the '%1' token. For example, replacing '%1' with
              // '3' gives 'File-3'. The token is not a String.Format placeholder.
              return ResourceManager.GetString("StrFileLabelIndexFormat", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File List.
      /// </summary>
      public static string StrFileList {
          get {
              return ResourceManager.GetString("StrFileList", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File Location.
      /// </summary>
      public static string StrFileLocation {
          get {
              return ResourceManager.GetString("StrFileLocation", resourceCulture);
          }
      }
      
      /// <summary>
      ///   Looks up a localized string similar to File is locked.
      /// </summary>
      public static string StrFileLocked {
          get {
              // StrFileLocked takes no argument. StrFileIsLockedForEditing carries the '%1' token
              // for inserted text.
              return ResourceManager.GetString("StrFileLocked", resourceCulture);
          }
      }
    }
}
