using Mirilix.Core.Brand;
using Mirilix.Core.Utilities;

using static Mirilix.JavaScript.JavaScriptEngine;
using Mirilix.Types;

namespace DradeZa
{
    /// <summary>
    /// Builds the extender that adds script methods and properties to the given object.
    /// </summary>
    public delegate JavaScript.IJSExtender HandlerConstructJSExtender(JavaScript.JSObject pObject);
}

namespace DradeZa.JavaScript
{
    /// <summary>
    /// A mixin that adds support to a generic object for methods and properties
    /// </summary>
    public interface IJSExtender
    {
        /// <summary>
        /// Adds the script-callable methods to the extended object.
        /// </summary>
        void BuildMethods();
        /// <summary>
        /// Adds the script-visible properties to the extended object.
        /// </summary>
        void BuildProperties();
    }
}
