using System;
using Mirilix.Plugin.Localization;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.AcadAddin;

namespace Mirilix.Acad25AECObjectHandler
{
    internal partial class Acad25AECObjectHandler : AcadAECObjectHandler.AECObjectHandler
    {
        /// <summary>
        /// Adds the material name to the metadata for the AEC object.
        /// </summary>
        /// <param name="aecObject">The AEC object to which the material name will be added.</param>
        /// <param name="materialName">The name of the material.</param>
        protected override void AddMaterialToMetadata(AECObject aecObject, string materialName)
        {
            // A null name adds nothing, but an empty string is still stored as a material entry.
            if (materialName != null)
            {
                string materialPropertyName = CoreLoc.Translated.GetResourceManager().GetString(MATERIAL_PROPERTY);
                
                // Ensure the Properties dictionary is initialized
                if (aecObject.Metadata.Properties == null)
                {
                    // The dictionary is only created when missing, so entries already gathered are
                    // kept.
                    aecObject.Metadata.Properties = new Dictionary<string, string>();
                }
                
                // Dictionary.Add throws if the translated material key is already present, so each
                // object can take a material only once.
                aecObject.Metadata.Properties.Add(materialPropertyName, materialName);
            }
        }

        /// <summary>
        /// Initializes lists of AutoCAD types that require specific export processing methods.
        /// </summary>
        protected override void GetExportedTypes()
        {
            // Each list is split on commas with no trimming, so "A, B" yields " B" as an entry. An
            // empty setting gives a list holding one empty string.
            _commonExport = Properties.Settings.Default.Types_With_Common_Export.Split(',').ToList();
            _individualExport = Properties.Settings.Default.Types_With_Individual_Export.Split(',').ToList();
            _combinedBodiesRequired = Properties.Settings.Default.Types_Requiring_Combined_Bodies.Split(',').ToList();
        }

        /// <summary>
        /// Retrieves the metadata for the current AutoCAD database object.
        /// </summary>
        /// <param name="currentObj">The current AutoCAD database object.</param>
        /// <returns>The metadata of the current object.</returns>
        public override ElementData GetMetadata(DBObject currentObj)
        {
            string properties = string.Empty;

            // Matching is on the exact runtime type name, so derived types don't match. Any
            // unlisted type returns null, which callers must handle.
            switch (currentObj.GetType().FullName)
            {
                case WALL_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_WALL;
                    return GatherResources(properties, currentObj);
                case SLAB_FULL_NAME:
                case ROOF_SLAB_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_SlabBase;
                    return GatherResources(properties, currentObj);
                case MASS_ELEMENT_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_MassElement;
                    return GatherResources(properties, currentObj);
                case ROOF_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Roof;
                    return GatherResources(properties, currentObj, false); // Set this to false because the styles don't contain values for the desired properties.
                case MEMBER_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Member;
                    return GatherResources(properties, currentObj);
                case RAILING_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Railing;
                    return GatherResources(properties, currentObj);
                case STAIR_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Stair;
                    // The dynamic binding reaches CalculatorData at run time. A type without that
                    // member throws a binder exception here rather than failing to compile.
                    dynamic stairObject = currentObj;
                    string calculatorProperties = Properties.Settings.Default.AEC_Properties_Stair_CalculatorData;
                    // Calculator data is gathered without style properties, so no style ID is
                    // needed for it.
                    dynamic calculatorObj = GatherResources(calculatorProperties, stairObject.CalculatorData, false);
                    ElementData elementDataStair = GatherResources(properties, currentObj);
                    // Calculator entries are merged into the stair's own dictionary. A key equal
                    // to one already there, such as layer or colour, makes Add throw.
                    foreach (KeyValuePair<string, string> item in calculatorObj.Properties)
                    {
                        elementDataStair.Properties.Add(item.Key , item.Value);
                    }
                    return elementDataStair;
                case SPACE_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Space;
                    return GatherResources(properties, currentObj);
                case CURTAIN_WALL_UNIT_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_CurtainWallUnit;
                    return GatherResources(properties, currentObj);
                case DOOR_FULL_NAME:
                case WINDOW_FULL_NAME:
                case WINDOW_ASSEMBLY_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_OpeningBase;
                    return GatherResources(properties, currentObj);
                case CURTAIN_WALL_LAYOUT_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_CurtainWallLayout;
                    return GatherResources(properties, currentObj);
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gathers the resources of the specified properties from the AEC object.
        /// </summary>
        /// <param name="properties">The comma-separated list of properties to gather resources for.</param>
        /// <param name="aecObject">The AEC object.</param>
        /// <param name="addStyleProperties">A boolean value indicating whether to add style properties. Default is True.</param>
        /// <returns>The element data holding the gathered properties.</returns>
        protected override ElementData GatherResources(string properties, object aecObject, bool addStyleProperties = true)
        {
            string styleProperties = Properties.Settings.Default.AEC_StyleProperties;
            // The style list is extended per type. For a door with the defaults it becomes
            // "Name,Description,GlassThickness,FrameWidth,FrameDepth,DoorShape,DoorType". It is
            // built even when addStyleProperties is false.
            styleProperties = AddPropertiesToStyle(aecObject, styleProperties);

            ElementData data = new ElementData();
            data.Properties = new Dictionary<string, string>();

            List<string> listProperties = properties.Split(',').ToList();
            List<string> listStyleProperties = styleProperties.Split(',').ToList();

            // Iterate through each property's name
            foreach (string propName in listProperties)
            {
                // Get property's resource name and value from property's name
                Tuple<string, string> resourceNameAndValue = GetResourceNameAndValue(aecObject, propName, CoreLoc.Translated.GetResourceManager());

                // A null result skips that name, so unknown or unreadable properties are left out
                // silently.
                if (resourceNameAndValue != null)
                {
                    // Object and style entries share one dictionary. Two names that resolve to the
                    // same resource key make Add throw.
                    data.Properties.Add(resourceNameAndValue.Item1, resourceNameAndValue.Item2);
                }
            }

            if (addStyleProperties)
            {
                // Open a transaction to work with the style object, which is located in the database.
                using (OpenCloseTransaction transaction = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                {
                    // Grab the style's ID and use it to grab the actual style.
                    var styleID = aecObject.GetType().GetProperty(STYLE_ID_PROPERTY)?.GetValue(aecObject, null);
                    // Whenever style properties are requested, the object must expose an ObjectId
                    // under STYLE_ID_PROPERTY, or this unboxing cast fails. The style is opened
                    // for read only, and the using block closes the transaction.
                    DBObject style = transaction.GetObject((ObjectId)styleID, OpenMode.ForRead);
                    if(style == null)
                    {
                        // Returning here also skips the layer and colour entries added below.
                        return data;
                    }

                    foreach(string propName in listStyleProperties)
                    {
                        Tuple<string, string> resourceNameAndValue = GetResourceNameAndValue(style, propName, CoreLoc.Translated.GetResourceManager());
                        if (resourceNameAndValue != null)
                        {
                            data.Properties.Add(resourceNameAndValue.Item1, resourceNameAndValue.Item2);
                        }
                    }
                }
            }

            // Cast the AEC object to an entity to grab layer and color information.
            // If this doesn't work out, the objectHandler won't store any of this information.
            if (aecObject is Entity entity)
            {
                data.Properties.Add(CoreLoc.Translated.GetResourceManager().GetString(LAYER_PROPERTY), entity.Layer);
                data.Properties.Add(CoreLoc.Translated.GetResourceManager().GetString(COLOR_PROPERTY), entity.Color.ColorNameForDisplay);
            }

            return data;
        }

        /// <summary>
        /// Adds properties to the style based on the AEC object type.
        /// </summary>
        /// <param name="aecObject">The AEC object.</param>
        /// <param name="styleProperties">The existing style properties.</param>
        /// <returns>The updated style properties.</returns>
        protected override string AddPropertiesToStyle(object aecObject , string styleProperties)
        {
            string propertiesToAdd = string.Empty;
            // Only windows, doors, stairs and railings extend the style list. Window assemblies
            // and all other types use the base list alone.
            switch (aecObject.GetType().FullName)
            {
                case WINDOW_FULL_NAME:
                    propertiesToAdd = Properties.Settings.Default.AEC_Properties_Window;
                    break;
                case DOOR_FULL_NAME:
                    propertiesToAdd = Properties.Settings.Default.AEC_Properties_Door;
                    break;
                case STAIR_FULL_NAME:
                    propertiesToAdd = Properties.Settings.Default.AEC_Properties_Stair_Style;
                    break;
                case RAILING_FULL_NAME:
                    propertiesToAdd = Properties.Settings.Default.AEC_Properties_Railing_Style;
                    break;
            }

            if (!string.IsNullOrEmpty(propertiesToAdd))
            {
                // Joining gives, for example, "Name,Description" + "DynamicPostSpacing" =
                // "Name,Description,DynamicPostSpacing". An empty base list would leave a leading
                // empty entry.
                styleProperties = string.Join(",", new string[] { styleProperties, propertiesToAdd });
            }

            return styleProperties;
        }
    }
}
