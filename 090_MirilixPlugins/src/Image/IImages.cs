/*
 * Looks up an image of type T by its string name.
 */
namespace Mirilix.Plugins.Image
{
    public interface IImages<T>
    {
        T GetImage(string name);
    }
}
