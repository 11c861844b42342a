namespace DradeZa.JavaScript
{
    /// <summary>
    /// Provides the script console.
    /// </summary>
    public interface IJSConsoleProvider
    {
        void Show();
        void Hide();
        void Clear();
        void PrintLine(string pText);
    }
}
