/*
 * Drives a dialog that changes PDF security settings (open and edit passwords, printing, allowed
 * changes, copy and accessibility, encryption level) on one or more documents. Nearly every bound
 * property reads and writes straight through to currentSecurityPolicy, the current item of the
 * shared policy manager, so switching a preset replaces the backing object and refreshes every
 * binding. Init must run after the constructor: it fetches the manager and seeds the policy from
 * the active document's security flags, while _bInSetup keeps those writes from counting as user
 * edits. OnOkExecute applies the one policy to each listed document that has pages.
 * ChangeSecurityFileValidator is handed to the file selector and used by CanChangeSecurity to
 * reject documents and ask for an owner password when one is needed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Forms;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using DradeZa;
using DradeZa.Security;
using DradeZa.Util;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Dialogs.DocumentSecurity;
using Mirilix.Windows.Dialogs.PagesManagement;
using Mirilix.Windows.Support.DocumentManagement;
using System.Collections.Specialized;
using Mirilix.Core.Utilities.GUI;
using System.Windows;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Framework.Dialogs;

namespace Mirilix.Windows.Dialogs
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// ViewModel for <see cref="DialogChangeSecurity"/> Window.
    /// </summary>
    public class DialogChangeSecurityViewModel : WindowViewModel
    {
        /// <summary>
        /// Resource key passed to PromptForSaveMultipleFiles when several files will be modified.
        /// </summary>
        private const string KEY_SECURITY_MULTI_MOD_MSG = "SecurityMuiltiModMsg";

        /// <summary>
        /// Null until Init assigns it; OnOkExecute, the preset commands and the PresetNamesIndex
        /// setter all dereference it, so Init has to run first.
        /// </summary>
        private DocSecurityPolicyManager m_oDocSecurityPolicyManager;

        /// <summary>
        /// True only while Init runs, so the property setters it calls do not mark the settings as
        /// changed.
        /// </summary>
        private bool _bInSetup;
        /// <summary>
        /// Backing object for almost every bound property; the getters dereference it directly, so
        /// it must be assigned by Init before bindings read it.
        /// </summary>
        private DocSecurityPolicyItem currentSecurityPolicy;

        private bool _settingsChanged;
        /// <summary>
        /// Index into PresetNames; entry 0 is the Default placeholder, which cannot be deleted and
        /// is saved under an empty name.
        /// </summary>
        private int _presetNamesIndex;

        private DropDownItem<AllowPringingEnum> _selectedAllowPrintingItem;

        private DropDownItem<AllowChangesEnum> _selectedAllowChangeItem;

        private readonly string CATEGORY_NAME = "Change Security";
        /// <summary>
        /// Fallback position used by FetchAllowChangeDropItem; 3 is
        /// AllModificationsExceptExtractingPages, the last of the four entries below.
        /// </summary>
        private readonly int indexDefaultAllowChange = 3;
        /// <summary>
        /// Entry order matters: indexDefaultAllowChange points at position 3 of this list.
        /// </summary>
        private readonly List<DropDownItem<AllowChangesEnum>> _allowChangesEnumList =
            new List<DropDownItem<AllowChangesEnum>>()
        {
            new DropDownItem<AllowChangesEnum>(AllowChangesEnum.FillInFormFields, CoreLoc.Translated.StrFillingInFormFieldsIncludingSigning),
            new DropDownItem<AllowChangesEnum>(AllowChangesEnum.FillInFormFieldsAndAddMarkup, CoreLoc.Translated.StrFillingInFormFieldsAndAddingMarkups),
            new DropDownItem<AllowChangesEnum>(AllowChangesEnum.InsertReorderDeletePages, CoreLoc.Translated.StrInsertReorderDeletePages),
            new DropDownItem<AllowChangesEnum>(AllowChangesEnum.AllModificationsExceptExtractingPages, CoreLoc.Translated.StrAllModificationsExceptExtractingPages)
        };

        /// <summary>
        /// Position 0 is HighQty and 1 is LowQty, and Init relies on those positions; there is no
        /// NoPrinting entry because that state is carried by the printing checkbox.
        /// </summary>
        private readonly List<DropDownItem<AllowPringingEnum>> _allowPrintingEnumList =
            new List<DropDownItem<AllowPringingEnum>>()
        {
            new DropDownItem<AllowPringingEnum>(AllowPringingEnum.HighQty, CoreLoc.Translated.StrHighResolution),
            new DropDownItem<AllowPringingEnum>(AllowPringingEnum.LowQty, CoreLoc.Translated.StrLowResolution)
        };

        /// <summary>
        /// The verify fields exist only here and are compared in CanSave; the main passwords are
        /// also written to the policy.
        /// </summary>
        private string _openDocPassword = "";
        private string _openDocVerifyPassword = "";
        private string _editDocPassword = "";
        private string _editDocVerifyPassword = "";

        public FileSelectorViewModel FilesViewModel { get; private set; }

        public DialogChangeSecurityViewModel(Document pActiveDocument, int pActivePage, List<int> pSelectedPages, IShowMessage messageManager, IWinDMSManager dmsManager)
        {
            _bInSetup = false;
            m_oDocSecurityPolicyManager = null;

            var securityValidator = new ChangeSecurityFileValidator(messageManager);
            // Title is read here during construction, so it must not depend on state set later.
            FilesViewModel = new FileSelectorViewModel(pActiveDocument, pActivePage, pSelectedPages, RangeGroups.Default
                , BatchOperationEnu.NotUsed, dmsManager, Title, null, securityValidator, true, false, true);
            // OK enablement depends on DocItems.Count, so it is re-evaluated on every list change.
            FilesViewModel.DocItems.CollectionChanged += DocItems_CollectionChanged;

            //Security preset names.
            PresetNames = new ObservableCollection<string>();
            // The Default placeholder takes index 0; Init appends the saved preset names after it.
            PresetNames.Add(CoreLoc.Translated.DefaultAngleBracketed);
            PresetSave = new RelayCommand<object>(PresetSaveCommand, CanPresetSave);
            PresetDelete = new RelayCommand<object>(PresetDeleteCommand, CanPresetDelete);

            // Closes the file selector without saving, then ends the dialog with Cancel.
            CleanupClosingCommand = new RelayCommand<object>(e =>
            {                
                FilesViewModel.Close(false, null, Document.SaveTypeEnum.FinalizedCopy);
                RequestClose(BBDialogResult.Cancel);
            });
        }

        public IBBCommand CleanupClosingCommand { get; private set; }

        /// <inheritdoc/>
        protected override void OnCancelExecute(object arg)
        {
            // Releases the file selector state before the base class closes the dialog.
            FilesViewModel.Close(false, null, Document.SaveTypeEnum.FinalizedCopy);
            base.OnCancelExecute(arg);
        }

        /// <summary>
        /// Used both for OK and, together with _settingsChanged, for saving a preset. For example,
        /// with the open password checked, "abc" against "abd" compares non-zero and the result is
        /// false.
        /// </summary>
        private bool CanSave()
        {
            // A MIP document blocks saving whatever the other fields hold.
            if (FilesViewModel?.ActiveDocumentItem != null && FilesViewModel.ActiveDocumentItem.Document.IsMipDocument)
            {
                return false;
            }

            bool bRes = true;
            // A checked password needs both entries non-empty and equal; when unchecked the field
            // contents are ignored.
            if (IsOpenDocPasswordSet && (String.IsNullOrEmpty(OpenDocPassword) || String.IsNullOrEmpty(OpenDocVerifyPassword) || (String.Compare(OpenDocPassword, OpenDocVerifyPassword) != 0)))
                bRes = false;

            if (IsEditDocPasswordSet && (String.IsNullOrEmpty(EditDocPassword) || String.IsNullOrEmpty(EditDocVerifyPassword) || (String.Compare(EditDocPassword, EditDocVerifyPassword) != 0)))
                bRes = false;

            // With no documents listed there is nothing to apply.
            if (FilesViewModel.DocItems.Count == 0)
                bRes = false;
            return bRes;
        }

        /// <inheritdoc />
        protected override bool OnOkCanExecute(object arg)
        {
            return CanSave();
        }

        /// <inheritdoc />
        protected override void OnOkExecute(object arg)
        {
            // Either prompt can abort before any document is changed.
            if (!FilesViewModel.CheckAndDisplayZeroPageFiles())
            {
                return;
            }

            if (!FilesViewModel.PromptForSaveMultipleFiles(KEY_SECURITY_MULTI_MOD_MSG))
            {
                return;
            }

            // The check-in token is taken before the changes and handed to Close at the end.
            var checkInToken = FilesViewModel.PromptForCheckInMessage();

            // Only the first document not already in TempDocuments gets shouldTempSave true.
            // Example: A is a temp document, B and C are not, so A gets false, B true and C false.
            bool bHasSetTempDocument = false;

            foreach (IPageRangeDocItem docItem in FilesViewModel.DocItems)
            {
                // Documents with no selected pages are skipped entirely.
                if (docItem.Pages.Count > 0)
                {
                    Document doc = docItem.Document;
                    bool shouldTempSave = !bHasSetTempDocument && !FilesViewModel.TempDocuments.Contains(doc);
                    if (shouldTempSave)
                    {
                        bHasSetTempDocument = true;
                    }

                    // The same policy object is applied to every document; a failure is reported
                    // for that file and the loop goes on.
                    if ( !m_oDocSecurityPolicyManager.CurrentItem.SetPolicy(doc, EditDocPassword, OpenDocPassword, shouldTempSave) )
                    {
                        PDFUtil.Report.Err(CATEGORY_NAME, string.Format(CoreLoc.Translated.ErrChangeSecurityErrorFmt, doc.BaseFileName));
                    }
                }
            }
            // The chosen encryption level is written to preferences only when the manager reports
            // the current item as not saved.
            if (!m_oDocSecurityPolicyManager.IsCurrentSaved)
            {
                APreferences.Keg.EncryptionLevel = EncryptionLevel;
            }

            // Closes with saving enabled, using the document save mode from preferences.
            FilesViewModel.Close(true, checkInToken, APreferences.Keg.DocumentSaveMode);
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// Handles the collection changed event for the DocItems collection.
        /// </summary>
        private void DocItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Re-queries CanSave, whose result depends on the document count.
            OkCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Returns false when the manager has no current policy, true with a null document
        /// (defaults only), pBatch when no documents are listed, and otherwise true after copying
        /// the document's security into the policy. The finally block clears _bInSetup even if a
        /// step throws.
        /// </summary>
        public bool Init(Document pDoc, bool pBatch)
        {
            _bInSetup = true;
            try
            {
                m_oDocSecurityPolicyManager = Revu.Application.DocSecurityPolicyManager;

                // Selects item 0 with no name, matching PresetNamesIndex 0 and the Default entry.
                m_oDocSecurityPolicyManager.SetItem(0, null);

                // Preset names.
                foreach(string sPreset in m_oDocSecurityPolicyManager.DocSecurityPolicyNames)
                {
                    // Empty preset names are not added to the list.
                    if (!String.IsNullOrEmpty(sPreset))
                    {
                        PresetNames.Add(sPreset);
                    }
                }
                if(m_oDocSecurityPolicyManager == null || m_oDocSecurityPolicyManager.CurrentItem == null)
                {
                    return false;
                }
                currentSecurityPolicy = m_oDocSecurityPolicyManager.CurrentItem;

                // Assigned to the fields rather than the properties, so the policy's values are
                // not overwritten; the change item falls back to position 3 when the policy's
                // value is not in the list.
                _selectedAllowPrintingItem = _allowPrintingEnumList[0];
                _selectedAllowChangeItem = FetchAllowChangeDropItem(currentSecurityPolicy.AllowChanges);

                if (pDoc is null)
                {
                    return true;
                }

                // Nothing listed to read from, so the result is left to the batch flag.
                if (FilesViewModel.DocItems.Count == 0)
                {
                    return pBatch;
                }

                DocSecurityFlags docSecurityFlag = pDoc.DocSecurityFlagsUpdated.FileDocSecurityFlags;

                // For a MIP document the passwords and printing are not read, but the change and
                // copy flags below still are.
                if (!pDoc.IsMipDocument)
                {
                    // These setters run while _bInSetup is true, so SettingsChanged returns early.
                    IsOpenDocPasswordSet = pDoc.SecurityUserPasswordSet;
                    if (IsOpenDocPasswordSet)
                    {
                        OpenDocPassword = pDoc.SecurityUserPasswordEntered;
                        OpenDocVerifyPassword = pDoc.SecurityUserPasswordEntered;
                    }
                    currentSecurityPolicy.HasOpenPassword = IsOpenDocPasswordSet;

                    IsEditDocPasswordSet = pDoc.SecurityOwnerPasswordSet;
                    if (IsEditDocPasswordSet)
                    {
                        EditDocPassword = pDoc.SecurityOwnerPasswordEntered;
                        EditDocVerifyPassword = EditDocPassword;
                    }
                    currentSecurityPolicy.HasMasterPassword = IsEditDocPasswordSet;

                    // Starts at NoPrinting and upgrades only when FlagPrintDoc is set;
                    // FlagPrintDocHigh then picks High (position 0), otherwise Low (position 1).
                    currentSecurityPolicy.AllowPrinting = AllowPringingEnum.NoPrinting;
                    if (docSecurityFlag.FlagPrintDoc)
                    {
                        if (docSecurityFlag.FlagPrintDocHigh)
                        {
                            currentSecurityPolicy.AllowPrinting = AllowPringingEnum.HighQty;
                            SelectedAllowPrintingItem = _allowPrintingEnumList[0];
                        }
                        else
                        {
                            currentSecurityPolicy.AllowPrinting = AllowPringingEnum.LowQty;
                            SelectedAllowPrintingItem = _allowPrintingEnumList[1];
                        }
                    };
                }

                // Flags are checked in priority order, first match wins: modify, commenting, form
                // fields, assembly. Example: commenting and assembly both set gives
                // FillInFormFieldsAndAddMarkup.
                currentSecurityPolicy.AllowChanges = AllowChangesEnum.None;
                if (docSecurityFlag.FlagModifyDoc)
                {
                    currentSecurityPolicy.AllowChanges = AllowChangesEnum.AllModificationsExceptExtractingPages;
                }
                else if (docSecurityFlag.FlagCommenting)
                {
                    currentSecurityPolicy.AllowChanges = AllowChangesEnum.FillInFormFieldsAndAddMarkup;
                }
                else if (docSecurityFlag.FlagFillFormFields)
                {
                    currentSecurityPolicy.AllowChanges = AllowChangesEnum.FillInFormFields;
                }
                else if (docSecurityFlag.FlagAssembleDoc)
                {
                    currentSecurityPolicy.AllowChanges = AllowChangesEnum.InsertReorderDeletePages;
                }
                // When nothing is allowed, the dropdown keeps the item chosen earlier, which
                // ChkBoxAllowChange restores if the box is checked later.
                if (currentSecurityPolicy.AllowChanges != AllowChangesEnum.None)
                {
                    SelectedAllowChangeItem = FetchAllowChangeDropItem(currentSecurityPolicy.AllowChanges);
                }

                // FlagCopyFrom grants both copying and accessibility, FlagCopyFromWAccess grants
                // accessibility only, and neither leaves both false.
                currentSecurityPolicy.AllowCopyingTextGraphics = false;
                currentSecurityPolicy.AllowAccessibility = false;
                if (docSecurityFlag.FlagCopyFrom)
                {
                    currentSecurityPolicy.AllowCopyingTextGraphics = true;
                    currentSecurityPolicy.AllowAccessibility = true;
                }
                else if (docSecurityFlag.FlagCopyFromWAccess)
                {
                    currentSecurityPolicy.AllowAccessibility = true;
                }

                EncryptionLevel = pDoc.EncryptionLevel;

                return true;
            }
            finally
            {
                _bInSetup = false;
            }
        }

        /// <summary>
        /// Pre-check before the dialog opens; a validation failure shows the validator's message as
        /// a warning over the parent window.
        /// </summary>
        public static bool CanChangeSecurity(Document pDocument, IShowMessage messageManager)
        {
            if (Redline.Core == null || pDocument == null || pDocument.IsMipDocument)
            {
                return false;
            }

            var fileValidator = new ChangeSecurityFileValidator(messageManager);
            if (!fileValidator.Validate(pDocument))
            {
                DialogMessage error = new DialogMessage(DialogMessage.DialogMessageEnum.Warn, fileValidator.ErrorMessage);
                error.ShowDialog(Redline.Core.ParentWindow);
                return false;
            }

            return true;
        }

        #region Security Presets

        public ObservableCollection<string> PresetNames { get; }

        /// <summary>
        /// Changing the index switches the manager's item, reloads both passwords into the main and
        /// verify fields from the new policy so they match, and raises a change for every property
        /// because the backing object is new.
        /// </summary>
        public int PresetNamesIndex
        {
            get
            {
                return _presetNamesIndex;
            }
            set
            {
                if (_presetNamesIndex != value)
                {
                    _presetNamesIndex = value;
                    m_oDocSecurityPolicyManager.SetItem(_presetNamesIndex, PresetNames[_presetNamesIndex]);
                    currentSecurityPolicy = m_oDocSecurityPolicyManager.CurrentItem;
                    OpenDocPassword = currentSecurityPolicy.OpenPassword;
                    OpenDocVerifyPassword = currentSecurityPolicy.OpenPassword;
                    EditDocPassword = currentSecurityPolicy.MasterPassword;
                    EditDocVerifyPassword = currentSecurityPolicy.MasterPassword;
                    RaisePropertyChanged(null);
                }
            }
        }

        /// <summary>
        /// Marks the settings as edited and re-evaluates PresetSave, except during Init.
        /// </summary>
        private void SettingsChanged()
        {
            if (_bInSetup)
                return;

            _settingsChanged = true;
            PresetSave.RaiseCanExecuteChanged();
        }

        public IBBCommand PresetSave { get; }

        /// <summary>
        /// A preset can only be saved after an edit and while the current values would pass
        /// CanSave.
        /// </summary>
        private bool CanPresetSave(object arg)
        {
            return _settingsChanged && CanSave();
        }

        private void PresetSaveCommand(object arg)
        {
           // The Default entry passes an empty name; on a new addition the returned name is
           // appended and selected, which runs the PresetNamesIndex reload.
           string sName = (PresetNamesIndex != 0) ? PresetNames[PresetNamesIndex] : "";
            bool bAdded;
            string sAddedName;
            if (m_oDocSecurityPolicyManager.SaveItem((IWin32Window)null, sName, out bAdded, out sAddedName))
            {
                if (bAdded)
                {
                    PresetNames.Add(sAddedName);
                    PresetNamesIndex = PresetNames.Count - 1;
                    PresetDelete.RaiseCanExecuteChanged();
                }            
            }
        }

        public IBBCommand PresetDelete { get; }

        /// <summary>
        /// The Default entry at index 0 can never be deleted.
        /// </summary>
        private bool CanPresetDelete(object arg)
        {
            return PresetNamesIndex > 0;
        }

        private void PresetDeleteCommand(object arg)
        {
            if (PresetNamesIndex <= 0)
                return;
            
            string sName = PresetNames[PresetNamesIndex];
            DialogQuestion dlgQuestion = new DialogQuestion();
            dlgQuestion.SetupQuestion(CoreLoc.Translated.StrDeleteSettings, string.Format(CoreLoc.Translated.StrAreYouSureDeleteSaveDocumentSecurityPolicy, sName), DialogQuestion.DialogQuestionEnum.Yes_No);
            // Only a Yes answer removes the preset, first from the manager, then from the list,
            // and then returns to Default through the PresetNamesIndex setter.
            if (DialogResult.Yes == dlgQuestion.ShowDialog())
            {
                m_oDocSecurityPolicyManager.RemoveItem(sName);
                PresetNames.Remove(sName);
                PresetNamesIndex = 0;
            }
        }
        #endregion Security Presets

        #region Device Security

        /// <summary>
        /// The checkbox state is derived from the policy; checking it takes the resolution from the
        /// current dropdown item, and unchecking stores NoPrinting while the dropdown selection is
        /// kept.
        /// </summary>
        public bool ChkBoxAllowPrinting
        {
            get
            {
                return currentSecurityPolicy.AllowPrinting != AllowPringingEnum.NoPrinting;
            }
            set
            {
                // Returns early when the state already matches, so SettingsChanged is not raised
                // without a real change.
                if ((currentSecurityPolicy.AllowPrinting != AllowPringingEnum.NoPrinting) == value)
                    return;

                if (value == false)
                {
                    currentSecurityPolicy.AllowPrinting = AllowPringingEnum.NoPrinting;
                }
                else
                {
                    currentSecurityPolicy.AllowPrinting = SelectedAllowPrintingItem.Value;
                }

                RaisePropertyChanged();
                RaisePropertyChanged(nameof(CanEnablePrintResoDropDown));
                SettingsChanged();
            }
        }

        /// <summary>
        /// The resolution dropdown is enabled only while the edit password is checked and printing
        /// is allowed; both setters raise this property.
        /// </summary>
        public bool CanEnablePrintResoDropDown
        {
            get
            {
                return IsEditDocPasswordSet && ChkBoxAllowPrinting;
            }
        }

        public List<DropDownItem<AllowPringingEnum>> AllowPrintingEnumList
        {
            get
            {
                return _allowPrintingEnumList;
            }
        }

        /// <summary>
        /// Picking a resolution also writes it to the policy's AllowPrinting.
        /// </summary>
        public DropDownItem<AllowPringingEnum> SelectedAllowPrintingItem
        {
            get
            {
                return _selectedAllowPrintingItem;
            }
            set
            {
                if (_selectedAllowPrintingItem != value)
                {
                    _selectedAllowPrintingItem = value;
                    currentSecurityPolicy.AllowPrinting = _selectedAllowPrintingItem.Value;
                    RaisePropertyChanged();
                    SettingsChanged();
                }
            }
        }

        /// <summary>
        /// Same pattern as printing: unchecking stores None, checking restores the dropdown's
        /// current item.
        /// </summary>
        public bool ChkBoxAllowChange
        {
            get
            {
                return currentSecurityPolicy.AllowChanges != AllowChangesEnum.None;
            }
            set
            {
                if ((currentSecurityPolicy.AllowChanges != AllowChangesEnum.None) == value)
                    return;

                if (value == false)
                {
                    currentSecurityPolicy.AllowChanges = AllowChangesEnum.None;
                }
                else
                {
                    currentSecurityPolicy.AllowChanges = SelectedAllowChangeItem.Value;
                }
                RaisePropertyChanged();
                RaisePropertyChanged(nameof(CanEnableAllowChangeDropDown));
                SettingsChanged();
            }
        }

        /// <summary>
        /// Enabled only while the edit password is checked and changes are allowed.
        /// </summary>
        public bool CanEnableAllowChangeDropDown
        {
            get
            {
                return IsEditDocPasswordSet && ChkBoxAllowChange;
            }
        }

        /// <summary>
        /// Linear search by value; a value with no entry, such as None, returns the item at
        /// indexDefaultAllowChange.
        /// </summary>
        private DropDownItem<AllowChangesEnum> FetchAllowChangeDropItem(AllowChangesEnum theEnum)
        {
            foreach (DropDownItem<AllowChangesEnum> dItem in _allowChangesEnumList)
            {
                if (dItem.Value == theEnum)
                {
                    return dItem;
                }
            }            
            return _allowChangesEnumList[indexDefaultAllowChange];
        }

        public List<DropDownItem<AllowChangesEnum>> AllowChangesDropList
        {
            get
            {
                return _allowChangesEnumList;
            }
        }

        /// <summary>
        /// Picking an item also writes it to the policy's AllowChanges.
        /// </summary>
        public DropDownItem<AllowChangesEnum> SelectedAllowChangeItem
        {
            get
            {
                return _selectedAllowChangeItem;
            }
            set
            {
                if (_selectedAllowChangeItem != value)
                {
                    _selectedAllowChangeItem = value;
                    currentSecurityPolicy.AllowChanges = _selectedAllowChangeItem.Value;
                    RaisePropertyChanged();
                    SettingsChanged();
                }
            }
        }
        #endregion Device Security

        #region Security Options

        /// <summary>
        /// Copying requires accessibility, and the two setters keep that rule. Turning copying on
        /// while accessibility is off first sets accessibility true; that setter sees true and does
        /// not call back, then copying is stored. Each setter acts only on a real change, so the
        /// mutual calls stop after one step.
        /// </summary>
        public bool AllowTextOrGraphics
        {
            get
            {
                return currentSecurityPolicy.AllowCopyingTextGraphics;
            }
            set
            {
                if (currentSecurityPolicy.AllowCopyingTextGraphics != value)
                {
                    if (value)
                    {
                        AllowAccessibility = true;
                    }
                    currentSecurityPolicy.AllowCopyingTextGraphics = value;
                    RaisePropertyChanged();

                    SettingsChanged();
                }
            }
        }

        /// <summary>
        /// Turning accessibility off first turns copying off; that setter sees false and leaves
        /// accessibility alone.
        /// </summary>
        public bool AllowAccessibility
        {
            get
            {
                return currentSecurityPolicy.AllowAccessibility;
            }
            set
            {
                if (currentSecurityPolicy.AllowAccessibility != value)
                {
                    if (!value)
                    {
                        AllowTextOrGraphics = false;
                    }
                    currentSecurityPolicy.AllowAccessibility = value;
                    RaisePropertyChanged();

                    SettingsChanged();
                }
            }
        }
        #endregion Security Options

        #region Open Password
        /// <summary>
        /// CanSave reads this flag, so OK is re-evaluated on every change.
        /// </summary>
        public bool IsOpenDocPasswordSet
        {
            get
            {
                return currentSecurityPolicy.HasOpenPassword;
            }
            set
            {
                if (currentSecurityPolicy.HasOpenPassword != value)
                {
                    currentSecurityPolicy.HasOpenPassword = value;
                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();

                    SettingsChanged();
                }
            }
        }

        /// <summary>
        /// The document open password (as entered).
        /// </summary>
        public string OpenDocPassword
        {
            get
            {
                return _openDocPassword;
            }
            set
            {
                // Only a real change updates the policy, re-evaluates OK and marks the settings
                // changed.
                if (String.Compare(_openDocPassword, value) != 0)
                {
                    _openDocPassword = value;
                    currentSecurityPolicy.OpenPassword = _openDocPassword;
                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();

                    SettingsChanged();
                }
            }
        }

        /// <summary>
        /// The password verification.
        /// </summary>
        public string OpenDocVerifyPassword
        {
            get
            {
                return _openDocVerifyPassword;
            }
            set
            {
                // Kept only here; CanSave compares it to OpenDocPassword.
                if (String.Compare(_openDocVerifyPassword, value) != 0)
                {
                    _openDocVerifyPassword = value;
                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();
                    SettingsChanged();
                }
            }
        }
        #endregion Open Password

        #region Master Password

        /// <summary>
        /// Is the edit document password set?
        /// </summary>
        public bool IsEditDocPasswordSet
        {
            get
            {
                return currentSecurityPolicy.HasMasterPassword;
            }
            set
            {
                // Also raises both dropdown enable properties, which depend on this flag.
                if ( currentSecurityPolicy.HasMasterPassword != value)
                {
                    currentSecurityPolicy.HasMasterPassword = value;
                    RaisePropertyChanged(nameof(CanEnablePrintResoDropDown));
                    RaisePropertyChanged(nameof(CanEnableAllowChangeDropDown));

                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();
                    SettingsChanged();
                }
            }
        }

        public string EditDocPassword
        {
            get
            {
                return _editDocPassword;
            }
            set
            {
                // Writes through to the policy's MasterPassword, which SetPolicy later receives as
                // EditDocPassword.
                if (String.Compare(_editDocPassword, value) != 0)
                {
                    _editDocPassword = value;
                    currentSecurityPolicy.MasterPassword = _editDocPassword;
                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();
                    SettingsChanged();
                }
            }
        }

        public string EditDocVerifyPassword
        {
            get
            {
                return _editDocVerifyPassword;
            }
            set
            {
                // Kept only here; CanSave compares it to EditDocPassword.
                if (string.Compare(_editDocVerifyPassword, value) != 0)
                {
                    _editDocVerifyPassword = value;
                    RaisePropertyChanged();
                    OkCommand.RaiseCanExecuteChanged();
                    SettingsChanged();
                }
            }
        }
        #endregion Master Password

        /// <summary>
        /// Stored on the policy; OnOkExecute may also copy it into preferences.
        /// </summary>
        public EncryptionLevelEnum EncryptionLevel
        {
            get
            {
                return currentSecurityPolicy.EncryptionLevel;
            }
            set
            {
                if (currentSecurityPolicy.EncryptionLevel != value)
                {
                    currentSecurityPolicy.EncryptionLevel = value;
                    RaisePropertyChanged();
                    SettingsChanged();
                }
            }
        }

        /// <summary>
        /// Also passed to the file selector in the constructor.
        /// </summary>
        public override string Title => CoreLoc.Translated.StrPDFSecurity;
    }

    /// <summary>
    /// Rejects documents whose security cannot be changed and may prompt for the owner password.
    /// </summary>
    internal class ChangeSecurityFileValidator : IFileValidator
    {
        private readonly IShowMessage _messageManager;

        /// <summary>
        /// Set only on the failure paths below; a null document fails without setting it.
        /// </summary>
        public string ErrorMessage { get; protected set; }

        public ChangeSecurityFileValidator(IShowMessage messageManager)
        {
            _messageManager = messageManager;
        }

        /// <inheritdoc />
        public bool Validate(Document pDoc)
        {
            if (pDoc is null)
            {
                return false;
            }

            // Checks run in this order and the first failure sets the message and returns.
            if (!pDoc.DocSecurityFlags.CanSaveRemote || ((pDoc.DMSDocument is not null) && pDoc.DMSDocument.IsReadOnlyCopy))
            {
                ErrorMessage = CoreLoc.Translated.StrFileIsProtected;
                return false;
            }
            if (pDoc.DocSecurityFlags.IsXFADocument)
            {
                ErrorMessage = CoreLoc.Translated.StrCannotChangeSecurityOnXFADoc;
                return false;
            }
            if (pDoc.IsSecurity3rdParty)
            {
                ErrorMessage = CoreLoc.Translated.StrCannotChangeSecurityOnFileOpen;
                return false;
            }
            if (pDoc.IsSigned)
            {
                ErrorMessage = CoreLoc.Translated.StrCannotChangeSecurityOnSingedDoc;
                return false;
            }
            // With security on but no owner password entered yet, tries re-authorizing with the
            // stored user password, or else authenticates with an empty string.
            if (pDoc.SecurityEnabled && pDoc.SecurityOwnerPasswordEntered == null)
            {
                if (!string.IsNullOrEmpty(pDoc.SecurityUserPasswordEntered))
                {
                    pDoc.ReAuthorizeUser();
                }
                else
                {
                    pDoc.Authenticate("");
                }
            }
            // If an owner password is still needed, the user is prompted. A wrong entry shows an
            // error and a cancel shows nothing; in both cases the owner password stays unentered,
            // so the user is re-authorized and validation fails with the incorrect-password
            // message.
            if (pDoc.SecurityEnabled && pDoc.SecurityOwnerPasswordSet && pDoc.SecurityOwnerPasswordEntered == null)
            {
                // The localized prompt's literal "\n" sequences are turned into line breaks.
                DialogInputBox form = new DialogInputBox(CoreLoc.Translated.StrPasswordRequired, $"{System.IO.Path.GetFileName(pDoc.FileName)} {CoreLoc.Translated.StrEnterOwnerPasswordToChangeSecurity.Replace("\\n", "\r\n")}", $"{CoreLoc.Translated.StrPassword}{CoreLoc.Regional.StrColon}", true);
                form.Image = Mirilix.Framework.Dialogs.Dialog.DialogBoxImageEnu.Warning;
                if (form.ShowDialog(Redline.Core.ParentWindow) == DialogResult.OK && !pDoc.Authenticate(form.Value))
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrInvalidPassword);
                }
                if (pDoc.SecurityOwnerPasswordEntered == null)
                {
                    pDoc.ReAuthorizeUser();

                    ErrorMessage = CoreLoc.Translated.StrIncorrectPassword;
                    return false;
                }
            }

            // Reached when every check passed and any owner password needed has been entered.
            return true;
        }
    }
}
