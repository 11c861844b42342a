/*
 * Reads a relationship to a project order that adds no attributes of its own. Both overrides defer
 * wholly to IfcRelAssignsToControl, so the base parser consumes every token inside the attribute
 * list and the base resolver handles every reference. The static factory follows the shared
 * pattern: null for absent or optional tokens, a reference-only placeholder for reference tokens,
 * and a fully parsed instance when the type name is followed by an attribute list.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcRelAssignsToProjectOrder : IfcRelAssignsToControl
    {
        public IfcRelAssignsToProjectOrder(int index = -1)
            : base(index)
        {

        }
        public IfcRelAssignsToProjectOrder(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        #region GenerateMembersFromEntityTokens
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }
        #endregion

        #region static methods
        public static IFCBasicObject GenerateIfcRelAssignsToProjectOrderFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional token still uses up one slot, so the caller's following attributes stay
            // aligned; no object is made.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string token = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(token);

            if (type == "IFCRELASSIGNSTOPROJECTORDER")
            {
                position++;
            }
            else
            {
                int reference = IFCDataTransformation.GetReferenceIndex(token);
                if (reference >= 0)
                {
                    position++;
                    return new IfcRelAssignsToProjectOrder(new IFCObjectReference(reference));
                }
            }

            // After a type-name match this is the attribute list. When the token is neither a
            // match nor a reference, the current token itself must be a list, or null is returned.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;

            if (entityTokenList == null)
                return null;

            IfcRelAssignsToProjectOrder ifcRelAssignsToProjectOrder = new IfcRelAssignsToProjectOrder(index);

            position++;

            int posn = 0;
            ifcRelAssignsToProjectOrder.GenerateMembersFromEntityTokens(entityTokenList.Children, ref posn);

            return ifcRelAssignsToProjectOrder;
        }
        #endregion

        #region ResolveReferences
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);

        }
        #endregion
    }
}
