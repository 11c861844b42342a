/*
 * JSON shape of a project with its id, name and models. The parameterless constructor starts
 * Models empty, so a project without a models key has an empty list.
 */
using Newtonsoft.Json; 
using System.Collections.Generic;

namespace NavisworksExportBIM.Project
{
    public class Project
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [JsonProperty(PropertyName = "models")]
        public List<Model> Models { get; set; }

        public Project() {
            this.Models = new List<Model>();
        }

        public Project(string id, string name, List<Model> models)
        {
            this.Id = id;
            this.Name = name;
            this.Models = models;
        }
    }
}
