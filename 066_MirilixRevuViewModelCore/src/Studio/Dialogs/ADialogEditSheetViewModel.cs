/*
 * Drives an edit-properties dialog for one or more filing-cabinet sheets. The constructor copies
 * the sheets, loads the discipline list, finds which of discipline, issued date and revision all
 * sheets share, and seeds both the editable fields and the Initial* snapshot from them. The day,
 * month and year dropdowns each begin with a placeholder item whose value is -1. Changing month or
 * year recomputes how many days the day list offers, and every date change rebuilds Issued from
 * the three parts. On OK, GetUpdates asks the overridable TryCreateUpdateObject for a per-sheet
 * change object, and only sheets that differ are sent to the filing cabinet provider, with
 * _isUpdating blocking a second OK while that call is awaited.
 */
using Mirilix.Core.Analytics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Interfaces;
using Dependencies = Mirilix.Core.Utilities.Dependencies;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Studio.Client.SDK.Providers;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.Revu.ViewModel.Core.Studio.Dialogs
{
    public abstract class ADialogEditSheetViewModel : WindowViewModel
    {
        private readonly IFilingCabinetProvider _cabinetProvider;
        private readonly IServicesUpdater _servicesUpdater;
        /// <summary>
        /// Filled once in the constructor, ordered by each discipline's Position; stays empty when
        /// the provider returns null.
        /// </summary>
        private readonly List<DropDownItem<int>> _disciplineOptions = new List<DropDownItem<int>>();
        private IBBCommand _clearDateCommand;
        private DropDownItem<int> _selectedDiscipline;
        private bool _isDateCleared;
        private DateTimeOffset? _issued;
        /// <summary>
        /// True only when every selected sheet had no issued date, in which case a clear would
        /// remove nothing.
        /// </summary>
        private bool _issuedAllNull;
        private string _revision;

        protected readonly DrawingItemViewModel[] _selectedSheets;
        protected DropDownItem<int> _selectedDay;
        protected DropDownItem<int> _selectedMonth;
        protected DropDownItem<int> _selectedYear;
        /// <summary>
        /// Each list is built on first access per instance and begins with a placeholder item whose
        /// value is DEFAULT_DATEFIELD_VALUE.
        /// </summary>
        private readonly Lazy<IEnumerable<DropDownItem<int>>> _dayOptions = new Lazy<IEnumerable<DropDownItem<int>>>(CreateDayOptions);
        private readonly Lazy<IEnumerable<DropDownItem<int>>> _monthOptions = new Lazy<IEnumerable<DropDownItem<int>>>(CreateMonthOptions);
        private readonly Lazy<IEnumerable<DropDownItem<int>>> _yearOptions = new Lazy<IEnumerable<DropDownItem<int>>>(CreateYearOptions);
        /// <summary>
        /// Day count of the current month; -1 until the first ValidateSelectedDay runs, which makes
        /// DayOptions return the full 31-day list.
        /// </summary>
        private int _daysInMonth = DEFAULT_DATEFIELD_VALUE;
        private bool _isUpdating = false;

        private IAnalytics _analytics => Dependencies.UtilitiesFactory.Worker.GetAnalytics();

        /// <summary>
        /// Value of the placeholder dropdown items, meaning the part is not chosen.
        /// </summary>
        private const int DEFAULT_DATEFIELD_VALUE = -1;
        protected const int TITLE_MAXCHARS = 1024;
        protected const int NUMREV_MAXCHARS = 1024;

        protected ADialogEditSheetViewModel(IFilingCabinetProvider filingCabinetProvider, IServicesUpdater servicesUpdater, IEnumerable<DrawingItemViewModel> sheetVMs)
        {
            _cabinetProvider = filingCabinetProvider ?? throw new ArgumentNullException(nameof(filingCabinetProvider));
            _servicesUpdater = servicesUpdater ?? throw new ArgumentNullException(nameof(servicesUpdater));

            // Needs at least one sheet, because SetPreselectedValues calls First() and throws on
            // an empty sequence.
            _selectedSheets = sheetVMs.ToArray();
            var retrievedDisciplines = filingCabinetProvider.GetDisciplines();
            if (retrievedDisciplines != null)
            {
                foreach (var discipline in retrievedDisciplines.OrderBy(x => x.Position))
                {
                    _disciplineOptions.Add(new DropDownItem<int>(discipline.Id, LocalizedDisciplineTitleLookup.GetLocalizedDiscipline(discipline.Id, discipline.Title)));
                }
            }
            // The Initial* values must be captured after SetPreselectedValues so they hold the
            // shared values (or null for mixed) the user starts from; subclasses compare against
            // them when deciding whether OK is enabled.
            SetPreselectedValues();
            InitialDiscipline = _selectedDiscipline;
            InitialIssuedDate = _issued;
            InitialRevision = _revision;
            if (InitialIssuedDate != null)
            {
                // A date part with no matching option, such as a year before 1900, leaves the
                // field null, and the getters then fall back to the placeholder.
                _selectedDay = DayOptions.FirstOrDefault(d => d.Value == InitialIssuedDate.Value.Day);
                _selectedMonth = MonthOptions.FirstOrDefault(d => d.Value == InitialIssuedDate.Value.Month);
                _selectedYear = YearOptions.FirstOrDefault(d => d.Value == InitialIssuedDate.Value.Year);
            }
            else
            {
                _selectedDay = DayOptions.First();
                _selectedMonth = MonthOptions.First();
                _selectedYear = YearOptions.First();
            }
            _isUpdating = false;
            // _daysInMonth is still -1 here, so the day count always differs and the day list is
            // trimmed to the initial month.
            ValidateSelectedDay();
        }

        protected DropDownItem<int> InitialDiscipline { get; }

        protected DateTimeOffset? InitialIssuedDate { get; }

        protected string InitialRevision { get; }

        public IEnumerable<DropDownItem<int>> DisciplineOptions => _disciplineOptions;
        public override string Title => CoreLoc.Translated.StrEditProperties;
        public IEnumerable<DropDownItem<int>> YearOptions => _yearOptions.Value;
        public IEnumerable<DropDownItem<int>> MonthOptions => _monthOptions.Value;

        public IBBCommand ClearDateCommand => _clearDateCommand ?? (_clearDateCommand = new RelayCommand<object>(ClearDate));

        private void SetPreselectedValues()
        {
            // Every sheet is compared against the first one; the date is rebuilt at noon with a
            // zero offset so sheets issued on the same calendar day compare equal whatever their
            // time of day.
            int selectedDisciplineId = _selectedSheets.First().VersionInfo.DisciplineId;
            DateTimeOffset? selectedIssuedDate = UtcNoonOffset(_selectedSheets.First().VersionInfo.IssuedUtc);
            string selectedRevision = _selectedSheets.First().VersionInfo.Revision ?? string.Empty;

            int i = 0;
            bool sameDiscipline = true;
            bool sameIssuedDate = true;
            bool sameRevision = true;

            // Stops early once all three fields are known to differ; index 0 compares the first
            // sheet with itself and always matches.
            while (i < _selectedSheets.Length && (sameDiscipline || sameIssuedDate || sameRevision))
            {
                if (sameDiscipline)
                {
                    sameDiscipline = selectedDisciplineId == _selectedSheets[i].VersionInfo.DisciplineId;
                }
                if (sameIssuedDate)
                {
                    sameIssuedDate = selectedIssuedDate == UtcNoonOffset(_selectedSheets[i].VersionInfo.IssuedUtc);
                }
                if (sameRevision)
                {
                    sameRevision = string.Equals(selectedRevision, _selectedSheets[i].VersionInfo.Revision ?? string.Empty);
                }
                i++;
            }
            // Mixed values become null, which TryCreateUpdateObject treats as leaving each sheet
            // as it is; a shared discipline id missing from the options also gives null. Example:
            // disciplines 3, 3, 5 give null, while revisions "A", "A", "A" give "A".
            _selectedDiscipline = sameDiscipline ? _disciplineOptions.FirstOrDefault(x => (x.Value == selectedDisciplineId)) : null;
            _issued = sameIssuedDate ? selectedIssuedDate : null;
            _issuedAllNull = sameIssuedDate && selectedIssuedDate == null;
            _revision = sameRevision ? selectedRevision : null;
        }

        public DropDownItem<int> SelectedDiscipline
        {
            get { return _selectedDiscipline; }
            set
            {
                if (_selectedDiscipline != value)
                {
                    _selectedDiscipline = value;
                    RaisePropertyChanged(nameof(SelectedDiscipline));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string Revision
        {
            get { return _revision; }
            set
            {
                if (_revision != value)
                {
                    // Input longer than NUMREV_MAXCHARS is cut to its first 1024 characters; null
                    // stays null and means the revision is left untouched.
                    _revision = value?.Substring(0, Math.Min(value.Length, NUMREV_MAXCHARS));
                    RaisePropertyChanged(nameof(Revision));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public IEnumerable<DropDownItem<int>> DayOptions
        {
            get
            {
                // Take(_daysInMonth + 1) keeps the placeholder plus days 1 to N; for April N is
                // 30, giving 31 items.
                if (_daysInMonth > 0)
                {
                    return _dayOptions.Value.Take(_daysInMonth + 1).ToList();
                }
                return _dayOptions.Value;
            }
        }

        public DropDownItem<int> SelectedDay
        {
            // A null selection reads as the placeholder, so callers never get null.
            get { return _selectedDay ?? DayOptions.First(); }
            set
            {
                if (_selectedDay != value)
                {
                    _selectedDay = value;
                    RaisePropertyChanged(nameof(SelectedDay));
                    ValidateIssuedDate();
                }
            }
        }

        public DropDownItem<int> SelectedMonth
        {
            get { return _selectedMonth ?? MonthOptions.First(); }
            set
            {
                if (_selectedMonth != value)
                {
                    _selectedMonth = value;
                    RaisePropertyChanged(nameof(SelectedMonth));
                    ValidateSelectedDay();
                    ValidateIssuedDate();
                }
            }
        }

        public DropDownItem<int> SelectedYear
        {
            get { return _selectedYear ?? YearOptions.First(); }
            set
            {
                if (_selectedYear != value)
                {
                    _selectedYear = value;
                    RaisePropertyChanged(nameof(SelectedYear));
                    ValidateSelectedDay();
                    ValidateIssuedDate();
                }
            }
        }

        /// <summary>
        /// Uses year 2016 when no year is chosen, so February without a year allows 29 days; with
        /// no month chosen it allows 31. Example: day 31 selected, then June chosen, shrinks the
        /// list to 30 items and moves the selection to 30, which re-enters ValidateIssuedDate
        /// through the SelectedDay setter.
        /// </summary>
        private void ValidateSelectedDay()
        {
            int year = DropDownsAllHaveValues(SelectedYear) ? SelectedYear.Value : 2016;
            int daysOfMonth = DropDownsAllHaveValues(SelectedMonth) ? DateTime.DaysInMonth(year, SelectedMonth.Value) : 31;

            if (daysOfMonth != _daysInMonth)
            {
                _daysInMonth = daysOfMonth;
                DropDownItem<int> tempDay = SelectedDay;
                RaisePropertyChanged(nameof(DayOptions));
                // The placeholder (-1) is never greater than the day count, so an unset day stays
                // unset.
                SelectedDay = (tempDay.Value > _daysInMonth) ? DayOptions.Last() : tempDay;
            }
        }

        /// <summary>
        /// Issued is set only when all three parts are chosen, and any placeholder leaves it null;
        /// choosing even one part cancels a pending clear.
        /// </summary>
        private void ValidateIssuedDate()
        {
            if (DropDownsAllHaveValues(SelectedYear, SelectedMonth, SelectedDay))
            {
                Issued = UtcNoonOffset(SelectedYear.Value, SelectedMonth.Value, SelectedDay.Value);
                // UtcNoonOffset returns null for a combination DateTimeOffset rejects; the whole
                // date is then reset to placeholders.
                if (!Issued.HasValue)
                {
                    ClearDate(null);
                }
            }
            else
            {
                Issued = null;
            }
            if (DropDownsAllHaveValues(SelectedYear) || DropDownsAllHaveValues(SelectedMonth) || DropDownsAllHaveValues(SelectedDay))
            {
                IsDateCleared = false;
            }
        }

        /// <summary>
        /// A clear only counts when at least one selected sheet has a date to remove.
        /// </summary>
        public bool WillClearDate => IsDateCleared && !_issuedAllNull;

        /// <summary>
        /// IsDateCleared must be set last: each setter above calls ValidateIssuedDate, which resets
        /// IsDateCleared to false while any part still holds a value.
        /// </summary>
        private void ClearDate(object arg)
        {
            SelectedMonth = MonthOptions.First();
            SelectedDay = DayOptions.First();
            SelectedYear = YearOptions.First();
            IsDateCleared = true;
        }

        private bool IsDateCleared
        {
            get { return _isDateCleared; }
            set
            {
                if (_isDateCleared != value)
                {
                    _isDateCleared = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Protected so subclasses can read it for their OK check; holds the noon, zero-offset date
        /// or null.
        /// </summary>
        protected DateTimeOffset? Issued
        {
            get { return _issued; }
            set
            {
                if (_issued != value)
                {
                    _issued = value;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Sheets needing no change are left out, so an empty list means there is nothing to save.
        /// </summary>
        public List<UpdateSheetVersionInfoObject> GetUpdates()
        {
            var updates = new List<UpdateSheetVersionInfoObject>();
            foreach (var item in _selectedSheets)
            {
                if (TryCreateUpdateObject(item, out var update))
                {
                    updates.Add(update);
                }
            }
            return updates;
        }

        /// <summary>
        /// The update object is created on the first changed field, so one object per sheet carries
        /// all of its changes; when nothing differs the method returns false with a null update.
        /// </summary>
        protected virtual bool TryCreateUpdateObject(DrawingItemViewModel item, out UpdateSheetVersionInfoObject update)
        {
            update = null;
            // A null Revision means mixed and untouched; changing between null and empty is not
            // treated as a change.
            if (Revision != null && Revision != item.VersionInfo.Revision && !AllNullOrEmpty(Revision, item.VersionInfo.Revision))
            {
                (update ?? (update = new UpdateSheetVersionInfoObject(item.VersionInfo))).Revision = Revision;
            }
            // A null selection means the sheets had mixed disciplines and none was picked, so the
            // discipline is left alone.
            if (SelectedDiscipline != null && SelectedDiscipline.Value != item.VersionInfo.DisciplineId)
            {
                (update ?? (update = new UpdateSheetVersionInfoObject(item.VersionInfo))).DisciplineId = SelectedDiscipline.Value;
            }
            // The date is written when it differs by calendar day, or written as null (Issued is
            // null after a clear) when clearing and the sheet has a date; Issued?.Date drops the
            // time and offset.
            if ((Issued != null && Issued != UtcNoonOffset(item.VersionInfo.IssuedUtc))
                || (WillClearDate && item.VersionInfo.IssuedUtc != null))
            {
                (update ?? (update = new UpdateSheetVersionInfoObject(item.VersionInfo))).Issued = Issued?.Date;
            }
            return update != null;
        }

        protected override void OnCancelExecute(object arg)
        {
            // Tracks the number of selected sheets before the base cancel handling.
            _analytics.EventTrack(AnalyticsCategory.FilingCabinet, "EditMetaCancel", _selectedSheets.Length);
            base.OnCancelExecute(arg);
        }

        /// <summary>
        /// async void: the provider call finishes after this method has returned to the command, so
        /// _isUpdating and the CanExecute refresh keep OK disabled until the finally block runs.
        /// </summary>
        protected override async void OnOkExecute(object arg)
        {
            if (_isUpdating)
            {
                return;
            }
            List<UpdateSheetVersionInfoDto> updates = GetUpdates().Select(update => update.Dto).ToList();
            // With no changes nothing is sent and base.OnOkExecute is not called; only the
            // no-change event is tracked.
            if (updates.Any())
            {
                try
                {
                    _isUpdating = true;
                    OkCommand.RaiseCanExecuteChanged();
                    var analytStart = DateTime.UtcNow;
                    // WillClearDate is passed along with the updates; a true result requests a
                    // services update and runs base.OnOkExecute, a false one shows an error alert.
                    if (await _cabinetProvider.EditSheetVersionMetaData(updates, WillClearDate))
                    {
                        _servicesUpdater.RequestUpdate(this);
                        base.OnOkExecute(arg);
                        // Success tracks the sheet count, then the milliseconds elapsed since the
                        // call began.
                        _analytics.EventTrack(AnalyticsCategory.FilingCabinet, "EditMetaOkSuccess", _selectedSheets.Length);
                        _analytics.EventTrack(AnalyticsCategory.FilingCabinet, "EditMetaOkSuccessTime", (int)(DateTime.UtcNow - analytStart).TotalMilliseconds);
                    }
                    else
                    {
                        _analytics.EventTrack(AnalyticsCategory.FilingCabinet, "EditMetaOkFail", _selectedSheets.Length);
                        _analytics.EventTrack(AnalyticsCategory.FilingCabinet, "EditMetaOkFailTime", (int)(DateTime.UtcNow - analytStart).TotalMilliseconds);
                        DialogService.ShowAlert(CoreLoc.Translated.StrEditProperties, CoreLoc.Translated.StrUnableToEditDrawingProperties, AlertButtons.Ok, AlertIcons.Error);
                    }
                }
                catch (Exception)
                {
                    // An exception shows the same alert as a false result but tracks no analytics
                    // event.
                    DialogService.ShowAlert(CoreLoc.Translated.StrEditProperties, CoreLoc.Translated.StrUnableToEditDrawingProperties, AlertButtons.Ok, AlertIcons.Error);
                }
                finally
                {
                    // Runs on every path through the try, so OK becomes available again.
                    _isUpdating = false;
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
            else
            {
                _analytics.EventTrack(AnalyticsCategory.FilingCabinet, "EditMetaOkNoChange", _selectedSheets.Length);
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            return !_isUpdating;
        }

        protected bool AllNullOrEmpty(params string[] strings)
        {
            return strings.All(string.IsNullOrEmpty);
        }

        private bool DropDownsAllHaveValues(params DropDownItem<int>[] items)
        {
            // A null item counts as the placeholder and makes the result false.
            return items.All(x => (x?.Value ?? DEFAULT_DATEFIELD_VALUE) != DEFAULT_DATEFIELD_VALUE);
        }

        /// <summary>
        /// Keeps the value's own year, month and day, with no conversion to UTC first, and drops
        /// its time.
        /// </summary>
        private DateTimeOffset? UtcNoonOffset(DateTimeOffset? pOffset)
        {
            if (pOffset == null)
            {
                return null;
            }
            return UtcNoonOffset(pOffset.Value.Year, pOffset.Value.Month, pOffset.Value.Day);
        }

        /// <summary>
        /// Out-of-range parts, such as day 30 of February, return null instead of throwing.
        /// </summary>
        private DateTimeOffset? UtcNoonOffset(int pYear, int pMonth, int pDay)
        {
            try
            {
                return new DateTimeOffset(pYear, pMonth, pDay, 12, 0, 0, default);
            }
            catch (ArgumentOutOfRangeException)
            {
                return null;
            }
        }

        /// <summary>
        /// 32 items: the placeholder followed by 1 to 31; DayOptions trims the end for shorter
        /// months.
        /// </summary>
        private static IEnumerable<DropDownItem<int>> CreateDayOptions()
        {
            return new[] { new DropDownItem<int>(DEFAULT_DATEFIELD_VALUE, CoreLoc.Translated.StrDay1) }
                .Concat(Enumerable.Range(1, 31).Select(i => new DropDownItem<int>(i, i.ToString())))
                .ToList();
        }

        private static IEnumerable<DropDownItem<int>> CreateMonthOptions()
        {
            return new[]
            {
                new DropDownItem<int>(DEFAULT_DATEFIELD_VALUE, CoreLoc.Translated.StrMonth),
                new DropDownItem<int>(1, CoreLoc.Translated.StrJanuary),
                new DropDownItem<int>(2, CoreLoc.Translated.StrFebruary),
                new DropDownItem<int>(3, CoreLoc.Translated.StrMarch),
                new DropDownItem<int>(4, CoreLoc.Translated.StrApril),
                new DropDownItem<int>(5, CoreLoc.Translated.StrMay),
                new DropDownItem<int>(6, CoreLoc.Translated.StrJune),
                new DropDownItem<int>(7, CoreLoc.Translated.StrJuly),
                new DropDownItem<int>(8, CoreLoc.Translated.StrAugust),
                new DropDownItem<int>(9, CoreLoc.Translated.StrSeptember),
                new DropDownItem<int>(10, CoreLoc.Translated.StrOctober),
                new DropDownItem<int>(11, CoreLoc.Translated.StrNovember),
                new DropDownItem<int>(12, CoreLoc.Translated.StrDecember),
            };
        }

        /// <summary>
        /// Range(1900, currentYear - 1899) yields 1900 through the current year inclusive, reversed
        /// so the newest year follows the placeholder.
        /// </summary>
        private static IEnumerable<DropDownItem<int>> CreateYearOptions()
        {
            return new[] { new DropDownItem<int>(DEFAULT_DATEFIELD_VALUE, CoreLoc.Translated.StrYear) }
                .Concat(
                    Enumerable.Range(1900, DateTime.Today.Year - 1899)
                        .Reverse()
                        .Select(i => new DropDownItem<int>(i, i.ToString()))
                )
                .ToList();
        }
    }
}
