/*
 * Wraps one optional-content order node of a PDF document as a bindable layer model, and builds a
 * tree of such models that mirrors the order's children, all sharing one LayerDescriptor. Property
 * setters write straight through to the underlying order or group and raise PropertyChanged. The
 * add, reorder, rename and delete methods wrap their document changes in a transaction opened and
 * closed on the passed document. These methods update both the model's Children list and the
 * document's configuration, so the two stay aligned only while edits go through them. DeleteLayer
 * also reports page-by-page progress through CurrentProgress.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using Mirilix.Core.Framework;
using DradeZa;
using DradeZa.Dependencies;
using Mirilix.Core.Framework.DocumentView;
using DradeZa.Actions;

using RefresDocAction = System.Action;
using Mirilix.Core.Application.ViewModels.Studio;
using System.Runtime.CompilerServices;

using Newtonsoft.Json;
using IdentityModel;
using Mirilix.Core.Application.ViewModels;
using DradeZa.Util;
using Mirilix.Core.Application.Annotations;
using Mirilix.Core.Application.Properties;
using DradeZa.Annotations;
using Mirilix.Core.Graphics;
using DradeZa.OptionalContent;

namespace Mirilix.Core.Application
{
    /// <summary>
    /// Carries the document refresh callback and documents collection; the same instance is handed
    /// down to every model in a tree, including ones added later through AddNewChild and
    /// AddNewSiblings.
    /// </summary>
    public class LayerDescriptor
    {
        /// <summary>
        /// May be null; RefreshDocument checks it before calling.
        /// </summary>
        public RefresDocAction RefreshDocument { get; set; }
        public Documents Documents { get; set; }
    }

    public class LayerModel : ILayerModel, INotifyPropertyChanged
    {
        #region Properties
        /// <summary>
        /// Set to true at the start of each DeleteLayer run, and read again before the catalog
        /// entries are deleted and the transaction is ended.
        /// </summary>
        public bool DeleteSuccess { get; set; }
        /// <summary>
        /// The wrapped order node; every property and edit below reads or writes through it.
        /// </summary>
        public OCOrder Layer { get; private set; }
        public LayerDescriptor Descriptor { get; private set; }
        /// <summary>
        /// Models for the order's children, built once in the constructor; later document changes
        /// show up here only through this class's own edit methods.
        /// </summary>
        public List<ILayerModel> Children { get; private set; }
        /// <summary>
        /// Reads false when the order has no group. Setting it switches the group's state,
        /// refreshes the document and notifies, then pushes the same value to every child, so an
        /// order without a group still cascades the value to its descendants.
        /// </summary>
        public bool Visible
        {
            get
            {
                return (Layer.OCGroup != null) && Layer.OCGroup.On;
            }
            set
            {
                if (Layer.OCGroup != null)
                {
                    Layer.OCGroup.OCProperties.SetOCGroupState(Layer.OCGroup, value);
                    RefreshDocument();
                    NotifyPropertyChanged();
                }

                foreach (ILayerModel child in Children)
                {
                    child.Visible = value;
                }
            }
        }

        /// <summary>
        /// The setter writes straight to the order, without the unchanged or blank checks that
        /// RenameLayer applies.
        /// </summary>
        public string Title
        {
            get
            {
                return Layer.Title;
            }
            set
            {
                Layer.SetTitle(value);
                NotifyPropertyChanged();
            }
        }

        /// <summary>
        /// Progress fraction for DeleteLayer, rising from 0 toward 1 as pages are processed.
        /// </summary>
        private double _currentProgress = 0;
        public double CurrentProgress
        {
            get
            {
                return _currentProgress;
            }
            set
            {
                _currentProgress = value;
                NotifyPropertyChanged();
            }
        }
        #endregion

        #region Constructors
        /// <summary>
        /// Wraps an existing order and recursively wraps its children, depth first, with the same
        /// descriptor; an order whose Children is null gets an empty list.
        /// </summary>
        public LayerModel(OCOrder pLayer, LayerDescriptor pDescriptor)
        {
            Descriptor = pDescriptor;
            Layer = pLayer;

            Children = new List<ILayerModel>();

            if (Layer.Children != null)
            {
                foreach (OCOrder child in Layer.Children)
                {
                    Children.Add(new LayerModel(child, pDescriptor));
                }
            }
        }

        /// <summary>
        /// Creates a new group titled pTitleLabel in the document, looks up the order the active
        /// configuration holds for that group, and wraps that order as the other constructor does.
        /// </summary>
        public LayerModel(string pTitleLabel, Document pDocument, LayerDescriptor pDescriptor)
        {
            OCGroup NewLayer = CreateNewLayer(pTitleLabel, false, pDocument);
            OCOrder NewOrder = pDocument.DocCatalog.OCProperties.ActiveConfiguration.FindOrder(NewLayer);

            Descriptor = pDescriptor;
            Layer = NewOrder;

            Children = new List<ILayerModel>();

            if (Layer.Children != null)
            {
                foreach (OCOrder child in Layer.Children)
                {
                    Children.Add(new LayerModel(child, pDescriptor));
                }
            }
        }
        #endregion

        #region CRUD Operations
        /// <summary>
        /// Places pDragged in this model's Children and, inside one transaction, makes its order a
        /// sibling of pTarget's order, before or after it per pBefore. Both models must be
        /// LayerModel instances, since their orders are taken by cast.
        /// </summary>
        public void RearrangeSiblings(ILayerModel pTarget, ILayerModel pDragged, Document pDoc, bool pBefore, int pIndex)
        {
            try
            {
                pDoc.TransactionStart(Resources.StrReorderLayers);
                
                // An index at or past the end appends: with 3 children, pIndex 5 appends as the
                // fourth, while pIndex 1 inserts at position 1 and shifts the rest down.
                if (pIndex >= Children.Count)
                {
                    Children.Add(pDragged);
                }
                else
                {
                    Children.Insert(pIndex, pDragged);
                }

                Layer.OCConfiguration.AddSibling((pTarget as LayerModel).Layer, (pDragged as LayerModel).Layer, pBefore, true);
            }
            finally
            {
                // Ending in finally closes the transaction whether or not AddSibling throws.
                pDoc.TransactionEnd();
            }
        }

        /// <summary>
        /// Appends pDragged to Children and moves its order under pTarget's order in the
        /// configuration, both within one transaction.
        /// </summary>
        public void ReorderChildren(ILayerModel pTarget, ILayerModel pDragged, Document pDoc)
        {
            try
            {
                pDoc.TransactionStart(Resources.StrReorderLayers);

                Children.Add(pDragged);
                Layer.OCConfiguration.AddChild((pTarget as LayerModel).Layer, (pDragged as LayerModel).Layer, true);
            }
            finally
            {
                pDoc.TransactionEnd();
            }
        }

        /// <summary>
        /// Building the new model also creates its group in the document; the model is appended to
        /// Children and its order is added as a child of this layer's own order.
        /// </summary>
        public void AddNewChild(Document pDoc, string pTitleLabel)
        {
            try
            {
                pDoc.TransactionStart(Resources.StrAddLayer);

                LayerModel disposable = new LayerModel(pTitleLabel, pDoc, Descriptor);
                Children.Add(disposable);
                Layer.OCConfiguration.AddChild(Layer, disposable.Layer, true);
            }
            finally
            {
                pDoc.TransactionEnd();
            }
        }

        /// <summary>
        /// Like AddNewChild, but the new order becomes a sibling of pTarget's order, and the model
        /// goes into Children with the same append-or-insert rule as RearrangeSiblings.
        /// </summary>
        public void AddNewSiblings(ILayerModel pTarget, Document pDoc, bool pBefore, int pIndex, string pTitleLabel)
        {
            try
            {
                pDoc.TransactionStart(Resources.StrAddLayer);

                LayerModel disposable = new LayerModel(pTitleLabel, pDoc, Descriptor);

                if (pIndex >= Children.Count)
                {
                    Children.Add(disposable);
                }
                else
                {
                    Children.Insert(pIndex, disposable);
                }

                Layer.OCConfiguration.AddSibling((pTarget as LayerModel).Layer, disposable.Layer, pBefore, true);
            }
            finally
            {
                pDoc.TransactionEnd();
            }
        }

        /// <summary>
        /// Gets a new OCGroup (Layer)
        /// </summary>
        private OCGroup CreateNewLayer(string pLayerTitle, bool pLookupExisting, Document pDocument)
        {
            OCGroup layer = null;

            // Returns null when the document or its catalog is missing, or when creation throws;
            // in that case the error is reported and the transaction is cancelled.
            if (pDocument != null && pDocument.DocCatalog != null)
            {
                try
                {
                    pDocument.TransactionStart(Resources.StrNewLayer);
                    pDocument.DocCatalog.CreateOCProperties();
                    layer = pDocument.DocCatalog.OCProperties.CreateOCGroup(pLayerTitle, true, true, false, pLookupExisting);
                    pDocument.TransactionEnd();
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    pDocument.TransactionCancel(true);
                }
            }
            return layer;
        }

        /// <summary>
        /// Deletes the selected child's layer: gathers its orders, collects the groups of the
        /// normal ones, removes their content from every page, then removes the groups from the
        /// catalog. pSelectedChild must be a LayerModel.
        /// </summary>
        public void DeleteLayer(ILayerModel pSelectedChild, bool pDeleteAnnotations, bool pDeleteContent, int pIndex)
        {
            CurrentProgress = 0;

            // A set, so an order returned more than once is handled once.
            HashSet<OCOrder> ocsToDelete = new HashSet<OCOrder>();

            OCOrder layer = (pSelectedChild as LayerModel).Layer;

            if (layer != null)
            {
                ocsToDelete.UnionWith(layer.GetOCOrders());
            }

            // Nothing to delete, so the child stays in Children and progress stays at 0.
            if (ocsToDelete == null || ocsToDelete.Count == 0)
            {
                return;
            }

            Document doc = null;
            try
            {
                DeleteSuccess = true;
                // A sorted copy, so the owning document is read from the first order as the
                // orders' own comparison ranks them.
                List<OCOrder> sortedList = new List<OCOrder>(ocsToDelete);
                sortedList.Sort();

                doc = sortedList.ElementAt(0).OCConfiguration.OCProperties.Document;

                // Each page adds an equal share to progress: with 4 pages each adds 0.25, ending
                // at 1.
                float pagePercent = 1f / doc.DocCatalog.Pages.Count;

                if (!DeleteSuccess)
                {
                    return;
                }

                HashSet<OCGroup> useCount = new HashSet<OCGroup>();
                HashSet<OCOrder> orderCount = new HashSet<OCOrder>();

                foreach (OCOrder ocOrder in sortedList)
                {
                    if (ocOrder == null)
                    {
                        continue;
                    }

                    switch (ocOrder.OrderType)
                    {
                        // Each normal order contributes its group once; an order without a group
                        // adds nothing.
                        case OCOrder.OrderTypeEnum.Normal:
                            if (ocOrder.OCGroup != null)
                            {
                                if (!useCount.Contains(ocOrder.OCGroup))
                                {
                                    useCount.Add(ocOrder.OCGroup);
                                }
                            }
                            break;

                        case OCOrder.OrderTypeEnum.Group:
                            if (!sortedList.Contains(ocOrder))
                            {
                                orderCount.Add(ocOrder);
                            }
                            break;
                    }
                }

                //begin transaction
                doc.TransactionStart(Resources.StrDeleteLayer);

                // Page content is cleared for the collected groups, with the annotation and
                // content flags passed through, before the groups themselves are deleted from the
                // catalog.
                foreach (Page page in doc.DocCatalog.Pages)
                {
                    if (useCount.Count > 0)
                    {
                        page.LayerDeleteContent(useCount, pDeleteAnnotations, pDeleteContent, false, pIndex);
                    }

                    CurrentProgress += pagePercent;
                }

                if (DeleteSuccess)
                {
                    if (useCount.Count > 0)
                    {
                        doc.DocCatalog.OptionalContentDelete(useCount);
                    }

                    if (orderCount.Count > 0)
                    {
                        doc.DocCatalog.OptionalContentDelete(orderCount);
                    }

                    doc.TransactionEnd();
                }
            }
            catch (Exception ex)
            {
                // Errors are reported and swallowed, so the caller gets no exception.
                PDFUtil.Report.Err(ex);

                return;
            }
            finally
            {
                // Runs on every path through the try, including errors, so the child leaves
                // Children even when deletion failed.
                Children.Remove(pSelectedChild);
            }
        }
        #endregion

        #region Static
        /// <summary>
        /// Assigns every active annotation of the document context to pGroup as one batch; does
        /// nothing for a null context or an empty selection.
        /// </summary>
        public static void AddMarkupToLayer(IBatchAnnotationManager pManager, IDocumentContextCore pDocContext, OCGroup pGroup)
        {
            if (pDocContext != null)
            {
                List<Annotation> activeAnnotations = pDocContext.ActiveAnnotations;
                if (activeAnnotations != null && activeAnnotations.Count > 0)
                {
                    bool good = true;
                    try
                    {
                        pManager.Begin(pDocContext.Document, Resources.StrSetMarkupLayer);
                        foreach (Annotation annot in activeAnnotations)
                        {
                            annot.SetOptionalContentGroup(pGroup);
                        }
                        
                    }
                    catch (Exception ex)
                    {
                        PDFUtil.Report.Err(ex);
                        good = false;

                    }
                    finally
                    {
                        // End is called only when no annotation threw; otherwise the batch is
                        // cancelled instead.
                        if (good)
                        {
                            pManager.End(pDocContext.Document);
                        }
                        else
                        {
                            pManager.Cancel(pDocContext.Document);
                        }
                    }
                }
            }
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Ignores an unchanged or blank title. A normal order is renamed through its group, which
        /// is then rebuilt; a group order gets the title set on itself and its configuration
        /// rebuilt.
        /// </summary>
        public void RenameLayer(Document pDocument, string pNewTitle)
        {
            if (pNewTitle != Title && !string.IsNullOrWhiteSpace(pNewTitle))
            {
                try
                {
                    switch (Layer.OrderType)
                    {
                        case OCOrder.OrderTypeEnum.Normal:
                            {
                                OCGroup group = Layer.OCGroup;
                                if (group != null)
                                {
                                    pDocument.TransactionStart(Resources.StrRenameLayer);
                                    group.Name = pNewTitle;
                                    group.Rebuild();
                                }
                            }
                            break;

                        case OCOrder.OrderTypeEnum.Group:
                            pDocument.TransactionStart(Resources.StrRenameLayer);
                            Layer.SetTitle(pNewTitle);
                            Layer.OCConfiguration.Rebuild();
                            break;
                    }
                }
                finally
                {
                    pDocument.TransactionEnd();
                }
            }
        }



        /// <summary>
        /// Does nothing when no refresh callback is set.
        /// </summary>
        public void RefreshDocument()
        {
            if (Descriptor.RefreshDocument != null)
            {
                Descriptor.RefreshDocument();
            }
        }
        #endregion

        #region Interface
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// CallerMemberName fills in the caller's name, so the Title setter raises PropertyChanged
        /// for "Title".
        /// </summary>
        public void NotifyPropertyChanged([CallerMemberName]string property = "")
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(property));
            }
        }
        #endregion
    }
}
