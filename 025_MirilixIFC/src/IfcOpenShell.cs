/*
 * Parses and links an open shell entity that adds no attributes of its own. Its generator accepts
 * the entity's type token, a reference token or an inline attribute list. Member parsing and
 * reference resolution both pass straight to the connected face set base class, so all parsed data
 * comes from there.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcOpenShell : IfcConnectedFaceSet
	{
		public IfcOpenShell(int index = -1) : base(index)
		{
		}

		public IfcOpenShell(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// No attributes are added here, so position ends exactly where the base parser leaves it;
		/// the null check returns before the base class sees a null list.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}

        /// <summary>
        /// A reference token returns an object with no parsed attributes, which has to be replaced
        /// later when the owning entity resolves its references.
        /// </summary>
        public static IFCBasicObject GenerateIfcOpenShellFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return (IFCBasicObject)null;
            if (entityTokens[position].IsOptional()) { position++; return null; }
            string tokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenValue);
            IFCEntityTokenList tokenList;
            IfcOpenShell result;
            int newPosition;
            if (type == "IFCOPENSHELL")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcOpenShell(new IFCObjectReference(referenceIndex));
                }
            }
            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return (IFCBasicObject)null;
            result = new IfcOpenShell(index);
            position++;
            newPosition = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return result;

        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
		}
	}
}
