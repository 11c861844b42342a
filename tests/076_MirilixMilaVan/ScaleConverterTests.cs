using System;
using SelviDex;
using Xunit;

namespace Mirilix.Tests.MilaVan
{
    // The AutoCAD plug-in's page-scale lists (Mirilix.MilaVan.AutocadNNScaleConverter, internal: the plug-in
    // hands them out as SelviDex.IScaleConverter, so the test takes them the same way).
    public class ScaleConverterTests
    {
        private static IScaleConverter Converter(string name) =>
            (IScaleConverter)Activator.CreateInstance(typeof(Mirilix.MilaVan.IAcadOperations).Assembly.GetType("Mirilix.MilaVan." + name), true);

        [Fact]
        public void Acad24_MapsScalesToAutoCadScaleNumbers_AndBack()
        {
            var c = Converter("Autocad24ScaleConverter");
            Assert.Equal("1:1", c.AvailablePageScales[17]);
            Assert.Equal(16, c.GetScaleIndex("1:1"));
            Assert.Equal(20, c.GetScaleIndex("1:8"));       // AutoCAD's number 19 (1:5) is not offered
            Assert.Equal(34, c.GetScaleIndex("\"1-1/2\"=1'-0\""));
            Assert.Equal("1:8", c.GetScale(20));
            Assert.Equal(string.Empty, c.GetScale(19));
        }

        [Fact]
        public void UnknownScale_IsCustom_AndNullThrows()
        {
            foreach (var name in new[] { "Autocad18ScaleConverter", "Autocad24ScaleConverter", "Autocad243ScaleConverter" })
            {
                var c = Converter(name);
                Assert.Equal(0, c.GetScaleIndex("7:3"));
                Assert.Equal(c.AvailablePageScales[0], c.GetScale(0));   // index 0 is the "custom" entry
                Assert.Throws<ArgumentNullException>(() => c.GetScaleIndex(null));
            }
        }
    }
}
