using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// Shape picker of a text box or callout: offers every free text shape and binds the chosen
    /// one to bindingPath.
    /// </summary>
    public class ShapeDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public ShapeDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, string tooltipText = null)
            : base(sourceObject, bindingPath, canEditPath, tooltipText)
        {
            Items = Enum.GetValues(typeof(FreeTextShapeEnu)).Cast<FreeTextShapeEnu>().ToList();
        }

        public IEnumerable<FreeTextShapeEnu> Items { get; }
    }
}
