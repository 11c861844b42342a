/*
 * Exposes a set of localized UI strings as read-only instance properties, each of which forwards
 * directly to the property of the same name on the static Resources class under
 * Mirilix.Core.Localization.Properties.Translated. The getters keep no fields, caching or state of
 * their own, so every read goes back to Resources and returns whatever it yields at that moment.
 * No call order or setup is needed in this class, and every instance returns the same value for a
 * given property. The class is partial, so more members may be declared in other partial
 * declarations of Translated in the same namespace.
 */
using System.Runtime.CompilerServices;
using System.Diagnostics.CodeAnalysis;

namespace Mirilix.Core.Localization {
public sealed partial class Translated {
	/// <summary>
	/// The global:: prefix makes name lookup start at the root namespace, so a type or member
	/// inside Translated or Mirilix.Core.Localization named Properties cannot capture the path.
	/// Every getter below uses the same fully qualified form. The value comes straight from
	/// Resources with no null check, fallback or trimming, so a caller sees exactly what that
	/// property returns.
	/// </summary>
	public string StrFileFilterFormat {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileFilterFormat;
		}
	}

	public string StrFileHasBeenModifiedQuestion {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileHasBeenModifiedQuestion;
		}
	}

	public string StrFileHasUnsavedChangesContinue {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileHasUnsavedChangesContinue;
		}
	}

	public string StrFileIcon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileIcon;
		}
	}

	public string StrFileInformation {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileInformation;
		}
	}

	public string StrFileIsCurrentlyCheckedOutByAnotherUser {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileIsCurrentlyCheckedOutByAnotherUser;
		}
	}

	public string StrFileIsLockedForEditing {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileIsLockedForEditing;
		}
	}

	public string StrFileIsProtected {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileIsProtected;
		}
	}

	public string StrFileIsProtectedCannotReplacePages {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileIsProtectedCannotReplacePages;
		}
	}

	public string StrFileIsUnlocked {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileIsUnlocked;
		}
	}

	/// <summary>
	/// The getter returns the raw resource text and applies no string.Format or argument
	/// substitution. Any formatting of the value happens in the caller.
	/// </summary>
	public string StrFileLabelIndexFormat {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileLabelIndexFormat;
		}
	}

	public string StrFileList {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileList;
		}
	}

	public string StrFileLocation {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileLocation;
		}
	}

	public string StrFileLocked {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileLocked;
		}
	}

	public string StrFileLockedByUser {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileLockedByUser;
		}
	}

	public string StrFileLockedQuestion {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileLockedQuestion;
		}
	}

	public string StrFileModified {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileModified;
		}
	}

	public string StrFileName {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileName;
		}
	}

	/// <summary>
	/// The numeric suffix is part of the property name and the matching Resources member name. It
	/// selects nothing and holds no count or index. Each property name here is spelled the same as
	/// the Resources member it reads, and renaming one means updating its callers separately from
	/// the resource side.
	/// </summary>
	public string StrFileName10 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileName10;
		}
	}

	public string StrFileName3 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileName3;
		}
	}

	public string StrFileNameAndPageLabel {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNameAndPageLabel;
		}
	}

	public string StrFileNameCantContainInvalidChars {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNameCantContainInvalidChars;
		}
	}

	public string StrFileNameColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNameColon;
		}
	}

	public string StrFileNameColon1 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNameColon1;
		}
	}

	public string StrFileNameOnly {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNameOnly;
		}
	}

	public string StrFileNamePageIndex {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNamePageIndex;
		}
	}

	public string StrFileNamePageLabel {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNamePageLabel;
		}
	}

	public string StrFilenamePDF {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilenamePDF;
		}
	}

	public string StrFilenamePrefixColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilenamePrefixColon;
		}
	}

	public string StrFileNames {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNames;
		}
	}

	public string StrFilenameSuffix {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilenameSuffix;
		}
	}

	public string StrFilenameSuffixColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilenameSuffixColon;
		}
	}

	/// <summary>
	/// The name is used as it stands. It must keep matching the identically named Resources member
	/// for the forward to compile.
	/// </summary>
	public string StrFileNameYgjqp {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNameYgjqp;
		}
	}

	public string StrFileNotFound {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNotFound;
		}
	}

	public string StrFileNotFound1 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNotFound1;
		}
	}

	public string StrFileNotFoundInDocLibraryFolder {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNotFoundInDocLibraryFolder;
		}
	}

	public string StrFileNotFoundInSearchPaths {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileNotFoundInSearchPaths;
		}
	}

	public string StrFileOf {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileOf;
		}
	}

	public string StrFilePageOf {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilePageOf;
		}
	}

	public string StrFilePathColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilePathColon;
		}
	}

	public string StrFilePathColumnName {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilePathColumnName;
		}
	}

	public string StrFilePermissionDenied {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilePermissionDenied;
		}
	}

	public string StrFileProgress {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileProgress;
		}
	}

	public string StrFileProperties {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileProperties;
		}
	}

	public string StrFilePropertiesData {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilePropertiesData;
		}
	}

	public string StrFilePropertiesGlobalSettings {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilePropertiesGlobalSettings;
		}
	}

	public string StrFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFiles;
		}
	}

	public string StrFilesAvailableForCheckout {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilesAvailableForCheckout;
		}
	}

	public string StrFilesCouldNotBeOpened {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilesCouldNotBeOpened;
		}
	}

	public string StrFileSize {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileSize;
		}
	}

	public string StrFileSizeColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileSizeColon;
		}
	}

	public string StrFileSizeMB {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileSizeMB;
		}
	}

	public string StrFilesMustContainSearchableTextRightclickTheOpen {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilesMustContainSearchableTextRightclickTheOpen;
		}
	}

	public string StrFilesNoLongerConnected {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilesNoLongerConnected;
		}
	}

	public string StrFileWithoutExtension {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileWithoutExtension;
		}
	}

	public string StrFileXOfNAt0 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileXOfNAt0;
		}
	}

	public string StrFileYouAreOpeningColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFileYouAreOpeningColon;
		}
	}

	public string StrFillAntiAliasing {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillAntiAliasing;
		}
	}

	public string StrFillColor {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillColor;
		}
	}

	public string StrFillColorColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillColorColon;
		}
	}

	public string StrFillInFormsAndDigitalSignatures {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillInFormsAndDigitalSignatures;
		}
	}

	public string StrFillInFormsSignatures {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillInFormsSignatures;
		}
	}

	public string StrFillingInFormFieldsAndAddingMarkups {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillingInFormFieldsAndAddingMarkups;
		}
	}

	public string StrFillingInFormFieldsColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillingInFormFieldsColon;
		}
	}

	public string StrFillingInFormFieldsIncludingSigning {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillingInFormFieldsIncludingSigning;
		}
	}

	public string StrFillOpacityColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillOpacityColon;
		}
	}

	public string StrFillOpacityRemoved {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillOpacityRemoved;
		}
	}

	public string StrFillSize {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillSize;
		}
	}

	public string StrFillSizeColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillSizeColon;
		}
	}

	public string StrFillSpeed {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillSpeed;
		}
	}

	public string StrFillSpeedColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFillSpeedColon;
		}
	}

	public string StrFilter {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilter;
		}
	}

	public string StrFilterAllFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterAllFiles;
		}
	}

	public string StrFilterAutoCADFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterAutoCADFiles;
		}
	}

	public string StrFilterAutoCADPattern {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterAutoCADPattern;
		}
	}

	public string StrFilterBCX {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterBCX;
		}
	}

	/// <summary>
	/// The order of properties in this class has no effect on behaviour, and the listing is not
	/// strictly alphabetical. A new forwarding property can be added anywhere inside the class
	/// body.
	/// </summary>
	public string StrFilterBeginsWith {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterBeginsWith;
		}
	}

	public string StrFilterMirilixHatchPatternSet {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterMirilixHatchPatternSet;
		}
	}

	public string StrFilterMirilixLineStyleSet {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterMirilixLineStyleSet;
		}
	}

	public string StrFilterDradeZaBatchListXML {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterDradeZaBatchListXML;
		}
	}

	public string StrFilterMirilixProfile {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterMirilixProfile;
		}
	}

	public string StrFilterMirilixStamp {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterMirilixStamp;
		}
	}

	public string StrFilterMirilixToolSet {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterMirilixToolSet;
		}
	}

	public string StrFilterByColor {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterByColor;
		}
	}

	public string StrFilterCertificate {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCertificate;
		}
	}

	public string StrFilterCharacterColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCharacterColon;
		}
	}

	public string StrFilterColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterColon;
		}
	}

	public string StrFilterContains {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterContains;
		}
	}

	public string StrFilterCSV {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCSV;
		}
	}

	public string StrFilterCSV1 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCSV1;
		}
	}

	public string StrFilterCSVFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCSVFiles;
		}
	}

	public string StrFilterCSVFiles1 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCSVFiles1;
		}
	}

	public string StrFilterCSVFiles2 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCSVFiles2;
		}
	}

	public string StrFilterCSVFiles3 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterCSVFiles3;
		}
	}

	public string StrFilterDictionaryZip {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterDictionaryZip;
		}
	}

	public string StrFilteredAnnotationDimColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilteredAnnotationDimColon;
		}
	}

	public string StrFilteredAnnotationDimPercentColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilteredAnnotationDimPercentColon;
		}
	}

	public string StrFilterEndsWith {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterEndsWith;
		}
	}

	public string StrFilterEquals {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterEquals;
		}
	}

	public string StrFilterExcel {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterExcel;
		}
	}

	public string StrFilterExcel97Workbook {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterExcel97Workbook;
		}
	}

	public string StrFilterExcelWorkbook {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterExcelWorkbook;
		}
	}

	public string StrFilterExportMarkups {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterExportMarkups;
		}
	}

	public string StrFilterFDF {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterFDF;
		}
	}

	public string StrFilterFormData {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterFormData;
		}
	}

	public string StrFilterImage {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterImage;
		}
	}

	public string StrFilterImageFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterImageFiles;
		}
	}

	public string StrFilterImageFiles1 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterImageFiles1;
		}
	}

	public string StrFilterImagesAbbreviated {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterImagesAbbreviated;
		}
	}

	public string StrFilterImportMarkups {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterImportMarkups;
		}
	}

	public string StrFilterJSIconGraphic {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterJSIconGraphic;
		}
	}

	public string StrFilterList {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterList;
		}
	}

	public string StrFilterMarkups {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterMarkups;
		}
	}

	public string StrFilterModeColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterModeColon;
		}
	}

	public string StrFilterNotBeginsWith {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterNotBeginsWith;
		}
	}

	public string StrFilterNotContains {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterNotContains;
		}
	}

	public string StrFilterNotEndsWith {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterNotEndsWith;
		}
	}

	public string StrFilterNotEquals {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterNotEquals;
		}
	}

	/// <summary>
	/// These date-related entries follow the same pattern as the rest. They forward with no
	/// interpretation of dates or cultures in this class, so any comparison logic lives with the
	/// caller.
	/// </summary>
	public string StrFilterDateIs {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterDateIs;
		}
	}

	public string StrFilterDateIsNot {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterDateIsNot;
		}
	}

	public string StrFilterDateBefore {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterDateBefore;
		}
	}

	public string StrFilterDateAfter {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterDateAfter;
		}
	}

	public string StrFilterOpenFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterOpenFiles;
		}
	}

	public string StrFilterOpenFilesMinus3D {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterOpenFilesMinus3D;
		}
	}

	public string StrFilterPageSet {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPageSet;
		}
	}

	public string StrFilterPDF {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPDF;
		}
	}

	public string StrFilterPDFA {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPDFA;
		}
	}

	public string StrFilterPDFAllFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPDFAllFiles;
		}
	}

	public string StrFilterPDFFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPDFFiles;
		}
	}

	public string StrFilterPDFFiles3 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPDFFiles3;
		}
	}

	public string StrFilterPDFFiles7 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPDFFiles7;
		}
	}

	public string StrFilterPKCS12 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPKCS12;
		}
	}

	public string StrFilterPowerPointPresentation {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPowerPointPresentation;
		}
	}

	public string StrFilterPreferencesXML {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPreferencesXML;
		}
	}

	public string StrFilterPrintToFile {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterPrintToFile;
		}
	}

	public string StrFilterRichText {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterRichText;
		}
	}

	public string StrFilterSignatureGraphics {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterSignatureGraphics;
		}
	}

	public string StrFilterStructure {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterStructure;
		}
	}

	public string StrFilterText {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterText;
		}
	}

	public string StrFilterText1 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterText1;
		}
	}

	public string StrFilterWord97Document {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterWord97Document;
		}
	}

	public string StrFilterWordDocument {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterWordDocument;
		}
	}

	public string StrFilterXML {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterXML;
		}
	}

	public string StrFilterXMLFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterXMLFiles;
		}
	}

	public string StrFilterXMLFiles1 {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterXMLFiles1;
		}
	}

	public string StrFilterZipFiles {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFilterZipFiles;
		}
	}

	public string StrFinal {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinal;
		}
	}

	public string StrFinalizationFailed {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinalizationFailed;
		}
	}

	public string StrFinalizeSession {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinalizeSession;
		}
	}

	public string StrFinalizing {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinalizing;
		}
	}

	public string StrFinalizingReduction {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinalizingReduction;
		}
	}

	public string StrFinalizingYourSession {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinalizingYourSession;
		}
	}

	public string StrFind {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFind;
		}
	}

	public string StrFindHyperlinksInPDFContent {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFindHyperlinksInPDFContent;
		}
	}

	public string StrFindingAnnotationsDot3X {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFindingAnnotationsDot3X;
		}
	}

	public string StrFindingSessionDocumentDot3X {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFindingSessionDocumentDot3X;
		}
	}

	public string StrFindNext {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFindNext;
		}
	}

	public string StrFindSubjectOrLabel {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFindSubjectOrLabel;
		}
	}

	public string StrFindToolsAndCommands {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFindToolsAndCommands;
		}
	}

	public string StrFindWhatColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFindWhatColon;
		}
	}

	public string StrFinish {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinish;
		}
	}

	public string StrFinishAndClose {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinishAndClose;
		}
	}

	public string StrFinished {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinished;
		}
	}

	public string StrFinishing {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFinishing;
		}
	}

	public string StrFirstBy {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFirstBy;
		}
	}

	public string StrFirstFromEnd {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFirstFromEnd;
		}
	}

	public string StrFirstFromStart {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFirstFromStart;
		}
	}

	public string StrFitContentInsideMargins {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitContentInsideMargins;
		}
	}

	public string StrFitHeight {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitHeight;
		}
	}

	public string StrFitModel {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitModel;
		}
	}

	public string StrFitPage {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitPage;
		}
	}

	public string StrFitPageContentCropBox {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitPageContentCropBox;
		}
	}

	public string StrFitPartOnSelection {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitPartOnSelection;
		}
	}

	public string StrFitToColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitToColon;
		}
	}

	public string StrFitToMedia {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitToMedia;
		}
	}

	public string StrFitToPage {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitToPage;
		}
	}

	public string StrFitToPageContent {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitToPageContent;
		}
	}

	public string StrFitToPaper {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitToPaper;
		}
	}

	public string StrFitToPart {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitToPart;
		}
	}

	public string StrFitToWindow {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitToWindow;
		}
	}

	public string StrFitVisible {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitVisible;
		}
	}

	public string StrFitWidth {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFitWidth;
		}
	}

	public string StrFixedSpelling {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFixedSpelling;
		}
	}

	public string StrFixedWordToWord {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFixedWordToWord;
		}
	}

	public string StrFixStripedImageUncheckForWipeoutsLineMerge {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFixStripedImageUncheckForWipeoutsLineMerge;
		}
	}

	public string StrFlagProperties {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlagProperties;
		}
	}

	public string StrFlattenAmp {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenAmp;
		}
	}

	public string StrFlattenAreaAndVolumeMeasurements {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenAreaAndVolumeMeasurements;
		}
	}

	public string StrFlattenCaptureMediaAsAttachment {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenCaptureMediaAsAttachment;
		}
	}

	public string StrFlattenEllipse {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenEllipse;
		}
	}

	public string StrFlattenColon {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenColon;
		}
	}

	public string StrFlattenFormFields {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenFormFields;
		}
	}

	public string StrFlattenHighlight {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenHighlight;
		}
	}

	public string StrFlattening {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattening;
		}
	}

	public string StrFlatteningMarkups {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlatteningMarkups;
		}
	}

	public string StrFlattenLineAndDimension {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenLineAndDimension;
		}
	}

	public string StrFlattenMarkupsAfterCopy {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenMarkupsAfterCopy;
		}
	}

	public string StrFlattenNote {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenNote;
		}
	}

	public string StrFlattenPenAndHighlighter {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenPenAndHighlighter;
		}
	}

	/// <summary>
	/// Like every property here, this one has only a getter. Callers cannot change the text through
	/// Translated, and changes to the wording must be made wherever Resources gets its values.
	/// </summary>
	public string StrFlattenPolygonAndCloud {
		get {
			return global::Mirilix.Core.Localization.Properties.Translated.Resources.StrFlattenPolygonAndCloud;
		}
	}
}
}
