/*
 * Collects optional company, company-size, industry and role answers for a user-information
 * dialog. The three static option lists pair a fixed key string with localized display text for
 * the view to offer. Each field setter raises a change notification and then re-queries both the
 * OK and Clear commands, because both depend on the same rule. That rule, HasValues, is true once
 * any one field holds a value. Clearing sends every field back through its setter, so the commands
 * re-evaluate and end up disabled again.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs
{
    public class DialogUserInformationAnalyticsViewModel : WindowViewModel
    {
        #region Private Fields

        /// <summary>
        /// Both null and an empty string count as no company in HasValues.
        /// </summary>
        private string _company;
        /// <summary>
        /// Null means nothing chosen; HasValues tests against null only, so an empty string here
        /// would still count as a value.
        /// </summary>
        private string _selectedNumberOfEmployees;
        private string _selectedIndustry;
        private string _selectedRole;
        #endregion Private Fields

        /// <summary>
        /// Keys are fixed range labels and the display text fills NumberRangeFormat with the
        /// bounds, e.g. "20-49" pairs with the format applied to 20 and 49; the last band passes
        /// only 1000 to NumberRangeFormatPlus. Being a static initializer, the translated text is
        /// read once per type and not refreshed later.
        /// </summary>
        public static List<KeyValuePair<string, string>> NumberOfEmployeesOptions { get; } =
            new List<KeyValuePair<string, string>>
            {
                new KeyValuePair<string, string>("1-19", string.Format(CoreLoc.Translated.NumberRangeFormat, 1, 19)),
                new KeyValuePair<string, string>("20-49", string.Format(CoreLoc.Translated.NumberRangeFormat, 20, 49)),
                new KeyValuePair<string, string>("50-99", string.Format(CoreLoc.Translated.NumberRangeFormat, 50, 99)),
                new KeyValuePair<string, string>("100-249", string.Format(CoreLoc.Translated.NumberRangeFormat, 100, 249)),
                new KeyValuePair<string, string>("250-499", string.Format(CoreLoc.Translated.NumberRangeFormat, 250, 499)),
                new KeyValuePair<string, string>("500-999", string.Format(CoreLoc.Translated.NumberRangeFormat, 500, 999)),
                new KeyValuePair<string, string>("1000+", string.Format(CoreLoc.Translated.NumberRangeFormatPlus, 1000))
            };

        /// <summary>
        /// Keys stay as fixed English strings while the display side is translated; "Other" is a
        /// key in both this list and RoleOptions.
        /// </summary>
        public static List<KeyValuePair<string, string>> IndustryOptions { get; } = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("Academic", CoreLoc.Translated.Academic),
            new KeyValuePair<string, string>("Architecture", CoreLoc.Translated.Architecture),
            new KeyValuePair<string, string>("Building Owners & Managers", CoreLoc.Translated.BuildingOwnersAndManagers),
            new KeyValuePair<string, string>("Construction", CoreLoc.Translated.Construction),
            new KeyValuePair<string, string>("Engineering", CoreLoc.Translated.Engineering),
            new KeyValuePair<string, string>("Government - Federal", CoreLoc.Translated.GovernmentHypenFederal),
            new KeyValuePair<string, string>("Government - City, State, Local", CoreLoc.Translated.GovernmentHyphenCityStateLocal),
            new KeyValuePair<string, string>("Manufacturing", CoreLoc.Translated.Manufacturing),
            new KeyValuePair<string, string>("Oil, Gas, & Chemical", CoreLoc.Translated.OilGasAndChemical),
            new KeyValuePair<string, string>("Specialty Contractors", CoreLoc.Translated.SpecialtyContractors),
            new KeyValuePair<string, string>("Other", CoreLoc.Translated.Other)
        };

        public static List<KeyValuePair<string, string>> RoleOptions { get; } = new List<KeyValuePair<string, string>>
        {
            new KeyValuePair<string, string>("Architect", CoreLoc.Translated.Architect),
            new KeyValuePair<string, string>("Engineer", CoreLoc.Translated.Engineer),
            new KeyValuePair<string, string>("Estimator", CoreLoc.Translated.Estimator),
            new KeyValuePair<string, string>("Executive / Director", CoreLoc.Translated.ExecutiveSlashDirector),
            new KeyValuePair<string, string>("Field Personnel", CoreLoc.Translated.FieldPersonnel),
            new KeyValuePair<string, string>("IT Manager / Technology", CoreLoc.Translated.ITManagerSlashTechnology),
            new KeyValuePair<string, string>("Marketing/ Sales", CoreLoc.Translated.MarketingSlashSales),
            new KeyValuePair<string, string>("Office Support / Administration", CoreLoc.Translated.OfficeSupportSlashAdministration),
            new KeyValuePair<string, string>("Owner", CoreLoc.Translated.Owner),
            new KeyValuePair<string, string>("Project Engineer", CoreLoc.Translated.ProjectEngineer),
            new KeyValuePair<string, string>("Project Manager", CoreLoc.Translated.ProjectManager),
            new KeyValuePair<string, string>("Superintendent", CoreLoc.Translated.Superintendent),
            new KeyValuePair<string, string>("VDC/ BIM Manager", CoreLoc.Translated.VDCSlashBIMManager),
            new KeyValuePair<string, string>("Other", CoreLoc.Translated.Other)
        };

        #region .ctor

        public DialogUserInformationAnalyticsViewModel()
        {
            // Built in the constructor so it exists before any property setter runs, since every
            // setter calls ClearCommand.RaiseCanExecuteChanged; OkCommand comes from the base
            // class.
            ClearCommand = new RelayCommand<object>(ClearAllFields, CanClearAllFields);
        }
        #endregion .ctor

        #region Public Properties

        public override string Title => string.Empty;

        public string Company
        {
            get => _company;
            set
            {
                // Skips assignment, notification and command requery when the value is unchanged;
                // two nulls compare equal.
                if (Equals(_company, value)) return;
                _company = value;
                RaisePropertyChanged();
                // OK and Clear both use HasValues, so each must be re-queried after any field
                // changes.
                OkCommand.RaiseCanExecuteChanged();
                ClearCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectedNumberOfEmployees
        {
            get => _selectedNumberOfEmployees;
            set
            {
                if (Equals(_selectedNumberOfEmployees, value)) return;
                _selectedNumberOfEmployees = value;
                RaisePropertyChanged();
                OkCommand.RaiseCanExecuteChanged();
                ClearCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectedIndustry
        {
            get => _selectedIndustry;
            set
            {
                if (Equals(_selectedIndustry, value)) return;
                _selectedIndustry = value;
                RaisePropertyChanged();
                OkCommand.RaiseCanExecuteChanged();
                ClearCommand.RaiseCanExecuteChanged();
            }
        }

        public string SelectedRole
        {
            get => _selectedRole;
            set
            {
                if (Equals(_selectedRole, value)) return;
                _selectedRole = value;
                RaisePropertyChanged();
                OkCommand.RaiseCanExecuteChanged();
                ClearCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Plain auto-property with no change notification and no effect on either command.
        /// </summary>
        public bool DoNotShowThisMessageAgainIsSelected { get; set; }

        public IBBCommand ClearCommand { get; }

        #endregion Public Properties

        private void ClearAllFields(object obj)
        {
            // Company is reset to an empty string rather than null; each assignment runs its
            // setter, so notifications and command requery happen once per field.
            Company = string.Empty;
            SelectedNumberOfEmployees = null;
            SelectedIndustry = null;
            SelectedRole = null;
        }

        /// <summary>
        /// Clear is enabled by exactly the same condition as OK.
        /// </summary>
        private bool CanClearAllFields(object obj)
        {
            return HasValues();
        }

        private bool IsValid()
        {
            return HasValues();
        }

        /// <summary>
        /// True if any single field is set, e.g. only a role chosen gives true, so partial answers
        /// are accepted.
        /// </summary>
        private bool HasValues()
        {
            return !string.IsNullOrEmpty(Company) || SelectedNumberOfEmployees != null ||
                   SelectedIndustry != null || SelectedRole != null;
        }

        /// <summary>
        /// OK needs no specific field, only that at least one is filled.
        /// </summary>
        protected override bool OnOkCanExecute(object arg)
        {
            return IsValid();
        }
    }
}
