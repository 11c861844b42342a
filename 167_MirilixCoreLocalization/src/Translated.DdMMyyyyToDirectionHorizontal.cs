/*
 * Exposes a long run of translated text entries as read-only string properties on the Translated
 * class. Each getter forwards straight to the member of the same name on
 * Properties.Translated.Resources and returns that value unchanged, with no caching, formatting,
 * fallback or null check in between. No getter touches instance state, so the result does not
 * depend on which Translated object is used, and no property depends on another having been read
 * first. Because the class is declared partial, these members join any other declarations of
 * Translated in the same namespace and assembly into one type.
 */
namespace Mirilix.Core.Localization
{
	/// <summary>
	/// Represents translated text with access through the resources instantiated in the localized assemblies
	/// </summary>
	public sealed partial class Translated
	{
		#region Fields...
		/// <summary>
		/// The region is labelled Fields but holds get-only instance properties, and no setter
		/// exists anywhere in it, so callers cannot change any text through this class. This entry
		/// is returned exactly as the resource holds it, so a caller that uses it as a date or time
		/// pattern depends entirely on what the translation contains.
		/// </summary>
		public string StrDdMMyyyyHHmm
		{
			get {
				return Properties.Translated.Resources.StrDdMMyyyyHHmm;
			}
		}
		/// <summary>
		/// Each getter evaluates the full resource member chain on every access and stores nothing
		/// in this class, so a value that changes on the resource side shows up on the next read
		/// without any reset here.
		/// </summary>
		public string StrDecimalPlacesColon
		{
			get {
				return Properties.Translated.Resources.StrDecimalPlacesColon;
			}
		}
		/// <summary>
		/// StrDecimalSymbol and StrDecimalSymbolColon below forward to two separate resource
		/// members, so editing the translation for one leaves the other untouched; the same holds
		/// for every pair in this region that differs only by a Colon suffix.
		/// </summary>
		public string StrDecimalSymbol
		{
			get {
				return Properties.Translated.Resources.StrDecimalSymbol;
			}
		}
		public string StrDecimalSymbolColon
		{
			get {
				return Properties.Translated.Resources.StrDecimalSymbolColon;
			}
		}
		/// <summary>
		/// Whatever characters the stored text contains reach the caller unchanged, because this
		/// getter does no escaping, stripping or other processing of the returned string.
		/// </summary>
		public string StrDeclineAmp
		{
			get {
				return Properties.Translated.Resources.StrDeclineAmp;
			}
		}
		/// <summary>
		/// StrDefault, Strdefault_1 and StrDefault7 are three distinct resource members; no getter
		/// relates them to another, so a caller gets exactly the entry whose name it uses.
		/// </summary>
		public string StrDefault
		{
			get {
				return Properties.Translated.Resources.StrDefault;
			}
		}
		/// <summary>
		/// The property name matches the resource member name letter for letter, including its
		/// casing and suffix; C# names are case-sensitive, so renaming either side alone stops this
		/// getter from compiling.
		/// </summary>
		public string Strdefault_1
		{
			get {
				return Properties.Translated.Resources.Strdefault_1;
			}
		}
		public string StrDefault7
		{
			get {
				return Properties.Translated.Resources.StrDefault7;
			}
		}
		/// <summary>
		/// Like every property here, this one is a public member of the type, so renaming it
		/// changes the surface seen by all callers even though the resource entry it reads stays
		/// the same.
		/// </summary>
		public string StrDefaultAutoCAD
		{
			get {
				return Properties.Translated.Resources.StrDefaultAutoCAD;
			}
		}
		public string StrDefaultBackgroundColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultBackgroundColon;
			}
		}
		public string StrDefaultBlendColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultBlendColon;
			}
		}
		public string StrDefaultCaptureSummaryTitle
		{
			get {
				return Properties.Translated.Resources.StrDefaultCaptureSummaryTitle;
			}
		}
		public string StrDefaultCategoryTemplate
		{
			get {
				return Properties.Translated.Resources.StrDefaultCategoryTemplate;
			}
		}
		public string StrDefaultColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultColon;
			}
		}
		public string StrDefaultColorSettingsColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultColorSettingsColon;
			}
		}
		public string StrDefaultDisplaySettings
		{
			get {
				return Properties.Translated.Resources.StrDefaultDisplaySettings;
			}
		}
		public string StrDefaultEllipseModeColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultEllipseModeColon;
			}
		}
		public string StrDefaultEmailClient
		{
			get {
				return Properties.Translated.Resources.StrDefaultEmailClient;
			}
		}
		public string StrDefaultExcel
		{
			get {
				return Properties.Translated.Resources.StrDefaultExcel;
			}
		}
		/// <summary>
		/// If the resource member returns null for an entry, that null passes straight through to
		/// the caller, since no getter in this class substitutes a default text or raises an error
		/// of its own.
		/// </summary>
		public string StrDefaultFormatColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultFormatColon;
			}
		}
		public string StrDefaultImageEncodingColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultImageEncodingColon;
			}
		}
		public string StrDefaultInteractionColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultInteractionColon;
			}
		}
		public string StrDefaultLayerNameColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultLayerNameColon;
			}
		}
		public string StrDefaultLibraryColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultLibraryColon;
			}
		}
		public string StrDefaultModelNavigationColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultModelNavigationColon;
			}
		}
		public string StrDefaultNative
		{
			get {
				return Properties.Translated.Resources.StrDefaultNative;
			}
		}
		public string StrDefaultOpacityColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultOpacityColon;
			}
		}
		/// <summary>
		/// Adding an entry means the resource member must exist first; a getter here that names a
		/// member the Resources side lacks fails when the project is built rather than when the
		/// property is read.
		/// </summary>
		public string StrDefaultOutputFolder
		{
			get {
				return Properties.Translated.Resources.StrDefaultOutputFolder;
			}
		}
		public string StrDefaultPageRangeColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultPageRangeColon;
			}
		}
		public string StrDefaultPagesSize
		{
			get {
				return Properties.Translated.Resources.StrDefaultPagesSize;
			}
		}
		public string StrDefaultPDF
		{
			get {
				return Properties.Translated.Resources.StrDefaultPDF;
			}
		}
		public string StrDefaultPDFViewerColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultPDFViewerColon;
			}
		}
		public string StrDefaultPowerPoint
		{
			get {
				return Properties.Translated.Resources.StrDefaultPowerPoint;
			}
		}
		/// <summary>
		/// The getter returns only text and performs no printer check itself, so detecting the
		/// condition and deciding when to show this message are left to whichever caller reads it.
		/// </summary>
		public string StrDefaultPrinterCouldNotBeInit
		{
			get {
				return Properties.Translated.Resources.StrDefaultPrinterCouldNotBeInit;
			}
		}
		public string StrDefaultProfile
		{
			get {
				return Properties.Translated.Resources.StrDefaultProfile;
			}
		}
		public string StrDefaultProperties
		{
			get {
				return Properties.Translated.Resources.StrDefaultProperties;
			}
		}
		public string StrDefaultRevit
		{
			get {
				return Properties.Translated.Resources.StrDefaultRevit;
			}
		}
		/// <summary>
		/// StrDefaults is a separate member from StrDefault despite the near-identical name; the
		/// trailing letter selects a different resource entry, so the two can hold unrelated
		/// translations.
		/// </summary>
		public string StrDefaults
		{
			get {
				return Properties.Translated.Resources.StrDefaults;
			}
		}
		public string StrDefaultSaveAsTypeColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultSaveAsTypeColon;
			}
		}
		public string StrDefaultSessionName
		{
			get {
				return Properties.Translated.Resources.StrDefaultSessionName;
			}
		}
		public string StrDefaultSettings
		{
			get {
				return Properties.Translated.Resources.StrDefaultSettings;
			}
		}
		public string StrDefaultStateColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultStateColon;
			}
		}
		public string StrDefaultTagPreferences
		{
			get {
				return Properties.Translated.Resources.StrDefaultTagPreferences;
			}
		}
		public string StrDefaultTemplateColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultTemplateColon;
			}
		}
		public string StrDefaultTemplates
		{
			get {
				return Properties.Translated.Resources.StrDefaultTemplates;
			}
		}
		/// <summary>
		/// This name starts with a lowercase letter, unlike most names here; it must stay exactly
		/// as the resource member is spelled, because the getter refers to it by that exact
		/// identifier.
		/// </summary>
		public string strDefaultU3DFile
		{
			get {
				return Properties.Translated.Resources.strDefaultU3DFile;
			}
		}
		public string StrDefaultValueColon
		{
			get {
				return Properties.Translated.Resources.StrDefaultValueColon;
			}
		}
		public string StrDefaultView
		{
			get {
				return Properties.Translated.Resources.StrDefaultView;
			}
		}
		public string StrDefaultWord
		{
			get {
				return Properties.Translated.Resources.StrDefaultWord;
			}
		}
		/// <summary>
		/// StrDefine and StrDefineEllipsis below are kept apart in the resources, so whatever
		/// differs between them lives in the translated text, not in any code in this class.
		/// </summary>
		public string StrDefine
		{
			get {
				return Properties.Translated.Resources.StrDefine;
			}
		}
		public string StrDefineAction
		{
			get {
				return Properties.Translated.Resources.StrDefineAction;
			}
		}
		public string StrDefineEllipsis
		{
			get {
				return Properties.Translated.Resources.StrDefineEllipsis;
			}
		}
		public string StrDegree
		{
			get {
				return Properties.Translated.Resources.StrDegree;
			}
		}
		/// <summary>
		/// The Delete group begins here; each getter stays independent, so removing one property
		/// affects only callers that use that exact name and no sibling entry.
		/// </summary>
		public string StrDelete
		{
			get {
				return Properties.Translated.Resources.StrDelete;
			}
		}
		public string StrDelete3DView
		{
			get {
				return Properties.Translated.Resources.StrDelete3DView;
			}
		}
		public string StrDeleteAction
		{
			get {
				return Properties.Translated.Resources.StrDeleteAction;
			}
		}
		public string StrDeleteAll
		{
			get {
				return Properties.Translated.Resources.StrDeleteAll;
			}
		}
		public string StrDeleteAmp
		{
			get {
				return Properties.Translated.Resources.StrDeleteAmp;
			}
		}
		public string StrDeleteBookmarks
		{
			get {
				return Properties.Translated.Resources.StrDeleteBookmarks;
			}
		}
		public string StrDeleteConfiguration
		{
			get {
				return Properties.Translated.Resources.StrDeleteConfiguration;
			}
		}
		public string StrDeleteCutout
		{
			get {
				return Properties.Translated.Resources.StrDeleteCutout;
			}
		}
		/// <summary>
		/// StrDeletedCount returns the raw text; if a caller needs a number inside it, that caller
		/// must do the substitution, because this getter takes no arguments and calls no formatting
		/// method.
		/// </summary>
		public string StrDeletedCount
		{
			get {
				return Properties.Translated.Resources.StrDeletedCount;
			}
		}
		public string StrDeletedDocumentProperties
		{
			get {
				return Properties.Translated.Resources.StrDeletedDocumentProperties;
			}
		}
		public string StrDeleteDestination
		{
			get {
				return Properties.Translated.Resources.StrDeleteDestination;
			}
		}
		public string StrDeleteDMS
		{
			get {
				return Properties.Translated.Resources.StrDeleteDMS;
			}
		}
		/// <summary>
		/// StrDeletedX, like StrDeleteX further down, is forwarded with no parameters, so nothing
		/// can be inserted into the text at this point; any filling in happens after the string is
		/// returned.
		/// </summary>
		public string StrDeletedX
		{
			get {
				return Properties.Translated.Resources.StrDeletedX;
			}
		}
		public string StrDeleteFile
		{
			get {
				return Properties.Translated.Resources.StrDeleteFile;
			}
		}
		public string StrDeleteFileAttachments
		{
			get {
				return Properties.Translated.Resources.StrDeleteFileAttachments;
			}
		}
		public string StrDeleteFileFromSession
		{
			get {
				return Properties.Translated.Resources.StrDeleteFileFromSession;
			}
		}
		public string StrDeleteFilesAndFolders
		{
			get {
				return Properties.Translated.Resources.StrDeleteFilesAndFolders;
			}
		}
		public string StrDeleteFlag
		{
			get {
				return Properties.Translated.Resources.StrDeleteFlag;
			}
		}
		public string StrDeleteFormField
		{
			get {
				return Properties.Translated.Resources.StrDeleteFormField;
			}
		}
		public string StrDeleteFormFields
		{
			get {
				return Properties.Translated.Resources.StrDeleteFormFields;
			}
		}
		public string StrDeleteFromProfile
		{
			get {
				return Properties.Translated.Resources.StrDeleteFromProfile;
			}
		}
		public string StrDeleteHeaderFooter
		{
			get {
				return Properties.Translated.Resources.StrDeleteHeaderFooter;
			}
		}
		public string StrDeleteItemFromGroup
		{
			get {
				return Properties.Translated.Resources.StrDeleteItemFromGroup;
			}
		}
		public string StrDeleteItems
		{
			get {
				return Properties.Translated.Resources.StrDeleteItems;
			}
		}
		public string StrDeleteLayer
		{
			get {
				return Properties.Translated.Resources.StrDeleteLayer;
			}
		}
		public string StrDeleteLayerAnnotations
		{
			get {
				return Properties.Translated.Resources.StrDeleteLayerAnnotations;
			}
		}
		public string StrDeleteLayerColon
		{
			get {
				return Properties.Translated.Resources.StrDeleteLayerColon;
			}
		}
		public string StrDeleteLayerConfiguration
		{
			get {
				return Properties.Translated.Resources.StrDeleteLayerConfiguration;
			}
		}
		public string StrDeleteLayerContentOnPage
		{
			get {
				return Properties.Translated.Resources.StrDeleteLayerContentOnPage;
			}
		}
		public string StrDeleteLeader
		{
			get {
				return Properties.Translated.Resources.StrDeleteLeader;
			}
		}
		public string StrDeleteMarkups
		{
			get {
				return Properties.Translated.Resources.StrDeleteMarkups;
			}
		}
		/// <summary>
		/// Long descriptive names like this one and the next are still plain forwards; their length
		/// affects nothing except which resource member they name.
		/// </summary>
		public string StrDeleteOnlyFormFieldsIntersectingWithRedactionRegions
		{
			get {
				return Properties.Translated.Resources.StrDeleteOnlyFormFieldsIntersectingWithRedactionRegions;
			}
		}
		public string StrDeleteOnlyMarkupsIntersectingWithRedactionRegions
		{
			get {
				return Properties.Translated.Resources.StrDeleteOnlyMarkupsIntersectingWithRedactionRegions;
			}
		}
		public string StrDeleteOpenAction
		{
			get {
				return Properties.Translated.Resources.StrDeleteOpenAction;
			}
		}
		public string StrDeleteOpenActionQuestion
		{
			get {
				return Properties.Translated.Resources.StrDeleteOpenActionQuestion;
			}
		}
		/// <summary>
		/// Each read of a property such as StrDeletePages repeats the resource lookup, so a caller
		/// that needs the same text many times can keep the returned string in a local, since the
		/// getter itself keeps nothing.
		/// </summary>
		public string StrDeletePages
		{
			get {
				return Properties.Translated.Resources.StrDeletePages;
			}
		}
		public string StrDeletePagesAfterExtracting
		{
			get {
				return Properties.Translated.Resources.StrDeletePagesAfterExtracting;
			}
		}
		public string StrDeletePhoto
		{
			get {
				return Properties.Translated.Resources.StrDeletePhoto;
			}
		}
		public string StrDeletePostScript
		{
			get {
				return Properties.Translated.Resources.StrDeletePostScript;
			}
		}
		public string StrDeleteProfile
		{
			get {
				return Properties.Translated.Resources.StrDeleteProfile;
			}
		}
		public string StrDeleteScale
		{
			get {
				return Properties.Translated.Resources.StrDeleteScale;
			}
		}
		public string StrDeleteSettings
		{
			get {
				return Properties.Translated.Resources.StrDeleteSettings;
			}
		}
		public string StrDeleteSourcePSFile
		{
			get {
				return Properties.Translated.Resources.StrDeleteSourcePSFile;
			}
		}
		public string StrDeleteSpace
		{
			get {
				return Properties.Translated.Resources.StrDeleteSpace;
			}
		}
		public string StrDeleteSpaces
		{
			get {
				return Properties.Translated.Resources.StrDeleteSpaces;
			}
		}
		public string StrDeleteTemplate
		{
			get {
				return Properties.Translated.Resources.StrDeleteTemplate;
			}
		}
		/// <summary>
		/// StrDeleteTemporaryPostscript, StrDeleteTemporaryPostscriptFiles and
		/// StrDeleteTemporaryPSFile are three separate entries; the getters share no value, so each
		/// translation is maintained on its own.
		/// </summary>
		public string StrDeleteTemporaryPostscript
		{
			get {
				return Properties.Translated.Resources.StrDeleteTemporaryPostscript;
			}
		}
		public string StrDeleteTemporaryPostscriptFiles
		{
			get {
				return Properties.Translated.Resources.StrDeleteTemporaryPostscriptFiles;
			}
		}
		public string StrDeleteTemporaryPSFile
		{
			get {
				return Properties.Translated.Resources.StrDeleteTemporaryPSFile;
			}
		}
		public string StrDeleteTheFollowingItemsFromThePDF
		{
			get {
				return Properties.Translated.Resources.StrDeleteTheFollowingItemsFromThePDF;
			}
		}
		public string StrDeleteTool
		{
			get {
				return Properties.Translated.Resources.StrDeleteTool;
			}
		}
		public string StrDeleteToolbar
		{
			get {
				return Properties.Translated.Resources.StrDeleteToolbar;
			}
		}
		public string StrDeleteVersion
		{
			get {
				return Properties.Translated.Resources.StrDeleteVersion;
			}
		}
		public string StrDeleteView
		{
			get {
				return Properties.Translated.Resources.StrDeleteView;
			}
		}
		public string StrDeleteViewport
		{
			get {
				return Properties.Translated.Resources.StrDeleteViewport;
			}
		}
		/// <summary>
		/// StrDeleteX, like StrDeletedX above, returns its text as stored, with no argument slot
		/// and no substitution done here.
		/// </summary>
		public string StrDeleteX
		{
			get {
				return Properties.Translated.Resources.StrDeleteX;
			}
		}
		public string StrDeletingProfile
		{
			get {
				return Properties.Translated.Resources.StrDeletingProfile;
			}
		}
		public string StrDelimiterColon
		{
			get {
				return Properties.Translated.Resources.StrDelimiterColon;
			}
		}
		/// <summary>
		/// StrDenied here and StrDeny below are distinct members; the code does not derive one from
		/// the other, so their translations can differ freely.
		/// </summary>
		public string StrDenied
		{
			get {
				return Properties.Translated.Resources.StrDenied;
			}
		}
		public string StrDeniedUsersMarkups
		{
			get {
				return Properties.Translated.Resources.StrDeniedUsersMarkups;
			}
		}
		public string StrDeniedUsersWillNotBeAllowedBackIntoSession
		{
			get {
				return Properties.Translated.Resources.StrDeniedUsersWillNotBeAllowedBackIntoSession;
			}
		}
		/// <summary>
		/// The lowercase letter after Str is part of the identifier and must match the resource
		/// member exactly, as with the other names in this region that break the usual casing.
		/// </summary>
		public string Strdensity
		{
			get {
				return Properties.Translated.Resources.Strdensity;
			}
		}
		public string StrDeny
		{
			get {
				return Properties.Translated.Resources.StrDeny;
			}
		}
		/// <summary>
		/// StrDenyOneUser and StrDenyXUsers are separate entries, and no logic here chooses between
		/// them by a count of users; that choice rests entirely with the caller.
		/// </summary>
		public string StrDenyOneUser
		{
			get {
				return Properties.Translated.Resources.StrDenyOneUser;
			}
		}
		public string StrDenyXUsers
		{
			get {
				return Properties.Translated.Resources.StrDenyXUsers;
			}
		}
		/// <summary>
		/// StrDenyUsers is yet another entry, distinct from StrDenyXUsers just above it, and reads
		/// its own resource member.
		/// </summary>
		public string StrDenyUsers
		{
			get {
				return Properties.Translated.Resources.StrDenyUsers;
			}
		}
		public string StrDepartment
		{
			get {
				return Properties.Translated.Resources.StrDepartment;
			}
		}
		public string StrDepth
		{
			get {
				return Properties.Translated.Resources.StrDepth;
			}
		}
		public string StrDepthColon
		{
			get {
				return Properties.Translated.Resources.StrDepthColon;
			}
		}
		public string StrDereferenceNumberXRefs
		{
			get {
				return Properties.Translated.Resources.StrDereferenceNumberXRefs;
			}
		}
		public string StrDereferencingNumbers
		{
			get {
				return Properties.Translated.Resources.StrDereferencingNumbers;
			}
		}
		public string StrDescending
		{
			get {
				return Properties.Translated.Resources.StrDescending;
			}
		}
		public string StrDescription
		{
			get {
				return Properties.Translated.Resources.StrDescription;
			}
		}
		/// <summary>
		/// StrDescription2 is a separate member from StrDescription; the digit is part of the name
		/// and selects its own resource entry, as with the numbered variants further down.
		/// </summary>
		public string StrDescription2
		{
			get {
				return Properties.Translated.Resources.StrDescription2;
			}
		}
		public string StrDescriptionColon
		{
			get {
				return Properties.Translated.Resources.StrDescriptionColon;
			}
		}
		public string StrDescriptionLabel
		{
			get {
				return Properties.Translated.Resources.StrDescriptionLabel;
			}
		}
		public string StrDescriptionOfAllOrtopLevelOnly
		{
			get {
				return Properties.Translated.Resources.StrDescriptionOfAllOrtopLevelOnly;
			}
		}
		public string StrDescriptionOfTreeStyleorIndexStyle
		{
			get {
				return Properties.Translated.Resources.StrDescriptionOfTreeStyleorIndexStyle;
			}
		}
		public string StrDeselectAll
		{
			get {
				return Properties.Translated.Resources.StrDeselectAll;
			}
		}
		public string StrDesignReview
		{
			get {
				return Properties.Translated.Resources.StrDesignReview;
			}
		}
		public string StrDestinationColorColon
		{
			get {
				return Properties.Translated.Resources.StrDestinationColorColon;
			}
		}
		public string StrDestinationFolderColon
		{
			get {
				return Properties.Translated.Resources.StrDestinationFolderColon;
			}
		}
		public string StrDetail
		{
			get {
				return Properties.Translated.Resources.StrDetail;
			}
		}
		public string StrDetails
		{
			get {
				return Properties.Translated.Resources.StrDetails;
			}
		}
		public string StrDetectedProjectWise
		{
			get {
				return Properties.Translated.Resources.StrDetectedProjectWise;
			}
		}
		public string StrDetectedProjectWiseClientInstalled
		{
			get {
				return Properties.Translated.Resources.StrDetectedProjectWiseClientInstalled;
			}
		}
		public string StrDetectListsAndTables
		{
			get {
				return Properties.Translated.Resources.StrDetectListsAndTables;
			}
		}
		public string StrDetectOrientation
		{
			get {
				return Properties.Translated.Resources.StrDetectOrientation;
			}
		}
		/// <summary>
		/// StrDetectOrientation1 here and StrDetectTextInImages1 below each sit beside an
		/// unnumbered twin, and the two getters in each pair read different resource members.
		/// </summary>
		public string StrDetectOrientation1
		{
			get {
				return Properties.Translated.Resources.StrDetectOrientation1;
			}
		}
		public string StrDetectTextInImages
		{
			get {
				return Properties.Translated.Resources.StrDetectTextInImages;
			}
		}
		public string StrDetectTextInImages1
		{
			get {
				return Properties.Translated.Resources.StrDetectTextInImages1;
			}
		}
		public string StrDetectVerticalText
		{
			get {
				return Properties.Translated.Resources.StrDetectVerticalText;
			}
		}
		/// <summary>
		/// The Device group forwards one text per condition; no code in this class maps a device
		/// status or error code to a property, so that mapping lives with whichever caller shows
		/// the message.
		/// </summary>
		public string StrDeviceCommunicationProblem
		{
			get {
				return Properties.Translated.Resources.StrDeviceCommunicationProblem;
			}
		}
		public string StrDeviceDataNotAvailable
		{
			get {
				return Properties.Translated.Resources.StrDeviceDataNotAvailable;
			}
		}
		public string StrDeviceExceptionInDriver
		{
			get {
				return Properties.Translated.Resources.StrDeviceExceptionInDriver;
			}
		}
		public string StrDeviceGeneralError
		{
			get {
				return Properties.Translated.Resources.StrDeviceGeneralError;
			}
		}
		public string StrDeviceIncorrectHardwareSetting
		{
			get {
				return Properties.Translated.Resources.StrDeviceIncorrectHardwareSetting;
			}
		}
		public string StrDeviceInfoNotSupported
		{
			get {
				return Properties.Translated.Resources.StrDeviceInfoNotSupported;
			}
		}
		public string StrDeviceInvalidCommand
		{
			get {
				return Properties.Translated.Resources.StrDeviceInvalidCommand;
			}
		}
		/// <summary>
		/// The name is used exactly as the resource member spells it; changing the spelling on one
		/// side only would break the reference between the getter and its entry.
		/// </summary>
		public string StrDeviceInvalidDriverResponce
		{
			get {
				return Properties.Translated.Resources.StrDeviceInvalidDriverResponce;
			}
		}
		public string StrDeviceItemDeleted
		{
			get {
				return Properties.Translated.Resources.StrDeviceItemDeleted;
			}
		}
		public string StrDeviceLocked
		{
			get {
				return Properties.Translated.Resources.StrDeviceLocked;
			}
		}
		public string StrDeviceLowMemory
		{
			get {
				return Properties.Translated.Resources.StrDeviceLowMemory;
			}
		}
		public string StrDeviceMaxConnections
		{
			get {
				return Properties.Translated.Resources.StrDeviceMaxConnections;
			}
		}
		public string StrDeviceNoDS
		{
			get {
				return Properties.Translated.Resources.StrDeviceNoDS;
			}
		}
		public string StrDeviceOffline
		{
			get {
				return Properties.Translated.Resources.StrDeviceOffline;
			}
		}
		public string StrDevicePaperEmpty
		{
			get {
				return Properties.Translated.Resources.StrDevicePaperEmpty;
			}
		}
		public string StrDevicePaperError
		{
			get {
				return Properties.Translated.Resources.StrDevicePaperError;
			}
		}
		public string StrDevicePaperJam
		{
			get {
				return Properties.Translated.Resources.StrDevicePaperJam;
			}
		}
		public string StrDevicePaperProblem
		{
			get {
				return Properties.Translated.Resources.StrDevicePaperProblem;
			}
		}
		public string StrDeviceUserCancel
		{
			get {
				return Properties.Translated.Resources.StrDeviceUserCancel;
			}
		}
		public string StrDeviceWarmingUp
		{
			get {
				return Properties.Translated.Resources.StrDeviceWarmingUp;
			}
		}
		public string StrDial
		{
			get {
				return Properties.Translated.Resources.StrDial;
			}
		}
		public string StrDialColon
		{
			get {
				return Properties.Translated.Resources.StrDialColon;
			}
		}
		public string StrDialogPreferences
		{
			get {
				return Properties.Translated.Resources.StrDialogPreferences;
			}
		}
		public string StrDiameter
		{
			get {
				return Properties.Translated.Resources.StrDiameter;
			}
		}
		public string StrDiameterMeasurementProperties
		{
			get {
				return Properties.Translated.Resources.StrDiameterMeasurementProperties;
			}
		}
		public string StrDiamond
		{
			get {
				return Properties.Translated.Resources.StrDiamond;
			}
		}
		public string StrDictionaries
		{
			get {
				return Properties.Translated.Resources.StrDictionaries;
			}
		}
		public string StrDictionaryZipFiles
		{
			get {
				return Properties.Translated.Resources.StrDictionaryZipFiles;
			}
		}
		/// <summary>
		/// The three DidNotLoad entries are independent; which one applies is decided by the
		/// caller, since these getters take no input and test no condition.
		/// </summary>
		public string StrDidNotLoadHatchSetFileAlreadyExists
		{
			get {
				return Properties.Translated.Resources.StrDidNotLoadHatchSetFileAlreadyExists;
			}
		}
		public string StrDidNotLoadLineSetFileAlreadyExists
		{
			get {
				return Properties.Translated.Resources.StrDidNotLoadLineSetFileAlreadyExists;
			}
		}
		public string StrDidNotLoadSetFileAlreadyExists
		{
			get {
				return Properties.Translated.Resources.StrDidNotLoadSetFileAlreadyExists;
			}
		}
		/// <summary>
		/// StrDigitalIDColon and StrDigitalIDsColon differ by one letter yet are separate members,
		/// so each must be translated and maintained on its own.
		/// </summary>
		public string StrDigitalIDColon
		{
			get {
				return Properties.Translated.Resources.StrDigitalIDColon;
			}
		}
		public string StrDigitalIDsColon
		{
			get {
				return Properties.Translated.Resources.StrDigitalIDsColon;
			}
		}
		public string StrDigitallySignedBy
		{
			get {
				return Properties.Translated.Resources.StrDigitallySignedBy;
			}
		}
		public string StrDigitalSignatureField
		{
			get {
				return Properties.Translated.Resources.StrDigitalSignatureField;
			}
		}
		public string StrDigitalSignatureFields
		{
			get {
				return Properties.Translated.Resources.StrDigitalSignatureFields;
			}
		}
		public string StrDigitalSignatures
		{
			get {
				return Properties.Translated.Resources.StrDigitalSignatures;
			}
		}
		public string StrDigitalSignaturesAndDataEncryption
		{
			get {
				return Properties.Translated.Resources.StrDigitalSignaturesAndDataEncryption;
			}
		}
		public string StrDigitalSignaturesDetected
		{
			get {
				return Properties.Translated.Resources.StrDigitalSignaturesDetected;
			}
		}
		public string StrDimension
		{
			get {
				return Properties.Translated.Resources.StrDimension;
			}
		}
		public string StrDimensionProperties
		{
			get {
				return Properties.Translated.Resources.StrDimensionProperties;
			}
		}
		public string StrDimFilteredMarkups
		{
			get {
				return Properties.Translated.Resources.StrDimFilteredMarkups;
			}
		}
		public string StrDimmer
		{
			get {
				return Properties.Translated.Resources.StrDimmer;
			}
		}
		public string StrDimmerAmountColon
		{
			get {
				return Properties.Translated.Resources.StrDimmerAmountColon;
			}
		}
		public string StrDimPageContent
		{
			get {
				return Properties.Translated.Resources.StrDimPageContent;
			}
		}
		/// <summary>
		/// The Direction group runs to the end of the region; like every property above, each
		/// getter here is a single forward with no checks and no state.
		/// </summary>
		public string StrDirectionColon
		{
			get {
				return Properties.Translated.Resources.StrDirectionColon;
			}
		}
		public string StrDirectionCycle
		{
			get {
				return Properties.Translated.Resources.StrDirectionCycle;
			}
		}
		public string StrDirectionDown
		{
			get {
				return Properties.Translated.Resources.StrDirectionDown;
			}
		}
		public string StrDirectionDownLeft
		{
			get {
				return Properties.Translated.Resources.StrDirectionDownLeft;
			}
		}
		public string StrDirectionDownRight
		{
			get {
				return Properties.Translated.Resources.StrDirectionDownRight;
			}
		}
		public string StrDirectionHorizontal
		{
			get {
				return Properties.Translated.Resources.StrDirectionHorizontal;
			}
		}
		/// <summary>
		/// StrDirectionHorizontalIn and StrDirectionHorizontalOut extend StrDirectionHorizontal as
		/// separate entries; none of the three is built from another in code, so each returns only
		/// its own resource value.
		/// </summary>
		public string StrDirectionHorizontalIn
		{
			get {
				return Properties.Translated.Resources.StrDirectionHorizontalIn;
			}
		}
		public string StrDirectionHorizontalOut
		{
			get {
				return Properties.Translated.Resources.StrDirectionHorizontalOut;
			}
		}
		#endregion
	}

}
