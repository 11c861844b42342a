using Mirilix.Studio.Client.Cache;
using DradeZa;

namespace Mirilix.Windows.Tabs.Studio.Models
{
    /// <summary>
    /// A default <see cref="IHostnameProvider"/> that sources the Studio hostname from <see cref="PreferenceKeg"/>.
    /// </summary>
    public class DefaultHostnameProvider : IHostnameProvider
    {
        /// <summary>
        /// Gets the Studio hostname specified in <see cref="APreferences.Keg.StudioURL"/>.
        /// </summary>
        public string Hostname
        {
            // This is read on every access, so a changed preference takes effect without
            // recreating the provider.
            get { return APreferences.Keg.StudioURL; }
        }
    }
}
