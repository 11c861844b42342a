using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using Mirilix.Core.Application;
using Mirilix.Core.Graphics;
using DradeZa;
using DradeZa.HeaderFooter;
using Mirilix.Types.Core.Enums;
using System.IO;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Windows.UI;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Windows.Support.DocumentManagement;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// WPF view model that wraps a PageRangeDocItemCommon. It keeps display text, the page-range
    /// string and the selected drop-down option in step, and raises change notices for the preview.
    /// </summary>
    public class PageRangeDocItemWPF : WeakPropertyChangedNotifier, IPageRangeDocItemViewModel, IPageRangeDocItem
    {
        #region Fields
        private Boolean _overridePageRangeFlgFiltering;
        /// <summary>
        /// With custom parsing a typed range is rewritten from the pages it names, dropping the
        /// parts that name no page of the document.
        /// </summary>
        private Boolean _useCustomParsing;
        private PageRangeDocItemCommon _docItem;
        private String _text;
        private String _fullPath;
        private String _parentFolder;
        private String _pageRange;
        private DropDownItem<PageRangeFlags> _selectedPageRangeOption;
        private Int64 _fileSize;
        private Boolean _inMultiselection;
        private ObservableCollection<DropDownItem<PageRangeFlags>> _pageRangeChoices;

        public IPageRangeDocItem DocItem
        {
            get { return _docItem; }
        }
        
        /// <summary>
        /// The file size is read from disk only on the first RefreshDisplay, so clones and later
        /// refreshes do not touch the file again.
        /// </summary>
        private bool _initialSetup = true;
        #endregion //Fields

        #region Construction / Dispose
        
        public PageRangeDocItemWPF(Document pDoc, PageRangeFlags pAllowedPageRanges, List<Int32> pSelectedPages = null, Int32 pActivePage = -1, Boolean pShowFolderPath = true, Boolean pOoverridePageRangeFlgFiltering = false, Boolean pIgnoreInvalidPages = true, Boolean useCustomParsing = false)
        {
            _overridePageRangeFlgFiltering = pOoverridePageRangeFlgFiltering;
            _useCustomParsing = useCustomParsing;
            _docItem = new PageRangeDocItemCommon(pDoc, pAllowedPageRanges, pSelectedPages, pActivePage, pShowFolderPath, null, false, pIgnoreInvalidPages);
            // Flag changes made on the inner item are pushed back into PageRange so the text and
            // drop-down follow them.
            _docItem.SelectedFlagsChanged += HandleSelectedFlagsChanged;
            RefreshDisplay();
        }

        /// <summary>
        /// Constructor for builds with option to set custom pages after selection is added
        /// </summary>
        /// <param name="pDoc"></param>
        /// <param name="pAllowedPageRanges"></param>
        /// <param name="pSelectedPages"></param>
        /// <param name="pActivePage"></param>
        /// <param name="pCustomPages"></param>
        /// <param name="pShowFolderPath"></param>
        public PageRangeDocItemWPF(Document pDoc, PageRangeFlags pAllowedPageRanges, List<Int32> pSelectedPages, Int32 pActivePage, List<Int32> pCustomPages, Boolean pShowFolderPath = true)
        {
            _overridePageRangeFlgFiltering = false;
            _docItem = new PageRangeDocItemCommon(pDoc, pAllowedPageRanges, pSelectedPages, pActivePage, pShowFolderPath, pCustomPages, false, true);
            _docItem.SelectedFlagsChanged += HandleSelectedFlagsChanged;
            RefreshDisplay();   
        }

        public PageRangeDocItemWPF(Document pDoc, List<Int32> pSelectedPages, Int32 pActivePage, Boolean pShowFolderPath = true)
        {
            _overridePageRangeFlgFiltering = false;
            PageRangeFlags flags = RangeGroups.Default;
            _docItem = new PageRangeDocItemCommon(pDoc, flags, pSelectedPages, pActivePage, pShowFolderPath);
            _docItem.SelectedFlagsChanged += HandleSelectedFlagsChanged;
            RefreshDisplay();
        }
        #endregion //Construction / Dispose

        #region Properties
        public String Text
        {
            get { return _text; }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    RaisePropertyChanged(nameof(Text));
                }
            }
        }

        public String FullPath
        {
            get { return _fullPath; }
            set
            {
                if (_fullPath != value)
                {
                    _fullPath = value;
                    RaisePropertyChanged(nameof(FullPath));
                }
            }
        }

        public String ParentFolder
        {
            get { return _parentFolder; }
            set
            {
                if (_parentFolder != value)
                {
                    _parentFolder = value;
                    RaisePropertyChanged(nameof(ParentFolder));
                }
            }
        }

        /// <summary>
        /// Setting a new range re-matches the drop-down option, updates the inner selection and the
        /// custom text, then notifies the preview.
        /// </summary>
        public String PageRange
        {
            get { return _pageRange; }
            set
            {
                if (_pageRange != value)
                {
                    _pageRange = value;
                    // This call can set PageRange again recursively and also writes _pageRange
                    // with the normalized selection text.
                    UpdateDropDownChoiceAndSelectedFlags(_pageRange);
                    UpdateCustomPageRangeText();
                    RaisePropertyChanged(nameof(PageRange));
                    RaisePreviewPageChanged();
                }
            }
        }

        private void HandleSelectedFlagsChanged(object sender, EventArgs e)
        {
            PageRange = _docItem.GetFullTextForSelectedFlags();
        }

        public DropDownItem<PageRangeFlags> SelectedPageRangeOption
        {
            get
            {
                return _selectedPageRangeOption;
            }
            set
            {
                if (_selectedPageRangeOption != value)
                {
                    _selectedPageRangeOption = value;
                    RaisePropertyChanged(nameof(SelectedPageRangeOption));

                    RaisePreviewPageChanged();
                }
            }
        }

        /// <summary>
        /// A size of 0 means unknown or missing and shows as blank.
        /// </summary>
        public String FileSizeText
        {
            get
            {
                if (_fileSize != 0)
                    return FormatSizeOfBytes(_fileSize);
                else
                    return string.Empty;
            }
        }

        public Int64 FileSize
        {
            get
            {
                return _fileSize;
            }
            private set
            {
                if (_fileSize != value)
                {
                    _fileSize = value;
                    RaisePropertyChanged(nameof(FileSize));
                    RaisePropertyChanged(nameof(FileSizeText));
                }
            }
        }

        /// <summary>
        /// Changing this rebuilds the choice list, because multiselection uses the reduced option
        /// set.
        /// </summary>
        public Boolean InMultiselection
        {
            get { return _inMultiselection; }
            set
            {
                if (_inMultiselection != value)
                {
                    _inMultiselection = value;
                    ResetPageRangeChoices();
                    RaisePropertyChanged(nameof(PageRangeChoices));
                }
            }
        }

        public ObservableCollection<DropDownItem<PageRangeFlags>> PageRangeChoices
        {
            get
            {
                // Built lazily and cached; ResetPageRangeChoices clears the cache so it is rebuilt
                // against the current state.
                if (_pageRangeChoices == null)
                {
                    // This will get the hidden options for a Page in Multiselection that is not the current document (thus not available in Redline)
                    // OR if this is not for a Redline multiselection the page ranges doc will indicate an override of page range flags filtering
                    // If this dll isn't loaded the document context will be null as well
                    if (InMultiselection || (!_overridePageRangeFlgFiltering && Redline.Core?.FindDocumentContext(_docItem.Document) == null))
                        _pageRangeChoices = _docItem.PageRangeOptionsDropDown.PageRangeDropDownOptionsExcludingActiveDocOptions;
                    else
                        _pageRangeChoices = _docItem.PageRangeOptionsDropDown.PageRangeDropDownOptions;
                }
                return _pageRangeChoices;
            }
        }

        /// <summary>
        /// Rebuilds the choices and reselects an option. Options tied to the active document fall
        /// back to AllPages because they may not exist in the reduced list.
        /// </summary>
        public void ResetPageRangeChoices(bool pSetToCurrentView = false)
        {
            //This will remove all selected pages that are not able to be set to custom such as queries, optional content, etc.
            PageRangeFlags cachedSelectedValue = SelectedPageRangeOption?.Value ?? PageRangeFlags.All;
            if (cachedSelectedValue == PageRangeFlags.Current ||
                cachedSelectedValue == PageRangeFlags.Selection ||
                cachedSelectedValue == PageRangeFlags.CurrentView)
            {
                cachedSelectedValue = PageRangeFlags.All;
            }

            _pageRangeChoices = null;

            if (pSetToCurrentView)
            {
                // When CurrentView is not among the choices, this falls back to the cached option.
                SelectedPageRangeOption = PageRangeChoices.FirstOrDefault(e => e.Value == PageRangeFlags.CurrentView)
                    ?? PageRangeChoices.First(e => e.Value == cachedSelectedValue);

                if (SelectedPageRangeOption.Value == PageRangeFlags.CurrentView)
                    PageRange = SelectedPageRangeOption.DisplayValue;
            }
            else
                SelectedPageRangeOption = PageRangeChoices.First(e => e.Value == cachedSelectedValue);
        }


        #endregion //Properties

        #region ICloneable Methods

        private PageRangeDocItemWPF() { }

        /// <summary>
        /// The clone gets its own copy of the inner item and the same filtering, multiselection
        /// and parsing settings. HandleSelectedFlagsChanged is subscribed on it, and its first
        /// RefreshDisplay reads the file size.
        /// </summary>
        public object Clone()
        {
            var newPageRangeDocItem = new PageRangeDocItemWPF()
            {
                _docItem = _docItem.Clone() as PageRangeDocItemCommon,
                _overridePageRangeFlgFiltering = _overridePageRangeFlgFiltering,
                _inMultiselection = _inMultiselection,
                _useCustomParsing = _useCustomParsing
            };

            newPageRangeDocItem._docItem.SelectedFlagsChanged += newPageRangeDocItem.HandleSelectedFlagsChanged;
            newPageRangeDocItem.RefreshDisplay();
            return newPageRangeDocItem;
        }

        #endregion //ICloneable Methods

        protected void Apply(PageRangeDocItemWPF pOther)
        {
            if (pOther._docItem != null)
                pOther._docItem.SelectedFlagsChanged -= pOther.HandleSelectedFlagsChanged;
            pOther._docItem = _docItem.Clone() as PageRangeDocItemCommon;
            pOther._docItem.SelectedFlagsChanged += pOther.HandleSelectedFlagsChanged;
            pOther.RefreshDisplay();
        }

        /// <summary>
        /// Copies names from the inner document and resets PageRange to the initial option's text,
        /// which overwrites any range the user typed.
        /// </summary>
        public void RefreshDisplay()
        {
            Text = _docItem.ShortFileName;
            ParentFolder = Path.GetDirectoryName(_docItem.Document.FileName);
            FullPath = _docItem.Document.FileName;

            _docItem.RefreshDisplay();

            PageRange = _docItem.PageRangeOptionsDropDown.InitialPageRangeOption.DisplayValue;

            if (_initialSetup)
            {
                _initialSetup = false;
                if (File.Exists(_docItem.Document.LocalFileName))
                {
                    FileInfo fo = new FileInfo(_docItem.Document.LocalFileName);
                    FileSize = fo.Length;
                }
                else
                {
                    FileSize = 0;
                }
            }
        }

        /// <summary>
        /// Matches the text to an exact option label. Text starting with the All Pages or Current
        /// View label is snapped to AllPages, and anything else is treated as Custom. The inner
        /// selection is then updated with the text as given, or with the AllPages text when
        /// snapped.
        /// </summary>
        protected void UpdateDropDownChoiceAndSelectedFlags(String pPageRange)
        {
            var selectedOption = PageRangeChoices.FirstOrDefault(e => e.DisplayValue == pPageRange);
            if (selectedOption != null)
            {
                SelectedPageRangeOption = selectedOption;
            }
            else if (pPageRange.StartsWith(CoreLoc.Translated.StrAllPages) || pPageRange.StartsWith(CoreLoc.Translated.StrCurrentView))
            {
                //This is so if this is called and the proper drop down isn't set the option is set to the first one
                selectedOption = PageRangeChoices.FirstOrDefault(e => e.Value == PageRangeFlags.All);
                if (selectedOption != null)
                {
                    PageRange = selectedOption.DisplayValue; //this needs to be set here to correctly show user the updated, adjusted selection
                    return;
                }
            }
            else
            {
                //Default it to custom
                SelectedPageRangeOption = PageRangeChoices.FirstOrDefault(e => e.Value == PageRangeFlags.Custom);
            }

            // Writes the field directly so the PageRange setter does not run again; the change
            // notice is raised by hand.
            _pageRange = _docItem.UpdateSelection(pPageRange, _useCustomParsing);
            RaisePropertyChanged(nameof(PageRange));
        }

        /// <summary>
        /// Column text for a list row: column 1 is the folder, and every other index shows the
        /// range.
        /// </summary>
        public String GetSubItemText(Int32 pIndex)
        {
            switch (pIndex)
            {
                case 1:
                    return ParentFolder;
                case 2:
                default:
                    return PageRange;
            }
        }

        /// <summary>
        /// Helper method to build the string that represents the size of the file.
        /// This is done so that this data can be displayed on one control but
        /// have the control be sorted properly. This method will insure that the
        /// user gets accurate display while sorting can be performed.
        /// </summary>
        /// <param name="pSize">Size of the file in bytes.</param>
        /// <returns></returns>
        private String FormatSizeOfBytes(Int64 pSize)
        {
            StringBuilder sb = new StringBuilder();

            if (pSize < 1024)
                pSize = 1024;

            sb.AppendFormat("{0:N0} KB", pSize / 1024);

            return sb.ToString();
        }

        public String UpdateSelection(String pUserInput, bool pValidateCustom)
        {
            return _docItem.UpdateSelection(pUserInput, pValidateCustom);
        }

        #region Custom Page Range Methods

        /// <summary>
        /// Helper method to update all the custom page range information for the doc item.
        /// Custom options will only have a text representation if they were not derived from
        /// a checkbox (i.e.: Odd, Even, etc..)
        /// </summary>
        public void UpdateCustomPageRangeText()
        {
            // Only the page part of the range text is passed as custom pages, so label prefixes
            // are dropped.
            var pageRangeString = PageRangeOptionTextMapper.ExtractPages(_pageRange);
            _docItem.UpdateCustomPageRangeText(pageRangeString, _useCustomParsing);
        }

        #endregion //Custom Page Range Methods

        #region Preview Page Methods
        public Page CurrentPage
        {
            get { return _docItem.CurrentPage; }
        }

        public Int32 CurrentPageIndex
        {
            get { return _docItem.CurrentPageIndex; }
            set { _docItem.CurrentPageIndex = value; }
        }

        public Page PreviewPage
        {
            get { return _docItem.PreviewPage; }
        }

        public Int32 PreviewPageIndex
        {
            get { return _docItem.PreviewPageIndex; }
            set 
            { 
                if (_docItem.PreviewPageIndex != value) 
                {
                    _docItem.PreviewPageIndex = value;
                    RaisePreviewPageChanged();
                } 
            }
        }

        private void RaisePreviewPageChanged()
        {
            RaisePropertyChanged(nameof(PreviewPageIndex));
            RaisePropertyChanged(nameof(PreviewPage));
            RaisePropertyChanged(nameof(PreviewPageNumber));
            RaisePropertyChanged(nameof(PagePageNumberToolTip));
        }

        /// <summary>
        /// Custom is set before the range update so the flags already match when the option is
        /// chosen. Index 0 becomes the range "1".
        /// </summary>
        public void ForceRangeToSinglePage(Int32 pPageIndex)
        {
            SelectedFlags = PageRangeFlags.Custom;
            UpdateDropDownChoiceAndSelectedFlags((pPageIndex+1).ToString());
        }

        public int PreviewPageNumber
        {
            // One-based page number, shown as 1 when there is no preview page.
            get { return (_docItem.PreviewPage?.Index ?? 0) + 1; }
        }

        public string PagePageNumberToolTip
        {
            get
            {
                // Literal "\n" sequences in the localized template are turned into real line
                // breaks.
                return string.Format(CoreLoc.Translated.StrCurrentPreviewPage.Replace(@"\n", Environment.NewLine),
                    PreviewPageNumber, Document?.Pages.Count);
            }
        }

        #endregion //Preview Page Methods

        #region IPageRangeDocItem Methods

        public String Directory
        {
            get { return _docItem.Directory; }
            set { _docItem.Directory = value; }
        }

        public Document Document
        {
            get { return _docItem.Document; }
        }

        public String FileName
        {
            get { return _docItem.FileName; }
        }

        public String FullyQualifiedDisplayName
        {
            get { return _docItem.FullyQualifiedDisplayName; }
        }

        public String OutputPath
        {
            get { return _docItem.OutputPath; }
            set { _docItem.OutputPath = value; }
        }

        public PageRangeFlags SelectedFlags
        {
            get { return _docItem.SelectedFlags; }
            set { _docItem.SelectedFlags = value; }
        }

        public Boolean PageReverse
        {
            get { return _docItem.PageReverse; }
            set { _docItem.PageReverse = value; }
        }

        public List<Int32> Pages
        {
            get { return _docItem.Pages; }
        }

        public Boolean InvalidPages
        {
            get { return _docItem.InvalidPages; }
            set { _docItem.InvalidPages = value; }
        }

        public List<Int32> CustomSelectedPages
        {
            get { return _docItem.CustomSelectedPages; }
        }

        public String CustomSelectedPagesText
        {
            get { return _docItem.CustomSelectedPagesText; }
            set { _docItem.CustomSelectedPagesText = value; }
        }

        public Boolean HasSelectedPages
        {
            get { return _docItem.HasSelectedPages; }
        }

        public String ShortFileName
        {
            get { return _docItem.ShortFileName; }
        }

        public String UniqueDocumentIdentifier
        {
            get { return _docItem.UniqueDocumentIdentifier; }
        }

        public BBRectangleF WindowRect
        {
            get { return _docItem.WindowRect; }
            set { _docItem.WindowRect = value; }
        }

        public Int32 ActivePageIndex
        {
            get { return _docItem.ActivePageIndex; }
        }

        public PageRangeData GetPageRangeData()
        {
            return _docItem.GetPageRangeData();
        }

        public Boolean ReplaceDocument(Document pDoc)
        {
            return _docItem.ReplaceDocument(pDoc);
        }

        public Boolean ReplaceDocument(Document pDoc, List<Int32> pPages, Int32 pActivePage)
        {
            return _docItem.ReplaceDocument(pDoc, pPages, pActivePage);
        }

        public String GetFullTextForSelectedFlags()
        {
            return _docItem.GetFullTextForSelectedFlags();
        }

        public String FullLabelFromPageRange(PageRangeFlags pFlags)
        {
            return _docItem.FullLabelFromPageRange(pFlags);
        }
        #endregion //IPageRangeDocItem Methods
    }
}
