/*
 * Script-facing node: class name, expression and variable flag, property and method lists with an
 * int per method, method calls and property access through JSXFAVal, expression lookup and
 * dependency registration. jsXFAType has JSVoid as zero.
 */
using System.Collections.Generic;
namespace Mirilix.Core.XFA.DOMRoots.Interfaces{
    public interface IJSXFANode
    {
        bool IsVariable { get; }
        string className { get; }
        string nodeExpression { get; }
        List<string> GetProperties();
        List<System.Tuple<string, int>> GetMethods();
        JSXFAVal ExecMethod(string pMethodName, List<object> pArgs);
        bool SetXFAProperty(string pPropertyName, JSXFAVal pVal);
        JSXFAVal GetXFAProperty(string pPropertyName);
        bool IsXFAProperty(string pPropertyName);
        IJSXFANode JSLookup(string pNodeExpression, bool pFirstAttempt);
        void RegisterDependency(IJSXFANode pTrigger);
    }
    public enum jsXFAType { JSVoid, JSFloat, JSBoolean, JSInteger, JSString, JSObject }
}
