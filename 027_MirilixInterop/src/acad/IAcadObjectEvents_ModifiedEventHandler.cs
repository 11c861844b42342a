/*
 * Signature for Modified handlers, which receive the changed object as their only argument.
 */
namespace Mirilix.Interop.acad {
    public delegate void IAcadObjectEvents_ModifiedEventHandler(Mirilix.Interop.acad.AcadObject pObject);
}
