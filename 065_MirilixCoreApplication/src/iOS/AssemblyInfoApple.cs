/*
 * Declares an empty class with only a parameterless constructor that does nothing.
 */
namespace Mirilix.Core.Application.iOS
{
    public class AssemblyInfoApple
    {
        public AssemblyInfoApple()
        {
        }
    }
}
