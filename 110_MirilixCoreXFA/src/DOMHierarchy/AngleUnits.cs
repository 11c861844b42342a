/*
 * The single member degree is 0, so the default value of this enum is degree.
 */
namespace Mirilix.Core.XFA.DOMHierarchy
{
    public enum AngleUnits
    {
        degree = 0
    }
}
