/*
 * Carries the binding paths for a legend title's text, visibility and font size, and its bold,
 * italic, underline and strike-through flags, all against one source object and gated by one edit
 * flag.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LegendTitleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// Title editor covering the title text, whether it is shown, its size and its text
        /// attributes.
        /// </summary>
        public LegendTitleDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string titlePath, string showTitlePath, string titleFontSizePath,
            string isBoldPath, string isItalicPath, string isUnderlinePath, string isStrikeThroughPath)
            : base(sourceObject, canEditPath: canEditPath)
        {
            // The seven paths are stored unchanged and fixed after construction; the base is given
            // no main binding path or tooltip, only the source object and edit flag.
            TitlePath = titlePath;
            ShowTitlePath = showTitlePath;
            TitleFontSizePath = titleFontSizePath;
            IsBoldPath = isBoldPath;
            IsItalicPath = isItalicPath;
            IsUnderlinePath = isUnderlinePath;
            IsStrikeThroughPath = isStrikeThroughPath;
        }

        public string TitlePath { get; }
        public string ShowTitlePath { get; }
        public string TitleFontSizePath { get; }
        public string IsBoldPath { get; }
        public string IsItalicPath { get; }
        public string IsUnderlinePath { get; }
        public string IsStrikeThroughPath { get; }
    }
}
