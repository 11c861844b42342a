/*
 * Mirrors one node of an optional-content order tree (OCOrder) as an observable layer tree node
 * and keeps its child models in step with the order's children. ResyncModel runs from the
 * constructor and again whenever a parent or configuration resyncs. It compares child keys by
 * position. On a match it recurses into each child; otherwise it rebuilds the list, reusing models
 * by key, creating group or leaf nodes for new keys and disposing models no longer present. It
 * returns whether anything below changed. Add places an optional content group relative to this
 * node through the owning OCConfiguration.
 */
using Mirilix.Core.Utilities.Collections;
using DradeZa.OptionalContent;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using System.Collections.Generic;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers
{
    /// <summary>
    /// Base tree node
    /// </summary>
    public class PDFLayerTreeNodeBase : BasePDFModel, ILayerTreeNodeBase
    {
        /// <summary>
        /// Layers model
        /// </summary>
        protected PDFLayersModel _layersModel;

        /// <summary>
        /// Internal OCOrder
        /// </summary>
        protected OCOrder _ocOrder;

        /// <summary>
        /// Created once on the first resync and then only cleared and refilled, so the instance
        /// returned by Children stays the same across resyncs.
        /// </summary>
        private RangeObservableCollection<ILayerTreeNodeBase> _children;

        /// <summary>
        /// Initializes an instance
        /// </summary>
        /// <param name="pOCOrder"></param>
        /// <param name="pLayersModel"></param>
        public PDFLayerTreeNodeBase(OCOrder pOCOrder, PDFLayersModel pLayersModel)
        {
            _layersModel = pLayersModel;
            // ResyncModel is virtual and is called from this constructor, so an override runs
            // before the derived class's constructor body.
            this.ResyncModel(pOCOrder);
        }

        internal IDocumentModel DocumentModel => _layersModel.DocumentModel;

        internal virtual bool ResyncModel(OCOrder pOCOrder)
        {
            // With a null order the children are left untouched and false is returned, though a
            // change notification is still raised.
            _ocOrder = pOCOrder;

            if (_children == null)
            {
                _children = new RangeObservableCollection<ILayerTreeNodeBase>();
            }

            bool lHasStructureChanged = false;

            if (_ocOrder != null)
            {
                // A null child list counts as zero children; for example, three child models
                // against an order with two children is a structural change.
                lHasStructureChanged = (_ocOrder.Children?.Count ?? 0) != _children.Count;

                if (!lHasStructureChanged)
                {
                    for (int i = 0; i < _children.Count; ++i)
                    {
                        // The assignment inside the condition records the mismatch and stops at
                        // the first differing key; keys [A,B] against [A,C] stop at index 1 with
                        // true.
                        if (lHasStructureChanged = _children[i].Key != _ocOrder.Children[i].Key)
                        {
                            break;
                        }
                    }
                }

                if (!lHasStructureChanged)
                {
                    for (int i = 0; i < _children.Count; ++i)
                    {
                        // Keys match in order, so each child resyncs in place; |= always evaluates
                        // its right side, so every child is visited and any descendant change is
                        // reported.
                        lHasStructureChanged |= (_children[i] as PDFLayerTreeNodeBase).ResyncModel(_ocOrder.Children[i]);
                    }
                }
                else
                {
                    // Indexing the current children by key lets models survive reordering; if two
                    // children share a key, only the last is kept for reuse.
                    Dictionary<string, ILayerTreeNodeBase> lExistingModels = new Dictionary<string, ILayerTreeNodeBase>();
                    foreach (ILayerTreeNodeBase lConfigModel in _children)
                    {
                        lExistingModels[lConfigModel.Key] = lConfigModel;
                    }

                    _children.Clear();

                    if (_ocOrder.Children != null)
                    {
                        foreach (OCOrder lOrder in _ocOrder.Children)
                        {
                            if (!lExistingModels.TryGetValue(lOrder.Key, out ILayerTreeNodeBase lLayerModel))
                            {
                                if (lOrder.OrderType == OCOrder.OrderTypeEnum.Group)
                                {
                                    // Group entries become plain base nodes; every other order
                                    // type becomes a PDFLayerTreeNode.
                                    _children.Add(new PDFLayerTreeNodeBase(lOrder, _layersModel));
                                }
                                else
                                {
                                    _children.Add(new PDFLayerTreeNode(lOrder, _layersModel));
                                }
                            }
                            else
                            {
                                (lLayerModel as PDFLayerTreeNodeBase).ResyncModel(lOrder);

                                // Removing the reused key keeps this model out of the disposal
                                // loop below.
                                lExistingModels.Remove(lOrder.Key);
                                _children.Add(lLayerModel);
                            }
                        }
                    }

                    // Every existing child that was not reused and re-added above is disposed.
                    foreach (string lKey in lExistingModels.Keys)
                    {
                        lExistingModels[lKey].Dispose();
                    }

                    lExistingModels.Clear();
                }
            }

            // A null property name signals that all properties may have changed; it is raised on
            // every resync, even when nothing differs.
            this.NotifyPropertyChanged(null);

            return lHasStructureChanged;
        }

        /// <summary>
        /// Key to identify each specific node
        /// </summary>
        public string Key => _ocOrder.Key;

        /// <summary>
        /// Title of a tree node
        /// </summary>
        public string Title => _ocOrder.Title;

        /// <summary>
        /// All children of a base node
        /// </summary>
        public IReadOnlyList<ILayerTreeNodeBase> Children => _children;

        /// <summary>
        /// Returns false when the group has no order entry in this node's configuration, when the
        /// location is not one of the three handled values, or when any call throws.
        /// </summary>
        internal bool Add(OCGroup pOCGroup, LayerAddAtEnum pLayerAddLocation)
        {
            try
            {
                OCOrder lSibling = _ocOrder.OCConfiguration.FindOrder(pOCGroup);

                if (lSibling == null)
                {
                    return false;
                }

                switch (pLayerAddLocation)
                {
                    case LayerAddAtEnum.Before:
                        // The third argument selects placement before (true) or after (false) this
                        // node's order entry.
                        _ocOrder.OCConfiguration.AddSibling(_ocOrder, lSibling, true, true);
                        return true;
                    case LayerAddAtEnum.After:
                        _ocOrder.OCConfiguration.AddSibling(_ocOrder, lSibling, false, true);
                        return true;
                    case LayerAddAtEnum.AsChild:
                        _ocOrder.OCConfiguration.AddChild(_ocOrder, lSibling, true);
                        return true;
                }
            }
            catch
            {
                return false;
            }

            return false;
        }
    }
}
