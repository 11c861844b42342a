/*
 * Edits the page-set tag field preferences. It parses the stored WinPreferences string into a
 * TagFieldManager and shows its fields as observable TagFieldModel rows, and UpdateSettings writes
 * the edited rows back to that string. Three boolean flags stand for SheetNumber generator
 * strings. Turning a flag on makes sure a SheetNumber row and the matching source row exist and
 * locks automarking off on the source row; turning it off unlocks that row again. Removing a row
 * first clears the flags tied to it, so the flags and the row list stay in step.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using DradeZa.Tags;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Dependencies;
using Mirilix.Windows.Tabs.PageSet;
using System.Linq;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Framework.Dependencies;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    public class PreferencePanelSetsTagsViewModel : WindowViewModel
    {
        #region Models

        public RelayCommand<object> AddCommand { get; private set; }
        public RelayCommand<object> RemoveCommand { get; private set; }

        /// <summary>
        /// Holds the parsed preferences. LoadSettings replaces a null parse with an empty manager,
        /// and UpdateSettings writes the edited fields and generators into this same instance
        /// before serializing it.
        /// </summary>
        private TagFieldManager _tagFieldPrefs = null;
        public RangeObservableCollection<TagFieldModel> TagFields { get; private set; } = new RangeObservableCollection<TagFieldModel>();
        #endregion

        #region Event Handlers

        private TagFieldModel _selectedTagFieldPref = null;
        /// <summary>
        /// The setter raises no PropertyChanged; it only makes RemoveCommand re-check
        /// CanRemoveSelectedItem, so Remove is enabled only while a row is selected.
        /// </summary>
        public TagFieldModel SelectedTagField
        {
            get { return _selectedTagFieldPref; }
            set
            {
                if (_selectedTagFieldPref != value)
                {
                    _selectedTagFieldPref = value;
                    this.RemoveCommand.RaiseCanExecuteChanged();
                }
            }
        }

        private bool _revisionNumber = false;
        /// <summary>
        /// The field is set before UpdateCheckboxes runs, and only on a real change, so a duplicate
        /// generator string in LoadSettings adjusts the rows only once.
        /// </summary>
        public bool RevisionNumber
        {
            get { return _revisionNumber; }
            set
            {
                if (_revisionNumber != value)
                {
                    _revisionNumber = value;
                    // Find the record having the same ID in the data grid in order to update the status of creation and automark check boxes
                    UpdateCheckboxes(TagId.RevisionNumber, value);
                    this.RaisePropertyChanged(nameof(RevisionNumber));
                }
            }
        }

        private bool _discipline = false;
        public bool Discipline
        {
            get { return _discipline; }
            set
            {
                if (_discipline != value)
                {
                    _discipline = value;
                    UpdateCheckboxes(TagId.Discipline, value);
                    this.RaisePropertyChanged(nameof(Discipline));
                }
            }
        }

        private bool _sheetType = false;
        public bool SheetType
        {
            get { return _sheetType; }
            set
            {
                if (_sheetType != value)
                {
                    _sheetType = value;
                    UpdateCheckboxes(TagId.SheetType, value);
                    this.RaisePropertyChanged(nameof(SheetType));
                }
            }
        }
        #endregion

        public PreferencePanelSetsTagsViewModel()
        {
            this.AddCommand = new RelayCommand<object>((a) => this.AddItem());
            this.RemoveCommand = new RelayCommand<object>((a) => this.RemoveSelectedItem(), (s) => { return this.CanRemoveSelectedItem(); });
            LoadSettings();
        }

        private void LoadSettings()
        {
            _tagFieldPrefs = TagFieldManager.FromString(WinPreferences.Keg.PageSetTagFields);
            if (_tagFieldPrefs == null)
            {
                // When parsing yields null, an empty manager built from null arguments is used so
                // that the loops below and UpdateSettings still have an instance to work with.
                _tagFieldPrefs = new TagFieldManager(null, null, null, null, null);
            }

            // Notifications are suspended around the bulk add and resumed once all loaded fields
            // are in the collection.
            this.TagFields.SuspendNotification();
            foreach (TagField tagField in _tagFieldPrefs.AllFields)
            {
                this.TagFields.Add(new TagFieldModel(tagField));
            }
            this.TagFields.ResumeNotification();

            // Generators are applied after the rows are loaded, so UpdateCheckboxes finds existing
            // rows instead of adding new ones. For example, stored rows SheetNumber and Discipline
            // plus "SheetNumber-from-Discipline" only lock automarking on the Discipline row.
            // Unrecognized strings are ignored.
            foreach (string generator in _tagFieldPrefs.TagGenerators)
            {
                switch (generator)
                {
                    case "SheetNumber-from-RevisionNumber":
                        this.RevisionNumber = true;
                        break;
                    case "SheetNumber-from-Discipline":
                        this.Discipline = true;
                        break;
                    case "SheetNumber-from-SheetType":
                        this.SheetType = true;
                        break;
                }
            }
        }

        private void AddItem()
        {
            var dialogEditor = new DialogTagFieldEditorViewModel(this.TagFields);
            // The editor's CurrentTagField is added only when the modal dialog returns OK.
            if (dialogEditor.DialogService.ShowModal(dialogEditor) == BBDialogResult.OK)
                this.TagFields.Add(dialogEditor.CurrentTagField);
        }

        /// <summary>
        /// When checked, ensures a SheetNumber row (automark on) and a row for tagId (automark off)
        /// exist, then locks automarking off on the tagId row. When unchecked, it only re-enables
        /// automarking on that row, which must still exist.
        /// </summary>
        private void UpdateCheckboxes(TagId tagId, bool isChecked)
        {
            if (!isChecked)
            {
                SetAutomarkingEnabledState(tagId, true);
            }
            else
            {
                // The SheetNumber row is added first. For example, from an empty list, checking
                // Discipline yields [SheetNumber (automark true), Discipline (automark false)].
                if (!HasField(TagId.SheetNumber))
                {
                    AddField(TagId.SheetNumber, true);
                }
                if (!HasField(tagId))
                {
                    AddField(tagId, false);
                }
                SetAutomarkingEnabledState(tagId, false);
            }
        }

        private void AddField(TagId id, bool automark)
        {
            var newTagField = new TagFieldModel(id);
            newTagField.ExtractWithAutomark = automark;
            this.TagFields.Add(newTagField);
        }

        /// <summary>
        /// Matches by ID only, so a row added through the editor with a generator's ID also counts
        /// as present.
        /// </summary>
        private bool HasField(TagId tagId) => this.TagFields.Any(tf => tf.ID == tagId);

        private void SetAutomarkingEnabledState(TagId tagId, bool enabled)
        {
            // Single needs exactly one row with this ID. UpdateCheckboxes adds a missing row
            // before disabling, and RemoveSelectedItem clears flags before removing the row.
            var field = this.TagFields.Single(tf => tf.ID == tagId);
            field.IsAutomarkingEnabled = enabled;
            // Disabling also unticks the automark value through the notifying property so the grid
            // updates. Enabling leaves the value as it was.
            if (!enabled)
            {
                var currField = this.TagFields.Single(tf => tf.ID == tagId);
                currField.ExtractWithAutomarkNotifyChanged = false;
            }
            // Tells bindings to re-read TagFields after a row's state changed.
            this.RaisePropertyChanged(nameof(TagFields));
        }

        private void RemoveSelectedItem()
        {
            // Flags are cleared while the row is still in the list, because UpdateCheckboxes then
            // looks it up with Single. Removing SheetNumber clears all three flags, since each
            // generator string names SheetNumber.
            switch (SelectedTagField.ID)
            {
                case TagId.SheetNumber:
                    this.RevisionNumber = false;
                    this.Discipline = false;
                    this.SheetType = false;
                    break;
                case TagId.RevisionNumber:
                    this.RevisionNumber = false;
                    break;
                case TagId.Discipline:
                    this.Discipline = false;
                    break;
                case TagId.SheetType:
                    this.SheetType = false;
                    break;
            }
            // For other IDs only the row is removed, with no flag change.
            this.TagFields.Remove(this.SelectedTagField);
        }

        private bool CanRemoveSelectedItem()
        {
            return SelectedTagField != null;
        }

        /// <summary>
        /// Apply current settings and save then to user preferences
        /// </summary>
        public void UpdateSettings()
        {
            // These strings must match the ones LoadSettings recognizes, or saved flags will not
            // reload.
            var generatorList = new List<string>();
            if (RevisionNumber)
            {
                generatorList.Add("SheetNumber-from-RevisionNumber");
            }

            if (Discipline)
            {
                generatorList.Add("SheetNumber-from-Discipline");
            }

            if (SheetType)
            {
                generatorList.Add("SheetNumber-from-SheetType");
            }

            if (_tagFieldPrefs != null)
            {
                // Saves only when there is something to store or the stored manager already had
                // fields. A preference that was never set stays untouched, while emptying a
                // previously saved list still gets written.
                if ((generatorList.Count > 0) || (this.TagFields.Count > 0) || _tagFieldPrefs.HasTagFields)
                {
                    _tagFieldPrefs.TagGenerators = generatorList;
                    var tagFields = new List<TagField>();
                    foreach (var tagField in this.TagFields)
                    {
                        // Each TagFieldModel is a TagField, so rows are stored directly, carrying
                        // their edited ExtractWithAutomark values.
                        tagFields.Add(tagField);
                    }
                    _tagFieldPrefs.AllFields = tagFields;
                    WinPreferences.Keg.PageSetTagFields = _tagFieldPrefs.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Adds to TagField a UI-only IsAutomarkingEnabled flag and a notifying wrapper around
    /// ExtractWithAutomark, so grid checkboxes follow changes made by the panel.
    /// </summary>
    public class TagFieldModel : TagField, INotifyPropertyChanged
    {
        #region Fields
        /// <summary>
        /// Holds PropertyChanged subscribers; the custom event accessors below route add and remove
        /// through it.
        /// </summary>
        protected readonly WeakEventManager _eventManager = new WeakEventManager();
        private bool _isAutomarkingEnabled = false;
        #endregion

        #region Properties
        public bool IsAutomarkingEnabled
        {
            get
            {
                return _isAutomarkingEnabled;
            }
            set
            {
                if (_isAutomarkingEnabled != value)
                {
                    _isAutomarkingEnabled = value;
                    RaisePropertyChanged(nameof(IsAutomarkingEnabled));
                }
            }
        }

        /// <summary>
        /// Writes through to the base ExtractWithAutomark but raises change under its own name.
        /// Assigning ExtractWithAutomark directly, as AddField does, raises nothing.
        /// </summary>
        public bool ExtractWithAutomarkNotifyChanged
        {
            get
            {
                return ExtractWithAutomark;
            }
            set
            {
                if (ExtractWithAutomark != value)
                {
                    ExtractWithAutomark = value;
                    RaisePropertyChanged(nameof(ExtractWithAutomarkNotifyChanged));
                }
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Used by AddField; automarking starts enabled unless the caller passes false.
        /// </summary>
        public TagFieldModel(TagId id, bool isEnabled = true) : base(id)
        {
            IsAutomarkingEnabled = isEnabled;
        }

        public TagFieldModel(string name, TagType type, List<TagRegion> rgns = null, bool automark = true, bool dirty = true)
            : base(name, type, rgns, automark, dirty)
        {
            IsAutomarkingEnabled = true; // Default this to true for the Page Set Editor
        }

        /// <summary>
        /// Used by LoadSettings. Every loaded row starts with automarking enabled, and the
        /// generator flags applied afterward lock it off where needed.
        /// </summary>
        public TagFieldModel(TagField tagField) : base(tagField.ID, tagField.FieldName, tagField.Type, tagField.Regions, tagField.ExtractWithAutomark, tagField.IsDirty)
        {
            IsAutomarkingEnabled = true;
        }

        protected void RaisePropertyChanged([CallerMemberName]string pPropertyName = null)
        {
            _eventManager.InvokeEvent<PropertyChangedEventArgs>(nameof(PropertyChanged), this, new PropertyChangedEventArgs(pPropertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add { _eventManager.Subscribe<PropertyChangedEventArgs>(nameof(PropertyChanged), value); }
            remove { _eventManager.Unsubscribe<PropertyChangedEventArgs>(nameof(PropertyChanged), value); }
        }

        /// <summary>
        /// Looks up the TagFactory for the row's Type on every read.
        /// </summary>
        public string PrettyTypeName
        {
            get
            {
                TagFactory factory = TagFactory.Get(Type);
                return factory.PrettyTypeName;
            }
        }

        /// <summary>
        /// Gives the field name followed by the type's pretty name in parentheses.
        /// </summary>
        public override string ToString()
        {
            return $"{FieldName} ({PrettyTypeName})";
        }
        #endregion
    }
}
