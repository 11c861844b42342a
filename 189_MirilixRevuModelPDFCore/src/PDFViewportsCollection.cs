/*
 * Keeps an ordered list of viewport models in step with a PDF page's viewports and exposes that
 * list as an observable IViewportsCollection. OnSourceCollectionChanged takes change notices for
 * the page's viewport list and routes them to the add, remove, move or full-resync helpers. Each
 * helper suspends the inner collection's notifications, edits it under a lock on that collection,
 * then resumes and raises this class's own CollectionChanged and Count notifications.
 * CreateViewport, Move and Remove change the page inside a document transaction, recalculate
 * measurement markups and call ReSyncModel to rebuild the models from the page. Add, Insert and
 * the indexer setter accept only the viewport last looked up by Remove.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mirilix.Core.Graphics;
using Mirilix.Core.Logger;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Collections;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Measurement;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.PDF.Core.DocumentModels;
using Mirilix.Types.Core.Measurements;

namespace Mirilix.Revu.Model.PDF.Core
{
    /// <summary>
    /// PDF implementation for IViewportsCollection
    /// </summary>
    public class PDFViewportsCollection : BasePDFModel, IViewportsCollection
    {

        #region Fields

        /// <summary>
        /// Models in page order, keyed by viewport key. It also serves as the lock object for every
        /// edit in this class.
        /// </summary>
        private readonly RangeObservableCollectionKeyed<IViewportModel> _viewports;
        /// <summary>
        /// The page viewport most recently looked up by Remove. Add, Insert and the indexer setter
        /// compare a model's key against it, and reuse it as their source viewport.
        /// </summary>
        private ViewPort _cachedViewport;
        /// <summary>
        /// True only while CreateViewport runs. During that time AddViewports raises no event, so
        /// CreateViewport's own single Add event is the only one.
        /// </summary>
        private bool _addingViewport;

        #endregion

        internal PDFViewportsCollection(PDFPageModel pPageModel)
        {
            
            PageModel = pPageModel;

            _viewports = new RangeObservableCollectionKeyed<IViewportModel>();
            _cachedViewport = null;
            _addingViewport = false;

            // The collection starts empty here, so AddViewports appends models for all existing
            // page viewports. No handler can be attached yet.
            if (PageModel.Page.ViewPorts.Count > 0)
            {
                AddViewports(0, PageModel.Page.ViewPorts);
            }
        }

        #region Properties

        /// <summary>
        /// Gets the PageModel that will contain the new Viewport
        /// </summary>
        internal PDFPageModel PageModel { get; }

        #endregion

        #region Methods

        /// <summary>
        /// Wraps each source ViewPort in a new PDFViewportModel and inserts the models as a block.
        /// It changes only the model list, not the page.
        /// </summary>
        private void AddViewports(int pStartIndex, IList pViewports)
        {
            List<IViewportModel> newViewports = new List<IViewportModel>(pViewports.Count);
            try
            {
                _viewports.SuspendNotification();
                lock (_viewports)
                {
                    foreach (ViewPort viewport in pViewports)
                    {
                        newViewports.Add(new PDFViewportModel(viewport, PageModel.DocumentModel));
                    }

                    // A negative start index, as NotifyCollectionChangedEventArgs uses for an
                    // unknown position, means append.
                    if (pStartIndex < 0)
                    {
                        pStartIndex = _viewports.Count;
                    }

                    // A start at or past the end appends. For example, with 3 models and a start
                    // of 5, the new models land at 3 and after. The early return still passes
                    // through finally, so the event fires.
                    if (_viewports.Count <= pStartIndex)
                    {
                        _viewports.AddRange(newViewports);
                        return;
                    }

                    // A separate index is advanced per insert, so pStartIndex still points at the
                    // first inserted item when the event is raised.
                    int insertIndex = pStartIndex;
                    // With a start of 1, the models go in at indexes 1, 2 and so on. Each one
                    // pushes the earlier occupants further down.
                    foreach (PDFViewportModel newViewport in newViewports)
                    {
                        _viewports.Insert(insertIndex++, newViewport);
                    }
                }
            }
            finally
            {
                _viewports.ResumeNotification();

                // Nothing is raised when the list was empty or while CreateViewport is adding.
                if (newViewports.Count > 0 && !_addingViewport)
                {
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newViewports, pStartIndex));
                    NotifyPropertyChanged("Count");
                }
            }


        }
        
        /// <summary>
        /// Removes the models that wrap the given page viewports. An empty model list returns at
        /// once with no event.
        /// </summary>
        private void RemoveViewports(IList pViewports)
        {
            if (_viewports.Count == 0)
            {
                return;
            }

            var removedViewports = new List<IViewportModel>(pViewports.Count);
            int removedIndex = 0;
            try
            {
                _viewports.SuspendNotification();
                lock (_viewports)
                {
                    foreach (ViewPort viewport in pViewports)
                    {
                        IViewportModel model = Find(viewport);
                        // The index is taken before that model is removed. Only the last one found
                        // is kept, and only the single-item event reports it.
                        removedIndex = IndexOf(model);
                        removedViewports.Add(model);
                        _viewports.Remove(model);
                    }
                }
            }
            finally
            {
                _viewports.ResumeNotification();

                // One removal reports its index. Several are reported as one Remove event with no
                // index, because the removed items need not be contiguous.
                if (removedViewports.Count == 1)
                {
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedViewports, removedIndex));
                    NotifyPropertyChanged("Count");
                }
                else if (removedViewports.Count > 1)
                {
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Remove, removedViewports));
                    NotifyPropertyChanged("Count");
                }
            }


        }

        /// <summary>
        /// Moves models matched by key to consecutive positions starting at the new index. Keys
        /// with no model are skipped.
        /// </summary>
        private void MoveViewports(IList pViewports, int pNewIndex, int pOldIndex)
        {
            List<IViewportModel> movedViewports = new List<IViewportModel>(pViewports.Count);
            try
            {
                _viewports.SuspendNotification();
                int currentIndex = pNewIndex;
                lock (_viewports)
                {
                    foreach (ViewPort viewport in pViewports)
                    {
                        IViewportModel model = Find(viewport.Key);

                        if (model != null)
                        {
                            movedViewports.Add(model);

                            // The model is reinserted only if it was actually taken out, so a
                            // failed removal cannot duplicate it.
                            if (_viewports.Remove(model))
                            {
                                _viewports.Insert(currentIndex++, model);
                            }
                        }

                    }
                }
            }
            finally
            {
                _viewports.ResumeNotification();
                // This is raised even when no model moved. Count is not notified, because a move
                // leaves it unchanged.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Move, movedViewports, pNewIndex, pOldIndex));
            }
        }
        
        /// <summary>
        /// Finds the existing IViewportModel corresponding to the given IViewport
        /// </summary>
        public IViewportModel Find(ViewPort pViewport)
        {
            // Matches by the == comparison on the wrapped ViewPort, and returns null when no model
            // matches.
            return _viewports?.OfType<PDFViewportModel>().FirstOrDefault(x => x.ViewPort == pViewport);
        }

        /// <summary>
        /// Translates a change notice from the page's viewport list into the matching model update.
        /// </summary>
        internal void OnSourceCollectionChanged(NotifyCollectionChangedEventArgs pArgs)
        {
            switch (pArgs.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    if (pArgs.NewItems.Count > 0)
                    {
                        AddViewports(pArgs.NewStartingIndex, pArgs.NewItems);
                    }
                    break;
                case NotifyCollectionChangedAction.Move:
                    // The new starting index is where the moved models end up. The old index is
                    // passed through only for the event.
                    MoveViewports(pArgs.NewItems, pArgs.NewStartingIndex, pArgs.OldStartingIndex);
                    break;
                case NotifyCollectionChangedAction.Remove:
                    RemoveViewports(pArgs.OldItems);
                    break;
                case NotifyCollectionChangedAction.Reset:
                    // A Reset carries no items, so the whole list is rebuilt from the page.
                    ReSyncModel();
                    break;
                case NotifyCollectionChangedAction.Replace:
                    // Replace is not handled and throws NotSupportedException.
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Brings the model list into line with PageModel.Page.ViewPorts, reusing existing models
        /// by key wherever it can. A Reset event is raised only when the list itself changed.
        /// Models that were only refreshed in place raise nothing here.
        /// </summary>
        internal void ReSyncModel()
        {
            bool changed = false;

            try
            {
                lock (_viewports)
                {
                    List<ViewPort> sourceViewports = PageModel.Page.ViewPorts;
                    // Snapshot of the current models by key, taken before any edit. It lets models
                    // be reused after they have been moved or cleared out of the list.
                    Dictionary<string, IViewportModel> viewportModels = _viewports.ToDictionary();

                    _viewports.SuspendNotification();

                    // With equal counts the list is repaired slot by slot. For example, models
                    // [A,B] against source [B,A]: at i=0 the key A does not match B, so B is
                    // removed (leaving [A]) and reinserted at 0, giving [B,A]. At i=1, A already
                    // matches.
                    if (sourceViewports.Count == _viewports.Count)
                    {
                        // Keys are in the same order, so just update the models
                        for (int i = 0; i < sourceViewports.Count; i++)
                        {
                            IViewportModel viewportModel = _viewports[i];
                            ViewPort sourceViewport = sourceViewports[i];

                            if (viewportModel.Key != sourceViewport.Key)
                            {
                                // Keys are different so update with a new model

                                if (viewportModels.TryGetValue(sourceViewport.Key, out viewportModel))
                                {
                                    // We already have the correct model, so move it to the right index
                                    if (!_viewports.Remove(viewportModel))
                                    {
                                        // If the known model could not be removed, the mismatched
                                        // model at i is dropped instead, so the insert still puts
                                        // the right model at i.
                                        _viewports.RemoveAt(i);
                                    }
                                    _viewports.Insert(i, viewportModel);
                                    changed = true;
                                }
                                else
                                {
                                    // We need create a new model for the index
                                    viewportModel = new PDFViewportModel(sourceViewport, PageModel.DocumentModel);
                                    _viewports.RemoveAt(i);
                                    _viewports.Insert(i, viewportModel);
                                    changed = true;
                                }
                            }

                            (viewportModel as PDFViewportModel)?.ReSyncModel(sourceViewport);
                        }
                    }
                    else
                    {
                        // Something went wrong, clear and reset

                        changed = true;

                        // Different counts trigger a full rebuild in source order. Models whose
                        // key still exists are kept and refreshed, and the rest are created fresh.
                        _viewports.Clear();

                        IViewportModel model = null;

                        foreach (ViewPort sourceViewport in sourceViewports)
                        {
                            if (viewportModels.TryGetValue(sourceViewport.Key, out model))
                            {
                                (model as PDFViewportModel)?.ReSyncModel(sourceViewport);
                            }
                            else
                            {
                                model = new PDFViewportModel(sourceViewport, PageModel.DocumentModel);
                            }
                            _viewports.Add(model);
                        }
                    }

                    viewportModels.Clear();
                } 
            }
            finally
             {
                _viewports.ResumeNotification();

                if (changed)
                {
                    // A Reset event carries no items, so subscribers must reread the whole
                    // collection.
                    CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
                    NotifyPropertyChanged("Count");
                }
            }
        }

        #endregion

        #region IViewportsCollection
        /// <summary>
        /// Returns the Viewport with the given key
        /// </summary>
        public IViewportModel Find(string pKey)
        {
            // The lookup is done by key, under the same lock that the edits use.
            lock (_viewports)
            {
                return _viewports.Find(pKey);
            }
        }

        #region ICollection<IViewportModel> Implementation

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Creates a new Viewport with the given parameters and adds it to the collection
        /// </summary>
        /// <param name="areaUnit">nullable</param>
        /// <param name="volumeUnit">nullable</param>
        public bool CreateViewport(string name, BBRectangleF pdfRectangle, Scale xScale, Scale yScale, APrecision precision, MeasureUnit areaUnit, MeasureUnit volumeUnit)
        {
            // Adds a viewport to the page with the given name, rectangle and scales, and sets up
            // its measure formats. The work runs inside one transaction that is cancelled on any
            // exception. Returns false when the page has no document or when a step throws.
            ViewPort vp = null;
            Page page = PageModel?.Page;
            Document document = page?.Document;
            if (document == null)
            {
                return false;
            }

            try
            {
                _addingViewport = true;

                document.TransactionStart(CoreLoc.Translated.StrApplyScaleToViewport, DocTransRebuildEnum.annot, null);

                // Add new Viewport
                vp = page.AddViewport();
                vp.Name = name;
                // Corners come from the rectangle. For example, X=10, Y=20, Width=100, Height=50
                // gives a lower-left of (10,20) and an upper-right of (110,70).
                vp.LowerLeftCorner = new BBPointF(pdfRectangle.X, pdfRectangle.Y);
                vp.UpperRightCorner = new BBPointF(pdfRectangle.X + pdfRectangle.Width, pdfRectangle.Y + pdfRectangle.Height);

                APrecision scalePrecision = precision;

                // A precision not found in the table that fits the x scale's unit kind is replaced
                // by that table's default. The same checked precision is then used for y.
                if (xScale.TargetUnit.IsFootAndInch && MeasureUnitHelper.PrecisionsFraction.Find(unit => unit.Equals(precision)) == null)
                {
                    scalePrecision = MeasureUnitHelper.DefaultPrecisionFraction;
                }
                else if (!xScale.TargetUnit.IsFootAndInch && MeasureUnitHelper.PrecisionsDecimal.Find(unit => unit.Equals(precision)) == null)
                {
                    scalePrecision = MeasureUnitHelper.DefaultPrecisionDecimal;
                }

                MeasureDefinition xDf = new MeasureDefinition(xScale.BaseUnit, xScale.TargetUnit, xScale.BaseValue.ToString(), xScale.TargetValue.ToString(), scalePrecision);

                MeasureDefinition yDf = null;
                if (yScale != null)
                {
                    yDf = new MeasureDefinition(yScale.BaseUnit, yScale.TargetUnit, yScale.BaseValue.ToString(), yScale.TargetValue.ToString(), scalePrecision);
                }
                else
                {
                    vp.Measure.ClearYFormat();
                }

                // On pages rotated 90 or 270, the y definition is passed in the x position and x
                // in the y position.
                if (yScale != null && (vp.Page.Rotate == 90 || vp.Page.Rotate == 270))
                {
                    Measure.PopulateMeasure(vp.Measure, yDf, xDf, null, areaUnit, volumeUnit);
                }
                else
                {
                    Measure.PopulateMeasure(vp.Measure, xDf, yDf, null, areaUnit, volumeUnit);
                }

                // Rebuild the viewport
                vp.Rebuild();

                // Existing measurement markups on the page are reformatted against the new
                // viewport before the transaction closes.
                RecalculateAnnotations(vp);

                UtilitiesFactory.Worker.GetAnalytics()?.EventTrack(AnalyticsCategory.Measurement, "CreateViewport");

                document.TransactionEnd();

                // The models are rebuilt from the page, and the event reports the last model as
                // the new one, at index Count-1.
                ReSyncModel();

                // Notify any subscribers
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, new List<IViewportModel> { _viewports[_viewports.Count - 1] }, _viewports.Count - 1));
                NotifyPropertyChanged("Count");

                return true;
            }
            catch (Exception bex)
            {
                // The models are resynced before the transaction is cancelled, and the exception
                // is logged rather than rethrown.
                ReSyncModel();
                document.TransactionCancel(true);
                UtilitiesFactory.Worker?.GetLogger()?.Err(bex);
                return false;
            }
            finally
            {
                _addingViewport = false;
            }
        }

        /// <summary>
        /// Reformats and rebuilds every measurement markup on the viewport's page, not only the
        /// ones inside this viewport.
        /// </summary>
        private static void RecalculateAnnotations(ViewPort viewPort)
        {
            foreach (AnnotationMarkup markup in viewPort.Page.Annotations.Markups)
            {
                if (markup.IsMeasure)
                {
                    markup.Edit();
                    markup.ReformatMeasure(false, false);
                    markup.Rebuild();
                }
            }
        }

        /// <summary>
        /// Reorders viewports on the page and in the model list. An unchanged index or a missing
        /// document does nothing.
        /// </summary>
        public void Move(int oldIndex, int newIndex)
        {
            if (oldIndex == newIndex)
            {
                return;
            }

            Page page = PageModel?.Page;
            Document document = page?.Document;
            if (document == null)
            {
                return;
            }

            try
            {
                // Allows viewport measure annotations to be recalculated
                document.TransactionStart(CoreLoc.Translated.StrMove + CoreLoc.Translated.StrViewport, DocTransRebuildEnum.annot, null);

                // Moves the Viewport in the page
                bool moved = page.MoveViewport(oldIndex, newIndex);

                // Update our model
                ReSyncModel();

                // The page's markups are reprocessed once per viewport on the page.
                foreach (ViewPort vp in page.ViewPorts)
                {
                    RecalculateAnnotations(vp);
                }

                // End the transaction
                if (moved)
                {
                    // The transaction is kept only if the page reports a move. Otherwise the page
                    // changes are cancelled, although the models were already resynced.
                    document.TransactionEnd();
                }
                else
                {
                    document.TransactionCancel(true);
                }

            }
            catch (Exception)
            {
                // Unlike Remove and CreateViewport, Move resyncs and cancels, then rethrows.
                ReSyncModel();
                document.TransactionCancel(true);
                throw;
            }
        }

        /// <summary>
        /// Deletes the page viewport whose key matches the model, inside a transaction. Returns the
        /// page's deletion result, or false on a null model or an exception.
        /// </summary>
        public bool Remove(IViewportModel param)
        {
            IViewportModel model = param as IViewportModel;

            if (model == null)
            {
                return false;
            }

            Page page = PageModel.Page;
            Document document = page.Document;

            try
            {
                // Allows viewport measure annotations to be recalculated
                document.TransactionStart(CoreLoc.Translated.StrRemove + CoreLoc.Translated.StrViewport, DocTransRebuildEnum.annot, null);

                // Stores reference to the viewport being removed for future invalidation
                _cachedViewport = page.ViewPorts.Find(obj => obj.Key == model?.Key);

                // Removes the Viewport from the collection
                bool deleted = page.DeleteViewport(_cachedViewport);

                // Update our model
                ReSyncModel();

                // End the transaction
                document.TransactionEnd();

                return deleted;
            }
            catch (Exception bex)
            {
                ReSyncModel();
                document.TransactionCancel(true);
                UtilitiesFactory.Worker?.GetLogger()?.Err(bex);
                return false;
            }
        }

        /// <summary>
        /// Each pass deletes from the page the viewport keyed like the current first model, with no
        /// transaction. ReSyncModel then rebuilds the models from what remains on the page.
        /// </summary>
        public void Clear()
        {
            Page page = PageModel.Page;
            while (_viewports.Count > 0)
            {
                IViewportModel viewport = _viewports[0];
                page.DeleteViewport(page.ViewPorts.Find(obj => obj.Key == viewport?.Key));
            }
            ReSyncModel();
        }
        #endregion

        #region IList<IViewportModel> Implementation

        public IViewportModel this[int index]
        {
            get
            {
                lock (_viewports)
                {
                    return _viewports[index];
                }
            }

            set
            {
                // Only a model whose key matches the viewport last looked up by Remove is accepted
                // here.
                if (value == null || value.Key == null || value?.Key != _cachedViewport?.Key)
                {
                    throw new ArgumentException("Must add new Viewport using the CreateViewport factory method");
                }

                // The viewport is captured first, because the Remove call below overwrites the
                // cached viewport with the one being replaced.
                ViewPort newViewport = _cachedViewport;
                Remove(this[index]);
                // The page viewport at the index is deleted, and a model for the cached viewport
                // goes into the model list at the same index. Only the model list gains it.
                AddViewports(index, new List<ViewPort> { newViewport });
            }
        }

        public int Count => _viewports.Count;

        /// <summary>
        /// Read-only exactly when the document model is not editable.
        /// </summary>
        public bool IsReadOnly => !(PageModel.DocumentModel.IsEditable);

        public bool Contains(IViewportModel model)
        {
            if (model == null)
                return false;

            return _viewports.Contains(model);
        }

        public int IndexOf(IViewportModel pViewportModel)
        {
            return _viewports.IndexOf(pViewportModel);
        }

        public IEnumerator<IViewportModel> GetEnumerator()
        {
            return _viewports.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _viewports.GetEnumerator();
        }

        /// <summary>
        /// Appends the given Viewport to the collection
        /// </summary>
        public void Add(IViewportModel model)
        {
            // Accepts only the model of the viewport last found by Remove, and appends a fresh
            // model for it to the model list. The page is not changed.
            if (model == null || model.Key != _cachedViewport?.Key)
            {
                throw new ArgumentException("Must add new Viewport using the CreateViewport factory method");
            }

            int idx = Count;
            AddViewports(idx, new List<ViewPort> { _cachedViewport });
        }

        /// <summary>
        /// Inserts the given Viewport in the collection at the given index
        /// </summary>
        public void Insert(int index, IViewportModel model)
        {
            if (model == null || model.Key != _cachedViewport?.Key)
            {
                throw new ArgumentException("Must add new Viewport using the CreateViewport factory method");
            }

            // Like Add, but the model goes in at the index. A negative or past-the-end index
            // appends.
            AddViewports(index, new List<ViewPort> { _cachedViewport });
        }

        public void RemoveAt(int index)
        {
            // The indexer read throws for an out-of-range index before anything is removed.
            Remove(this[index]);
        }

        /// <summary>
        /// Copies every model from _viewports into the array, beginning at array index start.
        /// </summary>
        public void CopyTo(IViewportModel[] array, int start)
        {
            // The array must have room for Count items from the start index, or the array indexer
            // throws.
            for (int i = 0; i < _viewports.Count; i++)
            {
                array[start + i] = _viewports[i];
            }
        }


        #endregion
        #endregion

    }
}
