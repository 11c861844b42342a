/*
 * Holds the settings for a date-type custom column and builds a CustomColumnDate from them: a date
 * format chosen from a fixed list of localized patterns, a default-value style and a custom date.
 * A live preview renders CustomDate with the current format, so Format and CustomDate both raise
 * change notices for it, and DefaultStyle raises one for IsCustomStyle.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.CustomColumns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.MarkupColumns.CustomColumns
{
    public class CreateCustomColumnDateViewModel : ViewModel, ICustomColumnViewModel
    {
        /// <summary>
        /// Localized format patterns in the order the picker lists them; built for each instance
        /// from CoreLoc, mixing Translated and Regional strings.
        /// </summary>
        private readonly List<string> _formatOptions = new List<string>
            {
                CoreLoc.Translated.StrMd,
                CoreLoc.Translated.StrMdyy,
                CoreLoc.Translated.StrMdyyyy,
                CoreLoc.Regional.StrMMddyy,
                CoreLoc.Regional.StrMMddyyyy,
                CoreLoc.Regional.StrDMyy,
                CoreLoc.Regional.StrDMyyyy,
                CoreLoc.Regional.StrDdMMyy,
                CoreLoc.Regional.StrDdMMyyyy,
                CoreLoc.Regional.StrMMyy,
                CoreLoc.Regional.StrMMyyyy,
                CoreLoc.Regional.StrDddMMMMDYyyy,
                CoreLoc.Regional.StrDdddMMMMDYyyy,
                CoreLoc.Regional.StrMMddyyyyHmmTt,
                CoreLoc.Translated.StrDdMMyyyyHHmm,
                CoreLoc.Regional.StrYyyyM,
                CoreLoc.Regional.StrYyyyMM,
                CoreLoc.Regional.StrYyyyMd,
                CoreLoc.Regional.StrYyyyMMdd,
                CoreLoc.Regional.StrYyyyMMddTtHmm,
                CoreLoc.Regional.StrYyyyMMddHHmm
        };

        public List<string> FormatOptions => _formatOptions;

        private string _format;
        public string Format
        {
            get => _format;
            set
            {
                // Only a real change notifies; CustomDatePreview is refreshed as well because it
                // is computed from Format.
                if (_format != value)
                {
                    _format = value;
                    RaisePropertyChanged(nameof(Format));
                    RaisePropertyChanged(nameof(CustomDatePreview));
                }
            }
        }

        /// <summary>
        /// Static, so the ToUIString labels are read once, when the type is first used, and then
        /// kept; it offers three of the styles.
        /// </summary>
        private static readonly IEnumerable<DropDownItem<CustomColumnDate.DefaultStyle>> _defaultStyleOptions = new[]
        {
            new DropDownItem<CustomColumnDate.DefaultStyle>(
                CustomColumnDate.DefaultStyle.Current,
                CustomColumnDate.DefaultStyle.Current.ToUIString()),

            new DropDownItem<CustomColumnDate.DefaultStyle>(
                CustomColumnDate.DefaultStyle.DateCreated,
                CustomColumnDate.DefaultStyle.DateCreated.ToUIString()),

            new DropDownItem<CustomColumnDate.DefaultStyle>(
                CustomColumnDate.DefaultStyle.Custom,
                CustomColumnDate.DefaultStyle.Custom.ToUIString()),
        };

        public IEnumerable<DropDownItem<CustomColumnDate.DefaultStyle>> DefaultStyleOptions
           => _defaultStyleOptions;

        /// <summary>
        /// Every value of the enum via Enum.GetValues, independent of the three-item list above.
        /// </summary>
        public IEnumerable<CustomColumnDate.DefaultStyle> DefaultStyleOptionsEnumerable =>
            Enum.GetValues(typeof(CustomColumnDate.DefaultStyle)).Cast<CustomColumnDate.DefaultStyle>();

        public bool IsCustomStyle => _defaultStyle == CustomColumnDate.DefaultStyle.Custom;

        private CustomColumnDate.DefaultStyle _defaultStyle;
        public CustomColumnDate.DefaultStyle DefaultStyle
        {
            get => _defaultStyle;
            set
            {
                if (_defaultStyle != value)
                {
                    _defaultStyle = value;
                    RaisePropertyChanged(nameof(DefaultStyle));
                    RaisePropertyChanged(nameof(IsCustomStyle));
                }
            }
        }
        
        /// <summary>
        /// Builds a composite format from Format: with yyyy-MM-dd the string becomes {0:yyyy-MM-dd}
        /// and renders year-month-day; a brace inside Format can make string.Format throw a
        /// FormatException.
        /// </summary>
        public string CustomDatePreview =>
            string.Format("{0:" + Format + "}", CustomDate);

        private DateTime _customDate;
        public DateTime CustomDate
        {
            get => _customDate;
            // No equality check here: every assignment notifies, the preview included.
            set
            {
                _customDate = value;
                RaisePropertyChanged(nameof(CustomDate));
                RaisePropertyChanged(nameof(CustomDatePreview));
            }
        }

        /// <summary>
        /// A new column starts with the regional MMddyy pattern, the Current style and the present
        /// time.
        /// </summary>
        public CreateCustomColumnDateViewModel()
        {
            Format = CoreLoc.Regional.StrMMddyy;
            DefaultStyle = CustomColumnDate.DefaultStyle.Current;
            CustomDate = DateTime.Now;
        }

        /// <summary>
        /// Editing takes the column's format, selected style and custom date.
        /// </summary>
        public CreateCustomColumnDateViewModel( CustomColumnDate pColumn )
        {
            Format = pColumn.Format;
            DefaultStyle = pColumn.SelectedDefaultStyle;
            CustomDate = pColumn.CustomDate;
        }

        #region Public Methods

        /// <summary>
        /// Passes Format, DefaultStyle and CustomDate as they currently stand.
        /// </summary>
        public ICustomColumn CreateCustomColumn(string pName, int pDisplayOrder, ColumnLoadStatus pLoadStatus = ColumnLoadStatus.LockedIn, int pOriginalIndex = -1)
        {
            return new CustomColumnDate(pName, pDisplayOrder, pLoadStatus, pOriginalIndex, Format, DefaultStyle, CustomDate);
        }

        /// <summary>
        /// Always valid; date columns run no check here.
        /// </summary>
        public bool IsValidData()
        {
            return true;
        }

        public override string ToString()
        {
            return CoreLoc.Translated.StrDate_2;
        }
        #endregion

    }
}
