/*
 * Runs an annotation stress test: it fills chosen pages with a grid of markups and replays add,
 * delete, undo, redo, save and close steps against them. Start builds the full list of steps on
 * the calling thread, then runs that list on a background task. Steps that touch the UI go through
 * the SynchronizationContext captured in the constructor, and Send blocks the worker until the UI
 * thread has run each delegate. BuildTables turns the flags into a type list and default
 * templates. BuildBombardmentTransactionLog lays out the grid cells and deals types to them in
 * turn. RunBombardmentTransactions activates each document, dispatches each step and records its
 * result in a report.
 */
#region "Imports"
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Extensions;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Fonts.RichText;
using DradeZa.Measurement;
using DradeZa.PDFTypes;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Structs;
using Mirilix.Types.Core;
using Mirilix.Types.Core.Enums;
using Mirilix.Types.Core.Measurements;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using static DradeZa.Documents;
using static Mirilix.Windows.Dialogs.TestDialogs.BombardmentProcess;
#endregion
 
namespace Mirilix.Windows.Dialogs.TestDialogs
{
    using GraphicsUtil = Mirilix.Core.Utilities.GraphicsUtil;
    using Redline = Mirilix.Framework.Redline;

    /// <summary>
    /// An instance is meant to be used once, because BuildTables appends to _checkedList without
    /// clearing it. Building a second log on the same instance would list every selected type twice
    /// in the round robin.
    /// </summary>
    internal class BombardmentProcess
    {
        #region "Constants"
        private const float SPACING = 2.5f;      // This is spacing around annotation area
        #endregion

        #region "Variables"

        /// <summary>
        /// Document set searched first, by file name, when a markup step needs its document. The
        /// Redline documents are searched only after this one.
        /// </summary>
        private Documents _tempDocuments;
        /// <summary>
        /// The documents to fill, each with the page indices that receive a grid of annotations.
        /// </summary>
        private List<IPageRangeDocItem> _pageRangeItems;
    
        /// <summary>
        /// Number of grid columns per page. _YCount is the number of rows.
        /// </summary>
        private int _XCount;
        private int _YCount;
        /// <summary>
        /// On each page, the number of cells that are only added before each further add is
        /// followed by the delete, undo and redo steps.
        /// </summary>
        private int _beforeUndoRedo;
        private int _undoCount;
        private int _redoCount;
        /// <summary>
        /// When set, a delete step is queued right after the add, before the undo steps.
        /// _deleteAfterRedo queues one after the redo steps.
        /// </summary>
        private bool _deleteBeforeUndo;
        private bool _deleteAfterRedo;
        /// <summary>
        /// Image file used for every Image annotation. Its extension also decides between JPEG and
        /// PNG.
        /// </summary>
        private string _imageFileName;

        private BombFlags _bombFlags;

        /// <summary>
        /// Default annotation per type, passed as the template to Annotations.Add. Measurement
        /// types map to null. Cloud9Callout is stored without being in _checkedList, because it is
        /// only created as the partner of a Cloud9Cloud.
        /// </summary>
        private Dictionary<AnnotationTypeEnu, Annotation> _templates;
        /// <summary>
        /// Types to place, in the order BuildTables checks the flags. Grid cells take them in turn
        /// from this list.
        /// </summary>
        private List<AnnotationTypeEnu> _checkedList;

        private Task _bombTask;
        /// <summary>
        /// Context of the thread that built this object. Every UI step from the worker task is sent
        /// through it.
        /// </summary>
        private SynchronizationContext _syncContext;
        /// <summary>
        /// Whether save steps are queued after each page, after each document, or not at all.
        /// _closeOption does the same for close steps.
        /// </summary>
        private BombardmentSaveOptionEnum _saveOption;
        private BombardmentCloseOptionEnum _closeOption;

        #endregion

        #region "Public"
        /// <summary>
        /// The log is built here, on the caller's thread, so template lookup and page reading
        /// finish before the task starts. Only the replay runs on the worker.
        /// </summary>
        internal static void Start(BombardmentParams bombParams)
        {
            var bomb = new BombardmentProcess(bombParams);
            var bombTransLog = bomb.BuildBombardmentTransactionLog();

            var factory = new TaskFactory();
            // The task's exceptions are not observed in this method. An exception escaping
            // RunBombardmentTransactions ends the task before OnProcessComplete is reached.
            bomb._bombTask = factory.StartNew(() =>
            {
                bomb.RunBombardmentTransactions(bombTransLog);
                // Runs on the worker thread, not the caller's. Any UI work it does must marshal
                // itself.
                bombParams.OnProcessComplete?.Invoke();
            });
        }

        /// <summary>
        /// Must be constructed on a thread that has a SynchronizationContext, such as the UI
        /// thread. Every Send later goes through the captured value.
        /// </summary>
        public BombardmentProcess(BombardmentParams bombParams)
        {
            _tempDocuments = bombParams.TempDocuments;
            _pageRangeItems = bombParams.PageRangeDocItems;

            _XCount = bombParams.XCount;
            _YCount = bombParams.YCount;
            _beforeUndoRedo = bombParams.BeforeUndoRedo;
            _undoCount = bombParams.UndoCount;
            _redoCount = bombParams.RedoCount;
            _deleteBeforeUndo = bombParams.DeleteBeforeUndo;
            _deleteAfterRedo = bombParams.DeleteAfterUndo;
            _bombFlags = bombParams.Bombflags;
            _syncContext = SynchronizationContext.Current;
            _imageFileName = bombParams.ImageFileName;
            _saveOption = bombParams.SaveOption;
            _closeOption = bombParams.CloseOption;

            // Both tables start empty and are filled later by BuildTables, when the log is built.
            _templates = new Dictionary<AnnotationTypeEnu, Annotation>();
            _checkedList = new List<AnnotationTypeEnu>();
        }
        #endregion

        #region "Private"
        /// <summary>
        /// Checks each flag in a fixed order. For each one set, it appends the annotation type and
        /// stores the defaults manager's template under that type. Several flags give several
        /// types; none gives the Rectangle fallback at the end.
        /// </summary>
        private void BuildTables()
        {
            var manager = Revu.Application.DefaultsManager;

            if (_bombFlags.HasFlag(BombFlags.Rectangle))
            {
                _checkedList.Add(AnnotationTypeEnu.Square);
                _templates[AnnotationTypeEnu.Square] = manager.GetDefaultAnnotation("AddRectangle");
            }

            if (_bombFlags.HasFlag(BombFlags.Circle))
            {
                _checkedList.Add(AnnotationTypeEnu.Circle);
                _templates[AnnotationTypeEnu.Circle] = manager.GetDefaultAnnotation("AddCircle");
            }

            if (_bombFlags.HasFlag(BombFlags.Line))
            {
                _checkedList.Add(AnnotationTypeEnu.Line);
                _templates[AnnotationTypeEnu.Line] = manager.GetDefaultAnnotation("AddLine");
            }

            if (_bombFlags.HasFlag(BombFlags.Arrow))
            {
                _checkedList.Add(AnnotationTypeEnu.LineArrow);
                _templates[AnnotationTypeEnu.LineArrow] = manager.GetDefaultAnnotation("AddArrow");
            }

            if (_bombFlags.HasFlag(BombFlags.Polyline))
            {
                _checkedList.Add(AnnotationTypeEnu.Polyline);
                _templates[AnnotationTypeEnu.Polyline] = manager.GetDefaultAnnotation("AddPolyLine");
            }

            if (_bombFlags.HasFlag(BombFlags.Polygon))
            {
                _checkedList.Add(AnnotationTypeEnu.Polygon);
                _templates[AnnotationTypeEnu.Polygon] = manager.GetDefaultAnnotation("AddPolygon");
            }

            if (_bombFlags.HasFlag(BombFlags.Pen))
            {
                _checkedList.Add(AnnotationTypeEnu.Ink);
                _templates[AnnotationTypeEnu.Ink] = manager.GetDefaultAnnotation("AddInk");
            }

            if (_bombFlags.HasFlag(BombFlags.Highlight))
            {
                _checkedList.Add(AnnotationTypeEnu.Highlight);
                // The Highlight type gets the ink-highlight template. AddAnnotation later creates
                // it as an Ink annotation with that template.
                _templates[AnnotationTypeEnu.Highlight] = manager.GetDefaultAnnotation("AddInkHighlight");
            }

            if (_bombFlags.HasFlag(BombFlags.Cloud))
            {
                _checkedList.Add(AnnotationTypeEnu.Cloud);
                _templates[AnnotationTypeEnu.Cloud] = manager.GetDefaultAnnotation("AddCloud");
            }

            if (_bombFlags.HasFlag(BombFlags.TextBox))
            {
                _checkedList.Add(AnnotationTypeEnu.FreeText);
                _templates[AnnotationTypeEnu.FreeText] = manager.GetDefaultAnnotation("AddFreeText");
            }

            if (_bombFlags.HasFlag(BombFlags.Typewriter))
            {
                _checkedList.Add(AnnotationTypeEnu.Typewriter);
                _templates[AnnotationTypeEnu.Typewriter] = manager.GetDefaultAnnotation("AddTypewriter");
            }

            if (_bombFlags.HasFlag(BombFlags.Note))
            {
                _checkedList.Add(AnnotationTypeEnu.Text);
                _templates[AnnotationTypeEnu.Text] = manager.GetDefaultAnnotation("AddText");
            }

            if (_bombFlags.HasFlag(BombFlags.Flag))
            {
                _checkedList.Add(AnnotationTypeEnu.Flag);
                _templates[AnnotationTypeEnu.Flag] = manager.GetDefaultAnnotation("AddFlag");
            }

            if (_bombFlags.HasFlag(BombFlags.Callout))
            {
                _checkedList.Add(AnnotationTypeEnu.Callout);
                _templates[AnnotationTypeEnu.Callout] = manager.GetDefaultAnnotation("AddCallout");
            }

            if (_bombFlags.HasFlag(BombFlags.Stamp))
            {
                _checkedList.Add(AnnotationTypeEnu.Stamp);
                _templates[AnnotationTypeEnu.Stamp] = manager.GetDefaultAnnotation("AddStamp");
            }
            
            if (_bombFlags.HasFlag(BombFlags.CloudPlus))
            {
                // Only the cloud enters the round robin. The callout template is kept so that
                // AddAnnotation can create the paired callout.
                _checkedList.Add(AnnotationTypeEnu.Cloud9Cloud);
                _templates[AnnotationTypeEnu.Cloud9Cloud] = manager.GetDefaultAnnotation("AddCloud9Cloud");
                _templates[AnnotationTypeEnu.Cloud9Callout] = manager.GetDefaultAnnotation("AddCloud9Callout");
            }

            if (_bombFlags.HasFlag(BombFlags.Image))
            {
                _checkedList.Add(AnnotationTypeEnu.BBImage);
                _templates[AnnotationTypeEnu.BBImage] = manager.GetDefaultAnnotation("AddImage");
            }

            if (_bombFlags.HasFlag(BombFlags.MeasureArea))
            {
                // Measurement types have no template. AddAnnotation builds them from scratch and
                // attaches measure data itself.
                _checkedList.Add(AnnotationTypeEnu.MeasureArea);
                _templates[AnnotationTypeEnu.MeasureArea] = null;
            }
            
            if (_bombFlags.HasFlag(BombFlags.MeasureLength))
            {
                _checkedList.Add(AnnotationTypeEnu.MeasureLength);
                _templates[AnnotationTypeEnu.MeasureLength] = null;
            }
            
            if (_bombFlags.HasFlag(BombFlags.MeasurePerimeter))
            {
                _checkedList.Add(AnnotationTypeEnu.MeasurePerimeter);
                _templates[AnnotationTypeEnu.MeasurePerimeter] = null;
            }
            
            if (_bombFlags.HasFlag(BombFlags.MeasureAngle))
            {
                _checkedList.Add(AnnotationTypeEnu.MeasureAngle);
                _templates[AnnotationTypeEnu.MeasureAngle] = null;
            }
            
            if (_bombFlags.HasFlag(BombFlags.MeasureRadius))
            {
                _checkedList.Add(AnnotationTypeEnu.MeasureRadius);
                _templates[AnnotationTypeEnu.MeasureRadius] = null;
            }
            
            if (_bombFlags.HasFlag(BombFlags.MeasureDiameter))
            {
                _checkedList.Add(AnnotationTypeEnu.MeasureDiameter);
                _templates[AnnotationTypeEnu.MeasureDiameter] = null;
            }
            
            if (_bombFlags.HasFlag(BombFlags.MeasureCount))
            {
                _checkedList.Add(AnnotationTypeEnu.MeasureCount);
                _templates[AnnotationTypeEnu.MeasureCount] = null;
            }
            
            // Ensures _checkedList is never empty, so the modulo in GetCheckedTypeEnum cannot
            // divide by zero.
            if (_checkedList.Count == 0)
            {
                _checkedList.Add(AnnotationTypeEnu.Square);
                _templates[AnnotationTypeEnu.Square] = manager.GetDefaultAnnotation("AddRectangle");
            }
        }

        /// <summary>
        /// Maps a cell index to a type by wrapping around the list. For example, with 3 types, cell
        /// indices 0 to 5 give types 0, 1, 2, 0, 1, 2.
        /// </summary>
        private AnnotationTypeEnu GetCheckedTypeEnum(int pIndex)
        {
            pIndex = pIndex % _checkedList.Count;
            return _checkedList[pIndex];
        }

        /// <summary>
        /// Produces the complete ordered step list before anything runs. For each document and each
        /// listed page, it adds one step per grid cell, row by row. Each add may be followed by
        /// delete, undo and redo steps, and optional save and close steps are placed at page or
        /// document boundaries.
        /// </summary>
        private BombardmentTransactionLog BuildBombardmentTransactionLog()
        {
            // Must run first, since GetCheckedTypeEnum reads the type list it fills.
            BuildTables();
            var bombTransLog = new BombardmentTransactionLog();

            foreach (IPageRangeDocItem pageRangeDocItem in _pageRangeItems)
            {
                foreach (int pageIndex in pageRangeDocItem.Pages)
                {
                    var page = pageRangeDocItem.Document.Pages[pageIndex];
                    // One SPACING is taken from the crop box and one from each cell, so there is a
                    // gap before every cell and at the far edge.
                    var pageWidth = page.CropBox.Width - SPACING;
                    var pageHeight = page.CropBox.Height - SPACING;
                    var pageX = page.CropBox.X;
                    var pageY = page.CropBox.Y;
                    // Worked example: a 612 by 792 crop box in 3 columns and 4 rows gives
                    // pageWidth 609.5 and extentWidth 609.5 / 3 - 2.5 ≈ 200.67, and pageHeight
                    // 789.5 and extentHeight 789.5 / 4 - 2.5 = 194.875. A zero count makes the
                    // float division give infinity, but the loop then never runs, so that page
                    // gets no cells.
                    var extentWidth = (pageWidth / _XCount) - SPACING;
                    var extentHeight = (pageHeight / _YCount) - SPACING;
                    // The countdown restarts on every page, so each page begins with its own run
                    // of add-only cells.
                    var beforeUndoRedoCount = _beforeUndoRedo;

                    for (var YLooped = 0; YLooped < _YCount; YLooped++)
                    {
                        for (var XLooped = 0; XLooped < _XCount; XLooped++)
                        {
                            // Cell origin is the crop box origin plus one leading gap plus one
                            // (cell + gap) step per earlier column or row. In the 3-column
                            // example, column 2 starts at 2.5 + 2 × 203.17 = 408.83 and ends at
                            // 609.5, which leaves 2.5 before the crop box edge.
                            var annoLocation = new BBRectangleF(SPACING + XLooped * (extentWidth + SPACING) + pageX, SPACING + YLooped * (extentHeight + SPACING) + pageY, extentWidth, extentHeight);
                            // The type index counts cells row by row from the page's first cell.
                            // Every page therefore starts again at the first selected type.
                            bombTransLog.AddBombTrans(new BombTransMarkup(pageRangeDocItem.Document, pageIndex, GetCheckedTypeEnum(XLooped + YLooped * _XCount), AnnotationActionType.Add, annoLocation));

                            // Example: with _beforeUndoRedo 2, one undo and one redo, cells 0 and
                            // 1 get only an add. From cell 2 on, each add is followed by an undo
                            // and then a redo.
                            if (beforeUndoRedoCount > 0)
                            {
                                beforeUndoRedoCount--;
                            }
                            else
                            {
                                // Order within a cell: add, optional delete, all undos, all redos,
                                // optional delete. The undo and redo steps act on the document's
                                // undo history, so this order decides what they reverse.
                                if(_deleteBeforeUndo)
                                {
                                    bombTransLog.AddDelete();
                                    
                                }

                                for (var UndoLoop = 0; UndoLoop < _undoCount; UndoLoop++)
                                {
                                    bombTransLog.AddUndo();
                                }

                                for (var RedoLoop = 0; RedoLoop < _redoCount; RedoLoop++)
                                {
                                    bombTransLog.AddRedo();
                                }

                                if(_deleteAfterRedo)
                                {
                                    bombTransLog.AddDelete();
                                }
                            }
                        }
                    }

                    // A save step is queued before a close step when both fall on the same
                    // boundary. The document is therefore written before it is closed.
                    if (_saveOption == BombardmentSaveOptionEnum.OncePerPage)
                    {
                        bombTransLog.AddBombTrans(new BombTransDocument(pageRangeDocItem.Document, true, false));
                    }

                    if (_closeOption == BombardmentCloseOptionEnum.OncePerPage)
                    {
                        bombTransLog.AddBombTrans(new BombTransDocument(pageRangeDocItem.Document, false, true));
                    }
                }

                // Document-level steps come after all of that item's pages, including any per-page
                // steps.
                if (_saveOption == BombardmentSaveOptionEnum.OncePerDocument)
                {
                    bombTransLog.AddBombTrans(new BombTransDocument(pageRangeDocItem.Document, true, false));
                }

                if (_closeOption == BombardmentCloseOptionEnum.OncePerDocument)
                {
                    bombTransLog.AddBombTrans(new BombTransDocument(pageRangeDocItem.Document, false, true));
                }
            }

            return bombTransLog;
        }

        /// <summary>
        /// Walks the log in order on the worker thread. Document steps are checked by type; every
        /// other entry is handled as a markup step. Each step's outcome goes into the report. A
        /// markup step whose file is missing, or whose document cannot be opened, is skipped and
        /// not reported.
        /// </summary>
        private void RunBombardmentTransactions(BombardmentTransactionLog pBombardmentTransactionLog)
        {
            // Called before any step runs.
            pBombardmentTransactionLog.SaveTransactionLog();
            var reporting = new BombardmentTransactionReport();

            foreach (var trans in pBombardmentTransactionLog)
            {
                if (trans is BombTransDocument)
                {
                    var btDocument = trans as BombTransDocument;
                    var btDocumentResult = new BombTransDocumentResult(btDocument);

                    try
                    {
                        if (btDocument.SaveDocument)
                        {
                            // Save and CloseActiveDocument get no document argument. The entry's
                            // own document is used only for the result record.
                            _syncContext.Send(x =>
                            {
                                Revu.Application.Save();
                                btDocumentResult.End();
                            }, null);
                        }

                        if (btDocument.CloseDocument)
                        {
                            _syncContext.Send(x =>
                            {
                                Revu.Application.CloseActiveDocument();
                                btDocumentResult.End();
                            }, null);
                        }
                    }
                    catch (Exception e)
                    {
                        // A failed save or close is recorded and the loop goes on. A failed save
                        // means the close step in the same entry is not tried.
                        btDocumentResult.Fail(e);
                    }

                    reporting.AddTransaction(btDocumentResult);
                }
                else
                {
                    // Every non-document entry is assumed to be a markup step. The null check on
                    // FileName covers the case where the cast gives null, and then the entry is
                    // skipped.
                    var btMarkup = trans as BombTransMarkup;
                    try
                    {
                        var fileName = btMarkup?.FileName;
                        if (!string.IsNullOrEmpty(fileName) && File.Exists(fileName))
                        {
                            // Lookup order: the temporary document set, then the Redline
                            // documents, then opening the file from disk. Only the first two paths
                            // call ActivateNewDocument.
                            var document = _tempDocuments.GetActiveAndInactiveDocument(fileName);
                            if (document != null)
                            {
                                Redline.Core.Documents.ActivateNewDocument(document);
                            }
                            else
                            {
                                document = Redline.Core.Documents.GetActiveAndInactiveDocument(fileName);
                                if (document != null)
                                {
                                    Redline.Core.Documents.ActivateNewDocument(document);
                                }
                                else
                                {
                                    document = Redline.Core.Documents.Open(fileName, out var _);
                                    // Skips the rest of this entry without adding a result for it.
                                    if (document == null)
                                        continue;
                                }
                            }

                            // Steps for a document with no context are skipped silently, with
                            // nothing reported.
                            var dc = Redline.Core.FindDocumentContext(document);
                            if (dc != null)
                            {
                                var page = document.Pages[btMarkup.DocumentPageIndex];
                                // Switching pages is sent to the UI thread only when needed, so
                                // consecutive steps on the same page do not refresh again.
                                if (dc.ActivePage != page)
                                {
                                    _syncContext.Send(x =>
                                    {
                                        dc.SetActivePageIndex(page.Index);
                                        Redline.Core.RefreshDocument();
                                    }, null);
                                }

                                BombTransMarkupResult btMarkupResult = new BombTransMarkupResult(btMarkup);
                                try
                                {
                                    switch (btMarkup.AnnotAction)
                                    {
                                        case AnnotationActionType.Add:
                                            // AddAnnotation returns the callout, not the cloud,
                                            // for Cloud9Cloud. That callout is then the one
                                            // selected and given text.
                                            var annotation = AddAnnotation(page, btMarkup.AnnotType, btMarkup.AnnotLocation);
                                            _syncContext.Send(x =>
                                            {
                                                dc.ActiveAnnotation = annotation;
                                            }, null);
                                            Redline.Core.RefreshDisplay();
                                            _syncContext.Send(x => Application.DoEvents(), null);   // Make sure rendering is done.
                                            // Runs after rendering so that the text edit goes
                                            // through its own batch, separate from the creation
                                            // batch.
                                            UpdateAnnotation(annotation);
                                            Redline.Core.RefreshDisplay();
                                            break;

                                        case AnnotationActionType.Delete:
                                            _syncContext.Send(x =>
                                            {
                                                // The annotation is found again by its cell
                                                // rectangle, not by reference. If nothing matches,
                                                // the step ends without an error.
                                                var annotationToDelete = page.Annotations.FindBest(btMarkup.AnnotLocation);
                                                if (annotationToDelete != null)
                                                {
                                                    dc.ActiveAnnotation = annotationToDelete;
                                                    Revu.Application.ClipboardManager.DeleteItem();
                                                }
                                            }, null);
                                            break;

                                        case AnnotationActionType.RedoAdd:
                                        case AnnotationActionType.RedoDelete:
                                        case AnnotationActionType.RedoEdit:
                                            // All redo kinds do the same thing: one Redo on the
                                            // document, whatever the last action was.
                                            _syncContext.Send(x => Redline.Core.UndoManager.Redo(document), null);
                                            break;

                                        case AnnotationActionType.UndoAdd:
                                        case AnnotationActionType.UndoDelete:
                                        case AnnotationActionType.UndoEdit:
                                            _syncContext.Send(x => Redline.Core.UndoManager.Undo(document), null);
                                            break;
                                    }

                                    btMarkupResult.End();
                                }
                                catch (Exception e)
                                {
                                    // Only exceptions from the action itself are recorded here.
                                    // Exceptions from activating the document or the page reach
                                    // the outer catch and produce no result entry.
                                    btMarkupResult.Fail(e);
                                }

                                reporting.AddTransaction(btMarkupResult);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                    }
                }
            }

            // Called once, after every entry has been tried.
            reporting.FinishReport(true);
        }

        /// <summary>
        /// Creates the annotation for one cell and shapes it inside a batch on the page's document.
        /// Most types end in the shared Rebuild and batch End. MeasureCount and Cloud9Cloud create
        /// extra annotations, close the batch themselves and return early. A failure cancels the
        /// batch.
        /// </summary>
        private Annotation AddAnnotation(Page pPage, AnnotationTypeEnu pAnnotationType, BBRectangleF pLayoutRect)
        {
            try
            {
                var bChangedLocation = false;
                // The document model gives AddMeasureData the page scales it needs.
                var model = Redline.Core.RevuContextModel.Documents.FindKey(pPage.Document.Key);
                Redline.Core.BatchAnnotationManager.Begin(pPage.Document, "Annotation Bombardment");
                // Every type in _checkedList has a key, so this lookup does not fail for them. For
                // the measurement types the value is null.
                var template = _templates[pAnnotationType];
                var annotationType = pAnnotationType == AnnotationTypeEnu.Highlight ? AnnotationTypeEnu.Ink : pAnnotationType;    //Highlight is created as an Ink Highlight in the DefaultsManager.
                // A length measurement is a line with the length subject and a measure, as the
                // measure length tool makes it.
                if (pAnnotationType == AnnotationTypeEnu.MeasureLength) annotationType = AnnotationTypeEnu.Line;
                // Created with the mapped type, such as Line for MeasureLength. The switch below
                // still works on the requested type.
                var annotation = pPage.Annotations.Add(annotationType, template);

                switch (pAnnotationType)
                {
                    // The line runs corner to corner across the cell. In the en-US culture the
                    // slope type is Pitch, in all others Grade, and the measure data goes on
                    // before the measurement types are updated.
                    case AnnotationTypeEnu.MeasureLength:
                        ((AnnotationLine)annotation).SetLinePoints(pLayoutRect.TopLeft, pLayoutRect.BottomRight, false);
                        ((AnnotationMarkup)(AnnotationLine)annotation).SlopeType = (Application.CurrentCulture.Name == "en-US") ? SlopeTypeEnum.Pitch : SlopeTypeEnum.Grade;
                        ((AnnotationMarkup)(AnnotationLine)annotation).RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.Justification, HorizontalAlignmentEnum.Center);
                        ((AnnotationMarkup)(AnnotationLine)annotation).RichText.SetStyle(PDFRichText.RichTextStyleSetEnu.TextColor, BBColor.Red);
                        ((AnnotationLine)annotation).Caption = true;
                        ((AnnotationLine)annotation).BorderWidth = 1;
                        ((AnnotationLine)annotation).Color = BBColor.Red;
                        ((AnnotationMarkup)(AnnotationLine)annotation).Subject = AnnotationLine.MEASURE_LENGTH;

                        AddMeasureData(model, annotation as AnnotationMarkup, pLayoutRect);
                        ((AnnotationMarkup)(AnnotationLine)annotation).UpdateMeasurementTypes(false);
                        bChangedLocation = true;
                        break;

                    // Five points go around the cell from the bottom-left and end at its centre.
                    case AnnotationTypeEnu.MeasurePerimeter:
                        ((AnnotationPolyBase)(AnnotationMeasurePerimeter)annotation).Points = new List<PolyPointItem>{new PolyPointItem(pLayoutRect.BottomLeft),
                                                                                                                       new PolyPointItem(pLayoutRect.BottomRight),
                                                                                                                       new PolyPointItem(pLayoutRect.TopRight),
                                                                                                                       new PolyPointItem(pLayoutRect.TopLeft),
                                                                                                                       new PolyPointItem(pLayoutRect.CenterPoint)};
                        ((AnnotationMeasurePerimeter)annotation).Caption = true;
                        ((AnnotationMarkup)(AnnotationMeasurePerimeter)annotation).ShowLabel = true;
                        AddMeasureData(model, annotation as AnnotationMarkup, pLayoutRect);
                        bChangedLocation = true;
                        break;

                    // Same five-point outline as the perimeter. MeasureIntent and Subject mark it
                    // as an area measurement, and SetAreaOrVolumeMeasurementType runs only after
                    // the measure has been attached.
                    case AnnotationTypeEnu.MeasureArea:
                        ((AnnotationMeasureArea)annotation).MeasureIntent = PolygonMeasureIntentEnum.MeasureArea;
                        ((AnnotationMarkup)(AnnotationMeasureArea)annotation).Subject = AnnotationPolygon.MEASUREMENT_AREA;
                        ((AnnotationPolyBase)(AnnotationMeasureArea)annotation).Points = new List<PolyPointItem>{new PolyPointItem(pLayoutRect.BottomLeft),
                                                                                                                 new PolyPointItem(pLayoutRect.BottomRight),
                                                                                                                 new PolyPointItem(pLayoutRect.TopRight),
                                                                                                                 new PolyPointItem(pLayoutRect.TopLeft),
                                                                                                                 new PolyPointItem(pLayoutRect.CenterPoint)}; 
                        ((AnnotationMarkup)(AnnotationMeasureArea)annotation).SlopeType = (Application.CurrentCulture.Name == "en-US") ? SlopeTypeEnum.Pitch : SlopeTypeEnum.Grade;
                        ((AnnotationMeasureArea)annotation).Caption = true;
                        ((AnnotationMarkup)(AnnotationMeasureArea)annotation).ShowLabel = true;
                        AddMeasureData(model, annotation as AnnotationMarkup, pLayoutRect);
                        ((AnnotationMeasureArea)annotation).SetAreaOrVolumeMeasurementType();
                       // Only the measurement cases set this flag, so only they get the
                       // MoveToBoundingBox call after the rebuild.
                       bChangedLocation = true;
                        break;

                    case AnnotationTypeEnu.MeasureDiameter:
                        // Reduces the cell to a square on its shorter side. For example, a 200.67
                        // × 194.875 cell becomes 194.875 × 194.875. The square rectangle is also
                        // what AddMeasureData receives.
                        var requiredSlope = Math.Min(pLayoutRect.Width, pLayoutRect.Height);
                        pLayoutRect.Height = pLayoutRect.Width = requiredSlope;
                        ((AnnotationRectBase)(AnnotationMeasureDiameter)annotation).RectangleF = pLayoutRect;
                        ((AnnotationMeasureDiameter)annotation).Caption = true;
                        ((AnnotationMarkup)(AnnotationMeasureDiameter)annotation).ShowLabel = true;
                        AddMeasureData(model, annotation as AnnotationMarkup, pLayoutRect);
                        bChangedLocation = true;
                        break;

                    // Angle starts at zero. The radius passed is the distance from the centre to
                    // the left middle, which is half the cell width.
                    case AnnotationTypeEnu.MeasureRadius:
                        ((AnnotationMeasureRadius)annotation).Angle = 0;
                        ((AnnotationMeasureRadius)annotation).SetRadius(pLayoutRect.CenterPoint, pLayoutRect.CenterPoint.X - pLayoutRect.LeftMiddle.X, 45, 360);
                        ((AnnotationMeasureRadius)annotation).Caption = true;
                        ((AnnotationMarkup)(AnnotationMeasureRadius)annotation).ShowLabel = true;
                        AddMeasureData(model, annotation as AnnotationMarkup, pLayoutRect);
                        bChangedLocation = true;
                        break;

                    // Three points make the angle: from the bottom-right corner to the centre,
                    // then to the top-right corner.
                    case AnnotationTypeEnu.MeasureAngle:
                        ((AnnotationPolyBase)(AnnotationMeasureAngle)annotation).Points = new List<PolyPointItem> {new PolyPointItem(pLayoutRect.BottomRight), new PolyPointItem(pLayoutRect.CenterPoint), new PolyPointItem(pLayoutRect.TopRight)};
                        ((AnnotationMeasureAngle)annotation).Caption = true;
                        ((AnnotationMarkup)(AnnotationMeasureAngle)annotation).ShowLabel = true;
                        AddMeasureData(model, annotation as AnnotationMarkup, pLayoutRect);
                        bChangedLocation = true;
                        break;

                    // Builds a group of five count marks: this annotation at the centre and one
                    // new mark at each corner. Each mark gets measure data and is rebuilt before
                    // grouping.
                    case AnnotationTypeEnu.MeasureCount:
                        var annotations = new List<Annotation>();

                        ((AnnotationMeasureCount)annotation).Center = pLayoutRect.CenterPoint;
                        AddMeasureData(model, annotation as AnnotationMarkup, pLayoutRect);
                        annotation.Rebuild();
                        annotations.Add(annotation);

                        var annoCount = (AnnotationMeasureCount)pPage.Annotations.Add(AnnotationTypeEnu.MeasureCount, null);
                        annoCount.Center = pLayoutRect.TopRight;
                        AddMeasureData(model, annoCount, pLayoutRect);
                        annoCount.Rebuild();
                        annotations.Add(annoCount);

                        annoCount = (AnnotationMeasureCount)pPage.Annotations.Add(AnnotationTypeEnu.MeasureCount, null);
                        annoCount.Center = pLayoutRect.TopLeft;
                        AddMeasureData(model, annoCount, pLayoutRect);
                        annoCount.Rebuild();
                        annotations.Add(annoCount);

                        annoCount = (AnnotationMeasureCount)pPage.Annotations.Add(AnnotationTypeEnu.MeasureCount, null);
                        annoCount.Center = pLayoutRect.BottomLeft;
                        AddMeasureData(model, annoCount, pLayoutRect);
                        annoCount.Rebuild();
                        annotations.Add(annoCount);

                        annoCount = (AnnotationMeasureCount)pPage.Annotations.Add(AnnotationTypeEnu.MeasureCount, null);
                        annoCount.Center = pLayoutRect.BottomRight;
                        AddMeasureData(model, annoCount, pLayoutRect);
                        annoCount.Rebuild();
                        annotations.Add(annoCount);

                        // After grouping, every member is given the total of 5 and the primary's
                        // subject and label. A member without a caption shows the total as its
                        // Contents.
                        Annotation.GroupAnnotations(annotations);

                        ((AnnotationMarkup)(AnnotationMeasureCount)annotation).Edit();
                        ((AnnotationMeasureCount)annotation).NumCounts = annotations.Count;
                        ((AnnotationMarkup)(AnnotationMeasureCount)annotation).Rebuild();

                        foreach (AnnotationMarkup child in ((AnnotationMarkup)(AnnotationMeasureCount)annotation).GetGroupChildren())
                        {
                            var childAnno = child as AnnotationMeasureCount;
                            if (childAnno != null)
                            {
                                childAnno.Edit();
                                childAnno.NumCounts = annotations.Count;
                                if (!childAnno.Caption)
                                    childAnno.Contents = annotations.Count.ToString();
                                childAnno.Subject = ((AnnotationMarkup)(AnnotationMeasureCount)annotation).Subject;
                                childAnno.Label = ((AnnotationMarkup)(AnnotationMeasureCount)annotation).Label;
                                childAnno.PreviousSpace = child.Space;
                                childAnno.Rebuild();
                            }
                        }

                        // Ends the batch and returns here, so the shared Rebuild and
                        // MoveToBoundingBox below are not applied to count groups.
                        Redline.Core.BatchAnnotationManager.End(pPage.Document);

                        return annotation;

                    case AnnotationTypeEnu.Square:
                        ((AnnotationRectBase)(AnnotationSquare)annotation).RectangleF = pLayoutRect;
                        break;

                    case AnnotationTypeEnu.Circle:
                        ((AnnotationRectBase)(AnnotationCircle)annotation).RectangleF = pLayoutRect;
                        break;

                    // The line runs top-left to bottom-right. The arrow below runs the other
                    // diagonal, top-right to bottom-left, so the two do not look alike.
                    case AnnotationTypeEnu.Line:
                        ((AnnotationLine)annotation).SetLinePoints(pLayoutRect.TopLeft, pLayoutRect.BottomRight, false);
                        break;

                    case AnnotationTypeEnu.LineArrow:
                        ((AnnotationLine)annotation).SetLinePoints(pLayoutRect.TopRight, pLayoutRect.BottomLeft, false);
                        break;

                    case AnnotationTypeEnu.Polyline:
                        ((AnnotationPolyBase)(AnnotationPolyline)annotation).Points = new List<PolyPointItem> {new PolyPointItem(pLayoutRect.BottomLeft), new PolyPointItem(pLayoutRect.BottomRight), new PolyPointItem(pLayoutRect.TopRight), new PolyPointItem(pLayoutRect.TopLeft), new PolyPointItem(pLayoutRect.CenterPoint)};
                        break;

                    case AnnotationTypeEnu.Polygon:
                        ((AnnotationPolyBase)(AnnotationPolygon)annotation).Points = new List<PolyPointItem> {new PolyPointItem(pLayoutRect.BottomLeft), new PolyPointItem(pLayoutRect.BottomRight), new PolyPointItem(pLayoutRect.TopRight), new PolyPointItem(pLayoutRect.TopLeft), new PolyPointItem(pLayoutRect.CenterPoint)};
                        break;

                    // EndAddPath sits in finally so the path edit is closed even if AddPath
                    // throws. The exception then reaches the outer catch, which cancels the batch.
                    case AnnotationTypeEnu.Ink:
                        try
                        {
                            ((AnnotationInk)annotation).BeginAddPath();
                            ((AnnotationInk)annotation).AddPath(new[] { pLayoutRect.CenterPoint, pLayoutRect.BottomLeft, pLayoutRect.BottomRight, pLayoutRect.TopLeft });
                        }
                        finally
                        {
                            ((AnnotationInk)annotation).EndAddPath();
                        }
                        break;

                    case AnnotationTypeEnu.Highlight:
                        try
                        {
                            ((AnnotationInk)annotation).BeginAddPath();
                            ((AnnotationInk)annotation).AddPath(new[] { pLayoutRect.CenterPoint, pLayoutRect.BottomRight, pLayoutRect.BottomLeft, pLayoutRect.TopRight });
                        }
                        finally
                        {
                            ((AnnotationInk)annotation).EndAddPath();
                        }
                        break;

                    // The cloud uses the four corners in clockwise order, with no centre point as
                    // the polygon has.
                    case AnnotationTypeEnu.Cloud:
                        ((AnnotationPolyBase)(AnnotationPolygon)annotation).Points = new List<PolyPointItem> {new PolyPointItem(pLayoutRect.TopLeft), new PolyPointItem(pLayoutRect.TopRight), new PolyPointItem(pLayoutRect.BottomRight), new PolyPointItem(pLayoutRect.BottomLeft)};
                        break;

                    case AnnotationTypeEnu.FreeText:
                        ((AnnotationFreeText)annotation).RectangleF = pLayoutRect;
                        break;

                    case AnnotationTypeEnu.Typewriter:
                        ((AnnotationFreeText)annotation).RectangleF = pLayoutRect;
                        break;

                    case AnnotationTypeEnu.Text:
                        ((AnnotationText)annotation).PointF = pLayoutRect.CenterPoint;
                        break;

                    // The flag keeps the cell's top-left corner and full width, at a quarter of
                    // its height.
                    case AnnotationTypeEnu.Flag:
                        ((AnnotationFreeText)annotation).RectangleF = new BBRectangleF(pLayoutRect.TopLeft, new BBSizeF(pLayoutRect.Width, pLayoutRect.Height / 4));
                        break;

                    case AnnotationTypeEnu.Callout:
                        // The callout box is made from fractions of the cell. Its leader runs from
                        // the cell's top-left corner through a point beside the box to its right
                        // middle, and ReanchorCallout runs after the box is set.
                        var calloutRect = new BBRectangleF(pLayoutRect.GetPoint(0.4f, 0.7f), new BBSizeF(pLayoutRect.Width * 0.6f, pLayoutRect.Height * 0.3f));
                        ((AnnotationFreeText)annotation).SetCallout(new List<BBPointF> { pLayoutRect.TopLeft, calloutRect.GetPoint(-0.25f, 0.5f), calloutRect.RightMiddle });
                        ((AnnotationFreeText)annotation).RectangleF = calloutRect;
                        ((AnnotationFreeText)annotation).ReanchorCallout();
                        break;

                    // The stamp starts at the cell's left middle, with full width and a third of
                    // the height.
                    case AnnotationTypeEnu.Stamp:
                        ((AnnotationBRXStamp)annotation).RectangleF = new BBRectangleF(pLayoutRect.LeftMiddle, new BBSizeF(pLayoutRect.Width, pLayoutRect.Height / 3));
                        break;

                    case AnnotationTypeEnu.Cloud9Cloud:
                        ((AnnotationPolyBase)(AnnotationPolygon)annotation).Points = new List<PolyPointItem> {new PolyPointItem(pLayoutRect.CenterPoint), new PolyPointItem(pLayoutRect.LeftMiddle), new PolyPointItem(pLayoutRect.TopLeft), new PolyPointItem(pLayoutRect.TopMiddle)};
                        // The cloud is rebuilt before the callout is added, and the pair is
                        // grouped on the UI thread. The batch is ended here and the callout
                        // returned, so the shared final steps are skipped for both.
                        annotation.Rebuild();
                        var annotationCallout = pPage.Annotations.Add(AnnotationTypeEnu.Cloud9Callout, _templates[AnnotationTypeEnu.Cloud9Callout]) as AnnotationFreeText;
                        var calloutRect2 = new BBRectangleF(pLayoutRect.GetPoint(0.6f, 0.7f), new BBSizeF(pLayoutRect.Width * 0.5f, pLayoutRect.Height * 0.3f));
                        annotationCallout.SetCallout(new List<BBPointF> {pLayoutRect.CenterPoint, calloutRect2.GetPoint(-0.25f, 0.5f), calloutRect2.RightMiddle});
                        annotationCallout.RectangleF = calloutRect2;
                        annotationCallout.ReanchorCallout();
                        annotationCallout.Rebuild();
                        _syncContext.Send(x =>
                        {
                            Annotation.GroupAnnotations(new List<Annotation> { annotationCallout, annotation });
                            
                        }, null);
                        Redline.Core.BatchAnnotationManager.End(pPage.Document);
                        return annotationCallout;

                    case AnnotationTypeEnu.BBImage:
                        // The image file is read again for each Image cell. The bitmap is turned
                        // to match its orientation before conversion, and disposed once converted.
                        using (var bitmap = new Bitmap(_imageFileName))
                        {
                            bitmap.RotateBasedOnOrientation();
                            ((AnnotationBBImage)annotation).PDFBitmap = bitmap.ToPDFBitmap();
                            ((AnnotationBBImage)annotation).ImageType = IsJpeg(_imageFileName) ? ImageTypeEnum.JPEG : ImageTypeEnum.Png;
                            ((AnnotationRectBase)(AnnotationBBImage)annotation).RectangleF = pLayoutRect;
                        }

                        break;
                }

                annotation.Rebuild();
                if (bChangedLocation)
                {
                    annotation.MoveToBoundingBox(annotation.Rect, 0.0f, 0.0f, 1.0f, 1.0f);
                }

                Redline.Core.BatchAnnotationManager.End(pPage.Document);
                return annotation;
            }
            catch
            {
                // Any failure cancels the open batch so the document is not left inside a
                // half-finished batch. The exception then goes on to the caller.
                Redline.Core.BatchAnnotationManager.Cancel(pPage.Document);
                // Re-throws the original exception.
                throw;
            }
        }

        /// <summary>
        /// Attaches a Measure to a markup from the page scale found at the cell's top-left corner.
        /// If there is none, it first gives the page model an X scale of 1 to 1, from the default
        /// base unit to the first foot-and-inch target unit. First throws if no foot-and-inch unit
        /// exists.
        /// </summary>
        private void AddMeasureData(IDocumentModel pDocumentModel, AnnotationMarkup pMarkup, BBRectangleF pLayoutRect)
        {
            var pageModel = pDocumentModel.Pages[pMarkup.Page.Index];
            var scale = pageModel.FindScaleAt(pLayoutRect.TopLeft);

            //If there is no Scale, create an arbitrary one
            if (scale == null)
            {
                var footInchUnit = MeasureUnitHelper.TargetMeasureUnits.First(unit => unit.IsFootAndInch);
                pageModel.XScale = new Scale(1f, MeasureUnitHelper.DefaultBaseUnit, 1f, footInchUnit, false);
                // The scale is looked up again after the X scale is set. If still none is found,
                // the markup gets no measure.
                scale = pageModel.FindScaleAt(pLayoutRect.TopLeft);
            }

            if (scale != null)
            {
                // The X and Y definitions share the scale's precision. Area uses the default area
                // unit.
                var xdef = MeasureParser.MeasureDefinitionFromScale(scale.XScale, scale.Precision);
                var ydef = MeasureParser.MeasureDefinitionFromScale(scale.YScale, scale.Precision);
                var measure = new Measure(pMarkup.Document);
                Measure.PopulateMeasure(measure, xdef, ydef, null, null, MeasureUnitHelper.DefaultAreaUnit);
                measure.Rebuild();
                pMarkup.Measure = measure;
            }
        }

        /// <summary>
        /// Checks the extension of _imageFileName, not the argument passed in. The check ignores
        /// case, and .jpg, .jpeg and .jpe count as JPEG; any other extension means PNG.
        /// </summary>
        private bool IsJpeg(string imageFilePage)
        {
            var ext = Path.GetExtension(_imageFileName).ToLower();
            if (ext == ".jpg" || ext == ".jpeg" || ext == ".jpe")
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only free-text annotations are changed, including the flag, callout and typewriter kinds
        /// cast to AnnotationFreeText. They get the text "Test" and are resized to fit in their own
        /// batch. All other types return unchanged.
        /// </summary>
        private void UpdateAnnotation(Annotation pAnnotation)
        {
            if (pAnnotation is AnnotationFreeText)
            {
                try
                {
                    Redline.Core.BatchAnnotationManager.Begin(pAnnotation.Document, "Bombardment Edit Text");

                    pAnnotation.Edit();
                    ((AnnotationFreeText)pAnnotation).Contents = "Test";
                    ((AnnotationFreeText)pAnnotation).AutosizeTextBox();
                    pAnnotation.Rebuild();

                    Redline.Core.BatchAnnotationManager.End(pAnnotation.Document);
                    ((IRefreshView)Redline.Core).DoViewRefresh(pAnnotation.Document, GraphicsUtil.RefreshFlags.Annotations);
                }
                catch
                {
                    // A failed edit is cancelled, and the exception goes on to the caller.
                    Redline.Core.BatchAnnotationManager.Cancel(pAnnotation.Document);
                    throw;
                }
            }
        }

        /// <summary>
        /// Each value is a distinct power of two, so any mix of tools fits in one value, and
        /// BuildTables tests each with HasFlag. None selects nothing, and BuildTables then falls
        /// back to Rectangle.
        /// </summary>
        [Flags]
        public enum BombFlags
        {
            None = 0,
            Rectangle = 1,
            Circle = 2,
            Line = 4,
            Arrow = 8,
            Polyline = 16,
            Polygon = 32,
            Pen = 64,
            Highlight = 128,
            Cloud = 256,
            TextBox = 512,
            Typewriter = 1024,
            Note = 2048,
            Flag = 4096,
            Callout = 8192,
            Stamp = 16384,
            CloudPlus = 32768,
            Image = 65536,

            //Measurement Tools
            MeasureArea = 131072,
            MeasureLength = 262144,
            MeasurePerimeter = 524288,
            MeasureAngle = 1048576,
            MeasureRadius = 2097152,
            MeasureDiameter = 4194304,
            MeasureCount = 8388608,
        }
        #endregion
    }
}
