using Mirilix.Core.Utilities;

namespace SelviDex
{
    /// <summary>
    /// OnUnitsChanged is called when there are changes to the units.
    /// </summary>
    /// <param name="pNewUnit">The new unit.</param>
    public delegate void OnUnitsChangedDelegate(Units.BbUnits pNewUnit);
}
