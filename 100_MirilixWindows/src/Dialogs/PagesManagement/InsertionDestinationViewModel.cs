using System;
using System.Collections.Generic;

using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// Where new pages go in a document: before or after the first page, the last page or a page
    /// the user names.
    /// </summary>
    public class InsertionDestinationViewModel : ViewModel
    {
        private readonly int _pageCount;
        private DropDownItem<InsertLocation> _selectedInsertLocation;
        private InsertRelativeTo _insertRelative;
        private int _customPage;
        private bool _showInsert = true;

        public InsertionDestinationViewModel(int pPageCount, int pActivePage, InsertLocation pLocation, InsertRelativeTo pRelative, bool pAlwaysInsert, bool pFullDocumentVisibility = true)
        {
            _pageCount = pPageCount;
            AlwaysInsert = pAlwaysInsert;
            FullDocumentVisibility = pFullDocumentVisibility;
            InsertLocations = new List<DropDownItem<InsertLocation>>
            {
                new DropDownItem<InsertLocation>(InsertLocation.Before, CoreLoc.Translated.StrBefore),
                new DropDownItem<InsertLocation>(InsertLocation.After, CoreLoc.Translated.StrAfter),
            };
            _selectedInsertLocation = InsertLocations.Find(item => item.Value == pLocation);
            _insertRelative = pRelative;
            _customPage = Math.Min(Math.Max(pActivePage + 1, 1), Math.Max(pPageCount, 1));
        }

        public bool AlwaysInsert { get; }

        public bool FullDocumentVisibility { get; }

        public int PageCount => _pageCount;

        /// <summary>
        /// Before, then After: callers store and restore the choice by its index in this list.
        /// </summary>
        public List<DropDownItem<InsertLocation>> InsertLocations { get; }

        public DropDownItem<InsertLocation> SelectedInsertLocation
        {
            get { return _selectedInsertLocation; }
            set
            {
                if (_selectedInsertLocation != value)
                {
                    _selectedInsertLocation = value;
                    RaisePropertyChanged(nameof(SelectedInsertLocation));
                }
            }
        }

        public InsertRelativeTo InsertRelative
        {
            get { return _insertRelative; }
            set
            {
                if (_insertRelative != value)
                {
                    _insertRelative = value;
                    RaisePropertyChanged(nameof(InsertRelative));
                }
            }
        }

        /// <summary>
        /// The page (from 1) a custom insertion is relative to, kept within the document.
        /// </summary>
        public int CustomPage
        {
            get { return _customPage; }
            set
            {
                int page = Math.Min(Math.Max(value, 1), Math.Max(_pageCount, 1));
                if (_customPage != page)
                {
                    _customPage = page;
                    RaisePropertyChanged(nameof(CustomPage));
                }
            }
        }

        public bool ShowInsert
        {
            get { return _showInsert; }
            set
            {
                if (_showInsert != value)
                {
                    _showInsert = value;
                    RaisePropertyChanged(nameof(ShowInsert));
                }
            }
        }

        /// <summary>
        /// The index the new pages take: the index of the page they are relative to, one more
        /// when they go after it.
        /// </summary>
        public int GetTargetPage()
        {
            int relativeIndex;
            switch (_insertRelative)
            {
                case InsertRelativeTo.First:
                    relativeIndex = 0;
                    break;
                case InsertRelativeTo.Last:
                    relativeIndex = Math.Max(_pageCount - 1, 0);
                    break;
                default:
                    relativeIndex = _customPage - 1;
                    break;
            }

            bool after = _selectedInsertLocation == null || _selectedInsertLocation.Value == InsertLocation.After;
            return (after && _pageCount > 0) ? relativeIndex + 1 : relativeIndex;
        }
    }
}
