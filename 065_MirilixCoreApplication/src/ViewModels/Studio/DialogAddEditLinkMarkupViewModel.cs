using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Windows.Input;
using Mirilix.Core.Analytics;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities.IO;
using DradeZa;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;
using Mirilix.Revu.ViewModel.Core.Studio.Interfaces.Documents;
using Mirilix.Studio.Client.SDK;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.MarkupCache;
using Mirilix.Studio.Services.Markups.DtoModels;
using IMarkup = Mirilix.Studio.Services.IMarkup;
using IMarkupCache = Mirilix.Studio.Services.IMarkupCache;
using AnalyticsCategory = Mirilix.Core.Utilities.Dependencies.AnalyticsCategory;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// Add/edit dialog for link markups on a drawing sheet. A null markup means a new link is being
    /// created at the rectangle passed in.
    /// </summary>
    public class DialogAddEditLinkMarkupViewModel : WindowViewModel
    {
        /// <summary>
        /// Dialog to create and edit sheet and web linkMarkups.  It is currently activated through the "Associated Sheet" button in the Revu Viewer.
        /// </summary>
        #region Private fields
        private readonly StudioProjectViewModel _projectVM;
        private readonly DrawingSheetVersionInfo _info;
        private BBRectangleF _linkRect;
        protected Action _completion;
        protected Func<Tuple<Page, BBRectangleF>> _rectangleAction;
        private MarkupType _selectedType;
        private string _selectedTypeString;
        private bool _urlSelected;
        private bool _sheetSelected;
        private bool _docSelected;
        private bool _newRectangle;
        private string _selectedDrawingNumber;
        private string _url;
        private string _documentPath;
        protected bool _isBusy;
        private readonly Page _page;
        private readonly IMarkup _markup;
        private bool _contextSwitch;
        #endregion

        /// <summary>
        /// Constructor for the dialog
        /// </summary>
        /// <param name="pProjectVm">The project view model associated with the studio file that is being viewed</param>
        /// <param name="pInfo">The drawing sheet infromation relevent to the document imported from Studio</param>
        /// <param name="pLinkRect">The rectagle from which the user is going to create the linkMarkup from</param>
        /// <param name="pPage">The page on which the linkMarkup will be placed</param>
        /// <param name="pCompletion">The method to call when the dialog is closed to refresh the linkMarkups</param>
        /// <param name="pRectangleAction">The method to call when a new rectangle needs to be created</param>
        /// <param name="pMarkup">The markup that has been passed in and is being edited if not it is a new Markup being created</param>
        public DialogAddEditLinkMarkupViewModel(StudioProjectViewModel pProjectVm, DrawingSheetVersionInfo pInfo, BBRectangleF pLinkRect, Page pPage, Action pCompletion, Func<Tuple<Page, BBRectangleF>> pRectangleAction, IMarkup pMarkup = null)
        {
            _contextSwitch = false;
            _url = string.Empty;
            _projectVM = pProjectVm;
            _info = pInfo;
            _linkRect = pLinkRect;
            _completion = pCompletion;
            _rectangleAction = pRectangleAction;
            _page = pPage;
            _markup = pMarkup;
            // Exactly one of the three destination flags starts true; with no markup the dialog
            // defaults to a sheet link.
            _urlSelected = _markup != null && _markup.Type == MarkupType.WebLink;
            _sheetSelected = _markup == null || _markup.Type == MarkupType.SheetLink;
            _docSelected = _markup != null && _markup.Type == MarkupType.DocumentLink;
            _newRectangle = false;
            // Assumes an existing markup's first link matches its type; a missing or mismatched
            // link makes the cast null and throws here.
            _selectedDrawingNumber = _markup?.Type == MarkupType.SheetLink ? (_markup.Links.FirstOrDefault() as SheetLink).SheetNumber : string.Empty;
            _url = _markup?.Type == MarkupType.WebLink ? (_markup.Links.FirstOrDefault() as WebLink).Url : string.Empty;
            _documentPath = _markup?.Type == MarkupType.DocumentLink ? (_markup.Links.FirstOrDefault() as ProjectDocumentLink).Path : string.Empty;
            _isBusy = false;
            LinkTypeSelection = new ObservableCollection<string>
            {
                CoreLoc.Translated.StrSheetLink,
                CoreLoc.Translated.MsgWebLink,
                CoreLoc.Translated.StrDocumentLink
            };
            _selectedType = _markup?.Type ?? MarkupType.SheetLink;
            switch (SelectedType)
            {
                case MarkupType.WebLink:
                    _selectedTypeString = CoreLoc.Translated.MsgWebLink;
                    break;
                case MarkupType.SheetLink:
                    _selectedTypeString = CoreLoc.Translated.StrSheetLink;
                    break;
                case MarkupType.DocumentLink:
                    _selectedTypeString = CoreLoc.Translated.StrDocumentLink;
                    break;
            }

            // Sheets offered as link targets are the latest published versions, minus the current
            // sheet, since a sheet cannot link to itself.
            var drawingNumbers = pProjectVm.Project.FilingCabinetProvider.GetLatestPublishedVersions().Select(x => x.DrawingNumber).ToList();
            drawingNumbers.Remove(pInfo.DrawingNumber);
            SheetLinkTitles = new ObservableCollection<string>(drawingNumbers);

            LaunchFilePickerCommand = new RelayCommand<object>(e => LaunchFilePicker());
            GetNewRectangleCommand = new RelayCommand<object>(e => GetRectangle());
            // The dialog is not closed automatically on a context switch, so it listens here and
            // unsubscribes in OnCancelExecute.
            EventsCore.Dispatcher.OnDocumentContextSwitch += DoDocumentContextSwitch;
            RaisePropertyChanged();
        }
        public ICommand LaunchFilePickerCommand { get; }
        public ICommand GetNewRectangleCommand { get; }

        public MarkupType SelectedType
        {
            get => _selectedType;
            set
            {
                if (_selectedType != value)
                {
                    _selectedType = value;
                    RaisePropertyChanged(nameof(SelectedType));
                }
            }
        }

        public string SelectedTypeString
        {
            get => _selectedTypeString;
            set
            {
                if (_selectedTypeString != value)
                {
                    _selectedTypeString = value;
                    // Changing the type clears every destination field, so switching types and
                    // back loses what was typed.
                    UpdateSelection();
                    RaisePropertyChanged(nameof(SelectedTypeString));
                }
            }
        }

        public string StrBrowse => CoreLoc.Translated.StrBrowse;
        public string StrSelectRegion => CoreLoc.Translated.StrSelectRegion;

        //Holds what url the user has entered so far.  Will default to previous link if there was one.
        public string Url
        {
            get => _url;
            set
            {
                if (_url != value)
                {
                    _url = value;
                    RaisePropertyChanged(nameof(Url));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //Holds the selected drawing number for the linked sheet
        public string SelectedDrawingNumber
        {
            get => _selectedDrawingNumber;
            set
            {
                if (_selectedDrawingNumber != value)
                {
                    _selectedDrawingNumber = value;
                    RaisePropertyChanged(nameof(SelectedDrawingNumber));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //Holds the selected document path for the linked document
        public string DocumentPath
        {
            // An empty path reads back as the "select file" prompt, so callers must compare
            // against that text, not the empty string, to detect no selection.
            get => _documentPath == string.Empty ? CoreLoc.Translated.StrSelectFile : _documentPath;
            set
            {
                if (_documentPath != value)
                {
                    _documentPath = value;
                    RaisePropertyChanged(nameof(DocumentPath));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //New rectangle coordinates to be used when deciding to change location fo the link
        public BBRectangleF LinkRect
        {
            get => _linkRect;
            set
            {
                if (_linkRect != value)
                {
                    _linkRect = value;
                    RaisePropertyChanged(nameof(LinkRect));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }


        public bool DocSelected
        {
            get => _docSelected;
            set
            {
                if (_docSelected != value)
                {
                    _docSelected = value;
                    RaisePropertyChanged(nameof(DocSelected));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //Radio button value to show whether or not the user is attempting to link to a web address
        public bool UrlSelected
        {
            get => _urlSelected;
            set
            {
                if (_urlSelected != value)
                {
                    _urlSelected = value;
                    RaisePropertyChanged(nameof(UrlSelected));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //Radio button value to determine if the user is linking to a sheet
        public bool SheetSelected
        {
            get => _sheetSelected;
            set
            {
                if (_sheetSelected != value)
                {
                    _sheetSelected = value;
                    RaisePropertyChanged(nameof(SheetSelected));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }

        //Checkbox value for the case that a new rectangle needs to be created
        public bool NewRectangle
        {
            get => _newRectangle;
            set
            {
                if (_newRectangle != value)
                {
                    _newRectangle = value;
                    RaisePropertyChanged(nameof(NewRectangle));
                    OkCommand.RaiseCanExecuteChanged();
                }
            }
        }
        /// <summary>
        /// True when the chosen destination differs from the edited markup's first link. For a new
        /// markup the comparison is against null, so any non-empty value counts as changed.
        /// </summary>
        private bool HasDestinationChanged
        {
            get
            {
                // These empty checks go through the getters; DocumentPath never returns empty, so
                // a document selection with no file still compares the prompt text against the old
                // path.
                if (UrlSelected && Url != string.Empty)
                {
                    return Url != (_markup?.Links[0] as WebLink)?.Url;
                }

                if (SheetSelected && SelectedDrawingNumber != string.Empty)
                {
                    return SelectedDrawingNumber != (_markup?.Links[0] as SheetLink)?.SheetNumber;
                }

                if (DocSelected && DocumentPath != string.Empty)
                {
                    return DocumentPath != (_markup?.Links[0] as ProjectDocumentLink)?.Path;
                }

                // With no destination entered, only a type change counts as a change.
                return SelectedType != _markup?.Type;
            }
        }


        /// <summary>
        /// The flags are reset before one is set again, so at most one destination is selected
        /// afterwards.
        /// </summary>
        private void UpdateSelection()
        {
            UrlSelected = false;
            SheetSelected = false;
            DocSelected = false;
            Url = string.Empty;
            SelectedDrawingNumber = string.Empty;
            DocumentPath = string.Empty;
            if (SelectedTypeString == CoreLoc.Translated.MsgWebLink)
            {
                UrlSelected = true;
                SelectedType = MarkupType.WebLink;
                return;
            }
            if (SelectedTypeString == CoreLoc.Translated.StrSheetLink)
            {
                SheetSelected = true;
                SelectedType = MarkupType.SheetLink;
                return;
            }
            if (SelectedTypeString == CoreLoc.Translated.StrDocumentLink)
            {
                DocSelected = true;
                SelectedType = MarkupType.DocumentLink;
            }
        }
        //The options available for the types of links available
        public ObservableCollection<string> LinkTypeSelection { get; private set; }
        public ObservableCollection<string> SheetLinkTitles { get; private set; }
        public override string Title
        {
            get
            {
                //If the markup is null, that means that we are adding a new link
                if (_markup == null)
                {
                    return CoreLoc.Translated.StrAddLink;
                }

                return CoreLoc.Translated.StrEditLink;
            }
        }
        public string LinkTypeString => CoreLoc.Translated.StrLinkTypeColon;
        public string DestinationString => CoreLoc.Translated.StrDestinationColon;


        protected override bool OnOkCanExecute(object arg)
        {
            if (_isBusy)
            {
                return false;
            }

            // Moving an existing link is allowed even when its destination is unchanged.
            if (NewRectangle && _markup != null)
            {
                return true;
            }
            // I do not want to be able to add or edit a link unless there is some information that has been changed and is valid
            if (HasDestinationChanged)
            {
                // Check if the Url is selected and the url is not empty
                if (UrlSelected && !string.IsNullOrEmpty(Url))
                {
                    return true;
                }
                // Check if the sheet is selected and the drawing number is not empty
                if (SheetSelected && !string.IsNullOrEmpty(SelectedDrawingNumber))
                {
                    return true;
                }
                // Check if the document is selected and the document path is not empty
                if (DocSelected && !string.IsNullOrEmpty(DocumentPath) && DocumentPath != CoreLoc.Translated.StrSelectFile)
                {
                    return true;
                }
            }

            return false;
        }
        public void LaunchFilePicker()
        {
            SelectProjectFileNodesEventArgs sel = _projectVM.SelectDocumentLink();
            if (sel.Result == BBDialogResult.OK && !sel.FileNodes.IsNullOrEmpty())
            {
                IProjectFileNode file = sel.FileNodes.First();

                DocumentPath = _projectVM.GetRemoteFilePathWithProjects(file);
            }
        }
        public void GetRectangle()
        {
            // The dialog closes so the user can draw on the page, then reopens below.
            base.RequestClose(Result);
            // A null page means the region selection failed; the old rectangle and flag are kept.
            Tuple<Page, BBRectangleF> pair = _rectangleAction();
            // If the page is empty then that means that the selection was failed so we stay on this dialog, otherwise we go back to the main menu
            if (pair.Item1 != null)
            {
                LinkRect = pair.Item2;
                NewRectangle = true;
            }

            // If the document changed while the dialog was hidden, the link would belong to
            // another sheet, so the dialog cancels instead of reopening.
            if (_contextSwitch)//If the ContextSwitch was just switched that means that the document being shown is not the same as the one that the linkMarkup was made from
            {
                OnCancelExecute(this);
                return;
            }
            DialogService.ShowModal(this);//Show the dialog again
        }
        /// <summary>
        /// When the document contexts switches this runs.  Due to the unique pathway that this dialog follows it is not wired up to automatically close so we wire it up manually using this method
        /// </summary>
        /// <param name="pDocumentContext">The new document that is in focus.  We do not really have need for this, we just use that this fired.</param>
        public void DoDocumentContextSwitch(IDocumentContextCore pDocumentContext)
        {
            // Restores the default viewer interaction, ending any region selection in progress.
            _projectVM.StudioViewModel.Descriptor?.SetDefaultInteraction?.Invoke();
            _contextSwitch = true;
        }
        protected override async void OnOkExecute(object arg)
        {
            // Blocks OnOkCanExecute until the dialog closes; the flag is never cleared here.
            _isBusy = true;
            MarkupDto markup = null;
            bool postSuccess = false;
            // if the editing markup is not null that means that we are editing our link markup, otherwise we are creating a new link markup
            if (_markup != null)
            {
                // If there is a new rectangle that the user wants to adhere to then we need to move the linkMarkup to fit that rectangle
                if (NewRectangle)
                {
                    try
                    {
                        List<float> bbox = new List<float> { LinkRect.X, LinkRect.Y, LinkRect.Width, LinkRect.Height };
                        // The rectangle is in PDF space; the server stores screen-space corners
                        // (x1, y1, x2, y2).
                        List<double> bboxD = PdfScreenSpaceTranslationService.PDFToScreen(_page, bbox);
                        postSuccess = await _projectVM.Project.MarkupCache.EditMarkupLinkLocation(_info.Id, _markup.Id, bboxD);
                        if (!postSuccess)
                        {
                            _projectVM.Project.Logger.Error("Could not edit markup for sheet: " + _info.DrawingNumber);
                        }
                    }
                    catch (Exception e)
                    {
                        _projectVM.Project.Logger.Error($"Cannot edit markup: {e.Message}");
                        _projectVM.Project.Logger.Error(e.ToString());
                        // On an exception the method returns early, so the dialog stays open, no
                        // analytics event is tracked and _isBusy stays true.
                        return;
                    }
                }
                // If there is a difference between the destination of the link and the destination on the markup then we need to edit the markup
                if (HasDestinationChanged)
                {
                    if (UrlSelected && Url != string.Empty)
                    {
                        // The last argument tells the cache whether the link type changed as well
                        // as the destination.
                        postSuccess = await _projectVM.Project.MarkupCache.EditMarkupLinkDestination(_info.Id, _markup, Url, _selectedType, _markup?.Type != SelectedType);
                    }
                    else if (SheetSelected && SelectedDrawingNumber != string.Empty)
                    {
                        postSuccess = await _projectVM.Project.MarkupCache.EditMarkupLinkDestination(_info.Id, _markup, SelectedDrawingNumber, _selectedType, _markup?.Type != SelectedType);
                    }
                    else if (DocSelected && DocumentPath != string.Empty)
                    {
                        postSuccess = await _projectVM.Project.MarkupCache.EditMarkupLinkDestination(_info.Id, _markup, DocumentPath, _selectedType, _markup?.Type != SelectedType);
                    }
                }
            }
            else
            {
                if (UrlSelected)
                {
                    markup = PdfScreenSpaceTranslationService.CreateWebLinkMarkupDto(new List<float> { LinkRect.X, LinkRect.Y, LinkRect.Width, LinkRect.Height }, _page, _info, Url);
                }
                else if (SheetSelected)
                {
                    markup = PdfScreenSpaceTranslationService.CreateSheetLinkMarkupDto(new List<float> { LinkRect.X, LinkRect.Y, LinkRect.Width, LinkRect.Height }, _page, _info, SelectedDrawingNumber);
                }
                else if (DocSelected)
                {
                    markup = PdfScreenSpaceTranslationService.CreateDocumentLinkMarkupDto(new List<float> { LinkRect.X, LinkRect.Y, LinkRect.Width, LinkRect.Height }, _page, _info, DocumentPath);
                }

                // If no type flag is set, markup stays null and is posted as null.
                postSuccess = await _projectVM.Project.MarkupCache.AddMarkupLink(_info.Id, markup);
            }

            // Analytics for create/edit markup link events
            StringBuilder sb = new StringBuilder(_markup == null ? "AddLink" : "EditLink");
            if (NewRectangle)
            {
                sb.Append("Rect");
            }
            if (UrlSelected)
            {
                sb.Append("Url");
            }
            else if (SheetSelected)
            {
                sb.Append("Sheet");
            }
            else if (DocSelected)
            {
                sb.Append("Doc");
            }

            sb.Append(postSuccess ? "Success" : "Fail");
            _projectVM.AnalyticsData.TrackEvent(AnalyticsCategory.DocumentAssociatedSheetLinksDialog, sb.ToString());

            if (postSuccess)
            {
                // Refreshes the link markups only after the server accepted the change.
                _completion();
            }
            else
            {
                var info = new MessageBoxViewModel(Title, null, CoreLoc.Translated.StrServerUnresponsive, AlertIcons.Error, false, new[] { BBDialogResult.OK }, null, BBDialogResult.OK);
                DialogService.ShowModal(info);
            }

            base.OnOkExecute(arg);
        }

        protected override void OnCancelExecute(object arg)
        {
            // Without this unsubscribe the dispatcher would keep calling this dialog after it
            // closes.
            EventsCore.Dispatcher.OnDocumentContextSwitch -= DoDocumentContextSwitch;
            _projectVM.StudioViewModel.Descriptor?.SetDefaultInteraction?.Invoke();
            base.OnCancelExecute(arg);
        }
    }
}
