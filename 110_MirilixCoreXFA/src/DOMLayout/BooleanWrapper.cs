/*
 * Boxes one mutable bool in a class instance, so every holder of the reference sees changes to
 * _value.
 */
namespace Mirilix.Core.XFA.DOMLayout
{
    class BooleanWrapper
    {
        internal bool _value;

        internal BooleanWrapper(bool pValue)
        {
            _value = pValue;
        }
    }
}
