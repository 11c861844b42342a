/*
 * Exposes localized UI strings as read-only instance properties. Each property forwards to the
 * static member with the identical name on the Resources class under
 * Mirilix.Core.Localization.Properties. No fields, caching, fallback or formatting sit between the
 * caller and that lookup, so whatever text, null or exception the Resources member produces
 * reaches the caller as is. The getters touch no instance data, yet a caller still needs a
 * CoreLocBind object to read them because they are instance members.
 */
namespace Mirilix.Core.Localization
{

	public partial class CoreLocBind
	{
		/// <summary>
		/// Currency names open the list. Each getter returns the resource text stored under the
		/// same member name, so renaming either side without the other breaks compilation rather
		/// than silently showing the wrong text.
		/// </summary>
		public string StrCurrencyDeutschmark
		{
			// Only a get accessor is declared, so assigning to this property does not compile. The
			// text can change only on the Resources side.
			get
			{
				// The global:: prefix starts lookup at the root namespace. Without it, a type or
				// namespace called Mirilix nested inside Mirilix.Core.Localization would be tried
				// first and could capture the reference.
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyDeutschmark;
			}
		}

		/// <summary>
		/// The returned text comes entirely from the Resources member. This getter adds no symbol,
		/// spacing or number formatting, so combining the text with an amount happens in the
		/// caller.
		/// </summary>
		public string StrCurrencyDollar
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyDollar;
			}
		}

		public string StrCurrencyEuro
		{
			get
			{
				// There is no null check here. If the Resources member returns null, a caller that
				// concatenates gets nothing from it: "Price " + null yields "Price ". A caller
				// that invokes a method on the result throws NullReferenceException.
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyEuro;
			}
		}

		public string StrCurrencyFranc
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyFranc;
			}
		}

		/// <summary>
		/// No try/catch surrounds the lookup, so any exception raised while Resources reads the
		/// entry propagates straight out of this property to whoever read it.
		/// </summary>
		public string StrCurrencyGuilder
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyGuilder;
			}
		}

		/// <summary>
		/// The getter reads no field of CoreLocBind, so several threads reading it at once share no
		/// state held by this class. Any concurrency concern lies with Resources.
		/// </summary>
		public string StrCurrencyKrona
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyKrona;
			}
		}

		public string StrCurrencyLira
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyLira;
			}
		}

		public string StrCurrencyPeseta
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyPeseta;
			}
		}

		public string StrCurrencyPound
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyPound;
			}
		}

		/// <summary>
		/// Members ending in Colon are their own resource entries, not the plain text with a colon
		/// appended. Adding a labelled variant of an entry means adding both a resource and a
		/// property.
		/// </summary>
		public string StrCurrencySymbolColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencySymbolColon;
			}
		}

		public string StrCurrencyWan
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyWan;
			}
		}

		public string StrCurrencyYen
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrencyYen;
			}
		}

		/// <summary>
		/// StrCurrent is the stem of the Current group that follows. Each longer name is a separate
		/// entry, so changing the StrCurrent resource leaves StrCurrentPage and the others
		/// untouched.
		/// </summary>
		public string StrCurrent
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrent;
			}
		}

		public string StrCurrent3DContent
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrent3DContent;
			}
		}

		public string StrCurrent3DViewDefaultWillBeLost
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrent3DViewDefaultWillBeLost;
			}
		}

		public string StrCurrentAndRevisedPages
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentAndRevisedPages;
			}
		}

		public string StrCurrentAsterisks
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentAsterisks;
			}
		}

		public string StrCurrentDocument
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentDocument;
			}
		}

		public string StrCurrentFile
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentFile;
			}
		}

		/// <summary>
		/// StrCurrentFile and StrCurrentFiles differ by one letter but map to different entries.
		/// Both are strings, so picking the wrong one compiles and shows up only as different text
		/// at run time.
		/// </summary>
		public string StrCurrentFiles
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentFiles;
			}
		}

		public string StrCurrentPage
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentPage;
			}
		}

		public string StrCurrentPageOnly
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentPageOnly;
			}
		}

		public string StrCurrentPages
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentPages;
			}
		}

		public string StrCurrentPasswordColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentPasswordColon;
			}
		}

		public string StrCurrentRevisionsColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentRevisionsColon;
			}
		}

		public string StrCurrentServerColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentServerColon;
			}
		}

		public string StrCurrentSet
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentSet;
			}
		}

		public string StrCurrentSheet
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentSheet;
			}
		}

		public string StrCurrentSlide
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentSlide;
			}
		}

		public string StrCurrentStudioProject
		{
			get
			{
				// The return keyword and its expression are split across two lines purely for
				// layout. The statement ends at the semicolon and behaves exactly like the
				// single-line getters.
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCurrentStudioProject;
			}
		}

		public string StrCurrentTabSelectedTabs
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCurrentTabSelectedTabs;
			}
		}

		public string StrCurrentView
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentView;
			}
		}

		public string StrCurrentViewSheet
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCurrentViewSheet;
			}
		}

		public string StrCursorCoordinates
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCursorCoordinates;
			}
		}

		public string StrCursorSizeColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCursorSizeColon;
			}
		}

		/// <summary>
		/// StrCursorNormal comes after StrCursorSizeColon rather than in strict alphabetical order.
		/// Member order inside a class has no effect on lookup, so new entries can go anywhere
		/// without changing behaviour.
		/// </summary>
		public string StrCursorNormal
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCursorNormal;
			}
		}

		public string StrCustomBookmark
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomBookmark;
			}
		}

		public string StrCustomBookmarksColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomBookmarksColon;
			}
		}

		public string StrCustomCalculationField
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomCalculationField;
			}
		}

		/// <summary>
		/// CoreLocBind is declared partial, and the compiler merges all declarations of a partial
		/// class into one type. A second member with any name used here, wherever it is declared,
		/// is a duplicate-member compile error, so check for name clashes before adding an entry.
		/// </summary>
		public string StrCustom
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustom;
			}
		}

		public string StrCustomColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomColon;
			}
		}

		public string StrCustomColumn
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomColumn;
			}
		}

		public string StrCustomColumns
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomColumns;
			}
		}

		public string StrCustomColumnsMetadataColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomColumnsMetadataColon;
			}
		}

		public string StrCustomCount
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomCount;
			}
		}

		public string StrCustomFilter
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomFilter;
			}
		}

		public string StrCustomFolder
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomFolder;
			}
		}

		public string StrCustomFormatScript
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomFormatScript;
			}
		}

		public string StrCustomize
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomize;
			}
		}

		public string StrCustomizeAttendeeStatus
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomizeAttendeeStatus;
			}
		}

		/// <summary>
		/// Entries with an Ellipsis or Amp suffix are distinct resource keys. The getter neither
		/// appends nor strips characters, so whatever sets them apart from the plain entry lives
		/// only in the resource value.
		/// </summary>
		public string StrCustomizeEllipsis
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomizeEllipsis;
			}
		}

		public string StrCustomizeFileProperties
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomizeFileProperties;
			}
		}

		public string StrCustomizeToolbars
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomizeToolbars;
			}
		}

		public string StrCustomKeystrokeScript
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomKeystrokeScript;
			}
		}

		public string StrCustomOptions
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomOptions;
			}
		}

		public string StrCustomPagesSize
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomPagesSize;
			}
		}

		public string StrCustomPresetColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomPresetColon;
			}
		}

		public string StrCustomProjectsFolder
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomProjectsFolder;
			}
		}

		public string StrCustomProperties
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomProperties;
			}
		}

		public string StrCustomProperty
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomProperty;
			}
		}

		public string StrCustomRange
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomRange;
			}
		}

		public string StrCustomScaleColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomScaleColon;
			}
		}

		public string StrCustomTagField
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomTagField;
			}
		}

		public string StrCustomTextColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomTextColon;
			}
		}

		public string StrCustomUppercase
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomUppercase;
			}
		}

		/// <summary>
		/// Message-style entries such as this one are returned verbatim. If the resource holds
		/// format placeholders, filling them is left to the caller, since no string.Format call
		/// happens here.
		/// </summary>
		public string StrCustomWordAlreadyExists
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomWordAlreadyExists;
			}
		}

		public string StrCustomWords
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCustomWords;
			}
		}

		public string StrCustomWordsCannotContainSpace
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomWordsCannotContainSpace;
			}
		}

		public string StrCustomWordsColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCustomWordsColon;
			}
		}

		public string StrCut
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCut;
			}
		}

		public string StrCutout
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrCutout;
			}
		}

		public string StrCutPagesTitle
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCutPagesTitle;
			}
		}

		public string StrCycleViews
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCycleViews;
			}
		}

		public string StrCycleViewsDelayTimeColon
		{
			get
			{
				// StrCycleViewsDelayTimeColon supplies a label only. It holds no delay value, and
				// nothing in this class parses its text as a number.
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrCycleViewsDelayTimeColon;
			}
		}

		public string StrDark
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDark;
			}
		}

		/// <summary>
		/// StrDarkdefault keeps a lower-case d in the middle. C# member names are case-sensitive,
		/// so writing StrDarkDefault would not compile.
		/// </summary>
		public string StrDarkdefault
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDarkdefault;
			}
		}

		public string StrDarken
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDarken;
			}
		}

		public string StrDash
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDash;
			}
		}

		public string StrDashed
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDashed;
			}
		}

		public string StrDashXUnused
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDashXUnused;
			}
		}

		public string StrDataEncryption
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDataEncryption;
			}
		}

		public string StrDataSource
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDataSource;
			}
		}

		public string StrDataSourceColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDataSourceColon;
			}
		}

		/// <summary>
		/// StrDATE, Strdate_1, StrDATEPLACEHOLDER and StrDATEVALUE are four separate members, and
		/// their capitalisation and suffixes are part of each name. Reflection lookups such as
		/// Type.GetProperty match names case-sensitively by default, so they must use these
		/// spellings exactly.
		/// </summary>
		public string StrDATE
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDATE;
			}
		}

		/// <summary>
		/// The _1 suffix makes this identifier distinct from StrDATE. The two getters read
		/// different Resources members even though their names differ only in case and suffix.
		/// </summary>
		public string Strdate_1
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.Strdate_1;
			}
		}

		public string StrDateColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDateColon;
			}
		}

		public string StrDateCreated
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDateCreated;
			}
		}

		public string StrDateFormat
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDateFormat;
			}
		}

		public string StrDateIssuedColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDateIssuedColon;
			}
		}

		public string StrDateModified
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDateModified;
			}
		}

		public string StrDateOptions
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDateOptions;
			}
		}

		public string StrDATEPLACEHOLDER
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDATEPLACEHOLDER;
			}
		}

		public string StrDateSuffix
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDateSuffix;
			}
		}

		public string StrDATEVALUE
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDATEVALUE;
			}
		}

		public string StrDay
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDay;
			}
		}

		/// <summary>
		/// No count or plural rule is applied here. A caller that needs singular or plural text
		/// picks between StrDay and StrDays itself, and StrDay1 is a third, independent entry.
		/// </summary>
		public string StrDay1
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDay1;
			}
		}

		public string StrDays
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDays;
			}
		}

		/// <summary>
		/// Names such as StrDdddMMMMDYyyy are spelled like date patterns, but the getter returns
		/// the resource text, not the name. If a caller passes the value to DateTime.ToString, the
		/// resulting layout depends on what the resource holds.
		/// </summary>
		public string StrDdddMMMMDYyyy
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDdddMMMMDYyyy;
			}
		}

		public string StrDddMMMDYyyy
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDddMMMDYyyy;
			}
		}

		public string StrDddMMMMDYyyy
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDddMMMMDYyyy;
			}
		}

		public string StrDddYyyyMMMddHHmm
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDddYyyyMMMddHHmm;
			}
		}

		/// <summary>
		/// Casing in these names varies, as in Ddmmmyy versus DdMMyy. In .NET format strings mm
		/// means minutes and MM means months, but a formatter sees only the resource content, never
		/// this property name.
		/// </summary>
		public string StrDdmmmyy
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDdmmmyy;
			}
		}

		public string StrDdmmmyyyy
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDdmmmyyyy;
			}
		}

		public string StrDdMMyy
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDdMMyy;
			}
		}

		public string StrDdMMyyyy
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDdMMyyyy;
			}
		}

		public string StrDdMMyyyyHHmm
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDdMMyyyyHHmm;
			}
		}

		public string StrDecimalPlacesColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDecimalPlacesColon;
			}
		}

		/// <summary>
		/// StrDecimalSymbol is only a text resource. Reading it does not touch NumberFormatInfo or
		/// the current culture, so it has no effect on how numbers are parsed or formatted.
		/// </summary>
		public string StrDecimalSymbol
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDecimalSymbol;
			}
		}

		public string StrDecimalSymbolColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDecimalSymbolColon;
			}
		}

		public string StrDeclineAmp
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDeclineAmp;
			}
		}

		/// <summary>
		/// StrDefault, Strdefault_1, StrDefault7, StrDefaults and StrDefaultColon each read a
		/// different entry. The numeric and underscore suffixes are simply part of the key names,
		/// and nothing here checks what they mean.
		/// </summary>
		public string StrDefault
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDefault;
			}
		}

		public string Strdefault_1
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.Strdefault_1;
			}
		}

		public string StrDefault7
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDefault7;
			}
		}

		public string StrDefaultAutoCAD
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultAutoCAD;
			}
		}

		public string StrDefaultBackgroundColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultBackgroundColon;
			}
		}

		public string StrDefaultBlendColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultBlendColon;
			}
		}

		public string StrDefaultCaptureSummaryTitle
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultCaptureSummaryTitle;
			}
		}

		public string StrDefaultCategoryTemplate
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultCategoryTemplate;
			}
		}

		public string StrDefaultColon
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDefaultColon;
			}
		}

		public string StrDefaultColorSettingsColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultColorSettingsColon;
			}
		}

		public string StrDefaultDisplaySettings
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultDisplaySettings;
			}
		}

		public string StrDefaultDrawingLogSheetNumber
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultDrawingLogSheetNumber;
			}
		}

		public string StrDefaultEllipseModeColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultEllipseModeColon;
			}
		}

		public string StrDefaultEmailClient
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultEmailClient;
			}
		}

		public string StrDefaultExcel
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultExcel;
			}
		}

		public string StrDefaultFormatColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultFormatColon;
			}
		}

		public string StrDefaultImageEncodingColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultImageEncodingColon;
			}
		}

		public string StrDefaultInteractionColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultInteractionColon;
			}
		}

		public string StrDefaultLayerNameColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultLayerNameColon;
			}
		}

		public string StrDefaultLibraryColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultLibraryColon;
			}
		}

		public string StrDefaultModelNavigationColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultModelNavigationColon;
			}
		}

		public string StrDefaultNative
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultNative;
			}
		}

		public string StrDefaultOpacityColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultOpacityColon;
			}
		}

		public string StrDefaultOutputFolder
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultOutputFolder;
			}
		}

		public string StrDefaultPageRangeColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultPageRangeColon;
			}
		}

		public string StrDefaultPagesSize
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultPagesSize;
			}
		}

		public string StrDefaultPDF
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultPDF;
			}
		}

		public string StrDefaultPDFViewerColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultPDFViewerColon;
			}
		}

		public string StrDefaultPowerPoint
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultPowerPoint;
			}
		}

		/// <summary>
		/// Error-message entries are returned like any label. This getter only supplies the text;
		/// it neither raises nor logs anything when read.
		/// </summary>
		public string StrDefaultPrinterCouldNotBeInit
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultPrinterCouldNotBeInit;
			}
		}

		public string StrDefaultProfile
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultProfile;
			}
		}

		public string StrDefaultProperties
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultProperties;
			}
		}

		public string StrDefaultRevit
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultRevit;
			}
		}

		public string StrDefaults
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDefaults;
			}
		}

		public string StrDefaultSaveAsTypeColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultSaveAsTypeColon;
			}
		}

		public string StrDefaultSessionName
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultSessionName;
			}
		}

		public string StrDefaultSettings
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultSettings;
			}
		}

		public string StrDefaultStateColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultStateColon;
			}
		}

		public string StrDefaultTagPreferences
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultTagPreferences;
			}
		}

		public string StrDefaultTemplateColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultTemplateColon;
			}
		}

		public string StrDefaultTemplates
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultTemplates;
			}
		}

		/// <summary>
		/// This property starts with a lower-case s, unlike its neighbours. Both the public name
		/// and the Resources member use that spelling, so callers and any name-based lookup must
		/// use it too.
		/// </summary>
		public string strDefaultU3DFile
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.strDefaultU3DFile;
			}
		}

		public string StrDefaultValueColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultValueColon;
			}
		}

		public string StrDefaultView
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultView;
			}
		}

		public string StrDefaultWord
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefaultWord;
			}
		}

		public string StrDefine
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDefine;
			}
		}

		public string StrDefineAction
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefineAction;
			}
		}

		public string StrDefineEllipsis
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDefineEllipsis;
			}
		}

		public string StrDegree
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDegree;
			}
		}

		/// <summary>
		/// The Delete group runs to the end of the class. StrDelete, StrDeleteAmp and StrDeleteX
		/// are separate entries, so changing the text of one resource does not carry over to the
		/// others.
		/// </summary>
		public string StrDelete
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDelete;
			}
		}

		public string StrDelete3DView
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDelete3DView;
			}
		}

		public string StrDeleteAction
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteAction;
			}
		}

		public string StrDeleteAll
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteAll;
			}
		}

		public string StrDeleteAmp
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDeleteAmp;
			}
		}

		public string StrDeleteBookmarks
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteBookmarks;
			}
		}

		public string StrDeleteConfiguration
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteConfiguration;
			}
		}

		public string StrDeleteCutout
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteCutout;
			}
		}

		/// <summary>
		/// StrDeletedCount returns fixed resource text with no number inserted. Any count must be
		/// merged in by the caller after the read.
		/// </summary>
		public string StrDeletedCount
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeletedCount;
			}
		}

		public string StrDeletedDocumentProperties
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeletedDocumentProperties;
			}
		}

		public string StrDeleteDestination
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteDestination;
			}
		}

		public string StrDeleteDMS
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDeleteDMS;
			}
		}

		public string StrDeletedX
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDeletedX;
			}
		}

		public string StrDeleteFile
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFile;
			}
		}

		public string StrDeleteFileAttachments
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFileAttachments;
			}
		}

		public string StrDeleteFileFromSession
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFileFromSession;
			}
		}

		public string StrDeleteFilesAndFolders
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFilesAndFolders;
			}
		}

		public string StrDeleteFlag
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFlag;
			}
		}

		public string StrDeleteFormField
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFormField;
			}
		}

		public string StrDeleteFormFields
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFormFields;
			}
		}

		public string StrDeleteFromProfile
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteFromProfile;
			}
		}

		public string StrDeleteHeaderFooter
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteHeaderFooter;
			}
		}

		public string StrDeleteItemFromGroup
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteItemFromGroup;
			}
		}

		public string StrDeleteItems
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteItems;
			}
		}

		public string StrDeleteLayer
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteLayer;
			}
		}

		public string StrDeleteLayerAnnotations
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteLayerAnnotations;
			}
		}

		public string StrDeleteLayerColon
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteLayerColon;
			}
		}

		public string StrDeleteLayerConfiguration
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteLayerConfiguration;
			}
		}

		public string StrDeleteLayerContentOnPage
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteLayerContentOnPage;
			}
		}

		public string StrDeleteLeader
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteLeader;
			}
		}

		public string StrDeleteMarkups
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteMarkups;
			}
		}

		public string StrDeleteOnlyFormFieldsIntersectingWithRedactionRegions
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteOnlyFormFieldsIntersectingWithRedactionRegions;
			}
		}

		public string StrDeleteOnlyMarkupsIntersectingWithRedactionRegions
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteOnlyMarkupsIntersectingWithRedactionRegions;
			}
		}

		public string StrDeleteOpenAction
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteOpenAction;
			}
		}

		public string StrDeleteOpenActionQuestion
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteOpenActionQuestion;
			}
		}

		public string StrDeletePages
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeletePages;
			}
		}

		public string StrDeletePagesAfterExtracting
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeletePagesAfterExtracting;
			}
		}

		public string StrDeletePhoto
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeletePhoto;
			}
		}

		public string StrDeletePostScript
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeletePostScript;
			}
		}

		public string StrDeleteProfile
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteProfile;
			}
		}

		public string StrDeleteScale
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteScale;
			}
		}

		public string StrDeleteSettings
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteSettings;
			}
		}

		public string StrDeleteSourcePSFile
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteSourcePSFile;
			}
		}

		public string StrDeleteSpace
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteSpace;
			}
		}

		public string StrDeleteSpaces
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteSpaces;
			}
		}

		public string StrDeleteTemplate
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteTemplate;
			}
		}

		public string StrDeleteTemporaryPostscript
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteTemporaryPostscript;
			}
		}

		/// <summary>
		/// StrDeleteTemporaryPostscript, StrDeleteTemporaryPostscriptFiles and
		/// StrDeleteTemporaryPSFile point at three entries. Keeping them apart lets each wording be
		/// translated independently.
		/// </summary>
		public string StrDeleteTemporaryPostscriptFiles
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteTemporaryPostscriptFiles;
			}
		}

		public string StrDeleteTemporaryPSFile
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteTemporaryPSFile;
			}
		}

		/// <summary>
		/// The getter returns only this single string. If the caller follows it with a list of
		/// items, the separator and layout come from the caller.
		/// </summary>
		public string StrDeleteTheFollowingItemsFromThePDF
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteTheFollowingItemsFromThePDF;
			}
		}

		public string StrDeleteTool
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteTool;
			}
		}

		public string StrDeleteToolbar
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteToolbar;
			}
		}

		public string StrDeleteVersion
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteVersion;
			}
		}

		public string StrDeleteView
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteView;
			}
		}

		public string StrDeleteViewport
		{
			get
			{
				return
				global::Mirilix.Core.Localization.Properties.Resources.StrDeleteViewport;
			}
		}

		/// <summary>
		/// Every read of a property in this class calls into Resources again. A caller that reads
		/// it inside a loop repeats that call each time, so holding the returned string in a local
		/// avoids the repeated lookups.
		/// </summary>
		public string StrDeleteX
		{
			get
			{
				return global::Mirilix.Core.Localization.Properties.Resources.StrDeleteX;
			}
		}
	}
}
