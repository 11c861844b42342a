/*
 * Parses a Bezier curve entity, which adds no attributes to IfcBSplineCurve, so member reading and
 * reference resolution both defer to the base. The factory moves a shared cursor over the tokens
 * and returns one of three results: null, a placeholder carrying only a reference index, or an
 * object filled from the attribute list that follows its type token.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /////////////////////////////////////////////////////////////////////
    public class IfcBezierCurve : IfcBSplineCurve
    {
        public IfcBezierCurve(int index = -1) : base(index)
        {
        }

        public IfcBezierCurve(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// For a full entity, the attribute list's children are parsed with their own cursor from
        /// 0, while the outer cursor moves only past the type token and the list itself.
        /// </summary>
        public static IFCBasicObject GenerateIfcBezierCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;

            if (IFCDataTransformation.GetType(entityTokenBuffer) == "IFCBEZIERCURVE")
            {
                position++;
            }
            else
            {
                // In this case, entityToken is a reference
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBezierCurve(new Data.IFCObjectReference(referenceIndex1));
                }
            }

            // The cursor is here either on the list after the type token or, when the token was
            // neither that type nor a reference, still on that token.
            IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
            if (entity == null)
                return null;

            IfcBezierCurve returnObject = new IfcBezierCurve(index);

            position++;
            int i = 0;
            returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
            return returnObject;
        }// public static IFCBasicObject GenerateIfcBezierCurveFromEntityTokenList()

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // A null dictionary leaves every reference unresolved, including those in the base
            // attributes.
            if (objectDictionary == null)
                return;

            // Note: The ancestor function call should be the first
            base.ResolveReferences(objectDictionary);
        }
    }
}
