/*
 * Shows a document's permissions as allowed or restricted labels, and offers a command that opens
 * the change-permissions dialog. The constructor stores the document and dialog service, creates
 * the command and fills the labels once. RefreshSecurityLabels marks every label restricted, then
 * grants labels per flag according to the security level. The command is enabled only for a local,
 * unlocked document whose archive format isn't locked. On execution, CanChangeSecurity rejects
 * XFA, third-party-secured and signed files with warnings, and authenticates or prompts for an
 * owner password before the dialog is shown.
 */
using System.Windows.Input;

namespace Mirilix.Core.Application.ViewModel
{
    public class DocumentSecurityViewModel : BaseViewModel
    {
        /// <summary>
        /// May be null; every label then stays restricted and the command stays disabled.
        /// </summary>
        private DradeZa.Document _document;

        /// <summary>
        /// Each label field holds either the restricted or the allowed resource string; the
        /// matching setters raise change notifications.
        /// </summary>
        private string _printingLabel;

        private string _changingDocLabel;

        private string _assemblingDocLabel;

        private string _copyingLabel;

        private string _extractingContentLabel;

        private string _addingMarkupsLabel;

        private string _fillingFormFieldsLabel;

        private string _signingDigitalSignaturesLabel;

        private string _creatingTemplatePagesLabel;

        public string PrintingLabel
        {
            get
            {
                return _printingLabel;
            }
            set
            {
                _printingLabel = value;
                NotifyPropertyChanged("PrintingLabel");
            }
        }

        public string ChangingDocLabel
        {
            get
            {
                return _changingDocLabel;
            }
            set
            {
                _changingDocLabel = value;
                NotifyPropertyChanged("ChangingDocLabel");
            }
        }

        public string AssemblingDocLabel
        {
            get
            {
                return _assemblingDocLabel;
            }
            set
            {
                _assemblingDocLabel = value;
                NotifyPropertyChanged("AssemblingDocLabel");
            }
        }

        public string CopyingLabel
        {
            get
            {
                return _copyingLabel;
            }
            set
            {
                _copyingLabel = value;
                NotifyPropertyChanged("CopyingLabel");
            }
        }

        public string ExtractingContentLabel
        {
            get
            {
                return _extractingContentLabel;
            }
            set
            {
                _extractingContentLabel = value;
                NotifyPropertyChanged("ExtractingContentLabel");
            }
        }

        public string AddingMarkupsLabel
        {
            get
            {
                return _addingMarkupsLabel;
            }
            set
            {
                _addingMarkupsLabel = value;
                NotifyPropertyChanged("AddingMarkupsLabel");
            }
        }

        public string FillingFormFieldsLabel
        {
            get
            {
                return _fillingFormFieldsLabel;
            }
            set
            {
                _fillingFormFieldsLabel = value;
                NotifyPropertyChanged("FillingFormFieldsLabel");
            }
        }

        public string SigningDigitalSignaturesLabel
        {
            get
            {
                return _signingDigitalSignaturesLabel;
            }
            set
            {
                _signingDigitalSignaturesLabel = value;
                NotifyPropertyChanged("SigningDigitalSignaturesLabel");
            }
        }

        public string CreatingTemplatePagesLabel
        {
            get
            {
                return _creatingTemplatePagesLabel;
            }
            set
            {
                _creatingTemplatePagesLabel = value;
                NotifyPropertyChanged("CreatingTemplatePagesLabel");
            }
        }

        /// <summary>
        /// Its execute and can-execute handlers are the two private methods passed in the
        /// constructor.
        /// </summary>
        public ICommand ChangePermissionsButtonCommand { get; private set; }

        /// <summary>
        /// Presents the permissions dialog, warnings and the password prompt.
        /// </summary>
        public IDocumentSecurityDialogService DialogService { get; private set; }

        public DocumentSecurityViewModel(DradeZa.Document pDoc, IDocumentSecurityDialogService pDialogService)
        {
            _document = pDoc;
            DialogService = pDialogService;
            ChangePermissionsButtonCommand = new Mirilix.Core.Framework.RelayCommand(ChangePermissionsButtonCommandExecute, ChangePermissionsButtonCommandCanExecute, this);
            // This constructor is the only caller of RefreshSecurityLabels, so the labels reflect
            // the document as it was at construction.
            RefreshSecurityLabels();
        }

        /// <summary>
        /// Every label is reset to restricted first, so a flag that isn't set leaves its label
        /// restricted, and later steps only ever grant.
        /// </summary>
        private void RefreshSecurityLabels()
        {
            ChangingDocLabel = Properties.Resources.StrRestricted;
            AddingMarkupsLabel = Properties.Resources.StrRestricted;
            CopyingLabel = Properties.Resources.StrRestricted;
            ExtractingContentLabel = Properties.Resources.StrRestricted;
            CreatingTemplatePagesLabel = Properties.Resources.StrRestricted;
            AssemblingDocLabel = Properties.Resources.StrRestricted;
            FillingFormFieldsLabel = Properties.Resources.StrRestricted;
            SigningDigitalSignaturesLabel = Properties.Resources.StrRestricted;
            PrintingLabel = Properties.Resources.StrRestricted;
            if (_document == null)
            {
                return;
            }
            DradeZa.Security.DocSecurityFlags docSecurityFlags = _document.DocSecurityFlags;
            bool pIsDocumentUnlocked = true;
            if (_document.IsPackageAttachment)
            {
                DradeZa.Document packageDoc = _document.ParentPackageDocument.PackageDoc;
                pIsDocumentUnlocked = !packageDoc.SecurityEnabled || packageDoc.SecurityOwnerUnlocked;
            }
            if (_document.DMSDocument != null)
            {
                pIsDocumentUnlocked &= _document.DMSDocument.CanEdit();
            }
            // Levels -1 and 2 through 6 use the full set of flag checks. Level 1 ignores the
            // assemble, copy-with-access and form-fill flags, and there commenting grants markups
            // alone. Any other level leaves every label restricted.
            switch (_document.SecurityLevel)
            {
                case -1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 6:
                    if (docSecurityFlags.FlagAssembleDoc)
                    {
                        AssemblingDocLabel = Properties.Resources.StrAllowed;
                    }
                    if (docSecurityFlags.FlagCopyFrom)
                    {
                        CopyingLabel = Properties.Resources.StrAllowed;
                        ExtractingContentLabel = Properties.Resources.StrAllowed;
                    }
                    // Copy-with-access grants extraction on its own, without copying.
                    if (docSecurityFlags.FlagCopyFromWAccess)
                    {
                        ExtractingContentLabel = Properties.Resources.StrAllowed;
                    }
                    // Commenting also grants form filling and signing, and template pages outside
                    // package attachments, unless the document is XFA of any kind.
                    if (docSecurityFlags.FlagCommenting)
                    {
                        AddingMarkupsLabel = Properties.Resources.StrAllowed;
                        if (!docSecurityFlags.IsXFADocument)
                        {
                            if (!_document.IsPackageAttachment)
                            {
                                CreatingTemplatePagesLabel = Properties.Resources.StrAllowed;
                            }
                            FillingFormFieldsLabel = Properties.Resources.StrAllowed;
                            SigningDigitalSignaturesLabel = Properties.Resources.StrAllowed;
                        }
                    }
                    // Form filling also grants signing. Template pages need a document that is
                    // neither dynamic XFA nor a package attachment; a dynamic XFA file with only
                    // this flag gets filling and signing but not template pages.
                    if (docSecurityFlags.FlagFillFormFields)
                    {
                        FillingFormFieldsLabel = Properties.Resources.StrAllowed;
                        SigningDigitalSignaturesLabel = Properties.Resources.StrAllowed;
                        if (!docSecurityFlags.IsDynamicXFADocument && !_document.IsPackageAttachment)
                        {
                            CreatingTemplatePagesLabel = Properties.Resources.StrAllowed;
                        }
                    }
                    // Modifying grants changing and assembling, and the further grants depend on
                    // dynamic XFA, not on XFA in general as under commenting.
                    if (docSecurityFlags.FlagModifyDoc)
                    {
                        ChangingDocLabel = Properties.Resources.StrAllowed;
                        AssemblingDocLabel = Properties.Resources.StrAllowed;
                        if (!docSecurityFlags.IsDynamicXFADocument)
                        {
                            if (!_document.IsPackageAttachment)
                            {
                                CreatingTemplatePagesLabel = Properties.Resources.StrAllowed;
                            }
                            FillingFormFieldsLabel = Properties.Resources.StrAllowed;
                            SigningDigitalSignaturesLabel = Properties.Resources.StrAllowed;
                        }
                    }
                    if (docSecurityFlags.FlagPrintDoc)
                    {
                        PrintingLabel = Properties.Resources.StrAllowed;
                    }
                    break;
                // Level 1 has the same copy, modify and print grants as the other levels, without
                // the extra ones.
                case 1:
                    if (docSecurityFlags.FlagCopyFrom)
                    {
                        CopyingLabel = Properties.Resources.StrAllowed;
                        ExtractingContentLabel = Properties.Resources.StrAllowed;
                    }
                    if (docSecurityFlags.FlagCommenting)
                    {
                        AddingMarkupsLabel = Properties.Resources.StrAllowed;
                    }
                    if (docSecurityFlags.FlagModifyDoc)
                    {
                        ChangingDocLabel = Properties.Resources.StrAllowed;
                        AssemblingDocLabel = Properties.Resources.StrAllowed;
                        if (!docSecurityFlags.IsDynamicXFADocument)
                        {
                            if (!_document.IsPackageAttachment)
                            {
                                CreatingTemplatePagesLabel = Properties.Resources.StrAllowed;
                            }
                            FillingFormFieldsLabel = Properties.Resources.StrAllowed;
                            SigningDigitalSignaturesLabel = Properties.Resources.StrAllowed;
                        }
                    }
                    if (docSecurityFlags.FlagPrintDoc)
                    {
                        PrintingLabel = Properties.Resources.StrAllowed;
                    }
                    break;
            }
        }

        /// <summary>
        /// Checks run on each click, since CanChangeSecurity may prompt and authenticate; the
        /// dialog opens only when it returns true.
        /// </summary>
        private void ChangePermissionsButtonCommandExecute(object pObject)
        {
            if (CanChangeSecurity(_document))
            {
                DialogService.PresentChangePermissionsDialog(_document);
            }
        }

        /// <summary>
        /// A package attachment needs its package unsecured or owner-unlocked, and a document with
        /// a DMSDocument must also report CanEdit.
        /// </summary>
        private bool ChangePermissionsButtonCommandCanExecute(object pObject)
        {
            if (_document != null)
            {
                bool pIsDocumentUnlocked = true;
                if (_document.IsPackageAttachment)
                {
                    DradeZa.Document packageDoc = _document.ParentPackageDocument.PackageDoc;
                    pIsDocumentUnlocked = !packageDoc.SecurityEnabled || packageDoc.SecurityOwnerUnlocked;
                }
                if (_document.DMSDocument != null)
                {
                    pIsDocumentUnlocked &= _document.DMSDocument.CanEdit();
                }
                return !_document.IsRemote && pIsDocumentUnlocked && !_document.DocCatalog.PDFArchiveFormatIsLocked;
            }
            return false;
        }

        /// <summary>
        /// Returns true when security may be changed now; each rejected case shows a warning and
        /// returns false.
        /// </summary>
        private bool CanChangeSecurity(DradeZa.Document pDocument)
        {
            if (pDocument == null)
            {
                return false;
            }
            if (pDocument.DocSecurityFlags.IsXFADocument)
            {
                DialogService.PresentWarning("You cannot change the security settings on a XFA document.");
                return false;
            }
            if (pDocument.IsSecurity3rdParty)
            {
                DialogService.PresentWarning("You cannot change the security settings on a file secured by FileOpen.");
                return false;
            }
            if (pDocument.IsSigned)
            {
                DialogService.PresentWarning("You cannot change the security settings on a signed document. Clear all signature fields in this document before changing security settings.");
                return false;
            }
            // With security on and no owner password entered, the user authorization is renewed
            // from the user password already given, or else an empty password is tried, before
            // deciding whether to prompt.
            if (pDocument.SecurityEnabled && pDocument.SecurityOwnerPasswordEntered == null)
            {
                if (!string.IsNullOrEmpty(pDocument.SecurityUserPasswordEntered))
                {
                    pDocument.ReAuthorizeUser();
                }
                else
                {
                    pDocument.Authenticate(string.Empty);
                }
            }
            // The user is prompted only when an owner password exists and still isn't entered. A
            // document without an owner password returns true here.
            if (pDocument.SecurityEnabled && pDocument.SecurityOwnerPasswordSet && pDocument.SecurityOwnerPasswordEntered == null)
            {
                string text = DialogService.PresentInputPasswordBox(pDocument.FileName);
                if (!string.IsNullOrEmpty(text))
                {
                    // Success is judged by SecurityOwnerPasswordEntered being non-null after
                    // Authenticate.
                    pDocument.Authenticate(text);
                    if (pDocument.SecurityOwnerPasswordEntered != null)
                    {
                        return true;
                    }
                    // After a wrong password the user authorization is renewed before the warning;
                    // an empty or dismissed prompt also renews it and returns false.
                    pDocument.ReAuthorizeUser();
                    DialogService.PresentWarning("Incorrect Password");
                }
                else
                {
                    pDocument.ReAuthorizeUser();
                }
            }
            else
            {
                return true;
            }
            return false;
        }
    }
}
