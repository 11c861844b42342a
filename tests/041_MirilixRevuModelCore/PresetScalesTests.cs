using System.Collections.Generic;
using System.Linq;
using Mirilix.Revu.Model.Core.Interfaces;
using Mirilix.Revu.Model.Core.Measurements;
using Mirilix.Types.Core.Measurements;
using Xunit;

namespace Mirilix.Tests.RevuModelCore
{
    // The scale picker's preset list (041's PresetScales): the user's own scales first, sorted, then one separator,
    // then the default scales; every change is saved without the separator.
    public class PresetScalesTests
    {
        [Fact]
        public void A_custom_scale_goes_ahead_of_a_separator_and_the_defaults_and_is_saved()
        {
            var io = new ScalesFile();
            var scales = new PresetScales(io);
            int defaults = scales.Count;

            scales.AddPresetScale(InchToFeet(25));
            scales.AddPresetScale(InchToFeet(15));

            Assert.Equal(new float[] { 15, 25 }, scales.Take(2).Select(s => s.TargetValue));
            Assert.True(scales[2].IsSeparator);
            Assert.Equal(defaults + 3, scales.Count);
            Assert.Equal(defaults + 2, io.Saved.Count);
            Assert.DoesNotContain(io.Saved, s => s.IsSeparator);

            // Read back, the saved custom scales come first again, with the separator ahead of the defaults.
            var reloaded = new PresetScales(new ScalesFile { Custom = io.Saved.Take(2).ToList() });
            Assert.Equal(scales.Select(s => s.IsSeparator ? "-" : s.ToString()), reloaded.Select(s => s.IsSeparator ? "-" : s.ToString()));
        }

        [Fact]
        public void Removing_the_last_custom_scale_drops_the_separator_and_a_default_stays()
        {
            var io = new ScalesFile();
            var scales = new PresetScales(io);
            int defaults = scales.Count;
            scales.AddPresetScale(InchToFeet(25));

            scales.RemovePresetScale(scales.Last());
            Assert.Equal(defaults + 2, scales.Count);

            scales.RemovePresetScale(scales[0]);
            Assert.Equal(defaults, scales.Count);
            Assert.DoesNotContain(scales, s => s.IsSeparator);
            Assert.All(scales, s => Assert.True(s.IsDefault));
        }

        private static Scale InchToFeet(float pFeet)
        {
            return new Scale(1, new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Inch), 0), pFeet,
                new MeasureUnit(MeasureUnitItemKnown.UnitFromEnum(MeasureUnitItemKnownEnu.Foot), 0));
        }

        private class ScalesFile : IPresetScalesIO
        {
            public List<Scale> Custom;
            public List<Scale> Saved;
            public List<Scale> ReadCustomScales() => Custom;
            public void WritePresetScales(List<Scale> pPresetScales) { Saved = pPresetScales; }
        }
    }
}
