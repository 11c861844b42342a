using Mirilix.XFA.DOMRoots;

namespace Mirilix.XFA
{
    /// <summary>
    /// Represents a copy of the XFA.Configuration subform
    /// and all the information stored within it.
    /// </summary>
    internal class XFAConfiguration
    {
        internal XFAConfiguration(ConfigurationDOM configurationDOM)
        {
            // The configuration DOM is kept as passed; a null argument is stored without a check.
            Configuration = configurationDOM;
        }

        #region Properties

        private ConfigurationDOM Configuration { get; set; }

        #endregion Properties
    }
}
