/*
 * Parses and resolves an IfcShapeRepresentation, a subtype of IfcShapeModel that adds no
 * attributes of its own. The generator consumes the type name, a reference or a bare list the same
 * way as its base class's generator, and the inherited members are read from the list's children.
 * Resolution only passes the dictionary on to the base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// Deriving from IfcShapeModel lets these objects sit in IfcShapeAspect.ShapeRepresentations
    /// and survive its as IfcShapeModel cast during resolution.
    /// </summary>
    public class IfcShapeRepresentation : IfcShapeModel
    {
        public IfcShapeRepresentation(int index = -1) : base(index) { }
        public IfcShapeRepresentation(IFCObjectReference objectReference) : base(objectReference) { }

        #region Generators

        /// <summary>
        /// Everything is read by the base classes, so any change to the attribute order belongs
        /// there.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcShapeRepresentationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(buffer);
            // The type name must equal IFCSHAPEREPRESENTATION exactly. A token with the base name
            // IFCSHAPEMODEL is not consumed here and falls through to the reference and list
            // checks.
            if (tokenType == "IFCSHAPEREPRESENTATION")
            {
                ++position;
            }
            else
            {
                int refernceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refernceIndex >= 0)
                {
                    ++position;
                    // Returns a subtype placeholder, so after resolution the owner's list can hold
                    // either this type or the base type.
                    return new IfcShapeRepresentation(new IFCObjectReference(refernceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcShapeRepresentation obj = new IfcShapeRepresentation(index);
            ++position;
            int infinitLoopChecker = 0;
            // Parsing starts at child 0 with a local counter, independent of the caller's
            // position, which already points past the list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref infinitLoopChecker);

            return obj;
        }

        #endregion

        #region Resolve References

        /// <summary>
        /// With no own members, this only guards against a null dictionary before calling the base.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
        }

        #endregion
    }
}
