/*
 * Drives an email template dialog. The service supplies the templates found in a folder, and they
 * are kept as a name-sorted list with one selected model. The commands hand saving, deleting,
 * folder browsing, sending, editing and adding to that same service. Every notification raised
 * through the overridden RaisePropertyChanged re-evaluates all commands, and so does any change on
 * the selected model or on the context model's ActivePresentationContextModel. Changing the folder
 * reloads the list and selects its first template.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows.Input;

namespace Mirilix.Revu.ViewModel.Core
{
    public class EmailTemplateViewModel : WeakPropertyChangedNotifier
    {
        #region Private Fields
        private IEmailTemplateService _emailTemplateService;
        private IRevuContextModel _revuContextModel;
        private bool _isBusy;
        /// <summary>
        /// Starts empty, and an empty folder makes LoadEmailTemplates produce an empty list with no
        /// selection.
        /// </summary>
        private string _templateFolderLocation = string.Empty;
        private ObservableCollection<EmailTemplateModel> _templateList;
        private EmailTemplateModel _selectedEmailTemplateModel;
        #endregion

        #region Constructors

        /// <summary>
        /// Initializes an instance of EmailTemplateViewModel
        /// </summary>
        /// <param name="emailTemplateService"></param>
        public EmailTemplateViewModel(IEmailTemplateService emailTemplateService)
            : this(string.Empty, emailTemplateService, null)
        {
        }

        /// <summary>
        /// Initializes an instance of EmailTemplateViewModel
        /// </summary>
        /// <param name="emailTemplateService"></param>
        /// <param name="revuContextModel"></param>
        public EmailTemplateViewModel(string templateFolderLocation, IEmailTemplateService emailTemplateService, IRevuContextModel revuContextModel = null)
        {
            // The fields are assigned first because LoadEmailTemplates at the end of the
            // constructor reads the service and the folder.
            _templateFolderLocation = templateFolderLocation;
            _emailTemplateService = emailTemplateService;
            _revuContextModel = revuContextModel;

            // The context model is optional, and without it SendEmailCommand can never execute.
            if(_revuContextModel != null)
            {
                _revuContextModel.PropertyChanged += _revuContextModel_PropertyChanged;
            }

            // The commands are created before the first load, so the refreshes that load triggers
            // reach real commands; RefreshCommands skips any that are still null.
            OkCommand = new RelayCommand<object>(OkCommandExecuted, CanOkCommandExecute);
            CancelCommand = new RelayCommand<object>(CancelCommandExecuted, CanCancelCommandExecute);
            DeleteCommand = new RelayCommand<object>(DeleteCommandExecuted, CanDeleteCommandExecute);
            BrowseLocationCommand = new RelayCommand<object>(BrowseLocationCommandExecuted, CanBrowseLocationCommandExecute);
            SendEmailCommand = new RelayCommand<object>(SendEmailCommandExcecuted, CanSendEmailCommand);
            EditEmailTemplateCommand = new RelayCommand<object>(EditEmailTemplateCommandExcecuted, CanEditEmailTemplateCommand);
            AddEmailTemplateCommand = new RelayCommand<object>(AddEmailTemplateCommandExcecuted, CanAddEmailTemplateCommand);

            LoadEmailTemplates();
        }

        private void _revuContextModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only this property matters, because it is the one CanSendEmailCommand reads.
            if(e.PropertyName.Equals("ActivePresentationContextModel"))
            {
                RefreshCommands();
            }
        }
        #endregion

        #region Properties

        /// <summary>
        /// Determines whether or not the dialog is disabled due to some operation being in process.
        /// </summary>
        public bool IsBusy
        {
            get
            {
                return _isBusy;
            }
            private set
            {
                if(_isBusy == value)
                    return;

                _isBusy = value;
                // CallerMemberName supplies "IsBusy", and the override also refreshes every
                // command, since most of them check IsBusy.
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the default template folder location.
        /// </summary>
        public string TemplateFolderLocation
        {
            get
            {
                return _templateFolderLocation;
            }
            set
            {
                if(value == _templateFolderLocation)
                    return;

                _templateFolderLocation = value;
                // The list is reloaded before the notification is raised, so listeners already see
                // the new templates and selection when they hear of the folder change.
                LoadEmailTemplates();

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets the template list from the TemplateFolderLocation.
        /// </summary>
        public ObservableCollection<EmailTemplateModel> TemplateList
        {
            get
            {
                return _templateList;
            }

            set
            {
                // Compares references, so assigning a new collection always notifies, even when
                // its contents are equal.
                if(_templateList == value)
                    return;

                _templateList = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Gets and sets the currently selected email template
        /// </summary>
        public EmailTemplateModel SelectedEmailTemplateModel
        {
            get { return _selectedEmailTemplateModel; }
            set
            {
                if(_selectedEmailTemplateModel == value)
                    return;

                // The handler is detached from the old model before being attached to the new one,
                // so only edits to the current selection refresh the commands.
                if(_selectedEmailTemplateModel != null)
                {
                    _selectedEmailTemplateModel.PropertyChanged -= _selectedEmailTemplateModel_PropertyChanged;
                }

                _selectedEmailTemplateModel = value;

                if(_selectedEmailTemplateModel != null)
                {
                    _selectedEmailTemplateModel.PropertyChanged += _selectedEmailTemplateModel_PropertyChanged;
                }

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Edits to the selected model, such as IsChanged flipping, can change whether OK is
        /// enabled.
        /// </summary>
        private void _selectedEmailTemplateModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            RefreshCommands();
        }
        #endregion
        #region Commands
        #region OkCommand

        /// <summary>
        /// Gets the command used for the OK button press.
        /// </summary>
        public ICommand OkCommand { get; private set; }

        /// <summary>
        /// Determines if the OkCommand can be executed
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool CanOkCommandExecute(object value)
        {
            // OK is enabled only when a selected template has unsaved changes.
            return (!IsBusy)
                && (_emailTemplateService != null)
                && (SelectedEmailTemplateModel != null)
                && (SelectedEmailTemplateModel.IsChanged);
        }

        /// <summary>
        /// Performs the command of the OkCommand
        /// </summary>
        /// <param name="value"></param>
        private void OkCommandExecuted(object value)
        {
            if(_emailTemplateService == null)
                return;

            // With nothing to save, OK just closes the dialog.
            if((SelectedEmailTemplateModel == null)
                || (!SelectedEmailTemplateModel.IsChanged))
            {
                _emailTemplateService.CloseEmailTemplateDialog();
                return;
            }

            List<string> nameList = null;

            if(TemplateList != null)
            {
                // The current template names are handed to the service with the model being saved;
                // null is passed when there is no list.
                nameList = TemplateList.Select(t => t.Name).ToList();
            }

            // On success the changes are accepted and the list is reloaded, which reselects the
            // first template. On failure the dialog stays open and the edits remain pending.
            if(_emailTemplateService.SaveEmailTemplate(TemplateFolderLocation, nameList, SelectedEmailTemplateModel))
            {
                SelectedEmailTemplateModel.AcceptChanges();
                LoadEmailTemplates();

                _emailTemplateService.CloseEmailTemplateDialog();
            }
        }
        #endregion
        #region CancelCommand

        /// <summary>
        /// Gets the command used to cancel the dialog.
        /// </summary>
        public ICommand CancelCommand { get; private set; }

        /// <summary>
        /// Determines if the CancelCommand can be executed.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanCancelCommandExecute(object obj)
        {
            return !IsBusy;
        }

        /// <summary>
        /// Performs the command of the CancelCommand.
        /// </summary>
        /// <param name="obj"></param>
        private void CancelCommandExecuted(object obj)
        {

            if(SelectedEmailTemplateModel != null)
            {
                // Edits are discarded before the dialog closes, so the model returns to its last
                // accepted state.
                SelectedEmailTemplateModel.RejectChanges();
            }

            if(_emailTemplateService != null)
            {
                _emailTemplateService.CloseEmailTemplateDialog();
            }
        }
        #endregion
        #region DeleteCommand

        /// <summary>
        /// Gets the command used to delete a Email Template.
        /// </summary>
        public ICommand DeleteCommand { get; private set; }

        /// <summary>
        /// Determines if it can perform the delete command.
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private bool CanDeleteCommandExecute(object value)
        {
            return !IsBusy
                && (SelectedEmailTemplateModel != null);
        }

        /// <summary>
        /// Performs the command of the DeleteCommand.
        /// </summary>
        /// <param name="value"></param>
        private void DeleteCommandExecuted(object value)
        {
            // Acts on the command parameter rather than on the selection, although
            // CanDeleteCommandExecute checks the selection.
            var model = value as EmailTemplateModel;

            if((model != null)
                && (_emailTemplateService != null))
            {
                // Short-circuit evaluation means the service deletes only after the user confirms.
                if(_emailTemplateService.AskToDeleteEmailTemplate(CoreLoc.Translated.StrDeleteFile, CoreLoc.Translated.StrWouldYouLikeToDeleteEmailTemplate)
                   && _emailTemplateService.DeleteEmailTemplate(TemplateFolderLocation, model))
                {
                    // Moves the selection to the previous item. For example, deleting B from A, B,
                    // C selects A, and deleting A from A, B selects B. Deleting the only item
                    // leaves the count at 0, so FirstOrDefault gives null.
                    int index = TemplateList.IndexOf(model);

                    TemplateList.Remove(model);

                    if(index > 0)
                    {
                        index--;
                    }

                    //Check index in certainty incase there are no elements left.
                    if(TemplateList.Count > index)
                    {
                        SelectedEmailTemplateModel = TemplateList.ElementAt(index);
                    }
                    else
                    {
                        SelectedEmailTemplateModel = TemplateList.FirstOrDefault();
                    }
                }
            }
        }
        #endregion
        #region BrowseLocationCommand

        /// <summary>
        /// Gets the command used to change the default template folder location.
        /// </summary>
        public ICommand BrowseLocationCommand { get; private set; }

        /// <summary>
        /// Determines if it can perform the BrowseLocationCommand.
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool CanBrowseLocationCommandExecute(object obj)
        {
            return !IsBusy;
        }

        /// <summary>
        /// Performs the command of BrowseLocationCommand.
        /// </summary>
        /// <param name="obj"></param>
        private void BrowseLocationCommandExecuted(object obj)
        {
            string location;
            // The out value is used only when the service reports success. Assigning
            // TemplateFolderLocation then reloads the list.
            if(_emailTemplateService != null
               && _emailTemplateService.ChangeTemplateFolderLocation(TemplateFolderLocation, out location))
            {
                TemplateFolderLocation = location;
            }
        }

        /// <summary>
        /// Gets the command used to send a email with a template
        /// </summary>
        public ICommand SendEmailCommand { get; private set; }

        private bool CanSendEmailCommand(object param)
        {
            // Needs a template as the parameter and an active presentation that is a document
            // context model.
            return (param is EmailTemplateModel) && _revuContextModel != null && _revuContextModel.ActivePresentationContextModel is IDocumentContextModel;
        }

        private void SendEmailCommandExcecuted(object param)
        {
            if(_emailTemplateService != null)
            {
                _emailTemplateService.SendEmailFromTemplate(param as EmailTemplateModel);
            }
        }

        /// <summary>
        /// Gets the command used to edit a email template
        /// </summary>
        public ICommand EditEmailTemplateCommand { get; private set; }

        private bool CanEditEmailTemplateCommand(object param)
        {
            return !IsBusy && (param is EmailTemplateModel);
        }

        private void EditEmailTemplateCommandExcecuted(object param)
        {
            var model = param as EmailTemplateModel;

            if(model != null && _emailTemplateService != null)
            {
                // The selection is set first, so SelectedEmailTemplateModel refers to this model
                // while EditEmailTemplate runs.
                SelectedEmailTemplateModel = model;
                _emailTemplateService.EditEmailTemplate();
            }
        }

        /// <summary>
        /// Gets the command used to add a email template
        /// </summary>
        public ICommand AddEmailTemplateCommand { get; private set; }

        private bool CanAddEmailTemplateCommand(object param)
        {
            // Always enabled, even while busy.
            return true;
        }

        private void AddEmailTemplateCommandExcecuted(object param)
        {
            if(_emailTemplateService != null)
            {
                // A new empty model becomes the selection before the service adds it, and it is
                // not placed in TemplateList here.
                SelectedEmailTemplateModel = new EmailTemplateModel();
                _emailTemplateService.AddEmailTemplate();
            }
        }
        #endregion
        #endregion
        protected override void RaisePropertyChanged([CallerMemberName] string pPropertyName = null)
        {
            // Every property notification also refreshes all commands, so the can-execute checks
            // follow IsBusy, the list and the selection.
            base.RaisePropertyChanged(pPropertyName);

            RefreshCommands();
        }

        private void RefreshCommands()
        {
            // The "is" test skips commands that are null or that do not implement IBBCommand.
            if(OkCommand is IBBCommand) { ((IBBCommand)OkCommand).RaiseCanExecuteChanged(); }
            if(CancelCommand is IBBCommand) { ((IBBCommand)CancelCommand).RaiseCanExecuteChanged(); }
            if(DeleteCommand is IBBCommand) { ((IBBCommand)DeleteCommand).RaiseCanExecuteChanged(); }
            if(BrowseLocationCommand is IBBCommand) { ((IBBCommand)BrowseLocationCommand).RaiseCanExecuteChanged(); }
            if(SendEmailCommand is IBBCommand) { ((IBBCommand)SendEmailCommand).RaiseCanExecuteChanged(); }
            if(EditEmailTemplateCommand is IBBCommand) { ((IBBCommand)EditEmailTemplateCommand).RaiseCanExecuteChanged(); }
            if(AddEmailTemplateCommand is IBBCommand) { ((IBBCommand)AddEmailTemplateCommand).RaiseCanExecuteChanged(); }
        }

        private void LoadEmailTemplates()
        {
            if((_emailTemplateService != null)
               && !string.IsNullOrEmpty(TemplateFolderLocation))
            {
                var emailTemplateModels = _emailTemplateService.GetEmailTemplates(TemplateFolderLocation);

                if(emailTemplateModels != null)
                {
                    // The list is ordered by Name, and the selection is reset to the first
                    // template, or to null when the folder has none.
                    TemplateList = new ObservableCollection<EmailTemplateModel>(emailTemplateModels.OrderBy(t => t.Name));
                    SelectedEmailTemplateModel = TemplateList.FirstOrDefault();

                    return;
                }
            }
            //At this point there is either no _emailTemplateService or TemplateFolderLocation is empty or emailTemplateModels is null.
            TemplateList = new ObservableCollection<EmailTemplateModel>();
            SelectedEmailTemplateModel = null;
        }
    }
}
