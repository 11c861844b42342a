using System.Runtime.CompilerServices;
using Mirilix.Types.Core.Interfaces;

namespace Mirilix.Windows.Support.Preferences
{
    /// <summary>
    /// Static hook so other code can learn of each PreferenceManager as soon as it is built, before
    /// any registration or loading.
    /// </summary>
    public abstract class PreferenceManagerStaticEventBase
    {
        public delegate void HandlerPreferenceManager(PreferenceManager pPreferenceManager);

        public static event HandlerPreferenceManager OnConstructed;

        /// <summary>
        /// <para>Intended to be used by <see cref="PreferenceManager"/> constructor as:</para>
        /// <code>RaiseOnConstructed(this);</code>
        /// </summary>
        /// <param name="preferenceManager"></param>
        protected void RaiseOnConstructed(PreferenceManager preferenceManager)
        {
            OnConstructed?.Invoke(preferenceManager);
        }
    }
}
