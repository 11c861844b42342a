/*
 * Builds a toolbar that holds a single eraser component, created with no arguments and exposed
 * through Components as a one-element array.
 */
using System.Collections.Generic;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    public class EraserDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public EraserDynamicPropertiesToolbar()
        {
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new EraserDynamicPropertiesToolbarComponent()
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
