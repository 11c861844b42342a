using System.Collections.Specialized;
using Mirilix.Studio.Portal.Controls;
using Xunit;

namespace Mirilix.Tests.StudioPortal
{
    /// <summary>The shared links page's filter links (sharedlinks.ascx): the query string keeps every other key,
    /// repeating a key once per value, and encodes keys and values.</summary>
    public class PortalSharedLinksTests
    {
        [Fact]
        public void FilterLinksKeepEveryValueOfTheOtherKeysEncoded()
        {
            var values = new NameValueCollection { { "a", "1" }, { "a", "2" }, { "uid", "x y&z" } };
            values["filter"] = "owned";

            Assert.Equal("?a=1&a=2&uid=x+y%26z&filter=owned", sharedlinks.ToQueryString(values));
        }
    }
}
