/*
 * Exposes a loginName property whose getter returns Environment.UserName.
 */
using System;
using Mirilix.JavaScript;

namespace DradeZa.JavaScript
{
    public class JSIdentity : ExtendableDynamicHostObject
    {
        public JSIdentity()
        {
            AddExtensionProperty("loginName", () => Environment.UserName, null);
        }
    }
}
