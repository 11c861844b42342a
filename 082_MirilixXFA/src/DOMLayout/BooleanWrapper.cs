/*
 * Wraps one bool in a class instance, so every holder of the reference shares _value.
 */
namespace Mirilix.XFA.DOMLayout
{
  class BooleanWrapper
  {
    internal bool _value;

    internal BooleanWrapper(bool pValue )
    {
      _value = pValue;
    }
  }
}
