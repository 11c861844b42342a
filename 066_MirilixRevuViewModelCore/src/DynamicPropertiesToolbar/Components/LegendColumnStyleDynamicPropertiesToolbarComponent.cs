/*
 * Carries the binding paths for a legend column's font size, text attributes, title visibility and
 * description display, all against one source object and gated by one edit flag.
 */
namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    public class LegendColumnStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        /// <summary>
        /// Column style editor. It has no alignment or margin paths, but adds title visibility and
        /// description display.
        /// </summary>
        public LegendColumnStyleDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string fontSizePath,
           string isBoldPath, string isItalicPath, string isUnderlinePath, string isStrikeThroughPath,
           string showTitlePath, string descriptionDisplayPath) 
            : base(sourceObject, canEditPath: canEditPath)
        {
            // Each path is stored unchanged and fixed after construction; the base is given no
            // main binding path or tooltip, only the source object and edit flag.
            FontSizePath = fontSizePath;
            IsBoldPath = isBoldPath;
            IsItalicPath = isItalicPath;
            IsUnderlinePath = isUnderlinePath;
            IsStrikeThroughPath = isStrikeThroughPath;
            ShowTitlePath = showTitlePath;
            DescriptionDisplayPath = descriptionDisplayPath;
        }

        public string ShowTitlePath { get; }
        public string FontSizePath { get; }
        public string IsBoldPath { get; }
        public string IsItalicPath { get; }
        public string IsUnderlinePath { get; }
        public string IsStrikeThroughPath { get; }
        public string DescriptionDisplayPath { get; }
    }
}
