/*
 * Exposes localized user-interface strings as read-only instance properties of the partial class
 * CoreLocBind, so callers reach them through an object instead of through the static resource
 * class. Each property here forwards to the static member of Properties.Resources with exactly the
 * same name, which keeps one property per resource key. No property stores a value or raises a
 * change notification, and a read has no side effect in the shown code. The members need no call
 * order and share no state beyond the static resources they read.
 */
namespace Mirilix.Core.Localization
{
    public partial class CoreLocBind
    {
        /// <summary>
        /// The expression-bodied getter has no backing field and runs on every read, so a caller
        /// gets whatever Properties.Resources returns at that moment, passed through unchanged with
        /// no fallback, including null.
        /// </summary>
        public string StrDownloadingTiles => Properties.Resources.StrDownloadingTiles;

        public string StrDownloadingViews => Properties.Resources.StrDownloadingViews;

        /// <summary>
        /// If a key such as this one is removed from or renamed in Properties.Resources, this line
        /// stops compiling, because the forwarding property refers to that static member by name.
        /// </summary>
        public string StrDownloadingXMarkupResources => Properties.Resources.StrDownloadingXMarkupResources;

        public string StrDownloadingXSessionMarkups => Properties.Resources.StrDownloadingXSessionMarkups;

        public string StrDownloadingXViews => Properties.Resources.StrDownloadingXViews;

        /// <summary>
        /// StrDpi, StrDPI1 and StrDPIColon read three separate resource keys, so each carries its
        /// own translated text, and changing one leaves the other two as they were.
        /// </summary>
        public string StrDpi => Properties.Resources.StrDpi;

        /// <summary>
        /// C# identifiers are case-sensitive, so a reference to StrDPI1 must spell it exactly, and
        /// it does not resolve to StrDpi.
        /// </summary>
        public string StrDPI1 => Properties.Resources.StrDPI1;

        public string StrDPIColon => Properties.Resources.StrDPIColon;

        public string StrDraft => Properties.Resources.StrDraft;

        public string StrDraftQuality => Properties.Resources.StrDraftQuality;

        public string StrDragBehaviorForShapesColon => Properties.Resources.StrDragBehaviorForShapesColon;

        public string StrDragCurves => Properties.Resources.StrDragCurves;

        public string StrDragFilesFoldersSelectOptionBelow => Properties.Resources.StrDragFilesFoldersSelectOptionBelow;

        public string StrDragFilesHereConvertOr => Properties.Resources.StrDragFilesHereConvertOr;

        public string StrDragRectangle => Properties.Resources.StrDragRectangle;

        /// <summary>
        /// StrDrawing and StrDrawingColon in the following lines are separate keys. The Colon form
        /// is not built from the base string at run time, so both translations must be kept up to
        /// date on their own.
        /// </summary>
        public string StrDrawing => Properties.Resources.StrDrawing;

        public string StrDrawingAndLayout => Properties.Resources.StrDrawingAndLayout;

        public string StrDrawingColon => Properties.Resources.StrDrawingColon;

        public string StrDrawingColor => Properties.Resources.StrDrawingColor;

        public string StrDrawingDate => Properties.Resources.StrDrawingDate;

        public string StrDrawingFilter => Properties.Resources.StrDrawingFilter;

        public string StrDrawingLayout => Properties.Resources.StrDrawingLayout;

        public string StrDrawingLog => Properties.Resources.StrDrawingLog;

        public string StrDrawingMode => Properties.Resources.StrDrawingMode;

        public string StrDrawingNumberColon => Properties.Resources.StrDrawingNumberColon;

        public string StrDrawings => Properties.Resources.StrDrawings;

        public string StrDrawnBy => Properties.Resources.StrDrawnBy;

        public string StrDriverColon => Properties.Resources.StrDriverColon;

        /// <summary>
        /// The Drop properties and the Dropping properties below them, such as
        /// StrDropUnusedResources and StrDroppingUnusedResources, map to distinct keys and can
        /// return different text.
        /// </summary>
        public string StrDropEmbedded => Properties.Resources.StrDropEmbedded;

        public string StrDropFreeXRefs => Properties.Resources.StrDropFreeXRefs;

        public string StrDropMetadata => Properties.Resources.StrDropMetadata;

        public string StrDroppingFontsMisc => Properties.Resources.StrDroppingFontsMisc;

        public string StrDroppingUnusedResources => Properties.Resources.StrDroppingUnusedResources;

        public string StrDropPrivateData => Properties.Resources.StrDropPrivateData;

        public string StrDropThumbnails => Properties.Resources.StrDropThumbnails;

        public string StrDropUnusedResources => Properties.Resources.StrDropUnusedResources;

        public string StrDueDate => Properties.Resources.StrDueDate;

        /// <summary>
        /// The getter forwards to the resource of the same name and adds no text of its own.
        /// </summary>
        public string StrDummyText => Properties.Resources.StrDummyText;

        public string StrDuplicate => Properties.Resources.StrDuplicate;

        public string StrDynamic => Properties.Resources.StrDynamic;

        public string StrDynamicallySetAsDefaultProperties => Properties.Resources.StrDynamicallySetAsDefaultProperties;

        public string StrDynamicFill => Properties.Resources.StrDynamicFill;

        public string StrDynamicFillAddBoundary => Properties.Resources.StrDynamicFillAddBoundary;

        /// <summary>
        /// StrDynamicFillInputDPI and StrDynamicFillInputDPI1 differ only by the trailing digit.
        /// That digit is part of both the property name and the resource key, so the two are
        /// unrelated lookups.
        /// </summary>
        public string StrDynamicFillInputDPI => Properties.Resources.StrDynamicFillInputDPI;

        public string StrDynamicFillInputDPI1 => Properties.Resources.StrDynamicFillInputDPI1;

        /// <summary>
        /// StrDynamicFillInputColon comes after the DPI entries and not beside StrDynamicFill. The
        /// place of a member in the class does not change what it returns.
        /// </summary>
        public string StrDynamicFillInputColon => Properties.Resources.StrDynamicFillInputColon;

        public string StrDynamicFillSpace => Properties.Resources.StrDynamicFillSpace;

        public string StrDynamicText => Properties.Resources.StrDynamicText;

        public string StrEarlierThisMonth => Properties.Resources.StrEarlierThisMonth;

        public string StrEdgeSensitivity => Properties.Resources.StrEdgeSensitivity;

        public string StrEdgeSensitivityColon => Properties.Resources.StrEdgeSensitivityColon;

        /// <summary>
        /// The Edit properties in this group each forward to their own key. None of them derives
        /// its text from StrEdit, so a new translation for StrEdit does not change any of them.
        /// </summary>
        public string StrEdit => Properties.Resources.StrEdit;

        public string StrEdit3DContent => Properties.Resources.StrEdit3DContent;

        public string StrEditAction => Properties.Resources.StrEditAction;

        /// <summary>
        /// StrEditAmp and StrEditAmpEllipsis below it are two keys, so a change to one translation
        /// does not carry over to the other.
        /// </summary>
        public string StrEditAmp => Properties.Resources.StrEditAmp;

        public string StrEditAmpEllipsis => Properties.Resources.StrEditAmpEllipsis;

        public string StrEditArcMsg => Properties.Resources.StrEditArcMsg;

        public string StrEditAuthor => Properties.Resources.StrEditAuthor;

        public string StrEditBookmarkAction => Properties.Resources.StrEditBookmarkAction;

        public string StrEditBookmarkProperties => Properties.Resources.StrEditBookmarkProperties;

        public string StrEditBookmarkText => Properties.Resources.StrEditBookmarkText;

        public string StrEditCalloutMsg => Properties.Resources.StrEditCalloutMsg;

        public string StrEditCloudMsg => Properties.Resources.StrEditCloudMsg;

        public string StrEditColumns => Properties.Resources.StrEditColumns;

        public string StrEditComments => Properties.Resources.StrEditComments;

        public string StrEditCustomColumn => Properties.Resources.StrEditCustomColumn;

        public string StrEditDefaults => Properties.Resources.StrEditDefaults;

        public string StrEditDefaultsEllipsis => Properties.Resources.StrEditDefaultsEllipsis;

        public string StrEditDepth => Properties.Resources.StrEditDepth;

        public string StrEditDescription => Properties.Resources.StrEditDescription;

        public string StrEditDestination => Properties.Resources.StrEditDestination;

        /// <summary>
        /// The digit in StrEditDimension2 is part of the resource key name that is looked up, and
        /// no numeric value is passed to the resources.
        /// </summary>
        public string StrEditDimension2 => Properties.Resources.StrEditDimension2;

        public string StrEditDocument => Properties.Resources.StrEditDocument;

        public string StrEditDocumentManagementSystem => Properties.Resources.StrEditDocumentManagementSystem;

        public string StrEditEllipseMsg => Properties.Resources.StrEditEllipseMsg;

        public string StrEditEllipses => Properties.Resources.StrEditEllipses;

        public string StrEditEmbeddedCategories => Properties.Resources.StrEditEmbeddedCategories;

        public string StrEditFieldProperties => Properties.Resources.StrEditFieldProperties;

        public string StrEditFiles => Properties.Resources.StrEditFiles;

        public string StrEditFlagAction => Properties.Resources.StrEditFlagAction;

        public string StrEditFlagMsg => Properties.Resources.StrEditFlagMsg;

        public string StrEditFlagProperties => Properties.Resources.StrEditFlagProperties;

        public string StrEditFlagText => Properties.Resources.StrEditFlagText;

        public string StrEditFormFields => Properties.Resources.StrEditFormFields;

        /// <summary>
        /// StrEditFreeText2 and StrEditFreetextMsg differ in the casing of "text" as well as in the
        /// suffix. Because names are case-sensitive, each reference must match its own spelling
        /// exactly.
        /// </summary>
        public string StrEditFreeText2 => Properties.Resources.StrEditFreeText2;

        public string StrEditFreetextMsg => Properties.Resources.StrEditFreetextMsg;

        public string StrEditHyperlinkAction => Properties.Resources.StrEditHyperlinkAction;

        public string StrEditImageMsg => Properties.Resources.StrEditImageMsg;

        public string StrEditingColon => Properties.Resources.StrEditingColon;

        public string StrEditInkMsg => Properties.Resources.StrEditInkMsg;

        public string StrEditJavaScriptCode => Properties.Resources.StrEditJavaScriptCode;

        public string StrEditLabel => Properties.Resources.StrEditLabel;

        public string StrEditLayerProperties => Properties.Resources.StrEditLayerProperties;

        public string StrEditLeaderLineMsg => Properties.Resources.StrEditLeaderLineMsg;

        public string StrEditLegendColumns => Properties.Resources.StrEditLegendColumns;

        public string StrEditLineMsg => Properties.Resources.StrEditLineMsg;

        public string StrEditLineStyleSet => Properties.Resources.StrEditLineStyleSet;

        public string StrEditLink => Properties.Resources.StrEditLink;

        public string StrEditMarkups => Properties.Resources.StrEditMarkups;

        public string StrEditMeasureAreaMsg => Properties.Resources.StrEditMeasureAreaMsg;

        public string StrEditMetadataColumn => Properties.Resources.StrEditMetadataColumn;

        public string StrEditOffline => Properties.Resources.StrEditOffline;

        public string StrEditPageLabel => Properties.Resources.StrEditPageLabel;

        public string StrEditPartColor => Properties.Resources.StrEditPartColor;

        public string StrEditPartMetadata => Properties.Resources.StrEditPartMetadata;

        public string StrEditPartName => Properties.Resources.StrEditPartName;

        public string StrEditPolygonMsg => Properties.Resources.StrEditPolygonMsg;

        public string StrEditPolylineMsg => Properties.Resources.StrEditPolylineMsg;

        public string StrEditPreset => Properties.Resources.StrEditPreset;

        public string StrEditProfile => Properties.Resources.StrEditProfile;

        public string StrEditProperties => Properties.Resources.StrEditProperties;

        public string StrEditPropertiesMsg => Properties.Resources.StrEditPropertiesMsg;

        public string StrEditRectangleMsg => Properties.Resources.StrEditRectangleMsg;

        public string StrEditRelativePaths => Properties.Resources.StrEditRelativePaths;

        public string StrEditRiseDrop => Properties.Resources.StrEditRiseDrop;

        public string StrEditServer => Properties.Resources.StrEditServer;

        public string StrEditServerProfile => Properties.Resources.StrEditServerProfile;

        public string StrEditSlope => Properties.Resources.StrEditSlope;

        public string StrEditSpace => Properties.Resources.StrEditSpace;

        public string StrEditSpaceName => Properties.Resources.StrEditSpaceName;

        public string StrEditStamp => Properties.Resources.StrEditStamp;

        public string StrEditStampProperties => Properties.Resources.StrEditStampProperties;

        public string StrEditStructure => Properties.Resources.StrEditStructure;

        public string StrEditSubject => Properties.Resources.StrEditSubject;

        public string StrEditTag => Properties.Resources.StrEditTag;

        public string StrEditTagValuesHere => Properties.Resources.StrEditTagValuesHere;

        public string StrEditText => Properties.Resources.StrEditText;

        public string StrEditViewport => Properties.Resources.StrEditViewport;

        public string StrEditViews => Properties.Resources.StrEditViews;

        public string StrEditWebFavorites => Properties.Resources.StrEditWebFavorites;

        public string StrEditWebFavoritesEllipsis => Properties.Resources.StrEditWebFavoritesEllipsis;

        /// <summary>
        /// StrEditX forwards to the resource key of the same name, and the X is part of that key
        /// name, not a parameter.
        /// </summary>
        public string StrEditX => Properties.Resources.StrEditX;

        public string StrElement => Properties.Resources.StrElement;

        public string StrElements => Properties.Resources.StrElements;

        public string StrEllipseCutout => Properties.Resources.StrEllipseCutout;

        public string StrEllipseModeColon => Properties.Resources.StrEllipseModeColon;

        public string StrEllipseProperties => Properties.Resources.StrEllipseProperties;

        public string StrEllipseSketchToScaleProperties => Properties.Resources.StrEllipseSketchToScaleProperties;

        /// <summary>
        /// StrEllipsis is a separate key from the Ellipsis-suffixed properties such as
        /// StrEditAmpEllipsis, and they are not combined in this class.
        /// </summary>
        public string StrEllipsis => Properties.Resources.StrEllipsis;

        public string StrEmail => Properties.Resources.StrEmail;

        /// <summary>
        /// StrEmail3 reads its own key, apart from StrEmail, even though the two names share a
        /// stem.
        /// </summary>
        public string StrEmail3 => Properties.Resources.StrEmail3;

        public string StrEmailAddress => Properties.Resources.StrEmailAddress;

        /// <summary>
        /// StrEmailAddress and StrEmailAddressColon, like StrEmail and StrEmailColon after them,
        /// are pairs of independent keys with no shared text at run time.
        /// </summary>
        public string StrEmailAddressColon => Properties.Resources.StrEmailAddressColon;

        public string StrEmailColon => Properties.Resources.StrEmailColon;

        public string StrEmailConfiguration => Properties.Resources.StrEmailConfiguration;

        public string StrEmailConfirmation => Properties.Resources.StrEmailConfirmation;

        public string StrEmailForResetPassword => Properties.Resources.StrEmailForResetPassword;

        public string StrEmailLogsToSupport => Properties.Resources.StrEmailLogsToSupport;

        public string StrEmailManager => Properties.Resources.StrEmailManager;

        public string StrEmailOrDomainUsername => Properties.Resources.StrEmailOrDomainUsername;

        public string StrEmailTemplates => Properties.Resources.StrEmailTemplates;

        public string StrEmailTemplatesColon => Properties.Resources.StrEmailTemplatesColon;

        public string StrEmailTemplatesEllipsis => Properties.Resources.StrEmailTemplatesEllipsis;

        public string StrEmailTheCertificate => Properties.Resources.StrEmailTheCertificate;

        public string StrEmbed => Properties.Resources.StrEmbed;

        public string StrEmbedded => Properties.Resources.StrEmbedded;

        public string StrEmbeddedFilesColon => Properties.Resources.StrEmbeddedFilesColon;

        public string StrEmbedFile => Properties.Resources.StrEmbedFile;

        public string StrEmbedFonts => Properties.Resources.StrEmbedFonts;

        public string StrEmbedSolidWorksModel => Properties.Resources.StrEmbedSolidWorksModel;

        public string StrEMF => Properties.Resources.StrEMF;

        /// <summary>
        /// StrEmpty returns the stored resource text like every other property here. This getter
        /// does not test the value or replace it.
        /// </summary>
        public string StrEmpty => Properties.Resources.StrEmpty;

        public string StrEnable => Properties.Resources.StrEnable;

        public string StrEnable3DContentRendering => Properties.Resources.StrEnable3DContentRendering;

        public string StrEnable3DMouse => Properties.Resources.StrEnable3DMouse;

        public string StrEnableAccessMenusViaKeyboardAccelerators => Properties.Resources.StrEnableAccessMenusViaKeyboardAccelerators;

        public string StrEnableAutoComplete => Properties.Resources.StrEnableAutoComplete;

        public string StrEnableBacksideLighting => Properties.Resources.StrEnableBacksideLighting;

        public string StrEnableBatchCheckinWhenClosingSets => Properties.Resources.StrEnableBatchCheckinWhenClosingSets;

        /// <summary>
        /// StrEnableBatchCheckinWhenClosingSets and its 1-suffixed twin read two different keys, so
        /// a caller bound to one does not see edits to the other.
        /// </summary>
        public string StrEnableBatchCheckinWhenClosingSets1 => Properties.Resources.StrEnableBatchCheckinWhenClosingSets1;

        public string StrEnableBookmarks => Properties.Resources.StrEnableBookmarks;

        public string StrEnabled => Properties.Resources.StrEnabled;

        public string StrEnableDocumentRecovery => Properties.Resources.StrEnableDocumentRecovery;

        public string StrEnableDoubleSidedRendering => Properties.Resources.StrEnableDoubleSidedRendering;

        public string StrEnableFlashingOnSessionAlerts => Properties.Resources.StrEnableFlashingOnSessionAlerts;

        /// <summary>
        /// The session and studio flashing properties read different keys, though their names are
        /// close.
        /// </summary>
        public string StrEnableFlashingEffectOnStudioAlerts => Properties.Resources.StrEnableFlashingEffectOnStudioAlerts;

        public string StrEnableGlobalBookmarkOptions => Properties.Resources.StrEnableGlobalBookmarkOptions;

        public string StrEnableGlobalSettings => Properties.Resources.StrEnableGlobalSettings;

        public string StrEnableHorizontalMouseWheel => Properties.Resources.StrEnableHorizontalMouseWheel;

        public string StrEnableHorizontalScrollbar => Properties.Resources.StrEnableHorizontalScrollbar;

        /// <summary>
        /// StrEnableVerticalScrollbar sits next to the horizontal one, out of name order. Moving it
        /// would not change what any property returns.
        /// </summary>
        public string StrEnableVerticalScrollbar => Properties.Resources.StrEnableVerticalScrollbar;

        public string StrEnableJavaScript => Properties.Resources.StrEnableJavaScript;

        public string StrEnablePermissionsLimitPrintingAndEditing => Properties.Resources.StrEnablePermissionsLimitPrintingAndEditing;

        public string StrEnablePressureSensitivity => Properties.Resources.StrEnablePressureSensitivity;

        public string StrEnableRecentFiles => Properties.Resources.StrEnableRecentFiles;

        public string StrEnableRenderPreviewWhenPanning => Properties.Resources.StrEnableRenderPreviewWhenPanning;

        public string StrEnableRightClickLassoWhileInking => Properties.Resources.StrEnableRightClickLassoWhileInking;

        public string StrEnableSingleKeyShortcuts => Properties.Resources.StrEnableSingleKeyShortcuts;

        public string StrEnableSingleKeyShortcutsWithFormFields => Properties.Resources.StrEnableSingleKeyShortcutsWithFormFields;

        public string StrEnableSpellCheck => Properties.Resources.StrEnableSpellCheck;

        public string StrEnableTabletZoomFeature => Properties.Resources.StrEnableTabletZoomFeature;

        public string StrEnableTextHighlighting => Properties.Resources.StrEnableTextHighlighting;

        public string StrEnableViewTransitions => Properties.Resources.StrEnableViewTransitions;

        /// <summary>
        /// StrEncoding and StrEncodingColon are separate lookups, as are StrEnd and StrEndColon
        /// further down.
        /// </summary>
        public string StrEncoding => Properties.Resources.StrEncoding;

        public string StrEncodingColon => Properties.Resources.StrEncodingColon;

        public string StrEncryptionColon => Properties.Resources.StrEncryptionColon;

        public string StrEnd => Properties.Resources.StrEnd;

        public string StrEndColon => Properties.Resources.StrEndColon;

        public string StrEnglish => Properties.Resources.StrEnglish;

        public string StrEnhanceThinLines => Properties.Resources.StrEnhanceThinLines;

        public string StrEnter => Properties.Resources.StrEnter;

        public string StrEnterAMasterPassword => Properties.Resources.StrEnterAMasterPassword;

        /// <summary>
        /// The Colon suffix here is part of the key name, so the text returned is exactly what the
        /// resource stores for that key.
        /// </summary>
        public string StrEnterAURLForTheLinkColon => Properties.Resources.StrEnterAURLForTheLinkColon;

        public string StrEnterAUserPassword => Properties.Resources.StrEnterAUserPassword;

        public string StrEnterEmailAddress => Properties.Resources.StrEnterEmailAddress;

        public string StrEnterGroupName => Properties.Resources.StrEnterGroupName;

        public string StrEnterInviteesEmail => Properties.Resources.StrEnterInviteesEmail;

        public string StrEnterLayerName => Properties.Resources.StrEnterLayerName;

        public string StrEnterMeasurementBetweenTheTwoPoints => Properties.Resources.StrEnterMeasurementBetweenTheTwoPoints;

        public string StrEnterModel => Properties.Resources.StrEnterModel;

        public string StrEnterName => Properties.Resources.StrEnterName;

        public string StrEnterNameForSession => Properties.Resources.StrEnterNameForSession;

        public string StrEnterNameOfNewPinnedCategory => Properties.Resources.StrEnterNameOfNewPinnedCategory;

        public string StrEnterNewDescription => Properties.Resources.StrEnterNewDescription;

        /// <summary>
        /// StrEnterNewFolderName and StrEnterNewFolderNameAs map to two keys. Both are static
        /// lookups that any CoreLocBind instance reads the same way.
        /// </summary>
        public string StrEnterNewFolderName => Properties.Resources.StrEnterNewFolderName;

        public string StrEnterNewFolderNameAs => Properties.Resources.StrEnterNewFolderNameAs;
    }
}
