/*
 * Declares an internal PostScript dictionary type that adds nothing to PSDictionary.
 */
namespace Mirilix.PostScript.Dictionaries
{
    using Mirilix.PostScript.PSTypes;
    internal class UserDict : PSDictionary
    {
    }
}
