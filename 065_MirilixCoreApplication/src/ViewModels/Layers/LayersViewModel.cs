/*
 * Keeps a layer panel's state in step with the current document's OC properties: the layer tree,
 * the list of configurations and the active configuration. The constructor loads from the initial
 * context when one is given, and the view model reloads whenever the document context switches or
 * a document is saved through the descriptor's documents. UpdateRootLayer is the single reload
 * path. It caches the properties, rebuilds the configuration list and the tree, and reads the
 * active configuration straight into the field. Setting ActiveConfig applies the configuration to
 * the cached properties, runs the descriptor's refresh callback, then reloads through
 * UpdateRootLayer.
 */
using System;
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.OptionalContent;
using EventsCore;


namespace Mirilix.Core.Application.ViewModels.Layers
{
    public class LayersViewModel : ApplicationViewModel
    {
        private ILayerModel _layerTree;
        private ILayerModel _selectedLayer;
        private List<OCConfiguration> _configurations;
        /// <summary>
        /// Properties last passed to UpdateRootLayer; ActiveConfig applies configurations to these,
        /// and they are null while no document is open.
        /// </summary>
        private OCProperties _currentProperties;
        private OCConfiguration _activeConfig;
        /// <summary>
        /// Context the panel follows; null means no document, which leads to the clearing branch of
        /// UpdateRootToReflectCurrentContext.
        /// </summary>
        private IDocumentContextCore _currentContext;

        public LayersViewModel(LayerDescriptor pDescriptor, IDocumentContextCore pCurrentContext = null)
        {
            Descriptor = pDescriptor;

            _currentContext = pCurrentContext;

            // Subscribes to document switches for the life of the program's event hub; nothing here
            // unsubscribes.
            Dispatcher.OnDocumentContextSwitch += pContext => DocumentContextSwitch(new DocumentContextSwitchEventArgs(pContext));
            
            if (pCurrentContext != null)
            {
                // Requires the context's Document and DocCatalog to be non-null; null OCProperties
                // is accepted and yields an empty panel.
                UpdateRootLayer(pCurrentContext.Document.DocCatalog.OCProperties);
            }

            Descriptor.Documents.OnDocSaved += Descriptor_Documents_OnDocSaved;
        }

        void Descriptor_Documents_OnDocSaved(Document pDocument)
        {
            // The saved document is not inspected; the panel reloads from whichever context is
            // current, even if a different document was saved.
            UpdateRootToReflectCurrentContext();
        }

        public LayerDescriptor Descriptor { get; private set; }

        public ILayerModel LayerTree
        {
            get { return _layerTree; }
            set
            {
                _layerTree = value; 
                NotifyPropertyChanged("LayerTree");
            }
        }

        public ILayerModel SelectedLayer
        {
            get { return _selectedLayer; }
            set
            {
                _selectedLayer = value;
                NotifyPropertyChanged("SelectedLayer");
            }
        }

        public List<OCConfiguration> Configurations
        {
            get { return _configurations; }
            set
            {
                _configurations = value;
                NotifyPropertyChanged("Configurations");
            }
        }

        public OCConfiguration ActiveConfig
        {
            get
            {
                return _activeConfig;
            }
            set
            {
                // Assigning the configuration that is already active does nothing, so no apply,
                // refresh or reload happens.
                if (_activeConfig != value)
                {
                    _activeConfig = value;

                    // Apply comes first so that the refresh callback and the reload below both see
                    // the new configuration.
                    if (_currentProperties != null)
                    {
                        _currentProperties.ApplyConfiguration(_activeConfig);
                    }
                    if (Descriptor.RefreshDocument != null)
                    {
                        Descriptor.RefreshDocument();
                    }
                    // The reload re-reads ActiveConfiguration from the properties, so
                    // _activeConfig ends up as whatever the properties report after applying; with
                    // null properties it becomes null again.
                    UpdateRootLayer(_currentProperties);
                    NotifyPropertyChanged("ActiveConfig");
                }
            }
        }

        public void UpdateRootLayer(OCProperties pProperties)
        {
            _currentProperties = pProperties;

            Configurations = pProperties != null ? GetConfigList(pProperties) : new List<OCConfiguration>();
            // Set on the field, not the property, so a reload never re-applies the configuration
            // or triggers a document refresh; the change is announced by hand instead.
            _activeConfig = pProperties != null ? pProperties.ActiveConfiguration : null;
            NotifyPropertyChanged("ActiveConfig");
            // The tree is null when there are no properties or the default configuration has no
            // Order; otherwise DefaultConfiguration must be non-null.
            LayerTree = (pProperties != null && pProperties.DefaultConfiguration.Order != null)
                ? new LayerModel(pProperties.DefaultConfiguration.Order, Descriptor) 
                : null;
        }

        private List<OCConfiguration> GetConfigList(OCProperties pProperties)
        {
            var configs = new List<OCConfiguration>();
            // The default configuration is always first, followed by the alternates in their own
            // order; for one default and two alternates the list has three entries.
            configs.Add(pProperties.DefaultConfiguration);
            configs.AddRange(pProperties.AlternateConfigurations);
            return configs;
        }
        
        private void DocumentContextSwitch(DocumentContextSwitchEventArgs e)
        {
            var newDoc = e.DocumentContext;

            _currentContext = newDoc;          
            UpdateRootToReflectCurrentContext();
        }

        private void UpdateRootToReflectCurrentContext()
        {
            if (_currentContext != null)
            {
                UpdateRootLayer(_currentContext.Document.DocCatalog.OCProperties);
            }
            else
            {
                // Clearing order: Clear() empties the existing list in place, which a plain List
                // raises no notification for. Assigning ActiveConfig null then runs the setter
                // only if a configuration was active; with _currentProperties already null, that
                // skips apply and reloads to an empty list.
                LayerTree = null;
                if (Configurations != null)
                {
                    Configurations.Clear();
                }
                _currentProperties = null;
                ActiveConfig = null;
            }
        }
    }
}
