/*
 * Provides localized UI text as read-only string properties, each a getter that returns the
 * resource member of the same name from Properties.Resources. Nothing is stored or computed here:
 * every read goes straight to the resource class, so the caller gets whatever that class yields at
 * the moment of the call. The properties are instance members that use no instance state, so code
 * reading them needs a CoreLocBind object, yet every instance returns the same values. No call
 * order is required, and no property depends on another.
 */
namespace Mirilix.Core.Localization
{
	public partial class CoreLocBind
	{
		/// <summary>
		/// Every property in this list has the same shape: a get-only accessor with no setter and
		/// no backing field, reading a resource member named exactly like the property. Adding a
		/// string therefore means adding the resource entry and a matching property.
		/// </summary>
		public string StrExportProperties
		{
			get
			{
				// The value is returned directly with no null or empty check, so whatever the
				// resource member gives reaches the caller unchanged.
				return Properties.Resources.StrExportProperties;
			}
		}

		/// <summary>
		/// The trailing 1 names a separate resource member. This property does not derive from
		/// StrExportProperties, so editing the text of one leaves the other as it was.
		/// </summary>
		public string StrExportProperties1
		{
			get
			{
				return Properties.Resources.StrExportProperties1;
			}
		}

		public string StrExportRoomsToAreaMeasurements
		{
			get
			{
				return Properties.Resources.StrExportRoomsToAreaMeasurements;
			}
		}

		public string StrExportRoomsToSpaces
		{
			get
			{
				return Properties.Resources.StrExportRoomsToSpaces;
			}
		}

		public string StrExportSheetPropertiesAsTags
		{
			get
			{
				return Properties.Resources.StrExportSheetPropertiesAsTags;
			}
		}

		public string StrExportSummary
		{
			get
			{
				return Properties.Resources.StrExportSummary;
			}
		}

		/// <summary>
		/// Names ending in Colon read their own resources. No punctuation is added in code, so any
		/// colon in the shown text must be part of the resource value itself.
		/// </summary>
		public string StrExportToColon
		{
			get
			{
				return Properties.Resources.StrExportToColon;
			}
		}

		public string StrExportToCSV
		{
			get
			{
				return Properties.Resources.StrExportToCSV;
			}
		}

		public string StrExportToDoc
		{
			get
			{
				return Properties.Resources.StrExportToDoc;
			}
		}

		public string StrExportToPDF
		{
			get
			{
				return Properties.Resources.StrExportToPDF;
			}
		}

		/// <summary>
		/// Reads StrExportToPDF1 rather than StrExportToPDF. The two getters share nothing beyond
		/// the naming pattern.
		/// </summary>
		public string StrExportToPDF1
		{
			get
			{
				return Properties.Resources.StrExportToPDF1;
			}
		}

		public string StrExportUserDefinedColumns
		{
			get
			{
				return Properties.Resources.StrExportUserDefinedColumns;
			}
		}

		public string StrExportValueColon
		{
			get
			{
				return Properties.Resources.StrExportValueColon;
			}
		}

		/// <summary>
		/// Like the other numbered variants, this reads its own resource member and never falls
		/// back to StrExportValueColon.
		/// </summary>
		public string StrExportValueColon1
		{
			get
			{
				return Properties.Resources.StrExportValueColon1;
			}
		}

		public string StrExpressionColon
		{
			get
			{
				return Properties.Resources.StrExpressionColon;
			}
		}

		public string StrExpressionUndefined
		{
			get
			{
				return Properties.Resources.StrExpressionUndefined;
			}
		}

		public string StrExtendedDebugging
		{
			get
			{
				return Properties.Resources.StrExtendedDebugging;
			}
		}

		public string StrExtendedDebuggingOn
		{
			get
			{
				return Properties.Resources.StrExtendedDebuggingOn;
			}
		}

		/// <summary>
		/// The code appends no characters, so any visible ellipsis comes from the resource text.
		/// </summary>
		public string StrExtractEllipsis
		{
			get
			{
				return Properties.Resources.StrExtractEllipsis;
			}
		}

		public string StrExtractingContentForAccessibilityColon
		{
			get
			{
				return Properties.Resources.StrExtractingContentForAccessibilityColon;
			}
		}

		public string StrExtractingPages
		{
			get
			{
				return Properties.Resources.StrExtractingPages;
			}
		}

		public string StrExtractingPagesTo
		{
			get
			{
				return Properties.Resources.StrExtractingPagesTo;
			}
		}

		public string StrExtractingText
		{
			get
			{
				return Properties.Resources.StrExtractingText;
			}
		}

		public string StrExtractPages
		{
			get
			{
				return Properties.Resources.StrExtractPages;
			}
		}

		/// <summary>
		/// Reads a different resource member from StrExtractPages. The getter does no handling of
		/// ampersands or access keys and returns the stored text as it is.
		/// </summary>
		public string StrExtractPagesAmp
		{
			get
			{
				return Properties.Resources.StrExtractPagesAmp;
			}
		}

		public string StrExtractPagesAsSeparateFiles
		{
			get
			{
				return Properties.Resources.StrExtractPagesAsSeparateFiles;
			}
		}

		/// <summary>
		/// This numbered variant reads StrExtractPagesAsSeparateFiles1 and is independent of the
		/// unnumbered member above it.
		/// </summary>
		public string StrExtractPagesAsSeparateFiles1
		{
			get
			{
				return Properties.Resources.StrExtractPagesAsSeparateFiles1;
			}
		}

		public string StrExtractPagesComplete
		{
			get
			{
				return Properties.Resources.StrExtractPagesComplete;
			}
		}

		public string StrExtractRoom
		{
			get
			{
				return Properties.Resources.StrExtractRoom;
			}
		}

		public string StrEyedropper
		{
			get
			{
				return Properties.Resources.StrEyedropper;
			}
		}

		public string StrFacing
		{
			get
			{
				return Properties.Resources.StrFacing;
			}
		}

		public string StrFade
		{
			get
			{
				return Properties.Resources.StrFade;
			}
		}

		public string StrFailed
		{
			get
			{
				return Properties.Resources.StrFailed;
			}
		}

		public string StrFailedToExtractLayerToPage
		{
			get
			{
				return Properties.Resources.StrFailedToExtractLayerToPage;
			}
		}

		public string StrFailedToOpenDocumentRegionSelection
		{
			get
			{
				return Properties.Resources.StrFailedToOpenDocumentRegionSelection;
			}
		}

		/// <summary>
		/// The getter does no formatting. If the text holds a placeholder, the caller must fill it,
		/// for example with string.Format, before showing it.
		/// </summary>
		public string StrFailedToOpenXFinalization
		{
			get
			{
				return Properties.Resources.StrFailedToOpenXFinalization;
			}
		}

		public string StrFailedToSaveXFinalization
		{
			get
			{
				return Properties.Resources.StrFailedToSaveXFinalization;
			}
		}

		public string StrFailedToVerify
		{
			get
			{
				return Properties.Resources.StrFailedToVerify;
			}
		}

		public string StrFailedToVerifyThatViewXDownloadedCorrectly
		{
			get
			{
				return Properties.Resources.StrFailedToVerifyThatViewXDownloadedCorrectly;
			}
		}

		/// <summary>
		/// StrFAILURE reads a different member from StrFailed. The getter does not change letter
		/// case, so any capitals come from the resource.
		/// </summary>
		public string StrFAILURE
		{
			get
			{
				return Properties.Resources.StrFAILURE;
			}
		}

		/// <summary>
		/// Returns resource text, not a Boolean. Comparing it with a fixed literal such as
		/// bool.FalseString matches only where the resource value happens to equal that literal.
		/// </summary>
		public string StrFalse
		{
			get
			{
				return Properties.Resources.StrFalse;
			}
		}

		public string StrFast
		{
			get
			{
				return Properties.Resources.StrFast;
			}
		}

		public string StrFastWebViewColon
		{
			get
			{
				return Properties.Resources.StrFastWebViewColon;
			}
		}

		public string StrFavorites
		{
			get
			{
				return Properties.Resources.StrFavorites;
			}
		}

		public string StrFavoritesAddFavorite
		{
			get
			{
				return Properties.Resources.StrFavoritesAddFavorite;
			}
		}

		public string StrFavoritesAddHomepage
		{
			get
			{
				return Properties.Resources.StrFavoritesAddHomepage;
			}
		}

		public string StrFavoritesEditFavorite
		{
			get
			{
				return Properties.Resources.StrFavoritesEditFavorite;
			}
		}

		public string StrFavoritesEditHomepage
		{
			get
			{
				return Properties.Resources.StrFavoritesEditHomepage;
			}
		}

		public string StrFDF
		{
			get
			{
				return Properties.Resources.StrFDF;
			}
		}

		public string StrFDFReturnStatus
		{
			get
			{
				return Properties.Resources.StrFDFReturnStatus;
			}
		}

		/// <summary>
		/// The Feature-prefixed properties start here. They use the same direct pass-through as the
		/// Export and Extract entries above.
		/// </summary>
		public string StrFeature3D
		{
			get
			{
				return Properties.Resources.StrFeature3D;
			}
		}

		public string StrFeatureAcroforms
		{
			get
			{
				return Properties.Resources.StrFeatureAcroforms;
			}
		}

		public string StrFeatureActualSize
		{
			get
			{
				return Properties.Resources.StrFeatureActualSize;
			}
		}

		public string StrFeatureAddBookmark
		{
			get
			{
				return Properties.Resources.StrFeatureAddBookmark;
			}
		}

		public string StrFeatureAddControlPoint
		{
			get
			{
				return Properties.Resources.StrFeatureAddControlPoint;
			}
		}

		public string StrFeatureAddNote
		{
			get
			{
				return Properties.Resources.StrFeatureAddNote;
			}
		}

		public string StrFeatureAddRadioButton
		{
			get
			{
				return Properties.Resources.StrFeatureAddRadioButton;
			}
		}

		public string StrFeatureAddTextBox
		{
			get
			{
				return Properties.Resources.StrFeatureAddTextBox;
			}
		}

		public string StrFeatureAddToLegend
		{
			get
			{
				return Properties.Resources.StrFeatureAddToLegend;
			}
		}

		public string StrFeatureAddToOpenSessionOfStudio
		{
			get
			{
				return Properties.Resources.StrFeatureAddToOpenSessionOfStudio;
			}
		}

		public string StrFeatureAddToToolChest
		{
			get
			{
				return Properties.Resources.StrFeatureAddToToolChest;
			}
		}

		public string StrFeatureAdministrator
		{
			get
			{
				return Properties.Resources.StrFeatureAdministrator;
			}
		}

		public string StrFeatureAlignDistributeHorizontally
		{
			get
			{
				return Properties.Resources.StrFeatureAlignDistributeHorizontally;
			}
		}

		public string StrFeatureAlignDistributeVertically
		{
			get
			{
				return Properties.Resources.StrFeatureAlignDistributeVertically;
			}
		}

		public string StrFeatureAlwaysOnTop
		{
			get
			{
				return Properties.Resources.StrFeatureAlwaysOnTop;
			}
		}

		public string StrFeatureAppClosedFilesOpen
		{
			get
			{
				return Properties.Resources.StrFeatureAppClosedFilesOpen;
			}
		}

		public string StrFeatureApplyRedactions
		{
			get
			{
				return Properties.Resources.StrFeatureApplyRedactions;
			}
		}

		public string StrFeatureApplyStamp
		{
			get
			{
				return Properties.Resources.StrFeatureApplyStamp;
			}
		}

		public string StrFeatureApplytoAllPages
		{
			get
			{
				return Properties.Resources.StrFeatureApplytoAllPages;
			}
		}

		public string StrFeatureApplyToSelectedPages
		{
			get
			{
				return Properties.Resources.StrFeatureApplyToSelectedPages;
			}
		}

		public string StrFeatureArrow
		{
			get
			{
				return Properties.Resources.StrFeatureArrow;
			}
		}

		public string StrFeatureAttach
		{
			get
			{
				return Properties.Resources.StrFeatureAttach;
			}
		}

		public string StrFeatureAutoCreate
		{
			get
			{
				return Properties.Resources.StrFeatureAutoCreate;
			}
		}

		public string StrFeatureAutoHideTabs
		{
			get
			{
				return Properties.Resources.StrFeatureAutoHideTabs;
			}
		}

		public string StrFeatureAutoHidePanelAccess
		{
			get
			{
				return Properties.Resources.StrFeatureAutoHidePanelAccess;
			}
		}

		public string StrFeatureBatchCropAndPageSetup
		{
			get
			{
				return Properties.Resources.StrFeatureBatchCropAndPageSetup;
			}
		}

		public string StrFeatureBatchFlattenMarkups
		{
			get
			{
				return Properties.Resources.StrFeatureBatchFlattenMarkups;
			}
		}

		public string StrFeatureBatchHeaderAndFooters
		{
			get
			{
				return Properties.Resources.StrFeatureBatchHeaderAndFooters;
			}
		}

		public string StrFeatureBatchOCR
		{
			get
			{
				return Properties.Resources.StrFeatureBatchOCR;
			}
		}

		public string StrFeatureBatchOverlayPages
		{
			get
			{
				return Properties.Resources.StrFeatureBatchOverlayPages;
			}
		}

		public string StrFeatureBatchProcessing
		{
			get
			{
				return Properties.Resources.StrFeatureBatchProcessing;
			}
		}

		public string StrFeatureBatchReduceFileSize
		{
			get
			{
				return Properties.Resources.StrFeatureBatchReduceFileSize;
			}
		}

		public string StrFeatureBatchRotatePages
		{
			get
			{
				return Properties.Resources.StrFeatureBatchRotatePages;
			}
		}

		public string StrFeatureBatchScript
		{
			get
			{
				return Properties.Resources.StrFeatureBatchScript;
			}
		}

		public string StrFeatureBatchSlipsheetPages
		{
			get
			{
				return Properties.Resources.StrFeatureBatchSlipsheetPages;
			}
		}

		public string StrFeatureBatchSplitDocuments
		{
			get
			{
				return Properties.Resources.StrFeatureBatchSplitDocuments;
			}
		}

		public string StrFeatureBMP
		{
			get
			{
				return Properties.Resources.StrFeatureBMP;
			}
		}

		public string StrFeatureCalibrate
		{
			get
			{
				return Properties.Resources.StrFeatureCalibrate;
			}
		}

		public string StrFeatureCallout
		{
			get
			{
				return Properties.Resources.StrFeatureCallout;
			}
		}

		public string StrFeatureCapture
		{
			get
			{
				return Properties.Resources.StrFeatureCapture;
			}
		}

		public string StrFeatureCertifyDocument
		{
			get
			{
				return Properties.Resources.StrFeatureCertifyDocument;
			}
		}

		public string StrFeatureChangeSequenceNumber
		{
			get
			{
				return Properties.Resources.StrFeatureChangeSequenceNumber;
			}
		}

		public string StrFeatureChangeTemplateFolder
		{
			get
			{
				return Properties.Resources.StrFeatureChangeTemplateFolder;
			}
		}

		public string StrFeatureCheckSpellingInMarkups
		{
			get
			{
				return Properties.Resources.StrFeatureCheckSpellingInMarkups;
			}
		}

		public string StrFeatureClearCertificate
		{
			get
			{
				return Properties.Resources.StrFeatureClearCertificate;
			}
		}

		public string StrFeatureClipboard
		{
			get
			{
				return Properties.Resources.StrFeatureClipboard;
			}
		}

		public string StrFeatureClockwise
		{
			get
			{
				return Properties.Resources.StrFeatureClockwise;
			}
		}

		public string StrFeatureCloseAll
		{
			get
			{
				return Properties.Resources.StrFeatureCloseAll;
			}
		}

		public string StrFeatureCloseOtherTabs
		{
			get
			{
				return Properties.Resources.StrFeatureCloseOtherTabs;
			}
		}

		public string StrFeatureCloud
		{
			get
			{
				return Properties.Resources.StrFeatureCloud;
			}
		}

		/// <summary>
		/// The digit is part of the resource member name and is not a number used anywhere in this
		/// code.
		/// </summary>
		public string StrFeatureCloud9
		{
			get
			{
				return Properties.Resources.StrFeatureCloud9;
			}
		}

		public string StrFeatureCombinePDFs
		{
			get
			{
				return Properties.Resources.StrFeatureCombinePDFs;
			}
		}

		public string StrFeatureCommandBar
		{
			get
			{
				return Properties.Resources.StrFeatureCommandBar;
			}
		}

		public string StrFeatureCompareDocuments
		{
			get
			{
				return Properties.Resources.StrFeatureCompareDocuments;
			}
		}

		public string StrFeatureComparison
		{
			get
			{
				return Properties.Resources.StrFeatureComparison;
			}
		}

		public string StrFeatureContact
		{
			get
			{
				return Properties.Resources.StrFeatureContact;
			}
		}

		public string StrFeatureContactTechnicalSupport
		{
			get
			{
				return Properties.Resources.StrFeatureContactTechnicalSupport;
			}
		}

		public string StrFeatureContinuous
		{
			get
			{
				return Properties.Resources.StrFeatureContinuous;
			}
		}

		public string StrFeatureContinuousmode
		{
			get
			{
				return Properties.Resources.StrFeatureContinuousmode;
			}
		}

		public string StrFeatureContinuousSidebySideMode
		{
			get
			{
				return Properties.Resources.StrFeatureContinuousSidebySideMode;
			}
		}

		public string StrFeatureControlPoint
		{
			get
			{
				return Properties.Resources.StrFeatureControlPoint;
			}
		}

		public string StrFeatureControlPointConvert
		{
			get
			{
				return Properties.Resources.StrFeatureControlPointConvert;
			}
		}

		public string StrFeatureControlPointSubract
		{
			get
			{
				return Properties.Resources.StrFeatureControlPointSubract;
			}
		}

		public string StrFeatureConvertControlPoint
		{
			get
			{
				return Properties.Resources.StrFeatureConvertControlPoint;
			}
		}

		public string StrFeatureConverttoArc
		{
			get
			{
				return Properties.Resources.StrFeatureConverttoArc;
			}
		}

		public string StrFeatureCopyPages
		{
			get
			{
				return Properties.Resources.StrFeatureCopyPages;
			}
		}

		public string StrFeatureCounterclockwise
		{
			get
			{
				return Properties.Resources.StrFeatureCounterclockwise;
			}
		}

		public string StrFeatureCreateBookmarks
		{
			get
			{
				return Properties.Resources.StrFeatureCreateBookmarks;
			}
		}

		public string StrFeatureCreateHyperlinksfromURLs
		{
			get
			{
				return Properties.Resources.StrFeatureCreateHyperlinksfromURLs;
			}
		}

		public string StrFeatureCreateLayeredPDF
		{
			get
			{
				return Properties.Resources.StrFeatureCreateLayeredPDF;
			}
		}

		public string StrFeatureCreateLegend
		{
			get
			{
				return Properties.Resources.StrFeatureCreateLegend;
			}
		}

		public string StrFeatureCreatePDF
		{
			get
			{
				return Properties.Resources.StrFeatureCreatePDF;
			}
		}

		/// <summary>
		/// StrFeatureCreatePDF2 is its own resource member, separate from StrFeatureCreatePDF. The
		/// 2 is part of the name, not an index computed in code.
		/// </summary>
		public string StrFeatureCreatePDF2
		{
			get
			{
				return Properties.Resources.StrFeatureCreatePDF2;
			}
		}

		public string StrFeatureCropPages
		{
			get
			{
				return Properties.Resources.StrFeatureCropPages;
			}
		}

		public string StrFeatureCut
		{
			get
			{
				return Properties.Resources.StrFeatureCut;
			}
		}

		public string StrFeatureCutContent
		{
			get
			{
				return Properties.Resources.StrFeatureCutContent;
			}
		}

		public string StrFeatureData
		{
			get
			{
				return Properties.Resources.StrFeatureData;
			}
		}

		public string StrFeatureDeleteItemFromGroup
		{
			get
			{
				return Properties.Resources.StrFeatureDeleteItemFromGroup;
			}
		}

		public string StrFeatureDebug
		{
			get
			{
				return Properties.Resources.StrFeatureDebug;
			}
		}

		public string StrFeatureDeletePages
		{
			get
			{
				return Properties.Resources.StrFeatureDeletePages;
			}
		}

		public string StrFeatureDeselectAllText
		{
			get
			{
				return Properties.Resources.StrFeatureDeselectAllText;
			}
		}

		public string StrFeatureDeskew
		{
			get
			{
				return Properties.Resources.StrFeatureDeskew;
			}
		}

		public string StrFeatureDetach
		{
			get
			{
				return Properties.Resources.StrFeatureDetach;
			}
		}

		public string StrFeatureDigitalIDs
		{
			get
			{
				return Properties.Resources.StrFeatureDigitalIDs;
			}
		}

		public string StrFeatureDisableLineWeights
		{
			get
			{
				return Properties.Resources.StrFeatureDisableLineWeights;
			}
		}

		public string StrFeatureDocument
		{
			get
			{
				return Properties.Resources.StrFeatureDocument;
			}
		}

		public string StrFeatureDocumentProperties
		{
			get
			{
				return Properties.Resources.StrFeatureDocumentProperties;
			}
		}

		public string StrFeatureDocumentSecurity
		{
			get
			{
				return Properties.Resources.StrFeatureDocumentSecurity;
			}
		}

		public string StrFeatureEditAction
		{
			get
			{
				return Properties.Resources.StrFeatureEditAction;
			}
		}

		public string StrFeatureEditContents
		{
			get
			{
				return Properties.Resources.StrFeatureEditContents;
			}
		}

		public string StrFeatureEditSpaces
		{
			get
			{
				return Properties.Resources.StrFeatureEditSpaces;
			}
		}

		public string StrFeatureEllipse
		{
			get
			{
				return Properties.Resources.StrFeatureEllipse;
			}
		}

		public string StrFeatureEllipseSketchToScale
		{
			get
			{
				return Properties.Resources.StrFeatureEllipseSketchToScale;
			}
		}

		public string StrFeatureEmail
		{
			get
			{
				return Properties.Resources.StrFeatureEmail;
			}
		}

		public string StrFeatureEmailPages
		{
			get
			{
				return Properties.Resources.StrFeatureEmailPages;
			}
		}

		public string StrFeatureEraser
		{
			get
			{
				return Properties.Resources.StrFeatureEraser;
			}
		}

		public string StrFeatureExcelWorkbook
		{
			get
			{
				return Properties.Resources.StrFeatureExcelWorkbook;
			}
		}

		/// <summary>
		/// The 97 belongs to the resource member name. The getter returns the text and gives no
		/// version value of its own.
		/// </summary>
		public string StrFeatureExcelWorkbook97
		{
			get
			{
				return Properties.Resources.StrFeatureExcelWorkbook97;
			}
		}

		public string StrFeatureExploreDocumentFolder
		{
			get
			{
				return Properties.Resources.StrFeatureExploreDocumentFolder;
			}
		}

		public string StrFeatureExportAs
		{
			get
			{
				return Properties.Resources.StrFeatureExportAs;
			}
		}

		public string StrFeatureExportCaptureMedia
		{
			get
			{
				return Properties.Resources.StrFeatureExportCaptureMedia;
			}
		}

		public string StrFeatureExportData
		{
			get
			{
				return Properties.Resources.StrFeatureExportData;
			}
		}

		public string StrFeatureExportMarkups
		{
			get
			{
				return Properties.Resources.StrFeatureExportMarkups;
			}
		}

		public string StrFeatureExtractPages
		{
			get
			{
				return Properties.Resources.StrFeatureExtractPages;
			}
		}

		public string StrFeatureFile
		{
			get
			{
				return Properties.Resources.StrFeatureFile;
			}
		}

		public string StrFeatureFirstPage
		{
			get
			{
				return Properties.Resources.StrFeatureFirstPage;
			}
		}

		public string StrFeatureFitPage
		{
			get
			{
				return Properties.Resources.StrFeatureFitPage;
			}
		}

		public string StrFeatureFitWidth
		{
			get
			{
				return Properties.Resources.StrFeatureFitWidth;
			}
		}

		public string StrFeatureFlag
		{
			get
			{
				return Properties.Resources.StrFeatureFlag;
			}
		}

		/// <summary>
		/// StrFeatureFlags and StrFeatureFlag read two different resource members. No plural ending
		/// is added in code.
		/// </summary>
		public string StrFeatureFlags
		{
			get
			{
				return Properties.Resources.StrFeatureFlags;
			}
		}

		public string StrFeatureFlatten
		{
			get
			{
				return Properties.Resources.StrFeatureFlatten;
			}
		}

		public string StrFeatureFlattenMarkups
		{
			get
			{
				return Properties.Resources.StrFeatureFlattenMarkups;
			}
		}

		public string StrFeatureFlipHorizontal
		{
			get
			{
				return Properties.Resources.StrFeatureFlipHorizontal;
			}
		}

		public string StrFeatureFlipText
		{
			get
			{
				return Properties.Resources.StrFeatureFlipText;
			}
		}

		public string StrFeatureFlipVertical
		{
			get
			{
				return Properties.Resources.StrFeatureFlipVertical;
			}
		}

		public string StrFeatureForm
		{
			get
			{
				return Properties.Resources.StrFeatureForm;
			}
		}

		public string StrFeatureFormatPainter
		{
			get
			{
				return Properties.Resources.StrFeatureFormatPainter;
			}
		}

		public string StrFeatureForms
		{
			get
			{
				return Properties.Resources.StrFeatureForms;
			}
		}

		public string StrFeatureFromFile
		{
			get
			{
				return Properties.Resources.StrFeatureFromFile;
			}
		}

		public string StrFeatureFromMultipleFiles
		{
			get
			{
				return Properties.Resources.StrFeatureFromMultipleFiles;
			}
		}

		public string StrFeatureFromScannerorCamera
		{
			get
			{
				return Properties.Resources.StrFeatureFromScannerorCamera;
			}
		}

		public string StrFeatureFullScreen
		{
			get
			{
				return Properties.Resources.StrFeatureFullScreen;
			}
		}

		public string StrFeatureGIF
		{
			get
			{
				return Properties.Resources.StrFeatureGIF;
			}
		}

		public string StrFeatureGoToPage
		{
			get
			{
				return Properties.Resources.StrFeatureGoToPage;
			}
		}

		public string StrFeatureHatchPatternSets
		{
			get
			{
				return Properties.Resources.StrFeatureHatchPatternSets;
			}
		}

		public string StrFeatureHeaderAndFooter
		{
			get
			{
				return Properties.Resources.StrFeatureHeaderAndFooter;
			}
		}

		public string StrFeatureHelp
		{
			get
			{
				return Properties.Resources.StrFeatureHelp;
			}
		}

		public string StrFeatureHide
		{
			get
			{
				return Properties.Resources.StrFeatureHide;
			}
		}

		public string StrFeatureHidePanels
		{
			get
			{
				return Properties.Resources.StrFeatureHidePanels;
			}
		}

		public string StrFeatureHighlight
		{
			get
			{
				return Properties.Resources.StrFeatureHighlight;
			}
		}

		public string StrFeatureHighlightSelectedText
		{
			get
			{
				return Properties.Resources.StrFeatureHighlightSelectedText;
			}
		}

		public string StrFeatureHighlightSpaces
		{
			get
			{
				return Properties.Resources.StrFeatureHighlightSpaces;
			}
		}

		public string StrFeatureHistory
		{
			get
			{
				return Properties.Resources.StrFeatureHistory;
			}
		}

		public string StrFeatureHTML
		{
			get
			{
				return Properties.Resources.StrFeatureHTML;
			}
		}

		public string StrFeatureHyperlink
		{
			get
			{
				return Properties.Resources.StrFeatureHyperlink;
			}
		}

		public string StrFeatureImage
		{
			get
			{
				return Properties.Resources.StrFeatureImage;
			}
		}

		public string StrFeatureImageFromScanner
		{
			get
			{
				return Properties.Resources.StrFeatureImageFromScanner;
			}
		}

		public string StrFeatureImport
		{
			get
			{
				return Properties.Resources.StrFeatureImport;
			}
		}

		public string StrFeatureImportData
		{
			get
			{
				return Properties.Resources.StrFeatureImportData;
			}
		}

		public string StrFeatureImportTemplate
		{
			get
			{
				return Properties.Resources.StrFeatureImportTemplate;
			}
		}

		public string StrFeatureInsert
		{
			get
			{
				return Properties.Resources.StrFeatureInsert;
			}
		}

		public string StrFeatureInsertBlankPage
		{
			get
			{
				return Properties.Resources.StrFeatureInsertBlankPage;
			}
		}

		public string StrFeatureInsertFromScanner
		{
			get
			{
				return Properties.Resources.StrFeatureInsertFromScanner;
			}
		}

		public string StrFeatureInsertLayeredPage
		{
			get
			{
				return Properties.Resources.StrFeatureInsertLayeredPage;
			}
		}

		public string StrFeatureInsertPages
		{
			get
			{
				return Properties.Resources.StrFeatureInsertPages;
			}
		}

		public string StrFeatureInsertTextAtCursor
		{
			get
			{
				return Properties.Resources.StrFeatureInsertTextAtCursor;
			}
		}

		public string StrFeatureInterface
		{
			get
			{
				return Properties.Resources.StrFeatureInterface;
			}
		}

		public string StrFeatureJPEG
		{
			get
			{
				return Properties.Resources.StrFeatureJPEG;
			}
		}

		public string StrFeatureKeyboardShortcuts
		{
			get
			{
				return Properties.Resources.StrFeatureKeyboardShortcuts;
			}
		}

		public string StrFeatureLasso
		{
			get
			{
				return Properties.Resources.StrFeatureLasso;
			}
		}

		public string StrFeatureLastPage
		{
			get
			{
				return Properties.Resources.StrFeatureLastPage;
			}
		}

		public string StrFeatureLayer
		{
			get
			{
				return Properties.Resources.StrFeatureLayer;
			}
		}

		public string StrFeatureLicensingAndRegistrationSupport
		{
			get
			{
				return Properties.Resources.StrFeatureLicensingAndRegistrationSupport;
			}
		}

		public string StrFeatureLine
		{
			get
			{
				return Properties.Resources.StrFeatureLine;
			}
		}

		/// <summary>
		/// StrFeatureLines reads its own resource member apart from StrFeatureLine, and like every
		/// getter here it passes the text through unchanged.
		/// </summary>
		public string StrFeatureLines
		{
			get
			{
				return Properties.Resources.StrFeatureLines;
			}
		}
	}
}
