using System.Windows.Controls;
using System.Windows.Data;

namespace Mirilix.Windows.Popover
{
    /// <summary>
    /// The control the dialog service shows a <see cref="PopoverViewModel"/> in: it presents its view model.
    /// </summary>
    public class PopoverControl : UserControl
    {
        public PopoverControl()
        {
            SetBinding(ContentProperty, new Binding());
        }
    }
}
