/*
 * Groups the fill controls into one composite: a label, a fill color picker and a fill opacity
 * control, in that list order. All three use the same source object and edit path, and the two
 * editors share one transaction manager.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CompositeFillStyleDynamicPropertiesToolbarComponent : BaseCompositeDynamicPropertiesToolbarComponent
    {
        public CompositeFillStyleDynamicPropertiesToolbarComponent(object sourceObject,
                                                                   string canEditPath,
                                                                   string colorPath,
                                                                   string opacityPath,
                                                                   ITransactionManager transactionManager) : base(sourceObject)
        {
            // The color picker also uses the source object as its edit-check source, allows
            // transparent, and is tagged ColorSourceEnum.Opacity. Color and opacity are bound to
            // their own paths.
            this.Components = new List<BaseDynamicPropertiesToolbarComponent>()
            {
                new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrFillColon", canEditPath, sourceObject),
                new ColorPickerDynamicPropertiesToolbarComponent(sourceObject, colorPath, canEditPath, CoreLoc.Translated.StrFillColor, sourceObject, transactionManager, true, ColorSourceEnum.Opacity),
                new OpacityDynamicPropertiesToolbarComponent(sourceObject, opacityPath,  canEditPath, CoreLoc.Translated.StrFillOpacity, transactionManager)
            };
        }

        public override IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
    }
}
