/*
 * Parses and resolves an IfcShapeModel, which adds no attributes of its own to IfcRepresentation.
 * The generator follows the shared pattern: an optional marker gives null, and a reference gives a
 * placeholder. A typed record or a bare list is parsed from its children through the base class.
 * ResolveReferences only forwards to the base after a null check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcShapeAspect casts its dictionary entries with as IfcShapeModel, so an
    /// IfcShapeRepresentation entry is accepted because it derives from this class.
    /// </summary>
    public class IfcShapeModel : IfcRepresentation
    {
        public IfcShapeModel(int index = -1) : base(index) { }
        public IfcShapeModel(IFCObjectReference objectReference) : base(objectReference) { }

        #region Generators

        /// <summary>
        /// All attributes come from the base class, so position ends wherever the base parsing
        /// leaves it.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcShapeModelFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // Only the exact type name IFCSHAPEMODEL is consumed here; any other name goes on to
            // the reference test.
            if (tokenType == "IFCSHAPEMODEL")
            {
                ++position;
            }
            else
            {
                int refernceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (refernceIndex >= 0)
                {
                    ++position;
                    // The placeholder stays typed as IfcShapeModel until the owner's
                    // ResolveReferences replaces it with the dictionary entry at that index.
                    return new IfcShapeModel(new IFCObjectReference(refernceIndex));
                }
            }

            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenList == null)
            {
                return null;
            }

            IfcShapeModel obj = new IfcShapeModel(index);
            ++position;
            int infinitLoopChecker = 0;
            // The counter restarts at 0 because the members live in the list's own children, not
            // in the caller's token list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref infinitLoopChecker);

            return obj;
        }

        #endregion

        #region Resolve References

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
