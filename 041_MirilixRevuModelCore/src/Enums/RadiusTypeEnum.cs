/*
 * Names the ways a radius is defined, with Center fixed at 0.
 */
using Mirilix.Core.Localization;

namespace Mirilix.Revu.Model.Core.Enums
{
   	public enum RadiusTypeEnum
    {
        Center = 0,
        ThreePoint,
        Diameter
    }
}
