/*
 * Groups the BIM items by level and then by discipline, using item properties alone. Process loops
 * over the configured levels and finds the items whose Layer property equals each level name. It
 * then splits that set by discipline with a Type-text search that also requires a GUID.
 * GetElementsByLevelAndDiscipline reads the resulting map, so Process must run before it.
 */
using Autodesk.Navisworks.Api;
using Brirario.DomainModels.Model;
using NavisworksExportBIM.Config;
using System;
using System.Collections.Generic;

namespace NavisworksExportBIM.Model
{
    public class BimElementsPropertyProcessor : BimElementsProcessor
    {

        /// <summary>
        /// The outer key is the level name and the inner key is the discipline name, the reverse of
        /// the geometry processor's nesting.
        /// </summary>
        private Dictionary<String, Dictionary<String, ModelItemCollection>> elementsPerLevelAndDiscipline;

        public BimElementsPropertyProcessor(List<ModelItem> bimNodes, List<Level> levels, PluginConfig pluginConfig)
                                            : base(bimNodes, levels, pluginConfig)

        {

        }

        public override void Process()
        {
            elementsPerLevelAndDiscipline = new Dictionary<string, Dictionary<string, ModelItemCollection>>();

            foreach (Level level in levels)
            {
                Dictionary<String, ModelItemCollection> elementsPerDiscipline = new Dictionary<string, ModelItemCollection>();

                ModelItemCollection nodes = FindElementsForLevel(level);

                foreach (String disciplineName in Enum.GetNames(typeof(BimDisciplines)))
                {
                    ModelItemCollection levelNodes = FindElementsForDiscipline(disciplineName, nodes);
                    elementsPerDiscipline.Add(disciplineName, levelNodes);
                }

                // Dictionary.Add throws ArgumentException if two levels share a name; every
                // discipline gets an entry for each level, even when its search found nothing.
                elementsPerLevelAndDiscipline.Add(level.Name, elementsPerDiscipline);
            }
        }
        
        /// <summary>
        /// Returns a new empty collection when the level name or the discipline is absent, so a
        /// populated map never hands callers null.
        /// </summary>
        public override ModelItemCollection GetElementsByLevelAndDiscipline(Level level, string discipline)
        {
            Dictionary<String, ModelItemCollection> disciplinesPerLevel = null;

            if (elementsPerLevelAndDiscipline.TryGetValue(level.Name, out disciplinesPerLevel))
            {
                ModelItemCollection ret = null;
                if (disciplinesPerLevel.TryGetValue(discipline, out ret))
                {
                    return ret;
                }
            }

            return new ModelItemCollection();   
        }

        /// <summary>
        /// Items are kept only when their Item Layer value equals the level name, searched within
        /// all the BIM nodes.
        /// </summary>
        private ModelItemCollection FindElementsForLevel(Level level)
        {

            ModelItemCollection searchElementsCollection = new ModelItemCollection();
            searchElementsCollection.AddRange(bimNodes);


            Search search = new Search();
            search.Selection.CopyFrom(searchElementsCollection);
            search.SearchConditions.Add(SearchCondition.HasPropertyByDisplayName("Item", "Layer").EqualValue(VariantData.FromDisplayString(level.Name)));
            return search.FindAll(Application.ActiveDocument, false);
        }

        /// <summary>
        /// Each category adds one group of two conditions: Item Type contains the category text,
        /// ignoring case, and Item GUID is present. Both must hold within a group, while the groups
        /// are alternatives, so an item matches through any one category.
        /// </summary>
        private ModelItemCollection FindElementsForDiscipline(string disciplineName, ModelItemCollection searchElementsCollection)
        {
            bool isBuilding_OutlinesShown = pluginConfig.ShowBuildingOutlines;

            // The set merges the discipline categories with the building outline categories when
            // ShowBuildingOutlines is on, dropping duplicates.
            HashSet<string> bimDisciplineElementsByName = new HashSet<string>(pluginConfig.GetElementCategoriesByDiscipline(disciplineName));
            

            if (isBuilding_OutlinesShown)
            {
                List<string> buildigOutlinesCategories = pluginConfig.BuildingOutlinesCategories;
                bimDisciplineElementsByName.UnionWith(buildigOutlinesCategories);
            }

            Search search = new Search();

            search.Selection.CopyFrom(searchElementsCollection);

            foreach (String category in bimDisciplineElementsByName)
            {
                var searchConditions = new List<SearchCondition>();
                searchConditions.Add(SearchCondition.HasPropertyByDisplayName("Item", "Type").DisplayStringContains(category).IgnoreStringValueCase());
                searchConditions.Add(SearchCondition.HasPropertyByDisplayName("Item", "GUID"));
                search.SearchConditions.AddGroup(searchConditions);
            }
            
            return search.FindAll(Application.ActiveDocument, false);
        }
    }
}
