/*
 * Base for the two level-and-discipline grouping strategies, holding the BIM nodes, levels and
 * configuration they share. The default Process does nothing and the default lookup returns a new
 * empty collection, so subclasses override both.
 */
using System.Collections.Generic;
using System.Diagnostics;
using Autodesk.Navisworks.Api;
using NavisworksExportBIM.Config;

namespace NavisworksExportBIM.Model
{
    public abstract class BimElementsProcessor
    {
        /// <summary>
        /// Set once in the constructor and read by the subclass searches.
        /// </summary>
        protected readonly List<ModelItem> bimNodes;
        protected readonly List<Brirario.DomainModels.Model.Level> levels;
        protected readonly PluginConfig pluginConfig;

        protected BimElementsProcessor(List<ModelItem> bimNodes, List<Brirario.DomainModels.Model.Level> levels, PluginConfig pluginConfig)
        {
            this.bimNodes = bimNodes;
            this.levels = levels;
            this.pluginConfig = pluginConfig;
        }

        public virtual void Process()
        {

        }

        public virtual ModelItemCollection GetElementsByLevelAndDiscipline(Brirario.DomainModels.Model.Level level, string discipline)
        {
            return new ModelItemCollection();
        }
    }
}
