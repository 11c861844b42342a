/*
 * Controls a JavaScript console: show, hide, clear and print a line.
 */
namespace DradeZa.JavaScript
{
	public interface IJSConsoleProvider
	{
		void Show();

		void Hide();

		void Clear();

		void PrintLine(string pText);
	}
}
