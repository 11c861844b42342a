using Mirilix.Core.Localization;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// An on/off value of a column, listed as yes or no.
    /// </summary>
    public class ToggleFilterViewModel : FilterViewModel
    {
        public enum ToggleType
        {
            Capture
        }

        public ToggleFilterViewModel(object pValue, ToggleType pType, bool forceReadOnly)
            : base(pValue, pValue is bool isOn ? (isOn ? CoreLoc.Translated.StrYes : CoreLoc.Translated.StrNo) : null, forceReadOnly)
        {
            Type = pType;
        }

        public ToggleType Type { get; }
    }
}
