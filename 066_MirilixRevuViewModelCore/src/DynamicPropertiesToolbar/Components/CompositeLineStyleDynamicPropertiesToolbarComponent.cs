/*
 * Builds a single composite toolbar entry that groups every line-appearance control for one source
 * object. The constructor creates a fixed, ordered list of five child components: a "StrLineColon"
 * text label, then color, opacity, line style and line thickness. Every child receives the same
 * sourceObject and canEditPath. Color, opacity and thickness also receive the transaction manager,
 * while the label and the line-style child do not.
 */
using System.Collections.Generic;
using Mirilix.Core.Localization;
using Mirilix.Revu.Model.Core.Enums;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class CompositeLineStyleDynamicPropertiesToolbarComponent : BaseCompositeDynamicPropertiesToolbarComponent
    {
        public CompositeLineStyleDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string colorPath, string lineStylePath, string lineStyleOptionsPath, string opacityPath, string lineThicknessPath, ITransactionManager transactionManager)
           : base(sourceObject)
        {
            // Components.
            {
                // The list order is the order the children are exposed through Components, so the
                // text label always comes first. Reordering or removing an entry changes which
                // controls the composite presents.
                Components = new List<BaseDynamicPropertiesToolbarComponent>()
                {
                    new TextDynamicPropertiesToolbarComponent(CoreLoc.Translated, "StrLineColon",canEditPath,sourceObject),
                    new ColorPickerDynamicPropertiesToolbarComponent(sourceObject, colorPath, canEditPath, CoreLoc.Translated.StrLineColor,sourceObject, transactionManager, false),
                    new OpacityDynamicPropertiesToolbarComponent(sourceObject, opacityPath, canEditPath, CoreLoc.Translated.StrLineOpacity, transactionManager),
                    new LineStyleDynamicPropertiesToolbarComponent(sourceObject, lineStylePath, canEditPath, CoreLoc.Translated.StrLineStyle, lineStyleOptionsPath),
                    new LineThicknessDynamicProperitesToolbarComponent(sourceObject, lineThicknessPath, canEditPath, CoreLoc.Translated.StrLineWeight, transactionManager), 
                };
            }
        }

        public override IEnumerable<BaseDynamicPropertiesToolbarComponent> Components { get; }
    }
}
