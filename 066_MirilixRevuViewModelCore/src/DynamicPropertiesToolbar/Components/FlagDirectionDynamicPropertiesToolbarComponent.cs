/*
 * A flag-direction dropdown component. The constructor sets the base up with the localized
 * StrDirection tooltip and fills a fixed two-item list of directions.
 */
using Mirilix.Core.Localization;
using Mirilix.Types.Core.Enums;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class FlagDirectionDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public FlagDirectionDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath)
            : base(sourceObject, bindingPath, canEditPath, CoreLoc.Translated.StrDirection)
        {
            // Left comes before Right, and each item pairs an enum value with its localized label.
            // The array is created per instance and never changes after construction.
            ItemsSource = new DropDownItem<FlagDirectionEnu>[]
            {
                new DropDownItem<FlagDirectionEnu>(FlagDirectionEnu.Left, CoreLoc.Translated.StrDirectionLeft),
                new DropDownItem<FlagDirectionEnu>(FlagDirectionEnu.Right, CoreLoc.Translated.StrDirectionRight),
            };
        }

        public DropDownItem<FlagDirectionEnu>[] ItemsSource { get; }
    }
}
