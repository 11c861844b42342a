/*
 * Two-value enumeration of length units: Inches is 0 and Centimeters is 1.
 */
namespace Mirilix.NavisworksPlugin2011.Dialogs
{
    public enum UnitsEnu
    {
        Inches,
        Centimeters,
    }
}
