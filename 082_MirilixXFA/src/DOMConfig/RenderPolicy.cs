/*
 * Declares an internal type with no base class and no members.
 */
namespace Mirilix.XFA.DOMConfig
{
    internal class RenderPolicy
    {
    }
}
