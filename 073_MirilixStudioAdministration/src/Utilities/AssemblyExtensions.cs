using System;
using System.Reflection;

namespace Mirilix.Studio.Administration.Utilities
{
    /// <summary>
    /// Contains code commonly used when installing the software
    /// </summary>
    public static class AssemblyExtensions
    {
        /// <summary>
        /// Gets an attribute of an assembly
        /// </summary>
        /// <typeparam name="T">Type of attribute</typeparam>
        /// <param name="assembly">assembly</param>
        /// <returns></returns>
        private static T GetAssemblyAttribute<T>(this Assembly assembly) where T : Attribute
        {
            // Check results
            var attributes = assembly.GetCustomAttributes(typeof(T), false);
            // Only the first matching attribute is returned when several are declared; inherit is
            // false, so only attributes on this assembly count.
            if (attributes != null && attributes.Length > 0)
            {
                // Return result
                return attributes[0] as T;
            }

            // Throws when the attribute is absent instead of returning null, so callers never get
            // null here.
            throw new InvalidOperationException();
        }

        /// <summary>
        /// Gets the product name attribute
        /// </summary>
        /// <param name="assembly">assembly</param>
        /// <returns></returns>
        public static string ProductName(this Assembly assembly)
        {
            // Throws InvalidOperationException when the assembly has no AssemblyProductAttribute.
            return assembly.GetAssemblyAttribute<AssemblyProductAttribute>().Product;
        }
    }
}
