/*
 * Copies the markups selected on the active page onto every other page in a chosen range, keeping
 * their position relative to each page's crop box. The constructor builds the page range picker
 * and a progress dialog, and OK runs the copy inside that dialog's progress task. The task
 * measures the selection's bounding box in the start page's unrotated crop-box coordinates, then
 * maps that offset into each destination page's rotation before pasting. When the selection holds
 * count measurements or legends, a filtered copy is built for each page instead of reusing one
 * shared copy. All pasting happens between one batch Begin and one End, or one Cancel if the user
 * stops.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Framework;
using Mirilix.Core.Framework.DocumentView;
using Mirilix.Core.Graphics;
using Mirilix.Core.Localization;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Legend;
using Mirilix.Types.Core.Enums;
using Mirilix.Windows.DMS;
using Mirilix.Windows.Support.Annotations;
using Mirilix.Windows.Tabs;
using Mirilix.Windows.Tabs.ToolChest;
using Mirilix.Windows.View;
using Mirilix.Windows.View.Input;
using Mirilix.Revu.ViewModel.Core;

namespace Mirilix.Windows.Dialogs.PagesManagement
{
    /// <summary>
    /// The markups on the active page are the source, and the pages in CurrentPageRangeViewModel
    /// are the targets.
    /// </summary>
    public class DialogApplyToPagesViewModel : WindowViewModel
    {
        /// <summary>
        /// Opens and closes the batch that wraps all pastes, so they are committed or rolled back
        /// together.
        /// </summary>
        private readonly BatchAnnotationManager _manager;
        private readonly DocumentContext _context;
        private readonly DockTabToolChest _tabToolChest;
        private readonly DialogProgressViewModel _dialogProgress;
        /// <summary>
        /// Progress step per destination page, set in OnOkExecute before the task runs.
        /// </summary>
        private double _factor;
        /// <summary>
        /// Destination pages pasted so far; multiplied by _factor to give progress.
        /// </summary>
        private int _counter;

        public DialogApplyToPagesViewModel(BatchAnnotationManager pManager, DocumentContext pDocumentContext, IWinDMSManager pDmsManager, DockTabToolChest pDockTabToolChest)
        {
            _manager = pManager;
            _context = pDocumentContext;
            _tabToolChest = pDockTabToolChest;

            PageRangeFlags mask = (PageRangeFlags)13 | RangeGroups.EvenOddOrientation;
            // The picker starts from the active page and the current page selection. The mask
            // combines a fixed set of flags with the even/odd/orientation group.
            CurrentPageRangeViewModel = new PageRangeViewModel(true, _context.Document, _context.ActivePageIndex, _context.GetSelectedPages(true), mask, pDmsManager);
            // This dialog only changes the open document, so the range picker does not ask to
            // save.
            CurrentPageRangeViewModel.RequiresSave = false;

            // The progress dialog is created once here, and its process event is what actually
            // performs the copy.
            _dialogProgress = new DialogProgressViewModel(CoreLoc.Translated.StrApplyMarkupsToPages, true, 0, 100);
            _dialogProgress.OnProgressProcess += OnProgressProcess;
        }

        public override string Title
        {
            get { return CoreLoc.Translated.StrApplyToPages; }
        }

        public PageRangeViewModel CurrentPageRangeViewModel { get; private set; }

        protected override void OnOkExecute(object arg)
        {
            var pagesList = CurrentPageRangeViewModel.GetPagesList();
            // The start page is skipped during the copy, so it is left out of the count. Example:
            // pages {0,1,2,3} with page 1 active give count 3, and progress then goes 1/3, 2/3, 1.
            var count = pagesList.Contains(_context.ActivePageIndex) ? pagesList.Count - 1 : pagesList.Count;
            _factor = 1.0 / count;
            _counter = 0;

            _dialogProgress.Message = CoreLoc.Translated.StrApplyingMarkups;
            // Blocks while OnProgressProcess runs. The handler is then detached so that a later
            // run of this dialog cannot fire it again.
            _dialogProgress.RunProgressTask(false);
            _dialogProgress.OnProgressProcess -= OnProgressProcess;
            base.OnOkExecute(arg);
        }

        /// <summary>
        /// Runs inside the progress task and does the paste for every page in the range.
        /// </summary>
        private void OnProgressProcess(DialogProgressViewModel pDialogProgress)
        {
            var pagesList = CurrentPageRangeViewModel.GetPagesList();
            var startPage = _context.ActivePage;
            var doc = _context.Document;

            // Takes a snapshot of the active annotations so that pasting onto other pages cannot
            // change the source set while it is being read.
            var annotList = _context.ActiveAnnotations.ToList();
            try
            {
                // Everything after Begin sits in the try, so the finally always closes the batch,
                // even after an early return on cancel.
                _manager.Begin(doc, CoreLoc.Translated.StrApplyMarkupsToAllPages, true);

                //Get location of the bounding box
                var selectedItemBBox = Annotation.FindBoundingBoxControlPoints(annotList, null, false);

                var crop = startPage.CropBox;
                BBPointF cropOffset;
                // Converts the selection's bounding box into an offset from the start page's crop
                // box in unrotated page space. For rotation 0 with the box at (150,200) and the
                // crop at (50,20), the offset is (100,180). Rotations that are not multiples of 90
                // fall to the rotation-0 case.
                switch (startPage.Rotate % 360)
                {
                    case 0:
                    default:
                        //Rotate 0
                        // Normalize to page CropBox
                        cropOffset = new BBPointF(selectedItemBBox.Location.X - crop.X, selectedItemBBox.Location.Y - crop.Y);
                        break;
                    case 90:
                        //Rotate 90
                        // Convert to Page Coordinate System
                        cropOffset = new BBPointF(selectedItemBBox.Y, startPage.Height - selectedItemBBox.X - selectedItemBBox.Width);
                        // Normalize to page CropBox
                        cropOffset = new BBPointF(cropOffset.X - crop.Y, cropOffset.Y + crop.X);
                        break;
                    case 180:
                        //Rotate 180
                        cropOffset = new BBPointF(startPage.Width - selectedItemBBox.X - selectedItemBBox.Width, startPage.Height - selectedItemBBox.Y - selectedItemBBox.Height);
                        // Normalize to page CropBox
                        cropOffset = new BBPointF(cropOffset.X + crop.X, cropOffset.Y + crop.Y);
                        break;
                    case 270:
                        //Rotate 270
                        // Convert to Page Coordinate System
                        cropOffset = new BBPointF(startPage.Width - selectedItemBBox.Y - selectedItemBBox.Height, selectedItemBBox.X);
                        // Normalize to page CropBox
                        cropOffset = new BBPointF(cropOffset.X + crop.Y, cropOffset.Y - crop.X);
                        break;
                }

                //determine for this set of annotations whether it is possible for there to be markup conflicts with special markups
                var possibleMarkupConflict = annotList.Where(a => PotentialPageMarkupConflict(a, annotList)).Count() > 0;

                //create the copy event based on all of the src markup
                var copyItem = new BBCopyItem();
                foreach (var annot in annotList)
                {
                    copyItem.AddItem(annot, selectedItemBBox);
                }
                copyItem.SortAnnotations();
                copyItem.StoreGlobalResources();

                var pageEnumerator = new PageEnumerator(doc, pagesList);
                foreach (var page in pageEnumerator)
                {
                    // Checked before each page, so a cancel stops at a page boundary, and the
                    // finally then rolls back the whole batch.
                    if (_dialogProgress.UserCanceled)
                    {
                        return;
                    }
                    // The source page already holds the markups, so they are not pasted onto it
                    // again.
                    if (page == startPage)
                    {
                        continue;
                    }

                    BBPointF location;
                    // Maps the start-page offset into the destination page's rotation. For
                    // rotation 0, Y moves by the height difference: offset Y 100 with start height
                    // 792 and page height 1224 gives 100 + 432 = 532.
                    switch (page.Rotate % 360)
                    {
                        case 0:
                        default:
                            //Rotate 0
                            location = new BBPointF(cropOffset.X, cropOffset.Y + (page.Height - startPage.Height));
                            break;
                        case 90:
                            //Rotate 90
                            location = new BBPointF(startPage.Height - cropOffset.Y, cropOffset.X);
                            break;
                        case 180:
                            //Rotate 180
                            location = new BBPointF(startPage.Width - cropOffset.X + (page.Width - startPage.Width), startPage.Height - cropOffset.Y);
                            break;
                        case 270:
                            //Rotate 270
                            location = new BBPointF(cropOffset.Y + (page.Height - startPage.Height), page.Width - cropOffset.X);
                            break;
                    }

                    // Moves the location from page space into the page's own offset frame before
                    // pasting.
                    location = page.AddPageOffset(location);

                    //restrict the set of markup so that any special markups are either copied to pages in range containing associated markups or offered to be removed if no such pages exist within veiwer page range
                    List<Annotation> newList;
                    if (possibleMarkupConflict)
                    {
                        // A fresh copy is built for each page, holding only the markups
                        // IsAllowedOnPage accepts for it, so legends and counts go only where they
                        // fit.
                        var markupCopyItem = new BBCopyItem();
                        foreach (var annot in annotList.Where(a => IsAllowedOnPage(page, a, annotList)))
                        {
                            markupCopyItem.AddItem(annot, selectedItemBBox);
                        }
                        markupCopyItem.SortAnnotations();
                        markupCopyItem.StoreGlobalResources();
                        markupCopyItem.PasteItem(page, _context, location, false, true, out newList);
                    }
                    else
                    {
                        copyItem.PasteItem(page, _context, location, false, true, out newList);
                    }

                    // Pasting creates temporary group and reply links, and this turns them into
                    // the final structure for the new copies.
                    AnnotationMarkup.ResolveTempGroupAndReplyStructure(newList);

                    pDialogProgress.Progress = _factor * ++_counter;
                }
            }
            finally
            {
                // Cancel undoes every page already pasted in this batch; End commits them all.
                if (_dialogProgress.UserCanceled)
                {
                    _manager.Cancel(doc);
                }
                else
                {
                    _manager.End(doc);
                }
            }
        }

        /// <summary>
        /// return true of there is a chance that the passed in markup might conflict with other special markup
        /// </summary>
        /// <param name="pTestAnnotation"></param>
        /// <param name="pCopyAnnotList"></param>
        /// <returns></returns>
        private bool PotentialPageMarkupConflict(Annotation pTestAnnotation, IEnumerable<Annotation> pCopyAnnotList)
        {
            if (pTestAnnotation is AnnotationMeasureCount)
            {
                return true;
            }

            MarkupLegend copyLegend = MarkupLegend.GetAsMarkupLegend(pTestAnnotation);
            if (copyLegend != null)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// return true if the markup should be allowed on the new page
        /// if there is a conflict the user will be prompted
        /// </summary>
        private bool IsAllowedOnPage(Page page, Annotation testAnnotation, IEnumerable<Annotation> copyAnnotList)
        {
            //don't add measure count to pages without measurements
            if(testAnnotation is AnnotationMeasureCount)
            {
                return false;
            }

            MarkupLegend copyLegend = MarkupLegend.GetAsMarkupLegend(testAnnotation);
            if (copyLegend != null)
            {
                //if there is already a legend with the same name on the destination page do not paste
                if (page.Annotations.AnnotationsWithRemote.Any(a =>
                {
                    var legend = MarkupLegend.GetAsMarkupLegend(a);
                    return legend != null && legend.NameID == copyLegend.NameID;
                }))
                {
                    return false;
                }

                //check if source and destination pages contain marked up items associated with the copied legend
                //markup items
                var destMarkupItems = MarkupLegend.GetPageRange(page, copyLegend.PageRangeType, copyLegend.CustomPageRange)
                                        .Select(index => page.Document.DocCatalog.Pages[index])
                                        .SelectMany(p => p.Annotations.AnnotationsWithRemote.OfType<AnnotationMarkup>());

                var destKeys = copyLegend.GetKeysFromMarkups(destMarkupItems);

                //get whether there are both src and destination legend markup items
                var useSrcMarkupItems = destKeys.Any(k => copyLegend.ContainsKey(k));

                //toolset items
                var useSrcToolsetItems = copyLegend.GetKeysFromMarkups(copyAnnotList.OfType<AnnotationMarkup>()).Any(k => copyLegend.ContainsKey(k));

                // Builds a key from each tool-chest item in the views whose Title is one of the
                // legend's bound toolset names. The query is lazy and is evaluated again inside
                // the next check.
                var toolsetKeys = _tabToolChest.ToolChestViews
                                               .Where(tcv => copyLegend.BoundToolsetNames.Contains(tcv.Title)).SelectMany(tcv => tcv.Rows)
                                               .SelectMany(row => row.Items)
                                               .Select(item => new LegendKey(copyLegend, AnnotationMarkup.BuildGroupMarkupTree(item.Annotations)));

                // True when a markup in the destination range matches a key from a bound toolset
                // item.
                var useDestMarkupItems = destKeys.Any(k => toolsetKeys.Contains(k));

                if (!useSrcMarkupItems && !useSrcToolsetItems && !useDestMarkupItems)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Lists Page objects from a document, either all pages in catalog order or only the listed
        /// indexes in list order, with repeated indexes yielded again.
        /// </summary>
        private class PageEnumerator : IEnumerable<Page>
        {
            public PageEnumerator(Document pDoc)
            {
                m_oDoc = pDoc;
                m_oSelectedPages = null;
            }

            public PageEnumerator(Document pDoc, List<int> pSelectedPages)
            {
                m_oDoc = pDoc;
                m_oSelectedPages = pSelectedPages;
            }

            public IEnumerator<Page> GetEnumerator()
            {
                if (m_oSelectedPages == null)
                {
                    foreach(Page page in m_oDoc.DocCatalog.Pages)
                    {
                        yield return page;
                    }
                }
                else
                {
                    foreach(int page in m_oSelectedPages)
                    {
                        yield return m_oDoc.DocCatalog.Pages[page];
                    }
                }
            }

            /// <summary>
            /// The non-generic enumerator repeats the generic logic, so a foreach over either
            /// interface gives the same pages.
            /// </summary>
            System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
            {
                if (m_oSelectedPages == null)
                {
                    foreach(Page page in m_oDoc.DocCatalog.Pages)
                    {
                        yield return page;
                    }
                }
                else
                {
                    foreach(int page in m_oSelectedPages)
                    {
                        yield return m_oDoc.DocCatalog.Pages[page];
                    }
                }
            }

            #region Members
            private Document m_oDoc;
            /// <summary>
            /// A null list means every page in the document.
            /// </summary>
            private List<int> m_oSelectedPages;
            #endregion

        }
    }
}
