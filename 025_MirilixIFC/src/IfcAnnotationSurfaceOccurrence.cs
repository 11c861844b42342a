/*
 * Reads an annotation surface occurrence from entity tokens, which can yield either a reference
 * placeholder or a parsed instance. The type adds no attributes of its own. Its member parsing and
 * its reference resolution only guard against null and then defer to the base class.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    /// <summary>
    /// IfcAnnotationSurfaceOccurrence
    /// </summary>
    public class IfcAnnotationSurfaceOccurrence:IfcAnnotationOccurrence
    {
        #region Constructors

        /// <summary>
        /// Constructors
        /// </summary>
        /// <param name="index"></param>
        public IfcAnnotationSurfaceOccurrence(int index = -1) : base(index)
        {

        }

        /// <summary>
        ///  Constructors with IFCObjectReference
        /// </summary>
        /// <param name="objectReference"></param>
        public IfcAnnotationSurfaceOccurrence(IFCObjectReference objectReference) : base(objectReference)
        {

        }

        #endregion

        #region Overrides

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Every attribute is inherited, so position ends wherever the base parsing leaves it.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

        }

        #endregion

        #region Static

        /// <summary>
        /// Example: if the token at position 3 is a reference, the result is a placeholder and
        /// position becomes 4. An optional token also moves position to 4 but returns null. A null
        /// list, or position at or past the count, returns null and leaves position unchanged.
        /// </summary>
        public static IFCBasicObject GenerateIfcAnnotationSurfaceOccurrenceFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            var item = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(item);
            // If the type name matches, position moves past it so that the following token is
            // taken as the attribute list.
            if (type == "IFCANNOTATIONSURFACEOCCURRENCE")
            {
                position++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(item);
                if (reference >= 0)
                {
                    position++;
                    return new IfcAnnotationSurfaceOccurrence(new IFCObjectReference(reference));
                }
            }

            // A token that is neither a reference nor a nested list gives null, and position is
            // not moved.
            var tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }
            var ifcObj = new IfcAnnotationSurfaceOccurrence(index);
            position++;
            // The nested children are read from index 0, apart from the outer counter.
            var newPosistion = 0;
            ifcObj.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosistion);
            return ifcObj;
        }

        #endregion

        #region Referencing
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            // There are no properties of its own to resolve, so only the inherited references are
            // handled here.
            base.ResolveReferences(objectDictionary);
        }
        #endregion
    }
}
