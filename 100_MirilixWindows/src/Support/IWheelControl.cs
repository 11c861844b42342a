namespace Mirilix.Windows.Support
{
    /// <summary>
    /// A tab whose items the wheel's functions step through.
    /// </summary>
    public interface IWheelControl
    {
        void ReselectItem();
        void SelectNextSection();
        void SelectNextItem();
        void SelectPreviousItem();
    }
}
