using Mirilix.Revu.ViewModel.Core.Studio.Interfaces;

namespace Mirilix.Revu.ViewModel.Core.Studio
{
    /// <summary>
    /// One value for each visual state of a control. Create shows the normal value also on
    /// mouse-over and press; CreateWithMouseOver shows its own value on mouse-over and press.
    /// </summary>
    public class VisualStateViewModel<T> : ViewModel, IVisualState<T>
    {
        private VisualStateViewModel(T normal, T disabled, T mouseOver, T pressed)
        {
            Normal = normal;
            Disabled = disabled;
            MouseOver = mouseOver;
            Pressed = pressed;
        }

        public T Normal { get; }

        public T Disabled { get; }

        public T MouseOver { get; }

        public T Pressed { get; }

        public static VisualStateViewModel<T> Create(T normal, T disabled)
        {
            return new VisualStateViewModel<T>(normal, disabled, normal, normal);
        }

        public static VisualStateViewModel<T> CreateWithMouseOver(T normal, T disabled, T mouseOver)
        {
            return new VisualStateViewModel<T>(normal, disabled, mouseOver, mouseOver);
        }
    }
}
