/*
 * Builds a three-dimensional offset curve entity from parsed tokens in two passes. The static
 * generator reads one token position and returns null, a reference-only object or a fully parsed
 * instance, whose four own attributes are read from the entity's child token list after the
 * inherited ones. ResolveReferences is meant to run once every entity has been built and stored by
 * number; it swaps each reference placeholder for the object it names, or for null.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcOffsetCurve3D : IfcCurve
	{
		public IfcOffsetCurve3D(int index = -1) : base(index)
		{
		}

		public IfcOffsetCurve3D(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		public IfcCurve BasisCurve { get; set; }
		public IfcLengthMeasure Distance { get; set; }
		public bool SelfIntersect { get; set; }
		public IfcDirection RefDirection { get; set; }
        

		/// <summary>
		/// Attributes are positional, so the base class consumes its attributes first and the four
		/// below must be read in this exact order. Each call advances position past what it used,
		/// so reordering them would shift every later value onto the wrong attribute.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			this.BasisCurve = (IfcCurve)IfcCurve.GenerateIfcCurveFromEntityTokenList(entityTokens, ref position);
			this.Distance = (IfcLengthMeasure)IfcLengthMeasure.GenerateIfcLengthMeasureFromEntityTokenList(entityTokens, ref position);
			this.SelfIntersect = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
			this.RefDirection = (IfcDirection)IfcDirection.GenerateIfcDirectionFromEntityTokenList(entityTokens, ref position);

		}

        /// <summary>
        /// Returns null without moving position when the list is null or exhausted, and consumes
        /// one token for an optional marker. A token naming this entity type is skipped so that the
        /// following token is read as its attribute list. A reference token yields an object
        /// holding only the reference index. Any other token is tried directly as an attribute
        /// list. On success, position ends just past the list, and the children are parsed with a
        /// separate cursor that starts at zero.
        /// </summary>
        public static IFCBasicObject GenerateIfcOffsetCurve3DFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return (IFCBasicObject)null;
            if (entityTokens[position].IsOptional()) { position++; return null; }
            string tokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenValue);
            IFCEntityTokenList tokenList;
            IfcOffsetCurve3D result;
            int newPosition;
            if (type == "IFCOFFSETCURVE3D")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcOffsetCurve3D(new IFCObjectReference(referenceIndex));
                }
            }
            tokenList = entityTokens[position] as IFCEntityTokenList;
            // When the expected list is missing, null is returned; in the typed case, position has
            // already moved past the type token.
            if (tokenList == null) return (IFCBasicObject)null;
            result = new IfcOffsetCurve3D(index);
            position++;
            newPosition = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return result;

        }

        /// <summary>
        /// The base resolution runs first. Then each attribute that is still a reference is
        /// handled. A number absent from the dictionary clears the attribute to null. A non-select
        /// type takes the dictionary object through an as cast, so a mismatched type also yields
        /// null. A select type gets a new instance built from the reference index, which then
        /// resolves itself.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
			if (this.BasisCurve != null && this.BasisCurve.IsReference())
			{
				referenceIndex = this.BasisCurve.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.BasisCurve.IsSelectType())
					{
						this.BasisCurve = objectDictionary[referenceIndex] as IfcCurve;
					}
					else
					{
						this.BasisCurve = new IfcCurve(referenceIndex);
						this.BasisCurve.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.BasisCurve = null;
				}
			}
			if (this.Distance != null && this.Distance.IsReference())
			{
				referenceIndex = this.Distance.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.Distance.IsSelectType())
					{
						this.Distance = objectDictionary[referenceIndex] as IfcLengthMeasure;
					}
					else
					{
						this.Distance = new IfcLengthMeasure(referenceIndex);
						this.Distance.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.Distance = null;
				}
			}
			if (this.RefDirection != null && this.RefDirection.IsReference())
			{
				referenceIndex = this.RefDirection.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.RefDirection.IsSelectType())
					{
						this.RefDirection = objectDictionary[referenceIndex] as IfcDirection;
					}
					else
					{
						this.RefDirection = new IfcDirection(referenceIndex);
						this.RefDirection.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.RefDirection = null;
				}
			}

		}
	}
}
