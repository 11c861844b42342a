/*
 * Presents the spaces of the active document as a tree of page nodes with their space nodes, and
 * mirrors the document's space selection as a set of those nodes. When ActiveDocumentContextModel
 * changes, or the spaces context reports a new Pages value, Rebuild throws away the whole tree and
 * makes new node view models. A dictionary from space model to node, refilled on each rebuild,
 * lets SyncSelectedWithModel turn the model's SelectedSpaces into nodes. A selection made in the
 * view goes the other way, through SelectSpaceNodes to the spaces context.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Collections.Specialized;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.ViewModel.Core.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Spaces
{
    public class SpacesViewModel : ViewModel, ISpacesViewModel
    {
        private readonly IRevuContextModel _revuContext;
        /// <summary>
        /// Replaced whenever the active document changes, and null when there is no active document
        /// or it has no spaces context; every use here checks for null first.
        /// </summary>
        public ISpacesContextModel _spacesContext;
        /// <summary>
        /// Holds every space node under the pages, at any depth, keyed by its model; page models
        /// are never keys.
        /// </summary>
        private readonly Dictionary<ISpaceModel, SpaceViewModel> _modelVMDictionary;

        public SpacesViewModel(IRevuContextModel pRevuContext)
        {
            _revuContext = pRevuContext;
            _revuContext.PropertyChanged += RevuContextPropertyChanged;
            _spacesContext = pRevuContext.ActiveDocumentContextModel?.SpacesContextModel;

            if (_spacesContext != null)
            {
                _spacesContext.PropertyChanged += SpacesContextPropertyChanged;
                _spacesContext.SelectedSpaces.CollectionChanged += SelectedSpacesCollectionChanged;
            }

            // The dictionary and the selection set must exist before Rebuild runs, because Rebuild
            // clears the first and SyncSelectedWithModel clears the second.
            _modelVMDictionary = new Dictionary<ISpaceModel, SpaceViewModel>();

            SelectedSpaceNodes = new HashSet<ISpaceTreeNode>();

            Rebuild();
        }

        public IEnumerable<ISpaceTreeNode> Pages { get; private set; }

        public ISpaceTreeNode SelectedSpaceNode
        {
            get
            {
                // With several nodes selected, the node returned follows HashSet enumeration
                // order, not the order of selection.
                if (SelectedSpaceNodes.Count == 0) return null;
                else return SelectedSpaceNodes.First();
            }
            set
            {
                var setValue = new HashSet<ISpaceTreeNode>();
                if (value != null)
                    setValue.Add(value);

                SelectSpaceNodes(setValue);
            }
        }

        public HashSet<ISpaceTreeNode> SelectedSpaceNodes { get; }

        public void SelectSpaceNodes(HashSet<ISpaceTreeNode> pNewSelectedSpaces)
        {
            var differentContents = false;

            // A request holding the same nodes as the current selection is ignored: {A, B} against
            // current {B, A} has equal counts and every item is found, so nothing is sent, while
            // {A} against {A, B} differs by count.
            if (pNewSelectedSpaces.Count == SelectedSpaceNodes.Count)
            {
                foreach (var item in pNewSelectedSpaces)
                {
                    if (!SelectedSpaceNodes.Contains(item))
                    {
                        differentContents = true;
                        break;
                    }
                }
            }
            else
            {
                differentContents = true;
            }

            // SelectedSpaceNodes is not changed here; it is refilled only by
            // SyncSelectedWithModel, on a rebuild or when the model's SelectedSpaces raises
            // CollectionChanged.
            if (!differentContents || _spacesContext == null) return;

            var modelSet = new HashSet<ISpaceModel>();
            foreach (var spaceNode in pNewSelectedSpaces)
            {
                var spaceVM = spaceNode as SpaceViewModel;
                modelSet.Add(spaceVM._spaceModel);
            }

            _spacesContext.SelectSpaces(modelSet);
        }

        private void Rebuild()
        {
            _modelVMDictionary.Clear();

            var newTree = new List<ISpaceTreeNode>();

            if (_spacesContext?.Pages != null)
            {
                foreach (var model in _spacesContext.Pages)
                {
                    var pageVM = new PageViewModel(model);

                    foreach (var child in pageVM.Children)
                    {
                        AddToDictionary(child as SpaceViewModel);
                    }

                    newTree.Add(pageVM);
                }
            }

            Pages = newTree;

            RaisePropertyChanged("Pages");

            // The selection is resynced after the new tree is published, so SelectedSpaceNodes
            // never keeps nodes from the discarded tree.
            SyncSelectedWithModel();
        }

        private void AddToDictionary(SpaceViewModel pSpace)
        {
            // Dictionary.Add throws on a repeated key, so each space model may appear only once in
            // the tree.
            _modelVMDictionary.Add(pSpace._spaceModel, pSpace);

            foreach (var child in pSpace.Children)
            {
                AddToDictionary(child as SpaceViewModel);
            }
        }

        public void Dispose()
        {
            _revuContext.PropertyChanged -= RevuContextPropertyChanged;
            if (_spacesContext != null)
            {
                _spacesContext.PropertyChanged -= SpacesContextPropertyChanged;
                _spacesContext.SelectedSpaces.CollectionChanged -= SelectedSpacesCollectionChanged;
            }
        }

        private void RevuContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Only a change of the active document matters here; the old spaces context is
            // detached before the field is replaced, so it stops calling into this object, and
            // Rebuild then makes the tree for the new one.
            if (!Equals(e.PropertyName, nameof(IRevuContextModel.ActiveDocumentContextModel))) return;

            // Unsubscribe from old
            if (_spacesContext != null)
            {
                _spacesContext.PropertyChanged -= SpacesContextPropertyChanged;
                _spacesContext.SelectedSpaces.CollectionChanged -= SelectedSpacesCollectionChanged;
            }
            // Subscribe to new
            _spacesContext = _revuContext.ActiveDocumentContextModel?.SpacesContextModel;
            if (_spacesContext != null)
            {
                _spacesContext.PropertyChanged += SpacesContextPropertyChanged;
                _spacesContext.SelectedSpaces.CollectionChanged += SelectedSpacesCollectionChanged;
            }

            Rebuild();
        }

        private void SpacesContextPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (Equals(e.PropertyName, nameof(ISpacesContextModel.Pages)))
            {
                Rebuild();
            }
        }

        private void SelectedSpacesCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            SyncSelectedWithModel();
        }

        private void SyncSelectedWithModel()
        {
            SelectedSpaceNodes.Clear();
            if (_spacesContext != null)
            {
                foreach (var modelSpace in _spacesContext.SelectedSpaces)
                {
                    // The indexer throws KeyNotFoundException when a selected model has no node,
                    // so the model may select only spaces that sit under a page of the current
                    // tree.
                    var vmSpace = _modelVMDictionary[modelSpace];
                    SelectedSpaceNodes.Add(vmSpace);
                }
            }
            RaisePropertyChanged("SelectedSpaceNode");
            RaisePropertyChanged("SelectedSpaceNodes");
        }
    }
}
