/*
 * Parses and resolves an IfcElementComponent, which adds no attributes of its own. Every token
 * inside its list is therefore read by the inherited IfcElement parsing, and every reference is
 * handled by the inherited resolution. The static factory steps over the type name, returns a
 * placeholder for a reference token, or fills a new object from the children of the token list
 * that follows, moving the caller's position past what it used.
 */
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Linq;

namespace Mirilix.IFC
{
    public class IfcElementComponent : IfcElement
    {
		#region constructors
        public IfcElementComponent(int index = -1)
            : base(index)
        {
        }

        public IfcElementComponent(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }
		#endregion constructors

		#region methods
        /// <summary>
        /// Only forwards to the base; a null list returns before the base sees it.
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
        /// Returns null for a null list, for a position at or past the end, for an optional token
        /// (which is still consumed) and when the expected token list is absent.
        /// </summary>
        public static IFCBasicObject GenerateIfcElementComponentFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (type == "IFCELEMENTCOMPONENT")
            {
                position = position + 1;
            }
            else
            {
                // A non-negative index marks a reference, so the placeholder holds only that index
                // until resolution.
                int objRefIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (objRefIndex >= 0)
                {
                    position = position + 1;
                    return new IfcElementComponent(new IFCObjectReference(objRefIndex));
                }
            }
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null;

            IfcElementComponent resObject = new IfcElementComponent(index);
            position = position + 1;
            int subPosition = 0;
			resObject.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
            return resObject;
        }

        /// <summary>
        /// A null dictionary returns before base resolution, so inherited placeholders remain
        /// unresolved.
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
