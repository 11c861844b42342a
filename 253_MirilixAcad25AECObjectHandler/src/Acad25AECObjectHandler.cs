/*
 * Declares the partial handler class on the shared AEC handler base, with an empty constructor.
 */
namespace Mirilix.Acad25AECObjectHandler
{
    internal partial class Acad25AECObjectHandler : Mirilix.AcadAECObjectHandler.AECObjectHandler
    {
        public Acad25AECObjectHandler()
        {
        }
    }
}
