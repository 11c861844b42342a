/*
 * Gives converter factories a Dispose method, which IConverterFactory inherits.
 */
namespace Mirilix.Converters
{
    public interface IFactory
    {
        void Dispose();
    }
}
