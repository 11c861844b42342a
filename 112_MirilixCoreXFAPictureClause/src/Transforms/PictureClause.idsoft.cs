/*
 * Supplies an F# function object that maps each string to itself, unchanged.
 */
namespace Transforms
{
    internal static class IdentityFunctions
    {
        internal class StringIdentity : Microsoft.FSharp.Core.FSharpFunc<string, string>
        {
            internal StringIdentity()
            {
            }
            public override string Invoke(string x)
            {
                // Returns the same reference it was given, so a null input yields null.
                return x;
            }
        }
    }
}
