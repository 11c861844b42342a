using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels.Interactions;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.MultiSelect;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Class representing the the dynamic toolbar
    /// when a cutout is being editted. 
    /// </summary>
    public class CutoutDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        #region Constructors (1)

        /// <summary>
        /// Initializes a new instance of the CutoutDynamicPropertiesToolbar class.
        /// </summary>
        /// <param name="interactionManager">
        /// Model's interaction manager.
        /// </param>
        public CutoutDynamicPropertiesToolbar(IInteractionManager interactionManager)
        {
            // The cutout toolbar shows exactly one component. The string argument is passed
            // through unchanged to that component.
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new CutoutDynamicPropertiesToolbarComponent(interactionManager, "TODO") 
            };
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
