extern alias revu100;
using DradeZa.Tags;
using revu100::Mirilix.Windows.Tabs.PageSet;
using Xunit;

namespace Mirilix.Tests.Part100
{
    // The page set's tag generators, named by the keys the sets and the tag preferences store: a key names the
    // source field first and the field it derives second; a key that does not name two known fields names none.
    public class TagGeneratorTests
    {
        [Fact]
        public void A_stored_generator_key_names_its_source_and_derived_fields()
        {
            TagGenerator generator = TagGenerator.Get("SheetNumber-from-Discipline");

            Assert.Equal(TagId.SheetNumber, generator.Source);
            Assert.Equal(TagId.Discipline, generator.Destination);
            Assert.Equal("SheetNumber-from-Discipline", generator.Key);
            Assert.Equal(generator.Key, TagGenerator.GetKey(TagId.SheetNumber, TagId.Discipline));
        }

        [Fact]
        public void A_key_that_names_no_known_fields_has_no_generator()
        {
            Assert.Null(TagGenerator.Get("DrawingType-from-Series"));
            Assert.Null(TagGenerator.Get("SheetNumber"));
        }
    }
}
