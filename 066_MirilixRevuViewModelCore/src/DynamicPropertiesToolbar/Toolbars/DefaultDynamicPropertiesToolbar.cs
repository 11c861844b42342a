using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Class representing the default dynamic properties
    /// toolbar of the PDF View.
    /// </summary>
    public class DefaultDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the DefaultDynamicPropertiesToolbar class.
        /// </summary>
        public DefaultDynamicPropertiesToolbar()
        {
            // The empty array shows an empty toolbar when nothing is selected. Consumers can
            // enumerate it without a null check.
            Components = new BaseDynamicPropertiesToolbarComponent[0];
        }

        #endregion Constructors [1]

        #region Properties (2)

        /// <summary>
        /// Gets the collections of components
        /// in the dynamic toolbar.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        /// <summary>
        /// Gets the collection of add on components
        /// in the dynamic toolbar.
        /// </summary>
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }

        #endregion Properties [2]
    }
}
