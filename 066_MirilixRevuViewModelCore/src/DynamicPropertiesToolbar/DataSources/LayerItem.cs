/*
 * Represents one row of the layers list: a layer tree node, or null for the none entry, together
 * with its depth. Only ILayerTreeNode rows and the null row are selectable.
 */
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Layers;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.DataSources
{
    public class LayerItem
    {
        public LayerItem(ILayerTreeNodeBase layerNode, int level)
        {
            LayerNode = layerNode;
            Level = level;
        }

        public bool IsSelectable => LayerNode is ILayerTreeNode || LayerNode == null;

        public ILayerTreeNodeBase LayerNode { get; }

        public int Level { get; }

        /// <summary>
        /// Level 1 is the same depth that LayersDataSource gives the top-level layers.
        /// </summary>
        public static readonly LayerItem NoneLayerItem = new LayerItem(null, 1);
    }
}
