/*
 * Implements IJSConsoleProvider with virtual methods that do nothing, so subclasses override only
 * what they need.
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

        public virtual void PrintLine(string pText)
        {
        }

    }
}
