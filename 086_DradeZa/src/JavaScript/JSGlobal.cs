using Microsoft.ClearScript;

namespace DradeZa.JavaScript
{
    /// <summary>
    /// Represents the app.global object.
    /// </summary>
    public class JSGlobal
    {
        private AJavaScriptContext _context;

        public JSGlobal(AJavaScriptContext context)
        {
            _context = context;
        }

        /// <summary>
        /// Allow a script or event to explicitly set the persistence of a global data variable.
        /// </summary>
        /// <param name="var">The name of the global data variable whose persistence is to be changed.</param>
        /// <param name="persistent">True if the variable should be made persistent, false otherwise.</param>
        [ScriptMember(ScriptAccess.Full)]
        public void setPersistent(string var, bool persistent)
        {
            // A false result from the manager becomes a script-visible settingNotAllowed error
            // rather than being ignored.
            if (!JavaScriptGlobalManager.SetPersistant(var, persistent))
            {
                throw new Mirilix.JavaScript.JSError(Mirilix.JavaScript.JSErrorEnum.settingNotAllowed);
            }
        }

        /// <summary>
        /// Return a host object sparse array of all mapped properties.
        /// </summary>
        public Microsoft.ClearScript.ScriptObject GetAll()
        {
            // The manager's items are wrapped by the context into a script array, so the caller
            // gets a script object rather than a .NET collection.
            return _context.CreateArrayWrapper(JavaScriptGlobalManager.GetAll()).ScriptObject;
        }

        /// <summary>
        /// Set the value for a named property.
        /// </summary>
        /// <param name="name">The name of the data property to set.</param>
        /// <param name="value">The new value.</param>
        /// <returns>Returns true on success</returns>
        public bool Set(string name, object value)
        {
            JavaScriptGlobalManager.SetItem(name, value);
            // Always true, because SetItem reports no failure back to this method.
            return true;
        }

        /// <summary>
        /// Get a named data property.
        /// </summary>
        /// <param name="name">The name of the data property to get.</param>
        public object Get(string name)
        {
            // A null from the manager is mapped to Undefined so scripts see a missing global as
            // undefined rather than null.
            return JavaScriptGlobalManager.GetItem(name) ?? Undefined.Value;
        }

        /// <summary>
        /// Delete a named data property.
        /// </summary>
        /// <param name="name">The name of the data property to delete.</param>
        public void Delete(string name)
        {
            JavaScriptGlobalManager.DeleteItem(name);
        }
    }
}
