/*
 * Parses and links an optical material properties entity that carries nine positive ratio measures
 * for transmittance, emissivity and reflectance. After the base material properties are read, the
 * nine values are taken from the entity's child tokens in a fixed order, and each is stored as
 * whatever its generator returns. ResolveReferences then walks the same nine attributes and
 * replaces any that are still references with the matching object from the shared dictionary, or
 * with null.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcOpticalMaterialProperties : IfcMaterialProperties
	{
		public IfcOpticalMaterialProperties(int index = -1) : base(index)
		{
		}

		public IfcOpticalMaterialProperties(IFCObjectReference objectReference) : base(objectReference)
		{
		}

		/// <summary>
		/// The nine properties are declared in the same order in which they are read from tokens.
		/// That order is positional: thermal emissivity and visible reflectance put back before
		/// front, while solar reflectance puts front before back. Swapping any pair would silently
		/// exchange their values.
		/// </summary>
		public IfcPositiveRatioMeasure VisibleTransmittance { get; set; }
		public IfcPositiveRatioMeasure SolarTransmittance { get; set; }
		public IfcPositiveRatioMeasure ThermalIrTransmittance { get; set; }
		public IfcPositiveRatioMeasure ThermalIrEmissivityBack { get; set; }
		public IfcPositiveRatioMeasure ThermalIrEmissivityFront { get; set; }
		public IfcPositiveRatioMeasure VisibleReflectanceBack { get; set; }
		public IfcPositiveRatioMeasure VisibleReflectanceFront { get; set; }
		public IfcPositiveRatioMeasure SolarReflectanceFront { get; set; }
		public IfcPositiveRatioMeasure SolarReflectanceBack { get; set; }

		/// <summary>
		/// All nine calls share one position, so how far one call moves it decides where the next
		/// call starts reading.
		/// </summary>
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
			// The first of the nine is read immediately after the last token the base parser
			// consumed.
			this.VisibleTransmittance = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.SolarTransmittance = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.ThermalIrTransmittance = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.ThermalIrEmissivityBack = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.ThermalIrEmissivityFront = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.VisibleReflectanceBack = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.VisibleReflectanceFront = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.SolarReflectanceFront = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);
			this.SolarReflectanceBack = (IfcPositiveRatioMeasure)IfcPositiveRatioMeasure.GenerateIfcPositiveRatioMeasureFromEntityTokenList(entityTokens, ref position);

		}

        /// <summary>
        /// Returns null with no advance when there is nothing to read. The type is compared by
        /// plain string equality with an upper-case literal. A token whose type differs and that
        /// holds no reference index is still parsed if it is an attribute list, so an untyped list
        /// is accepted as this entity.
        /// </summary>
        public static IFCBasicObject GenerateIfcOpticalMaterialPropertiesFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return (IFCBasicObject)null;
            if (entityTokens[position].IsOptional()) { position++; return null; }
            string tokenValue = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenValue);
            IFCEntityTokenList tokenList;
            IfcOpticalMaterialProperties result;
            int newPosition;
            if (type == "IFCOPTICALMATERIALPROPERTIES")
            {
                position++;
            }
            else
            {
                var referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenValue);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcOpticalMaterialProperties(new IFCObjectReference(referenceIndex));
                }
            }
            // At this point position is either at the token after the type name or, when no type
            // name matched, still at the original token.
            tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null) return (IFCBasicObject)null;
            // The caller's index labels the new object, with -1 used when none is given.
            result = new IfcOpticalMaterialProperties(index);
            position++;
            newPosition = 0;
            result.GenerateMembersFromEntityTokens(tokenList.Children, ref newPosition);
            return result;

        }

        /// <summary>
        /// Resolves the base attributes first, then the nine measures one after another, reusing
        /// one variable for the reference number.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);
            var referenceIndex = 0;
			// Each of the nine blocks follows the same steps: an attribute that is null or already
			// holds an inline value is skipped, and only a reference is looked up by its number.
			if (this.VisibleTransmittance != null && this.VisibleTransmittance.IsReference())
			{
				referenceIndex = this.VisibleTransmittance.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.VisibleTransmittance.IsSelectType())
					{
						// The as cast gives null when the dictionary entry is of another type, so
						// a mismatched reference ends up null, like a missing one.
						this.VisibleTransmittance = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						// For a select type, the attribute becomes a new measure built with the
						// reference index as its index, which then resolves its own references
						// against the same dictionary.
						this.VisibleTransmittance = new IfcPositiveRatioMeasure(referenceIndex);
						this.VisibleTransmittance.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					// A number absent from the dictionary drops the placeholder rather than
					// keeping an unresolved reference.
					this.VisibleTransmittance = null;
				}
			}
			if (this.SolarTransmittance != null && this.SolarTransmittance.IsReference())
			{
				referenceIndex = this.SolarTransmittance.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.SolarTransmittance.IsSelectType())
					{
						this.SolarTransmittance = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.SolarTransmittance = new IfcPositiveRatioMeasure(referenceIndex);
						this.SolarTransmittance.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.SolarTransmittance = null;
				}
			}
			if (this.ThermalIrTransmittance != null && this.ThermalIrTransmittance.IsReference())
			{
				referenceIndex = this.ThermalIrTransmittance.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.ThermalIrTransmittance.IsSelectType())
					{
						this.ThermalIrTransmittance = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.ThermalIrTransmittance = new IfcPositiveRatioMeasure(referenceIndex);
						this.ThermalIrTransmittance.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ThermalIrTransmittance = null;
				}
			}
			if (this.ThermalIrEmissivityBack != null && this.ThermalIrEmissivityBack.IsReference())
			{
				referenceIndex = this.ThermalIrEmissivityBack.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.ThermalIrEmissivityBack.IsSelectType())
					{
						this.ThermalIrEmissivityBack = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.ThermalIrEmissivityBack = new IfcPositiveRatioMeasure(referenceIndex);
						this.ThermalIrEmissivityBack.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ThermalIrEmissivityBack = null;
				}
			}
			if (this.ThermalIrEmissivityFront != null && this.ThermalIrEmissivityFront.IsReference())
			{
				referenceIndex = this.ThermalIrEmissivityFront.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.ThermalIrEmissivityFront.IsSelectType())
					{
						this.ThermalIrEmissivityFront = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.ThermalIrEmissivityFront = new IfcPositiveRatioMeasure(referenceIndex);
						this.ThermalIrEmissivityFront.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.ThermalIrEmissivityFront = null;
				}
			}
			if (this.VisibleReflectanceBack != null && this.VisibleReflectanceBack.IsReference())
			{
				referenceIndex = this.VisibleReflectanceBack.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.VisibleReflectanceBack.IsSelectType())
					{
						this.VisibleReflectanceBack = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.VisibleReflectanceBack = new IfcPositiveRatioMeasure(referenceIndex);
						this.VisibleReflectanceBack.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.VisibleReflectanceBack = null;
				}
			}
			if (this.VisibleReflectanceFront != null && this.VisibleReflectanceFront.IsReference())
			{
				referenceIndex = this.VisibleReflectanceFront.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.VisibleReflectanceFront.IsSelectType())
					{
						this.VisibleReflectanceFront = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.VisibleReflectanceFront = new IfcPositiveRatioMeasure(referenceIndex);
						this.VisibleReflectanceFront.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.VisibleReflectanceFront = null;
				}
			}
			if (this.SolarReflectanceFront != null && this.SolarReflectanceFront.IsReference())
			{
				referenceIndex = this.SolarReflectanceFront.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.SolarReflectanceFront.IsSelectType())
					{
						this.SolarReflectanceFront = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.SolarReflectanceFront = new IfcPositiveRatioMeasure(referenceIndex);
						this.SolarReflectanceFront.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.SolarReflectanceFront = null;
				}
			}
			// Each block reads and writes only its own property, so the order of these nine blocks
			// does not change which objects each attribute ends up holding.
			if (this.SolarReflectanceBack != null && this.SolarReflectanceBack.IsReference())
			{
				referenceIndex = this.SolarReflectanceBack.ObjectReference.ReferenceIndex;
				if (objectDictionary.ContainsKey(referenceIndex))
				{
					if (!this.SolarReflectanceBack.IsSelectType())
					{
						this.SolarReflectanceBack = objectDictionary[referenceIndex] as IfcPositiveRatioMeasure;
					}
					else
					{
						this.SolarReflectanceBack = new IfcPositiveRatioMeasure(referenceIndex);
						this.SolarReflectanceBack.ResolveReferences(objectDictionary);
					}
				}
				else
				{
					this.SolarReflectanceBack = null;
				}
			}

		}
	}
}
