/*
 * Static queries on the Navisworks model tree that sort nodes into BIM and DWG and place them on
 * levels. Level placement prefers an enclosing layer whose name is a known level and falls back to
 * the active grid system. The other helpers walk up the parents or run scoped searches against the
 * active document.
 */
using Brirario.DomainModels.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using ModelItem = Autodesk.Navisworks.Api.ModelItem;
using Autodesk.Navisworks.Api;
using Point3D = Autodesk.Navisworks.Api.Point3D;

namespace NavisworksExportBIM.Model
{
    public static class NavisworksModelNodeHelper
    {

        /// <summary>
        /// Returns the fixed "Unknown Level" for items whose GUID matches one hard-coded value.
        /// Otherwise it returns the nearest layer ancestor's name if that name is in levelNames,
        /// and failing that a grid level derived from the bounding box.
        /// </summary>
        public static string FindBimNodeLevelName(ModelItem node, GridSystem gridSystem, List<string> levelNames)
        {
            if (node.PropertyCategories.FindPropertyByDisplayName("Item", "GUID")?.Value.ToDisplayString().Equals("82c9b38d-470f-4808-a8b4-6c96a9966e32") == true)
            {
                return "Unknown Level";
            }

            ModelItem layerParent = FindNodeLayerParent(node);

            if (layerParent != null && levelNames.Contains(layerParent.DisplayName))
            {
                return layerParent.DisplayName;
            }
            else
            {
                BoundingBox3D bb = node.BoundingBox();

                Point3D minPoint = bb.Min;
                GridLevel minLevel = gridSystem.ClosestIntersection(minPoint).Level;

                Point3D centerPoint = bb.Center;
                GridLevel centerLevel = gridSystem.ClosestIntersection(centerPoint).Level;

                // When the bottom corner and the centre resolve to different grid levels, a point
                // 1 unit above the bottom corner decides. For example, a minimum Z of 0 resolving
                // to L1 and a centre resolving to L2 leads to probing Z = 1.
                if (!minLevel.DisplayName.Equals(centerLevel.DisplayName))
                {
                    Point3D checkPoint = new Point3D(minPoint.X, minPoint.Y, minPoint.Z + 1);
                    GridLevel checkLevel = gridSystem.ClosestIntersection(checkPoint).Level;
                    return checkLevel.DisplayName;
                }

                return minLevel.DisplayName;
            }
        }

        /// <summary>
        /// DWG nodes use only the bounding-box centre against the closest grid intersection.
        /// </summary>
        public static GridLevel FindDwgNodeLevel(ModelItem node, GridSystem gridSystem)
        {
            BoundingBox3D bb = node.BoundingBox();
            Point3D centerPoint = bb.Center;
            return gridSystem.ClosestIntersection(centerPoint).Level;
        }

        /// <summary>
        /// Only a File node with a model, whose display name or stored source file name has the
        /// extension .dwg, is non-BIM. Equals is case-sensitive, so plan.DWG counts as BIM, and all
        /// other nodes return true.
        /// </summary>
        public static bool IsNodeBIM(ModelItem node)
        {
            if (node.HasModel &&
                node.ClassDisplayName == "File")
            {
                string fileExtension = System.IO.Path.GetExtension(node.DisplayName);
                string nodeLinkStoredExtension = System.IO.Path.GetExtension(node.PropertyCategories.FindPropertyByDisplayName("Item", "Source File Name").Value.ToDisplayString());

                if (fileExtension.Equals(".dwg") || nodeLinkStoredExtension.Equals(".dwg"))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// A node counts as 2D only when its bounding box has exactly equal maximum and minimum Z.
        /// </summary>
        public static bool IsNode3D(ModelItem node)
        {
            BoundingBox3D bb = node.BoundingBox();
            if (bb.Max.Z == bb.Min.Z)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Checks the node itself first, then each parent up to the root, and returns null if no
        /// layer is found.
        /// </summary>
        public static ModelItem FindNodeLayerParent(ModelItem node)
        {
            ModelItem parentNode = node;
            while (parentNode != null)
            {
                if (parentNode.IsLayer)
                {
                    return parentNode;
                }

                parentNode = parentNode.Parent;
            }

            return null;
        }

        public static ModelItemCollection FindGeometryChildren(ModelItem node)
        {
            var search = new Search();

            var collection = new ModelItemCollection();
            collection.Add(node);

            search.Selection.CopyFrom(collection);
            // Keeps the items in the node's scope whose Item Icon equals the named constant shown.
            search.SearchConditions.Add(SearchCondition
                .HasPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemIcon).EqualValue(VariantData.FromNamedConstant(new NamedConstant("LcOaNodeIcon:8"))));

            return search.FindAll(Application.ActiveDocument, false);
        }

        public static ModelItemCollection FindLayerChildren(ModelItem node)
        {
            var search = new Search();

            var collection = new ModelItemCollection();
            collection.Add(node);

            search.Selection.CopyFrom(collection);
            search.SearchConditions.Add(SearchCondition
                .HasPropertyByName(PropertyCategoryNames.Item, DataPropertyNames.ItemType).EqualValue(VariantData.FromDisplayString("Layer")));

            return search.FindAll(Application.ActiveDocument, false);
        }
    }
}
