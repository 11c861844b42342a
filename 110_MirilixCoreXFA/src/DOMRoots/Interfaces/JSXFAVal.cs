using Mirilix.Core.XFA.SOM;

namespace Mirilix.Core.XFA.DOMRoots.Interfaces
{
    /// <summary>
    /// A value passed across the script boundary: a type tag together with a boxed value that may
    /// be null.
    /// </summary>
    public struct JSXFAVal
    {
        public jsXFAType JSRetType;
        public object JSValue;

        public JSXFAVal(jsXFAType pType, object pVal = null) // callers pass only the type for a void value (jsXFAType.JSVoid)
        {
            JSRetType = pType;
            JSValue = pVal;
        }
    }
}
