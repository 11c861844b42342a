/*
 * Declares a read-only flag telling whether the license was validated.
 */
namespace Mirilix.Studio.Data
{
    public interface ILicenseValidator
    {
        bool Validated { get; }
    }
}
