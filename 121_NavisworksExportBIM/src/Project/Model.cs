/*
 * JSON shape of one model in a project, mapped to lowercase keys. The parameterless constructor
 * starts Disciplines as an empty list, so a deserialized model missing the disciplines key still
 * has an empty list. The full constructor stores the given list as is.
 */
using Newtonsoft.Json;
using System.Collections.Generic;

namespace NavisworksExportBIM.Project
{
    public class Model
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "fileName")]
        public string FileName { get; set; }

        [JsonProperty(PropertyName = "disciplines")]
        public List<string> Disciplines { get; set; }

        public Model() {
            this.Disciplines = new List<string>();
        }

        public Model(string id, string name, string fileName, List<string> disciplines)
        {
            this.Id = id;
            this.Name = name;
            this.FileName = fileName;
            this.Disciplines = disciplines;
        }
    }
}
