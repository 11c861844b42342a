/*
 * Keeps a flat, indented list of the document's layers for a toolbar picker, headed by the none
 * entry. The constructor builds the list from the active layer configuration and subscribes to the
 * layers object and to that configuration. When the active configuration is replaced or its
 * collection changes, the whole list is rebuilt and an Items change is raised. Dispose removes
 * both subscriptions.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using Mirilix.Core.Utilities.Eventing.Weak;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    public class LayersDataSource : WeakPropertyChangedNotifier, IDisposable
    {
        private readonly IDocumentModel _document;

        private readonly WeakEventListener<PropertyChangedEventArgs> LayersPropertyChanged;
        private readonly WeakEventListener<NotifyCollectionChangedEventArgs> LayersCollectionChanged;

        /// <summary>
        /// This is the configuration currently subscribed to. It is kept so the handler can be
        /// removed from it after ActiveConfig changes.
        /// </summary>
        private ILayersConfigModel _currentConfig;

        public LayersDataSource(IDocumentModel document)
        {
            _document = document;
            _currentConfig = document.Layers.ActiveConfig;

            // No change notice is raised here, because nothing can be listening yet.
            Items = BuildDataSource();

            // Each handler is wrapped once and kept in a field, so += and -= use the HandleEvent
            // of the same listener and the removal matches the subscription.
            this.LayersPropertyChanged = new WeakEventListener<PropertyChangedEventArgs>(this.LayersOnPropertyChanged);
            this.LayersCollectionChanged = new WeakEventListener<NotifyCollectionChangedEventArgs>(this.LayersOnCollectionChanged);

            _document.Layers.PropertyChanged += this.LayersPropertyChanged.HandleEvent;
            if (_currentConfig != null)
            {
                this._currentConfig.CollectionChanged += this.LayersCollectionChanged.HandleEvent;
            }
        }

        private void LayersOnPropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // Other property changes on the layers object are ignored. The order matters: leave
            // the old configuration, switch to the new one, rebuild the list, then subscribe to
            // the new configuration.
            if (string.Equals(nameof(_document.Layers.ActiveConfig), propertyChangedEventArgs.PropertyName))
            {
                if (_currentConfig != null)
                {
                    this._currentConfig.CollectionChanged -= this.LayersCollectionChanged.HandleEvent;
                }
                this._currentConfig = this._document.Layers.ActiveConfig;
                Items = BuildDataSource();

                if (_currentConfig != null)
                {
                    this._currentConfig.CollectionChanged += this.LayersCollectionChanged.HandleEvent;
                }

                RaisePropertyChanged(nameof(Items));
            }
        }

        private void LayersOnCollectionChanged(object sender,
                                               NotifyCollectionChangedEventArgs propertyChangedEventArgs)
        {
            // Any collection change rebuilds the whole list; the event arguments are not used.
            Items = BuildDataSource();
            RaisePropertyChanged(nameof(Items));
        }

        public List<LayerItem> Items { get; private set; }

        /// <summary>
        /// Called with no arguments, it starts at the root of the active tree, and the root itself
        /// is not listed. For example, a root with children A (which has child A1) and B gives
        /// None(1), A(1), A1(2), B(1). With no active configuration, the list is just None.
        /// </summary>
        private List<LayerItem> BuildDataSource(ILayerTreeNodeBase node = null, int indentation = 0, List<LayerItem> layers = null)
        {
            var actualNode = node ?? _document.Layers.ActiveConfig?.LayersTree;

            if (layers == null)
            {
                layers = new List<LayerItem>{LayerItem.NoneLayerItem};
            }

            if (node != null)
            {
                layers.Add(new LayerItem(actualNode, indentation));
            }

            if (actualNode?.Children != null)
            {
                indentation++;
                foreach (var child in actualNode.Children)
                {
                    BuildDataSource(child, indentation, layers);
                }

                indentation--;
            }

            return layers;
        }

        public void Dispose()
        {
            this._document.Layers.PropertyChanged -= this.LayersPropertyChanged.HandleEvent;
            if (_currentConfig != null)
            {
                this._currentConfig.CollectionChanged -= this.LayersCollectionChanged.HandleEvent;
            }
        }
    }
}
