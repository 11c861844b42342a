using System.Collections.Generic;
using Brirario.DomainModels.Bim;
using MongoDB.Bson;
using MongoDB.Bson.Serialization;
using Xunit;

namespace Mirilix.Tests.BrirarioDomainModels
{
    public class BsonMappingTests
    {
        [Fact]
        public void BimObjectIsStoredUnderItsElementNamesAndReadBack()
        {
            var obj = new BimObject("obj-1", "src-9", "Wall", "IfcWall", new List<int> { 3, 4 }, "p1", "m1", "Level 2");
            obj.BoundingBox3D = new BoundingBox3D(0, 1, 2, 10, 11, 12);
            var set = new PropertySet { Name = "Dimensions" };
            set.Properties.Add(new Property { Name = "Height", Value = "3.5", Unit = "m" });
            obj.PropertySets.Add(set);

            BsonDocument doc = obj.ToBsonDocument();
            Assert.Equal("obj-1", doc["id"].AsString);
            Assert.False(doc.Contains("ObjectId"));
            Assert.False(doc.Contains("_id"));
            Assert.Equal(12.0, doc["boundingBox3D"]["hz"].AsDouble);
            Assert.Equal("m", doc["propertySets"][0]["properties"][0]["unit"].AsString);

            var back = BsonSerializer.Deserialize<BimObject>(doc.ToBson());
            Assert.Equal("obj-1", back.ObjectId);
            Assert.Equal("Level 2", back.LevelName);
            Assert.Equal(new List<int> { 3, 4 }, back.Shape);
            Assert.Equal("3.5", back.PropertySets[0].Properties[0].Value);
            Assert.Equal(1.0, back.BoundingBox3D.Ly);
        }

        [Fact]
        public void SchemaWithoutParameterlessConstructorIsRebuiltThroughItsConstructor()
        {
            var schema = new PropertyColorSchema("Fire rating", "Pset_WallCommon", "p1", "m1",
                new List<PropertyValue> { new PropertyValue("v1", "EI60", "ei60", new List<int> { 255, 0, 0 }) });

            BsonDocument doc = schema.ToBsonDocument();
            Assert.Equal("v1", doc["propertyValues"][0]["id"].AsString);

            var back = BsonSerializer.Deserialize<PropertyColorSchema>(doc.ToBson());
            Assert.Equal("Pset_WallCommon", back.PropertySetName);
            Assert.Equal("ei60", back.PropertyValues[0].InternalName);
            Assert.Equal(new List<int> { 255, 0, 0 }, back.PropertyValues[0].ColorRGB);
        }
    }
}
