/*
 * Stores a 3D position as whole-number x, y and z values, so fractional coordinates cannot be kept
 * in this type.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Clashes
{
    public class Location3D
    {
        [BsonElement("x")]
        public int X { get; set; }

        [BsonElement("y")]
        public int Y { get; set; }

        [BsonElement("z")]
        public int Z { get; set; }

        public Location3D(int x, int y, int z)
        {
            X = x;
            Y = y;
            Z = z;
        }

    }
}
