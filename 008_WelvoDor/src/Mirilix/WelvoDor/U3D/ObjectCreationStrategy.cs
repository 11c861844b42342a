/*
 * Declares a two-valued enum whose zero default is CompleteObject.
 */
namespace Mirilix.WelvoDor.U3D
{
    public enum ObjectCreationStrategy
    {
        CompleteObject,
        SplitObjectOnMaterial
    }
}
