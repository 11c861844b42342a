/*
 * Exposes localized text as static read-only string properties of the partial Resources class, one
 * property per resource key. Each getter passes ResourceManager.GetString a literal key spelled
 * exactly like its own property name, together with resourceCulture, and returns the result. The
 * text therefore comes from the resources of that culture, or of the nearest parent culture that
 * holds the key. Nothing is stored here. ResourceManager and resourceCulture must be static
 * because static getters read them, and they are the only shared state, so a change to
 * resourceCulture affects every later read through any of these properties. The properties do not
 * depend on each other and can be read in any order.
 */
using System.Resources;

namespace Mirilix.Core.Localization.Properties.Translated
{
	public partial class Resources
	{
		/// <summary>
		/// There is no setter, so callers can only read the text; changing what is shown means
		/// editing the resource entry for a culture, not this code. When the resources load but no
		/// culture in the fallback chain holds the key, GetString returns null, and callers receive
		/// null rather than an exception.
		/// </summary>
		public static string StrHighlightOpacityColon
		{
			get
			{
				// Worked example of the lookup: with resourceCulture set to fr-CA, GetString
				// searches the fr-CA resources for "StrHighlightOpacityColon", then fr, then the
				// neutral resources, and the first match wins. If resourceCulture is null, the
				// calling thread's CurrentUICulture takes its place, so the same property can
				// yield different text on threads with different UI cultures.
				return ResourceManager.GetString("StrHighlightOpacityColon", resourceCulture);
			}
		}
		public static string StrHighlightProperties
		{
			get
			{
				// The key literal and the property name are kept identical here and throughout,
				// but only the literal matters for the lookup. Renaming the property leaves
				// lookups working. Editing the string needs a resource entry under the new
				// spelling, or the getter returns null.
				return ResourceManager.GetString("StrHighlightProperties", resourceCulture);
			}
		}
		public static string StrHighlightUnderlineSquigglyStrikethrough
		{
			get
			{
				// Each read repeats the GetString lookup, because nothing is kept in a field here.
				// ResourceManager caches the resource sets it has loaded, so repeated reads cost a
				// lookup each time but do not reload resources.
				return ResourceManager.GetString("StrHighlightUnderlineSquigglyStrikethrough", resourceCulture);
			}
		}
		public static string StrHighlightViewports
		{
			get
			{
				// GetString throws InvalidOperationException when an entry exists under the key
				// but its value is not a string. An entry such as StrHighlightViewports must
				// therefore stay a string resource for this getter to return normally.
				return ResourceManager.GetString("StrHighlightViewports", resourceCulture);
			}
		}
		public static string StrHighResolution
		{
			get
			{
				// StrHighResolution and StrHighResolution1, which follows, are separate keys. The
				// trailing digit is part of the key, so each can carry its own translation, and
				// the caller picks the variant by which property it reads; this code makes no
				// runtime choice between them.
				return ResourceManager.GetString("StrHighResolution", resourceCulture);
			}
		}
		public static string StrHighResolution1
		{
			get
			{
				return ResourceManager.GetString("StrHighResolution1", resourceCulture);
			}
		}
		public static string StrHistogramBitmapSpace
		{
			get
			{
				return ResourceManager.GetString("StrHistogramBitmapSpace", resourceCulture);
			}
		}
		public static string StrHistory
		{
			get
			{
				// GetString throws MissingManifestResourceException when it finds no usable
				// resources for the requested culture and no neutral resources to fall back to.
				// That failure can surface from any getter in this class, not only from the one
				// that happened to be read first.
				return ResourceManager.GetString("StrHistory", resourceCulture);
			}
		}
		public static string StrHMMssTt
		{
			get
			{
				// StrHMMssTt and the next key, StrHMMTt, differ only by the "ss" letters inside
				// the literal. The lookup matches the whole literal, so each needs its own entry,
				// and neither falls back to the other when one is absent.
				return ResourceManager.GetString("StrHMMssTt", resourceCulture);
			}
		}
		public static string StrHMMTt
		{
			get
			{
				return ResourceManager.GetString("StrHMMTt", resourceCulture);
			}
		}
		public static string StrHome
		{
			get
			{
				// Because resourceCulture is static, setting it from one thread changes the
				// culture used by every thread that reads StrHome or any other property here. Code
				// that needs different languages at the same time has to leave resourceCulture
				// null and rely on each thread's UI culture instead.
				return ResourceManager.GetString("StrHome", resourceCulture);
			}
		}
		public static string StrHomePages
		{
			get
			{
				return ResourceManager.GetString("StrHomePages", resourceCulture);
			}
		}
		public static string StrHorizontalReverse
		{
			get
			{
				// StrHorizontalReverse and StrHorizontalReversed look almost alike but are
				// unrelated entries to the lookup. A translation added under one is not visible
				// through the other, and a caller reading the wrong one gets that entry's text or
				// null.
				return ResourceManager.GetString("StrHorizontalReverse", resourceCulture);
			}
		}
		public static string StrHorizontalReversed
		{
			get
			{
				return ResourceManager.GetString("StrHorizontalReversed", resourceCulture);
			}
		}
		public static string StrHorizontalScalingColon
		{
			get
			{
				return ResourceManager.GetString("StrHorizontalScalingColon", resourceCulture);
			}
		}
		public static string StrHost
		{
			get
			{
				// StrHost and StrHostColon map to two distinct entries whose translations are
				// maintained separately. The getter adds no punctuation or formatting of its own
				// and returns the stored text unchanged.
				return ResourceManager.GetString("StrHost", resourceCulture);
			}
		}
		public static string StrHostColon
		{
			get
			{
				return ResourceManager.GetString("StrHostColon", resourceCulture);
			}
		}
		public static string StrHour
		{
			get
			{
				// StrHour, StrHour1 and StrHours1 are three distinct keys. No property here reads
				// a key named "StrHours", so text stored under that name would need its own getter
				// to be reachable.
				return ResourceManager.GetString("StrHour", resourceCulture);
			}
		}
		public static string StrHour1
		{
			get
			{
				return ResourceManager.GetString("StrHour1", resourceCulture);
			}
		}
		public static string StrHours1
		{
			get
			{
				return ResourceManager.GetString("StrHours1", resourceCulture);
			}
		}
		public static string StrHueColon
		{
			get
			{
				return ResourceManager.GetString("StrHueColon", resourceCulture);
			}
		}
		public static string StrHyperlinkChecked
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinkChecked", resourceCulture);
			}
		}
		public static string StrHyperlinkColon
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinkColon", resourceCulture);
			}
		}
		public static string StrHyperLinkNotValid
		{
			get
			{
				// Unless IgnoreCase is set on the ResourceManager, key matching is case-sensitive.
				// "StrHyperLinkNotValid", with a capital L, does not find an entry spelled
				// "StrHyperlinkNotValid", even though neighbouring keys such as StrHyperlinkColon
				// use a lowercase l.
				return ResourceManager.GetString("StrHyperLinkNotValid", resourceCulture);
			}
		}
		public static string StrHyperlinkProperties
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinkProperties", resourceCulture);
			}
		}
		public static string StrHyperLinkRemoved
		{
			get
			{
				// The same casing rule applies to "StrHyperLinkRemoved". If IgnoreCase were turned
				// on, entries whose keys differ only by case would match each other, so the exact
				// casing of each literal has to agree with its entry.
				return ResourceManager.GetString("StrHyperLinkRemoved", resourceCulture);
			}
		}
		public static string StrHyperlinks
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinks", resourceCulture);
			}
		}
		public static string StrHyperlinksAsBookmarks
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinksAsBookmarks", resourceCulture);
			}
		}
		public static string StrHyperlinksCreated
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinksCreated", resourceCulture);
			}
		}
		public static string StrHyperlinksDeleted
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinksDeleted", resourceCulture);
			}
		}
		public static string StrHyperlinksInWorkbook
		{
			get
			{
				return ResourceManager.GetString("StrHyperlinksInWorkbook", resourceCulture);
			}
		}
		public static string StrIAccept
		{
			get
			{
				// StrIAccept and StrIDecline, read further down, are independent lookups with
				// nothing tying them together here. Each needs its own translation in every
				// culture that should show both; otherwise one may fall back to neutral text while
				// the other is localized.
				return ResourceManager.GetString("StrIAccept", resourceCulture);
			}
		}
		public static string StrIAgreeSpecifiedPortionsOfThisDocument
		{
			get
			{
				// This key and the next, StrIAgreeSpecifiedPortionsOfThisDocument1, each return
				// whatever their own entry holds. The getters are identical apart from the
				// literal, so which text appears is decided entirely by the property the caller
				// reads. The same holds for the five further plain/"1" pairs that follow, up to
				// StrIHaveReviewedThisDocument1.
				return ResourceManager.GetString("StrIAgreeSpecifiedPortionsOfThisDocument", resourceCulture);
			}
		}
		public static string StrIAgreeSpecifiedPortionsOfThisDocument1
		{
			get
			{
				return ResourceManager.GetString("StrIAgreeSpecifiedPortionsOfThisDocument1", resourceCulture);
			}
		}
		public static string StrIAgreeTheTermsDefinedByThePlacementOfMySignature
		{
			get
			{
				// A long literal like this one costs the getter nothing extra. Its length matters
				// only for keeping the literal and the resource entry in exact agreement, since a
				// single differing character makes the read return null.
				return ResourceManager.GetString("StrIAgreeTheTermsDefinedByThePlacementOfMySignature", resourceCulture);
			}
		}
		public static string StrIAgreeTheTermsDefinedByThePlacementOfMySignature1
		{
			get
			{
				return ResourceManager.GetString("StrIAgreeTheTermsDefinedByThePlacementOfMySignature1", resourceCulture);
			}
		}
		public static string StrIAmApprovingThisDocument
		{
			get
			{
				return ResourceManager.GetString("StrIAmApprovingThisDocument", resourceCulture);
			}
		}
		public static string StrIAmApprovingThisDocument1
		{
			get
			{
				return ResourceManager.GetString("StrIAmApprovingThisDocument1", resourceCulture);
			}
		}
		public static string StrIAmTheAuthorOfThisDocument
		{
			get
			{
				return ResourceManager.GetString("StrIAmTheAuthorOfThisDocument", resourceCulture);
			}
		}
		public static string StrIAmTheAuthorOfThisDocument1
		{
			get
			{
				return ResourceManager.GetString("StrIAmTheAuthorOfThisDocument1", resourceCulture);
			}
		}
		public static string StrIAttestTheAccuracyAndIntegrityOfThisDocument
		{
			get
			{
				return ResourceManager.GetString("StrIAttestTheAccuracyAndIntegrityOfThisDocument", resourceCulture);
			}
		}
		public static string StrIAttestTheAccuracyAndIntegrityOfThisDocument1
		{
			get
			{
				return ResourceManager.GetString("StrIAttestTheAccuracyAndIntegrityOfThisDocument1", resourceCulture);
			}
		}
		public static string StrIcon
		{
			get
			{
				return ResourceManager.GetString("StrIcon", resourceCulture);
			}
		}
		public static string StrIconColon
		{
			get
			{
				return ResourceManager.GetString("StrIconColon", resourceCulture);
			}
		}
		public static string StrIconColor
		{
			get
			{
				return ResourceManager.GetString("StrIconColor", resourceCulture);
			}
		}
		public static string StrIconIsTooBig
		{
			get
			{
				return ResourceManager.GetString("StrIconIsTooBig", resourceCulture);
			}
		}
		public static string StrIconIsTooSmall
		{
			get
			{
				return ResourceManager.GetString("StrIconIsTooSmall", resourceCulture);
			}
		}
		public static string StrIDColon
		{
			get
			{
				return ResourceManager.GetString("StrIDColon", resourceCulture);
			}
		}
		public static string StrIDecline
		{
			get
			{
				return ResourceManager.GetString("StrIDecline", resourceCulture);
			}
		}
		public static string StrIdentity
		{
			get
			{
				return ResourceManager.GetString("StrIdentity", resourceCulture);
			}
		}
		public static string StrIFCConverter
		{
			get
			{
				return ResourceManager.GetString("StrIFCConverter", resourceCulture);
			}
		}
		public static string StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon
		{
			get
			{
				// The getter performs no formatting. If an entry such as this one holds
				// placeholders, the caller fills them, for example with string.Format, and the
				// culture used for that formatting is chosen there, not by resourceCulture.
				return ResourceManager.GetString("StrIfThisShouldNOTBeTreatedAsASharePointSiteSelectColon", resourceCulture);
			}
		}
		public static string StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe
		{
			get
			{
				return ResourceManager.GetString("StrIfYouUpdateTheLinksExcelWillAttemptRetrieveThe", resourceCulture);
			}
		}
		public static string StrIgnore
		{
			get
			{
				return ResourceManager.GetString("StrIgnore", resourceCulture);
			}
		}
		public static string StrIgnoreAll
		{
			get
			{
				return ResourceManager.GetString("StrIgnoreAll", resourceCulture);
			}
		}
		public static string StrIgnoreOnce
		{
			get
			{
				return ResourceManager.GetString("StrIgnoreOnce", resourceCulture);
			}
		}
		public static string StrIgnoreSelectedParts
		{
			get
			{
				return ResourceManager.GetString("StrIgnoreSelectedParts", resourceCulture);
			}
		}
		public static string StrIgnoreTinyLineSegments
		{
			get
			{
				return ResourceManager.GetString("StrIgnoreTinyLineSegments", resourceCulture);
			}
		}
		public static string StrIHaveReviewedThisDocument
		{
			get
			{
				return ResourceManager.GetString("StrIHaveReviewedThisDocument", resourceCulture);
			}
		}
		public static string StrIHaveReviewedThisDocument1
		{
			get
			{
				return ResourceManager.GetString("StrIHaveReviewedThisDocument1", resourceCulture);
			}
		}
		public static string StrIllustration
		{
			get
			{
				return ResourceManager.GetString("StrIllustration", resourceCulture);
			}
		}
		public static string StrImage
		{
			get
			{
				// StrImage, StrImageColon, StrImages and StrImagesEllipsis are four separate
				// entries. The lookup does no pluralisation or suffixing, so a culture that needs
				// different forms supplies each one under its own key.
				return ResourceManager.GetString("StrImage", resourceCulture);
			}
		}
		public static string StrImageAntiAliasing
		{
			get
			{
				return ResourceManager.GetString("StrImageAntiAliasing", resourceCulture);
			}
		}
		public static string StrImageBandLimitColon
		{
			get
			{
				return ResourceManager.GetString("StrImageBandLimitColon", resourceCulture);
			}
		}
		public static string StrImageBandSizeColon
		{
			get
			{
				return ResourceManager.GetString("StrImageBandSizeColon", resourceCulture);
			}
		}
		public static string StrImageColon
		{
			get
			{
				return ResourceManager.GetString("StrImageColon", resourceCulture);
			}
		}
		public static string StrImageCompression
		{
			get
			{
				return ResourceManager.GetString("StrImageCompression", resourceCulture);
			}
		}
		public static string StrImageDragDropBehaviorColon
		{
			get
			{
				return ResourceManager.GetString("StrImageDragDropBehaviorColon", resourceCulture);
			}
		}
		public static string StrImageEditOpenDialogFileFilter
		{
			get
			{
				return ResourceManager.GetString("StrImageEditOpenDialogFileFilter", resourceCulture);
			}
		}
		public static string StrImageFromFile
		{
			get
			{
				return ResourceManager.GetString("StrImageFromFile", resourceCulture);
			}
		}
		public static string StrImageImportColorspaceColon
		{
			get
			{
				return ResourceManager.GetString("StrImageImportColorspaceColon", resourceCulture);
			}
		}
		public static string StrImageImportResolutionColon
		{
			get
			{
				return ResourceManager.GetString("StrImageImportResolutionColon", resourceCulture);
			}
		}
		public static string StrImagePreprocessing
		{
			get
			{
				return ResourceManager.GetString("StrImagePreprocessing", resourceCulture);
			}
		}
		public static string StrImageProperties
		{
			get
			{
				return ResourceManager.GetString("StrImageProperties", resourceCulture);
			}
		}
		public static string StrImageResolution
		{
			get
			{
				return ResourceManager.GetString("StrImageResolution", resourceCulture);
			}
		}
		public static string StrImageResolutionColon
		{
			get
			{
				return ResourceManager.GetString("StrImageResolutionColon", resourceCulture);
			}
		}
		public static string StrImageResolutions
		{
			get
			{
				return ResourceManager.GetString("StrImageResolutions", resourceCulture);
			}
		}
		public static string StrImages
		{
			get
			{
				return ResourceManager.GetString("StrImages", resourceCulture);
			}
		}
		public static string StrImagesEllipsis
		{
			get
			{
				return ResourceManager.GetString("StrImagesEllipsis", resourceCulture);
			}
		}
		public static string StrImageVectorGrid
		{
			get
			{
				return ResourceManager.GetString("StrImageVectorGrid", resourceCulture);
			}
		}
		public static string StrImportAutoCADLineStylesEllipsis
		{
			get
			{
				return ResourceManager.GetString("StrImportAutoCADLineStylesEllipsis", resourceCulture);
			}
		}
		public static string StrImportAutoCADPatternEllipsis
		{
			get
			{
				return ResourceManager.GetString("StrImportAutoCADPatternEllipsis", resourceCulture);
			}
		}
		public static string StrImportComments
		{
			get
			{
				return ResourceManager.GetString("StrImportComments", resourceCulture);
			}
		}
		public static string StrImportEllipsis
		{
			get
			{
				return ResourceManager.GetString("StrImportEllipsis", resourceCulture);
			}
		}
		public static string StrImportFDF
		{
			get
			{
				return ResourceManager.GetString("StrImportFDF", resourceCulture);
			}
		}
		public static string StrImportFields
		{
			get
			{
				return ResourceManager.GetString("StrImportFields", resourceCulture);
			}
		}
		public static string StrImportIEFavorites
		{
			get
			{
				return ResourceManager.GetString("StrImportIEFavorites", resourceCulture);
			}
		}
		public static string StrImportLayer
		{
			get
			{
				return ResourceManager.GetString("StrImportLayer", resourceCulture);
			}
		}
		public static string StrImportLayerFromPage
		{
			get
			{
				return ResourceManager.GetString("StrImportLayerFromPage", resourceCulture);
			}
		}
		public static string StrImportOptions
		{
			get
			{
				return ResourceManager.GetString("StrImportOptions", resourceCulture);
			}
		}
		public static string StrImportStamp
		{
			get
			{
				return ResourceManager.GetString("StrImportStamp", resourceCulture);
			}
		}
		public static string StrImportTemplateFiles
		{
			get
			{
				return ResourceManager.GetString("StrImportTemplateFiles", resourceCulture);
			}
		}
		public static string StrImportUserDefinedColumns
		{
			get
			{
				return ResourceManager.GetString("StrImportUserDefinedColumns", resourceCulture);
			}
		}
		public static string StrIn
		{
			get
			{
				// A short key like "StrIn" is looked up exactly like a long one. Matching is on
				// the whole key, never by prefix, so it does not return the text of StrInactive,
				// StrInch or any other key that starts with the same letters.
				return ResourceManager.GetString("StrIn", resourceCulture);
			}
		}
		public static string StrInactive
		{
			get
			{
				return ResourceManager.GetString("StrInactive", resourceCulture);
			}
		}
		public static string StrInactiveSession
		{
			get
			{
				return ResourceManager.GetString("StrInactiveSession", resourceCulture);
			}
		}
		public static string StrInboundCount
		{
			get
			{
				return ResourceManager.GetString("StrInboundCount", resourceCulture);
			}
		}
		public static string StrInch
		{
			get
			{
				return ResourceManager.GetString("StrInch", resourceCulture);
			}
		}
		public static string strInches
		{
			get
			{
				// The lowercase s is part of both the property name and the key. The literal
				// "strInches" must match its entry exactly, so renaming the property to a
				// capitalised form only keeps working if this literal is left untouched. It is
				// unrelated to StrInch and StrInches6, which read their own entries.
				return ResourceManager.GetString("strInches", resourceCulture);
			}
		}
		public static string StrInches6
		{
			get
			{
				return ResourceManager.GetString("StrInches6", resourceCulture);
			}
		}
		public static string StrInclude
		{
			get
			{
				return ResourceManager.GetString("StrInclude", resourceCulture);
			}
		}
		public static string StrIncludeAbsoluteHyperlinks
		{
			get
			{
				return ResourceManager.GetString("StrIncludeAbsoluteHyperlinks", resourceCulture);
			}
		}
		public static string StrIncludeAnnotations
		{
			get
			{
				return ResourceManager.GetString("StrIncludeAnnotations", resourceCulture);
			}
		}
		public static string StrIncludeAppearanceProperties
		{
			get
			{
				return ResourceManager.GetString("StrIncludeAppearanceProperties", resourceCulture);
			}
		}
		public static string StrIncludeAttendeesList
		{
			get
			{
				return ResourceManager.GetString("StrIncludeAttendeesList", resourceCulture);
			}
		}
		public static string StrIncludeBookmarks
		{
			get
			{
				return ResourceManager.GetString("StrIncludeBookmarks", resourceCulture);
			}
		}
		public static string StrIncludeCaptureMediaAddendum
		{
			get
			{
				return ResourceManager.GetString("StrIncludeCaptureMediaAddendum", resourceCulture);
			}
		}
		public static string StrIncludeColon
		{
			get
			{
				return ResourceManager.GetString("StrIncludeColon", resourceCulture);
			}
		}
		public static string StrIncludeColumnHeaders
		{
			get
			{
				return ResourceManager.GetString("StrIncludeColumnHeaders", resourceCulture);
			}
		}
		public static string StrIncludeComments
		{
			get
			{
				return ResourceManager.GetString("StrIncludeComments", resourceCulture);
			}
		}
		public static string StrIncludeDate
		{
			get
			{
				return ResourceManager.GetString("StrIncludeDate", resourceCulture);
			}
		}
		public static string StrIncludeDependencies
		{
			get
			{
				return ResourceManager.GetString("StrIncludeDependencies", resourceCulture);
			}
		}
		public static string StrIncludedInSync
		{
			get
			{
				return ResourceManager.GetString("StrIncludedInSync", resourceCulture);
			}
		}
		public static string StrIncludeDocumentList
		{
			get
			{
				// StrIncludeDocumentList and StrIncludeDocumentsList, which follows, differ by one
				// letter and reach different entries. A caller that reads the wrong one gets that
				// other entry's text, or null, with no error to signal the mix-up.
				return ResourceManager.GetString("StrIncludeDocumentList", resourceCulture);
			}
		}
		public static string StrIncludeDocumentsList
		{
			get
			{
				return ResourceManager.GetString("StrIncludeDocumentsList", resourceCulture);
			}
		}
		public static string StrIncludeEmails
		{
			get
			{
				return ResourceManager.GetString("StrIncludeEmails", resourceCulture);
			}
		}
		public static string StrIncludeEmptyFields
		{
			get
			{
				return ResourceManager.GetString("StrIncludeEmptyFields", resourceCulture);
			}
		}
		public static string StrIncludeFileAttachments
		{
			get
			{
				return ResourceManager.GetString("StrIncludeFileAttachments", resourceCulture);
			}
		}
		public static string StrIncludeFileExtension
		{
			get
			{
				return ResourceManager.GetString("StrIncludeFileExtension", resourceCulture);
			}
		}
		public static string StrIncludeFilteredRecordItems
		{
			get
			{
				return ResourceManager.GetString("StrIncludeFilteredRecordItems", resourceCulture);
			}
		}
		public static string StrIncludeFlattenedMarkups
		{
			get
			{
				return ResourceManager.GetString("StrIncludeFlattenedMarkups", resourceCulture);
			}
		}
		public static string StrIncludeFullStatusHistory
		{
			get
			{
				return ResourceManager.GetString("StrIncludeFullStatusHistory", resourceCulture);
			}
		}
		public static string StrIncludeHyperlinks
		{
			get
			{
				return ResourceManager.GetString("StrIncludeHyperlinks", resourceCulture);
			}
		}
		public static string StrIncludeIDColumns
		{
			get
			{
				return ResourceManager.GetString("StrIncludeIDColumns", resourceCulture);
			}
		}
		public static string StrIncludeIncrementalChanges
		{
			get
			{
				return ResourceManager.GetString("StrIncludeIncrementalChanges", resourceCulture);
			}
		}
		public static string StrIncludeInTotals
		{
			get
			{
				return ResourceManager.GetString("StrIncludeInTotals", resourceCulture);
			}
		}
		public static string StrIncludeMarkupQuantityColon
		{
			get
			{
				return ResourceManager.GetString("StrIncludeMarkupQuantityColon", resourceCulture);
			}
		}
		public static string StrIncludeMarkups
		{
			get
			{
				return ResourceManager.GetString("StrIncludeMarkups", resourceCulture);
			}
		}
		public static string StrIncludeMarkupsInSnapshots
		{
			get
			{
				// StrIncludeMarkupsInSnapshots and the longer
				// StrIncludeMarkupsInSnapshotsFromSpaces do not back each other up. Fallback in
				// GetString runs only across cultures for the same key, never from one key to a
				// similar one.
				return ResourceManager.GetString("StrIncludeMarkupsInSnapshots", resourceCulture);
			}
		}
		public static string StrIncludeMarkupsInSnapshotsFromSpaces
		{
			get
			{
				return ResourceManager.GetString("StrIncludeMarkupsInSnapshotsFromSpaces", resourceCulture);
			}
		}
		public static string StrIncludeMeasurementUnits
		{
			get
			{
				return ResourceManager.GetString("StrIncludeMeasurementUnits", resourceCulture);
			}
		}
		public static string StrIncludeModelSpace
		{
			get
			{
				return ResourceManager.GetString("StrIncludeModelSpace", resourceCulture);
			}
		}
		public static string StrIncludeNestedBookmarks
		{
			get
			{
				return ResourceManager.GetString("StrIncludeNestedBookmarks", resourceCulture);
			}
		}
		public static string StrIncludeNonTableContent
		{
			get
			{
				return ResourceManager.GetString("StrIncludeNonTableContent", resourceCulture);
			}
		}
		public static string StrIncludeOptionalMessage
		{
			get
			{
				return ResourceManager.GetString("StrIncludeOptionalMessage", resourceCulture);
			}
		}
		public static string StrIncludeOptionToHideLayer
		{
			get
			{
				return ResourceManager.GetString("StrIncludeOptionToHideLayer", resourceCulture);
			}
		}
		public static string StrIncludePageContent
		{
			get
			{
				return ResourceManager.GetString("StrIncludePageContent", resourceCulture);
			}
		}
		public static string StrIncludePageNumbers
		{
			get
			{
				return ResourceManager.GetString("StrIncludePageNumbers", resourceCulture);
			}
		}
		public static string StrIncludeRecordItems
		{
			get
			{
				return ResourceManager.GetString("StrIncludeRecordItems", resourceCulture);
			}
		}
		public static string StrIncludeReplies
		{
			get
			{
				return ResourceManager.GetString("StrIncludeReplies", resourceCulture);
			}
		}
		public static string StrIncludeSelected
		{
			get
			{
				return ResourceManager.GetString("StrIncludeSelected", resourceCulture);
			}
		}
		public static string StrIncludeSheetPrefix
		{
			get
			{
				return ResourceManager.GetString("StrIncludeSheetPrefix", resourceCulture);
			}
		}
		public static string StrIncludeStatusAuthorAndTime
		{
			get
			{
				return ResourceManager.GetString("StrIncludeStatusAuthorAndTime", resourceCulture);
			}
		}
		public static string StrIncludeSubfolders
		{
			get
			{
				// StrIncludeSubfolders and StrIncludeSubFolders_1 differ both in the case of the F
				// and in the "_1" suffix. Both differences are compared literally, so neither
				// property can stand in for the other.
				return ResourceManager.GetString("StrIncludeSubfolders", resourceCulture);
			}
		}
		public static string StrIncludeSubFolders_1
		{
			get
			{
				return ResourceManager.GetString("StrIncludeSubFolders_1", resourceCulture);
			}
		}
		public static string StrIncludeTextFromOCRedFiles
		{
			get
			{
				return ResourceManager.GetString("StrIncludeTextFromOCRedFiles", resourceCulture);
			}
		}
		public static string StrIncludeTotals
		{
			get
			{
				return ResourceManager.GetString("StrIncludeTotals", resourceCulture);
			}
		}
		public static string StrIncludeUnitsColon
		{
			get
			{
				return ResourceManager.GetString("StrIncludeUnitsColon", resourceCulture);
			}
		}
		public static string StrIncludeUpperCaseWords
		{
			get
			{
				return ResourceManager.GetString("StrIncludeUpperCaseWords", resourceCulture);
			}
		}
		public static string StrIncludeUserMarkups
		{
			get
			{
				return ResourceManager.GetString("StrIncludeUserMarkups", resourceCulture);
			}
		}
		public static string StrIncludingXImages
		{
			get
			{
				return ResourceManager.GetString("StrIncludingXImages", resourceCulture);
			}
		}
		public static string StrIncorrectPassword
		{
			get
			{
				return ResourceManager.GetString("StrIncorrectPassword", resourceCulture);
			}
		}
		public static string StrIncreaseIconSize
		{
			get
			{
				return ResourceManager.GetString("StrIncreaseIconSize", resourceCulture);
			}
		}
		public static string StrIncreaseThumbnailSize
		{
			get
			{
				return ResourceManager.GetString("StrIncreaseThumbnailSize", resourceCulture);
			}
		}
		public static string StrIncrementColon
		{
			get
			{
				return ResourceManager.GetString("StrIncrementColon", resourceCulture);
			}
		}
		public static string StrIndependentSettings
		{
			get
			{
				return ResourceManager.GetString("StrIndependentSettings", resourceCulture);
			}
		}
		public static string StrIndependentUnits
		{
			get
			{
				return ResourceManager.GetString("StrIndependentUnits", resourceCulture);
			}
		}
		public static string StrIndex
		{
			get
			{
				return ResourceManager.GetString("StrIndex", resourceCulture);
			}
		}
		public static string StrIndexStyle
		{
			get
			{
				return ResourceManager.GetString("StrIndexStyle", resourceCulture);
			}
		}
		public static string StrInherit
		{
			get
			{
				// StrInherit and StrInherit_1 use an underscore suffix, where variants such as
				// StrHour1 use a bare digit. The lookup treats either form only as characters of
				// the key, so both conventions work as long as the entry is spelled the same way.
				return ResourceManager.GetString("StrInherit", resourceCulture);
			}
		}
		public static string StrInherit_1
		{
			get
			{
				return ResourceManager.GetString("StrInherit_1", resourceCulture);
			}
		}
		public static string StrInheritDesc
		{
			get
			{
				return ResourceManager.GetString("StrInheritDesc", resourceCulture);
			}
		}
		public static string StrInheritZoom
		{
			get
			{
				return ResourceManager.GetString("StrInheritZoom", resourceCulture);
			}
		}
		public static string StrInitializeCustomColumns
		{
			get
			{
				return ResourceManager.GetString("StrInitializeCustomColumns", resourceCulture);
			}
		}
		public static string StrInitializeCustomStatus
		{
			get
			{
				return ResourceManager.GetString("StrInitializeCustomStatus", resourceCulture);
			}
		}
		public static string StrInitializing
		{
			get
			{
				return ResourceManager.GetString("StrInitializing", resourceCulture);
			}
		}
		public static string StrInitialWorkflowWizard
		{
			get
			{
				return ResourceManager.GetString("StrInitialWorkflowWizard", resourceCulture);
			}
		}
		public static string StrInitialWorkflowWizardDescription
		{
			get
			{
				return ResourceManager.GetString("StrInitialWorkflowWizardDescription", resourceCulture);
			}
		}
		public static string StrInlineImageColorIssues
		{
			get
			{
				return ResourceManager.GetString("StrInlineImageColorIssues", resourceCulture);
			}
		}
		public static string StrInlineImageInterpolationIssues
		{
			get
			{
				return ResourceManager.GetString("StrInlineImageInterpolationIssues", resourceCulture);
			}
		}
		public static string StrInProgress
		{
			get
			{
				return ResourceManager.GetString("StrInProgress", resourceCulture);
			}
		}
		public static string StrInput
		{
			get
			{
				return ResourceManager.GetString("StrInput", resourceCulture);
			}
		}
		public static string StrInputFolderLocation
		{
			get
			{
				return ResourceManager.GetString("StrInputFolderLocation", resourceCulture);
			}
		}
		public static string StrInputFolderLocationEllipsis
		{
			get
			{
				return ResourceManager.GetString("StrInputFolderLocationEllipsis", resourceCulture);
			}
		}
		public static string StrInputForm
		{
			get
			{
				return ResourceManager.GetString("StrInputForm", resourceCulture);
			}
		}
		public static string StrInputTextColon
		{
			get
			{
				return ResourceManager.GetString("StrInputTextColon", resourceCulture);
			}
		}
		public static string StrInsert
		{
			get
			{
				// Static access means callers read Resources.StrInsert directly, with no instance
				// and no setup call of their own. The culture used is whatever resourceCulture, or
				// the thread's UI culture when it is null, holds at the moment of the read.
				return ResourceManager.GetString("StrInsert", resourceCulture);
			}
		}
		public static string StrInsert3DPDFPage
		{
			get
			{
				return ResourceManager.GetString("StrInsert3DPDFPage", resourceCulture);
			}
		}
		public static string StrInsertBlankPage
		{
			get
			{
				return ResourceManager.GetString("StrInsertBlankPage", resourceCulture);
			}
		}
		public static string StrInsertColon
		{
			get
			{
				return ResourceManager.GetString("StrInsertColon", resourceCulture);
			}
		}
		public static string StrInsertedTextProperties
		{
			get
			{
				return ResourceManager.GetString("StrInsertedTextProperties", resourceCulture);
			}
		}
		public static string StrInsertFiles
		{
			get
			{
				return ResourceManager.GetString("StrInsertFiles", resourceCulture);
			}
		}
		public static string StrInsertingPages
		{
			get
			{
				return ResourceManager.GetString("StrInsertingPages", resourceCulture);
			}
		}
		public static string StrInsertingPagesFromX
		{
			get
			{
				return ResourceManager.GetString("StrInsertingPagesFromX", resourceCulture);
			}
		}
		public static string StrInsertLayeredPage
		{
			get
			{
				return ResourceManager.GetString("StrInsertLayeredPage", resourceCulture);
			}
		}
		public static string StrInsertNew
		{
			get
			{
				return ResourceManager.GetString("StrInsertNew", resourceCulture);
			}
		}
		public static string StrInsertPageBreakPer
		{
			get
			{
				return ResourceManager.GetString("StrInsertPageBreakPer", resourceCulture);
			}
		}
		public static string StrInsertPages
		{
			get
			{
				return ResourceManager.GetString("StrInsertPages", resourceCulture);
			}
		}
		public static string StrInsertPagesFromScanner
		{
			get
			{
				return ResourceManager.GetString("StrInsertPagesFromScanner", resourceCulture);
			}
		}
		public static string StrInsertReorderDeletePages
		{
			get
			{
				return ResourceManager.GetString("StrInsertReorderDeletePages", resourceCulture);
			}
		}
		public static string StrInsertReorderDeletePages1
		{
			get
			{
				return ResourceManager.GetString("StrInsertReorderDeletePages1", resourceCulture);
			}
		}
		public static string StrInsertRevisedPagesAfterCurrentPages
		{
			get
			{
				return ResourceManager.GetString("StrInsertRevisedPagesAfterCurrentPages", resourceCulture);
			}
		}
		public static string StrInsertRevisedPagesBeforeCurrentPages
		{
			get
			{
				return ResourceManager.GetString("StrInsertRevisedPagesBeforeCurrentPages", resourceCulture);
			}
		}
		public static string StrInSession
		{
			get
			{
				return ResourceManager.GetString("StrInSession", resourceCulture);
			}
		}
		public static string StrInset
		{
			get
			{
				return ResourceManager.GetString("StrInset", resourceCulture);
			}
		}
		public static string StrInstallLatestOcr
		{
			get
			{
				return ResourceManager.GetString("StrInstallLatestOcr", resourceCulture);
			}
		}
		public static string StrInstallPrinter
		{
			get
			{
				return ResourceManager.GetString("StrInstallPrinter", resourceCulture);
			}
		}
		public static string StrInstructionLabel
		{
			get
			{
				return ResourceManager.GetString("StrInstructionLabel", resourceCulture);
			}
		}
		public static string StrInstructions
		{
			get
			{
				return ResourceManager.GetString("StrInstructions", resourceCulture);
			}
		}
		public static string StrInsufficientMemoryToLoadSelectedPrinter
		{
			get
			{
				return ResourceManager.GetString("StrInsufficientMemoryToLoadSelectedPrinter", resourceCulture);
			}
		}
		public static string StrInterleavePages
		{
			get
			{
				return ResourceManager.GetString("StrInterleavePages", resourceCulture);
			}
		}
		public static string StrInternetExplorer
		{
			get
			{
				return ResourceManager.GetString("StrInternetExplorer", resourceCulture);
			}
		}
		public static string StrIntersectionColon
		{
			get
			{
				return ResourceManager.GetString("StrIntersectionColon", resourceCulture);
			}
		}
		public static string StrInto
		{
			get
			{
				return ResourceManager.GetString("StrInto", resourceCulture);
			}
		}
		public static string StrInto_1
		{
			get
			{
				// StrInto and StrInto_1 are two entries reached by two getters. Code that switches
				// between them chooses the property; the getters themselves contain no condition.
				return ResourceManager.GetString("StrInto_1", resourceCulture);
			}
		}
		public static string StrIntoFile
		{
			get
			{
				return ResourceManager.GetString("StrIntoFile", resourceCulture);
			}
		}
		public static string StrInvalidActionsScheduled
		{
			get
			{
				return ResourceManager.GetString("StrInvalidActionsScheduled", resourceCulture);
			}
		}
		public static string StrInvalidateRemoveDigitalSignatures
		{
			get
			{
				return ResourceManager.GetString("StrInvalidateRemoveDigitalSignatures", resourceCulture);
			}
		}
		public static string StrInvalidAuthor
		{
			get
			{
				return ResourceManager.GetString("StrInvalidAuthor", resourceCulture);
			}
		}
		public static string StrInvalidCharacters
		{
			get
			{
				return ResourceManager.GetString("StrInvalidCharacters", resourceCulture);
			}
		}
		public static string StrInvalidCharacterSave
		{
			get
			{
				return ResourceManager.GetString("StrInvalidCharacterSave", resourceCulture);
			}
		}
		public static string StrInvalidDestination
		{
			get
			{
				return ResourceManager.GetString("StrInvalidDestination", resourceCulture);
			}
		}
		public static string StrInvalidFile
		{
			get
			{
				return ResourceManager.GetString("StrInvalidFile", resourceCulture);
			}
		}
		public static string StrInvalidHeight
		{
			get
			{
				return ResourceManager.GetString("StrInvalidHeight", resourceCulture);
			}
		}
		public static string StrInvalidMixedUnits
		{
			get
			{
				return ResourceManager.GetString("StrInvalidMixedUnits", resourceCulture);
			}
		}
		public static string StrInvalidName
		{
			get
			{
				return ResourceManager.GetString("StrInvalidName", resourceCulture);
			}
		}
		public static string StrInvalidNameTitleCase
		{
			get
			{
				// The "TitleCase" suffix is only part of the key. This getter applies no case
				// conversion to the returned text, so StrInvalidName and StrInvalidNameTitleCase
				// each return exactly what their own entries store.
				return ResourceManager.GetString("StrInvalidNameTitleCase", resourceCulture);
			}
		}
		public static string StrInvalidOpacity
		{
			get
			{
				return ResourceManager.GetString("StrInvalidOpacity", resourceCulture);
			}
		}
		public static string StrInvalidOpenAction
		{
			get
			{
				// To add a string, repeat this pattern: a static getter whose literal equals a key
				// that exists at least in the neutral resources. A key present only in some
				// culture's resources returns null for cultures whose fallback chain never reaches
				// it. For example, an entry only in the de resources gives text for de-AT, which
				// falls back to de, but null for fr-FR.
				return ResourceManager.GetString("StrInvalidOpenAction", resourceCulture);
			}
		}
	}
}
