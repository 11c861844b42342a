/*
 * Builds the metadata dictionary attached to exported AEC objects for this AutoCAD release.
 * GetMetadata picks a comma-separated property list from application settings by the object's
 * runtime full type name and hands it to GatherResources. GatherResources reads each named
 * property through GetResourceNameAndValue, then, unless told not to, opens the object's style and
 * reads the style properties, which AddPropertiesToStyle extends for some types, and finally adds
 * layer and color for entities. AddMaterialToMetadata can append a translated material entry to an
 * object's metadata, and GetExportedTypes loads three type-name lists from settings into
 * base-class fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.AutoCAD.DatabaseServices;
using Mirilix.AcadAddin;
using Mirilix.AcadAECObjectHandler;
using Mirilix.Plugin.Localization;

namespace Mirilix.Acad243AECObjectHandler
{
    /// <summary>
    /// Custom implementations of AECObjectHandlers for Acad 24.3.
    /// </summary>
    class Acad243AECObjectHandler : AECObjectHandler
    {
        /// <summary>
        /// Implementation of AddMaterialToMetadata() for Acad 24.3.
        /// </summary>
        protected override void AddMaterialToMetadata(AcadAddin.AECObject aecObject, string materialName)
        {
            // A null material name leaves the metadata untouched; otherwise the key is the
            // localized text for MATERIAL_PROPERTY.
            if (materialName != null)
            {
                // Add this as last item.
                var property =
                    CoreLoc.Translated.GetResourceManager()
                        .GetString(
                            MATERIAL_PROPERTY);
                // The dictionary is created here when missing, so this works whether or not
                // GetMetadata filled it.
                if (aecObject.Metadata.Properties == null)
                {
                    aecObject.Metadata.Properties = new Dictionary<string, string>();
                }
                // Dictionary.Add throws if the translated material key is already present, so one
                // object can take only one material entry.
                aecObject.Metadata.Properties.Add(property, 
                    materialName);
            }
        }

        /// <summary>
        /// Gets the list of exported types from the settings file. Settings are lists of entity names.
        /// </summary>
        protected override void GetExportedTypes()
        {
            // String.Split does not trim, so "Wall, Slab" yields "Wall" and " Slab", and an empty
            // setting yields a list holding one empty string.
            _commonExport = Properties.Settings.Default.Types_With_Common_Export.Split(',').ToList();
            _individualExport = Properties.Settings.Default.Types_With_Individual_Export.Split(',').ToList();
            _combinedBodiesRequired = Properties.Settings.Default.Types_Requiring_Combined_Bodies.Split(',').ToList();
        }

        /// <summary>
        /// Implementation of GetMetadata() for Acad 24.3.
        /// </summary>
        public override ElementData GetMetadata(DBObject currentObj)
        {
            var properties = string.Empty;

            // Matching uses the exact runtime type name, so a subclass of a listed type falls
            // through to the default branch.
            var fullClassName = currentObj.GetType().FullName;
            // Add metadata specific to different objects
            switch (fullClassName)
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
                    // Roofs skip the style lookup, but still get layer and color if they are
                    // entities.
                    return GatherResources(properties, currentObj, false);
                case MEMBER_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Member;
                    return GatherResources(properties, currentObj);
                case RAILING_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Railing;
                    return GatherResources(properties, currentObj);
                case STAIR_FULL_NAME:
                    properties = Properties.Settings.Default.AEC_Properties_Stair;
                    // dynamic resolves CalculatorData at runtime, so the stair type needs no
                    // static cast here.
                    dynamic stair = currentObj;
                    var calcProperties = Properties.Settings.Default.AEC_Properties_Stair_CalculatorData;
                    // The calculator data is read without style properties and its entries are
                    // then merged into the stair's own dictionary.
                    var calcData = GatherResources(calcProperties, stair.CalculatorData, false);
                    var data = GatherResources(properties, currentObj);
                    foreach (KeyValuePair<string, string> value in calcData.Properties)
                    {
                        // Add throws if a calculator key matches one already gathered from the
                        // stair itself.
                        data.Properties.Add(value.Key, value.Value);
                    }
                    return data;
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
                // Callers receive null for any type not listed above and must handle it.
                default:
                    // Return null if not one of above.
                    return null;
            }
        }

        /// <summary>
        /// Implementation of GatherResources() for Acad 24.3.
        /// </summary>
        protected override ElementData GatherResources(string properties, object aecObject, bool addStyleProperties = true)
        {
            var styleProperties = Properties.Settings.Default.AEC_StyleProperties;

            // The style list is extended before splitting, so window, door, stair and railing
            // extras are read from the style object, not from the element.
            styleProperties = AddPropertiesToStyle(aecObject, styleProperties);

            var data = new ElementData { Properties = new Dictionary<string, string>() };
            // Each comma-separated name is resolved in turn; a null tuple means the property could
            // not be read and is skipped.
            var propList = properties.Split(separator: ',').ToList();
            var styleList = styleProperties.Split(',').ToList();
            var manager =
                CoreLoc.Translated.GetResourceManager();

            foreach (var prop in propList)
            {
                var tuple = GetResourceNameAndValue(aecObject, prop, manager);
                if (tuple != null)
                {
                    // A translated name that appears twice in the lists makes Add throw.
                    data.Properties.Add(tuple.Item1, tuple.Item2);
                }
            }
            if (addStyleProperties)
            {
                // Try to get the name of style.
                using (var trans = HostApplicationServices.WorkingDatabase
                .TransactionManager.StartOpenCloseTransaction())
                {
                    // The style id is read by reflection through STYLE_ID_PROPERTY, so any object
                    // exposing that property works; the open-close transaction only reads and is
                    // disposed by the using block without a commit.
                    DBObject style =
                        trans.GetObject(
                            (ObjectId)aecObject.GetType().GetProperty(STYLE_ID_PROPERTY)?
                                .GetValue(aecObject, null),
                            OpenMode.ForRead);

                    // A null style returns only the element properties, without layer and color.
                    if (style == null) { return data; }

                    foreach (var item in styleList)
                    {
                        var tuple = GetResourceNameAndValue(style, item, manager);
                        if (tuple != null)
                        {
                            data.Properties.Add(tuple.Item1, tuple.Item2);
                        }
                    }
                }
            }

            // Get layer and color.
            if (aecObject is Entity ent)
            {
                // Only Entity instances get layer and color, under localized keys.
                data.Properties.Add(manager.GetString(LAYER_PROPERTY), ent.Layer);
                // ColorNameForDisplay gives readable text such as a color name or index rather
                // than raw values.
                data.Properties.Add(manager.GetString(COLOR_PROPERTY), ent.Color.ColorNameForDisplay);
            }
            return data;
        }

        /// <summary>
        /// Implementation of AddPropertiesToStyle() for Acad 24.3.
        /// </summary>
        protected override string AddPropertiesToStyle(object aecObject, string styleProperties)
        {
            var additionalStyleProps = string.Empty;
            // Types not listed keep the base style list unchanged.
            switch (aecObject.GetType().FullName)
            {
                case WINDOW_FULL_NAME:
                    additionalStyleProps = Properties.Settings.Default.AEC_Properties_Window;
                    break;
                case DOOR_FULL_NAME:
                    additionalStyleProps = Properties.Settings.Default.AEC_Properties_Door;
                    break;
                case STAIR_FULL_NAME:
                    // Style and Styles properties do not follow pattern, so we need to add it manually.
                    additionalStyleProps = Properties.Settings.Default.AEC_Properties_Stair_Style;
                    break;
                case RAILING_FULL_NAME:
                    additionalStyleProps = Properties.Settings.Default.AEC_Properties_Railing_Style;
                    break;
            }
            if (!string.IsNullOrEmpty(additionalStyleProps))
            {
                // The extra names are appended with a comma, so "Name,Description" plus "Width"
                // becomes "Name,Description,Width".
                styleProperties = String.Join(",", new[] { styleProperties, additionalStyleProps });
            }
            return styleProperties;
        }
    }
}
