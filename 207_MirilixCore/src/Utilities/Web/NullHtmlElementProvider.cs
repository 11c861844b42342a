using System.Threading.Tasks;

namespace Mirilix.Core.Utilities.Web
{
    /// <summary>
    /// This class is for when you don't want to supply any to the data for <see cref="FrameLoadedEventArgs"/>.
    /// </summary>
    public class NullHtmlElementProvider : IHtmlElementProvider
    {
        /// <summary>
        /// This shared instance holds no state.
        /// </summary>
        public static readonly IHtmlElementProvider Default = new NullHtmlElementProvider();

        /// <summary>
        /// Completes at once with null for any element name.
        /// </summary>
        public Task<string> GetValue(string elementName)
        {
            return Task.FromResult<string>(null);
        }
    }
}
