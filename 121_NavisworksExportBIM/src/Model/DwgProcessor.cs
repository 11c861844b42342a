/*
 * Lists the items to export from a DWG node. It finds the Layer-type items within the node and
 * collects the direct children of each, in the order the search returns the layers.
 */
using System;
using System.Collections.Generic;
using Autodesk.Navisworks.Api;
using Brirario.DomainModels.Model;
using NLog;

namespace NavisworksExportBIM.Model
{
    public class DwgProcessor
    {
        public static List<ModelItem> GetDwgElementsForExport(ModelItem dwg)
        {
            long ts1 = DateTimeOffset.Now.ToUnixTimeMilliseconds();

            ModelItemCollection layerChildren = NavisworksModelNodeHelper.FindLayerChildren(dwg);

            List<ModelItem> dwgElements = new List<ModelItem>();

            foreach (ModelItem layerChild in layerChildren)
            {
                dwgElements.AddRange(layerChild.Children);
            }

            return dwgElements;
        }

    }
}
