/*
 * Interns strings in the runtime's intern pool behind the IStringHelper interface.
 */
using Mirilix.Core.Utilities;

namespace Mirilix.Common.Utilities
{
    public class StringHelper : IStringHelper
    {
        public string Intern(string pString)
        {
            return string.Intern(pString);
        }
    }
}
