/*
 * A dropdown component for the start or end of a line. The isStart flag selects its tooltip and is
 * also kept as a property.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LineEndingStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// True selects StrLineStart and false selects StrLineEnd, so a single class serves both
        /// ends.
        /// </summary>
        public LineEndingStyleDynamicPropertiesToolbarComponent(object sourceObject, string bindingPath, string canEditPath, bool isStart)
            : base(sourceObject, bindingPath, canEditPath, isStart ? CoreLoc.Translated.StrLineStart : CoreLoc.Translated.StrLineEnd)
        {
            IsStart = isStart;
        }

        public bool IsStart { get; }
    }
}
