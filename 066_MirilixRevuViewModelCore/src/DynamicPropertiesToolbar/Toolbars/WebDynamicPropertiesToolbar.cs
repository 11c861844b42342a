using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.ApplicationModels;
using Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Toolbars
{
    /// <summary>
    /// Toolbar of a web tab: the one web tab component, bound to the tab's context (address,
    /// navigation commands and control flags).
    /// </summary>
    public class WebDynamicPropertiesToolbar : IDynamicPropertiesToolbar
    {
        public WebDynamicPropertiesToolbar(IWebContextModel webContext)
        {
            Components = new BaseDynamicPropertiesToolbarComponent[]
            {
                new WebTabComponent(webContext)
            };
        }

        public IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
        public IEnumerable<BaseDynamicPropertiesToolbarComponent> AddOns { get; }
    }
}
