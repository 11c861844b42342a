/*
 * Backs the change-permissions dialog. It holds editable copies of every security choice, keeps
 * related options consistent as they change, validates passwords, and applies the result to the
 * Document. The constructor builds a model from the document, passes it to the
 * IChangePermissionsManager through AddFirstModel and loads it. SavedSettings holds preset names
 * in the same order as SavedModels, and CurrentSettingIndex switches between presets. Property
 * setters cascade into each other and into ValidatePassword, whose MessageLabel gates the OK and
 * Save commands. OK runs SetPolicy, which turns the choices into PrivilegesFlags and writes them
 * inside a document transaction.
 */
using System;
using System.Windows.Input;
using System.Collections.Generic;
using Mirilix.Core.Application.ViewModel;
using Mirilix.Core.Framework;
using DradeZa;
using DradeZa.Util;
using DradeZa.Security;

namespace Mirilix.Core.Application
{
    public class ChangePermissionsViewModel : BaseViewModel
	{		
        //When the password field is non empty, but there is a password already set it will be initialized to the DEFAULT_PASSWORD
        //If there is still this string when SetPolicy() is called the previous password will be used
        public const string DEFAULT_PASSWORD = "********";

        #region Private Members
        /// <summary>
        /// Backing fields for the bound properties; LoadModel and SetPolicy write them directly so
        /// the setters' side effects do not run.
        /// </summary>
        private bool _requirePassword = false;
        private bool _enablePermissions = false;
        private bool _allowPrinting;
        private Printing _printingQuality;
        private bool _allowChanges = false;
        private Changes _changeType;
        private bool _allowCopying = false;
        private bool _allowExtracting = false;

        /// <summary>
        /// Editable state of each control; all of them follow EnablePermissions, and the quality
        /// and change-type pickers also need their own checkbox on.
        /// </summary>
        private bool _allowPrintingEnabled;
        private bool _printingQualityEnabled;
        private bool _allowChangesEnabled;
        private bool _changeTypeEnabled;
        private bool _allowCopyingEnabled;
        private bool _allowExtractingEnabled;
       
        private string _openPassword = string.Empty;
        private string _openPasswordConfirm = string.Empty;
        private string _masterPassword = string.Empty;
        private string _masterPasswordConfirm = string.Empty;
        private string _messageLabel = string.Empty;

        private EncryptionLevelEnum _encryptionLevel;
        /// <summary>
        /// Preset names, index for index with _savedModels; every insert or removal must touch both
        /// lists.
        /// </summary>
        private List<String> _savedSettings;
        /// <summary>
        /// Starts at 0, the model built from the document in the constructor.
        /// </summary>
        private int _currentSettingIndex;

        private Document _document;
        private IChangePermissionsManager _manager;
        private List<IChangePermissionsModel> _savedModels;
        #endregion

        #region Dialog Results
        /// <summary>
        /// ChangePermissionsModel persists these as integers, so existing members must keep their
        /// numbers; None is -1, outside the 0 to 3 range of the selectable kinds.
        /// </summary>
        public enum Changes
        {
            FormFields, FormFieldsAndMarkups, InsertDeleteRotate, AllExceptExtract, None=-1
        }

        /// <summary>
        /// Also persisted as integers; NoPrinting is -1.
        /// </summary>
        public enum Printing
        {
            LowRes, HighRes, NoPrinting=-1
        }
        #endregion

        #region ViewModel
        public ChangePermissionsViewModel(Document pDocument, IChangePermissionsManager pManager, IDocumentSecurityDialogService pDialogService)
            :base()
        {
            _document = pDocument;
            _manager = pManager;
            _savedModels = _manager.SavedModels;
            IChangePermissionsModel savedModelZero = new ChangePermissionsModel(pDocument);
            _manager.AddFirstModel(savedModelZero);

            LoadModel(savedModelZero);

            // Names are copied from _savedModels after AddFirstModel has run and in the same
            // order, so index i in both lists refers to the same preset.
            _savedSettings = new List<string>();
            for (int i = 0; i<_savedModels.Count;i++)
            {
                string p = _savedModels[i].Name;
                _savedSettings.Add(p);
            }

            DialogService = pDialogService;


            OkPressedCommand = new RelayCommand(OkPressedCommandExecute, OkPressedCommandCanExecute, this);
            SavePressedCommand = new RelayCommand(SavePressedCommandExecute, SavePressedCommandCanExecute, this);
            DeletePressedCommand = new RelayCommand(DeletePressedCommandExecute, DeletePressedCommandCanExecute, this);
        }

        /// <summary>
        /// Copies a model into the backing fields without using the setters, which would otherwise
        /// reset PrintingQuality to HighRes and ChangeType to AllExceptExtract, clear passwords and
        /// run validation. Null passwords become empty strings. The Enabled flags are then
        /// recomputed from the loaded values. NotifyPropertyChanged(null) raises one notification
        /// with no property name, which under INotifyPropertyChanged means every property changed.
        /// </summary>
        private void LoadModel(IChangePermissionsModel pModel)
        {
            _requirePassword = pModel.RequirePassword;
            _openPassword = pModel.OpenPassword ?? string.Empty;
            _openPasswordConfirm = pModel.OpenPasswordConfirm ?? string.Empty;
            _enablePermissions = pModel.EnablePermissions;
            _masterPassword = pModel.MasterPassword ?? string.Empty;
            _masterPasswordConfirm = pModel.MasterPasswordConfirm ?? string.Empty;
            _encryptionLevel = pModel.EncryptionLevel;
            _allowPrinting = pModel.AllowPrinting;
            _printingQuality = pModel.PrintingQuality;
            _allowCopying = pModel.AllowCopying;
            // The model's AllowAccessibility becomes the view's AllowExtracting.
            _allowExtracting = pModel.AllowAccessibility;
            _changeType = pModel.ChangeType;
            _allowChanges = pModel.AllowChanges;

            _allowCopyingEnabled = _enablePermissions;
            _allowChangesEnabled = _enablePermissions;
            _allowPrintingEnabled = _enablePermissions;
            _allowExtractingEnabled = _enablePermissions;
            _changeTypeEnabled = _allowChanges && _enablePermissions;
            _printingQualityEnabled = _allowPrinting && _enablePermissions;

            NotifyPropertyChanged(null);
        }
        #endregion

        #region Properties

        public IDocumentSecurityDialogService DialogService
        {
            get;
            private set;
        }

        #region Commands
        public ICommand OkPressedCommand
        {
            get;
            private set;
        }

        public ICommand SavePressedCommand
        {
            get;
            private set;
        }

        public ICommand DeletePressedCommand
        {
            get;
            private set;
        }
        public List<IChangePermissionsModel> SavedModels
        {
            get { return _savedModels; }
            set { _savedModels = value; }
        }
        #endregion

        #region Password Protect Bindings
        /// <summary>
        /// Turning this off clears both open password fields; their setters then find both fields
        /// empty and leave RequirePassword false, so the cascade ends there.
        /// </summary>
        public bool RequirePassword
        {
            get { return _requirePassword; }
            set 
            {
                _requirePassword = value;
                if (value == false)
                {
                    if (!string.IsNullOrEmpty(_openPassword) || !string.IsNullOrEmpty(_openPasswordConfirm))
                    {
                        OpenPassword = string.Empty;
                        OpenPasswordConfirm = string.Empty;
                    }
                }
                ValidatePassword();
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Typing into either open password field turns RequirePassword on, and clearing both turns
        /// it off, through OpenPasswordFieldCheckLogic.
        /// </summary>
        public string OpenPassword
        {
            get { return _openPassword; }
            set 
            { 
                _openPassword = value;
                OpenPasswordFieldCheckLogic();
                ValidatePassword();
                NotifyPropertyChanged();
            }
        }

        public string OpenPasswordConfirm
        {
            get { return _openPasswordConfirm; }
            set 
            { 
                _openPasswordConfirm = value;
                OpenPasswordFieldCheckLogic();
                ValidatePassword();
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Change Permissions Bindings
        /// <summary>
        /// Besides clearing the master fields when turned off, this sets every permission control's
        /// enabled state. PrintingQualityEnabled is assigned after AllowPrintingEnabled because
        /// that setter also overwrites _printingQualityEnabled, so the combined value wins.
        /// </summary>
        public bool EnablePermissions
        {
            get { return _enablePermissions; }
            set 
            {
                _enablePermissions = value;
                if (value == false)
                {
                    if (!string.IsNullOrEmpty(_masterPassword) || !string.IsNullOrEmpty(_masterPasswordConfirm))
                    {
                        MasterPassword = string.Empty;
                        MasterPasswordConfirm = string.Empty;
                    }
                }
                AllowPrintingEnabled = value;
                PrintingQualityEnabled = _allowPrinting && value;

                AllowChangesEnabled = value;
                ChangeTypeEnabled = _allowChanges && value;

                AllowCopyingEnabled = value;
                AllowExtractingEnabled = value;

                ValidatePassword();
                NotifyPropertyChanged();
            }
        }

        public string MasterPassword
        {
            get { return _masterPassword; }
            set 
            { 
                _masterPassword = value;
                MasterPasswordFieldCheckLogic();
                ValidatePassword();
                NotifyPropertyChanged();
            }
        }

        public string MasterPasswordConfirm
        {
            get { return _masterPasswordConfirm; }
            set 
            { 
                _masterPasswordConfirm = value;
                MasterPasswordFieldCheckLogic();
                ValidatePassword();
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Each toggle resets the quality: on selects HighRes and off selects NoPrinting, so a
        /// chosen LowRes becomes HighRes after switching printing off and on again.
        /// </summary>
        public bool AllowPrinting
        {
            get { return _allowPrinting; }
            set 
            { 
                _allowPrinting = value;
                PrintingQualityEnabled = value;
                PrintingQuality = value == true ? Printing.HighRes : Printing.NoPrinting;
                NotifyPropertyChanged();

            }
        }

        public Printing PrintingQuality
        {
            get { return _printingQuality; }
            set 
            { 
                _printingQuality = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Each toggle resets the kind: on selects AllExceptExtract and off selects None.
        /// </summary>
        public bool AllowChanges
        {
            get { return _allowChanges; }
            set 
            {
                _allowChanges = value;
                ChangeTypeEnabled = value;
                ChangeType = value == true ? Changes.AllExceptExtract : Changes.None;
                NotifyPropertyChanged();
            }
        }

        public Changes ChangeType
        {
            get { return _changeType; }
            set
            {
                _changeType = value;
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Copying implies extracting: turning copying on forces AllowExtracting on, and turning
        /// extracting off forces copying off. Each cascade calls the other setter with the value
        /// that does not trigger a call back, so it stops after one step.
        /// </summary>
        public bool AllowCopying
        {
            get { return _allowCopying; }
            set 
            { 
                _allowCopying = value;
                if (value == true)
                {
                    AllowExtracting = value;
                }
                NotifyPropertyChanged();
            }
        }

        public bool AllowExtracting
        {
            get { return _allowExtracting; }
            set 
            { 
                _allowExtracting = value;
                if (value == false)
                {
                    AllowCopying = value;
                }
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Message Label
        /// <summary>
        /// An empty label means the current input is valid; both OK and Save require it.
        /// </summary>
        public string MessageLabel
        {
            get { return _messageLabel; }
            set 
            {
                _messageLabel = value;
                NotifyPropertyChanged();   
            }
        }
        #endregion

        #region Special Properties
        /// <summary>
        /// Also sets _printingQualityEnabled to the same value without raising a notification for
        /// PrintingQualityEnabled.
        /// </summary>
        public bool AllowPrintingEnabled
        {
            get { return _allowPrintingEnabled; }
            set
            {
                _allowPrintingEnabled = value;
                _printingQualityEnabled = _allowPrintingEnabled;
                NotifyPropertyChanged();
            }
        }

        public bool PrintingQualityEnabled
        {
            get { return _printingQualityEnabled; }
            set 
            {
                _printingQualityEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool AllowChangesEnabled
        {
            get { return _allowChangesEnabled; }
            set 
            { 
                _allowChangesEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool ChangeTypeEnabled
        {
            get { return _changeTypeEnabled; }
            set 
            {
                _changeTypeEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool AllowCopyingEnabled
        {
            get { return _allowCopyingEnabled; }
            set
            {
                _allowCopyingEnabled = value;
                NotifyPropertyChanged();
            }
        }

        public bool AllowExtractingEnabled
        {
            get { return _allowExtractingEnabled; }
            set 
            { 
                _allowExtractingEnabled = value;
                NotifyPropertyChanged();            
            }
        }
        #endregion

        #region Important
        public EncryptionLevelEnum EncryptionLevel 
        {
            get { return _encryptionLevel; }
            set 
            { 
                _encryptionLevel = value; 
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Selecting a preset loads it and then runs ValidatePassword, because LoadModel bypasses
        /// the setters that normally validate. The value must be a valid index into SavedModels, or
        /// the list indexer throws.
        /// </summary>
        public int CurrentSettingIndex
        {
            get { return _currentSettingIndex; }
            set 
            { 
                _currentSettingIndex = value;
                LoadModel(SavedModels[value]);
                ValidatePassword();
                NotifyPropertyChanged();
            }
        }

        public List<string> SavedSettings
        {
            get { return _savedSettings; }
            set 
            { 
                _savedSettings = value;
                NotifyPropertyChanged();
            }
        }
        #endregion
        #endregion

        #region Command Delegates

        #region DeletePressed
        private void DeletePressedCommandExecute(object pObject)
        {
            DialogService.PresentDeleteWarning(SavedSettings[_currentSettingIndex],() =>
            {        
                // The index is captured and the selection moved to 0 first, so the setter loads
                // the document model before the entry is removed. Both lists then lose the same
                // index, and the updated list is handed back to the manager.
                int index = _currentSettingIndex;
                CurrentSettingIndex = 0;
                SavedModels.RemoveAt(index);
                SavedSettings.RemoveAt(index);
                _manager.SavedModels = SavedModels;
                NotifyPropertyChanged("SavedModels");
            });
        }

        /// <summary>
        /// Preset 0, the settings read from the document, cannot be deleted.
        /// </summary>
        private bool DeletePressedCommandCanExecute(object pObject)
        {
            return _currentSettingIndex != 0;
        }
        #endregion

        #region SavePressed
        private void SavePressedCommandExecute(object pObject)
        {
            DialogService.PresentSavePresetName(InputModel, IsDuplicate);
        }

        /// <summary>
        /// Builds a new preset from the current backing fields. An existing name is replaced in
        /// place at its index and a new name is appended. Either way the selection moves to that
        /// preset, which reloads the same values and revalidates, and the manager receives the
        /// updated list. Example: with presets [document, A], saving as A replaces index 1, while
        /// saving as B appends at index 2.
        /// </summary>
        private void InputModel(String pName)
        {
            ChangePermissionsModel savedModel = new ChangePermissionsModel();
            savedModel.RequirePassword = _requirePassword;
            savedModel.OpenPassword = _openPassword;
            savedModel.OpenPasswordConfirm = _openPasswordConfirm;
            savedModel.EnablePermissions = _enablePermissions;
            savedModel.MasterPassword = _masterPassword;
            savedModel.MasterPasswordConfirm = _masterPasswordConfirm;
            savedModel.EncryptionLevel = _encryptionLevel;
            savedModel.AllowPrinting = _allowPrinting;
            savedModel.PrintingQuality = _printingQuality;
            savedModel.AllowCopying = _allowCopying;
            savedModel.AllowAccessibility = _allowExtracting;
            savedModel.ChangeType = _changeType;
            savedModel.AllowChanges = _allowChanges;
            savedModel.Name = pName;
            int index = SavedSettings.FindIndex(a => a == pName);
            if (index < 0)
            {
                SavedModels.Add(savedModel);
                SavedSettings.Add(savedModel.Name);
                CurrentSettingIndex = SavedModels.IndexOf(savedModel);
            }
            else
            {
                SavedModels[index] = savedModel;
                SavedSettings[index] = savedModel.Name;
                CurrentSettingIndex = index;
            }
            _manager.SavedModels = SavedModels;
            NotifyPropertyChanged("SavedModels");
        }

        /// <summary>
        /// Exact, case-sensitive match against the preset names; passed to the save dialog together
        /// with InputModel.
        /// </summary>
        private bool IsDuplicate(String pName)
        {
            if (SavedSettings.Exists(a => a == pName))
            {
                return true;
            }
            return false;
        }

        private bool SavePressedCommandCanExecute(object pObject)
        {
            // Saving needs at least one password option on and no validation message; on bools, |
            // gives the same result as || here.
            return (_requirePassword | _enablePermissions) && string.IsNullOrEmpty(_messageLabel);
        }
        #endregion

        #region OkPressed
        private void OkPressedCommandExecute(object pObject)
        {
            SetPolicy(_document, MasterPassword, OpenPassword);
        }

        private bool OkPressedCommandCanExecute(object pObject)
        {
            return string.IsNullOrEmpty(_messageLabel);
        }

        #region Ok
        /// <summary>
        /// Keeps RequirePassword in step with the fields: true when either field has text. The
        /// inequality check stops RequirePassword's setter from being re-entered when the value
        /// already matches.
        /// </summary>
        private void OpenPasswordFieldCheckLogic()
        {
            bool check = !string.IsNullOrEmpty(_openPasswordConfirm) || !string.IsNullOrEmpty(_openPassword);
            if (RequirePassword != check)
            {
                RequirePassword = check;
            }
        }

        /// <summary>
        /// Keeps EnablePermissions in step with the master password fields in the same way.
        /// </summary>
        private void MasterPasswordFieldCheckLogic()
        {
            bool check = !string.IsNullOrEmpty(_masterPasswordConfirm) || !string.IsNullOrEmpty(_masterPassword);
            if (EnablePermissions != check)
            {
                EnablePermissions = check;
            }
        }

        /// <summary>
        /// Builds the permission set, resolves masked passwords and writes security to pDoc only
        /// when something differs or a password is given. After showing a warning, it returns false
        /// when a masked password cannot be resolved, and nothing is written then.
        /// </summary>
        private bool SetPolicy(Document pDoc, string pMasterPassword, string pOpenPassword)
        {
            // Starts from PrivilegesAll and clears only the eight bits this dialog controls, so
            // every other bit keeps its PrivilegesAll value.
            PrivilegesFlags flags = DocSecurityManager.PrivilegesAll;
            flags &= ~(PrivilegesFlags.PrintDoc | PrivilegesFlags.PrintDocHigh
                     | PrivilegesFlags.ModifyDoc | PrivilegesFlags.Commenting | PrivilegesFlags.FillFormFields | PrivilegesFlags.AssembleDoc
                     | PrivilegesFlags.CopyFrom | PrivilegesFlags.CopyFromWAccess);

            // Copying adds both copy bits; extracting without copying adds only CopyFromWAccess.
            if (_allowCopying)
            {
                flags |= PrivilegesFlags.CopyFrom | PrivilegesFlags.CopyFromWAccess;
            }

            if (_allowExtracting)
            {
                flags |= PrivilegesFlags.CopyFromWAccess;
            }

            // Changes.None matches no case and adds nothing. Example: FormFields with LowRes
            // printing and extracting only gives PrivilegesAll without PrintDocHigh, ModifyDoc,
            // Commenting, AssembleDoc and CopyFrom.
            switch (_changeType)
            {
                case Changes.FormFieldsAndMarkups:
                    flags |= PrivilegesFlags.Commenting | PrivilegesFlags.FillFormFields;
                    break;
                case Changes.FormFields:
                    flags |= PrivilegesFlags.FillFormFields;
                    break;
                case Changes.AllExceptExtract:
                    flags |= PrivilegesFlags.Commenting | PrivilegesFlags.ModifyDoc | PrivilegesFlags.FillFormFields;
                    break;
                case Changes.InsertDeleteRotate:
                    flags |= PrivilegesFlags.AssembleDoc;
                    break;
            }

            // NoPrinting adds no print bit.
            switch (_printingQuality)
            {
                case Printing.HighRes:
                    flags |= PrivilegesFlags.PrintDocHigh | PrivilegesFlags.PrintDoc;
                    break;
                case Printing.LowRes:
                    flags |= PrivilegesFlags.PrintDoc;
                    break;
            }

            // The mask means the field was left as loaded. When SecurityOwnerPasswordEntered is
            // null, any restriction is refused with a warning, and without restrictions the master
            // password becomes empty. When it is not null, null is passed on.
            if (pMasterPassword == DEFAULT_PASSWORD)
            {
                pMasterPassword = null;

                if (pDoc.SecurityOwnerPasswordEntered == null)
                {
                    if (flags != DocSecurityManager.PrivilegesAll)
                    {
                        DialogService.PresentWarning(Core.Application.Properties.Resources.StrMasterPasswordMustBeSetToChangePermissions);
                        return false;
                    }

                    pMasterPassword = string.Empty;
                }
            }

            // An unchanged open password mask requires SecurityUserPasswordEntered; without it the
            // method warns and stops.
            if (pOpenPassword == DEFAULT_PASSWORD)
            {
                pOpenPassword = null;

                if (pDoc.SecurityUserPasswordEntered == null)
                {
                    DialogService.PresentWarning(Core.Application.Properties.Resources.StrOpenPasswordMustBeSetToLockDocument);
                    return false;
                }
            }

            // The resolved values go into the backing fields directly, without change
            // notifications.
            _masterPassword = pMasterPassword;
            _openPassword = pOpenPassword;



            if (_openPassword == string.Empty)
            {
                _openPassword = string.Empty;
            }
            if (_masterPassword == string.Empty)
            {
                _masterPassword = string.Empty;
            }          
            // Without a master password all privileges are granted, whatever was chosen above.
            if (_masterPassword == string.Empty)
            {
                flags = DocSecurityManager.PrivilegesAll;
            }


            // b1 and b2 compare having a password with the document's current state; null counts
            // as having one here because it differs from string.Empty. b3 compares privilege bits
            // and b4 compares the encryption level.
            bool b1;
            b1 = _masterPassword != string.Empty != pDoc.SecurityOwnerPasswordSet;
            bool b2;
            b2 = _openPassword != string.Empty != pDoc.SecurityUserPasswordSet;
            bool b3;
            b3 = flags != pDoc.DocSecurityFlags.FileFlags;
            bool b4;
            b4 = _encryptionLevel != pDoc.EncryptionLevel;

            // Any non-empty password forces a write even when nothing else differs.
            if (b1 || b2 || b3 ||  b4
                || !string.IsNullOrEmpty(_masterPassword) || !string.IsNullOrEmpty(_openPassword)) 
            {
                // SetSecurityPrivilegeFlags runs between TransactionStart and TransactionEnd, and
                // the confirmation is shown only after the transaction closes.
                pDoc.TransactionStart("Update Security", DocTransRebuildEnum.Security);

                pDoc.SetSecurityPrivilegeFlags(_encryptionLevel, _masterPassword, _openPassword, flags);
                
                pDoc.TransactionEnd();
                DialogService.PresentSetPolicyConfirmWithSuppression();
            }
            // Also returns true when nothing needed writing.
            return true;

        }
        #endregion

        #region Validate Password
        /// <summary>
        /// Sets MessageLabel to the first problem found. It checks the open password first, then
        /// the master password, then that the two passwords differ; an empty label means the input
        /// is valid. Example: both options on, with open and master both abc and matching
        /// confirmations, gives StrOpenAndMasterPasswordsMustNotMatch.
        /// </summary>
        private void ValidatePassword()
        {
            if (_requirePassword == true)
            {
                if (string.IsNullOrEmpty(_openPassword))
                {
                    MessageLabel = Core.Application.Properties.Resources.StrEnterAUserPassword;
                    return;
                }

                if (_openPassword != _openPasswordConfirm)
                {
                    MessageLabel = Core.Application.Properties.Resources.StrOpenPasswordsDoNotMatch;
                    return;
                }
            }
            if (_enablePermissions)
            {
                if (string.IsNullOrEmpty(_masterPassword))
                {
                    MessageLabel = Core.Application.Properties.Resources.StrEnterAMasterPassword;
                    return;
                }

                if (_masterPassword != _masterPasswordConfirm)
                {
                    MessageLabel = Core.Application.Properties.Resources.StrMasterPasswordsDoNotMatch;
                    return;
                }
            }

            if (_requirePassword && _enablePermissions && _openPassword == _masterPassword)
            {
                MessageLabel = Core.Application.Properties.Resources.StrOpenAndMasterPasswordsMustNotMatch;
                return;
            }

            MessageLabel = string.Empty;
        }
        #endregion
        #endregion
        #endregion
    }
}
