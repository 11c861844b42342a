/*
 * Checks a value of T, giving an error text when it fails.
 */
namespace Mirilix.ComponentModel
{
    public interface IValidator<T>
    {
        bool TryValidate(T pValue, out string pError);
    }
}
