/*
 * Backs a preference panel for sorting page sets and handling revisions. The constructor loads
 * stored values from WinPreferences.Keg into bindable properties, and UpdateSettings copies them
 * back. Some setters rerun private update methods that lock, unlock or force dependent options.
 * The sort mode and tag sorting decide which field revisions stack by. The revision filter gates
 * the revision actions, markup copying and stamping, and CopyMarkups gates flattening and
 * unflattening. Because these updates cascade, the order of assignments in LoadSettings decides
 * which values win.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Tabs.PageSet;
using static Mirilix.Framework.Tabs.PageSet.PageSetBEXFile;
using System.Linq;
using System.Windows;
using Mirilix.Framework.Dependencies;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
  public class PreferencePanelSetsSortingViewModel : WindowViewModel
  {
    /// <summary>
    /// These option lists are static, so every instance shares them, and their label text is read
    /// once, when the type is initialized. LoadSettings finds entries with Single, so each stored
    /// preference value must appear exactly once in its list; otherwise Single throws
    /// InvalidOperationException.
    /// </summary>
    private static readonly IEnumerable<DropDownItem<PageSortBy>> _sortBy = new List<DropDownItem<PageSortBy>>
    {
      new DropDownItem<PageSortBy>(PageSortBy.PageLabelOnly, CoreLoc.Translated.StrPageLabelOnly),
      new DropDownItem<PageSortBy>(PageSortBy.FileNamePageLabel, CoreLoc.Translated.StrFileNamePageLabel),
      new DropDownItem<PageSortBy>(PageSortBy.FileNamePageIndex, CoreLoc.Translated.StrFileNamePageIndex)
    };

    private static readonly IEnumerable<DropDownItem<PageSortType>> _sortOrder = new List<DropDownItem<PageSortType>>
    {
      new DropDownItem<PageSortType>(PageSortType.AlphaNumericDescending, CoreLoc.Translated.StrAlphabeticDescending),
      new DropDownItem<PageSortType>(PageSortType.AlphaNumericAscending, CoreLoc.Translated.StrAlphabeticAscending),
      new DropDownItem<PageSortType>(PageSortType.NumericDescending, CoreLoc.Translated.StrAlphanumericDescending),
      new DropDownItem<PageSortType>(PageSortType.NumericAscending, CoreLoc.Translated.StrAlphanumericAscending)
    };

    private static readonly IEnumerable<DropDownItem<RevisionFilter>> _revisionFilter = new List<DropDownItem<RevisionFilter>>
    {
      new DropDownItem<RevisionFilter>(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Auto, CoreLoc.Translated.StrAuto),
      new DropDownItem<RevisionFilter>(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Wildcard, CoreLoc.Translated.StrWildcard),
      new DropDownItem<RevisionFilter>(Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Off, CoreLoc.Translated.StrOff)
    };

    private static readonly IEnumerable<DropDownItem<AddendumFieldType>> _stackRevisionsBy = new List<DropDownItem<AddendumFieldType>>
    {
      new DropDownItem<AddendumFieldType>(AddendumFieldType.FileName, CoreLoc.Translated.StrFileName),
      new DropDownItem<AddendumFieldType>(AddendumFieldType.PageLabel, CoreLoc.Translated.StrPageLabel),
      new DropDownItem<AddendumFieldType>(AddendumFieldType.SheetNumberRevisionNumber, CoreLoc.Translated.StrSheetNumberRevisionNumber),
    };

    private static readonly IEnumerable<DropDownItem<PreviousRevisionAction>> _previousRevisions = new List<DropDownItem<PreviousRevisionAction>>
    {
      new DropDownItem<PreviousRevisionAction>(PreviousRevisionAction.Default, CoreLoc.Translated.Strnone),
      new DropDownItem<PreviousRevisionAction>(PreviousRevisionAction.Hide, CoreLoc.Translated.StrFeatureHide),
      new DropDownItem<PreviousRevisionAction>(PreviousRevisionAction.GrayOut, CoreLoc.Translated.StrGrayOut),
      new DropDownItem<PreviousRevisionAction>(PreviousRevisionAction.CrossOut, CoreLoc.Translated.StrCrossOut),
      new DropDownItem<PreviousRevisionAction>(PreviousRevisionAction.Show, CoreLoc.Translated.StrFeatureShow)
    };

    private static readonly IEnumerable<DropDownItem<AddendumAction>> _currentRevisions = new List<DropDownItem<AddendumAction>>
    {
      new DropDownItem<AddendumAction>(AddendumAction.Default, CoreLoc.Translated.Strnone),
      new DropDownItem<AddendumAction>(AddendumAction.Highlight, CoreLoc.Translated.StrHighlight),
      new DropDownItem<AddendumAction>(AddendumAction.Stack, CoreLoc.Translated.StrStack)
    };

    #region ViewModel Props
    /// <summary>
    /// The fields ending in Enabled are derived state. They are written only through private
    /// setters, from the update methods below.
    /// </summary>
    private bool _sortByTag;
    private bool _copyMarkups;

    private bool _unflattenMarkups;
    private bool _flattenMarkups;

    private bool _stackRevisionsEnabled;
    private bool _wildcardEnabled;
    private bool _previousRevisionsEnabled;
    private bool _currentRevisionsEnabled;
    private bool _copyMarkupsEnabled;
    private bool _unflattenMarkupsEnabled;
    private bool _flattenMarkupsEnabled;
    private bool _stampPreviousEnabled;
    private DropDownItem<PageSortBy> _selectedSortBy;
    private DropDownItem<RevisionFilter> _selectedRevisionFilter;
    private DropDownItem<AddendumFieldType> _selectedStackRevisionsBy;

    public string Wildcard { get; set; }
    /// <summary>
    /// Assigns and then reruns the tag rule every time, even when the value is unchanged. It raises
    /// no notification for SortByTag itself; the view sees the change through StackRevisionsEnabled
    /// and SelectedStackRevisionsBy.
    /// </summary>
    public bool SortByTag
    {
      get { return _sortByTag; }
      set
      {
        _sortByTag = value;
        UpdateAfterSortByTagChanged();
      }
    }

    public bool StackMultiPageDocuments { get; set; }

    /// <summary>
    /// Reruns the markup rule on every assignment. Turning it off also clears UnflattenMarkups and
    /// FlattenMarkups.
    /// </summary>
    public bool CopyMarkups
    {
      get { return _copyMarkups; }
      set
      {
        _copyMarkups = value;
        UpdateAfterCopyMarkupsChanged();
      }
    }

    /// <summary>
    /// This setter does not check CopyMarkups, so a value assigned while CopyMarkups is false is
    /// kept until CopyMarkups is next set to false.
    /// </summary>
    public bool UnflattenMarkups
    {
        get { return _unflattenMarkups; }
        set
        {
            if (_unflattenMarkups != value)
            {
                _unflattenMarkups = value;
                RaisePropertyChanged(nameof(UnflattenMarkups));
            }
        }
    }

    public bool FlattenMarkups
    {
        get { return _flattenMarkups; }
        set
        {
            if (_flattenMarkups != value)
            {
                _flattenMarkups = value;
                RaisePropertyChanged(nameof(FlattenMarkups));
            }
        }
    }
    public bool StampPrevious { get; set; }

    /// <summary>
    /// This flag is false while tag sorting is on or while the sort mode forces the stack field.
    /// </summary>
    public bool StackRevisionsEnabled
    {
      get { return _stackRevisionsEnabled; }
      private set
      {
	      if (_stackRevisionsEnabled != value)
	      {
		      _stackRevisionsEnabled = value;
		      RaisePropertyChanged(nameof(StackRevisionsEnabled));
	      }
      }
    }

    public bool WildcardEnabled
    {
      get
      {
	      return _wildcardEnabled;
      }
      private set
      {
	      if (_wildcardEnabled != value)
	      {
		      _wildcardEnabled = value;
		      RaisePropertyChanged(nameof(WildcardEnabled));
	      }
      }
    }

    public bool PreviousRevisionsEnabled
    {
      get { return _previousRevisionsEnabled; }
      private set
      {
	      if (_previousRevisionsEnabled != value)
	      {
		      _previousRevisionsEnabled = value;
		      RaisePropertyChanged(nameof(PreviousRevisionsEnabled));
	      }
      }
    }

    public bool CurrentRevisionsEnabled
    {
      get { return _currentRevisionsEnabled; }
      private set
      {
	      if (_currentRevisionsEnabled != value)
	      {
		      _currentRevisionsEnabled = value;
		      RaisePropertyChanged(nameof(CurrentRevisionsEnabled));
	      }
      }
    }

    public bool CopyMarkupsEnabled
    {
      get { return _copyMarkupsEnabled; }
      private set
      {
	      if (_copyMarkupsEnabled != value)
	      {
		      _copyMarkupsEnabled = value;
		      RaisePropertyChanged(nameof(CopyMarkupsEnabled));
	      }
      }
    }

    public bool UnflattenMarkupsEnabled
    {
        get { return _unflattenMarkupsEnabled; }
        private set
        {
	        if (_unflattenMarkupsEnabled != value)
	        {
		        _unflattenMarkupsEnabled = value;
		        RaisePropertyChanged(nameof(UnflattenMarkupsEnabled));
	        }
        }
    }

    public bool FlattenMarkupsEnabled
    {
        get { return _flattenMarkupsEnabled; }
        private set
        {
	        if (_flattenMarkupsEnabled != value)
	        {
		        _flattenMarkupsEnabled = value;
		        RaisePropertyChanged(nameof(FlattenMarkupsEnabled));
	        }
        }
    }

    public bool StampPreviousEnabled
    {
      get { return _stampPreviousEnabled; }
      private set
      {
	      if (_stampPreviousEnabled != value)
	      {
		      _stampPreviousEnabled = value;
		      RaisePropertyChanged(nameof(StampPreviousEnabled));
	      }
      }
    }

    public IEnumerable<DropDownItem<PageSortBy>> SortBy => _sortBy;

    /// <summary>
    /// Must not be null, because UpdateAfterSortByChanged reads its Value right away.
    /// </summary>
    public DropDownItem<PageSortBy> SelectedSortBy
    {
      get { return _selectedSortBy; }
      set
      {
        _selectedSortBy = value;
        UpdateAfterSortByChanged();
      }
    }

    public IEnumerable<DropDownItem<PageSortType>> SortOrder => _sortOrder;

    public DropDownItem<PageSortType> SelectedSortOrder { get; set; }

    public IEnumerable<DropDownItem<RevisionFilter>> RevisionFilter => _revisionFilter;

    /// <summary>
    /// Must not be null, because UpdateAfterRevisionFilterChanged reads its Value right away.
    /// </summary>
    public DropDownItem<RevisionFilter> SelectedRevisionFilter
    {
      get { return _selectedRevisionFilter; }
      set
      {
        _selectedRevisionFilter = value;
        UpdateAfterRevisionFilterChanged();
      }
    }

    public IEnumerable<DropDownItem<AddendumFieldType>> StackRevisionsBy => _stackRevisionsBy;

    /// <summary>
    /// Notifies only when the selection differs, so the update methods can force the same item
    /// repeatedly without raising extra notifications.
    /// </summary>
    public DropDownItem<AddendumFieldType> SelectedStackRevisionsBy
    {
      get { return _selectedStackRevisionsBy; }
      set
      {
        if (_selectedStackRevisionsBy != value)
        {
	        _selectedStackRevisionsBy = value;
	        RaisePropertyChanged(nameof(SelectedStackRevisionsBy));
        }
      }
    }

    public IEnumerable<DropDownItem<PreviousRevisionAction>> PreviousRevisions => _previousRevisions;

    public DropDownItem<PreviousRevisionAction> SelectedPreviousRevisions { get; set; }

    public IEnumerable<DropDownItem<AddendumAction>> CurrentRevisions => _currentRevisions;

    public DropDownItem<AddendumAction> SelectedCurrentRevisions { get; set; }

    #endregion ViewModel Props
	    /// <summary>
	    /// Loads in the constructor, so a new instance already reflects the stored preferences and
	    /// their derived enabled flags.
	    /// </summary>
	    public PreferencePanelSetsSortingViewModel()
    {
      LoadSettings();
    }

    public void LoadSettings()
    {
      // Runs first, while the _sortByTag field still holds its default false. The sort-mode rule
      // alone therefore sets the stack field and its lock here.
      SelectedSortBy = SortBy.Single(re => re.Value == WinPreferences.Keg.PageSetDefaultSortBy);
      SelectedSortOrder = SortOrder.Single(re => re.Value == WinPreferences.Keg.PageSetDefaultSortOrder);
      if (WinPreferences.Keg.PageSetDefaultSortBy == PageSortBy.FileNamePageLabel)
        SelectedStackRevisionsBy = StackRevisionsBy.Single(re => re.Value == WinPreferences.Keg.PageSetDefaultAddendumField);
      SelectedRevisionFilter = RevisionFilter.Single(re => re.Value == WinPreferences.Keg.PageSetDefaultRevisionFilter);
      Wildcard = WinPreferences.Keg.PageSetDefaultAddendumKey;
      SelectedPreviousRevisions = PreviousRevisions.Single(re => re.Value == WinPreferences.Keg.PageSetDefaultPreviousRevisionAction);
      SelectedCurrentRevisions = CurrentRevisions.Single(re => re.Value == WinPreferences.Keg.PageSetDefaultAddendumAction);

      SortByTag = WinPreferences.Keg.PageSetSortByTag;
      StackMultiPageDocuments = WinPreferences.Keg.PageSetStackMultiPageDocs;
      // Must come before the next two lines. A stored false clears UnflattenMarkups and
      // FlattenMarkups, and then the stored values are assigned over them.
      CopyMarkups = WinPreferences.Keg.PageSetDefaultCopyMarkups;
      UnflattenMarkups = WinPreferences.Keg.PageSetDefaultUnflattenMarkups;
      FlattenMarkups = WinPreferences.Keg.PageSetDefaultFlattenMarkups;
      StampPrevious = WinPreferences.Keg.PageSetDefaultStampPrevious;
    }

    /// <summary>
    /// Tag sorting fixes stacking to SheetNumberRevisionNumber and locks the selector. Turning tag
    /// sorting off hands the field and the lock back to the current sort mode.
    /// </summary>
    private void UpdateAfterSortByTagChanged()
    {
      StackRevisionsEnabled = !SortByTag;
      // The mutual calls always end. This method calls UpdateAfterSortByChanged only when
      // SortByTag is false, and that method calls back only when SortByTag is true, and neither
      // call changes the flag.
      if (SortByTag)
        SelectedStackRevisionsBy = StackRevisionsBy.Single(re => re.Value == AddendumFieldType.SheetNumberRevisionNumber);
      else
        UpdateAfterSortByChanged();
    }

    private void UpdateAfterCopyMarkupsChanged()
    {
      // Clearing happens before the flags are recomputed, so a disabled checkbox is never left
      // checked by this path.
      if (!CopyMarkups)
      {
        UnflattenMarkups = false;
        FlattenMarkups = false;
      }

      // Requires both the revision filter (through CopyMarkupsEnabled) and CopyMarkups itself. The
      // same pair is recomputed in UpdateAfterRevisionFilterChanged, because either input can
      // change.
      UnflattenMarkupsEnabled = CopyMarkupsEnabled && CopyMarkups;
      FlattenMarkupsEnabled = CopyMarkupsEnabled && CopyMarkups;
    }

    private void UpdateAfterRevisionFilterChanged()
    {
      // Off disables every revision option, and only Wildcard enables the wildcard text. For
      // example, Auto enables the revision actions, markup copying and stamping, but leaves
      // WildcardEnabled false.
      PreviousRevisionsEnabled = SelectedRevisionFilter.Value != Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Off;
      WildcardEnabled = SelectedRevisionFilter.Value == Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Wildcard;
      CurrentRevisionsEnabled = SelectedRevisionFilter.Value != Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Off;
      CopyMarkupsEnabled = SelectedRevisionFilter.Value != Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Off;
      UnflattenMarkupsEnabled = CopyMarkupsEnabled && CopyMarkups;
      FlattenMarkupsEnabled = CopyMarkupsEnabled && CopyMarkups;
      StampPreviousEnabled = SelectedRevisionFilter.Value != Mirilix.Framework.Tabs.PageSet.PageSetBEXFile.RevisionFilter.Off;
    }

    /// <summary>
    /// Each sort mode decides the stack field unless tag sorting is on, which takes precedence.
    /// Only FileNamePageLabel leaves it user-selectable,
    /// and it keeps whatever is currently selected.
    /// </summary>
    public void UpdateAfterSortByChanged()
    {
      // The default label shares the PageLabelOnly branch, so any other enum value is handled like
      // PageLabelOnly: the field is forced to PageLabel and locked.
      switch (SelectedSortBy.Value)
      {
        case PageSortBy.PageLabelOnly: 
        default: 
          SelectedStackRevisionsBy = StackRevisionsBy.Single(re => re.Value == AddendumFieldType.PageLabel);
          StackRevisionsEnabled = false;
          break;
        case PageSortBy.FileNamePageLabel: 
          // Makes no assignment, so the current selection, such as the one loaded from
          // preferences, stays in place and becomes editable.
          StackRevisionsEnabled = true;
          break;
        case PageSortBy.FileNamePageIndex: 
          SelectedStackRevisionsBy = StackRevisionsBy.Single(re => re.Value == AddendumFieldType.FileName);
          StackRevisionsEnabled = false;
          break;
      }
      // The switch may have just forced the field or unlocked it. This reapplies the tag override
      // so that tag sorting still takes precedence.
      if (SortByTag)
        UpdateAfterSortByTagChanged();
    }

	  /// <summary>
	  /// Writes every property back. The stored stack field is whatever the update methods forced,
	  /// such as SheetNumberRevisionNumber while tag sorting is on. Each Selected property must be
	  /// non-null here, because its Value is read.
	  /// </summary>
	  internal void UpdateSettings ()
	  {
		  WinPreferences.Keg.PageSetDefaultSortBy = SelectedSortBy.Value;
		  WinPreferences.Keg.PageSetDefaultSortOrder = SelectedSortOrder.Value;
		  WinPreferences.Keg.PageSetSortByTag = SortByTag;
		  WinPreferences.Keg.PageSetStackMultiPageDocs = StackMultiPageDocuments;
		  WinPreferences.Keg.PageSetDefaultAddendumField = SelectedStackRevisionsBy.Value;
		  WinPreferences.Keg.PageSetDefaultAddendumKey = Wildcard;
		  WinPreferences.Keg.PageSetDefaultPreviousRevisionAction = SelectedPreviousRevisions.Value;
		  WinPreferences.Keg.PageSetDefaultAddendumAction = SelectedCurrentRevisions.Value;
		  WinPreferences.Keg.PageSetDefaultRevisionFilter = SelectedRevisionFilter.Value;
		  WinPreferences.Keg.PageSetDefaultCopyMarkups = CopyMarkups;
		  WinPreferences.Keg.PageSetDefaultUnflattenMarkups = UnflattenMarkups;
		  WinPreferences.Keg.PageSetDefaultFlattenMarkups = FlattenMarkups;
		  WinPreferences.Keg.PageSetDefaultStampPrevious = StampPrevious;
	  }
  }
}
