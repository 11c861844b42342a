/*
 * Walks a Navisworks model tree to choose the items to export and turns each one into a
 * Navisworks3DObject with triangles, color and opacity. ParseChildren recurses through the tree,
 * skips ATTDEF items when asked, records category nodes under unique names and collects exportable
 * elements. Generate3DObjects maps those elements to COM paths. For each path, Create3DObject
 * centers the fragments on their mean origin, gathers primitives through a geometry listener and
 * reads color and transparency, falling back to material properties for white. The name and
 * category dictionaries persist across calls on one instance.
 */
using Autodesk.Navisworks.Api;
using Autodesk.Navisworks.Api.ComApi;
using Autodesk.Navisworks.Api.Interop.ComApi;
using NavisworksExportBIM.Config;
using NavisworksExportBIM.GlbExport;
using NavisworksRibbon2014;
using NavisworksRibbon2014.U3D;
using Mirilix.Core.NORTEVEX;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace NavisworksExportBIM.GlbExport
{
    /// <summary>
    /// Used to generate Navisworks3DObjects for export. 
    /// </summary>
    class Navisworks3DProcessor
    {
        /// <summary>
        /// Counts how often each cleaned name has been handed out by GetName; all ParseChildren
        /// calls on this instance share it.
        /// </summary>
        protected Dictionary<string, int> m_oNamesList = new Dictionary<string, int>();
        /// <summary>
        /// Category nodes found by ParseChildren, keyed by their unique name; a key is added only
        /// once.
        /// </summary>
        protected Dictionary<string, NavisworksCategory> m_oCategories = new Dictionary<string, NavisworksCategory>();

        /// <summary>
        /// This method parse all the items in Navisworks 3D model and return the list of nav elements and list of Navis Categories to use it in order to construct the json.
        /// the returned item in the first paramerers are the itemts that have geometryr
        /// </summary>
        /// <param name="items"></param>
        /// <param name="categoryParent"></param>
        /// <param name="excludeATTDEF"></param>
        /// <param name="newItems"></param>
        /// <param name="elements"></param>
        /// <returns></returns>
        public bool ParseChildren(ModelItemCollection items, string categoryParent, bool excludeATTDEF, ref ModelItemCollection newItems, ref List<NavisworksElement> elements)
        {
            // A null collection means nothing to parse, not a failure.
            if (items == null)
            {
                return true;
            }
            // loop on all the model items
            foreach (ModelItem modelItem in items)
            {
                // exclusion of ATTDEF objects according to configuration in casae of Navisworks or NwD


                if (excludeATTDEF)
                {
                    // With excludeATTDEF, an item is dropped if its class name or that of any
                    // child or grandchild contains ATTDEF; deeper levels are not checked.
                    if (modelItem.ClassName.Contains("ATTDEF"))
                    {
                        // skip this item, not export
                        continue;
                    }
                    else
                    {
                        bool isContainsATTDEF = false;
                        if (modelItem.Children.First != null)
                        {
                            foreach (ModelItem child in modelItem.Children)
                            {

                                if (child.ClassName.Contains("ATTDEF"))
                                {
                                    // skip this item, not export
                                    isContainsATTDEF = true;
                                    break;
                                }
                                else
                                {
                                    // check children
                                    if (child.Children.First != null)
                                    {
                                        foreach (ModelItem child2 in child.Children)
                                        {
                                            if (child2.ClassName.Contains("ATTDEF"))
                                            {
                                                // skip this item, not export
                                                isContainsATTDEF = true;
                                                break;
                                            }
                                        }

                                        if (isContainsATTDEF)
                                            break;
                                    }
                                }
                            }
                        }

                        if (isContainsATTDEF)
                            continue;

                    }

                }


                // Leaf items end the recursion. Faces with geometry go straight to elements, and
                // anything else becomes an exported object.
                if (modelItem.Children == null || modelItem.Children.First == null)
                {
                    // If a face, add as if geometry with the real name.
                    if (modelItem.ClassName.ToLower() == "face" || modelItem.ClassName.ToLower() == "face set")
                    {
                        // Generate triangle geometry
                        if (modelItem.Geometry != null)
                        {
                            // Faces are added to elements only, not to newItems, and carry the
                            // current parent category name.
                            NavisworksElement el = new NavisworksElement();
                            el.ParentName = categoryParent;
                            el.Item = modelItem;
                            elements.Add(el);
                            continue;
                        }
                    }

                    // Is last in tree and root.
                    // This should hopefully indicate this is a object


                    // Add to list to extract
                    ModelItem newItem = modelItem;


                    // Elements gets an entry only when Add raised the collection's count, which
                    // keeps elements in step with newItems.
                    int count = newItems.Count;
                    newItems.Add(newItem);
                    if (count != newItems.Count)
                    {
                        NavisworksElement el = new NavisworksElement();
                        el.ParentName = categoryParent;
                        el.Item = newItem;
                        elements.Add(el);
                    }
                }
                else
                {
                    // Check the children to look for threes
                    bool bEle = false;
                    // A child qualifies when it has no geometry or has a display name, and also
                    // has exactly one instance. Counting stops at two because only one versus more
                    // matters. One qualifying child is enough to treat this item as a category.
                    int numChild = modelItem.Children.Count();
                    foreach (ModelItem child in modelItem.Children)
                    {
                        if (child.Geometry == null || !string.IsNullOrEmpty(child.DisplayName))
                        {
                            // Check Instance references
                            int numRef = 0;
                            foreach (ModelItem instanceRef in child.Instances)
                            {
                                numRef++;
                                if (numRef > 1)
                                {
                                    break;
                                }
                            }

                            if (numRef == 1)
                            {

                                bEle = true;
                                break;
                            }
                        }
                    }

                    // With no qualifying child, the item is exported as one object and is not
                    // descended into.
                    if (!bEle)
                    {
                        int count = newItems.Count;
                        newItems.Add(modelItem);
                        if (count != newItems.Count)
                        {
                            NavisworksElement el = new NavisworksElement();
                            el.ParentName = categoryParent;
                            el.Item = modelItem;
                            elements.Add(el);
                        }

                    }
                    else
                    {
                        // This will be a category
                        // Need to get a name
                        string strName = modelItem.DisplayName;
                        // An unnamed item with a single child is folded into its parent, so its
                        // children inherit categoryParent and no category is created. Otherwise
                        // GetName makes the name unique, so a second Level 1 becomes Level 1 - 2.
                        if (string.IsNullOrEmpty(strName) && numChild == 1)
                        {
                            strName = categoryParent;
                        }
                        else
                        {

                            strName = GetName(strName);
                            if (!m_oCategories.ContainsKey(strName))
                            {
                                NavisworksCategory category = new NavisworksCategory(strName, categoryParent);
                                category.Item = modelItem;
                                m_oCategories.Add(strName, category);
                            }
                        }

                        // Recursively walk the tree
                        ModelItemCollection newChildren = new ModelItemCollection();
                        // The children are copied into a new collection because the recursive call
                        // takes a ModelItemCollection.
                        foreach (ModelItem child in modelItem.Children)
                        {
                            newChildren.Add(child);
                        }

                        // Children are parsed with this category's name as their parent, and a
                        // false result stops the whole walk.
                        bool bOkay = ParseChildren(newChildren, strName, excludeATTDEF, ref newItems, ref elements);

                        if (bOkay == false)
                        {
                            return false;
                        }

                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Escape XML entities in strings.
        /// </summary>
        /// <param name="inputString"></param>
        /// <returns></returns>
        protected string EscapeXMLEntities(string inputString)
        {
            // Remove non-ANSI characters
            inputString = Regex.Replace(inputString, @"[^\u0000-\u007F]", string.Empty);

            // Every character above U+007F has been removed by now, so Büro becomes Bro and
            // distinct names can reduce to the same key in GetName.
            return inputString;
        }

        /// <summary>
        /// Check for previous use of a name, if used then add _x
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string GetName(string name)
        {
            // Uniqueness is tracked on the cleaned name, so the suffix counts every name that
            // cleans to the same text.
            name = EscapeXMLEntities(name);

            if (m_oNamesList.ContainsKey(name))
            {
                // Add name
                m_oNamesList[name] = m_oNamesList[name] += 1;
                // The counter rises once per repeat, giving Wall, then Wall - 2, then Wall - 3.
                return name + " - " + m_oNamesList[name];
            }
            else
            {
                m_oNamesList.Add(name, 1);
                return name;
            }
        }

        /// <summary>
        /// Create a 3D object using the triangles from the ModelItem
        /// </summary>
        /// <param name="oPath"></param>
        /// <param name="modelItemElement"></param>
        /// <returns></returns>
        protected Navisworks3DObject Create3DObject(InwOaPath3 oPath, Autodesk.Navisworks.Api.ModelItem modelItemElement)
        {
            // Create geometry listener
            CallbackGeomListener listener = new CallbackGeomListener();

            // Fragments to add
            InwNodeFragsColl oFrags = oPath.Fragments();
            // Used to average the fragment origins below. With no fragments the loop never runs,
            // so nothing is divided and the center stays at zero.
            int iNum = oFrags.Count;

            // This is all very experimental
            BBVector3 bbCenter = BBVector3.Zero;
            foreach (InwOaFragment3 oFrag in oFrags)
            {
                BBMatrix44 oMatrix2 = GetMatrix(oFrag);
                // The center is the mean of the fragments' transformed origins, so fragments
                // placed at x = 0 and x = 10 give a center at x = 5.
                bbCenter += BBVector3.TransformCoordinate(BBVector3.Zero, ref oMatrix2) / iNum;
            }

            // Create transformation matrix and invert
            BBMatrix44 oMatrix = BBMatrix44.Translation(bbCenter);
            Navisworks3DObject obj = new Navisworks3DObject();
            // The object keeps the translation to the center, and the inverse below puts generated
            // vertices relative to that center, so the translation restores world positions.
            obj.TransformationMatrix = oMatrix;
            listener.OFfsetTransformationMatrix = oMatrix;
            BBMatrix44 oInverted = BBMatrix44.Invert(oMatrix);

            // Add fragments from path
            foreach (InwOaFragment3 oFragment in oFrags)
            {
                listener.ActiveTransformationMatrix = GetMatrix(oFragment) * oInverted;
                // Every fragment feeds its primitives, with normals, into the same listener, so
                // obj receives one mesh and one line list from it.
                oFragment.GenerateSimplePrimitives(nwEVertexProperty.eNORMAL, listener);
            }


            obj.WorldBoundingBox.Union(listener.ActiveMesh.WorldBoundingBox);
            obj.Lines = listener.Lines;
            obj.Meshes.Add(listener.ActiveMesh);

            obj.DisplayName = modelItemElement.DisplayName;
            obj.modelItem = modelItemElement;
            // An unnamed item takes the name of its first descendant when that descendant has one.
            if (string.IsNullOrEmpty(obj.DisplayName) && modelItemElement.Descendants != null && modelItemElement.Descendants.First != null)
            {
                if (!string.IsNullOrEmpty(modelItemElement.Descendants.First.DisplayName))
                {
                    obj.DisplayName = modelItemElement.Descendants.First.DisplayName;

                }
            }

            // Get a geometry object
            ModelGeometry geometry = modelItemElement.Geometry;

            // Without its own geometry, the item's tree is searched by following only the first
            // child at each level, stopping at the first geometry found; siblings are never
            // checked.
            if (geometry == null && modelItemElement.Children != null)
            {
                ModelItem child = modelItemElement.Children.First;
                while (child != null)
                {
                    geometry = child.Geometry;

                    if (geometry != null)
                    {
                        break;
                    }

                    if (child.Children != null)
                    {
                        child = child.Children.First;
                    }
                    else
                    {
                        child = null;
                    }
                }
            }

            if (geometry != null)
            {
                obj.HasGeometry = true;
                // Transparency above 1 is read as a percentage and otherwise as a fraction, so 40
                // gives opacity 0.6 and 0.25 gives 0.75.
                if (geometry.ActiveTransparency > 1)
                {
                    obj.Opacity = (1.0f - (((float)geometry.ActiveTransparency) / 100));
                }
                else
                {
                    obj.Opacity = (1.0f - ((float)geometry.ActiveTransparency));
                }

                // Color channels are fractions scaled to 0-255 and truncated, so 0.5 gives 127.
                int iActiveColorR = (int)(255 * (geometry.ActiveColor.R));
                int iActiveColorG = (int)(255 * (geometry.ActiveColor.G));
                int iActiveColorB = (int)(255 * (geometry.ActiveColor.B));

                obj.ActiveColor = System.Drawing.Color.FromArgb(iActiveColorR, iActiveColorG, iActiveColorB);
            }

            // Get autocad color + transparency
            if (obj.ActiveColor.R == 255 && obj.ActiveColor.G == 255 && obj.ActiveColor.B == 255)
            {
                // A pure white color is replaced from material properties when they can be read.
                GetACADColor(modelItemElement, ref obj);
            }

            return obj;
        }

        /// <summary>
        /// Get the matrix 3 from the fragment.
        /// </summary>
        /// <param name="frag"></param>
        /// <returns></returns>
        private static BBMatrix44 GetMatrix(InwOaFragment3 frag)
        {
            // Get transform matrix from world space to local space for the model
            InwLTransform3f trans = frag.GetLocalToWorldMatrix();
            // Indices 1 to 16 are read, so the transform array is expected to be 1-based. Each run
            // of four fills one matrix row, starting with M11 to M14.
            Array matrix = ((Array)trans.Matrix);

            // Assign the in-world matrix to a homogeneous matrix after
            BBMatrix44 matrixHomogeneous = new BBMatrix44();

            matrixHomogeneous.M11 = (double)matrix.GetValue(1);
            matrixHomogeneous.M12 = (double)matrix.GetValue(2);
            matrixHomogeneous.M13 = (double)matrix.GetValue(3);
            matrixHomogeneous.M14 = (double)matrix.GetValue(4);

            matrixHomogeneous.M21 = (double)matrix.GetValue(5);
            matrixHomogeneous.M22 = (double)matrix.GetValue(6);
            matrixHomogeneous.M23 = (double)matrix.GetValue(7);
            matrixHomogeneous.M24 = (double)matrix.GetValue(8);

            matrixHomogeneous.M31 = (double)matrix.GetValue(9);
            matrixHomogeneous.M32 = (double)matrix.GetValue(10);
            matrixHomogeneous.M33 = (double)matrix.GetValue(11);
            matrixHomogeneous.M34 = (double)matrix.GetValue(12);

            matrixHomogeneous.M41 = (double)matrix.GetValue(13);
            matrixHomogeneous.M42 = (double)matrix.GetValue(14);
            matrixHomogeneous.M43 = (double)matrix.GetValue(15);
            matrixHomogeneous.M44 = (double)matrix.GetValue(16);

            // And that's it!
            return matrixHomogeneous;
        }

        /// <summary>
        /// Get ACAD color and assign it to nwObject. 
        /// </summary>
        /// <param name="modelItem"></param>
        /// <param name="nwObject"></param>
        protected void GetACADColor(ModelItem modelItem, ref Navisworks3DObject nwObject)
        {
            // Get the property category
            PropertyCategory propCategory = modelItem.PropertyCategories.FindCategoryByName("LcOaProteinMaterialAttribute");

            // Without that property category, the object keeps the color and opacity
            // Create3DObject gave it.
            if (propCategory != null)
            {
                foreach (DataProperty prop in propCategory.Properties)
                {
                    string propName = prop.ToString();
                    // Matches property text of the form R:0.5, G:0.2, B:0.1, A:1, and the first
                    // property that matches sets color and opacity.
                    Regex regex = new Regex(@"R:(?<red>([0-9,.]+)), G:(?<green>([0-9,.]+)), B:(?<blue>([0-9,.]+)), A:(?<alpha>([0-9,.]+))");
                    Match match = regex.Match(propName);

                    if (match.Success == true)
                    {
                        Group red = match.Groups["red"];
                        Group green = match.Groups["green"];
                        Group blue = match.Groups["blue"];
                        Group alpha = match.Groups["alpha"];

                        float fRed;
                        // Parsing follows the current culture, and a failed parse leaves 0, so an
                        // unreadable channel becomes 0 and an unreadable alpha gives opacity 0.
                        float.TryParse(red.Value, out fRed);

                        float fGreen;
                        float.TryParse(green.Value, out fGreen);

                        float fBlue;
                        float.TryParse(blue.Value, out fBlue);

                        float fAlpha;
                        float.TryParse(alpha.Value, out fAlpha);

                        nwObject.HasGeometry = true;
                        nwObject.Opacity = fAlpha;
                        nwObject.ActiveColor = System.Drawing.Color.FromArgb((int)(255 * fRed), (int)(255 * fGreen), (int)(255 * fBlue));
                        break;
                    }
                }

                // A second pass lets the first property whose name contains _reflectance override
                // the opacity just set, if its text has a Double value.
                foreach (DataProperty prop in propCategory.Properties)
                {
                    if (prop.Name.Contains("_reflectance"))
                    {
                        string propName = prop.ToString();
                        Regex regex = new Regex(@"Double:(?<double>([0-9,.]+))");
                        Match match = regex.Match(propName);

                        if (match.Success == true)
                        {
                            Group alpha = match.Groups["double"];

                            float fAlpha;
                            float.TryParse(alpha.Value, out fAlpha);
                            nwObject.Opacity = fAlpha;
                            nwObject.HasGeometry = true;
                            break;
                        }
                    }
                }
            }
        }






        /// <summary>
        /// Generate 3D Objects. //iterate on the list of nav elements and created the nav3d object
        /// </summary>
        /// <returns></returns>
        public void Generate3DObjects(ref List<Navisworks3DObject> geometryObjList, List<NavisworksElement> elements)
        {


            // The above obtained ModelItemCollection item must be put in the ModelItemCollection
            ModelItemCollection colBIM360Navisworks = new ModelItemCollection();

            // The order in which items are added here sets the index used below to pair COM paths
            // with model items.
            foreach (var elem in elements)
            {
                colBIM360Navisworks.Add(elem.Item);
            }

            // Get COM Paths
            InwOpSelection comSelection = ComApiBridge.ToInwOpSelection(colBIM360Navisworks);

            int count = 0;
            // Paths are expected to come back in the same order and number as the items in
            // colBIM360Navisworks.
            foreach (InwOaPath3 path in comSelection.Paths())

            {
                // The nth path is paired with the nth item by this counter.
                ModelItem item = colBIM360Navisworks[count];
                Navisworks3DObject obj = Create3DObject(path, item);

                // Add to list
                geometryObjList.Add(obj);
                count++;

            }
        }


    }
}
