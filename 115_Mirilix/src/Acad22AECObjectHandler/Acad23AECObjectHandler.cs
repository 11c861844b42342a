/*
 * Builds export metadata for AutoCAD Architecture objects from comma-separated property lists kept
 * in application settings. GetMetadata picks a list by the object's exact runtime type name and
 * hands it to GatherResources. GatherResources resolves each listed name through the base class's
 * GetResourceNameAndValue, then, for most types, does the same on the object's style, and finally
 * appends layer and colour for entities. Display names for the material, layer and colour keys
 * come from the project's resource file. GetExportedTypes fills the base class's three type lists
 * from settings.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Autodesk.AutoCAD.Runtime;
using System.Resources;

using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.AcadAddin;
using Mirilix.AcadAECObjectHandler;

namespace Mirilix.Acad22AECObjectHandler
{
    class Acad23AECObjectHandler : AECObjectHandler
    {
        /// <summary>
        /// A null material leaves the metadata unchanged; because Dictionary.Add is used, calling
        /// this twice for the same object throws ArgumentException on the duplicate key.
        /// </summary>
        protected override void AddMaterialToMetadata(AECObject aecObject, string materialName)
        {
            if (materialName != null)
            {
                ResourceManager rm = new System.Resources.ResourceManager(typeof(Mirilix.Acad22AECObjectHandler.Properties.Resources));
                string materialPropertyName = rm.GetString(MATERIAL_PROPERTY);

                // The dictionary is created on first use, so metadata whose Properties was never
                // set can still receive the material.
                if(aecObject.Metadata.Properties is null)
                    aecObject.Metadata.Properties = new Dictionary<string, string>();

                aecObject.Metadata.Properties.Add(materialPropertyName, materialName);
                
            }
        }

        protected override void GetExportedTypes()
        {
            // String.Split does no trimming, so a setting such as "A, B" yields " B" with a
            // leading space, which will not match "B".
            _commonExport = Properties.Settings.Default.Types_With_Common_Export.Split(',').ToList();
            _individualExport = Properties.Settings.Default.Types_With_Individual_Export.Split(',').ToList();
            _combinedBodiesRequired = Properties.Settings.Default.Types_Requiring_Combined_Bodies.Split(',').ToList();
        }

        /// <summary>
        /// Matching is on the exact FullName, so derived types fall through to default and get
        /// null. The roof case passes false, so roofs carry no style properties.
        /// </summary>
        public override ElementData GetMetadata(DBObject currentObj)
        {
            string propString = String.Empty;
            string type = currentObj.GetType().FullName;

            switch (type)
            {
                case WALL_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_WALL;

                    return GatherResources(propString, currentObj);

                case SLAB_FULL_NAME:
                case ROOF_SLAB_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_SlabBase;

                    return GatherResources(propString, currentObj);

                case MASS_ELEMENT_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_MassElement;

                    return GatherResources(propString, currentObj);

                case ROOF_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_Roof;

                    return GatherResources(propString, currentObj, false);

                case MEMBER_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_Member;

                    return GatherResources(propString, currentObj);

                case RAILING_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_Railing;

                    return GatherResources(propString, currentObj);

                case STAIR_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_Stair;

                    // Add calculator data
                    dynamic properties = currentObj;
                    string stairCalcProp = Properties.Settings.Default.AEC_Properties_Stair_CalculatorData;

                    // Calculator values are gathered without style lookup and then merged into the
                    // base stair result; a name present in both lists makes Add throw.
                    var calculatorProps = GatherResources(stairCalcProp, properties.CalculatorData, false);
                    var stairBaseProps = GatherResources(propString, currentObj);

                    foreach (KeyValuePair<string, string> prop in calculatorProps.Properties)
                        stairBaseProps.Properties.Add(prop.Key, prop.Value);

                    return stairBaseProps;

                case SPACE_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_Space;

                    return GatherResources(propString, currentObj);

                case CURTAIN_WALL_UNIT_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_CurtainWallUnit;

                    return GatherResources(propString, currentObj);

                case DOOR_FULL_NAME:
                case WINDOW_FULL_NAME:
                case WINDOW_ASSEMBLY_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_OpeningBase;

                    return GatherResources(propString, currentObj);

                case CURTAIN_WALL_LAYOUT_FULL_NAME:
                    propString = Properties.Settings.Default.AEC_Properties_CurtainWallLayout;

                    return GatherResources(propString, currentObj);

                default:
                    return null;
            }
        }
        /// <summary>
        /// Entries are added in three stages: the object's own properties, then style properties
        /// when requested, then layer and colour for entities. Any repeated display name across
        /// stages throws from Dictionary.Add.
        /// </summary>
        protected override ElementData GatherResources(string properties, object aecObject, bool addStyleProperties = true)
        {
            string stylePropertyList = Properties.Settings.Default.AEC_StyleProperties;

            // This runs even when addStyleProperties is false, in which case the extended list is
            // built but never read.
            stylePropertyList = AddPropertiesToStyle(aecObject, stylePropertyList);

            ElementData propertyValues = new();
            propertyValues.Properties = new Dictionary<string, string>();

            List<string> propList = properties.Split(',').ToList();
            List<string> stylePropList = stylePropertyList.Split(',').ToList();
            // Display names come from the resource file; a name lookup that returns null would
            // fail when used as a dictionary key.
            ResourceManager rm = new System.Resources.ResourceManager(typeof(Mirilix.Acad22AECObjectHandler.Properties.Resources));

            foreach (var prop in propList)
            {
                var nameValue = GetResourceNameAndValue(aecObject, prop, rm);

                // A null result skips the property, so unresolved names drop out silently rather
                // than adding empty entries.
                if (nameValue is not null)
                    propertyValues.Properties.Add(nameValue.Item1, nameValue.Item2);
            }

            if (addStyleProperties)
            {
                // An OpenCloseTransaction opens the style read-only and closes it on dispose, so
                // nothing is committed to the drawing.
                using (OpenCloseTransaction tr = HostApplicationServices.WorkingDatabase.TransactionManager.StartOpenCloseTransaction())
                {
                    // The object must expose a property named by STYLE_ID_PROPERTY; if GetProperty
                    // finds none, the null unboxes into ObjectId and throws
                    // NullReferenceException.
                    DBObject style = tr.GetObject((ObjectId)aecObject.GetType().GetProperty(STYLE_ID_PROPERTY)?.GetValue(aecObject), OpenMode.ForRead);

                    if (style is null)
                        return propertyValues;

                    foreach (var sprop in stylePropList)
                    {
                        var nameValue = GetResourceNameAndValue(style, sprop, rm);

                        if (nameValue is not null)
                            propertyValues.Properties.Add(nameValue.Item1, nameValue.Item2);
                    }
                }
            }

            // Objects that are not Entity instances, such as non-entity helper data, get no layer
            // or colour.
            Entity bbObj = aecObject as Entity;

            if (!(bbObj is null))
            {
                propertyValues.Properties.Add(rm.GetString(LAYER_PROPERTY), bbObj.Layer);
                // ColorNameForDisplay gives the readable colour name rather than a numeric index.
                propertyValues.Properties.Add(rm.GetString(COLOR_PROPERTY), bbObj.Color.ColorNameForDisplay);
            }

            return propertyValues;
        }

        /// <summary>
        /// Window, door, stair and railing objects return the given style list joined with the list
        /// from that type's own setting. Other types return the given style list.
        /// </summary>
        protected override string AddPropertiesToStyle(object aecObject, string styleProperties)
        {
            // Types not listed below keep toAdd empty, and the list comes back unchanged.
            string toAdd = string.Empty;

            switch (aecObject.GetType().FullName)
            {
                case WINDOW_FULL_NAME:
                    toAdd = Properties.Settings.Default.AEC_Properties_Window;
                    break;

                case DOOR_FULL_NAME:
                    toAdd = Properties.Settings.Default.AEC_Properties_Door;
                    break;

                case STAIR_FULL_NAME:
                    toAdd = Properties.Settings.Default.AEC_Properties_Stair_Style;
                    break;

                case RAILING_FULL_NAME:
                    toAdd = Properties.Settings.Default.AEC_Properties_Railing_Style;
                    break;

                default:
                    break;
            }

            if (!(string.IsNullOrEmpty(toAdd)))
                styleProperties = string.Join(",", styleProperties, toAdd);

            return styleProperties;
        }
    }
}
