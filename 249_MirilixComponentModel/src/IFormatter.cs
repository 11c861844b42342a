/*
 * Turns T values into text and parses text back into T.
 */
namespace Mirilix.ComponentModel
{
    public interface IFormatter<T>
    {
        bool TryParse(string pText, out T pValue);

        bool TryParse(string pText, out T pValue, out string pError);

        string Format(T pValue);
    }
}
