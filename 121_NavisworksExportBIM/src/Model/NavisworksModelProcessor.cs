/*
 * Splits the top-level children of every loaded model into BIM nodes and DWG nodes, grouping the
 * 3D DWG nodes by the grid level at their bounding-box centre. Process rebuilds both collections
 * on every call, and the getters return them directly, so they are null until Process has run.
 */
using System;
using System.Collections.Generic;
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.Plugins;
using Brirario.DomainModels.Model;
using ModelItem = Autodesk.Navisworks.Api.ModelItem;

namespace NavisworksExportBIM.Model
{
    public class NavisworksModelProcessor
    {
        private readonly Autodesk.Navisworks.Api.DocumentParts.DocumentModels models;

        private readonly GridSystem gridSystem;

        private List<ModelItem> bimNodes = null;
        /// <summary>
        /// Keyed by grid level display name; each list keeps its DWG nodes in model and child
        /// order.
        /// </summary>
        private Dictionary<String, List<ModelItem>> dwgsPerLevel = null;

        public NavisworksModelProcessor(Autodesk.Navisworks.Api.DocumentParts.DocumentModels models, GridSystem gridSystem)
        {
            this.models = models;
            this.gridSystem = gridSystem;
        }

        public void Process()
        {
            long ts1 = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            bimNodes = new List<ModelItem>();
            dwgsPerLevel = new Dictionary<String, List<ModelItem>>();

            foreach (var model in models)
            {
                // Only the direct children of each model root are classified; deeper items are not
                // visited here.
                foreach (ModelItem node in model.RootItem.Children)
                {
                    if (!NavisworksModelNodeHelper.IsNodeBIM(node))
                    {
                        // Flat DWG nodes, whose bounding box has no Z extent, are dropped and
                        // appear in neither collection.
                        if(NavisworksModelNodeHelper.IsNode3D(node))
                        {
                            GridLevel dwgNodeLevel = NavisworksModelNodeHelper.FindDwgNodeLevel(node, gridSystem);

                            List<ModelItem> levelDwgs = null;

                            // On a miss levelDwgs stays null, and the else branch creates and
                            // stores a new list for that level name.
                            dwgsPerLevel.TryGetValue(dwgNodeLevel.DisplayName, out levelDwgs);

                            if (dwgsPerLevel.ContainsKey(dwgNodeLevel.DisplayName))
                            {
                                levelDwgs.Add(node);
                            } else
                            {
                                levelDwgs = new List<ModelItem>();
                                levelDwgs.Add(node);
                                dwgsPerLevel.Add(dwgNodeLevel.DisplayName, levelDwgs);
                            }
                        }

                    } else
                    {
                        bimNodes.Add(node);
                    }
                }
            }

            PrintModelAnalyze();
        }

        public List<ModelItem> GetBimNodes() {
            return bimNodes;
        }

        /// <summary>
        /// Returns the live dictionary, so changes made by callers alter the processor's state.
        /// </summary>
        public Dictionary<String, List<ModelItem>> GetDwgNodes() {
            return dwgsPerLevel;
        }

        private void PrintModelAnalyze()
        {
            bimNodes.ForEach(bimNode =>
            {
            });

            foreach(KeyValuePair<String, List<ModelItem>> entry in dwgsPerLevel)
            {
                entry.Value.ForEach(dwgNode =>
                {
                });
            }
        }
    }
}
