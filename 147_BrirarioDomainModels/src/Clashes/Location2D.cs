/*
 * Stores a 2D position as whole-number x and y values, each under its own lowercase BSON element.
 */
using MongoDB.Bson.Serialization.Attributes;

namespace Brirario.DomainModels.Clashes
{
    public class Location2D
    {
        [BsonElement("x")]
        public int X { get; set; }

        [BsonElement("y")]
        public int Y { get; set; }

        public Location2D(int x, int y)
        {
            X = x;
            Y = y;
        }

    }
}
