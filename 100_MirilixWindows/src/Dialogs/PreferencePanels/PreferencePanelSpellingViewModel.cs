using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using DradeZa;
using Mirilix.Framework.Support.SpellCheck;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// The spelling preferences: spell checking on or off, capitalised words, the colour of the
    /// marks, the dictionary and the custom words of each dictionary.
    /// </summary>
    public class PreferencePanelSpellingViewModel : WindowViewModel
    {
        private readonly Dictionary<string, string[]> _customWordDictionaries = new Dictionary<string, string[]>();
        private SpellDictionary _selectedDictionary;

        public PreferencePanelSpellingViewModel()
        {
            LoadSettings();
        }

        public bool EnableSpellCheck { get; set; }

        public bool CheckUppercase { get; set; }

        public Color SpellCheckColor { get; set; }

        public ObservableCollection<SpellDictionary> Dictionaries { get; } = new ObservableCollection<SpellDictionary>();

        /// <summary>
        /// The custom words of the selected dictionary.
        /// </summary>
        public ObservableCollection<string> CustomWords { get; } = new ObservableCollection<string>();

        /// <summary>
        /// Choosing another dictionary keeps the words shown under the one left and shows the
        /// words of the one chosen, as kept here or else as stored.
        /// </summary>
        public SpellDictionary SelectedDictionary
        {
            get { return _selectedDictionary; }
            set
            {
                if (_selectedDictionary == value)
                    return;

                SyncDictionary();
                _selectedDictionary = value;

                CustomWords.Clear();
                string[] words = value == null ? null : _customWordDictionaries.ContainsKey(value.Name) ? _customWordDictionaries[value.Name] : APreferences.Keg.GetSpellingCustomWords(value.Name);
                if (words != null)
                {
                    foreach (string word in words)
                        CustomWords.Add(word);
                }

                RaisePropertyChanged(nameof(SelectedDictionary));
            }
        }

        private void LoadSettings()
        {
            EnableSpellCheck = APreferences.Keg.SpellingEnableSpellCheck;
            CheckUppercase = APreferences.Keg.SpellingCheckUppercase;
            SpellCheckColor = Color.FromArgb(APreferences.Keg.SpellingSpellCheckColor);

            SpellManager spellManager = Redline.Core?.SpellManager;
            if (spellManager == null)
                return;

            // A dictionary folder that cannot be listed leaves the list as far as it got.
            try
            {
                SpellDictionary current = spellManager.Dictionary;
                foreach (SpellDictionary dictionary in spellManager)
                    Dictionaries.Add(dictionary);
                SelectedDictionary = current;
            }
            catch
            {
            }
        }

        /// <summary>
        /// Keeps the words shown under the dictionary they belong to.
        /// </summary>
        private void SyncDictionary()
        {
            if (_selectedDictionary != null)
                _customWordDictionaries[_selectedDictionary.Name] = CustomWords.ToArray();
        }

        /// <summary>
        /// Writes the preferences and the custom words of each dictionary shown, then unloads the
        /// spell checker so that the next check starts from them.
        /// </summary>
        public void UpdateSettings()
        {
            APreferences.Keg.SpellingEnableSpellCheck = EnableSpellCheck;
            APreferences.Keg.SpellingCheckUppercase = CheckUppercase;
            APreferences.Keg.SpellingSpellCheckColor = SpellCheckColor.ToArgb();

            if (_selectedDictionary != null)
                APreferences.Keg.SpellingDictionary = _selectedDictionary.Name;

            SyncDictionary();
            foreach (KeyValuePair<string, string[]> entry in _customWordDictionaries)
                APreferences.Keg.SetSpellingCustomWords(entry.Key, entry.Value);

            Redline.Core?.SpellManager.Unload();
        }
    }
}
