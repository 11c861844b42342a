using Mirilix.Core.Application.Annotations.Measurements;

namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// A slope value of a column, with its slope type.
    /// </summary>
    public class SlopeFilterViewModel : FilterViewModel
    {
        public SlopeFilterViewModel(SlopeValue pValue, string pFilterDisplay, bool forceReadOnly)
            : base(pValue, pFilterDisplay, forceReadOnly)
        {
        }

        public SlopeValue Value
        {
            get { return FilterValue as SlopeValue; }
        }
    }
}
