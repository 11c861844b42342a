/*
 * Edits the Word-export options stored on Keg. The constructor calls LoadSettings to copy them
 * into bindable properties, and UpdateSettings writes them back. The two drop-downs use
 * per-instance item lists, and each selection is the item whose Value matches the stored enum.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using static DradeZa.APreferences;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelExportWordViewModel : WindowViewModel
    {
        /// <summary>
        /// This is an instance field, unlike the static lists of the document panel, so each view
        /// model builds its own items and reads the translated labels at construction.
        /// </summary>
        private readonly List<DropDownItem<WordReconstructionEnu>> _reconstructionModeItems = new List<DropDownItem<WordReconstructionEnu>>
        {
            new DropDownItem<WordReconstructionEnu>(WordReconstructionEnu.Flowing, CoreLoc.Translated.StrFlowing),
            new DropDownItem<WordReconstructionEnu>(WordReconstructionEnu.Continuous, CoreLoc.Translated.StrContinuous),
            new DropDownItem<WordReconstructionEnu>(WordReconstructionEnu.Exact, CoreLoc.Translated.StrExact)
        };

        private readonly List<DropDownItem<WordHeadersFooters>> _headersAndFootersItems = new List<DropDownItem<WordHeadersFooters>>
        {
            new DropDownItem<WordHeadersFooters>(WordHeadersFooters.Retain, CoreLoc.Translated.StrRetain),
            new DropDownItem<WordHeadersFooters>(WordHeadersFooters.AddAsText, CoreLoc.Translated.StrAddAsText),
            new DropDownItem<WordHeadersFooters>(WordHeadersFooters.Remove, CoreLoc.Translated.StrRemove)
        };

        public PreferencePanelExportWordViewModel()
        {
            LoadSettings();
        }

        /// <summary>
        /// List.Find returns the first item whose Value matches, or the default when none does.
        /// UpdateSettings reads .Value from both selections, so each must hold an item before
        /// saving.
        /// </summary>
        private void LoadSettings()
        {
            ReconstructionModeSelectedItem = _reconstructionModeItems.Find(item => item.Value == Keg.ExportWordReconstructionMode);
            HeadersAndFootersSelectedItem = _headersAndFootersItems.Find(item => item.Value == Keg.ExportWordHeadersFooters);
            DetectListAndTables = Keg.ExportWordDetectLists;
            IncludeMarkups = Keg.ExportWordIncludeMarkups;
        }

        /// <summary>
        /// Uses the same Keg fields that LoadSettings reads. A load followed by a save with no
        /// edits leaves Keg unchanged when both selections were found.
        /// </summary>
        public void UpdateSettings()
        {
            Keg.ExportWordReconstructionMode = ReconstructionModeSelectedItem.Value;
            Keg.ExportWordHeadersFooters = HeadersAndFootersSelectedItem.Value;
            Keg.ExportWordDetectLists = DetectListAndTables;
            Keg.ExportWordIncludeMarkups = IncludeMarkups;
        }

        public List<DropDownItem<WordReconstructionEnu>> ReconstructionModeItems => _reconstructionModeItems;
        public DropDownItem<WordReconstructionEnu> ReconstructionModeSelectedItem { get; set; }

        public List<DropDownItem<WordHeadersFooters>> HeadersAndFootersItems => _headersAndFootersItems;
        public DropDownItem<WordHeadersFooters> HeadersAndFootersSelectedItem { get; set; }

        /// <summary>
        /// DetectListAndTables is stored in Keg.ExportWordDetectLists.
        /// </summary>
        public bool DetectListAndTables { get; set; }
        public bool IncludeMarkups { get; set; }
    }
}
