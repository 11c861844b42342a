using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// Represents an HTML element provider that provides no values.
    /// </summary>
    public class NullHtmlElementProvider : IHtmlElementProvider
    {
        /// <summary>
        /// Gets the null value html element provider.
        /// </summary>
        public static readonly IHtmlElementProvider Default = new NullHtmlElementProvider();

        /// <summary>
        /// Gets the value.
        /// </summary>
        /// <param name="elementName">The element name.</param>
        /// <returns>Returns null value asynchronously.</returns>
        public Task<string> GetValue(string elementName)
        {
            // Every element name gives a completed task with a null result.
            return Task.FromResult<string>(null);
        }
    }
}
