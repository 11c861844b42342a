/*
 * Requires a single method that resizes contained containers.
 */
namespace Mirilix.Windows.Dock
{
    public interface IDockSlidable
    {
        void ResizeContainers();
    }
}
