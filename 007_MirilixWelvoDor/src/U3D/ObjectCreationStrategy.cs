/*
 * Three object-creation choices numbered 0 to 2, with CompleteObject as the default.
 */
namespace Mirilix.WelvoDor.U3D
{
    public enum ObjectCreationStrategy
    {
        CompleteObject = 0,
        SplitObjectOnMaterial = 1,
        OnePartObject = 2,
    }
}
