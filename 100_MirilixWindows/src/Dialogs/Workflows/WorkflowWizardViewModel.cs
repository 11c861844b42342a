/*
 * View model behind the workflow selection wizard. It holds the workflows to list and switches the
 * title, description and skip/cancel text on whether this is the first selection. It also tracks
 * the chosen workflow and raises change notifications for the properties derived from it, so bound
 * views refresh. The Next and Skip commands are assigned from outside.
 */
namespace Mirilix.Windows.Dialogs.Workflows
{
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Windows.Input;
    using Mirilix.Core.Localization;
    using Mirilix.Core.Utilities.Eventing.Weak;

    internal class WorkflowWizardViewModel : WeakPropertyChangedNotifier
    {
        public ObservableCollection<Workflow> Workflows { get; set; }

        /// <summary>
        /// Leaves Workflows null and IsInitialWorkflowSelection false.
        /// </summary>
        public WorkflowWizardViewModel()
        {
            ShouldLoadProfile = true;
            UsingDefaultProfileFolder = true;
        }

        public WorkflowWizardViewModel(List<Workflow> workflows, bool isInitialWorkflowSelection, bool pUsingDefaultProfileLocation)
        {
            Workflows = new ObservableCollection<Workflow>(workflows);
            IsInitialWorkflowSelection = isInitialWorkflowSelection;
            ShouldLoadProfile = true;
            UsingDefaultProfileFolder = pUsingDefaultProfileLocation;
        }

        public bool IsInitialWorkflowSelection { get; private set; }

        public string Title => IsInitialWorkflowSelection
            ? CoreLoc.Translated.StrInitialWorkflowWizard
            : CoreLoc.Translated.StrWorkflowWizard;

        public string WorkflowWizardDescription => IsInitialWorkflowSelection
            ? CoreLoc.Translated.StrInitialWorkflowWizardDescription
            : CoreLoc.Translated.StrWorkflowWizardDescription;

        private Workflow _workflow;
        private bool isSelected;

        /// <summary>
        /// Raises PropertyChanged only when the value actually changes.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return isSelected;
            }

            set
            {
                if (isSelected == value)
                {
                    return;
                }

                isSelected = value;
                RaisePropertyChanged(nameof(IsSelected));
            }
        }

        public Workflow SelectedWorkflow
        {
            get
            {
                return _workflow;
            }
            set
            {
                // stupid wpf listbox clearing things
                if (_workflow == value || value == null)
                {
                    return;
                }

                // Because null is ignored, once a workflow is chosen the selection and IsSelected
                // stay set. ShowImage and LoadProfileText are raised too, since both derive from
                // _workflow.
                _workflow = value;
                IsSelected = true;
                RaisePropertyChanged(nameof(SelectedWorkflow));
                RaisePropertyChanged(nameof(ShowImage));
                RaisePropertyChanged(nameof(LoadProfileText));
            }
        }

        /// <summary>
        /// Reads _workflow without a null check, so it needs a workflow to be selected.
        /// </summary>
        public string LoadProfileText => string.Format(CoreLoc.Translated.StrLoadXProfile, _workflow.Profile);

        // This property must be public because it will be bound
        public bool ShouldLoadProfile { get; set; }
        public bool UsingDefaultProfileFolder { get; private set; }

        public string SkipOrCancelText => IsInitialWorkflowSelection
            ? CoreLoc.Translated.StrSkip
            : CoreLoc.Translated.StrCancel;

        /// <summary>
        /// Hides the image only for the BBCLOUD workflow; with nothing selected, the
        /// null-conditional makes this true.
        /// </summary>
        public bool ShowImage => !(_workflow?.Key == "BBCLOUD");

        public ICommand NextCommand { get; set; }

        public ICommand SkipCommand { get; set; }
    }
}
