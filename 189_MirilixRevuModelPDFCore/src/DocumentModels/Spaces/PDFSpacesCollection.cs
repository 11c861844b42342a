/*
 * Holds a set of space models in a collection kept sorted by title and forwards its collection and
 * property change events to listeners. ReSyncModel brings the list in line with a fresh set of
 * spaces: models are matched by key and reused, new keys get new models, and models whose keys
 * disappeared are disposed, with the inner collection's notifications suspended. Reads, lookups
 * and enumeration go straight to the inner collection, while Add, Remove and ReSyncModel lock on
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using DradeZa.Spaces;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using System.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Spaces
{
    public class PDFSpacesCollection : BasePDFModel, ISpacesCollection
    {
        /// <summary>
        /// Ordered by PDFSpaceModelComparer, i.e. by title in the current culture.
        /// </summary>
        readonly SortedObservableCollection<ISpaceModel> _spaces;

        public PDFSpacesCollection(List<Space> pSpaces, PDFPageModel pPageModel)
        {
            PageModel = pPageModel;

            // The predicate passed here is true only for the Title property name, the same
            // property the comparer sorts on.
            _spaces = new SortedObservableCollection<ISpaceModel>(new PDFSpaceModelComparer(),
                                                                  x => string.Equals(x, nameof(ISpaceModel.Title)));
            // Both subscriptions are removed in Dispose; the inner collection's PropertyChanged is
            // reached through an explicit interface cast.
            _spaces.CollectionChanged += Spaces_CollectionChanged;
            ((System.ComponentModel.INotifyPropertyChanged)_spaces).PropertyChanged += Spaces_PropertyChanged;

            Add(pSpaces);
        }


        public override void Dispose()
        {
            _spaces.CollectionChanged -= Spaces_CollectionChanged;
            ((System.ComponentModel.INotifyPropertyChanged)_spaces).PropertyChanged -= Spaces_PropertyChanged;
        }

        internal void ReSyncModel(IEnumerable<Space> pSpaces)
        {
            lock (_spaces)
            {
                // We need to re-use any existing models from the last sync, otherwise
                // every change to spaces on a page would result in every space being
                // recreated.
                Dictionary<string, PDFSpaceModel> currentSpaceLookup = new Dictionary<string, PDFSpaceModel>();
                // Index assignment means a duplicate key keeps only the last model; the cast holds
                // because every entry here is created as a PDFSpaceModel.
                foreach (PDFSpaceModel spaceEntry in _spaces)
                    currentSpaceLookup[spaceEntry.Key] = spaceEntry;

                using (_spaces.SuspendNotification())
                {
                    _spaces.Clear();
                    // Example: with models A, B, C present and incoming spaces B, D, model B is
                    // resynced and kept, D gets a new model, and A and C stay in the lookup to be
                    // disposed; an empty incoming list clears the collection and disposes every
                    // model.
                    foreach (var space in pSpaces)
                    {

                        PDFSpaceModel spaceModel = null;
                        if (currentSpaceLookup.TryGetValue(space.Key, out spaceModel))
                        {
                            // Removing the match leaves only vanished keys in the lookup; if the
                            // incoming list repeats a key, its second occurrence gets a new model.
                            currentSpaceLookup.Remove(spaceModel.Key);
                            // Keep our existing model.
                            spaceModel.ReSyncModel(space);
                        }
                        else
                            // This is a new space.
                            spaceModel = new PDFSpaceModel(space, PageModel);

                        _spaces.Add(spaceModel);
                    }
                    // Dispose model's getting removed.
                    foreach (var spaceModel in currentSpaceLookup.Values)
                        spaceModel.Dispose();

                    currentSpaceLookup.Clear();
                    return;
                }
            }
        }

        public PDFPageModel PageModel { get; }

        /// <summary>
        /// Used for the initial fill: every space gets a fresh model, with no reuse by key.
        /// </summary>
        private void Add(IEnumerable<Space> pSpaces)
        {
            lock (_spaces)
                _spaces.AddRange(pSpaces.Select(space => new PDFSpaceModel(space, PageModel)));
        }

        private void Remove(IEnumerable<Space> pSpaces)
        {
            using (_spaces.SuspendNotification())
            {
                lock (_spaces)
                    foreach (var pSpace in pSpaces)
                        _spaces.Remove(Find(pSpace.Key));
            }
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged;

        private void Spaces_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Passes on the inner collection as sender, so handlers see the sorted collection
            // rather than this wrapper.
            CollectionChanged?.Invoke(sender, e);
        }

        private void Spaces_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Re-raises inner property changes from this model under the same name.
            NotifyPropertyChanged(e.PropertyName);
        }

        public ISpaceModel this[int index] => _spaces[index];

        public int Count => _spaces.Count;

        public bool Contains(ISpaceModel pSpaceModel)
        {
            return _spaces.Contains(pSpaceModel);
        }

        public int IndexOf(ISpaceModel pSpaceModel)
        {
            return _spaces.IndexOf(pSpaceModel);
        }

        public IEnumerator<ISpaceModel> GetEnumerator()
        {
            return _spaces.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _spaces.GetEnumerator();
        }

        /// <summary>
        /// Linear search by key that returns null when nothing matches; the null-conditional skips
        /// null entries.
        /// </summary>
        public ISpaceModel Find(string pKey)
        {
            return _spaces.FirstOrDefault(a => a?.Key == pKey);
        }

        public ISpaceModel Find(Space pSpace)
        {
            // A null space yields null instead of throwing.
            return pSpace == null ? null : _spaces.FirstOrDefault(a => a?.Key == pSpace.Key);
        }
    }
}
