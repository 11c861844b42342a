/*
 * Ties a node of the optional-content order tree to a layer: each resync looks up the layer for
 * the entry's group in the layers model, then hands the entry to the base resync.
 */
using Mirilix.Core.Logger;
using Mirilix.Core.Utilities;
using DradeZa.OptionalContent;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels.Layers
{
    public class PDFLayerTreeNode : PDFLayerTreeNodeBase, ILayerTreeNode
    {
        public ILayerModel Layer { get; private set; }
        
        public PDFLayerTreeNode(DradeZa.OptionalContent.OCOrder pOCOrder, PDFLayersModel pLayersModel) : base(pOCOrder, pLayersModel)
        {
        }

        internal override bool ResyncModel(DradeZa.OptionalContent.OCOrder pOCOrder)
        {
            // Resolved again on every resync, so Layer follows whichever group the order entry
            // points to now.
            Layer = _layersModel.FindLayer(pOCOrder.OCGroup);
            return base.ResyncModel(pOCOrder);
        }
    }
}
