/*
 * Declares a rendering class with only a parameterless constructor that performs no work.
 */
namespace Mirilix.Core.Application.Rendering
{
    public class RenderToBitmap
    {
        public RenderToBitmap()
        {

        }
    }
}
