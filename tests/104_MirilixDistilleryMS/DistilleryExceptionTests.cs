using Mirilix.DistilleryMS;
using Mirilix.Plugin.Localization;
using Xunit;

namespace Mirilix.Tests.DistilleryMS
{
    // The conversion's result codes and the messages the plug-ins show for them.
    public class DistilleryExceptionTests
    {
        // Rules: success and cancel are no errors; each error shows its own text; a code without a
        // text shows the unknown conversion error; the log query is appended only when asked.
        [Fact]
        public void ResultCodesAndTheirMessages()
        {
            Assert.False(DistilleryException.IsError(DistilleryResult.Success));
            Assert.False(DistilleryException.IsError(DistilleryResult.Canceled));
            Assert.True(DistilleryException.IsError(DistilleryResult.MustSaveDocument));

            string mustSave = new DistilleryException(DistilleryResult.MustSaveDocument).Message;
            Assert.False(string.IsNullOrEmpty(mustSave));
            Assert.Equal(Mirilix.Plugin.Localization.Properties.Translated.Resources.StrMustSaveDocument, mustSave);
            Assert.Equal(CoreLoc.Translated.UnknownConversionError, DistilleryException.GetMessage(DistilleryResult.Success));
            Assert.Equal(mustSave + " " + CoreLoc.Translated.ViewTheLogQuery, DistilleryException.GetMessage(DistilleryResult.MustSaveDocument, true));
        }
    }
}
