/*
 * Picks the grouping strategy from configuration. UseBimProperties selects the property-based
 * processor, which matches Layer and Type values; otherwise the geometry processor is used, which
 * resolves levels by layer parent or grid position.
 */
using System.Collections.Generic;
using Autodesk.Navisworks.Api;
using NavisworksExportBIM.Config;

namespace NavisworksExportBIM.Model
{
    public class BimElementsProcessorFactory
    {
        public BimElementsProcessor GetProcessor(List<ModelItem> bimNodes, List<Brirario.DomainModels.Model.Level> levels, PluginConfig pluginConfig)
        {
            if (pluginConfig.UseBimProperties)
            {
                return new BimElementsPropertyProcessor(bimNodes, levels, pluginConfig);
            } else
            {
                return new BimElementsGeometryProcessor(bimNodes, levels, pluginConfig);
            }
        }
    }
}
