/*
 * Parses and links an opening element entity that has no attributes beyond those of the
 * subtraction feature base class. The generator returns null for an exhausted list or an optional
 * marker, a reference-only object for a reference token, or an instance parsed from the entity's
 * child token list. Member parsing and reference resolution are passed straight to the base.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcOpeningElement : IfcFeatureElementSubtraction
	{
		public IfcOpeningElement(int index = -1) : base(index)
		{
		}

		public IfcOpeningElement(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
		}

        /// <summary>
        /// The caller's position advances by one for an optional marker, a reference or an untyped
        /// list, and by two for a typed entity: the type token plus its list. The children are
        /// parsed with their own cursor, so nested tokens never move the caller's position.
        /// </summary>
        public static IFCBasicObject GenerateIfcOpeningElementFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return (IFCBasicObject)null;
            if (entityTokens[position].IsOptional()) { position++; return null; }
            string tokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenValue);
            IFCEntityTokenList tokenList;
            IfcOpeningElement result;
            int newPosition;
            if (type == "IFCOPENINGELEMENT")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcOpeningElement(new IFCObjectReference(referenceIndex));
                }
            }
            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return (IFCBasicObject)null;
            result = new IfcOpeningElement(index);
            position++;
            newPosition = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return result;

        }

        /// <summary>
        /// A null dictionary returns before the base resolution runs, so nothing is resolved in
        /// that case.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
		}
	}
}
