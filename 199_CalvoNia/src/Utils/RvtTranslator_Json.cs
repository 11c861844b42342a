using Brirario.DomainModels.Bim;
using Newtonsoft.Json;
using System.Collections.Generic;
using System.IO;

namespace CalvoNia.Utils
{
    // RvtTranslator_Json class for serializing bimObjects
    // in a Revit model into a json file
    internal class RvtTranslator_Json
    {
        private List<BimObject> bimObjects;

        // RvtTranslator_Json class constructor
        public RvtTranslator_Json()
        {
            bimObjects = new List<BimObject>();
        }

        public void AddBimObject(BimObject bimObject)
        {
            bimObjects.Add(bimObject);
        }

        /// <summary>
        /// Overwrites any existing file and writes every object added so far as one JSON array, in
        /// insertion order. With nothing added, the file holds "[]".
        /// </summary>
        public void Write2Json(string filepath)
        {
            using (StreamWriter file = File.CreateText(filepath))
            {
                JsonSerializer serializer = new JsonSerializer();
                serializer.Serialize(file, this.bimObjects);
            }
        }
    }
}
