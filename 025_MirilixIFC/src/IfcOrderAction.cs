/*
 * Parses and links an order action, a task subtype that adds one identifier attribute. The
 * generator accepts the type token, a reference token or an attribute list. Member parsing reads
 * every inherited task attribute first and then the identifier as the final positional value, and
 * ResolveReferences replaces an identifier that is still a reference.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcOrderAction : IfcTask
	{
		public IfcOrderAction(int index = -1) : base(index)
		{
		}

		public IfcOrderAction(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcIdentifier ActionID { get; set; }

		/// <summary>
		/// The identifier is read wherever the inherited parser leaves position; if the base
		/// consumed a different number of tokens, the identifier would come from the wrong slot.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.ActionID = (IfcIdentifier)IfcIdentifier.GenerateIfcIdentifierFromEntityTokenList(entityTokens, ref position);

		}

        /// <summary>
        /// The caller sees position advance by one for an optional marker, a reference or an
        /// untyped list, and by two for a typed entity. Null is returned without an advance when
        /// the list is null or exhausted.
        /// </summary>
        public static IFCBasicObject GenerateIfcOrderActionFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return (IFCBasicObject)null;
            if (entityTokens[position].IsOptional()) { position++; return null; }
            string tokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenValue);
            IFCEntityTokenList tokenList;
            IfcOrderAction result;
            int newPosition;
            if (type == "IFCORDERACTION")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcOrderAction(new IFCObjectReference(referenceIndex));
                }
            }
            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return (IFCBasicObject)null;
            result = new IfcOrderAction(index);
            position++;
            newPosition = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return result;

        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            // The inherited task attributes are resolved before the identifier. An identifier
            // given inline is kept, and one whose number is not found becomes null.
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
			if (this.ActionID != null && this.ActionID.IsReference())
			{
				referenceIndex = this.ActionID.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.ActionID.IsSelectType())
					{
						this.ActionID = objectDictionary[referenceIndex] as IfcIdentifier;
					}
					else
					{
						this.ActionID = new IfcIdentifier(referenceIndex);
						this.ActionID.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ActionID = null;
				}
			}

		}
	}
}
