/*
 * Plain data types for the project list. A Project holds an id, a name and its Model entries, and
 * each Model has an id, a name, a file name and discipline names. JsonProperty maps each property
 * to a lowercase key, so ProjectsLoader can deserialize a server response straight into these
 * classes. DbAccessMode only carries three integer codes.
 */
namespace CalvoNia.Project
{
    using CalvoNia.Utils;
    using System.Collections.Generic;

    public class DbAccessMode
    {
        /// <summary>
        /// These are static readonly rather than const, so the codes 0, 1 and 2 cannot be used as
        /// switch case labels.
        /// </summary>
        public static readonly int WRITE = 0;
        public static readonly int OVERWRITE = 1;
        public static readonly int DELETE = 2;

        public DbAccessMode() { }
    }

    public class Model
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "fileName")]
        public string FileName { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "disciplines")]
        public List<string> Disciplines { get; set; }

        /// <summary>
        /// Newtonsoft.Json uses this parameterless constructor, so a response without a
        /// "disciplines" key still leaves an empty list rather than null.
        /// </summary>
        public Model()
        {
            this.Disciplines = new List<string>();
        }

        /// <summary>
        /// Stores the caller's list reference itself, null included; no default list is made here.
        /// </summary>
        public Model(string id, string name, string fileName, List<string> disciplines)
        {
            Id = id;
            Name = name;
            FileName = fileName;
            this.Disciplines = disciplines;
        }
    }

    public class Project
    {
        [Newtonsoft.Json.JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "name")]
        public string Name { get; set; }

        [Newtonsoft.Json.JsonProperty(PropertyName = "models")]
        public List<Model> Models { get; set; }

        public Project()
        {
            // As with Model, an object built this way or by deserialization starts with an empty
            // model list.
            this.Models = new List<Model>();
        }

        public Project(string id, string name, List<Model> models)
        {
            Id = id;
            Name = name;
            Models = models;
        }
    }
}
