/*
 * Declares a check of whether a user agent's client is compatible.
 */
namespace Mirilix.Studio.Data
{
    public interface IClientCompatibilityGateway
    {
        bool ValidateClientCompatibility(string userAgent);
    }
}
