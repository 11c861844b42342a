namespace Mirilix.Revu.ViewModel.Core.DynamicPropertiesToolbar.Components
{
    /// <summary>
    /// Bold, italic, underline and strike-through buttons without the font selector. The edit
    /// right is read from canEditSource, and the button is shown only while one of the
    /// isVisiblePath properties is true (always, when none are given).
    /// </summary>
    public class SimpleFontStyleDynamicPropertiesToolbarComponent : BaseDynamicPropertiesToolbarComponent
    {
        public SimpleFontStyleDynamicPropertiesToolbarComponent(object sourceObject, string canEditPath, string isBoldPath, string isItalicPath,
            string isUnderlinedPath, string isStrikeThroughPath, object canEditSource, params string[] isVisiblePath)
            : base(sourceObject, null, canEditPath)
        {
            IsBoldPath = isBoldPath;
            IsItalicPath = isItalicPath;
            IsUnderlinedPath = isUnderlinedPath;
            IsStrikeThroughPath = isStrikeThroughPath;
            CanEditSource = canEditSource;
            IsVisiblePath = isVisiblePath;
        }

        public string IsBoldPath { get; }

        public string IsItalicPath { get; }

        public string IsUnderlinedPath { get; }

        public string IsStrikeThroughPath { get; }

        public object CanEditSource { get; }

        public string[] IsVisiblePath { get; }
    }
}
