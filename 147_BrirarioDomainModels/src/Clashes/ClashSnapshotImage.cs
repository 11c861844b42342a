/*
 * Records one snapshot image by id, file name and level name, each stored under a lowercase BSON
 * element.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Clashes
{
    public class ClashSnapshotImage
    {
        [BsonElement("id")]
        public string Id { get; set; }

        [BsonElement("fileName")]
        public string FileName { get; set; }

        [BsonElement("levelName")]
        public string LevelName { get; set; }
    }
}
