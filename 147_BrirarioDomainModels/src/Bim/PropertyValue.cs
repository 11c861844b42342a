/*
 * Gives one value of a property a display name, an internal name and a colour, with its identifier
 * stored under the BSON element name id.
 */
using System.Collections.Generic;
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Bim
{
    public class PropertyValue
    {
        [BsonElement("id")]
        public string PropertyValueId { get; set; }

        [BsonElement("name")]
        public string Name { get; set; }

        [BsonElement("internalName")]
        public string InternalName { get; set; }

        /// <summary>
        /// Colour as a list of integers; neither the number of components nor the range of each one
        /// is checked here.
        /// </summary>
        [BsonElement("colorRGB")]
        public List<int> ColorRGB { get; set; }

        public PropertyValue(string propertyValueId, string name, string internalName, List<int> colorRGB) {
            this.PropertyValueId = propertyValueId;
            this.Name = name;
            this.InternalName = internalName;
            this.ColorRGB = colorRGB;
        }
    }
}
