/*
 * Declares two internal delegate types: one takes any number of objects and returns an object, the
 * other tests one object and returns a bool.
 */
namespace Mirilix.Hydra.Collections
{
    delegate object InvokeDelegate(params object[] parameters);
    delegate bool errorDetectionDelegate(object data);
}
