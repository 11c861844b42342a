namespace Mirilix.Windows.Tabs.FileManager
{
    /// <summary>
    /// A header button of its own width and height instead of the square default, such as the
    /// wide overflow arrow of a tool set's header.
    /// </summary>
    public class RectangularItemButton : ItemButton
    {
        private readonly int _width;
        private readonly int _height;

        public RectangularItemButton(string pImageName, string pToolTip, MouseEventScorllHandler pClick, int pWidth, int pHeight)
            : base(pImageName, pToolTip, pClick)
        {
            _width = pWidth;
            _height = pHeight;
        }

        public override int Width => _width;

        public override int Height => _height;
    }
}
