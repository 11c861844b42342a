using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Mirilix.Core.Utilities;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.Model.Core.Interfaces
{
    /// <summary>
    /// Settings surface for comparing two documents. Changes to the settable members are expected
    /// to raise PropertyChanged for binding.
    /// </summary>
    public interface ICompareDocumentsViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// DocA and DocB each carry one side's document and page range. Swapping them swaps which
        /// document is A and which is B in the comparison.
        /// </summary>
        ICompareDocsPageRangeViewModel DocA { get; set; }
        ICompareDocsPageRangeViewModel DocB { get; set; }
        bool DoSplitScreen { get; set; }
        bool UseDimmer { get; set; }

        /// <summary>
        /// List of Documents from the current PDF Session
        /// </summary>
        ObservableCollection<String> DocumentNames { get; }

        /// <summary>
        /// List of comparision result output options
        /// </summary>
        IEnumerable<DropDownItem<MarkupApplyMode>> OutputOptions { get; }

        /// <summary>
        /// Getter for the Instance that loads/stores settings for this plugin and provides a common set of logic for some of the DataBindings
        /// </summary>
        IComparisonSettingsManager SettingsManager { get; }


        //Commands
        IBBCommand BrowseInputFileACommand { get; }
        /// <summary>
        /// Each command is exposed read-only, so the view binds to a fixed instance for the
        /// lifetime of the view model.
        /// </summary>
        IBBCommand BrowseInputFileBCommand { get; }
        IBBCommand BrowseOutputFolderCommand { get; }
        IBBCommand SelectWindowCommand { get; }
        IBBCommand PickPointsCommand { get; }
        IBBCommand ClearCommand { get; }
        IBBCommand OkCommand { get; }
        IBBCommand CancelCommand { get; }
        IBBCommand AdvancedCommand { get; }

        //WPF Labels
        string LabelDocument { get; }
        /// <summary>
        /// These labels are read-only text for the view to bind to, so localisation stays in the
        /// view model.
        /// </summary>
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
    }
}
