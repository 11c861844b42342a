using System;
using LorlaNia;
using Xunit;

namespace Mirilix.Tests.LorlaNia
{
    public class FunctionsTests
    {
        [Fact]
        public void ANewContextNeedsARuntime()
        {
            // Checked before the native engine is called.
            var e = Assert.Throws<ArgumentNullException>(() => Functions.Managed_JS_NewContext(IntPtr.Zero));
            Assert.Equal("jsRuntime", e.ParamName);
        }
    }
}
