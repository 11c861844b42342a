using DradeZa.OptionalContent;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;
using System.Collections.Specialized;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers
{
    /// <summary>
    /// PDF model for single Optional Content Configuration
    /// </summary>
    public class PDFLayersConfigModel : BasePDFModel, ILayersConfigModel
    {
        private PDFLayersModel _layersModel;

        private OCConfiguration _ocConfiguration;

        private ILayerTreeNode _root;

        /// <summary>
        /// Invoked when the layers tree structure changes
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Initializes an instance
        /// </summary>
        /// <param name="pOCConfiguration"></param>
        /// <param name="pLayersModel"></param>
        public PDFLayersConfigModel(OCConfiguration pOCConfiguration, PDFLayersModel pLayersModel)
        {
            // The layers model is stored before Resync runs, because building the root tree node
            // hands it to each new node.
            _layersModel = pLayersModel;
            // Assigning the field first makes Resync see no configuration change, so construction
            // raises no Name notification.
            Resync(_ocConfiguration = pOCConfiguration);
        }

        internal IDocumentModel DocumentModel => _layersModel.DocumentModel;

        /// <summary>
        /// Uniquely identifies a config
        /// </summary>
        public string Key => _ocConfiguration.Key;

        /// <summary>
        /// Synchronizes the model with the given configuration
        /// </summary>
        /// <param name="pOCConfiguration"></param>
        public void Resync(OCConfiguration pOCConfiguration)
        {
            // A change is detected by reference, so a different configuration object that has the
            // same name still raises a Name notification.
            bool lHasNameChange = _ocConfiguration != pOCConfiguration;

            if (lHasNameChange)
            {
                _ocConfiguration = pOCConfiguration;
            }

            bool lHasTreeChange = false;

            // Only _ocConfiguration is checked for null here, but pOCConfiguration is read below;
            // the two are the same object once the assignment above has run.
            if (_ocConfiguration.Order != null)
            {
                // The existing root is kept and resynced in place when the keys match, so
                // subscribers keep the same node objects.
                if (_root?.Key == pOCConfiguration.Order.Key)
                {
                    lHasTreeChange = (_root as PDFLayerTreeNodeBase).ResyncModel(pOCConfiguration.Order);
                }
                else
                {
                    _root = new PDFLayerTreeNode(pOCConfiguration.Order, _layersModel);
                    lHasTreeChange = true;
                }
            }
            else if (_root != null)
            {
                _root = null;
                lHasTreeChange = true;
            }

            if (lHasNameChange)
            {
                this.NotifyPropertyChanged(nameof(this.Name));
            }

            if (lHasTreeChange)
            {
                // Reset is raised both when the root is replaced or removed and when the in-place
                // resync reports a structure change.
                CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
            }
        }

        /// <summary>
        /// Name of the configuration
        /// </summary>
        public string Name => _ocConfiguration.Name;

        /// <summary>
        /// Root of the node tree
        /// </summary>
        public ILayerTreeNode LayersTree => _root;
    }
}
