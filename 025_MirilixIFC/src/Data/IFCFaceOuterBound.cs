using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data
{
    /// <summary>
    /// An outer bound is the main loop on the face, which is to be used in order to determine the edges of the face. The orientation on the outer loop is counterclockwise, when viewing the plane, whose positive direction is formed by the normal of the surface.
    /// </summary>
    public class IFCFaceOuterBound : IFCFaceBound
    {
        public IFCFaceOuterBound(int index = -1) : base(index)
        {

        }
        public IFCFaceOuterBound(IFCObjectReference objectReference):base(objectReference)
        {

        }
        /// <summary>
        /// Parsing is inherited from IFCFaceBound; only the created type and the IFCUnknownObject
        /// failure result differ.
        /// </summary>
        public static IFCBasicObject GenerateFaceOuterBoundFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // !!! In fact, this function should use "objectDictionary" param, but because of performance reasons, it is omitted in this function !!!
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count != 2) { return new IFCUnknownObject(index); }

            IFCEntityTokenList entityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokens == null)
            {
                return new IFCUnknownObject(index);
            }

            IFCFaceOuterBound prototypeObject = new IFCFaceOuterBound(index);
            prototypeObject.GenerateMembersFromEntityTokens(entityTokens.Children);

            return prototypeObject;
        }
    }
}
