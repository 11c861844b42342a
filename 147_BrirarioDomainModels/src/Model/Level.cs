/*
 * Stores a level's name and integer elevation under the BSON elements "name" and "elevationMM",
 * and there is no parameterless constructor.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Model
{
    public class Level
    {
        [BsonElement("name")]
        public string Name { get; set; }
        [BsonElement("elevationMM")]
        public int ElevationMM { get; set; }

        public Level(string name, int elevationMM) {
            Name = name;
            ElevationMM = elevationMM;
        }
    }
}
