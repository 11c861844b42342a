/*
 * Drives the dialog that inserts blank or template pages, either into an open document or as the
 * first pages of a new one. One of the two Initialize entry points must run before use: it picks
 * the length unit, builds the insertion destination, loads page sizes and page styles, and
 * restores saved defaults. Page size is held in points in portrait order, and PageWidth/PageHeight
 * convert it to the chosen unit and swap it for landscape. OnOkExecute may offer to delete the
 * document's open action, inserts inside a document transaction, saves placement preferences,
 * closes, and records analytics. Template documents opened while loading are closed when the
 * window closes.
 */
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Analytics;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa;
using DradeZa.Actions;
using DradeZa.PDFGraphics;
using DradeZa.PDFGraphics.Rendering;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.View;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ViewPage = DradeZa.Page;
using Mirilix.Framework.Dialogs;
using BBDialogResult = Mirilix.Core.Utilities.GUI.BBDialogResult;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    internal class DialogInsertBlankPageViewModel : WindowViewModel
    {
        /// <summary>
        /// A selected entry whose display text contains this marker has its size rounded to whole
        /// millimetres.
        /// </summary>
        private const string ISO_INDICATOR = "ISO";
        /// <summary>
        /// Limits in inches. MinPageLength and MaxPageLength convert them to the selected unit, and
        /// ApplyInsertBlankPages rejects widths or heights below the minimum.
        /// </summary>
        private const int MIN_PAGE_LENGTH_INCH = 1;
        private const int MAX_PAGE_LENGTH_INCH = 200;

        /// <summary>
        /// Set once by Initialize. It selects the title, hides the insertion position, prefixes the
        /// transaction name with "*", and skips the page switch and the saving of placement
        /// preferences.
        /// </summary>
        private bool _newDocument;

        private Document _document;
        public RangeObservableCollection<PageSizeItem> Templates { get; } = new RangeObservableCollection<PageSizeItem>();
        public RangeObservableCollection<string> PageStyles { get; } = new RangeObservableCollection<string>();

        private bool _landscape;
        private PageSizeItem _selectedTemplate;
        /// <summary>
        /// Width and height in points for portrait orientation. Landscape does not change these
        /// fields; it only swaps which field PageWidth and PageHeight read and write.
        /// </summary>
        private float _selectedPageWidth;
        private float _selectedPageHeight;
        private LengthUnitItem _lengthUnitSelected;
        /// <summary>
        /// Holds the template documents opened by LoadPageSizes. It stays null when the template
        /// manager returns no list, and it is closed and cleared when the window closes.
        /// </summary>
        private DradeZa.Documents _customTemplateDocuments;
        private readonly IShowMessage _messageManager;
        /// <summary>
        /// Its timer starts in the constructor. It is finalized at the end of a successful OK.
        /// </summary>
        private readonly AnalyticsEventAccumulator _analyticsEvents;

        /// <summary>
        /// LengthUnits is built here because Initialize calls SetLengthUnit, which searches it.
        /// </summary>
        public DialogInsertBlankPageViewModel(IShowMessage messageManager)
        {
            _messageManager = messageManager;
            _analyticsEvents = new AnalyticsEventAccumulator(AnalyticsCategory.INSERT_BLANK_PAGE);
            _analyticsEvents.TimerStart("interaction_duration_ms");

            LengthUnits = new ReadOnlyObservableCollection<LengthUnitItem>(
                new ObservableCollection<LengthUnitItem>(Mirilix.Types.Core.LengthUnits.SupportedLengthUnits));
        }

        public void InitializeNewDocument(Document pDocument)
        {
            // A new document starts with no pages, so 0 is passed as the active page.
            Initialize(pDocument, 0, true);
        }

        public void InitializeInsertIntoExistingDocument(Document pDocument, int pActivePage)
        {
            Initialize(pDocument, pActivePage, false);
        }

        private void Initialize(Document pActiveDocument, int pActivePage, bool pNewDocument)
        {
            // The null check runs before any state is touched, so a failed call leaves the view
            // model unchanged.
            if (pActiveDocument == null) { throw new ArgumentNullException(); }

            // This sets the application's unit first. Selecting a template in LoadPageSizes may
            // later switch it to inches or millimetres.
            SetLengthUnit(APreferences.Keg.ApplicationUnits);

            WindowClosing += ThisWindowClosing;

            _document = pActiveDocument;
            _newDocument = pNewDocument;

            // The starting location and relative mode given here stay in effect whenever the saved
            // preferences below cannot be applied.
            InsertionDestination = new InsertionDestinationViewModel(pActiveDocument.Pages.Count, pActivePage, 
                InsertLocation.After, InsertRelativeTo.First, true /*alwaysinsert*/, false /*pFullDocumentVisibility*/);
          
            InsertionDestination.ShowInsert = false;

            SetAsDefaultCommand = new RelayCommand<object>(SetAsDefault);

            LoadPageSizes();
            LoadPageStyles();

            // The starting page count comes from the value that SetAsDefault stores.
            PageCount = APreferences.Keg.DefaultPageCount;

            if (pNewDocument)
            {
                InsertionDestination.InsertRelative = InsertRelativeTo.First;
                // A new document ignores the saved placement and always uses relative-to-first,
                // After.
                InsertionDestination.SelectedInsertLocation = InsertionDestination.InsertLocations.ElementAt(1); // After
            }
            else
            {
                try
                {
                    // The saved value is an index into InsertLocations. If it is out of range,
                    // ElementAt throws and the empty catch skips the switch too, so the
                    // constructor's defaults remain.
                    InsertionDestination.SelectedInsertLocation = InsertionDestination.InsertLocations.ElementAt(APreferences.Keg.DocInsertBlankPagePlacement);

                    // OnOkExecute stores First or Last as their InsertIndicator values, and stores
                    // a custom page number otherwise. Any other stored number is therefore read
                    // back as Custom.
                    switch (APreferences.Keg.DocInsertBlankPageInsertRelativeTo) 
                    {
                        case (int)InsertIndicator.Last:
                        {
                            InsertionDestination.InsertRelative = InsertRelativeTo.Last;
                            break;
                        }
                        case (int)InsertIndicator.First:
                        {
                            InsertionDestination.InsertRelative = InsertRelativeTo.First;
                            break;
                        }
                        default:
                        {
                            InsertionDestination.InsertRelative = InsertRelativeTo.Custom;
                            break;
                        }
                    }
                }
                catch 
                {
                }
            }
        }
        #region properties

        public override string Title => _newDocument ? CoreLoc.Translated.strNew : CoreLoc.Translated.StrInsertBlankPage;

        public bool ShowInsertionPosition => !_newDocument;

        public ReadOnlyObservableCollection<LengthUnitItem> LengthUnits { get; }

        /// <summary>
        /// Width, height and both limits are computed from this unit on each read. Changing it
        /// raises change notices for all of them so bound fields redisplay the same physical size
        /// in the new unit.
        /// </summary>
        public LengthUnitItem LengthUnitSelected
        {
            get => _lengthUnitSelected;
            set
            {
                if (_lengthUnitSelected != value)
                {
                    _lengthUnitSelected = value;

                    RaisePropertyChanged("LengthUnitSelected");
                    RaisePropertyChanged("PageWidth");
                    RaisePropertyChanged("PageHeight");
                    RaisePropertyChanged("MinPageLength");
                    RaisePropertyChanged("MaxPageLength");
                }
            }
        }

        /// <summary>
        /// Selects the unit that matches pUnit. If none matches, it falls back to the first
        /// supported unit only when nothing is selected yet; otherwise the current choice is kept.
        /// </summary>
        private void SetLengthUnit(UnitsEnu pUnit)
        {
            if (LengthUnits.Any(lu => lu.Unit == pUnit))
            {
                LengthUnitSelected = LengthUnits.First(lu => lu.Unit == pUnit);
            }
            else if (LengthUnitSelected == null)
            {
                LengthUnitSelected = LengthUnits.First();
            }
        }

        public InsertionDestinationViewModel InsertionDestination { get; private set; }

        public string InsertionDestinationTitle
        {
            get
            {
                string label = CoreLoc.Translated.StrInto;
                // StrInto is used as a format string whose placeholder receives the document's
                // file name without its path.
                return string.Format(label, UtilitiesFactory.Worker.CreateFileSourceFactory().Create(_document.FileName, false).GetFileName());
            }
        }

        /// <summary>
        /// Setting this always raises width and height changes, even when the value is the same,
        /// because the two getters swap with it.
        /// </summary>
        public bool PageOrientationLandscape
        {
                get
                {
                    return _landscape;
                }
                set
                {
                    _landscape = value;

                    RaisePropertyChanged("PageOrientationLandscape");
                    RaisePropertyChanged("PageWidth");
                    RaisePropertyChanged("PageHeight");
                }
        }

        public ICommand SetAsDefaultCommand { get; private set; }

        public PageSizeItem SelectedTemplate
        {
            get => _selectedTemplate;
            set
            {
                // The value is dereferenced right away, so it must not be null. Re-selecting an
                // equal item does nothing, which keeps any width or height the user has typed.
                if (_selectedTemplate == null || !_selectedTemplate.Equals(value))
                {
                    _selectedTemplate = value;
                    // Template sizes are in inches and are stored as points. For example, a 210
                    // mm-wide ISO entry whose width is held as 8.27 in becomes about 210.06 mm
                    // after conversion, and ProcessRoundPageSize turns it back into exactly 210
                    // mm.
                    _selectedPageWidth = (float)_selectedTemplate.Width * Constants.PointsPerInch;
                    _selectedPageHeight = (float)_selectedTemplate.Height * Constants.PointsPerInch;

                    ProcessRoundPageSize(_selectedTemplate.ToString().Contains(ISO_INDICATOR));

                    // Rounding runs before the notices, so bound fields only ever show the rounded
                    // size.
                    ProcessDefaultTemplateUnits(_selectedTemplate);
                    RaisePropertyChanged("SelectedTemplate");
                    RaisePropertyChanged("IsCustomPageSelected");
                    RaisePropertyChanged("IsTemplatePageSelected");
                    RaisePropertyChanged("CanChangeOrientation");

                    // Template documents cannot be rotated, so choosing one forces portrait. That
                    // setter raises its own width and height notices.
                    if (!CanChangeOrientation)
                    {
                        PageOrientationLandscape = false;
                    }

                    RaisePropertyChanged("PageWidth");
                    RaisePropertyChanged("PageHeight");
                }
            }
        }

        /// <summary>
        /// This is cast straight to Page.PageStyleEnum in OnOkExecute, so the order of
        /// LoadPageStyles must match that enum.
        /// </summary>
        public int SelectedPageStyleIndex { get; set; }

        public bool IsCustomPageSelected 
        {
            get
            {
                // LoadPageSizes always adds the custom entry first, so index 0 identifies it.
                return _selectedTemplate != null && _selectedTemplate.Equals(Templates[0]);
            }
        }

        public bool IsTemplatePageSelected
        {
            get
            {
                return _selectedTemplate != null && _selectedTemplate.IsTemplate;
            }
        }

        public bool CanChangeOrientation
        {
            get
            {
                // True for the custom entry and for printer paper sizes. False for entries backed
                // by a template document, and while nothing is selected.
                return IsCustomPageSelected || (_selectedTemplate != null && !_selectedTemplate.IsTemplate);
            }
        }

        public float PageWidth
        {
            get
            {
                if (PageOrientationLandscape)
                {
                    // In landscape the displayed width is the stored height. For example, portrait
                    // 612 × 792 points shows as 792 wide.
                    return Redline.Core.UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageHeight);
                }

                return Redline.Core.UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageWidth);
            }
            set
            {
                // The typed value is stored in whichever field the getter reads back, so the swap
                // holds in both directions. Only PageWidth is re-raised, because the other
                // dimension does not change.
                var inPoints = Redline.Core.UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, value);

                if (PageOrientationLandscape)
                {
                    _selectedPageHeight = inPoints;
                }
                else
                {
                    _selectedPageWidth = inPoints;
                }

                RaisePropertyChanged("PageWidth");
            }
        }

        public float PageHeight
        {
            get
            {
                if (PageOrientationLandscape)
                {
                    return Redline.Core.UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageWidth);
                }

                return Redline.Core.UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, _selectedPageHeight);
            }

            set
            {
                // Mirrors the PageWidth setter: in landscape the displayed height is written to
                // the stored width.
                var inPoints = Redline.Core.UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, value);

                if (PageOrientationLandscape)
                {
                    _selectedPageWidth = inPoints;
                }
                else
                {
                    _selectedPageHeight = inPoints;
                }

                RaisePropertyChanged("PageHeight");
            }
        }

        public decimal MinPageLength
        {
            get
            {
                 // One inch is taken through points into the selected unit, for example 25.4 when
                 // millimetres are selected. The result is returned as decimal for the bound
                 // numeric field.
                 var converted  = Redline.Core.UnitsManager.ConvertUnitsToPoints(UnitsEnu.Inches, MIN_PAGE_LENGTH_INCH);
                 return Convert.ToDecimal(Redline.Core.UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, converted));
            }
        }

        public decimal MaxPageLength
        {
            get
            {
                var converted = Redline.Core.UnitsManager.ConvertUnitsToPoints(UnitsEnu.Inches, MAX_PAGE_LENGTH_INCH);
                return Convert.ToDecimal(Redline.Core.UnitsManager.ConvertPointsToUnits(LengthUnitSelected.Unit, converted));
            }
        }

        public int PageCount { get; set; }
        #endregion

        protected override void OnOkExecute(object arg)
        {
            try
            {
                // The target page index is read before anything else, so a failure here ends in
                // the catch below with no change to the document.
                int loc = InsertionDestination.GetTargetPage();

                // Secure templates are refused before the open-action question or the transaction.
                // The method returns without closing, so the user can pick another entry.
                if (_selectedTemplate.IsTemplate && _selectedTemplate.TemplateDoc.HasSecurity)
                {
                    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrSecureDocumentsCannotBeUsedAsTemplates);
                    return;
                }

                // This runs outside the transaction, so a deleted open action is not part of the
                // insert transaction.
                CheckOpenAction(loc);

                // PageWidth and PageHeight already apply the landscape swap. Converting them back
                // through points yields inches in the orientation the user sees, which is what
                // ApplyInsertBlankPages expects.
                float pageWidth = Redline.Core.UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, this.PageWidth) / Constants.PointsPerInch;
                float pageHeight = Redline.Core.UnitsManager.ConvertUnitsToPoints(LengthUnitSelected.Unit, this.PageHeight) / Constants.PointsPerInch;

                // TransactionEnd sits in the finally block, so the transaction is closed even when
                // an insert throws. The bool results of the two insert helpers are not checked, so
                // a rejected insert still goes on to close the dialog.
                _document.TransactionStart((_newDocument ? "*" : "") + CoreLoc.Translated.StrInsertBlankPage, DocTransRebuildEnum.FULL);
                try
                {
                    if (_selectedTemplate.IsTemplate)
                    {
                            ApplyInsertTemplatePages(_document, loc, _selectedTemplate.TemplateDoc, PageCount);
                    }
                    else
                    {
                        Page.PageStyleEnum pageStyle = (Page.PageStyleEnum)SelectedPageStyleIndex;
                        ApplyInsertBlankPages(_document, loc, pageWidth, pageHeight, PageCount, pageStyle);
                    }

                    // Inserting pages shifts page indices, so measurements that refer to the
                    // page-index column are refreshed inside the same transaction.
                    MeasurementHelpers.UpdateMeasurementsThatReferenceColumn(_document, "Page Index");
                }
                finally
                {
                    _document.TransactionEnd();
                }

                // switch page
                if (!_newDocument)
                {
                    // For an existing document the view moves to the insertion location. When no
                    // document context is active, this step is skipped.
                    DocumentContext context = Redline.Core.ActiveDocumentContext;
                    if (context != null)
                        context.SetPage(loc, true);
                }
            }
            catch (Exception e)
            {
                // Any failure is logged and shown. The return skips saving preferences, closing
                // the dialog and sending analytics.
                PDFUtil.Report.Err(e);
                _messageManager.DoErrorMessage(e.Message);
                return;
            }

            // save insert relative settings
            if (!_newDocument)
            {
                // This stores the position of the chosen location in InsertLocations, which
                // Initialize reads back with ElementAt.
                APreferences.Keg.DocInsertBlankPagePlacement = InsertionDestination.InsertLocations.ToList().IndexOf(InsertionDestination.SelectedInsertLocation);

                switch (InsertionDestination.InsertRelative)
                {
                    case InsertRelativeTo.First:
                        {
                            APreferences.Keg.DocInsertBlankPageInsertRelativeTo = (int)InsertIndicator.First;
                            break;
                        }
                    case InsertRelativeTo.Last:
                        {
                            APreferences.Keg.DocInsertBlankPageInsertRelativeTo = (int)InsertIndicator.Last;
                            break;
                        }
                    case InsertRelativeTo.Custom:
                        {
                            // For Custom, the page number itself is stored. Initialize's default
                            // switch branch maps it back to Custom.
                            APreferences.Keg.DocInsertBlankPageInsertRelativeTo = InsertionDestination.CustomPage;
                            break;
                        }
                }   
            }

            // The dialog is asked to close before analytics are gathered, so an analytics failure
            // cannot keep it open.
            RequestClose(BBDialogResult.OK);

            try
            {
                // Every value is read after the insert, so the sizes are the final ones in points.
                // An error here is only logged, and Finalize in the finally block still sends
                // whatever was collected.
                _analyticsEvents.Add("insert", _newDocument ? "new_doc" : "existing_doc");
                _analyticsEvents.Add("app_units", APreferences.Keg.ApplicationUnits.ToString());
                _analyticsEvents.Add("app_lang", LocalizationUtil.CurrentLanguage.ShortCode);
                _analyticsEvents.Add("os_region_metric", RegionInfo.CurrentRegion.IsMetric);
                _analyticsEvents.Add("page_width_pt", Math.Round(Convert.ToDecimal(_selectedPageWidth), 2).ToString(PDFUtil.NFI));
                _analyticsEvents.Add("page_height_pt", Math.Round(Convert.ToDecimal(_selectedPageHeight), 2).ToString(PDFUtil.NFI));
                _analyticsEvents.Add("selected_units", LengthUnitSelected.Unit.ToString());
                _analyticsEvents.Add("orientation", PageOrientationLandscape ? "landscape" : "portrait");
                _analyticsEvents.Add("page_count", PageCount);
                _analyticsEvents.Add("page_style", SelectedPageStyleIndex);
                
                if (SelectedTemplate != null)
                {
                    int i = Templates.IndexOf(SelectedTemplate);
                    // Templates index: -1 if no template, 0 if custom, >= 1 if valid template
                    _analyticsEvents.Add("template_index", i);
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
                _analyticsEvents.Finalize(UtilitiesFactory.Worker.GetAnalytics());
            }
        }

        private void ThisWindowClosing(object sender, CancelEventArgs e)
        {
            // Closes the template documents however the window is dismissed, whether by OK, cancel
            // or the close button.
            CleanupTemplateDocuments();
        }

        private void CleanupTemplateDocuments()
        {
            if (_customTemplateDocuments != null)
            {
                // The field is cleared after CloseAll, so a second closing event does nothing.
                _customTemplateDocuments.CloseAll();
                _customTemplateDocuments = null;
            }
        }

        /// <summary>
        /// If the document opens at a page that is at or after the insertion index, the inserted
        /// pages shift that page, so the user is asked whether to delete the open action. For
        /// example, an open action to index 5 with an insert at 3 prompts the user, while an insert
        /// at 6 does not. Errors are only logged, so the insert continues.
        /// </summary>
        private void CheckOpenAction(int activePage)
        {
            try
            {
                if (_document != null)
                {
                    ActionGoTo actionGoTo = _document.DocCatalog.TriggerDocument.ActionOpen as ActionGoTo;
                    if (actionGoTo != null)
                    {
                        Page destPage = actionGoTo.Destination.Page;
                        if (destPage != null && activePage <= destPage.Index)
                        {
                            using DialogQuestion question = new DialogQuestion();
                            // The localized text holds literal backslash-r-backslash-n sequences,
                            // which are replaced with real line breaks before it is shown.
                            question.SetupQuestion(CoreLoc.Translated.StrDeleteOpenAction, CoreLoc.Translated.StrDeleteOpenActionQuestion.Replace("\\r\\n", "\r\n"), DialogQuestion.DialogQuestionEnum.Yes_No);
                            if (question.ShowDialog() == System.Windows.Forms.DialogResult.Yes)
                            {
                                _document.DocCatalog.DeleteOpenAction(true);
                            }
                        }
                    }
                }
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
            }
        }

        /// <summary>
        /// Stores the current choices as defaults: the template name only for a template entry, the
        /// size in inches as displayed (landscape swaps width and height), the page style and the
        /// page count.
        /// </summary>
        private void SetAsDefault(object obj)
        {
            if (_selectedTemplate != null && _selectedTemplate.IsTemplate)
            {
                APreferences.Keg.DefaultTemplateName = _selectedTemplate.ToString();
            }
            else
            {
                APreferences.Keg.DefaultTemplateName = String.Empty;
            }

            if (PageOrientationLandscape)
            {
                // Saving in displayed orientation lets LoadPageSizes detect landscape later. A
                // saved width greater than the saved height turns the checkbox back on.
                APreferences.Keg.DefaultPageHeight = (float)_selectedPageWidth / (float)Constants.PointsPerInch;
                APreferences.Keg.DefaultPageWidth = (float)_selectedPageHeight / (float)Constants.PointsPerInch;
            }
            else
            {
                APreferences.Keg.DefaultPageWidth = (float)_selectedPageWidth / (float)Constants.PointsPerInch;
                APreferences.Keg.DefaultPageHeight = (float)_selectedPageHeight / (float)Constants.PointsPerInch;
            }

            APreferences.Keg.DefaultPageStyle = SelectedPageStyleIndex;
            APreferences.Keg.DefaultPageCount = PageCount;
        }

        /// <summary>
        /// Fills Templates in this order: the custom entry, then the sorted template documents,
        /// then the sorted paper sizes of the brand's printer. Notifications are suspended so bound
        /// lists refresh once.
        /// </summary>
        private void LoadPageSizes()
        {
            PrinterSettings printerSettings = new PrinterSettings();
            printerSettings.PrinterName = UtilitiesFactory.Worker.GetBrand().PrinterName;
            Templates.SuspendNotification();

            // Min and max put the custom entry in portrait. For example, a saved 11 × 8.5 becomes
            // 8.5 × 11, and landscape is restored separately below.
            float widthInches = Math.Min(APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight);
            float heightInches = Math.Max(APreferences.Keg.DefaultPageWidth, APreferences.Keg.DefaultPageHeight);
            PageSizeItem custom = new PageSizeItem("<" + CoreLoc.Translated.StrCustom + ">", widthInches, heightInches);
            Templates.Add(custom);

            // Each template file is loaded into the shared documents collection. A file that
            // throws is logged and skipped, and a null item is not listed.
            var templateFilePaths = Revu.Application.TemplateManager.LoadFiles();
            if (templateFilePaths != null)
            {
                _customTemplateDocuments = new Documents();
                var templates = new List<PageSizeItem>();
                foreach (var filePath in templateFilePaths)
                {
                    try
                    {
                        PageSizeItem template = PageSizeItem.BuildTemplateItem(_customTemplateDocuments, filePath);
                        if (template != null)
                        {
                            templates.Add(template);
                        }
                    }
                    catch (Exception e)
                    {
                        PDFUtil.Report.Err(e);
                    }
                }

                templates.Sort();
                Templates.AddRange(templates.ToArray());
            }

            // One PageSizeItem is made per paper size the configured printer reports.
            List<PageSizeItem> _druintPaperSizes = new List<PageSizeItem>();
            foreach (PaperSize ps in printerSettings.PaperSizes)
            {
                _druintPaperSizes.Add(new PageSizeItem(ps));
            }

            _druintPaperSizes.Sort();
            for (int i = 0; i < _druintPaperSizes.Count; i++)
            {
                PageSizeItem ndruintPaperSize = _druintPaperSizes[i];
                Templates.Add(ndruintPaperSize);
            }

            Templates.ResumeNotification();
            // Falls back to the custom entry when no entry's text matches the saved default name.
            // Going through the setter applies rounding and units as for a user's selection.
            SelectedTemplate = Templates.FirstOrDefault(t => t.ToString().Equals(APreferences.Keg.DefaultTemplateName)) ?? custom;

            // If we're inserting the same page size but landscape, checking the landscape checkbox
            if (SelectedTemplate == custom && APreferences.Keg.DefaultPageWidth > APreferences.Keg.DefaultPageHeight)
            {
                // Only the custom entry restores landscape, because the saved size is the custom
                // size.
                PageOrientationLandscape = true;
            }
        }

        /// <summary>
        /// Rounds each stored dimension to whole millimetres and converts it back to points. For
        /// example, 210.3 mm becomes 210 mm, and 296.6 mm becomes 297 mm.
        /// </summary>
        private void ProcessRoundPageSize(bool pIsIso)
        {
           if (pIsIso)
            {
                int widthRounded = (int)Math.Round(((_selectedPageWidth / Constants.PointsPerInch) * (float)Constants.MillimetersPerInch));
                _selectedPageWidth = widthRounded * Constants.PointsPerInch / (float)Constants.MillimetersPerInch;

                int heightRounded = (int)Math.Round(((_selectedPageHeight / Constants.PointsPerInch) * (float)Constants.MillimetersPerInch));
                _selectedPageHeight = heightRounded * Constants.PointsPerInch / (float)Constants.MillimetersPerInch;
            }
        }

        private void ProcessDefaultTemplateUnits(PageSizeItem pTemplate)
        {
            if (pTemplate == null)
            {
                SetLengthUnit(APreferences.Keg.ApplicationUnits);
                return;
            }

            // The unit is chosen by substrings of the entry's display text. Names matching neither
            // group leave the current unit unchanged.
            string templateName = pTemplate.ToString();
            if (templateName.Contains("Inches") || templateName.Contains("Legal")
                || templateName.Contains("Executive") || templateName.Contains("Ledger")
                || templateName.Contains("Tabloid"))
            {
                SetLengthUnit(UnitsEnu.Inches);
            }
            else if (templateName.Contains("MM"))
            {
                SetLengthUnit(UnitsEnu.Millimeters);
            }
        }

        /// <summary>
        /// The order here defines the index saved as SelectedPageStyleIndex and the cast to
        /// Page.PageStyleEnum, so new styles must be added in enum order.
        /// </summary>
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
            // The saved index is applied after the list is filled. It is not checked against the
            // list's length.
            SelectedPageStyleIndex = APreferences.Keg.DefaultPageStyle;
        }

        /// <summary>
        /// Returns false when validation fails or the insert throws. Sizes are in inches and must be
        /// at least 1. A failed insert is logged.
        /// </summary>
        public static bool ApplyInsertBlankPages(Document pDoc, int pLocation, float pWidth, float pHeight, 
            int pPageCount, Page.PageStyleEnum pPageStyle)
        {
            try
            {
                // pLocation may equal the page count, which appends at the end. Only the minimum
                // size and the location are checked; the page count is passed through unchecked.
                if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count
                    || pWidth < (float)MIN_PAGE_LENGTH_INCH || pHeight < (float)MIN_PAGE_LENGTH_INCH)
                { return false; }

                // Blank pages are inserted with no background bitmap.
                pDoc.DocCatalog.Pages.Insert(pLocation,
                                             pWidth,
                                             pHeight,
                                             pPageCount,
                                             pPageStyle,
                                             (PDFBitmap)null,
                                             ImageTypeEnum.Raw);
            }
            catch (Exception e)
            {
                PDFUtil.Report.Err(e);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Template pages are repeated cyclically up to the page count. For example, with 3
        /// template pages and a count of 7 the indices are 0,1,2 | 0,1,2 | 0, in three insert calls,
        /// each after the previous one.
        /// </summary>
        public static bool ApplyInsertTemplatePages(Document pDoc, int pLocation, Document pSourceDoc, int pPageCount)
        {
            try
            {
                // Returns false before anything is inserted when the location is outside 0 to the
                // page count, or when either document is null.
                if (pDoc == null || pLocation < 0 || pLocation > pDoc.DocCatalog.Pages.Count || pSourceDoc == null)
                { 
                    return false;
                }

                int templatePages = pSourceDoc.DocCatalog.Pages.Count;
                List<int> pages = new List<int>();
                for (int i = 0; i < pPageCount; i++)
                {
                    // A template with zero pages makes this modulo throw. The exception is logged,
                    // and the method returns false.
                    pages.Add(i % templatePages);
                    // A batch is flushed each time the last template page index is reached. A
                    // count of 0 inserts nothing and returns true.
                    if ((i % templatePages) == (templatePages - 1))
                    {
                        pDoc.DocCatalog.Pages.Insert(pLocation,
                                             pSourceDoc,
                                             pages,
                                             false, // Rotate Automatically
                                             false, // Ignore Limit to Selected Pages
                                             false,
                                             true, // Add to end if insert location is invalid
                                             false,
                                             -1,
                                             true);
                        // Moves the insert point past the pages just added, so the next batch
                        // lands after them rather than before.
                        pLocation += pages.Count;
                        pages.Clear();
                    }

                }
                // Inserts the leftover partial cycle, for example the single index 0 when the
                // count is 7 and the template has 3 pages.
                if (pages.Count > 0)
                {
                    pDoc.DocCatalog.Pages.Insert(pLocation,
                                             pSourceDoc,
                                             pages,
                                             false, // Rotate Automatically
                                             false, // Ignore Limit to Selected Pages
                                             false,
                                             true, // Add to end if insert location is invalid
                                             false,
                                             -1,
                                             true);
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
