/*
 * Names three ways of combining shapes, with explicit values 0 to 2.
 */
namespace DradeZa.Dependencies.HitTesters
{
    internal enum ShapeActionType
    {
        Union = 0,
        Intersection = 1,
        XOR = 2
    }
}
