/*
 * Provides an F# function object for strings that returns each argument unchanged, for code
 * expecting FSharpFunc values.
 */
namespace Functional
{
    internal static class IdentityFunctions
    {
        internal class IdentityFunction : Microsoft.FSharp.Core.FSharpFunc<string, string>
        {
            internal IdentityFunction()
            {
            }
            public override string Invoke(string x)
            {
                // A null argument comes back as null.
                return x;
            }
        }
    }
}
