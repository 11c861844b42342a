/*
 * Parses a wall entity that adds no attributes beyond its base class, so token reading and
 * reference resolution are passed to the base. The static generator maps the current token to null
 * for an optional marker, a placeholder for a reference, or a parsed object for an inline
 * definition.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    ///ENTITY IfcWall
    ///SUBTYPE OF(IfcBuildingElement);
    ///END_ENTITY;
    /// </summary>
    public class IfcWall : IfcBuildingElement
    {
        public IfcWall(int index = -1)
            : base(index)
        {

        }

        public IfcWall(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }


        #region IfcBasicImplement Members


        /// <summary>
        /// Exists only to stop on null input; every attribute read belongs to the base class.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
        }

        /// <summary>
        /// To create the IfcWall object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcWallFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional-value token is consumed and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // A matching type name means the next token holds the wall's attribute list.
            if (typeString == "IFCWALL")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference gives a placeholder carrying only its index, to be matched
                    // against the dictionary later.
                    return new IfcWall(new IFCObjectReference(referenceIndex));
                }
            }

            // A token that is neither typed nor a reference is itself read as the attribute list;
            // a non-list gives null.
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            if (null == entityTokenList)
                return null;
            IfcWall obj = new IfcWall(index);
            position++;
            int count = 0;

            // The attribute count restarts at zero within the list, and the outer position has
            // already moved past the list.
            obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
            return obj;
        }

        /// <summary>
        /// With no references of its own, this only forwards to the base, and it skips even that
        /// when the dictionary is null.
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
