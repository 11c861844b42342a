/*
 * Groups the BIM items into buckets by discipline and then by level, placing each item on a level
 * through its layer or through grid geometry. Process first finds the Category-type items under
 * the BIM nodes. For every discipline name it then runs a name search limited to items that carry
 * a GUID, and files each hit under the level name that NavisworksModelNodeHelper resolves.
 * GetElementsByLevelAndDiscipline reads that two-level map, so Process must run first.
 */
using Autodesk.Navisworks.Api;
using Brirario.DomainModels.Model;
using NavisworksExportBIM.Config;
using System;
using System.Collections.Generic;
using System.Linq;

namespace NavisworksExportBIM.Model
{
    public class BimElementsGeometryProcessor : BimElementsProcessor
    {

        /// <summary>
        /// The outer key is the discipline name and the inner key is a level name; items whose
        /// resolved level is not in the level list go under the empty-string key.
        /// </summary>
        private Dictionary<String, Dictionary<String, ModelItemCollection>> elementsPerDisciplineAndLevel;

        public BimElementsGeometryProcessor(List<ModelItem> bimNodes, List<Level> levels, PluginConfig pluginConfig)
                                            : base(bimNodes, levels, pluginConfig)

        {

        }

        public override void Process()
        {
            GridSystem gridSystem = Application.MainDocument.Grids.ActiveSystem;

            List<string> levelNames = levels.Select(level => level.Name).ToList();

            // ToDictionary throws ArgumentException if two levels share a name.
            Dictionary<string, Level> levelByName = levels.ToDictionary(x => x.Name, x => x);

            elementsPerDisciplineAndLevel = new Dictionary<string, Dictionary<string, ModelItemCollection>>();

            // Discipline searches are scoped to these Category-type items rather than to the raw
            // BIM nodes.
            ModelItemCollection categories = FindCategoryNodes();

            foreach (String disciplineName in Enum.GetNames(typeof(BimDisciplines)))
            {
                long tsd1 = DateTimeOffset.Now.ToUnixTimeMilliseconds();
                ModelItemCollection disciplineElements = FindElementsForDiscipline(disciplineName, categories);
                long tsd2 = DateTimeOffset.Now.ToUnixTimeMilliseconds();

                System.Diagnostics.Debug.WriteLine(disciplineName + ": Discipline FindDatas: " + (tsd2 - tsd1) + ": Elements count: " + disciplineElements.Count());

                Dictionary<String, ModelItemCollection> elementsPerLevel = new Dictionary<string, ModelItemCollection>();

                foreach (ModelItem node in disciplineElements) {

                    string levelName = NavisworksModelNodeHelper.FindBimNodeLevelName(node, gridSystem, levelNames);

                    Level level; 

                    // A name outside the configured levels, such as "Unknown Level" or a grid
                    // level missing from the list, falls back to a Level with an empty name, so
                    // all such items share one bucket.
                    if (levelByName.TryGetValue(levelName, out level))
                    {
                        
                    } else
                    {
                        level = new Level("", 0);
                    }

                    ModelItemCollection levelNodes = null;

                    // On a miss TryGetValue leaves levelNodes null, so the else branch creates and
                    // registers a fresh collection for that level.
                    elementsPerLevel.TryGetValue(level.Name, out levelNodes);

                    if (elementsPerLevel.ContainsKey(level.Name))
                    {
                        levelNodes.Add(node);
                    } else
                    {
                        levelNodes = new ModelItemCollection();
                        levelNodes.Add(node);
                        elementsPerLevel.Add(level.Name, levelNodes);
                    }
                    
                }

                elementsPerDisciplineAndLevel.Add(disciplineName, elementsPerLevel);
            }
        }

        /// <summary>
        /// Looks up the discipline first, then the level by name; an unknown discipline or level
        /// yields a new empty collection rather than null.
        /// </summary>
        public override ModelItemCollection GetElementsByLevelAndDiscipline(Level level, string discipline)
        {
            Dictionary<String, ModelItemCollection> disciplinesPerLevel = null;

            if (elementsPerDisciplineAndLevel.TryGetValue(discipline, out disciplinesPerLevel))
            {
                ModelItemCollection ret = null;
                if (disciplinesPerLevel.TryGetValue(level.Name, out ret))
                {
                    return ret;
                }
            }

            return new ModelItemCollection();
        }

        /// <summary>
        /// Builds one condition group per category, so an item matches if its Item Name contains
        /// any category text, ignoring case. The second search keeps only the hits that have an
        /// Item GUID property.
        /// </summary>
        private ModelItemCollection FindElementsForDiscipline(string disciplineName, ModelItemCollection searchElementsCollection)
        {
            bool isBuilding_OutlinesShown = pluginConfig.ShowBuildingOutlines;

            var disciplines = pluginConfig.Disciplines;
            // The HashSet drops duplicate category names, including overlaps with the building
            // outline categories added below.
            var bimDisciplineElementsByName = new HashSet<string>(pluginConfig.GetElementCategoriesByDiscipline(disciplineName));
            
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
                searchConditions.Add(SearchCondition.HasPropertyByDisplayName("Item", "Name").DisplayStringContains(category).IgnoreStringValueCase());
                search.SearchConditions.AddGroup(searchConditions);
            }

            ModelItemCollection disciplineModelItems = search.FindAll(Application.ActiveDocument, false);

            search = new Search();
            search.Selection.CopyFrom(disciplineModelItems);
            search.SearchConditions.Add(SearchCondition.HasPropertyByDisplayName("Item", "GUID"));

            return search.FindAll(Application.ActiveDocument, false);
        }

        /// <summary>
        /// Returns the items in the BIM nodes' scope whose Item Type displays as Category.
        /// </summary>
        private ModelItemCollection FindCategoryNodes()
        {
            Search search = new Search();
            search.Selection.CopyFrom(bimNodes);
            search.SearchConditions.Add(SearchCondition.HasPropertyByDisplayName("Item", "Type").EqualValue(VariantData.FromDisplayString("Category")));
            return search.FindAll(Application.ActiveDocument, false);
        }
    }
}
