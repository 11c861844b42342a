/*
 * Reads and links a repeat factor entity that holds a single vector. The static generator turns
 * the token at the caller's position into null, a reference-only object or a parsed instance,
 * parsing the base class attributes and then the one vector from the entity's child list.
 * ResolveReferences later replaces a vector reference with the object it names in the shared
 * dictionary.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcOneDirectionRepeatFactor : IfcGeometricRepresentationItem
	{
		public IfcOneDirectionRepeatFactor(int index = -1) : base(index)
		{
		}

		public IfcOneDirectionRepeatFactor(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcVector RepeatFactor { get; set; }

		/// <summary>
		/// The base attributes come first in the token list, so the vector is read only after the
		/// base call has advanced position past them.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.RepeatFactor = (IfcVector)IfcVector.GenerateIfcVectorFromEntityTokenList(entityTokens, ref position);

		}

        /// <summary>
        /// The index argument becomes the new object's own index only on the parsed path. The
        /// reference path builds its object from the reference index instead, and the optional path
        /// consumes one token and returns null.
        /// </summary>
        public static IFCBasicObject GenerateIfcOneDirectionRepeatFactorFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return (IFCBasicObject)null;
            if (entityTokens[position].IsOptional()) { position++; return null; }
            string tokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenValue);
            IFCEntityTokenList tokenList;
            IfcOneDirectionRepeatFactor result;
            int newPosition;
            if (type == "IFCONEDIRECTIONREPEATFACTOR")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcOneDirectionRepeatFactor(new IFCObjectReference(referenceIndex));
                }
            }
            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return (IFCBasicObject)null;
            result = new IfcOneDirectionRepeatFactor(index);
            position++;
            newPosition = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return result;

        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
			// Only a vector that is still an unresolved reference is touched; an inline vector or
			// a null one is left as it is, and a reference number missing from the dictionary
			// clears the attribute.
			if (this.RepeatFactor != null && this.RepeatFactor.IsReference())
			{
				referenceIndex = this.RepeatFactor.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.RepeatFactor.IsSelectType())
					{
						this.RepeatFactor = objectDictionary[referenceIndex] as IfcVector;
					}
					else
					{
						this.RepeatFactor = new IfcVector(referenceIndex);
						this.RepeatFactor.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.RepeatFactor = null;
				}
			}

		}
	}
}
