namespace Mirilix.Windows.Dialogs
{
    /// <summary>
    /// PresentationDirectionEnum defines the directions used by the presentation-mode transition effects
    /// </summary>
	public enum PresentationDirectionEnum
	{
		Down = 0,
		DownLeft = 1,
		Left = 2,
		UpLeft = 3,
		Up = 4,
		UpRight = 5,
		Right = 6,
		DownRight = 7,

		/// <summary>
		/// Values repeat across groups, so Horizontal, HorizontalIn and In all equal Down (0), and
		/// ToString on a shared value may return any of those names.
		/// </summary>
		Horizontal = 0,
		Veritical = 1,

		HorizontalIn = 0,
		VerticalIn = 1,
		HorizontalOut = 2,
		VerticalOut = 3,

		In = 0,
		Out = 2,

		Cycle = 8,
	}
}
