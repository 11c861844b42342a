namespace Mirilix.Windows
{
	/// <summary>
	/// Gives the keyboard focus back to the canvas of the active document.
	/// </summary>
	public interface IFocus
	{
		void FocusActiveDocumentCanvas();
	}
}
