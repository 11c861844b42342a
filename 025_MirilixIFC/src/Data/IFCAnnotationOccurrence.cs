/*
 * Annotation occurrence type that adds nothing to IFCStyledItem; both constructors only forward a
 * record index, default -1, or an object reference.
 */
using Mirilix.IFC.Parser;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    public class IFCAnnotationOccurrence : IFCStyledItem
    {
       #region Constructors and Destructors

        public IFCAnnotationOccurrence(int index = -1)
            : base(index)
        {
            
        }

        public IFCAnnotationOccurrence(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
        #endregion
    }
}
