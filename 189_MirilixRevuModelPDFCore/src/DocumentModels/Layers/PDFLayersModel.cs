/*
 * Keeps a model of a document's optional content (layers) in step with its OCProperties. It holds
 * a lookup of layer models keyed by group key, an observable list of alternate configuration
 * models, and the default and active configuration models. ResyncModel does all the syncing. It
 * runs from the constructor, from the two optional-content handlers and after CreateLayer commits
 * its transaction. Models are reused by key, models whose key disappears are disposed, and a
 * single all-properties notification is raised only when the structure differs. CreateLayer wraps
 * group creation and tree placement in one document transaction and cancels it on failure.
 */
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using DradeZa.OptionalContent;
using DradeZa.Util;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers
{
    /// <summary>
    /// PDF model for layers
    /// </summary>
    public class PDFLayersModel : BasePDFModel, ILayersModel
    {
        /// <summary>
        /// Null when the document has no optional content; ResyncModel then empties the
        /// configuration state.
        /// </summary>
        private OCProperties _ocProperties;

        private ObservableCollection<ILayersConfigModel> _layersConfigCollections;

        /// <summary>
        /// Keyed by optional content group key; filled by ResyncModel and also on demand by
        /// FindLayer(OCGroup).
        /// </summary>
        private Dictionary<string, ILayerModel> _layerModelLookup;

        private ILayersConfigModel _defaultConfig;

        private ILayersConfigModel _activeConfig;

        /// <summary>
        /// Initializes an instance
        /// </summary>
        /// <param name="pOCProperties"></param>
        /// <param name="pDocumentModel"></param>
        public PDFLayersModel(OCProperties pOCProperties, PDFDocumentModel pDocumentModel)
        {
            DocumentModel = pDocumentModel;
            ResyncModel(pOCProperties);
        }

        /// <summary>
        /// A null document is ignored; otherwise the model resyncs against the document catalog's
        /// current OCProperties.
        /// </summary>
        internal void HandleOnOptionalContentAdded(Document pDocument)
        {
            if (pDocument == null)
            {
                return;
            }

            if (_ocProperties == null)
            {
                _ocProperties = pDocument.DocCatalog.OCProperties;
            }

            ResyncModel(pDocument.DocCatalog.OCProperties);
        }

        internal void HandleOnOptionalContentChanged(Document pDocument, OCChangedModeEnum pChangeMode)
        {
            // Reacts only to changes in the document this model already tracks; while
            // _ocProperties is null nothing happens.
            if (pDocument != null && pDocument == _ocProperties?.Document)
            {
                ResyncModel(pDocument.DocCatalog.OCProperties);
            }
        }

        internal void ResyncModel(OCProperties pOCProperties)
        {
            _ocProperties = pOCProperties;

            if (_layersConfigCollections == null)
            {
                _layersConfigCollections = new ObservableCollection<ILayersConfigModel>();
            }

            if (_layerModelLookup == null)
            {
                _layerModelLookup = new Dictionary<string, ILayerModel>();
            }

            bool lWasStructureIdentical = true;

            try
            {
                if (_ocProperties != null)
                {
                    // Starts with every known key and strikes off each key still present. Example:
                    // lookup {A,B} and groups [B,C] resync B, create C, then dispose and remove A,
                    // marking the structure as changed.
                    HashSet<string> lKeysToRemove = new HashSet<string>(_layerModelLookup.Keys);

                    foreach (OCGroup lGroup in _ocProperties?.GetOCGroups())
                    {
                        if (_layerModelLookup.TryGetValue(lGroup.Key, out ILayerModel lLayerModel))
                        {
                            (lLayerModel as PDFLayerModel).ResyncModel(lGroup);

                            lKeysToRemove.Remove(lGroup.Key);
                        }
                        else
                        {
                            _layerModelLookup[lGroup.Key] = new PDFLayerModel(lGroup, this);

                            lWasStructureIdentical = false;
                        }
                    }

                    foreach (string lKey in lKeysToRemove)
                    {
                        ILayerModel lLayerModel = _layerModelLookup[lKey];

                        lLayerModel.Dispose();

                        _layerModelLookup.Remove(lKey);

                        lWasStructureIdentical = false;
                    }

                    // Configurations count as unchanged only when count and keys match position by
                    // position, the same rule the tree nodes use.
                    bool lWasConfigStructureIdentical = _layersConfigCollections.Count == _ocProperties.AlternateConfigurations.Count;

                    if (lWasConfigStructureIdentical)
                    {
                        for (int i = 0; i < _layersConfigCollections.Count; ++i)
                        {
                            // The assignment in the condition keeps the result of the last
                            // comparison, so the loop leaves the flag false at the first key
                            // mismatch.
                            if (lWasConfigStructureIdentical = _layersConfigCollections[i].Key == _ocProperties.AlternateConfigurations[i].Key)
                            {
                                continue;
                            }

                            break;
                        }
                    }

                    if (lWasConfigStructureIdentical == false)
                    {
                        Dictionary<string, ILayersConfigModel> lExistingModels = new Dictionary<string, ILayersConfigModel>();

                        foreach (ILayersConfigModel lConfigModel in _layersConfigCollections)
                        {
                            lExistingModels[lConfigModel.Key] = lConfigModel;
                        }

                        _layersConfigCollections.Clear();

                        foreach (OCConfiguration lConfiguration in _ocProperties.AlternateConfigurations)
                        {
                            if (!lExistingModels.TryGetValue(lConfiguration.Key, out ILayersConfigModel lConfigModel))
                            {
                                lConfigModel = new PDFLayersConfigModel(lConfiguration, this);
                            }

                            _layersConfigCollections.Add(lConfigModel);
                        }

                        // Every model left over is disposed, except models that were just
                        // re-added to the collection.
                        foreach (string lKey in lExistingModels.Keys)
                        {
                            if (!_layersConfigCollections.Contains(lExistingModels[lKey]))
                            {
                                lExistingModels[lKey].Dispose();
                            }
                        }

                        lExistingModels.Clear();
                    }

                    // The overall result is identical only if both the layer lookup and the
                    // configuration list were unchanged.
                    lWasStructureIdentical &= lWasConfigStructureIdentical;

                    // Every configuration model, reused or new, is resynced against the
                    // configuration at the same index; a model created above is therefore synced a
                    // second time here.
                    for (int i = 0; i < _layersConfigCollections.Count; ++i)
                    {
                        (_layersConfigCollections[i] as PDFLayersConfigModel).Resync(_ocProperties.AlternateConfigurations[i]);
                    }

                    // The default configuration reuses its model from the alternate list when it
                    // is listed there. Otherwise an existing separate model with the same key is
                    // resynced, and only failing that is a new model created and counted as a
                    // structural change.
                    int lDefaultIndex = _ocProperties.AlternateConfigurations.IndexOf(_ocProperties.DefaultConfiguration);

                    if (lDefaultIndex > -1)
                    {
                        _defaultConfig = _layersConfigCollections[lDefaultIndex];
                    }
                    else if (_defaultConfig?.Key == _ocProperties.DefaultConfiguration.Key)
                    {
                        (_defaultConfig as PDFLayersConfigModel).Resync(_ocProperties.DefaultConfiguration);
                    }
                    else
                    {
                        _defaultConfig = new PDFLayersConfigModel(_ocProperties.DefaultConfiguration, this);

                        lWasStructureIdentical = false;
                    }

                    // The active configuration follows the same order of choices, with one more:
                    // when it is the default configuration itself, it shares the default model.
                    int lActiveIndex = _ocProperties.AlternateConfigurations.IndexOf(_ocProperties.ActiveConfiguration);

                    if (lActiveIndex > -1)
                    {
                        // Assigning through the property raises the ActiveConfig notification only
                        // when the model instance actually changes.
                        this.ActiveConfig = _layersConfigCollections[lActiveIndex];
                    }
                    else if (_ocProperties.DefaultConfiguration == _ocProperties.ActiveConfiguration)
                    {
                        this.ActiveConfig = _defaultConfig;
                    }
                    else if (this.ActiveConfig?.Key == _ocProperties.ActiveConfiguration.Key)
                    {
                        (this.ActiveConfig as PDFLayersConfigModel).Resync(_ocProperties.ActiveConfiguration);
                    }
                    else
                    {
                        this.ActiveConfig = new PDFLayersConfigModel(_ocProperties.ActiveConfiguration, this);

                        lWasStructureIdentical = false;
                    }
                }
                else
                {
                    // Without optional content, the state counts as unchanged only if there was no
                    // active configuration and no configuration models; after that, all
                    // configuration state is emptied.
                    lWasStructureIdentical = _activeConfig == null && _layersConfigCollections.Count == 0;

                    _activeConfig = null;
                    _defaultConfig = null;
                    _layersConfigCollections.Clear();
                }
            }
            finally
            {
                // Placed in finally, so a change already detected is still announced even if a
                // later step throws.
                if (lWasStructureIdentical == false)
                {
                    this.NotifyPropertyChanged(null);
                }
            }
        }

        internal PDFDocumentModel DocumentModel { get; }

        /// <summary>
        /// Returns null for a null group; an unknown group gets a new model that is cached without
        /// raising any notification.
        /// </summary>
        internal ILayerModel FindLayer(OCGroup pOCGroup)
        {
            ILayerModel lLayerModel = null;

            if (pOCGroup != null && !_layerModelLookup.TryGetValue(pOCGroup.Key, out lLayerModel))
            {
                lLayerModel = new PDFLayerModel(pOCGroup, this);
                _layerModelLookup[lLayerModel.Key] = lLayerModel;
            }

            return lLayerModel;
        }

        /// <summary>
        /// Searchs and returns an <see cref="ILayerModel"/> based on its key. Returns <c>null</c> if the layer cannot be found.
        /// </summary>
        /// <param name="pKey">Layer key to search for</param>
        /// <returns>Layer if found. <c>null</c> if unable to find.</returns>
        public ILayerModel FindLayer(string pKey)
        {
            // Unlike the OCGroup overload, this lookup never creates a model; unknown keys yield
            // null.
            ILayerModel lLayer = null;

            this._layerModelLookup.TryGetValue(pKey, out lLayer);

            return lLayer;
        }

        /// <summary>
        /// Active configuration for layers
        /// </summary>
        public ILayersConfigModel ActiveConfig
        {
            get => _activeConfig;

            set
            {
                // Compares by reference, so assigning the same model again raises no notification.
                if (_activeConfig != value)
                {
                    _activeConfig = value;

                    this.NotifyPropertyChanged();
                }
            }
        }

        /// <summary>
        /// All current configurations
        /// </summary>
        public IReadOnlyCollection<ILayersConfigModel> LayersConfigs => _layersConfigCollections;

        /// <summary>
        /// Creates a layer in the root
        /// </summary>
        /// <param name="pLayerTreeNode">The node in which to add the layer</param>
        /// <param name="pLayerAddLocation">Where to place the layer</param>
        /// <param name="pLayerName">Name of the layer</param>
        /// <returns></returns>
        public ILayerModel CreateLayer(ILayerTreeNode pLayerTreeNode, LayerAddAtEnum pLayerAddLocation, string pLayerName)
        {
            Document lDocument = DocumentModel.GetInternalDocument();

            try
            {
                // Group creation and placement run inside one transaction, so a failure can roll
                // both back together.
                lDocument.TransactionStart(Mirilix.Core.Localization.CoreLoc.Translated.StrNewLayer, DocTransRebuildEnum.Layer);

                OCProperties lProperties = lDocument.DocCatalog?.CreateOCProperties();

                // The second argument is true only when no tree node is given.
                OCGroup lGroup = lProperties.CreateOCGroup(pLayerName, pLayerTreeNode == null, true, false, false);

                // When a node is given, placement relative to it goes through
                // PDFLayerTreeNodeBase.Add using the requested location.
                if (pLayerTreeNode != null)
                {
                    (pLayerTreeNode as PDFLayerTreeNodeBase).Add(lGroup, pLayerAddLocation);
                }

                // The transaction is ended before resyncing, so the resync reads the committed
                // optional content.
                lDocument.TransactionEnd();

                // Resyncs against the OCProperties already held, then FindLayer returns the new
                // group's model from the lookup, or creates and caches one if the resync did not
                // add it.
                ResyncModel(_ocProperties);

                return this.FindLayer(lGroup);
            }
            catch (Exception e)
            {
                // Any failure is reported, the transaction is cancelled and null is returned
                // instead of a layer.
                PDFUtil.Report.Err(e);
                lDocument.TransactionCancel(true);
                return null;
            }
        }
    }
}
