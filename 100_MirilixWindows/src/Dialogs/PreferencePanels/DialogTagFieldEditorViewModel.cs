using System;
using System.Collections.Generic;
using System.Linq;

using DradeZa.Tags;

using Mirilix.Core.Localization;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PreferencePanels
{
    /// <summary>
    /// Picks the tag field added to the page set tag preferences: one of the known fields that
    /// is not in the list yet, or a custom field with its own name and type.
    /// </summary>
    public class DialogTagFieldEditorViewModel : WindowViewModel
    {
        private readonly List<TagFieldModel> _existingFields;
        private TagField _selectedField;
        private bool _isCustomField;
        private string _customName = string.Empty;
        private TagFactory _selectedType;

        public DialogTagFieldEditorViewModel(IEnumerable<TagFieldModel> pExistingFields)
        {
            _existingFields = pExistingFields?.ToList() ?? new List<TagFieldModel>();
            AvailableFields = TagField.All
                .Where(field => field.ID != TagId.Custom && _existingFields.All(existing => existing.ID != field.ID))
                .ToList();
            Types = TagFactory.All;
            _selectedField = AvailableFields.FirstOrDefault();
            _selectedType = Types.FirstOrDefault();
            // With every known field already listed, only a custom field can be added.
            _isCustomField = _selectedField == null;
        }

        public override string Title => CoreLoc.Translated.StrTagFieldEditor;

        public List<TagField> AvailableFields { get; }

        public List<TagFactory> Types { get; }

        /// <summary>
        /// The field made when the dialog ends with OK.
        /// </summary>
        public TagFieldModel CurrentTagField { get; private set; }

        public bool IsCustomField
        {
            get { return _isCustomField; }
            set
            {
                if (_isCustomField != value)
                {
                    _isCustomField = value;
                    RaisePropertyChanged(nameof(IsCustomField));
                    RaisePropertyChanged(nameof(IsKnownField));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public bool IsKnownField
        {
            get { return !_isCustomField; }
            set { IsCustomField = !value; }
        }

        public TagField SelectedField
        {
            get { return _selectedField; }
            set
            {
                if (_selectedField != value)
                {
                    _selectedField = value;
                    RaisePropertyChanged(nameof(SelectedField));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public string CustomName
        {
            get { return _customName; }
            set
            {
                if (_customName != value)
                {
                    _customName = value ?? string.Empty;
                    RaisePropertyChanged(nameof(CustomName));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        public TagFactory SelectedType
        {
            get { return _selectedType; }
            set
            {
                if (_selectedType != value)
                {
                    _selectedType = value;
                    RaisePropertyChanged(nameof(SelectedType));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// A custom field needs a name that no listed field has (case ignored) and a type; a known
        /// field only needs to be picked.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            if (!_isCustomField)
            {
                return _selectedField != null;
            }

            string name = _customName.Trim();
            return name.Length > 0
                && _selectedType != null
                && _existingFields.All(existing => !string.Equals(existing.FieldName, name, StringComparison.OrdinalIgnoreCase));
        }

        protected override void OnOkExecute(object arg)
        {
            TagField field = _isCustomField
                ? new TagField(_customName.Trim(), _selectedType.Type)
                : _selectedField.Clone();
            CurrentTagField = new TagFieldModel(field);
            base.OnOkExecute(arg);
        }
    }
}
