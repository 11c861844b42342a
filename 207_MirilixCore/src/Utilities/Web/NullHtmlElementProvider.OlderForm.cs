/*
 * An IHtmlElementProvider whose GetValue completes at once with null for any element name; Default
 * is one shared instance.
 */
using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Web
{
    public class NullHtmlElementProvider : IHtmlElementProvider
    {
        public static readonly IHtmlElementProvider Default = new NullHtmlElementProvider();

        public Task<string> GetValue(string elementName)
        {
            return Task.FromResult((string)null);
        }
    }
}
