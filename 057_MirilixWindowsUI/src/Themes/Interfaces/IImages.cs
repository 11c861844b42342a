/*
 * Declares a read-only catalog of GDI+ bitmaps, one property per named image, which any
 * implementing class has to supply in full. Callers only read through the getters. Nothing here
 * creates, caches, replaces or disposes an image, so those choices belong to the implementation,
 * as does whether a getter may return null. Blank lines split the members into groups, and related
 * variants sit next to each other, such as the On and Off forms of a toggle. No member takes a
 * parameter, so a caller picks a state, colour or size by choosing a property.
 */
using System.Drawing;
using System.Windows;
using System.Windows.Media;

namespace Mirilix.Windows.UI.Themes.Interfaces
{
    /// <summary>
    /// Every member is a get-only signature with no default body, so each implementing class must
    /// provide all of them. Adding a member here stops every implementation from compiling until it
    /// adds a matching getter, and removing or renaming one breaks each caller that reads it.
    /// </summary>
    public interface IImages
    {
        /// <summary>
        /// Every member returns System.Drawing.Bitmap, which implements IDisposable. The interface
        /// does not say whether the caller owns the returned object. If an implementation hands out
        /// the same instance on each read, disposing it in one caller would leave later reads with
        /// a disposed image.
        /// </summary>
        Bitmap Transparent { get; }
        Bitmap Actions { get; }
        /// <summary>
        /// CheckMark and the later Checkmark differ only in letter case. C# treats them as two
        /// separate members, so an implementer must supply both, and a caller gets whichever one
        /// matches its exact spelling.
        /// </summary>
        Bitmap CheckMark { get; }
        Bitmap Dot { get; }
        Bitmap DownArrow { get; }
        Bitmap UpArrow { get; }
        Bitmap LeftArrow { get; }
        Bitmap RightArrow { get; }
        Bitmap NumericUpArrow { get; }
        Bitmap NumericDownArrow { get; }

        Bitmap Edit { get; }
        Bitmap Cut { get; }
        Bitmap Copy { get; }
        Bitmap Paste { get; }
        Bitmap Pencil { get; }
        Bitmap Offset { get; }
        Bitmap Delete { get; }
        Bitmap Trash { get; }
        Bitmap Settings { get; }
        Bitmap Preferences { get; }
        Bitmap Add { get; }
        Bitmap AddFolder { get; }
        /// <summary>
        /// Pin and Pinned are separate images, as is Unpin further down. Code that shows a pin
        /// state switches between these members rather than changing one bitmap.
        /// </summary>
        Bitmap Pin { get; }
        Bitmap Pinned { get; }
        /// <summary>
        /// Expand and Collapse are a pair, so a control that toggles between the two states reads
        /// one member or the other depending on its current state.
        /// </summary>
        Bitmap Expand { get; }
        Bitmap Collapse { get; }
        /// <summary>
        /// Maximize and Restore are separate images. A window caption that swaps between them has
        /// to read the matching member after each state change.
        /// </summary>
        Bitmap MaximizeWindow { get; }
        Bitmap RestoreWindow { get; }
        Bitmap MinimizeWindow { get; }
        Bitmap CloseWindow { get; }
        Bitmap ExtendPanelLeft { get; }
        Bitmap ExtendPanelRight { get; }
        Bitmap Hyperlink { get; }
        Bitmap AddHyperLink { get; }
        Bitmap AddPlaces { get; }
        Bitmap Snapshot { get; }
        Bitmap SnapshotContent { get; }
        Bitmap MeasureArea { get; }
        Bitmap Filter { get; }
        Bitmap FilterSettings { get; }
        Bitmap MultipleMarkups { get; }
        Bitmap MarkupGroup { get; }
        Bitmap SpacesLogo { get; }
        Bitmap SpacesAdd { get; }
        Bitmap SpacesEdit { get; }
        Bitmap SpacesHighlight { get; }
        Bitmap BookmarksAdd { get; }
        Bitmap BookmarksAudit { get; }
        Bitmap BookmarksCreate { get; }
        Bitmap BookmarksExport { get; }
        Bitmap BookmarksRemove { get; }
        Bitmap BookmarksSave { get; }
        Bitmap ThumbnailsShowPage { get; }
        Bitmap ThumbnailsCreatePage { get; }
        Bitmap ThumbnailsDecSize { get; }
        Bitmap ThumbnailsIncrSize { get; }
        Bitmap SearchCheck { get; }
        Bitmap SearchUncheck { get; }
        Bitmap SearchAndReplace { get; }
        Bitmap LayeredPDF { get; }
        Bitmap LayersSaveConfig { get; }
        Bitmap LayersAddConfig { get; }
        Bitmap LayersDeleteConfig { get; }
        Bitmap LayersAdd { get; }
        Bitmap LayersCreate { get; }
        Bitmap LayersDelete { get; }
        Bitmap LayerLock { get; }
        Bitmap LayerShow { get; }
        Bitmap LayerMarkup { get; }
        Bitmap LayerShowGray { get; }
        Bitmap HideMarkups { get; }
        Bitmap Pan { get; }
        Bitmap SetsAddFiles { get; }
        Bitmap SetsClose { get; }
        Bitmap SetsModifySingular { get; }
        Bitmap SetsNew { get; }
        Bitmap SetsOpen { get; }
        Bitmap SetsPrint { get; }
        Bitmap SetsPublish { get; }
        Bitmap SetsSave { get; }
        Bitmap SetsSaveAs { get; }
        Bitmap SetsToggleView { get; }
        Bitmap EditTags { get; }
        Bitmap DigitalSignatureValid { get; }
        Bitmap Pointer { get; }
        Bitmap SelectText { get; }
        Bitmap Flag { get; }
        Bitmap ShowGrid { get; }
        Bitmap SnapToGrid { get; }
        Bitmap SnapToContent { get; }
        Bitmap SnapToMarkup { get; }
        Bitmap ViewFullPage { get; }
        Bitmap ViewScrollingPagesFitWidth { get; }
        Bitmap ViewActual { get; }
        Bitmap ViewScrollingPages { get; }
        Bitmap ViewFitToPage { get; }
        Bitmap ViewFitWidth { get; }
        Bitmap ViewScrollingPagesSideBySide { get; }
        Bitmap ViewToggleRuler { get; }
        /// <summary>
        /// The four navigation members are independent getters. Enabling or disabling them by
        /// position is left entirely to the caller.
        /// </summary>
        Bitmap NavBegin { get; }
        Bitmap NavEnd { get; }
        Bitmap NavNext { get; }
        Bitmap NavPrevious { get; }
        Bitmap ViewSideBySide { get; }
        Bitmap ViewSingle { get; }
        Bitmap DisableLineWidths { get; }
        Bitmap Invert { get; }
        Bitmap Zoom { get; }
        Bitmap ZoomIn { get; }
        Bitmap ZoomOut { get; }
        Bitmap AlignBottom { get; }
        Bitmap FlipHorizontally { get; }
        Bitmap AlignLeft { get; }
        Bitmap AlignCenter { get; }
        Bitmap AlignRight { get; }
        Bitmap AlignTop { get; }
        Bitmap AlignMiddle { get; }
        Bitmap AlignWidth { get; }
        Bitmap AlignHeight { get; }
        Bitmap AlignSize { get; }
        Bitmap DistributeHorizontally { get; }
        Bitmap DistribuateVertically { get; }
        Bitmap FlipVertically { get; }
        Bitmap AlignCenterMarkup { get; }
        Bitmap PointAdd { get; }
        Bitmap PointSubtract { get; }
        Bitmap PointConvert { get; }
        Bitmap Arc { get; }
        Bitmap CropImage { get; }
        Bitmap Eraser { get; }
        Bitmap LeaderAdd { get; }
        Bitmap LeaderDelete { get; }
        Bitmap Arrow { get; }
        Bitmap BringToFront { get; }
        Bitmap BringForward { get; }
        Bitmap SendToBack { get; }
        Bitmap SendBackward { get; }
        Bitmap Callout { get; }
        Bitmap Cloud { get; }
        Bitmap CloudPlus { get; }
        Bitmap DigitalSignatureAdd { get; }
        Bitmap LineDimension { get; }
        Bitmap Ellipse { get; }
        Bitmap Export { get; }
        Bitmap FlagLink { get; }
        Bitmap FileAttachment { get; }
        Bitmap Flatten { get; }
        Bitmap FormatPainter { get; }
        Bitmap Highlight { get; }
        Bitmap _3DPlus { get; }  //Name is different due to C# grammar
        Bitmap AnnotationImage { get; }
        Bitmap Capture { get; }
        Bitmap ImportMarkups { get; }
        Bitmap Line { get; }
        Bitmap Note { get; }
        Bitmap Pen { get; }
        Bitmap Polygon { get; }
        Bitmap RectangleSketchToScale { get; }
        Bitmap EllipseSketchToScale { get; }
        Bitmap PolylineSketchToScale { get; }
        Bitmap PolygonSketchToScale { get; }
        Bitmap Polyline { get; }
        Bitmap Rectangle { get; }
        Bitmap MarkupReply { get; }
        Bitmap ReviewText { get; }
        Bitmap Stamp { get; }
        Bitmap TextBox { get; }
        Bitmap Typewriter { get; }
        Bitmap TextHighlight { get; }
        Bitmap TextInsert { get; }
        Bitmap TextUnderline { get; }
        Bitmap TextSquiggly { get; }
        Bitmap TextStrikeout { get; }
        Bitmap TextColor { get; }
        Bitmap TextSuperscript { get; }
        Bitmap TextSubscript { get; }
        Bitmap TextAlignLeft { get; }
        Bitmap TextAlignCenter { get; }
        Bitmap TextAlignRight { get; }
        Bitmap TextVAlignTop { get; }
        Bitmap TextVAlignMiddle { get; }
        Bitmap TextVAlignBottom { get; }
        Bitmap Bold { get; }
        Bitmap Italic { get; }
        Bitmap EraserSmall { get; }
        Bitmap EraserMedium { get; }
        Bitmap EraserLarge { get; }
        Bitmap EraserSpecial { get; }
        Bitmap EraserDelete { get; }
        Bitmap CompareDocuments { get; }
        Bitmap HeadersFooters { get; }
        Bitmap OverlayPages { get; }
        Bitmap Print { get; }
        Bitmap ReduceFileSize { get; }
        Bitmap RotatePages { get; }
        Bitmap BatchSummary { get; }
        Bitmap Summary { get; }
        Bitmap Columns { get; }
        Bitmap Signatures { get; }
        Bitmap Lock { get; }
        Bitmap LockBlue { get; }
        Bitmap LockRed { get; }
        Bitmap Unlock { get; }
        Bitmap ColorProcessing { get; }
        Bitmap Crop { get; }
        Bitmap DeletePages { get; }
        Bitmap Deskew { get; }
        Bitmap DMSCheckIn { get; }
        Bitmap DMSCheckOut { get; }
        Bitmap DMSCheckOutUndo { get; }
        Bitmap DMSUpdateServerCopy { get; }
        Bitmap RevisionHistory { get; }
        Bitmap OpenProjectCopy { get; }
        Bitmap EditOffline { get; }
        Bitmap DiscardChanges { get; }
        Bitmap Import { get; }
        Bitmap Email { get; }
        Bitmap ExtractPages { get; }
        Bitmap Unflatten { get; }
        Bitmap InsertBlankPage { get; }
        Bitmap InsertPages { get; }
        Bitmap NewFile { get; }
        Bitmap PDFPackage { get; }
        Bitmap NumberPages { get; }
        Bitmap PageSetup { get; }
        Bitmap DocumentProperties { get; }
        Bitmap PDFA { get; }
        Bitmap PDFAWarning { get; }
        Bitmap PDF { get; }
        Bitmap ReplacePages { get; }
        Bitmap RotateCounterClockwise { get; }
        Bitmap RotateClockwise { get; }
        Bitmap Save { get; }
        Bitmap SaveAll { get; }
        Bitmap SaveAs { get; }
        Bitmap SaveProfile { get; }
        Bitmap Template { get; }
        Bitmap TemplateSave { get; }
        Bitmap TemplateDelete { get; }
        Bitmap Open { get; }
        /// <summary>
        /// Each signature state has its own image. Code that shows a signature's status must map
        /// its state to exactly one of these members, because the interface has no single member
        /// that takes a state.
        /// </summary>
        Bitmap DigitalSignatureSign { get; }
        Bitmap DigitalSignatureCertify { get; }
        Bitmap DigitalSignatureValidChanged { get; }
        Bitmap DigitalSignatureNotYetVerified { get; }
        Bitmap DigitalSignatureUnknown { get; }
        Bitmap DigitalSignatureUnknownWithChanges { get; }
        Bitmap DigitalSignatureInvalid { get; }
        Bitmap DigitalSignatureValidate { get; }
        Bitmap TranslateMarkups { get; }
        Bitmap ThumbnailsCreatePageLabels { get; }
        Bitmap Measure { get; }
        Bitmap Calibrate { get; }
        Bitmap MeasureLength { get; }
        Bitmap MeasurePerimeter { get; }
        Bitmap MeasurePolylength { get; }
        Bitmap MeasureDiameter { get; }
        Bitmap MeasureAngle { get; }
        Bitmap MeasureRadius { get; }
        Bitmap Measure3PointRadius { get; }
        Bitmap MeasureCenterRadius { get; }
        Bitmap MeasureVolume { get; }
        Bitmap MeasureCount { get; }
        Bitmap Matchline { get; }
        Bitmap RoomExtraction { get; }
        Bitmap CutoutPolygon { get; }
        Bitmap CutoutEllipse { get; }
        Bitmap Administrator { get; }
        Bitmap PasteInPlace { get; }
        /// <summary>
        /// Redo and Undo are listed as separate members. Nothing here ties their images together,
        /// so each one is replaced on its own in an implementation.
        /// </summary>
        Bitmap Redo { get; }
        Bitmap Undo { get; }
        Bitmap EditText { get; }
        Bitmap EraseContent { get; }
        Bitmap CutContent { get; }
        Bitmap Lasso { get; }
        Bitmap PresentationMode { get; }
        Bitmap Search { get; }
        Bitmap SearchNext { get; }
        Bitmap SearchPrevious { get; }
        Bitmap SearchVisual { get; }
        Bitmap SearchText { get; }
        Bitmap SetsSearch { get; }
        Bitmap MarkupsList { get; }
        Bitmap MarkupSummary { get; }
        Bitmap BFX { get; }
        Bitmap Spelling { get; }
        Bitmap Esc { get; }
        Bitmap FullScreen { get; }
        Bitmap Shift { get; }
        Bitmap ReuseMarkupTools { get; }
        Bitmap SynchronizeViews { get; }
        Bitmap Crosshair { get; }
        Bitmap SplitVertical { get; }
        Bitmap SplitHorizontal { get; }
        Bitmap Unsplit { get; }
        Bitmap WebTab { get; }
        Bitmap WebTabRefresh { get; }
        Bitmap WebTabAddToFavorites { get; }
        Bitmap NavPreviousView { get; }
        Bitmap NavNextView { get; }
        /// <summary>
        /// Connected and Disconnected form a pair. A status indicator reads one or the other, and
        /// the interface does not report which state is current.
        /// </summary>
        Bitmap Connected { get; }
        Bitmap Disconnected { get; }
        Bitmap DMSOpen { get; }
        Bitmap DMSSave { get; }
        Bitmap CreateMultiple { get; }
        Bitmap Create { get; }
        Bitmap Binder { get; }
        Bitmap Scan { get; }
        Bitmap Revu { get; }
        Bitmap OCR { get; }
        Bitmap BatchOCR { get; }
        Bitmap Script { get; }
        Bitmap ApplyRedaction { get; }
        Bitmap Redact { get; }
        Bitmap Forms { get; }
        Bitmap FormsButton { get; }
        Bitmap FormsTextField { get; }
        Bitmap FormsListBox { get; }
        Bitmap FormsComboBox { get; }
        Bitmap FormsCheckBox { get; }
        Bitmap FormsRadioButton { get; }
        Bitmap FormsDigitalSignature { get; }
        Bitmap FormsAutomator { get; }
        Bitmap FormsAppearance { get; }
        Bitmap FormsCalculation { get; }
        Bitmap FormsPage { get; }
        Bitmap FormsRadioGroup { get; }
        Bitmap Bookmarks { get; }
        Bitmap Javascript { get; }
        Bitmap Layers { get; }
        Bitmap Thumbnails { get; }
        /// <summary>
        /// This member, like every name here that would otherwise start with a digit, carries the
        /// same leading underscore as _3DPlus. Any code that maps text names to these members has
        /// to include that underscore.
        /// </summary>
        Bitmap _3DModelTree { get; }
        Bitmap Spaces { get; }
        Bitmap Sets { get; }

        /// <summary>
        /// Play and Pause are a pair. A single toggle button reads whichever matches the action it
        /// offers next.
        /// </summary>
        Bitmap Play { get; }
        Bitmap Pause { get; }
        Bitmap DefaultView { get; }
        Bitmap _3DRotate { get; }
        Bitmap _3DSpin { get; }
        Bitmap _3DPan { get; }
        Bitmap _3DZoom { get; }
        Bitmap _3DCamera { get; }
        Bitmap _3DSelect { get; }
        Bitmap _3DPerspective { get; }
        Bitmap _3DOrthographic { get; }
        Bitmap _3DRenderMode { get; }
        Bitmap _3DLighting { get; }
        /// <summary>
        /// Each 3D toggle comes as an On and Off pair, so showing a toggle's state means switching
        /// between two properties. A new toggle added to this group would follow the same pattern
        /// with two members.
        /// </summary>
        Bitmap _3DCrossSectionOn { get; }
        Bitmap _3DCrossSectionOff { get; }
        Bitmap _3DSectionBoxOn { get; }
        Bitmap _3DSectionBoxOff { get; }
        Bitmap _3DTransformerOn { get; }
        Bitmap _3DTransformerOff { get; }

        /// <summary>
        /// This group holds panel or tab images. They are plain getters like the rest, so being
        /// grouped here has no effect on implementers.
        /// </summary>
        Bitmap ToolChest { get; }
        Bitmap FileAccess { get; }
        Bitmap Studio { get; }
        Bitmap Links { get; }
        Bitmap MeasurementsTab { get; }
        Bitmap Legends { get; }
        
        /// <summary>
        /// The sort-related images are independent of the generic Sort member further down. An
        /// implementation may return different bitmaps for each of them.
        /// </summary>
        Bitmap SortDate { get; }
        Bitmap Folder { get; }
        Bitmap Frequency { get; }
        Bitmap SortHistory { get; }
        Bitmap SortAlphabetical { get; }

        Bitmap StudioUserCheckedOut { get; }
        Bitmap StudioRogue { get; }
        Bitmap StudioSessionCreate { get; }
        Bitmap StudioProjectCreate { get; }
        Bitmap StudioJoin { get; }
        Bitmap StudioLeave { get; }
        Bitmap StudioSessionFinalize { get; }
        Bitmap StudioSync { get; }
        Bitmap StudioSessionSettings { get; }
        Bitmap StudioProjectSettings { get; }
        Bitmap StudioHome { get; }
        Bitmap StudioUploadFile { get; }
        Bitmap StudioSessions { get; }
        Bitmap StudioProjects { get; }
        /// <summary>
        /// WorkOffline and WorkOnline are two members rather than one with a state, so the caller
        /// decides which to show.
        /// </summary>
        Bitmap StudioWorkOffline { get; }
        Bitmap StudioWorkOnline { get; }
        /// <summary>
        /// These six members cover each combination of the plain and Inactive forms with no suffix,
        /// Orange or Red. A caller with an active, orange-marked session reads StudioSessionOrange,
        /// and an inactive red one reads StudioSessionInactiveRed.
        /// </summary>
        Bitmap StudioSession { get; }
        Bitmap StudioSessionOrange { get; }
        Bitmap StudioSessionRed { get; }
        Bitmap StudioSessionInactive { get; }
        Bitmap StudioSessionInactiveOrange { get; }
        Bitmap StudioSessionInactiveRed { get; }
        Bitmap StudioAttendee { get; }
        Bitmap StudioThreatDetection { get; }
        Bitmap StudioAttendeeFollow { get; }
        Bitmap StudioAttendeeFilter { get; }
        Bitmap StudioAttendeeAccess { get; }
        Bitmap StudioNotification { get; }
        Bitmap StudioGroup { get; }
        Bitmap StudioDrawings { get; }
        Bitmap Chat { get; }

        Bitmap ToolChestSymbol { get; }
        Bitmap ToolChestDetail { get; }
        Bitmap ToolChestScale { get; }
        Bitmap MyTools { get; }
        Bitmap RecentTools { get; }
        Bitmap ToolSet { get; }
        Bitmap ToolsAdd { get; }
        Bitmap Profile { get; }
        /// <summary>
        /// DimmerOn and DimmerOff are separate images, so a caller has to read the matching member
        /// again each time the dimmer state flips.
        /// </summary>
        Bitmap DimmerOn { get; }
        Bitmap DimmerOff { get; }
        Bitmap ColorLine { get; }
        Bitmap ColorFill { get; }
        Bitmap HatchPattern { get; }
        Bitmap Opacity { get; }
        /// <summary>
        /// LineStart and LineEnd are distinct members. An implementation may supply mirrored images
        /// or the same bitmap for both, and the interface does not require either.
        /// </summary>
        Bitmap LineStart { get; }
        Bitmap LineEnd { get; }
        Bitmap LineStyle { get; }
        Bitmap LineWidth { get; }
        Bitmap MakeHighlight { get; }

        Bitmap Status { get; }
        /// <summary>
        /// The hover look of the tab close button is a separate member. Hover feedback means
        /// swapping from TabClose to TabCloseHover on pointer enter and back on leave.
        /// </summary>
        Bitmap TabClose { get; }
        Bitmap TabCloseHover { get; }
        Bitmap Chevron { get; }
        Bitmap Checkmark { get; }
        Bitmap Triangle { get; }
        Bitmap Square { get; }
        Bitmap Circle { get; }
        Bitmap Diamond { get; }

        /// <summary>
        /// CapturePause and CapturePlay are a pair distinct from the Play and Pause members above.
        /// A capture control reads these, while other playback reads the general pair.
        /// </summary>
        Bitmap CapturePause { get; }
        Bitmap CapturePlay { get; }
        Bitmap CaptureVideo { get; }
        Bitmap CaptureShutter { get; }
        Bitmap CaptureImage { get; }
        Bitmap CaptureRecord { get; }
        Bitmap CaptureCameraFlip { get; }
        Bitmap CaptureSettings { get; }
        /// <summary>
        /// CaptureMic and CaptureMicOff are a pair. Muting is shown by switching members, because
        /// the interface has no parameter for a muted state.
        /// </summary>
        Bitmap CaptureMic { get; }
        Bitmap CaptureMicOff { get; }

        Bitmap EmailTemplates { get; }
        Bitmap RevuModeView { get; }
        Bitmap RevuModeMarkup { get; }

        Bitmap AddFlag { get; }
        Bitmap DeleteFlag { get; }

        Bitmap RecentFiles { get; }
        Bitmap FileExplorer { get; }
        Bitmap Reopen { get; }
        Bitmap Sort { get; }
        Bitmap UpOneLevel { get; }
        Bitmap CreateNewFolder { get; }
        /// <summary>
        /// Unpin completes the Pin and Pinned set near the top, making three separate members an
        /// implementation has to supply.
        /// </summary>
        Bitmap Unpin { get; }

        Bitmap DynamicFillBoundary { get; }
        Bitmap DynamicFillFill { get; }
        Bitmap DynamicFill { get; }
        Bitmap RevuBlue { get; }

        Bitmap Help { get; }
        Bitmap CaptureTakePicture { get; }
        /// <summary>
        /// These three locked-signature images sit alongside the DigitalSignature state set above.
        /// They are separate members, so a caller showing a locked signature reads from this group
        /// instead of that one.
        /// </summary>
        Bitmap InvalidLockedSignature { get; }
        Bitmap ValidLockedSignature { get; }
        Bitmap UnknownLockedSignature { get; }
        Bitmap Warning { get; }
        Bitmap Refresh { get; }
        
        /// <summary>
        /// These session-related user images continue the earlier group of the same prefix. Being
        /// placed apart from it has no effect, because members are resolved by name.
        /// </summary>
        Bitmap StudioDefaultPermissions { get; }
        Bitmap StudioUser { get; }
        Bitmap StudioInviteUser { get; }
        Bitmap ToolChestUploadError { get; }
        Bitmap AlertPreWarning { get; }
        Bitmap AlertPostWarning { get; }
        /// <summary>
        /// Members are bound by name rather than position, so a new image can be appended after
        /// this one or placed in any group without affecting existing callers. Only its
        /// implementations need updating.
        /// </summary>
        Bitmap Map { get; }

    }
}
