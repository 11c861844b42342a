/*
 * Wraps an ObservableCollection so that its collection and property change notifications reach
 * subscribers through IMainThreadInvoker.Invoke rather than directly on the thread that changed
 * the source. Reads and writes pass straight through to the source collection; only the events are
 * redirected. The wrapper hooks the source lazily: the first handler added to either event
 * subscribes to the matching source event, and removing the last handler unsubscribes it. The
 * subscription changes share one lock, while raising reads the handler field without it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using Mirilix.Core.Utilities;

namespace Mirilix.Core.Application.ViewModels.Studio
{
    /// <summary>
    /// A wrapper for an async collection that marshals raised events back onto the main thread.
    /// </summary>
    public class MainThreadInvokingObservableCollectionWrapper<T> : ICollection<T>,
                                                                    INotifyCollectionChanged,
                                                                    INotifyPropertyChanged
    {

        /// <summary>
        /// Constructs a new wrapper.
        /// </summary>
        /// <param name="mainThreadInvoker">Provides a way to invoke delegates on the main thread.</param>
        /// <param name="sourceCollection">The source collection to wrap.</param>
        public MainThreadInvokingObservableCollectionWrapper(IMainThreadInvoker mainThreadInvoker,
                                                             ObservableCollection<T> sourceCollection)
        {
            _mainThreadInvoker = mainThreadInvoker ?? throw new ArgumentNullException(nameof(mainThreadInvoker));
            _sourceCollection = sourceCollection ?? throw new ArgumentNullException(nameof(sourceCollection));
        }

        public event NotifyCollectionChangedEventHandler CollectionChanged
        {
            add
            {
                // The lock makes the null check and the source subscription one step, so two
                // concurrent adds cannot both hook the source and deliver each change twice.
                lock (_sync)
                {
                    // The source is hooked only when the first handler arrives, so the source
                    // holds no reference to this wrapper while nobody listens.
                    if (_collectionChanged is null)
                    {
                        _sourceCollection.CollectionChanged += OnSourceCollectionChanged;
                    }

                    _collectionChanged += value;
                }
            }

            remove
            {
                lock (_sync)
                {
                    _collectionChanged -= value;

                    // The field returns to null only when the last handler is removed; removing an
                    // unknown handler leaves it unchanged.
                    if (_collectionChanged is null)
                    {
                        _sourceCollection.CollectionChanged -= OnSourceCollectionChanged;
                    }
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (_sync)
                {
                    // The cast is needed because ObservableCollection exposes PropertyChanged
                    // publicly only through the interface.
                    if (_propertyChanged is null)
                    {
                        ((INotifyPropertyChanged)_sourceCollection).PropertyChanged += OnSourcePropertyChanged;
                    }

                    _propertyChanged += value;
                }
            }

            remove
            {
                lock (_sync)
                {
                    _propertyChanged -= value;

                    if (_propertyChanged is null)
                    {
                        ((INotifyPropertyChanged)_sourceCollection).PropertyChanged -= OnSourcePropertyChanged;
                    }
                }
            }
        }

        public void Add(T item)
        {
            _sourceCollection.Add(item);
        }

        public void Clear()
        {
            _sourceCollection.Clear();
        }

        public bool Contains(T item)
        {
            return _sourceCollection.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _sourceCollection.CopyTo(array, arrayIndex);
        }

        public int Count => _sourceCollection.Count;

        /// <summary>
        /// IsReadOnly is only reachable through the ICollection&lt;T&gt; interface on the source.
        /// </summary>
        public bool IsReadOnly => ((ICollection<T>)_sourceCollection).IsReadOnly;

        public bool Remove(T item)
        {
            return _sourceCollection.Remove(item);
        }

        /// <summary>
        /// The source's own enumerator is returned, so enumeration sees live data rather than a
        /// snapshot.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return _sourceCollection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _sourceCollection.GetEnumerator();
        }

        /// <summary>
        /// A read-only indexer beyond ICollection&lt;T&gt;, reading the source by position.
        /// </summary>
        public T this[int index] => _sourceCollection[index];

        private void OnSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Copying to a local avoids a null reference if the last handler is removed after the
            // check. The captured delegate is what runs, so handlers removed before a deferred
            // Invoke still receive this event, and the source may have changed again by then.
            NotifyCollectionChangedEventHandler handler = _collectionChanged;
            if(handler != null)
            {
                _mainThreadInvoker.Invoke(
                    () => handler.Invoke(sender, e)
                    );
            }
        }

        private void OnSourcePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = _propertyChanged;
            if (handler != null)
            {
                _mainThreadInvoker.Invoke(
                    () => handler.Invoke(sender, e)
                    );
            }
        }

        private readonly ObservableCollection<T> _sourceCollection;
        private readonly IMainThreadInvoker _mainThreadInvoker;
        /// <summary>
        /// Private events serve as delegate storage; null means no subscribers, which drives
        /// hooking and unhooking the source.
        /// </summary>
        private event NotifyCollectionChangedEventHandler _collectionChanged;
        private event PropertyChangedEventHandler _propertyChanged;

        /// <summary>
        /// One lock guards add and remove for both events.
        /// </summary>
        private readonly object _sync = new object();
    }
}
