/*
 * Extension that appends a User-Agent product token made of an assembly's simple name and version,
 * such as Name/1.2.3.4.
 */
using System.Net.Http.Headers;
using System.Reflection;

namespace Mirilix.Core.Utilities.Client
{
    public static class UserAgentHelper
    {
        public static void AddAssembly(this HttpHeaderValueCollection<ProductInfoHeaderValue> userAgent, Assembly assembly)
        {
            var assemblyName = assembly.GetName();
            userAgent.Add(new ProductInfoHeaderValue(assemblyName.Name, assemblyName.Version.ToString()));
        }
    }
}
