/*
 * Backs a modal dialog that edits one tool set: its title, file path, item order and punch items,
 * with CSV import and export. The constructor either suspends commits on a ToolSetModelBTA or
 * keeps a clone of any other tool set, and the two cancel and OK paths depend on that choice:
 * cancel resets or restores, while OK commits or compares against the clone. Selection changes
 * clear the cached preview bitmap and re-evaluate the delete and move commands. Item-changing
 * actions call AskForLock on the tool set before they modify its items.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows.Forms;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Eventing;
using Mirilix.Core.Utilities.GUI;
using DradeZa.Annotations;
using DradeZa.Util;
using Mirilix.Revu.ViewModel.Core;
using Mirilix.Revu.ViewModel.Core.EventArgs;
using Mirilix.Revu.ViewModel.Core.Interfaces;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.Tabs.ToolChest2;
using Mirilix.Windows.Tabs.ToolChest2.BTA;
using Mirilix.Framework.Dialogs;
using CsvReader = Mirilix.Framework.Support.Search.BatchSearchData.CsvReader;

namespace Mirilix.Windows.Dialogs.ToolSet
{
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// This handles storing info about a Punch Key during its editing
    /// </summary>
    internal struct PunchKeyEx
    {
        /// <summary>
        /// Copies the three punch key texts and sets the default look: red stroke, transparent
        /// fill, circle shape and no layer.
        /// </summary>
        public PunchKeyEx(PunchKey pk)
        {
            subject = pk.subject;
            code = pk.code;
            value = pk.value;
            color = BBColor.Red;
            fillColor = BBColor.Transparent;
            shape = FreeTextShapeEnu.Circle;
            layer = string.Empty;
        }

        /// <summary>
        /// The CSV import fills these fields directly, and every field except fillColor may be set
        /// from a row.
        /// </summary>
        public string subject;
        public string code;
        public string value;
        public BBColor color;
        public BBColor fillColor;
        public FreeTextShapeEnu shape;
        public string layer;
    }

    /// <summary>
    /// This handles the ViewModel for the EditToolSets view
    /// </summary>
    public class ToolSetsEditViewModel : WindowViewModel
    {

        /// <summary>
        /// Both branches must run here, before any edit, because OnCancelExecute and OnOkExecute
        /// depend on the suspended commit or on the clone being in place.
        /// </summary>
        public ToolSetsEditViewModel(AToolSetModel toolSet)
        {
            if (toolSet is ToolSetModelBTA toolSetModelBTA)
            {
                toolSetModelBTA.SetSuspendCommit(true);
            }
            else
            {
                _orgiginalCopyToolSet = toolSet.Clone();
            }
            _toolSet = toolSet;
            _previewImageWidth = 0;
            _previewImageHeight = 0;
            // A tool set with no file path yet starts in relative mode, as does one whose path is
            // already relative.
            _isRelevivePath = string.IsNullOrEmpty(_toolSet.FilePath) || _toolSet.IsPathRelative;

            // Detached again in OnWindowClosed, so the view model stops listening once the dialog
            // is gone.
            _toolSet.PropertyChanged += _toolSet_PropertyChanged;

            ImportPunchCSVCommand = new RelayCommand<object>(ImportFromCSV);
            ExportCSVCommand = new RelayCommand<object>(ExportToCSV, CanExportToCSV);
            AddPunchItemCommand = new RelayCommand<object>(AddPunchItem);
            ClearToolSetCommand = new RelayCommand<object>(ClearToolSet, CanClearToolSet);

            DeleteToolSetItemsCommand =
                new RelayCommand<object>(DeleteToolSetItemsExecute, DeleteToolSetItemsCanExecute);

            SendToTopCommand = new RelayCommand<object>(SendToTopExecute, SendToTopCanExecute);
            SendToBottomCommand = new RelayCommand<object>(SendToBottomExecute, SendToBottomCanExecute);

            _selectedItems = new ObservableCollection<object>();
            _selectedItems.CollectionChanged += SelectedItems_CollectionChanged;
            // Preselects the first item so the preview and the move and delete commands have a
            // target when the dialog opens; an empty or null item list leaves the selection empty.
            if (_toolSet?.ToolSetItems?.Count > 0)
            {
                _selectedItems.Add(_toolSet.ToolSetItems[0]);
            }
        }

        /// <summary>
        /// Static cache built on first use and shared by every instance; once assigned it is never
        /// rebuilt, even when building stopped early on an exception.
        /// </summary>
        private static Dictionary<string, FreeTextShapeEnu> _punchShapesLookup;
        private static Dictionary<string, FreeTextShapeEnu> PunchShapesLookup
        {
            get
            {
                // Keys are the translated shape names from every supported language, read from
                // resource entries named "Str" plus the enum name, such as StrCircle. A CSV file
                // written in any of those languages can therefore name a shape in its own
                // language.
                if (_punchShapesLookup == null)
                {
                    try
                    {
                        _punchShapesLookup = new Dictionary<string, FreeTextShapeEnu>();
                        ResourceManager translateRM = CoreLoc.Translated.GetResourceManager();
                        foreach (var item in LocalizationUtilCore.SupportedLanguages)
                        {
                            var rs = translateRM.GetResourceSet(item.Value.CultureInfo, true, false);
                            if (rs != null)
                            {
                                foreach (string istrumentName in Enum.GetNames(typeof(FreeTextShapeEnu)))
                                {
                                    string translatedName = rs.GetString($"Str{istrumentName}");
                                    // When two languages share a spelling, the first language
                                    // enumerated keeps the entry, and empty translations are
                                    // skipped.
                                    if (!string.IsNullOrEmpty(translatedName) && !_punchShapesLookup.ContainsKey(translatedName))
                                    {
                                        _punchShapesLookup.Add(translatedName, (FreeTextShapeEnu)Enum.Parse(typeof(FreeTextShapeEnu), istrumentName));
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // The dictionary is assigned before the try block, so an exception still
                        // leaves a non-null, possibly partial lookup that is returned and cached.
                        PDFUtil.Report.Err(ex);
                    }
                }
                return _punchShapesLookup;
            }
        }

        private void _toolSet_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a title or status change matters here, because OnOkCanExecute depends on the
            // title being non-empty.
            if (e.PropertyName == "TitleAndStatus")
            {
                // The refresh is queued through the invoker rather than run inside the
                // property-change callback.
                Redline.Core.GetInvoker().BeginInvoke(new Action(() =>
                {
                    OkCommand.RaiseCanExecuteChanged();
                }));
            }
        }

        public RelayCommand<object> DeleteToolSetItemsCommand { get; }
        public RelayCommand<object> SendToTopCommand { get; }
        public RelayCommand<object> SendToBottomCommand { get; }

        public override string Title
        {
            get { return CoreLoc.Translated.StrModifyToolSet; }
        }

        #region Properties

        public bool IsMyToolsOrRecents => _toolSet.IsMyTools || _toolSet.IsRecents;

        public AToolSetModel ToolSet => _toolSet;

        /// <summary>
        /// Reads only the first selected entry; it returns null when the selection is empty or that
        /// entry is not an AToolSetItemModel.
        /// </summary>
        public AToolSetItemModel SelectedItem => _selectedItems?.Count > 0 ? _selectedItems[0] as AToolSetItemModel : null;

        public ObservableCollection<object> SelectedItems
        {
            get
            {
                return _selectedItems;
            }
            set
            {
                // The collection-changed handler moves from the old collection to the new one, so
                // only the current collection can trigger NotifySelectedItemsChanged.
                if (_selectedItems != value)
                {
                    if (_selectedItems != null)
                    {
                        _selectedItems.CollectionChanged -= SelectedItems_CollectionChanged;
                    }
                    _selectedItems = value;
                    if (_selectedItems != null)
                    {
                        _selectedItems.CollectionChanged += SelectedItems_CollectionChanged;
                    }
                    RaisePropertyChanged(nameof(SelectedItems));
                    // Dropping the cached bitmap makes the next read of AnnotImageDetail redraw it
                    // for the new selection.
                    _previewBitmap = null;
                    RaisePropertyChanged(nameof(AnnotImageDetail));
                    NotifySelectedItemsChanged();
                }
            }
        }

        public System.Drawing.Bitmap AnnotImageDetail
        {
            get
            {
                // Both preview sides must exceed 10 before anything is drawn, so a preview area
                // that is not yet laid out with a size of 0 gets null.
                if (PreviewImageHeight > 10 && PreviewImageWidth > 10)
                {
                    // RefreshBitmap is async, so this read returns null or the old value. The
                    // property-changed event raised after the draw finishes makes the view read
                    // again and get the new bitmap.
                    if (_previewBitmap == null && SelectedItem != null)
                    {
                        RefreshBitmap();
                    }
                    return _previewBitmap;
                }

                return null;
            }
        }

        /// <summary>
        /// Draws at half the preview size: for example, a 300 by 140 area yields a 150 by 70
        /// bitmap. The value is truncated to int.
        /// </summary>
        public async void RefreshBitmap()
        {
            if (SelectedItem != null)
            {
                _previewBitmap = await SelectedItem.DrawBitmap((int)(PreviewImageWidth / 2),
                                                               (int)(PreviewImageHeight / 2));
            }
            else
            {
                _previewBitmap = null;
            }
            // Raised after the await so the bound image re-reads the property once the bitmap
            // exists.
            RaisePropertyChanged(nameof(AnnotImageDetail));
        }

        public double PreviewImageWidth
        {
            get
            {
                return _previewImageWidth;
            }
            set
            {
                if (_previewImageWidth != value)
                {
                    _previewImageWidth = value;
                    RaisePropertyChanged(nameof(PreviewImageWidth));
                    // Only the change notice is raised; the cached bitmap is kept, so a size
                    // change redraws only when no bitmap is cached yet.
                    RaisePropertyChanged(nameof(AnnotImageDetail));
                }
            }
        }

        public double PreviewImageHeight
        {
            get
            {
                return _previewImageHeight;
            }
            set
            {
                if (_previewImageHeight != value)
                {
                    _previewImageHeight = value;
                    RaisePropertyChanged(nameof(PreviewImageHeight));
                    RaisePropertyChanged(nameof(AnnotImageDetail));
                }
            }
        }


        private void SelectedItems_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            NotifySelectedItemsChanged();
        }

        /// <summary>
        /// Shared by the SelectedItems setter and the collection-changed handler, so replacing the
        /// collection and editing it in place have the same effect.
        /// </summary>
        private void NotifySelectedItemsChanged()
        {
            _previewBitmap = null;
            RaisePropertyChanged(nameof(AnnotImageDetail));
            RaisePropertyChanged(nameof(SelectedItem));
            // Each command's can-execute state is raised through the invoker returned by
            // Redline.Core.GetInvoker.
            DeleteToolSetItemsCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
            SendToTopCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
            SendToBottomCommand.RaiseCanExecuteChanged(Redline.Core.GetInvoker());
        }


        public string FilePath
        {
            // Computed each time from the tool set and the relative flag; it is written back to
            // the tool set only in OnOkExecute.
            get => _toolSet.ProcessRelative(_isRelevivePath, null);
        }

        public bool IsPathRelative
        {
            get => _isRelevivePath;
            set
            {
                if (_isRelevivePath != value)
                {
                    _isRelevivePath = value;
                    RaisePropertyChanged(nameof(IsPathRelative));
                    // FilePath depends on this flag, so the view must also re-read it.
                    RaisePropertyChanged(nameof(FilePath));
                }
            }
        }

        public RelayCommand<object> ImportPunchCSVCommand { get; }
        public RelayCommand<object> ExportCSVCommand { get; }
        public RelayCommand<object> AddPunchItemCommand { get; }
        public RelayCommand<object> ClearToolSetCommand { get; }
        #endregion

        #region Methods
        /// <summary>
        /// Import runs in order: help dialog, file picker, parse all rows, ask for the lock, then
        /// add the keys. Cancelling the help or file dialog ends the import without touching the
        /// tool set.
        /// </summary>
        private void ImportFromCSV(object pObject)
        {
            if (DialogService.ShowModal(new PunchToolSetImportHelpViewModel()) != BBDialogResult.OK)
            {
                return;
            }
            var filters = FileDialogFilter.Create(CoreLoc.Translated.StrFilterCSV);
            string folder = Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
            var openCloseEvent = DialogService.ShowOpenFile(CoreLoc.Translated.StrPunchkeyImport, folder, filters);
            if (openCloseEvent.Result == BBDialogResult.OK)
            {
                try
                {
                    // The delimiter is the current culture's list separator, such as "," or ";".
                    // char.Parse throws if the separator is not exactly one character, and the
                    // outer catch then reports the error.
                    char delimiter = char.Parse(Application.CurrentCulture.TextInfo.ListSeparator);
                    var pks = new List<PunchKeyEx>();
                    using (CsvReader csvReader = new CsvReader(openCloseEvent.Paths[0], delimiter))
                    {
                        foreach (var p in csvReader.RowEnumerator)
                        {
                            var row = p.ToArray();
                            try
                            {
                                PunchKeyEx pk = new PunchKeyEx();
                                // Rows with 0 or 1 fields are skipped. Two fields "A,B" give
                                // subject A, code A and value B. Three or more give subject, code
                                // and value from fields 0 to 2, then optional color, shape and
                                // layer.
                                switch (row?.Length ?? 0)
                                {
                                    case 0:
                                    case 1:
                                        continue;
                                    // Built with the struct's default constructor, so color, shape
                                    // and layer keep their default values on this path rather than
                                    // the red, circle and empty defaults of the PunchKey
                                    // constructor.
                                    case 2:
                                        pk.subject = row[0];
                                        pk.code = row[0];
                                        pk.value = row[1];
                                        break;
                                    default:
                                        pk.subject = row[0];
                                        pk.code = row[1];
                                        pk.value = row[2];
                                        if (row != null && row.Length > 3 && !string.IsNullOrEmpty(row[3]))
                                        {
                                            // An unreadable color string falls back to red through
                                            // the second argument.
                                            pk.color = BBColor.FromColorString(row[3], BBColor.Red);
                                        }
                                        else
                                        {
                                            pk.color = BBColor.Red;
                                        }
                                        FreeTextShapeEnu ft = default(FreeTextShapeEnu);
                                        // The cell is normalized before lookup, so "cIRCLE" is
                                        // looked up as "Circle". An unknown or untranslated name
                                        // gives a circle.
                                        if (row != null && row.Length > 4 && !string.IsNullOrEmpty(row[4]) && PunchShapesLookup?.TryGetValue(UpperCaseFirstLetter(row[4]), out ft) == true)
                                        {
                                            pk.shape = ft;
                                        }
                                        else
                                        {
                                            pk.shape = FreeTextShapeEnu.Circle;
                                        }
                                        if (row != null && row.Length > 5 && !string.IsNullOrEmpty(row[5]))
                                        {
                                            pk.layer = row[5];
                                        }
                                        else
                                        {
                                            pk.layer = string.Empty;
                                        }
                                        break;
                                }
                                pks.Add(pk);
                            }
                            catch (Exception ex)
                            {
                                // A failing row is reported and skipped, and parsing continues
                                // with the next row.
                                PDFUtil.Report.Err(ex);
                            }
                        }
                    }

                    // Nothing is added until every row has been read and the lock is granted; if
                    // the lock is refused, all parsed rows are dropped.
                    if (this.ToolSet.AskForLock())
                    {
                        foreach (PunchKeyEx pk in pks)
                        {
                            _toolSet.ToolSetManager.DockTabToolChestViewModel.AddPunchKey(_toolSet, pk, true);
                        }
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
            }
            // Adding keys changes the item count, which both command states depend on.
            ExportCSVCommand.RaiseCanExecuteChanged();
            ClearToolSetCommand.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Upper-cases the first character with the current culture and lower-cases the rest with
        /// the invariant culture: "tRIANGLE" becomes "Triangle", and "x" becomes "X". Null or empty
        /// input gives an empty string.
        /// </summary>
        private string UpperCaseFirstLetter(string pInput)
        {
            if (string.IsNullOrEmpty(pInput))
            {
                return string.Empty;
            }
            if (pInput.Length == 1)
            {
                return pInput.ToUpper();
            }

            return char.ToUpper(pInput[0]) + pInput.Substring(1).ToLowerInvariant();
        }

        private bool CanExportToCSV(object obj)
        {
            // False when the tool set or its item list is null, or when the list is empty.
            return _toolSet?.ToolSetItems?.Count > 0;
        }

        private void ExportToCSV(object pObject)
        {
            if (!CanExportToCSV(pObject))
            {
                return;
            }
            var filters = FileDialogFilter.Create(CoreLoc.Translated.StrFilterCSV);
            // The suggested file name comes from the tool set title with a .csv extension and is
            // placed on the Desktop.
            var suggestedFilename = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Path.GetFileName(_toolSet.BuildPathFromTitle(false, ".csv")));
            var saveCloseEvent = DialogService.ShowSaveFile(CoreLoc.Translated.StrExportToCSV, suggestedFilename, filters);
            if (saveCloseEvent.Result == BBDialogResult.OK)
            {
                // Uses the same culture list separator as the import, so a file exported and
                // imported on one machine shares its delimiter.
                CsvSerializer csvSerializer = new CsvSerializer(Application.CurrentCulture.TextInfo.ListSeparator);
                foreach (var item in ToolSet.ToolSetItems)
                {
                    var mu = item.PrimaryAnnotation as AnnotationMarkup;
                    // Only items made of exactly two annotations, a square, circle or polygon
                    // primary plus a free text label, are written; all other items are silently
                    // left out.
                    if (item.Annotations?.Count == 2 && item.Annotations[1] is AnnotationFreeText)
                    {
                        if (mu is AnnotationSquare || mu is AnnotationCircle || mu is AnnotationPolygon)
                        {
                            try
                            {
                                var subject = mu.Subject;
                                // Value defaults to the subject. For grouped items it is replaced
                                // by the label's text, and code comes from the shape's Contents.
                                var value = subject;
                                var code = mu.Contents;
                                if (item.IsGroup && item.Annotations.Count == 2 && item.Annotations[1] is AnnotationFreeText)
                                {
                                    value = item.Annotations[1].Contents;
                                }
                                var color = BBColor.ToColorString(mu.Color);
                                var shape = FreeTextShapeEnu.Circle;
                                if (mu is AnnotationSquare)
                                    shape = FreeTextShapeEnu.Rectangle;
                                else if (mu is AnnotationCircle)
                                    shape = FreeTextShapeEnu.Circle;
                                else if (mu is AnnotationPolygon polygon)
                                {
                                    // A polygon with 3 points is written as Triangle and one with
                                    // 6 points as Hexagon; any other point count keeps the Circle
                                    // default.
                                    switch (polygon.Points.Count)
                                    {
                                        case 3:
                                            shape = FreeTextShapeEnu.Triangle;
                                            break;
                                        case 6:
                                            shape = FreeTextShapeEnu.Hexagon;
                                            break;
                                    }
                                }
                                string sShape = Enum.GetName(typeof(FreeTextShapeEnu), shape);
                                if (string.IsNullOrEmpty(sShape))
                                {
                                    sShape = FreeTextShapeEnu.Circle.ToString();
                                }
                                var layer = mu.GetLayerName();
                                // Rows without a layer have five fields; rows with a layer have
                                // six. The order is subject, value, code, color, shape and layer.
                                if (string.IsNullOrEmpty(layer))
                                {
                                    csvSerializer.SerializeToCsv(new List<string>()
                                    {
                                        subject, value, code, color, sShape
                                    });
                                }
                                else
                                {
                                    csvSerializer.SerializeToCsv(new List<string>()
                                    {
                                        subject, value, code, color, sShape, layer
                                    });
                                }
                            }
                            catch (Exception ex)
                            {
                                // A failing item is reported and skipped, so the rest of the file
                                // is still written.
                                PDFUtil.Report.Err(ex);
                            }
                        }
                    }
                }
                // Written once after all items; an empty serializer is still exported when no item
                // qualified.
                csvSerializer.ExportToFile(saveCloseEvent.Path);
            }
        }

        private void AddPunchItem(object obj)
        {
            // The add dialog gets the tool set itself; nothing here refreshes the export or clear
            // commands after it closes.
            DialogService.ShowModal(new ToolSetAddPunchItemViewModel(_toolSet));
        }

        private bool CanClearToolSet(object obj)
        {
            return _toolSet?.ToolSetItems?.Count > 0;
        }

        private void ClearToolSet(object pObject)
        {
            if (!CanClearToolSet(null))
            {
                return;
            }
            var dialog = new DialogQuestion();
            // The tool set changes only if the user answers Yes and the lock is granted.
            dialog.SetupQuestion(CoreLoc.Translated.StrClearToolSet, CoreLoc.Translated.StrAreYouSureYouWantToClearTheToolSet, DialogQuestion.DialogQuestionEnum.Yes_No);
            if (dialog.ShowDialog(Redline.Core.ParentWindow) == System.Windows.Forms.DialogResult.Yes)
            {
                if (this.ToolSet.AskForLock())
                {
                    foreach (var item in this.ToolSet.ToolSetItems)
                    {
                        if (item is ToolSetItemModelBTA bta)
                        {
                            // BTA items are disposed before the list is cleared, while they can
                            // still be reached through the list.
                            bta.DisposeItemExt();
                        }
                    }
                    this.ToolSet.ToolSetItems.Clear();
                    // Marks the tool set as changed so the cleared state is saved.
                    this.ToolSet.SetDirty();
                }
            }
            ExportCSVCommand.RaiseCanExecuteChanged();
            ClearToolSetCommand.RaiseCanExecuteChanged();
        }

        #region Send To Bottom

        private bool SendToBottomCanExecute(object obj)
        {
            // Only checks that a selection collection exists; with an empty selection the command
            // stays enabled and does nothing.
            return _selectedItems != null;
        }

        /// <summary>
        /// Each selected item is moved to the end in selection order, so the last selected item
        /// ends up last. For example, with [A,B,C,D] and selection [A,C], A goes to the end to give
        /// [B,C,D,A], and then C goes to the end to give [B,D,A,C].
        /// </summary>
        private void SendToBottomExecute(object obj)
        {
            if (SendToBottomCanExecute(null))
            {
                // Notifications are held during the moves and resumed after the loop.
                this.ToolSet.ToolSetItems.SuspendNotification();
                int lastIndex = this.ToolSet.ToolSetItems.Count - 1;
                foreach (AToolSetItemModel itm in _selectedItems)
                {
                    int idx = this.ToolSet.ToolSetItems.IndexOf(itm);
                    if (idx != lastIndex)
                    {
                        this.ToolSet.ToolSetItems.Move(idx, lastIndex);
                        if (this.ToolSet is ToolSetModelBTA bta)
                        {
                            // For BTA tool sets the move is mirrored by ID and target index; this
                            // cast requires every selected item to be a ToolSetItemModelBTA.
                            bta.ReorderTool(((ToolSetItemModelBTA)itm).ID, lastIndex);
                        }
                    }
                }
                this.ToolSet.ToolSetItems.ResumeNotification();
            }
        }

        #endregion

        #region Send To Top

        private bool SendToTopCanExecute(object obj)
        {
            return _selectedItems != null;
        }

        /// <summary>
        /// Stacks the selected items at the top in selection order. For example, with [A,B,C,D] and
        /// selection [C,A], C moves to 0 to give [C,A,B,D], and A is already at index 1 and stays,
        /// which leaves [C,A,B,D].
        /// </summary>
        private void SendToTopExecute(object obj)
        {
            if (SendToTopCanExecute(null))
            {
                int firstIndex = 0;
                this.ToolSet.ToolSetItems.SuspendNotification();
                foreach (AToolSetItemModel itm in _selectedItems)
                {
                    int idx = this.ToolSet.ToolSetItems.IndexOf(itm);
                    if (idx != firstIndex)
                    {
                        this.ToolSet.ToolSetItems.Move(idx, firstIndex);
                        if (this.ToolSet is ToolSetModelBTA bta)
                        {
                            bta.ReorderTool(((ToolSetItemModelBTA)itm).ID, firstIndex);
                        }
                    }
                    // Advances for every item, moved or not, so each next item lands just below
                    // the previous one.
                    firstIndex++;
                }
                this.ToolSet.ToolSetItems.ResumeNotification();
            }
        }

        #endregion

        #region Delete command

        private bool DeleteToolSetItemsCanExecute(object obj)
        {
            return _selectedItems != null && _selectedItems.Count > 0;
        }

        private void DeleteToolSetItemsExecute(object obj)
        {
            if (DeleteToolSetItemsCanExecute(null))
            {
                // Copying the selection first means the removal loop does not depend on
                // _selectedItems staying unchanged while items leave the list.
                List<AToolSetItemModel> itmsForDeletion = new List<AToolSetItemModel>();
                foreach (AToolSetItemModel pstItem in _selectedItems)
                {
                    itmsForDeletion.Add(pstItem);
                }
                try
                {
                    this.ToolSet.ToolSetItems.SuspendNotification();
                    foreach (AToolSetItemModel item in itmsForDeletion)
                    {
                        this.ToolSet.ToolSetItems.Remove(item);
                        // Each item is disposed right after removal.
                        item.DisposeItemExt();
                    }
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                }
                finally
                {
                    // Resumed in finally, so notifications restart even when a removal or dispose
                    // throws partway.
                    this.ToolSet.ToolSetItems.ResumeNotification();
                }
            }
        }

        #endregion

        public override void OnWindowClosed()
        {
            _toolSet.PropertyChanged -= _toolSet_PropertyChanged;
            _selectedItems.CollectionChanged -= SelectedItems_CollectionChanged;
            base.OnWindowClosed();
        }

        /// <summary>
        /// BTA tool sets drop their pending edits through Reset, and other tool sets copy back the
        /// clone taken in the constructor.
        /// </summary>
        protected override void OnCancelExecute(object arg)
        {
            base.OnCancelExecute(arg);
            if (_toolSet is ToolSetModelBTA bta)
            {
                bta.Reset();
            }
            else
            {
                _toolSet.Restore(_orgiginalCopyToolSet);
            }
        }

        protected override bool OnOkCanExecute(object arg)
        {
            // OK stays disabled while the title is empty; _toolSet_PropertyChanged re-evaluates
            // this when the title changes.
            return !string.IsNullOrEmpty(_toolSet.Title);
        }

        protected override void OnOkExecute(object arg)
        {
            if (!string.IsNullOrEmpty(_toolSet.Title))
            {
                // The chosen relative or absolute form is written first, so CheckForDiffsNoLock
                // sees the new path.
                _toolSet.FilePath = _toolSet.ProcessRelative(_isRelevivePath, null);
                if (_toolSet is ToolSetModelBTA bta)
                {
                    bta.SetSuspendCommit(false);
                    base.OnOkExecute(arg);
                }
                else
                {
                    bool hasLock = true;
                    // Short-circuit matters here: the lock is requested only when items or title
                    // changed. The three outcomes are: no changes at all restores the clone; only
                    // path or visibility changed keeps the edits without a lock; content changed
                    // with the lock refused restores the clone.
                    if (!CheckForDiffs() || !(hasLock = _toolSet.AskForLock()))
                    {
                        if (!hasLock || !CheckForDiffsNoLock())
                        {
                            _toolSet.Restore(_orgiginalCopyToolSet);
                        }
                    }
                    base.OnOkExecute(arg);
                }
            }
        }


        /// <summary>
        /// Compares only path, path mode and visibility, the settings that OnOkExecute keeps
        /// without asking for a lock.
        /// </summary>
        private bool CheckForDiffsNoLock()
        {
            if (_orgiginalCopyToolSet.FilePath != _toolSet.FilePath)
            {
                return true;
            }
            if (_orgiginalCopyToolSet.IsPathRelative != _toolSet.IsPathRelative)
            {
                return true;
            }
            if (_orgiginalCopyToolSet.ShowToolSet != _toolSet.ShowToolSet)
            {
                return true;
            }
            return false;
        }


        /// <summary>
        /// Compares title, item count and each item pairwise by index with Equals, so reordering
        /// alone counts as a change.
        /// </summary>
        private bool CheckForDiffs()
        {
            if (_orgiginalCopyToolSet.Title != _toolSet.Title)
            {
                return true;
            }
            // A missing original list against a present current list is a change; the null-safe
            // count comparison covers the other null cases.
            if (_orgiginalCopyToolSet.ToolSetItems == null && _toolSet.ToolSetItems != null)
            {
                return true;
            }
            if (_orgiginalCopyToolSet?.ToolSetItems?.Count != _toolSet.ToolSetItems?.Count)
            {
                return true;
            }
            if (_orgiginalCopyToolSet.ToolSetItems?.Count > 0)
            {
                for (int i = 0; i < _orgiginalCopyToolSet.ToolSetItems.Count; i++)
                {
                    if (!_orgiginalCopyToolSet.ToolSetItems[i].Equals(_toolSet.ToolSetItems[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region Members
        /// <summary>
        /// The tool set being edited in place; the view binds to it through ToolSet.
        /// </summary>
        private AToolSetModel _toolSet;
        /// <summary>
        /// True when the path is stored relative; it is read by FilePath and applied in
        /// OnOkExecute.
        /// </summary>
        private bool _isRelevivePath;
        private ObservableCollection<object> _selectedItems;

        /// <summary>
        /// Snapshot used only for non-BTA tool sets, both for comparison and for restoring; it
        /// stays null for BTA tool sets.
        /// </summary>
        private AToolSetModel _orgiginalCopyToolSet;
        private double _previewImageWidth;
        private double _previewImageHeight;
        /// <summary>
        /// Cached preview for the current selection; null means it must be redrawn on the next
        /// read.
        /// </summary>
        private System.Drawing.Bitmap _previewBitmap;
        #endregion
    }
}
