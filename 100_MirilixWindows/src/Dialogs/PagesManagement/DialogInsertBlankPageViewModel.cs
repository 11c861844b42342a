using Mirilix.Core.Graphics;
using Mirilix.Revu.ViewModel.Core;
using static Redline.Core;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Drawing.Printing;
using DradeZa;
using Mirilix.Types.Core;
using Mirilix.Core.Utilities.Eventing;
using System.Collections.Generic;
using DradeZa.PDFTypes;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using DradeZa.Util;
using Mirilix.Core.Utilities.GUI;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Windows.View;
using System.Globalization;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    // ReSharper disable once InconsistentNaming
    internal class DialogInsertBlankPageViewModel : Revu.ViewModel.Core.WindowViewModel
    {
        
        /// <summary>
        /// Display names containing this text are snapped to whole millimetres when selected.
        /// </summary>
        private const string ISO_INDICATOR = "ISO";
        /// <summary>
        /// Page length bounds are in inches and are converted to the selected unit for display.
        /// </summary>
        private const int MIN_PAGE_LENGTH_INCH = 1;
        private const int MAX_PAGE_LENGTH_INCH = 200;

        /// <summary>
        /// Flag indicates whether we are creating a new document
        /// or inserting pages into an existing document.
        /// </summary>
        private bool _newDocument;

        /// <summary>
        /// The PDF Document that this dialog is manipulating.
        /// </summary>
        private Document _document;

        /// <summary>
        /// Flag indicates if the page dimensions are to be swapped upon insertion
        /// </summary>
        private bool _landscape;

        /// <summary>
        /// The instance holding the currently selected template item 
        /// </summary>
        private PageSizeItem _selectedTemplate;

        /// <summary>
        /// The width (in points) of the creation page
        /// </summary>
        private float _selectedPageWidth;

        /// <summary>
        /// The height (in points) of the creation page
        /// </summary>
        private float _selectedPageHeight;

        /// <summary>
        /// The requested units for page size entries
        /// </summary>
        private LengthUnitItem _lengthUnitSelected;

        /// <summary>
        /// Collection of custom templates - ensures their life-times are bound to this dialog
        /// </summary>
        private Documents _customTemplateDocuments;

        private readonly IShowMessage _messageManager;

        private readonly AnalyticsEventAccumulator _analyticsEvents;

        /// <summary> 
        /// A RangeObservableCollection of all the unique page sizes.
        /// </summary>
        public RangeObservableCollection<PageSizeItem> Templates { get; } = new RangeObservableCollection<PageSizeItem>();

        /// <summary> 
        /// A RangeObservableCollection of all the Page Styles
        /// </summary>
        public RangeObservableCollection<string> PageStyles { get; } = new RangeObservableCollection<string>();

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="messageManager">The message manager</param>
        public DialogInsertBlankPageViewModel(IShowMessage messageManager)
        {
            _messageManager = messageManager;
            _analyticsEvents = new AnalyticsEventAccumulator(AnalyticsCategory.Document_Pages);
            // The timer runs from construction and is submitted when OK finishes.
            _analyticsEvents.TimerStart("interaction_duration_ms");
            LengthUnits = new ReadOnlyObservableCollection<LengthUnitItem>(
                new ObservableCollection<LengthUnitItem>(global::Mirilix.Types.Core.LengthUnits.SupportedLengthUnits)
            );
        }

        /// <summary>
        /// Setup view model to create new documents.
        /// </summary>
        /// <param name="pDocument">Document</param>
        public void InitializeNewDocument(Document pDocument)
        {
            Initialize(pDocument,0,true);
        }

        /// <summary>
        /// Setup view model to insert pages in existing documents.
        /// </summary>
        /// <param name="pDocument">Document</param>
        /// <param name="pActivePage">Current displayed page in the sourced document.</param>
        public void InitializeInsertIntoExistingDocument(Document pDocument, int pActivePage)
        {
            Initialize(pDocument, pActivePage, false);
        }

        /// <summary>
        /// Perform initialization prior to Dialog Launch
        /// </summary>
        /// <param name="pActiveDocument">Current view of PDF file</param>
        /// <param name="pActivePage">The Current selected page</param>
        /// <param name="pNewDocument">Whether it is a new document or not</param>
        private void Initialize(Document pActiveDocument, int pActivePage, bool pNewDocument)
        {
            if (pActiveDocument == null) { throw new ArgumentNullException();}

            // A unit must be selected before any template, since PageWidth, PageHeight and the
            // min/max lengths dereference LengthUnitSelected. Selecting a template may switch the
            // unit again.
            SetLengthUnit((UnitsEnu)APreferences.Keg.ApplicationUnits);

            // Template documents loaded for this dialog are disposed when the window closes.
            WindowClosing += ThisWindowClosing;

            _document = pActiveDocument;
            _newDocument = pNewDocument;
            InsertionDestination = new InsertionDestinationViewModel(pActiveDocument.Pages.Count, pActivePage, InsertLocation.After, InsertRelativeTo.First, true)
            {
                ShowInsert = false
            };

            // Both commands must exist before LoadPageSizes and LoadPageStyles run, because the
            // SelectedTemplate, PageOrientationLandscape and SelectedPageStyleIndex setters call
            // RaiseCanExecuteChanged on them.
            SetAsDefaultCommand = new RelayCommand<object>(SetAsDefault, SetAsDefaultCanExecute);
            UseCurrentPageCommand = new RelayCommand<object>(UseCurrentPage, UseCurrentPageCanExecute);
            LoadPageSizes();
            LoadPageStyles();
            PageCount = APreferences.Keg.DefaultPageCount;

            if (pNewDocument)
            {
                InsertionDestination.InsertRelative = InsertRelativeTo.First;
                // A new document always takes the second entry of InsertLocations, so that list
                // must hold at least two items.
                InsertionDestination.SelectedInsertLocation = InsertionDestination.InsertLocations.ElementAt(1);
            }
            else
            {
                try
                {
                    // An out-of-range stored index, or any other failure here, is swallowed. That
                    // leaves the location chosen by the InsertionDestinationViewModel constructor.
                    InsertionDestination.SelectedInsertLocation = InsertionDestination.InsertLocations.ElementAt(APreferences.Keg.DocInsertBlankPagePlacement);
                    switch (APreferences.Keg.DocInsertBlankPageInsertRelativeTo)
                    {
                        case -2:
                            InsertionDestination.InsertRelative = InsertRelativeTo.Last;
                            break;
                        case -1:
                            InsertionDestination.InsertRelative = InsertRelativeTo.First;
                            break;
                        default:
                            InsertionDestination.InsertRelative = InsertRelativeTo.Custom;
                            break;
                    }
                }
                catch
                {
                    // ignored
                }
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public override string Title =>_newDocument? CoreLoc.Translated.strNew :CoreLoc.Translated.StrInsertBlankPage;


        /// <summary>
        /// Inserting pages is not possible when creating a new document.
        /// </summary>
        public bool ShowInsertionPosition => !_newDocument;

        /// <summary>
        /// The list of units for page size entries
        /// </summary>
        public ReadOnlyObservableCollection<LengthUnitItem> LengthUnits { get; }

        /// <summary>
        /// The currently selected unit for page size entries
        /// </summary>
        public LengthUnitItem LengthUnitSelected
        {
            get { return _lengthUnitSelected; }

            set
            {
                // Changing the unit leaves the stored points alone; only the displayed values and
                // bounds are re-raised.
                if (!ReferenceEquals(_lengthUnitSelected, value))
                {
                    _lengthUnitSelected = value;
                    RaisePropertyChanged(nameof(LengthUnitSelected));
                    RaisePropertyChanged(nameof(PageWidth));
                    RaisePropertyChanged(nameof(PageHeight));
                    RaisePropertyChanged(nameof(MinPageLength));
                    RaisePropertyChanged(nameof(MaxPageLength));
                }
            }
        }

        /// <summary>
        /// Update the unit selection, and default to first available option if needed
        /// </summary>
        /// <param name="pUnit">The unit to request, must be valid otherwise will default</param>
        private void SetLengthUnit(UnitsEnu pUnit)
        {
            // An unsupported unit keeps the current selection. Only when nothing is selected yet
            // does it fall back to the first listed unit.
            if (LengthUnits.Any(lu => lu.Unit == pUnit))
            {
                LengthUnitSelected = LengthUnits.First(lu => lu.Unit == pUnit);
            }
            else if (LengthUnitSelected == null)
            {
                LengthUnitSelected = LengthUnits.First();
            }
        }

        /// <summary>
        /// Gets the insertion destination view model to facilitate Inserting or Extracting pages
        /// </summary>
        public InsertionDestinationViewModel InsertionDestination { get; private set; }

        /// <summary>
        /// Title for the insertion location box. Only used when inserting pages.
        /// </summary>
        public string InsertionDestinationTitle => string.Format(CoreLoc.Translated.StrInto, UtilitiesFactory.Worker.CreateFileSourceFactory().Create(_document.FileName, false).GetFileName());

        /// <summary>
        /// Flag used to determine whether the page orientation should use the 
        /// width x height specified or switch them upon page creation.
        /// </summary>
        public bool PageOrientationLandscape
        {
            get => _landscape;
            set
            {
                // The stored points are never swapped; landscape only changes which field
                // PageWidth and PageHeight read and write. There is no equality check, so setting
                // the same value still raises every notification.
                _landscape = value;
                RaisePropertyChanged(nameof(PageOrientationLandscape));
                RaisePropertyChanged(nameof(PageWidth));
                RaisePropertyChanged(nameof(PageHeight));

                SetAsDefaultCommand.RaiseCanExecuteChanged();
                UseCurrentPageCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// Command to set default template, orientation, and page dimensions for insertion. 
        /// </summary>
        public IBBCommand SetAsDefaultCommand { get; private set; }

        /// <summary>
        /// Command is called to show the Custom Page to reflect Current Page's width, height, and oriention
        /// in the Page Size box.
        /// </summary>
        public IBBCommand UseCurrentPageCommand { get; private set; }

        /// <summary>
        /// Gets/Sets the currently selected Template
        /// </summary>
        public PageSizeItem SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                // Reselecting an equal item does nothing, so edits to the custom size survive it.
                if (_selectedTemplate == null || !_selectedTemplate.Equals(value))
                {
                    _selectedTemplate = value;

                    // Template sizes are in inches and are stored in points at 72 per inch, so 8.5
                    // x 11 in becomes 612 x 792 pt.
                    _selectedPageWidth = _selectedTemplate.Width * 72f;
                    _selectedPageHeight = _selectedTemplate.Height * 72f;

                    // Rounding must happen after the points are set and before the width and
                    // height notifications below.
                    ProcessRoundPageSize(_selectedTemplate.ToString().Contains(ISO_INDICATOR));
                    ProcessDefaultTemplateUnits(_selectedTemplate);
                    RaisePropertyChanged(nameof(SelectedTemplate));

                    RaisePropertyChanged(nameof(IsCustomPageSelected));
                    RaisePropertyChanged(nameof(IsTemplatePageSelected));
                    RaisePropertyChanged(nameof(CanChangeOrientation));
                    // Template documents can't be rotated, so orientation is forced back to
                    // portrait. This runs after the new sizes are stored, so the width and height
                    // notifications that follow reflect the final orientation.
                    if (!CanChangeOrientation)
                    {
                        PageOrientationLandscape = false;
                    }
                    RaisePropertyChanged(nameof(PageWidth));
                    RaisePropertyChanged(nameof(PageHeight));

                    SetAsDefaultCommand.RaiseCanExecuteChanged();
                    UseCurrentPageCommand.RaiseCanExecuteChanged();
                }
            }
        }

        /// <summary>
        /// Gets/Sets the currently selected Page Style
        /// </summary>
        public int SelectedPageStyleIndex
        {
            get => _selectedPageStyleIndex;
            set
            {
                if (_selectedPageStyleIndex != value)
                {
                    _selectedPageStyleIndex = value;
                    SetAsDefaultCommand.RaiseCanExecuteChanged();
                }
            }
        }
        private int _selectedPageStyleIndex;

        /// <summary>
        /// Flag indicates if the currently selected template is the custom template
        /// </summary>
        public bool IsCustomPageSelected
        {
            get => _selectedTemplate != null && _selectedTemplate.Equals(Templates[0]);
        }

        /// <summary>
        /// Flag indicates if the currently selected template is a template document
        /// </summary>
        public bool IsTemplatePageSelected
        {
            get => _selectedTemplate != null && _selectedTemplate.IsTemplate;
        }

        /// <summary>
        /// Flag indicates if the currently selected template allows orientation change
        /// </summary>
        public bool CanChangeOrientation
        {
            get => IsCustomPageSelected || (_selectedTemplate != null && !_selectedTemplate.IsTemplate);
        }

        /// <summary>
        /// The page width to use for the new page (expressed in UI set units)
        /// </summary>
        public float PageWidth
        {
            get
            {
                if (PageOrientationLandscape)
                {
                    return UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageHeight);
                }
                return UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageWidth);
            }
            set
            {
                // In landscape the displayed width is the stored height. With 612 x 792 pt stored,
                // setting the width to 14 in writes 1008 to _selectedPageHeight.
                float widthInPoints = UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, value);
                if (PageOrientationLandscape)
                {
                    _selectedPageHeight = widthInPoints;
                }
                else
                {
                    _selectedPageWidth = widthInPoints;
                }
                RaisePropertyChanged(nameof(PageWidth));

                SetAsDefaultCommand.RaiseCanExecuteChanged();
                UseCurrentPageCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The page length to use for the new page (expressed in UI set units)
        /// </summary>
        public float PageHeight
        {
            get
            {
                if (PageOrientationLandscape)
                {
                    return UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageWidth);
                }
                return UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageHeight);
            }
            set
            {
                float lengthInPoints = UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, value);
                if (PageOrientationLandscape)
                {
                    _selectedPageWidth = lengthInPoints;
                }
                else
                {
                    _selectedPageHeight = lengthInPoints;
                }
                RaisePropertyChanged(nameof(PageHeight));

                SetAsDefaultCommand.RaiseCanExecuteChanged();
                UseCurrentPageCommand.RaiseCanExecuteChanged();
            }
        }

        /// <summary>
        /// The minimum length to use for a page (expressed in UI set units)
        /// </summary>
        public decimal MinPageLength
        {
            get
            {
                // One inch is 72 pt, shown as 25.4 when millimetres are selected.
                float pointsLength = UnitsManager.ConvertUnitsToPoints(UnitsEnu.Inches, MIN_PAGE_LENGTH_INCH);
                return Convert.ToDecimal(UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, pointsLength));
            }
        }

        /// <summary>
        /// The maximum length to use for a page (expressed in UI set units)
        /// </summary>
        public decimal MaxPageLength
        {
            get
            {
                // 200 in is 14400 pt, or 5080 mm.
                float pointsLength = UnitsManager.ConvertUnitsToPoints(UnitsEnu.Inches, MAX_PAGE_LENGTH_INCH);
                return Convert.ToDecimal(UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, pointsLength));
            }
        }

        /// <summary>
        /// How many pages to insert
        /// </summary>
        public int PageCount
        {
            get => _pageCount;
            set
            {
                if (_pageCount != value)
                {
                    _pageCount = value;
                    SetAsDefaultCommand.RaiseCanExecuteChanged();
                }
            }
        }
        private int _pageCount;

        /// <summary>
        /// Called when the OK Button is clicked
        /// </summary>
        /// <param name="arg"></param>
        protected override void OnOkExecute(object arg)
        {
            try
            {
                int page = InsertionDestination.GetTargetPage();
                // Secure template documents are rejected before the transaction starts, so the
                // document is left unchanged.
                if (_selectedTemplate.IsTemplate && _selectedTemplate.TemplateDoc.HasSecurity)
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSecureDocumentsCannotBeUsedAsTemplates);
                    return;
                }
                // This must run before any page is inserted. It compares the insertion index with
                // the open action's target index as it is now, and offers to delete the action
                // when the target is at or after the insertion point.
                CheckOpenAction(page);
                // PageWidth and PageHeight already apply the landscape swap. Converting back to
                // points and dividing by 72 gives inches, so 792 pt becomes 11.
                float pageWidth = UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, PageWidth) / 72f;
                float pageHeight = UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, PageHeight) / 72f;
                _document.TransactionStart(((_newDocument ? "*" : "") + CoreLoc.Translated.StrInsertBlankPage), DocTransRebuildEnum.CURRENT_PAGE, null);
                try
                {
                    if (SelectedTemplate.IsTemplate)
                    {
                        ApplyInsertTemplatePages(_document, page, SelectedTemplate.TemplateDoc, PageCount);
                    }
                    else
                    {
                        // The style index is cast straight to Page.PageStyleEnum, so the order of
                        // entries added in LoadPageStyles must match the enum's values.
                        var pageStyle = (Page.PageStyleEnum)SelectedPageStyleIndex;
                        ApplyInsertBlankPages(_document, page, pageWidth, pageHeight, PageCount, pageStyle);
                    }
                    // Inserted pages shift the indices of later pages, so measurements tied to the
                    // "Page Index" column are refreshed inside the same transaction.
                    MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(_document, "Page Index");
                }
                finally
                {
                    // The transaction is ended even when an insertion throws.
                    _document.TransactionEnd();
                }
                if (!_newDocument)
                {
                    DocumentContext pDocumentContext = ActiveDocumentContext;
                    // Only an existing document jumps to the target page after insertion.
                    pDocumentContext?.SetPage(page);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                _messageManager.DoErrorMessage(e.Message);
                return;
            }

            // This is reached only when the insertion above did not throw.
            if (!_newDocument)
            {
                // Placement is saved as an index into InsertLocations and read back with ElementAt
                // in Initialize, so that list's order must stay stable.
                APreferences.Keg.DocInsertBlankPagePlacement = InsertionDestination.InsertLocations.ToList().IndexOf(InsertionDestination.SelectedInsertLocation);
                switch (InsertionDestination.InsertRelative)
                {
                    case InsertRelativeTo.First:
                        APreferences.Keg.DocInsertBlankPageInsertRelativeTo = -1;
                        break;
                    case InsertRelativeTo.Last:
                        APreferences.Keg.DocInsertBlankPageInsertRelativeTo = -2;
                        break;
                    case InsertRelativeTo.Custom:
                        APreferences.Keg.DocInsertBlankPageInsertRelativeTo = InsertionDestination.CustomPage;
                        break;
                }
            }

            // The dialog closes before analytics are gathered. Failures while collecting them are
            // only reported.
            RequestClose(BBDialogResult.OK);
            try
            {
                _analyticsEvents.Add("insert", _newDocument ? "new_doc" : "existing_doc");
                _analyticsEvents.Add("app_units", APreferences.Keg.ApplicationUnits.ToString());
                _analyticsEvents.Add("app_lang", LocalizationUtil.CurrentLanguage.ShortCode);
                _analyticsEvents.Add("os_region_metric", RegionInfo.CurrentRegion.IsMetric);
                // These are the stored points, not swapped for landscape, rounded to two decimals.
                // 612f is sent as "612".
                _analyticsEvents.Add("page_width_pt", Math.Round(Convert.ToDecimal(_selectedPageWidth), 2).ToString(PDFUtil.NFI));
                _analyticsEvents.Add("page_height_pt", Math.Round(Convert.ToDecimal(_selectedPageHeight), 2).ToString(PDFUtil.NFI));
                _analyticsEvents.Add("selected_units", LengthUnitSelected.Unit.ToString());
                _analyticsEvents.Add("orientation", PageOrientationLandscape ? "landscape" : "portrait");
                _analyticsEvents.Add("page_count", PageCount);
                _analyticsEvents.Add("page_style", SelectedPageStyleIndex);
                if (SelectedTemplate is not null)
                {
                    // The index follows list order: custom is 0, then the loaded templates, then
                    // the printer paper sizes. It is -1 if the item is not in the list.
                    int templateIndex = Templates.IndexOf(SelectedTemplate);
                    _analyticsEvents.Add("template_index", templateIndex);
                }
                if (!_newDocument)
                {
                    _analyticsEvents.Add("insert_location", InsertionDestination.SelectedInsertLocation.Value.ToString());
                    _analyticsEvents.Add("insert_relative", InsertionDestination.InsertRelative.ToString());
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(nameof(DialogInsertBlankPageViewModel), "Error collecting analytics", e);
            }
            finally
            {
                // This runs in finally, so the timer started in the constructor is submitted on
                // every OK.
                _analyticsEvents.Finalize(UtilitiesFactory.Worker.GetAnalytics());
            }

        }

        private void ThisWindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            CleanupTemplateDocuments();
        }

        /// <summary>
        /// Cleans up any transient resources such as temporary documents
        /// </summary>
        private void CleanupTemplateDocuments()
        {
            if (_customTemplateDocuments != null)
            {
                _customTemplateDocuments.Dispose();
                _customTemplateDocuments = null;
            }
        }

        /// <summary>
        /// Checks the documents open action to determine if it must be deleted because it conflicts
        /// with the page being inserted.
        /// </summary>
        /// <param name="activePage"></param>
        private void CheckOpenAction(int activePage)
        {
            try
            {
                // Only a GoTo open action with a resolved destination page is considered. Any
                // exception is reported, and the insertion carries on.
                if (_document != null && _document.DocCatalog.TriggerDocument.ActionOpen is ActionGoTo action && action.Destination.Page is { } p && activePage <= p.Index)
                {
                    DialogQuestion dlg = new DialogQuestion();
                    // The localized text holds literal backslash-r-backslash-n sequences, which
                    // are turned into real line breaks here.
                    dlg.SetupQuestion(CoreLoc.Translated.StrDeleteOpenAction, CoreLoc.Translated.StrDeleteOpenActionQuestion.Replace(@"\r\n", "\r\n"), DialogQuestion.DialogQuestionEnum.Yes_No);
                    if (dlg.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                    {
                        _document.DocCatalog.DeleteOpenAction();
                    }
                }
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
        }

        private bool SetAsDefaultCanExecute(object obj)
        {
            // The custom item is saved as an empty name, matching SetAsDefault.
            bool hasChanged = !string.Equals(APreferences.Keg.DefaultTemplateName,
                              IsCustomPageSelected ? string.Empty : SelectedTemplate.ToString());

            if (PageOrientationLandscape)
            {
                // The preferences hold the displayed width and height in inches, so in landscape
                // the stored fields are compared crosswise.
                hasChanged |= !BBMath.Equals(APreferences.Keg.DefaultPageHeight, _selectedPageWidth / 72f);
                hasChanged |= !BBMath.Equals(APreferences.Keg.DefaultPageWidth, _selectedPageHeight / 72f);
            }
            else
            {
                hasChanged |= !BBMath.Equals(APreferences.Keg.DefaultPageWidth, _selectedPageWidth / 72f);
                hasChanged |= !BBMath.Equals(APreferences.Keg.DefaultPageHeight, _selectedPageHeight / 72f);
            }

            hasChanged |= APreferences.Keg.DefaultPageStyle != SelectedPageStyleIndex;
            
            hasChanged |= APreferences.Keg.DefaultPageCount != PageCount;
            
            return hasChanged;
        }

        /// <summary>
        /// Sets the inputted page widths and heights as the defaults for the application
        /// </summary>
        private void SetAsDefault(object obj)
        {
            if (SelectedTemplate != null)
            {
                APreferences.Keg.DefaultTemplateName = IsCustomPageSelected ? string.Empty : SelectedTemplate.ToString();
            }
            else
            {
                 APreferences.Keg.DefaultTemplateName = "";
            }

            if (PageOrientationLandscape)
            {
                // Saved as displayed, so LoadPageSizes can recover landscape from width > height.
                APreferences.Keg.DefaultPageHeight = _selectedPageWidth / 72f;
                APreferences.Keg.DefaultPageWidth = _selectedPageHeight / 72f;
            }
            else
            {
                APreferences.Keg.DefaultPageWidth = _selectedPageWidth / 72f;
                APreferences.Keg.DefaultPageHeight = _selectedPageHeight / 72f;
            }
            APreferences.Keg.DefaultPageStyle = SelectedPageStyleIndex;
            APreferences.Keg.DefaultPageCount = PageCount;
            SetAsDefaultCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Loads page sizes from the printer
        /// </summary>
        private void LoadPageSizes()
        {
            var printSettings = new PrinterSettings { PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName };
            // Notify when done
            Templates.SuspendNotification();
            
            // Build custom size template
            float short_side = Math.Min(APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight);
            // The custom item is always built with the short side as width; orientation is
            // restored separately after selection. Defaults of 11 x 8.5 in build an 8.5 x 11 item
            // and turn landscape on.
            float long_side = Math.Max(APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight);
            PageSizeItem custom = new PageSizeItem(
                "<" + CoreLoc.Translated.StrCustom + ">",
                short_side,
                long_side );
            // Added first, so Templates[0] is always the custom item; IsCustomPageSelected and
            // UseCurrentPage depend on that.
            Templates.Add(custom);

            string[] templates = Revu.Application.TemplateManager.LoadFiles();
            if (templates != null)
            {
                // These documents back the template items and are disposed when the window closes.
                // Template items can't be used after that.
                _customTemplateDocuments = new Documents(null);
                List<PageSizeItem> customTemplateSizes = new List<PageSizeItem>();
                foreach (var templateFile in templates)
                {
                    try
                    {
                        // A template file that throws is reported and skipped, and a null result
                        // is skipped as well.
                        PageSizeItem templateItem = PageSizeItem.BuildTemplateItem(_customTemplateDocuments, templateFile);
                        if (templateItem != null)
                        {
                            customTemplateSizes.Add(templateItem);
                        }
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                    }
                }

                // Sort by name
                customTemplateSizes.Sort();
                Templates.AddRange(customTemplateSizes.ToArray());
            }

            // Build core sizes list
            List<PageSizeItem> coreSizes = new List<PageSizeItem>();

            foreach (PaperSize p in printSettings.PaperSizes)
            {
                coreSizes.Add(new PageSizeItem(p));
            }

            // Sort and add to list
            coreSizes.Sort();
            for (int i = 0; i < coreSizes.Count; i++)
            {
                PageSizeItem psi = coreSizes[i];
                Templates.Add(psi);
            }

            // Notify now
            Templates.ResumeNotification();
            // The saved default is matched by display name. When nothing matches, the custom item
            // is used.
            SelectedTemplate = Templates.FirstOrDefault(t => t.ToString().Equals(APreferences.Keg.DefaultTemplateName)) ?? custom;
            if (SelectedTemplate == custom) // The custom option is selected, restore its stored portrait/landscape preference
            {
                // The orientation comes from the saved width and height; equal sides give
                // portrait.
                PageOrientationLandscape = APreferences.Keg.DefaultPageWidth > APreferences.Keg.DefaultPageHeight;
            }
        }

        /// <summary>
        /// Support function to determine if the "Use Current Page" option can be used
        /// </summary>
        /// <param name="obj">Unused bound parameter</param>
        /// <returns>True if the page option should be visible, false otherwise</returns>
        private bool UseCurrentPageCanExecute(object obj)
        {
            if (ActiveDocumentContext?.ActivePage == null)
            {
                return false;
            }

            // The command is enabled only when the active page differs in height, width or
            // orientation. Displayed sizes are converted back to points for the comparison.
            return  !BBMath.Equals(ActiveDocumentContext.ActivePage.Height, UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, PageHeight)) ||
                    !BBMath.Equals(ActiveDocumentContext.ActivePage.Width, UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, PageWidth)) ||
                    !(PageOrientationLandscape == ActiveDocumentContext.ActivePage.Width > ActiveDocumentContext.ActivePage.Height);
        }

        /// <summary>
        /// Support function to set/update the options to match the currently loaded page
        /// </summary>
        /// <param name="obj">Unused bound parameter</param>
        private void UseCurrentPage(object obj )
        {
            if (ActiveDocumentContext?.ActivePage != null)
            {
                // Since current page doesn't match any other, select the custom option 
                SelectedTemplate = Templates[0];
                // Determine orientation
                PageOrientationLandscape = ActiveDocumentContext.ActivePage.Width > ActiveDocumentContext.ActivePage.Height;
                // Set size - put height first to reset landscape settings
                PageHeight = UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, ActiveDocumentContext.ActivePage.Height);
                // In landscape the PageHeight setter above wrote _selectedPageWidth, and this line
                // writes _selectedPageHeight. A 792 x 612 pt page is therefore stored as width 612
                // and height 792, and shown as 792 x 612.
                PageWidth = UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, ActiveDocumentContext.ActivePage.Width);
            }
        }

        /// <summary>
        /// Updates settings to reflect ISO.
        /// </summary>
        /// <param name="pIsIso">Determines if this size is an ISO size.</param>
        private  void ProcessRoundPageSize(bool pIsIso)
        {
            if (pIsIso)
            {
                // Convert from points to inches (72 points per inch), then from inches to mm, then round and convert back.
                int iWidth  = (int)Math.Round((double)(_selectedPageWidth / 72f * 25.4f));
                // 210 * 72 is integer arithmetic (15120), and dividing by 25.4f gives a float:
                // 595.2756 pt.
                _selectedPageWidth = iWidth * 72 / 25.4f;

                int iHeight = (int)Math.Round((double)(_selectedPageHeight / 72f * 25.4f));
                _selectedPageHeight = iHeight * 72 / 25.4f;
            }
        }

        private void ProcessDefaultTemplateUnits(PageSizeItem pTemplate)
        {
            // With no template, the unit falls back to the application units.
            if (null == pTemplate)
            {
                SetLengthUnit((UnitsEnu)APreferences.Keg.ApplicationUnits);
                return;
            }
            string templateName = pTemplate.ToString();
            // The unit is picked from case-sensitive substrings of the display name. A name with
            // none of them keeps the current unit.
            if (templateName.Contains(@"Inches") ||
                templateName.Contains(@"Legal") ||
                templateName.Contains(@"Executive") ||
                templateName.Contains(@"Ledger") ||
                templateName.Contains(@"Tabloid"))
            {
                SetLengthUnit(UnitsEnu.Inches);
            }
            else if (templateName.Contains(@"MM"))
            {
                SetLengthUnit(UnitsEnu.Millimeters);
            }
        }


        /// <summary>Loads the available page styles.</summary>
        private void LoadPageStyles()
        {
            PageStyles.SuspendNotification();
            PageStyles.Clear();
            PageStyles.Add(CoreLoc.Translated.StrBlank_1);
            PageStyles.Add(CoreLoc.Translated.StrNotebookPaper);
            PageStyles.Add(CoreLoc.Translated.StrGridLightBlue18);
            PageStyles.Add(CoreLoc.Translated.StrGridLightBlue14);
            PageStyles.Add(CoreLoc.Translated.StrGridEngineering);
            PageStyles.Add(CoreLoc.Translated.StrGridLightBlue12Cm);
            PageStyles.Add(CoreLoc.Translated.StrGridLightBlue1Cm);
            PageStyles.Add(CoreLoc.Translated.StrIsometricGridLightBlue12);
            PageStyles.Add(CoreLoc.Translated.StrIsometricGridLightBlue1Cm);
            PageStyles.ResumeNotification();
            SelectedPageStyleIndex = APreferences.Keg.DefaultPageStyle;
        }


        public static bool ApplyInsertBlankPages(Document pDoc, int pLocation, float pWidth, float pHeight, int pPageCount, Page.PageStyleEnum pPageStyle)
        {
            try
            {
                // OnOkExecute passes inches, so the "below 1" test means below one inch, matching
                // MIN_PAGE_LENGTH_INCH. A pLocation equal to the page count is accepted.
                if (pDoc is null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pWidth < 1 || pHeight < 1)
                {
                    return false;
                }
                pDoc.DocCatalog.Pages.Insert(pLocation, pWidth, pHeight, pPageCount, pPageStyle);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
            return true;
        }

        public static bool ApplyInsertTemplatePages(Document pDoc, int pLocation, Document pSourceDoc, int pPageCount)
        {
            try
            {
                if (pDoc is null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pSourceDoc is null)
                {
                    return false;
                }

                int sourceCount = pSourceDoc.DocCatalog.Pages.Count;
                List<int> sourcePages = new List<int>();
                for (int i = 0; i < pPageCount; ++i)
                {
                    // Page indices cycle through the source document. With 3 source pages and
                    // pPageCount 7 the indices are 0,1,2,0,1,2,0. An empty source document makes i
                    // % sourceCount throw DivideByZeroException, which the catch below reports.
                    sourcePages.Add(i % sourceCount);
                    // A batch is inserted each time a full pass over the source pages completes.
                    // In the example above, [0,1,2] is inserted twice and the leftover [0] goes in
                    // at the later check. Each batch goes after the previous one.
                    if (i % sourceCount == (sourceCount - 1))
                    {
                        pDoc.DocCatalog.Pages.Insert(pLocation, pSourceDoc, sourcePages, false);
                        pLocation += sourcePages.Count;
                        sourcePages.Clear();
                    }
                }
                if (sourcePages.Count > 0)
                {
                    pDoc.DocCatalog.Pages.Insert(pLocation, pSourceDoc, sourcePages, false);
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }
            return true;
        }
    }
}
