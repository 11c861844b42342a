namespace Mirilix.Windows.UI.Controls.CustomFrame
{
    /// <summary>
    /// The edge or corner a WindowResizeBorder drags. The values are the Windows sizing edge codes,
    /// which are added to SC_SIZE.
    /// </summary>
    public enum WindowBorderResizeDirection
    {
        Left = 1,
        Right = 2,
        Top = 3,
        TopLeft = 4,
        TopRight = 5,
        Bottom = 6,
        BottomLeft = 7,
        BottomRight = 8
    }
}
