/*
 * Back is -1, opposite Front at 1; the default value is None (0).
 */
namespace Brirario.DomainModels.Model
{
    public enum SectionViewDirection
    {
        None = 0,
        Front = 1,
        Back = -1,
        Forward = 2,
        Undefined = 3,
        Backwards = 4
    }
}
