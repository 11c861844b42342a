using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using CalvoNia.Disciplines;
using CalvoNia.Utils;
using Xunit;

namespace Mirilix.Tests.CalvoNia
{
    public class CalvoNiaModelTests
    {
        const string Episode = "60f91daf-3dd7-4283-a86d-24137b73f3da";

        static Element Add(Document doc, Element e, int id, string category)
        {
            e.Id = new ElementId(id);
            e.Document = doc;
            e.UniqueId = Episode + "-" + id.ToString("x8");
            e.Category = new Category { Name = category, Id = new ElementId(-id) };
            doc.Elements[id] = e;
            return e;
        }

        // The discipline projection of a level: objects placed on the level, line-based objects
        // starting on it and family instances hosted by it, whose category names one of the
        // disciplines, listed once each by the GUID form of their unique id.
        [Fact]
        public void ListsTheObjectsOfTheDisciplinesOnTheLevelByTheirGuid()
        {
            var doc = new Document();
            var level = (Level)Add(doc, new Level { Name = "Level 1", Elevation = 10 }, 0x1ef5e, "Levels");
            var other = Add(doc, new Level { Name = "Level 2", Elevation = 20 }, 2, "Levels");
            Add(doc, new Element { LevelId = level.Id }, 10, "Walls");
            Add(doc, new Element { LevelId = other.Id }, 11, "Walls");
            Add(doc, new Element { LevelId = level.Id }, 12, "Furniture");
            var duct = Add(doc, new Element(), 13, "Ducts");
            duct.BuiltInParameters[BuiltInParameter.RBS_START_LEVEL_PARAM] = new Parameter { Value = level.Id };
            var sink = Add(doc, new FamilyInstance { LevelId = level.Id }, 14, "Plumbing Fixtures");
            sink.BuiltInParameters[BuiltInParameter.FAMILY_LEVEL_PARAM] = new Parameter { Value = level.Id };

            List<string> ids = new DisciplinesProjectionGenerator(doc).GetObjectIdsForProjectionMap(new List<string> { "WALL", "duct", "plumbing" }, "Level 1");

            var expected = new List<string> { Guid(10), Guid(13), Guid(14) };
            expected.Sort(StringComparer.Ordinal);
            ids.Sort(StringComparer.Ordinal);
            Assert.Equal(expected, ids);
            // the element id is XORed into the last 8 hex digits of the episode GUID
            Assert.Equal("60f91daf-3dd7-4283-a86d-24137b721c84", WelvoDorSystem.Instance.GetGuidFromUniqueId(level.UniqueId).ToString());
        }

        // A level name that names no level (names match by case) gives no objects.
        [Fact]
        public void ALevelNameThatNamesNoLevelGivesNoObjects()
        {
            var doc = new Document();
            Add(doc, new Level { Name = "Level 1", Elevation = 10 }, 1, "Levels");

            Assert.Empty(new DisciplinesProjectionGenerator(doc).GetObjectIdsForProjectionMap(new List<string> { "WALL" }, "level 1"));
        }

        static string Guid(int id)
        {
            string last = (0x7b73f3da ^ id).ToString("x8");
            return Episode.Substring(0, 28) + last;
        }
    }
}
