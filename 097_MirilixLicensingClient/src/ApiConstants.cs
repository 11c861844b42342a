/*
 * Declares an empty sealed class with no constants or other members.
 */
namespace Mirilix.Licensing.Client
{
    internal sealed class ApiConstants
    {
    }
}
