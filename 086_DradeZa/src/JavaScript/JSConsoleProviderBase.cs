/*
 * Implements the console provider with empty virtual methods, so a subclass overrides only the
 * calls it needs.
 */
namespace DradeZa.JavaScript
{
    public class JSConsoleProviderBase : IJSConsoleProvider
    {
        public virtual void Show()
        {
        }

        public virtual void Hide()
        {
        }

        public virtual void Clear()
        {
        }

        /// <summary>
        /// The base version discards the text.
        /// </summary>
        public virtual void PrintLine(string pText)
        {
        }
    }
}
