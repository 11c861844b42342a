/*
 * Backs the editor for a date-type custom column: the display format, the default style (None,
 * Current or Custom) and, for Custom, a specific default date. The constructor picks the culture's
 * short date pattern and the None style, then LoadData overrides them from the stored dictionary;
 * SaveDateData writes Format, DefaultStyle and, only for Custom, DefaultValue. The display text is
 * recomputed from CustomDate whenever the date or the format changes, while typed text is parsed
 * back only when ReformatDateTextboxValue runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using DradeZa.Columns;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Core.Utilities;
using CoreLoc = Mirilix.Core.Localization.CoreLoc;

namespace Mirilix.Windows.Dialogs.Markup.Column.CustomColumnTypes
{
	public class CustomColumnDateMarkup : WeakPropertyChangedNotifier
	{
		private IEnumerable<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>> _defaultDateOptions;

		/// <summary>
		/// The fixed three style choices, None, Current and Custom; DefaultDateOptions starts out
		/// pointing at this list.
		/// </summary>
		public readonly IEnumerable<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>> _allDefaultDateOptions = new List<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>>()
		{
			new DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>(new DialogCustomColumnAddOrEditViewModel.DefaultStyleItem(BSIColumnItemDate.BSIColumnItemDateDefaultStyle.None)),
			new DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>(new DialogCustomColumnAddOrEditViewModel.DefaultStyleItem(BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Current)),
			new DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>(new DialogCustomColumnAddOrEditViewModel.DefaultStyleItem(BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom))
		};
		private IEnumerable<DropDownItem<string>> _dateFormatOptions;
		private DropDownItem<string> _selectedDateFormatOption;
		private bool _customDateEnabled;
		private string _customDisplayDate;
		private DateTime _customDate;
		private DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem> _selectedDefaultDateOption;

		public IEnumerable<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>> DefaultDateOptions
		{
			get
			{
				return this._defaultDateOptions;
			}
			set
			{
				if (this._defaultDateOptions == value)
					return;
				this._defaultDateOptions = value;
				this.RaisePropertyChanged("DefaultDateOptions");
			}
		}

		public IEnumerable<DropDownItem<string>> DateFormatOptions
		{
			get
			{
				return this._dateFormatOptions;
			}
			set
			{
				if (this._dateFormatOptions == value)
					return;
				this._dateFormatOptions = value;
				this.RaisePropertyChanged("DateFormatOptions");
			}
		}

		/// <summary>
		/// A non-null format immediately reformats the current custom date, so the text box follows
		/// the new pattern.
		/// </summary>
		public DropDownItem<string> SelectedDateFormatOption
		{
			get
			{
				return this._selectedDateFormatOption;
			}
			set
			{
				if (this._selectedDateFormatOption == value)
					return;
				this._selectedDateFormatOption = value;
				this.RaisePropertyChanged("SelectedDateFormatOption");
				if (this._selectedDateFormatOption != null)
				{
					this._customDisplayDate = this._customDate.ToString(this._selectedDateFormatOption.Value);
					this.RaisePropertyChanged("CustomDisplayDate");
				}
			}
		}

		public bool CustomDateEnabled
		{
			get
			{
				return this._customDateEnabled;
			}
			set
			{
				if (this._customDateEnabled == value)
					return;
				this._customDateEnabled = value;
				this.RaisePropertyChanged("CustomDateEnabled");
			}
		}

		/// <summary>
		/// Storing text here does not change CustomDate; ReformatDateTextboxValue does the parsing.
		/// </summary>
		public string CustomDisplayDate
		{
			get
			{
				return this._customDisplayDate;
			}
			set
			{
				if (!(this._customDisplayDate != value))
					return;
				this._customDisplayDate = value;
				this.RaisePropertyChanged("CustomDisplayDate");
			}
		}

		public DateTime CustomDate
		{
			get
			{
				return this._customDate;
			}
			// Setting the date refreshes the display text when a format is selected; ToString uses
			// the current culture here.
			set
			{
				if (!(this._customDate != value))
					return;
				this._customDate = value;
				this.RaisePropertyChanged("CustomDate");
				if (this._selectedDateFormatOption == null)
					return;
				this._customDisplayDate = this._customDate.ToString(this._selectedDateFormatOption.Value);
				this.RaisePropertyChanged("CustomDisplayDate");
			}
		}

		public DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem> SelectedDefaultDateOption
		{
			get
			{
				return _selectedDefaultDateOption;
			}
			set
			{
				// The custom date input is enabled only for the Custom style. The backing field is
				// set directly and one CustomDateEnabled notification is raised.
				if (_selectedDefaultDateOption != value)
				{
					_selectedDefaultDateOption = value;
					RaisePropertyChanged("SelectedDefaultDateOption");
					if (_selectedDefaultDateOption.Value.Style == BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom)
					{
						_customDateEnabled = true;
					}
					else
					{
						_customDateEnabled = false;
					}
					RaisePropertyChanged("CustomDateEnabled");
				}
			}
		}

		public CustomColumnDateMarkup(Dictionary<string, string> pData)
		{
			this._dateFormatOptions = (IEnumerable<DropDownItem<string>>)this.GetDateFormats();
			// The short date pattern is expected among the culture's patterns returned by
			// GetDateFormats; First throws if it is not found.
			this._selectedDateFormatOption = this._dateFormatOptions.First<DropDownItem<string>>((Func<DropDownItem<string>, bool>)(x => x.Value == LocalizationUtil.CurrentLanguage.CultureInfo.DateTimeFormat.ShortDatePattern));
			this._defaultDateOptions = (IEnumerable<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>>)this._allDefaultDateOptions;
			this._selectedDefaultDateOption = this._defaultDateOptions.First<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>>((Func<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>, bool>)(x => x.Value.Style == BSIColumnItemDate.BSIColumnItemDateDefaultStyle.None));
			this._customDate = DateTime.Now;
			this._customDisplayDate = this._customDate.ToString(this._selectedDateFormatOption.Value);
			this.LoadData(pData);
		}

		public void LoadData(Dictionary<string, string> pData)
		{
			string storedFormat;
			// A stored format not in the option list makes the selection null, and the display
			// text is then not recomputed below.
			if (pData.TryGetValue("Format", out storedFormat))
				this._selectedDateFormatOption = this._dateFormatOptions.FirstOrDefault<DropDownItem<string>>((Func<DropDownItem<string>, bool>)(x => x.Value == storedFormat));
			BSIColumnItemDate.BSIColumnItemDateDefaultStyle defaultStyle = BSIColumnItemDate.BSIColumnItemDateDefaultStyle.None;
			string storedDefaultStyle;
			if (pData.TryGetValue("DefaultStyle", out storedDefaultStyle))
				defaultStyle = BSIColumnItemDate.ParseDefaultStyle(storedDefaultStyle);
			// Fields are assigned directly here, so no property change notifications are raised
			// while loading.
			this._selectedDefaultDateOption = this._defaultDateOptions.FirstOrDefault<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>>((Func<DropDownItem<DialogCustomColumnAddOrEditViewModel.DefaultStyleItem>, bool>)(x => x.Value.Style == defaultStyle));
			if (_selectedDefaultDateOption.Value.Style == BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom)
				this._customDateEnabled = true;
			else
				this._customDateEnabled = false;
			string pDateString;
			// DefaultValue is decoded only when the style is Custom; otherwise the custom date
			// stays at its previous value, which is now when called from the constructor.
			if (defaultStyle == BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom && pData.TryGetValue("DefaultValue", out pDateString))
				this._customDate = BSIColumnItemDate.DecodeDate(pDateString);
			if (this._selectedDateFormatOption == null)
				return;
			this._customDisplayDate = this._customDate.ToString(this._selectedDateFormatOption.Value);
		}

		public bool SaveDateData(Dictionary<string, string> pData)
		{
			// DefaultValue is written only for the Custom style and removed otherwise, matching
			// what LoadData reads back. Always returns true.
			pData["Format"] = this.SelectedDateFormatOption.ToString();
			BSIColumnItemDate.BSIColumnItemDateDefaultStyle style = this.SelectedDefaultDateOption.Value.Style;
			pData["DefaultStyle"] = style.ToString();
			if (style == BSIColumnItemDate.BSIColumnItemDateDefaultStyle.Custom)
				pData["DefaultValue"] = BSIColumnItemDate.EncodeDate(this.CustomDate);
			else
				pData.Remove("DefaultValue");
			return true;
		}

		public void ReformatDateTextboxValue()
		{
			DateTime result;
			// Parsing uses the selected pattern with the invariant culture, and the typed text
			// must match the pattern exactly.
			if (DateTime.TryParseExact(this.CustomDisplayDate, this.SelectedDateFormatOption.Value, (IFormatProvider)CultureInfo.InvariantCulture, DateTimeStyles.None, out result))
			{
				this.CustomDate = result;
			}
			else
			{
				// On a parse failure the box falls back to today. Formatting and then reparsing
				// drops any parts the pattern lacks, so a day-month-year pattern yields midnight.
				string s = DateTime.Now.Date.ToString(this.SelectedDateFormatOption.Value, (IFormatProvider)CultureInfo.InvariantCulture);
				DateTime dateTime = DateTime.ParseExact(s, this.SelectedDateFormatOption.Value, (IFormatProvider)CultureInfo.InvariantCulture);
				this.CustomDate = dateTime;
				// The invariant text s is written after the CustomDate setter, replacing its
				// current-culture output. It is also refreshed when CustomDate did not change and
				// the setter returned early.
				this._customDisplayDate = s;
				this.RaisePropertyChanged("CustomDisplayDate");
			}
		}

		/// <summary>Gets common date/time formats in the current culture.</summary>
		/// <returns>Enumerable common date/time formats.</returns>
		private List<DropDownItem<string>> GetDateFormats()
		{
			// Union yields distinct values in first-seen order, so repeated patterns, including
			// any in the extra list, appear once. Culture patterns come first, then the localized
			// extras.
			return LocalizationUtil.CurrentLanguage.CultureInfo.DateTimeFormat.GetAllDateTimePatterns().Union<string>((IEnumerable<string>)new List<string>()
			{
				CoreLoc.Translated.StrMd,
				CoreLoc.Translated.StrMdyy,
				CoreLoc.Translated.StrMdyyyy,
				Core.Localization.CoreLoc.Regional.StrMMddyy,
				Core.Localization.CoreLoc.Regional.StrMMddyyyy,
				Core.Localization.CoreLoc.Regional.StrDMyy,
				Core.Localization.CoreLoc.Regional.StrDMyy,
				Core.Localization.CoreLoc.Regional.StrDMyyyy,
				Core.Localization.CoreLoc.Regional.StrDdMMyy,
				Core.Localization.CoreLoc.Regional.StrDdMMyyyy,
				Core.Localization.CoreLoc.Regional.StrMMyy,
				Core.Localization.CoreLoc.Regional.StrMMyyyy,
				Core.Localization.CoreLoc.Regional.StrDddMMMMDYyyy,
				Core.Localization.CoreLoc.Regional.StrDdddMMMMDYyyy,
				Core.Localization.CoreLoc.Regional.StrMMddyyyyHmmTt,
				CoreLoc.Translated.StrDdMMyyyyHHmm,
				Core.Localization.CoreLoc.Regional.StrYyyyM,
				Core.Localization.CoreLoc.Regional.StrYyyyMM,
				Core.Localization.CoreLoc.Regional.StrYyyyMd,
				Core.Localization.CoreLoc.Regional.StrYyyyMMdd,
				Core.Localization.CoreLoc.Regional.StrYyyyMMddTtHmm,
				Core.Localization.CoreLoc.Regional.StrYyyyMMddHHmm
			}).Select<string, DropDownItem<string>>((Func<string, DropDownItem<string>>)(str => new DropDownItem<string>(str))).ToList<DropDownItem<string>>();
		}
	}
}
