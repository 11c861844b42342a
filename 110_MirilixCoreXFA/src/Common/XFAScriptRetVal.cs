namespace Mirilix.Core.XFA.Common
{
    /// <summary>
    /// Result of an XFA script function: whether it succeeded and the value text.
    /// </summary>
    public class XFAScriptRetVal
    {
        private bool _success;
        private string _value;

        /// <summary>
        /// Basic Return Value class to provide a common return type and value from XFA Functions. JavaScript 
        /// or FormCalc.
        /// </summary>
        /// <param name="pSuccess">Boolean value indicating success of function. True == Success</param>
        /// <param name="pValue">Value string returned by function</param>
        public XFAScriptRetVal(bool pSuccess, string pValue)
        {
            _success = pSuccess;
            _value = pValue;
        }

        public bool Success => _success;

        public string Value => _value;
    }
}
