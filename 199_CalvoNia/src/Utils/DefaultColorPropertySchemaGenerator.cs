using Brirario.DomainModels.Bim;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace CalvoNia.Utils
{
    /// <summary>
    /// Writes propertyColorSchema.json into the plugin output folder, with one entry per IFC type
    /// listed in Config/ifcTypesColors.json.
    /// </summary>
    public class DefaultColorPropertySchemaGenerator
    {
        /// <summary>
        /// Each entry's value is the raw IFC type string, matched under this property set and name.
        /// </summary>
        public const string DefaultColorPropertySet = "Item";
        public const string DefaultColorPropertyName = "IfcType";

        public void GeneratePropertyColorSchemaFile(string projectId, string modelId)
        {
            // Let the system know we are working...this complex work could case the UI to lock up
            Application.DoEvents();

            // Fetch our known IFC Types that we generate custom colors too.
            Dictionary<string, List<int>> ifcSchemaTypes = GetIfcTypesColors();

            // This will be our output colorPropertySchema json array.
            List<PropertyValue> colorPropertySchema = new List<PropertyValue>();

            // Iterate over our set of IFC Types to colors
            foreach (KeyValuePair<string, List<int>> entry in ifcSchemaTypes)
            {
                string ifcType = entry.Key;
                List<int> ifcTypeColor = entry.Value;
                string userFriendlyIfcTypeName = GetUserFriendlyIfcTypeName(ifcType);

                // A new GUID is made on every run, so entry ids differ between exports of the same
                // model.
                PropertyValue colorPropertyValue = new PropertyValue(
                    System.Guid.NewGuid().ToString(),
                    userFriendlyIfcTypeName,
                    ifcType,
                    ifcTypeColor
                    );

                colorPropertySchema.Add(colorPropertyValue);
            }

            // Create our ColorPropertySchema
            PropertyColorSchema propertyColorSchema = new PropertyColorSchema(
                DefaultColorPropertyName,
                DefaultColorPropertySet,
                projectId,
                modelId,
                colorPropertySchema
                );

            var path = "propertyColorSchema.json";
            // File.CreateText overwrites any existing schema file.
            using (StreamWriter w = File.CreateText(WelvoDorSystem.Instance.PluginOutputDir + "\\" + path))
            {
                // Serialize the Default IFC Types and colors to a propertyColorSchema
                JsonSerializer jsonSerializer = new JsonSerializer();
                jsonSerializer.Serialize(w, propertyColorSchema);
            }
        }

        private string GetUserFriendlyIfcTypeName(string ifcType)
        {
            // This regex is used to convert C# object names to user friendly full names
            // Example IfcDoorFrame => Door Frame
            ifcType = ifcType.Replace("Ifc", "");
            // Every "Ifc" occurrence is removed, not just the prefix. For example,
            // "IfcStairFlight" becomes "StairFlight", then " Stair Flight", then "Stair Flight".
            return Regex.Replace(ifcType, "([A-Z])", " $1",
                RegexOptions.Compiled).Trim();

        }

        /// <summary>
        /// Throws if the config file is missing. Keys are IFC type names, and the colour lists are
        /// passed through exactly as the file holds them.
        /// </summary>
        private Dictionary<string, List<int>> GetIfcTypesColors()
        {
            // read json file from the Config folder beside the assembly
            var folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string jsonfile = Path.Combine(folder, "Config") + "\\ifcTypesColors.json";

            return JsonConvert.DeserializeObject<Dictionary<string, List<int>>>(File.ReadAllText(jsonfile));
        }

    }
}
