/*
 * Holds seven integer exponents, from length through to luminous intensity, read from an
 * IFCDIMENSIONALEXPONENTS entity. For a reference token the factory returns a placeholder.
 * Otherwise it parses the entity's attribute list into the seven properties in a fixed order.
 * ResolveReferences has no references of its own to follow and only passes the dictionary to the
 * base class.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcDimensionalExponents : IFCBasicObject
	{
		public IfcDimensionalExponents(int index = - 1) : base(index) { }
		
		public IfcDimensionalExponents(IFCObjectReference objectReference) : base(objectReference) { }


        public  int LengthExponent
        {
            get;
            set;
        }
        
        public  int MassExponent
        {
            get;
            set;
        }
        
        public  int TimeExponent
        {
            get;
            set;
        }
        
        public  int ElectricCurrentExponent
        {
            get;
            set;
        }
        
        public  int ThermodynamicTemperatureExponent
        {
            get;
            set;
        }
        
        public  int AmountOfSubstanceExponent
        {
            get;
            set;
        }
        
        public  int LuminousIntensityExponent
        {
            get;
            set;
        }
        
		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
			{
				return;
			}

			// Base members come first, so the exponents start at whatever position the base class
			// leaves.
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // The read order is the attribute order in the list: length, mass, time, electric
            // current, thermodynamic temperature, amount of substance, then luminous intensity.
            // Reordering these calls would put values into the wrong exponents.
            LengthExponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

            MassExponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

            TimeExponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

            ElectricCurrentExponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

            ThermodynamicTemperatureExponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

            AmountOfSubstanceExponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

            LuminousIntensityExponent = IFCDataTransformation.Convert2Int(entityTokens, ref position);

		}
		
        public static IFCBasicObject GenerateIfcDimensionalExponentsFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
			if (entityTokens == null || position >= entityTokens.Count)
			{
				return null;
			}

			if (entityTokens[position].IsOptional())
			{
				position ++;
				return null;
			}

			var type = entityTokens[position].EntityTokenBuffer;

            var typeText = IFCDataTransformation.GetType(type);
            if (typeText == "IFCDIMENSIONALEXPONENTS")
            {
                position ++;
            }
            else
            {
                var reference = IFCDataTransformation.GetReferenceIndex(type);
                // A reference yields an object with none of the seven values read, so each keeps
                // the int default of zero.
                if (reference >= 0)
                {
                    position ++;
                    return new IfcDimensionalExponents(new IFCObjectReference(reference));
                }
            }

            var entityTokenValues = entityTokens[position] as IFCEntityTokenList;
            if (entityTokenValues == null)
            {
                return null;
            }

            var results = new IfcDimensionalExponents(index);
            position ++;

	        // The seven exponents are read from the list's children starting at zero; the caller's
	        // position has already moved one past the list.
	        var dummy1 = 0;
            results.GenerateMembersFromEntityTokens(entityTokenValues.Children, ref dummy1);

            return results;
        }

		public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
		{
			if (objectDictionary == null)
			{
				return;
			}

			base.ResolveReferences(objectDictionary);

		}
	}
}
