/*
 * Declares the contract for a document-comparison dialog view model: two page-range selections,
 * split-screen and dimming toggles, document names, output choices, a settings manager, commands
 * for browsing, alignment and dialog actions, and label strings. Because it extends
 * INotifyPropertyChanged, bound views learn of property changes through its PropertyChanged event.
 */
using Mirilix.Core.Utilities;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Mirilix.Revu.ViewModel.Core.Interfaces
{
    public interface ICompareDocumentsViewModel : INotifyPropertyChanged
    {
        #region Public Properties

        /// <summary>
        /// DocA and DocB are settable, so an implementation can replace either page-range selection
        /// as a whole rather than only editing it.
        /// </summary>
        ICompareDocsPageRangeViewModel DocA { get; set; }
        ICompareDocsPageRangeViewModel DocB { get; set; }
        bool DoSplitScreen { get; set; }
        bool UseDimmer { get; set; }
        ObservableCollection<string> DocumentNames { get; }
        /// <summary>
        /// Each output option pairs a MarkupApplyMode value with a drop-down entry for the view.
        /// </summary>
        IEnumerable<DropDownItem<MarkupApplyMode>> OutputOptions { get; }
        IComparisonSettingsManager SettingsManager { get; }

        #endregion Public Properties

        #region Commands

        IBBCommand BrowseInputFileACommand { get; }
        IBBCommand BrowseInputFileBCommand { get; }
        IBBCommand BrowseOutputFolderCommand { get; }
        IBBCommand SelectWindowCommand { get; }
        IBBCommand PickPointsCommand { get; }
        IBBCommand ClearCommand { get; }
        IBBCommand OkCommand { get; }
        IBBCommand CancelCommand { get; }
        IBBCommand AdvancedCommand { get; }

        #endregion Commands

        #region Labels

        string LabelDocument { get; }
        string LabelDocumentA { get; }
        string LabelDocumentB { get; }
        string LabelOutput { get; }
        string LabelApplyTo { get; }
        string LabelManualAlign { get; }
        string LabelSelectWindow { get; }
        string LabelPickPoints { get; }
        string LabelClear { get; }
        string LabelRemeberSelection { get; }
        string LabelOtherOptions { get; }
        string LabelSplitScreen { get; }
        string LabelTurnOnDim { get; }
        string LabelComparisonType { get; }
        string LabelAdvanced { get; }

        #endregion Labels
    }
}
