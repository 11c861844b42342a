/*
 * Holds the state of the named-destination dialog and builds or updates the destination's GoTo
 * action when the user confirms. Exactly one of three modes is meant to be active: jump to a page
 * at a chosen scale, the current view of the document, or a snapshot rectangle picked on a page.
 * When an existing action is passed in, the constructor sets defaults and then LoadAction maps the
 * action's destination type back onto a mode. OkCommand validates the name, creates or edits the
 * action, registers or renames it in the catalog and raises CloseRequest on success.
 * GetRectangleCommand asks the window to hide while the user picks a rectangle and to reappear
 * afterwards.
 */
using DradeZa;
using DradeZa.Actions;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Graphics;
using System.Collections.Generic;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.Eventing.Weak;
using System;
using System.Windows.Input;

namespace Mirilix.Windows.Dialogs.Actions
{
    using Redline = Mirilix.Framework.Redline;

    class DialogDestinationViewModel : WeakPropertyChangedNotifier
    {
        #region Fields

        readonly IShowMessage _messageManager;
        readonly Document _doc;
        string _name;
        /// <summary>
        /// While true, code-driven changes to PageValue and PageScaleSelected do not switch the
        /// dialog to jump-to-page mode.
        /// </summary>
        bool _loading;
        int _pageValue;
        int _pageMaximum;
        int _pageMinimum;
        /// <summary>
        /// False after a rectangle pick was cancelled, which makes the status line show the
        /// cancelled text.
        /// </summary>
        bool _getRectangleSuccess;
        string _getRectangleStatus;
        /// <summary>
        /// Zero-based index of the snapshot page; -1 means no rectangle has been chosen.
        /// </summary>
        int _pageIndex;
        BBRectangleF _rectangle;
        /// <summary>
        /// The name the destination had when the dialog opened. It is used to allow keeping that
        /// name and to rename the catalog entry.
        /// </summary>
        readonly string _nameSource;
        /// <summary>
        /// The action being edited, or null when adding until OK builds a new one.
        /// </summary>
        ActionGoTo _action;
        bool _jumpToPageChecked;
        bool _currentViewChecked;
        bool _snapshotViewChecked;
        string _lastError;

        #endregion //Fields

        #region Properties

        public string Name 
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    RaisePropertyChanged("Name");
                }
            }
        }

        public string GetRectangleStatus
        {
            get
            {
                return _getRectangleStatus;
            }
            set
            {
                if (_getRectangleStatus != value)
                {
                    _getRectangleStatus = value;
                    RaisePropertyChanged("GetRectangleStatus");
                }
            }
        }

        public bool JumpToPageChecked
        {
            get
            {
                return _jumpToPageChecked;
            }
            set
            {
                if (_jumpToPageChecked != value)
                {
                    // Checking jump-to-page also enables the scale choice, and clearing it
                    // disables the choice, so the scale can only be changed in this mode.
                    _jumpToPageChecked = ScaleIsEnabled = value;
                    RaisePropertyChanged("JumpToPageChecked");
                    // Only a true value clears the other two modes; setting false leaves them
                    // alone. The inequality guard ends the chain when those setters try to clear
                    // this one in return.
                    if (value)
                    {
                        CurrentViewChecked = false;
                        SnapshotViewChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Choosing the current view unchecks the other two modes; setting false leaves the other
        /// modes as they are.
        /// </summary>
        public bool CurrentViewChecked
        {
            get
            {
                return _currentViewChecked;
            }
            set
            {
                if (_currentViewChecked != value)
                {
                    _currentViewChecked = value;
                    RaisePropertyChanged("CurrentViewChecked");
                    if (value)
                    {
                        JumpToPageChecked = false;
                        SnapshotViewChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// Choosing a snapshot view unchecks the other two modes, in the same way as the other two
        /// properties.
        /// </summary>
        public bool SnapshotViewChecked
        {
            get
            {
                return _snapshotViewChecked;
            }
            set
            {
                if (_snapshotViewChecked != value)
                {
                    _snapshotViewChecked = value;
                    RaisePropertyChanged("SnapshotViewChecked");
                    if (value)
                    {
                        CurrentViewChecked = false;
                        JumpToPageChecked = false;
                    }
                }
            }
        }

        /// <summary>
        /// A one-based page number, kept within PageMinimum and PageMaximum by the bound control. A
        /// user edit also selects jump-to-page mode.
        /// </summary>
        public int PageValue 
        {
            get
            {
                return _pageValue;
            }
            set
            {
                if (_pageValue != value)
                {
                    _pageValue = value;
                    RaisePropertyChanged("PageValue");

                    if (!_loading)
                    {
                        JumpToPageChecked = true;
                    }
                }
            }
        }

        public int PageMaximum
        {
            get 
            {
                return _pageMaximum;
            }
            set
            {
                if (_pageMaximum != value)
                {
                    _pageMaximum = value;
                    RaisePropertyChanged("PageMaximum");
                }
            }
        }

        public int PageMinimum
        {
            get 
            {
                return _pageMinimum;
            }
            set
            {
                if (_pageMinimum != value)
                {
                    _pageMinimum = value;
                    RaisePropertyChanged("PageMinimum");
                }
            }
        }

        private List<ScaleItem> _pageScaleItems;
        public List<ScaleItem> PageScaleItems
        {
            get
            {
                return _pageScaleItems;
            }
            set
            {
                if (_pageScaleItems != value)
                {
                    _pageScaleItems = value;
                    RaisePropertyChanged("PageScaleItems");
                }
            }
        }

        private ScaleItem _pageScaleSelected;
        public ScaleItem PageScaleSelected 
        {
            get
            {
                return _pageScaleSelected;
            }
            set
            {
                if (_pageScaleSelected != value)
                {
                    _pageScaleSelected = value;
                    RaisePropertyChanged("PageScaleSelected");

                    // Picking a scale implies the jump-to-page mode unless the value is being set
                    // by code during loading.
                    if (!_loading)
                    {
                        JumpToPageChecked = true;
                    }
                }
            }
        }

        bool _scaleIsEnabled = true;
        public bool ScaleIsEnabled
        {
            get
            {
                return _scaleIsEnabled;
            }
            set
            {
                if (_scaleIsEnabled != value)
                {
                    _scaleIsEnabled = value;
                    RaisePropertyChanged("ScaleIsEnabled");
                }
            }
        }

        #endregion

        #region Constructor

        public ICommand GetRectangleCommand { get; }
        public ICommand OkCommand { get; }

        /// <summary>
        /// Order matters: the page range is set before PageValue, and the scale list exists before
        /// LoadAction selects from it. PageValue starts at 0, so assigning 1 here raises the change
        /// and, since _loading is false, also checks jump-to-page; LoadAction or the
        /// new-destination branch then decides the final mode.
        /// </summary>
        public DialogDestinationViewModel(Document pDoc, string pDestinationName, ActionGoTo pAction, IShowMessage messageManager)
        {
            GetRectangleCommand = new RelayCommand<object>((e) => GetRectangle_Click());
            OkCommand = new RelayCommand<object>((e) => buttonOK_Validation());

            _doc = pDoc;

            _loading = false;
            _getRectangleSuccess = true;
            _pageIndex = -1;
            _rectangle = BBRectangleF.Empty;
            _action = pAction;
            _lastError = null;

            _nameSource = pDestinationName;
            Name = pDestinationName ?? string.Empty;

            PageMinimum = 1;
            PageMaximum = _doc.DocCatalog.Pages.Count;
            PageValue = 1;

            _messageManager = messageManager;

            LoadScaleCombo();

            RefreshDisplay();

            if (pAction != null)
            {
                LoadAction();
            }
            else
            {
                // A new destination defaults to jumping to the page currently shown for this
                // document, or to page 1 if no context is found.
                JumpToPageChecked = true;
                var documentContext = Redline.Core.FindDocumentContext(pDoc);
                if (documentContext != null)
                    PageValue = documentContext.ActivePageIndex + 1;
            }
        }
        #endregion Constructor

        #region Event Callbacks

        /// <summary>
        /// The three request events are raised with a null check, so nothing happens when the
        /// window has not subscribed.
        /// </summary>
        public event EventHandler HideRequest;
        void OnHideRequest()
        {
            HideRequest?.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler ShowRequest;
        void OnShowRequest()
        {
            ShowRequest?.Invoke(this, EventArgs.Empty);
        }
        public event EventHandler CloseRequest;
        void OnCloseRequest()
        {
            CloseRequest?.Invoke(this, EventArgs.Empty);
        }
        #endregion

        #region Control callbacks

        /// <summary>
        /// Snapshot mode is checked before the window hides, so it stays selected even if the pick
        /// is cancelled. Picking may change the active document, so this document is reactivated
        /// before the result is stored and the window is shown again.
        /// </summary>
        void GetRectangle_Click()
        {
            this.SnapshotViewChecked = true;
            OnHideRequest();
            Page page;
            BBRectangleF rect;
            bool retVal = Revu.Application.GetRectangle(out page, out rect);
            if (_doc != Redline.Core.ActiveDocument)
                ((IActiveDataOLD)Redline.Core).ActivateDocument(_doc);
            this.SetRectangle(retVal, page, rect);
            OnShowRequest();
        }

        #endregion

        #region Control Helper Functions
  
        /// <summary>
        /// Maps the existing destination back to a mode; any type or value this code cannot map
        /// clears all three modes. _loading is reset in finally so later user edits switch modes
        /// again.
        /// </summary>
        private void LoadAction()
        {
            try
            {
                _loading = true;

                bool foundIt = false;
                if (_action != null && _action.Destination != null)
                {
                    Destination.DestinationTypeEnu menu = _action.Destination.DesintationType;
                    switch (menu)
                    {
                        case Destination.DestinationTypeEnu.Fit:
                            this.JumpToPageChecked = true;
                            this.PageValue = GetDestinationPageIndex(_action.Destination);
                            this.SelectScaleItem(ScaleItem.ScaleItemEnum.FitPage);
                            foundIt = true;
                            break;
                        // Params hold left, bottom, right, top in that order, and they are rebuilt
                        // as a rectangle with FromLTRB; a missing page falls back to index 0. The
                        // rectangle is kept only when all four values are present.
                        case Destination.DestinationTypeEnu.FitR:
                            this.SnapshotViewChecked = true;
                            _pageIndex = _action.Destination.Page?.Index ?? 0;
                            float[] p_pParams = _action.Destination.Params;
                            if (p_pParams.Length == 4)
                            {
                                float left = p_pParams[0];
                                float bottom = p_pParams[1];
                                float right = p_pParams[2];
                                float top = p_pParams[3];
                                _rectangle = BBRectangleF.FromLTRB(left, top, right, bottom);
                            }
                            this.RefreshDisplay();
                            foundIt = true;
                            break;
                        // Both horizontal and vertical fits are shown as Fit Width.
                        case Destination.DestinationTypeEnu.FitH:
                        case Destination.DestinationTypeEnu.FitV:
                            this.JumpToPageChecked = true;
                            this.PageValue = GetDestinationPageIndex(_action.Destination);
                            this.SelectScaleItem(ScaleItem.ScaleItemEnum.FitWidth);
                            foundIt = true;
                            break;
                        // Only an XYZ point at the crop box's left and bottom, which is the point
                        // EditJumpToPageAction writes, is taken as jump-to-page. Zoom 1 maps to
                        // Actual Size and zoom 0 to Inherit Zoom; any other zoom at that point
                        // maps to no mode. A point elsewhere is treated as a saved current view,
                        // and a null page maps to no mode.
                        case Destination.DestinationTypeEnu.XYZ:
                            float[] parms = _action.Destination.Params;
                            float left1 = parms[0];
                            float top1 = parms[1];
                            float zoom = parms[2];
                            if (_action.Destination.Page != null)
                            {
                                BBRectangleF cropbox = _action.Destination.Page.CropBox;
                                if (BBMath.Equals(left1, cropbox.Left) && BBMath.Equals(top1, cropbox.Bottom))
                                {
                                    if (BBMath.Equals(zoom, 1.0f))
                                    {
                                        this.JumpToPageChecked = true;
                                        this.PageValue = GetDestinationPageIndex(_action.Destination);
                                        this.SelectScaleItem(ScaleItem.ScaleItemEnum.ActualSize);
                                        foundIt = true;
                                    }
                                    else if (BBMath.IsZero(zoom))
                                    {
                                        this.JumpToPageChecked = true;
                                        this.PageValue = GetDestinationPageIndex(_action.Destination);
                                        this.SelectScaleItem(ScaleItem.ScaleItemEnum.InheritZoom);
                                        foundIt = true;
                                    }
                                }
                                else
                                {
                                    this.CurrentViewChecked = true;
                                    foundIt = true;
                                }
                            }
                            break;
                    }
                }

                if (!foundIt)
                {
                    this.JumpToPageChecked = false;
                    this.CurrentViewChecked = false;
                    this.SnapshotViewChecked = false;
                }
            }
            finally
            {
                _loading = false;
            }
        }

        /// <summary>
        /// Converts the destination's page to a one-based page number for PageValue; with no page
        /// it returns 1.
        /// </summary>
        private int GetDestinationPageIndex(Destination pDestination)
        {
            if (pDestination.Page != null)
            {
                return pDestination.Page.Index + 1;
            }

            return 1;
        }

        /// <summary>
        /// Leaves the current selection unchanged when no item has the requested scale.
        /// </summary>
        private void SelectScaleItem(ScaleItem.ScaleItemEnum pScale)
        {
            foreach(ScaleItem item in this.PageScaleItems)
            {
                if (item.Scale == pScale)
                {
                    PageScaleSelected = item;
                    return;
                }
            }
        }

        /// <summary>
        /// Builds the four scale choices in a fixed order and selects Fit Page by default. Outside
        /// loading, setting this selection also checks jump-to-page.
        /// </summary>
        private void LoadScaleCombo()
        {
            PageScaleItems = new List<ScaleItem>();

            var fitPage = new ScaleItem(ScaleItem.ScaleItemEnum.FitPage);
            PageScaleItems.Add(fitPage);
            PageScaleItems.Add(new ScaleItem(ScaleItem.ScaleItemEnum.ActualSize));
            PageScaleItems.Add(new ScaleItem(ScaleItem.ScaleItemEnum.FitWidth));
            PageScaleItems.Add(new ScaleItem(ScaleItem.ScaleItemEnum.InheritZoom));

            PageScaleSelected = fitPage;
        }

        /// <summary>
        /// Shows the page, the rectangle converted to the user's units with one decimal, and the
        /// document's file name. Example: _pageIndex 2 gives text starting "P:3 X:". With no
        /// rectangle the text is empty, and after a cancelled pick it shows the cancelled text.
        /// </summary>
        private void RefreshDisplay()
        {
            if (_getRectangleSuccess)
            {
                if (_pageIndex >= 0 && _rectangle != BBRectangleF.Empty)
                {
                    Page page = _doc.DocCatalog.Pages[_pageIndex];
                    BBRectangleF units = Redline.Core.UnitsManager.GetPDFToUnits(page, this._rectangle);

                    System.Text.StringBuilder sb = new System.Text.StringBuilder();
                    sb.Append("P:"); sb.Append(_pageIndex + 1);
                    sb.Append(" X:"); sb.Append(units.X.ToString("0.0"));
                    sb.Append(" Y:"); sb.Append(units.Y.ToString("0.0"));
                    sb.Append(" W:"); sb.Append(units.Width.ToString("0.0"));
                    sb.Append(" H:"); sb.Append(units.Height.ToString("0.0"));
                    sb.Append(" D:"); sb.Append(System.IO.Path.GetFileName(_doc.BaseFileName));

                    GetRectangleStatus = sb.ToString();
                }
                else
                {
                    GetRectangleStatus = "";
                }
            }
            else
            {
                GetRectangleStatus = CoreLoc.Translated.StrCancelledByUser;
            }
        }

        /// <summary>
        /// On a cancelled pick, page and rectangle are reset, so snapshot mode remains checked with
        /// no rectangle and OK then reports that a rectangle must be chosen.
        /// </summary>
        private void SetRectangle(bool pRetVal, Page pPage, BBRectangleF pRect)
        {
            _getRectangleSuccess = pRetVal;
            if (_getRectangleSuccess)
            {
                SnapshotViewChecked = true;
                _pageIndex = pPage.Index;
                _rectangle = pRect;
            }
            else
            {
                _pageIndex = -1;
                _rectangle = BBRectangleF.Empty;
            }

            this.RefreshDisplay();
        }

        /// <summary>
        /// Adding requires a name not yet in the catalog. Editing accepts the original name or any
        /// unused one, updates _action in place and then renames from _nameSource to Name. If no
        /// mode is checked, valid stays false with no error, so no message is shown and the dialog
        /// stays open.
        /// </summary>
        private void buttonOK_Validation()
        {
            bool valid = false;
            _lastError = null;

            //validate
            if (string.IsNullOrEmpty(Name))
            {
                _lastError = CoreLoc.Translated.ErrStrDestinationNameCannotBeBlank;
            }
            else if (_action == null)
            {
                if (_doc.DocCatalog.NamedDestinationExists(Name))
                {
                    _lastError = CoreLoc.Translated.ErrStrDestinationNameMustBeUnique;
                }
                else
                {
                    if (_jumpToPageChecked)
                    {
                        valid = AddJumpToPageAction();
                    }
                    else if (CurrentViewChecked)
                    {
                        valid = AddCurrentViewAction();
                    }
                    else if (SnapshotViewChecked)
                    {
                        valid = AddSnapshotViewAction();
                    }

                    if (valid)
                    {
                        _doc.DocCatalog.AddNamedDestination(_name, _action);
                    }
                }
            }
            else if (Name != _nameSource && _doc.DocCatalog.NamedDestinationExists(Name))
            {
                _lastError = CoreLoc.Translated.ErrStrDestinationNameMustBeUnique;
            }
            else
            {
                if (_jumpToPageChecked)
                {
                    valid = EditJumpToPageAction();
                }
                else if (_currentViewChecked)
                {
                    valid = EditCurrentViewAction();
                }
                else if (SnapshotViewChecked)
                {
                    valid = EditSnapshotViewAction();
                }

                if (valid)
                {
                    // Called even when the name is unchanged, in which case the original name is
                    // passed for both arguments.
                    _doc.DocCatalog.EditNamedDestination(_nameSource, Name);
                }
            }

            if (valid)
            {
                OnCloseRequest();
            }
            else
            {
                if (!string.IsNullOrEmpty(_lastError))
                {
                    _messageManager.DoErrorMessage(_lastError);
                }
            }
        }

        /// <summary>
        /// Converts the one-based PageValue to a page index, creates a new GoTo action for it and
        /// stores the action so it can be registered under the new name.
        /// </summary>
        private bool AddJumpToPageAction()
        {
            Page page = _doc.DocCatalog.Pages[PageValue - 1];
            ActionGoTo action = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            EditJumpToPageAction(page, action);
            _action = action;

            return true;
        }

        private bool EditJumpToPageAction()
        {
            Page page = _doc.DocCatalog.Pages[PageValue - 1];
            EditJumpToPageAction(page, _action);
            return true;
        }

        /// <summary>
        /// Writes the destination for the selected scale. Actual Size and Inherit Zoom both use an
        /// XYZ point at the crop box's left and bottom with zoom 1 or 0, which LoadAction
        /// recognises when the action is reopened.
        /// </summary>
        private void EditJumpToPageAction(Page pPage, ActionGoTo pAction)
        {
            BBRectangleF cropBox = pPage.CropBox;
            switch(this.PageScaleSelected.Scale)
            {
                case ScaleItem.ScaleItemEnum.FitPage:
                    pAction.EditFit(pPage);
                    break;
                case ScaleItem.ScaleItemEnum.ActualSize:
                    pAction.EditXYZ(pPage, new BBPointF(cropBox.Left, cropBox.Bottom), 1);
                    break;
                case ScaleItem.ScaleItemEnum.FitWidth:
                    pAction.EditFitH(pPage, -32768f);
                    break;
                case ScaleItem.ScaleItemEnum.InheritZoom:
                    pAction.EditXYZ(pPage, new BBPointF(cropBox.Left, cropBox.Bottom), 0);
                    break;
            }
        }

        /// <summary>
        /// Only works when the active document context shows this document. Otherwise it returns
        /// false without setting _lastError, so OK silently keeps the dialog open.
        /// </summary>
        private bool AddCurrentViewAction()
        {
            
            var documentContext = Redline.Core.ActiveDocumentContext;

            if (documentContext == null || documentContext.Document != _doc) return false;
            _action = documentContext.GenerateActionForCurrentView();
                
            return true;

        }

        private bool EditCurrentViewAction()
        {
            var documentContext = Redline.Core.ActiveDocumentContext;

            if (documentContext == null || documentContext.Document != _doc) return false;
            documentContext.UpdateActionForCurrentView(documentContext.ActivePage, _action);
            return true;
        }

        /// <summary>
        /// A rectangle must have been picked first, with a page index of 0 or more and a non-empty
        /// rectangle, or an error message is set for OK to show.
        /// </summary>
        private bool AddSnapshotViewAction()
        {
            if (_pageIndex < 0 || _rectangle.IsEmpty)
            {
                _lastError = CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView;
                return false;
            }

            Page page = _doc.DocCatalog.Pages[_pageIndex];
            ActionGoTo action = AAction.CreateAction(_doc, AAction.ActionTypeEnu.Goto) as ActionGoTo;
            action.EditFitR(page, this._rectangle);
            _action = action;

            return true;
        }

        /// <summary>
        /// Rewrites the existing action as a fit-to-rectangle destination on the stored page. It
        /// applies the same rule as adding: a page and a non-empty rectangle are required.
        /// </summary>
        private bool EditSnapshotViewAction()
        {
            if (_pageIndex < 0 || _rectangle.IsEmpty)
            {
                _lastError = CoreLoc.Translated.ErrStrPleaseChooseARectangleForSnapshotView;
                return false;
            }

            Page page = _doc.DocCatalog.Pages[_pageIndex];
            _action.EditFitR(page, this._rectangle);
            return true;
        }

        /// <summary>
        /// Returns a larger width for the languages listed than for all others.
        /// </summary>
        public int ScaleComboWidth
        {
            get
            {
                switch (LocalizationUtil.CurrentLanguage.ShortCode)
                {
                    case "nl":
                        return 175;
                    case "fr":
                    case "de":
                    case "it":
                    case "sv":
                        return 150;
                    default:
                        return 125;
                }

            }
        }


        #endregion
    }

    /// <summary>
    /// One entry in the scale list. It stores the scale value, and its ToString gives the localized
    /// label shown to the user.
    /// </summary>
    public class ScaleItem
    {
        public enum ScaleItemEnum
        {
            FitPage = 0,
            ActualSize = 1,
            FitWidth = 2,
            InheritZoom = 3
        }

        private ScaleItemEnum m_eScale;

        public ScaleItem(ScaleItemEnum pScale)
        {
            m_eScale = pScale;
        }

        public ScaleItemEnum Scale => m_eScale;

        /// <summary>
        /// Any value not listed falls back to the Fit Page label.
        /// </summary>
        public override string ToString()
        {
            switch (m_eScale)
            {
                case ScaleItemEnum.FitPage:
                    return CoreLoc.Translated.StrFitPage;
                case ScaleItemEnum.ActualSize:
                    return CoreLoc.Translated.StrActualSize;
                case ScaleItemEnum.FitWidth:
                    return CoreLoc.Translated.StrFitWidth;
                case ScaleItemEnum.InheritZoom:
                    return CoreLoc.Translated.StrInheritZoom;
                default:
                    return CoreLoc.Translated.StrFitPage;
            }
        }
    }

}
