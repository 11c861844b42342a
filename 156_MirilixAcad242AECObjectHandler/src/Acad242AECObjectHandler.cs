/*
 * Turns AEC drawing objects into export metadata. GetMetadata picks a comma-separated list of
 * property names from the settings by the object's runtime type name and passes it to
 * GatherResources. GatherResources reads each listed property through GetResourceNameAndValue into
 * a dictionary keyed by localized names. It then optionally reads the object's style through an
 * open-close transaction and finally adds layer and color for entities. AddPropertiesToStyle
 * widens the style list for windows, doors, stairs and railings, GetExportedTypes fills the base
 * class's type lists from the same settings, and AddMaterialToMetadata appends a localized
 * material entry.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.Geometry;
using Mirilix.AcadAddin;
using Mirilix.AcadAECObjectHandler;
using Mirilix.Plugin.Localization;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;
using System.Reflection;
using Mirilix.Acad242AECObjectHandler.Properties;
using Autodesk.AutoCAD.Runtime;

namespace Mirilix.Acad242AECObjectHandler
{
    class Acad242AECObjectHandler : AECObjectHandler
    {
        /// <summary>
        /// A null material is ignored; otherwise the dictionary is created on first use.
        /// Dictionary.Add throws if the localized material key is already present, so a second call
        /// for the same object throws.
        /// </summary>
        protected override void AddMaterialToMetadata(AECObject aecObject, string materialName)
        {
            if (materialName != null)
            {
                string strMaterial = CoreLoc.Translated.GetResourceManager().GetString(MATERIAL_PROPERTY);

                if (aecObject.Metadata.Properties == null)
                {
                    aecObject.Metadata.Properties = new Dictionary<string, string>();
                }

                aecObject.Metadata.Properties.Add(strMaterial, materialName);
            }
        }

        protected override void GetExportedTypes()
        {
            // Each setting is a comma-separated list of full type names; an empty setting yields a
            // one-element list holding an empty string.
            _commonExport = Settings.Default.Types_With_Common_Export.Split(',').ToList();
            _individualExport = Settings.Default.Types_With_Individual_Export.Split(',').ToList();
            _combinedBodiesRequired = Settings.Default.Types_Requiring_Combined_Bodies.Split(',').ToList();
        }

        public override Mirilix.AcadAddin.ElementData GetMetadata(DBObject currentObj)
        {
            string metaProperties = string.Empty;
            dynamic stair;
            dynamic calculatorData;
            ElementData ed;
            string objectType = currentObj.GetType().FullName;

            // Matching is on the exact runtime full name, so a subclass of a listed type falls
            // through to null.
            switch (objectType)
            {
                case WALL_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_WALL;
                    return GatherResources(metaProperties, currentObj, true);
                case SLAB_FULL_NAME:
                case ROOF_SLAB_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_SlabBase;
                    return GatherResources(metaProperties, currentObj, true);
                case MASS_ELEMENT_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_MassElement;
                    return GatherResources(metaProperties, currentObj, true);
                case ROOF_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_Roof;
                    // Roofs skip the style lookup, so only their listed properties, layer and
                    // color are collected.
                    return GatherResources(metaProperties, currentObj, false);
                case MEMBER_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_Member;
                    return GatherResources(metaProperties, currentObj, true);
                case RAILING_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_Railing;
                    return GatherResources(metaProperties, currentObj, true);
                case STAIR_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_Stair;
                    stair = currentObj;
                    // The stair's CalculatorData is reached through dynamic dispatch and gathered
                    // without style properties. Its entries are then merged into the stair's own
                    // result, and a key present in both makes Add throw.
                    calculatorData = GatherResources(Settings.Default.AEC_Properties_Stair_CalculatorData, stair.CalculatorData, false);
                    ed = GatherResources(metaProperties, currentObj, true);
                    foreach (KeyValuePair<string, string> prop in calculatorData.Properties)
                    {
                        ed.Properties.Add(prop.Key, prop.Value);
                    }
                    return ed;
                case SPACE_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_Space;
                    return GatherResources(metaProperties, currentObj, true);
                case CURTAIN_WALL_UNIT_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_CurtainWallUnit;
                    return GatherResources(metaProperties, currentObj, true);
                case DOOR_FULL_NAME:
                case WINDOW_FULL_NAME:
                case WINDOW_ASSEMBLY_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_OpeningBase;
                    return GatherResources(metaProperties, currentObj, true);
                case CURTAIN_WALL_LAYOUT_FULL_NAME:
                    metaProperties = Settings.Default.AEC_Properties_CurtainWallLayout;
                    return GatherResources(metaProperties, currentObj, true);
            }

            // Unlisted types get null rather than an empty ElementData.
            return null;
        }
        protected override Mirilix.AcadAddin.ElementData GatherResources(string properties, Object aecObject, bool addStyleProperties = true)
        {
            var styleProperties = Settings.Default.AEC_StyleProperties;
            // For a door with the default settings this becomes
            // "Name,Description,GlassThickness,FrameWidth,FrameDepth,DoorShape,DoorType". These
            // names are read from the style object, not from the door itself.
            styleProperties = AddPropertiesToStyle(aecObject, styleProperties);

            ElementData ed = new ElementData();
            ed.Properties = new Dictionary<string, string>();

            // Names are used exactly as split, so a space after a comma becomes part of the name.
            List<string> objTypeProps = properties.Split(',').ToList();
            List<string> styleTypeProps = styleProperties.Split(',').ToList();
            ResourceManager rm = CoreLoc.Translated.GetResourceManager();

            foreach (var prop in objTypeProps)
            {
                // Null pairs are skipped, and a repeated localized name makes Add throw.
                Tuple<string, string> resourceValuePair = GetResourceNameAndValue(aecObject, prop, rm);
                if (resourceValuePair != null)
                {
                    ed.Properties.Add(resourceValuePair.Item1, resourceValuePair.Item2);
                }
            }

            if (addStyleProperties)
            {
                var db = HostApplicationServices.WorkingDatabase;

                using (OpenCloseTransaction tr = db.TransactionManager.StartOpenCloseTransaction())
                {
                    // The style id is fetched by reflection from the property named by
                    // STYLE_ID_PROPERTY, and the style object is opened read-only inside the
                    // open-close transaction.
                    DBObject styleObj = tr.GetObject((ObjectId)aecObject.GetType().GetProperty(STYLE_ID_PROPERTY)?.GetValue(aecObject, null), OpenMode.ForRead);

                    if (styleObj == null)
                    {
                        // Returning here also drops the layer and color entries added further
                        // down.
                        return ed;
                    }

                    foreach (var styleProp in styleTypeProps)
                    {
                        Tuple<string, string> styleValuePair = GetResourceNameAndValue(styleObj, styleProp, rm);
                        if (styleValuePair != null)
                        {
                            ed.Properties.Add(styleValuePair.Item1, styleValuePair.Item2);
                        }
                    }
                }

            }

            // Only entities get layer and color entries; the color is stored as its display name.
            Entity en = aecObject as Entity;

            if (en != null)
            {
                ed.Properties.Add(rm.GetString(LAYER_PROPERTY), en.Layer);
                ed.Properties.Add(rm.GetString(COLOR_PROPERTY), en.Color.ColorNameForDisplay);
            }

            return ed;
        }

        /// <summary>
        /// Appends type-specific names to the shared style list; for any other type the list is
        /// returned unchanged.
        /// </summary>
        protected override string AddPropertiesToStyle(object aecObject, string styleProperties)
        {
            string additionalStyleProps = string.Empty;

            switch (aecObject.GetType().FullName)
            {
                case WINDOW_FULL_NAME:
                    additionalStyleProps = Settings.Default.AEC_Properties_Window;
                    break;
                case DOOR_FULL_NAME:
                    additionalStyleProps = Settings.Default.AEC_Properties_Door;
                    break;
                case STAIR_FULL_NAME:
                    additionalStyleProps = Settings.Default.AEC_Properties_Stair_Style;
                    break;
                case RAILING_FULL_NAME:
                    additionalStyleProps = Settings.Default.AEC_Properties_Railing_Style;
                    break;
            }

            // The empty check avoids a trailing comma, which would add an empty name to the split
            // list.
            if (!string.IsNullOrEmpty(additionalStyleProps))
            {
                styleProperties = string.Join(",", styleProperties, additionalStyleProps);
            }

            return styleProperties;
        }
    }
}
