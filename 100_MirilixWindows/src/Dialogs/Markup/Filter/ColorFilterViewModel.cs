namespace Mirilix.Windows.Dialogs.Markup.Filter
{
    /// <summary>
    /// A colour value of a column.
    /// </summary>
    public class ColorFilterViewModel : FilterViewModel
    {
        public ColorFilterViewModel(object pColor, bool forceReadOnly)
            : base(pColor, null, forceReadOnly)
        {
        }
    }
}
