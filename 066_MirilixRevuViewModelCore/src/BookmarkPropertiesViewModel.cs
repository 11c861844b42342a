/*
 * Holds the title, color, bold and italic values for a bookmark or flag properties window. For
 * each value it also keeps a flag saying whether that value applies to every edited item. The
 * builder fills these in one of two ways. From a single flag, every value counts as set, and
 * defaults may be saved when the flag has no markup. From several bookmarks, a value counts as set
 * only when all items agree. Any real change through a setter later marks that attribute as set,
 * and for a flag SetAsDefaultCommand copies the current color and font style into the shared flag
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;

using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core
{
    public class BookmarkPropertiesViewModel : WindowViewModel, IBookmarkPropertiesViewModel
    {
        private string _bookmarkTitle;
        private BBColor _color;
        private bool _isBold;
        private bool _isItalic;
        /// <summary>
        /// Null when the view model is built from bookmarks, and Title then picks the bookmark
        /// caption instead of the flag caption.
        /// </summary>
        private readonly IFlagSettings _flagSettings;

        public ICommand SetAsDefaultCommand { get; }

        public BookmarkPropertiesViewModel(string pBookmarkTitle, BBColor pColor, bool pIsBold, bool pIsItalic, bool pIsTitleSet, bool pIsColorSet, bool pAreFlagsSet, bool pCanSetAsDefault, IFlagSettings pFlagSettings)
        {
            _bookmarkTitle = pBookmarkTitle;
            _color = pColor;
            _isBold = pIsBold;
            _isItalic = pIsItalic;
            _flagSettings = pFlagSettings;

            IsTitleSet = pIsTitleSet;
            IsColorSet = pIsColorSet;
            AreFlagsSet = pAreFlagsSet;
            CanSetAsDefault = pCanSetAsDefault;
            // The action rechecks CanSetAsDefault and the second delegate returns it as well, so
            // settings are written only when the builder allowed it. The bookmark overload passes
            // false together with null settings, so that path never touches _flagSettings.
            SetAsDefaultCommand = new RelayCommand<object>(args =>
            {
                if(CanSetAsDefault)
                {
                    _flagSettings.FlagsColor = _color.ToArgb();
                    // Bold and italic are stored as one combined font style value, not as two
                    // separate settings.
                    _flagSettings.FlagsFontStyle = OutlineItemFlagEnuHelper.BuildFlags(_isBold, _isItalic);
                }
            },
            args => CanSetAsDefault);
        }

        #region IBookmarkPropertiesViewModel

        public bool IsColorSet { get; private set; }
        public bool IsTitleSet { get; private set; }
        public bool AreFlagsSet { get; private set; }
        /// <summary>
        /// Fixed at construction, unlike the three Is*Set flags, which the setters can turn on.
        /// </summary>
        public bool CanSetAsDefault { get; }

        public string BookmarkTitle
        {
            get
            {
                return _bookmarkTitle;
            }
            set
            {
                // String.Equals compares ordinally and accepts null, so assigning the same title
                // again leaves IsTitleSet unchanged and raises no notification.
                if(String.Equals(value, _bookmarkTitle))
                    return;

                _bookmarkTitle = value;
                // A real edit means this title now applies to all items, even if they had
                // different titles when the view model was built.
                IsTitleSet = true;
                RaisePropertyChanged("BookmarkTitle");
            }
        }

        public BBColor Color
        {
            get
            {
                return _color;
            }
            set
            {
                if(value == _color)
                    return;

                _color = value;
                IsColorSet = true;
                RaisePropertyChanged("Color");
            }
        }

        public bool IsBold
        {
            get
            {
                return _isBold;
            }
            set
            {
                if(value == _isBold)
                    return;

                _isBold = value;
                // Bold and italic share one flag value, so changing either one marks the whole
                // font style as set.
                AreFlagsSet = true;
                RaisePropertyChanged("IsBold");
            }
        }

        public bool IsItalic
        {
            get
            {
                return _isItalic;
            }
            set
            {
                if(_isItalic == value)
                    return;

                _isItalic = value;
                AreFlagsSet = true;
                RaisePropertyChanged("IsItalic");
            }
        }

        #endregion

        public override string Title => _flagSettings != null ? CoreLoc.Translated.StrFlagProperties : CoreLoc.Translated.StrBookmarkProperties;
    }

    public static class BookmarkPropertiesViewModelBuilder
    {
        public static IBookmarkPropertiesViewModel BuildBookmarkPropertiesViewModel(IFlagVisual pFlag, bool pFlagHasMarkup, IFlagSettings pFlagSettings)
        {
            var color = pFlag.Color;
            var title = pFlag.Title; // There isn't any logic for determining if the title was "set" since there is only one bookmark that can be renamed at a time
            var flags = pFlag.FontStyle;
            bool isBold, isItalic;
            BuildFontStateFromFlags(flags, out isBold, out isItalic);
            // A single flag always has known values, so all three set flags are true; saving as
            // default is allowed only when the flag has no markup.
            return new BookmarkPropertiesViewModel(title, color, isBold, isItalic, true, true, true, !pFlagHasMarkup, pFlagSettings);
        }

        public static IBookmarkPropertiesViewModel BuildBookmarkPropertiesViewModel(IEnumerable<IBookmarkVisual> pOutlineItems)
        {
            // Reuses the list when the input already is one and otherwise materializes it once,
            // because each of the three helpers below enumerates the sequence separately.
            var outlineItems = pOutlineItems as IList<IBookmarkVisual> ?? pOutlineItems.ToList();
            bool isColorSet, areFlagsSet, isTitleSet, isBold, isItalic;
            var color = GetBookmarkColor(outlineItems, out isColorSet);
            var flags = GetBookmarkFlags(outlineItems, out areFlagsSet);
            var title = GetBookmarkTitle(outlineItems, out isTitleSet);
            BuildFontStateFromFlags(flags, out isBold, out isItalic);
            return new BookmarkPropertiesViewModel(title, color, isBold, isItalic, isTitleSet, isColorSet, areFlagsSet, false, null);
        }

        private static void BuildFontStateFromFlags(OutlineItemFlagEnu pFlag, out bool pIsBold, out bool pIsItalic)
        {
            pIsBold = false;
            pIsItalic = false;

            // Matches exact values only: any value other than these three, such as Regular, leaves
            // both outputs false.
            switch(pFlag)
            {
                case OutlineItemFlagEnu.Bold:
                    pIsBold = true;
                    break;

                case OutlineItemFlagEnu.Italic:
                    pIsItalic = true;
                    break;

                case OutlineItemFlagEnu.ItalicBold:
                    pIsBold = true;
                    pIsItalic = true;
                    break;
            }
        }

        /// <summary>
        /// Returns the color shared by all items with pIsColorSet true, or Transparent with false
        /// when they differ or there are none; a null item color counts as Black. For example, Red,
        /// Red, Blue keeps Red for two items, then the ARGB mismatch resets to Transparent and
        /// stops.
        /// </summary>
        private static BBColor GetBookmarkColor(IEnumerable<IBookmarkVisual> pOutlineItems, out bool pIsColorSet)
        {
            pIsColorSet = false;

            var color = BBColor.Transparent;
            foreach(var item in pOutlineItems)
            {
                var itemColor = BBColor.Black;
                if(item.Color != null)
                {
                    itemColor = item.Color.Value;
                }

                if(!pIsColorSet)
                {
                    pIsColorSet = true;
                    color = itemColor;
                }
                else if(itemColor.ToArgb() != color.ToArgb()) // Equals doesn't work well between name colors and normal colors.  So we have to compare ARGB.
                {
                    pIsColorSet = false;
                    color = BBColor.Transparent;
                    break;
                }
            }

            return color;
        }

        /// <summary>
        /// Uses the same rule as the color: the shared flag value with true, or Regular with false
        /// when items differ or the input is empty.
        /// </summary>
        private static OutlineItemFlagEnu GetBookmarkFlags(IEnumerable<IBookmarkVisual> pOutlineItems, out bool pAreFlagsSet)
        {
            pAreFlagsSet = false;

            OutlineItemFlagEnu flags = OutlineItemFlagEnu.Regular;
            foreach(IBookmarkVisual item in pOutlineItems)
            {
                var itemFlags = item.Flags;

                if(!pAreFlagsSet)
                {
                    pAreFlagsSet = true;
                    flags = itemFlags;
                }
                else if(flags != itemFlags)
                {
                    pAreFlagsSet = false;
                    flags = OutlineItemFlagEnu.Regular;
                    break;
                }
            }

            return flags;
        }

        /// <summary>
        /// Returns the shared title, or an empty string with false when the titles disagree or the
        /// input is empty. The != comparison is ordinal and case-sensitive, so "Notes" and "notes"
        /// count as different.
        /// </summary>
        private static string GetBookmarkTitle(IEnumerable<IBookmarkVisual> pOutlineItems, out bool pIsTitleSet)
        {
            pIsTitleSet = false;

            var title = "";
            foreach(var item in pOutlineItems)
            {
                var itemTitle = item.Title;

                if(!pIsTitleSet)
                {
                    pIsTitleSet = true;
                    title = itemTitle;
                }
                else if(title != itemTitle)
                {
                    pIsTitleSet = false;
                    title = "";
                    break;
                }
            }

            return title;
        }
    }
}
