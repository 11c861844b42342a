/*
 * Parses a generic curve entity, which adds no attributes over the geometric representation item
 * base, and resolves its references through that base. The generator follows the usual path. An
 * optional token gives null and a reference gives a placeholder holding only the index. A typed
 * name or bare attribute list gives a new instance whose members are read from the list's
 * children. Curve-valued attributes, such as a curve-bounded plane's boundaries, are read through
 * this generator.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;

namespace Mirilix.IFC
{
    public class IfcCurve : IfcGeometricRepresentationItem
    {
        public IfcCurve(int index = -1)
            : base(index)
        {
        }

        public IfcCurve(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCurveFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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

            string strTokenBuffer = entityTokens[position].EntityTokenBuffer;

            string strType = IFCDataTransformation.GetType(strTokenBuffer);

            // Only the exact name IFCCURVE is treated as the typed form; any other name falls
            // through to the reference check.
            if (strType == "IFCCURVE")
            {
                position++;
            }
            else
            {
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(strTokenBuffer);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcCurve(new IFCObjectReference(iReferenceIndex));
                }
            }

            // A null result here leaves position on the token that was not a list.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
            {
                return null;
            }

            IfcCurve curve = new IfcCurve(index);
            position++;

            // Children are read with their own cursor, so the outer position has already moved
            // past the whole list.
            int pos = 0;

            curve.GenerateMembersFromEntityTokens(tokenList.Children, ref pos);

            return curve;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            
            base.ResolveReferences(objectDictionary);
            
            return;
        }
    }
}
