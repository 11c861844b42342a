/*
 * Parses and resolves an IfcElementComponentType, which has no attributes beyond IfcElementType.
 * Its list's children are read by IfcElementType, which consumes the inherited type-product
 * attributes and then ElementType. The static factory returns a placeholder for a reference token,
 * or skips the type name and fills a new object from the token list that follows.
 * ResolveReferences defers to the base as well.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementComponentType : IfcElementType
    {
		#region constructors
        public IfcElementComponentType(int index = -1)
            : base(index)
        {
        }

        public IfcElementComponentType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		#endregion constructors

		#region methods
        /// <summary>
        /// With no own attributes, all children are consumed by the base, so the position after
        /// this call reflects only inherited reads.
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
        /// Example: tokens [..., IFCELEMENTCOMPONENTTYPE, (list)] with the name at position 3 leave
        /// position at 5, and the list's children are parsed from 0.
        /// </summary>
        public static IFCBasicObject GenerateIfcElementComponentTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            String tokenBuffer = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(tokenBuffer);
            if (type == "IFCELEMENTCOMPONENTTYPE")
            {
                position = position + 1;
            }
            else
            {
                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcElementComponentType(new IFCObjectReference(objRefIndex));
                }
            }
            // Also reached when the token was neither the type name nor a reference, so an unnamed
            // list is accepted too.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcElementComponentType resObject = new IfcElementComponentType(index);
            position = position + 1;
            int subPosition = 0;
			resObject.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return resObject;
        }

        /// <summary>
        /// Forwards to IfcElementType resolution, which handles ElementType along with the
        /// inherited members.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
        }
		#endregion methods
    }
}
