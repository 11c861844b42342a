namespace Mirilix.Windows.Acroforms.Tabs
{
	/// <summary>
	/// Declare a delegate type for the click event of the button on taskpane.
	/// </summary>
	public delegate void OnFieldButtonClickDelegate();
}
