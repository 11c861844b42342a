/*
 * Holds one double read from the token stream and writes it back as culture-invariant text. The
 * static generator handles three forms: a type token followed by a bracketed list that holds the
 * number, a reference index, or a bare number read straight from the current position.
 * GenerateMembersFromEntityTokens lets the base class consume its tokens first, and then
 * Convert2Double reads the value and advances position.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMassPerLengthMeasure : IFCBasicObject{
		public double Value { get; set; }

		public IfcMassPerLengthMeasure(int index = -1) : base( index ) { }


		public IfcMassPerLengthMeasure(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

		public static IFCBasicObject GenerateIfcMassPerLengthMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMassPerLengthMeasure at current position and returns corresponding object if exist
		{
			if (entityTokens == null || position >= entityTokens.Count) return null;
			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}
            
            // this could be a reference or a dataset
            string entityType = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityType);


            // A typed value uses two tokens: the type name, then a list whose children hold the
            // number.
            if ( type == "IFCMASSPERLENGTHMEASURE" )
            {
                position++; // type

                // If no list follows the type token the result is null, and the type token stays
                // consumed.
                if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

                int positionMember = 0; // member position


                IfcMassPerLengthMeasure i = new IfcMassPerLengthMeasure(index);
                // The value is read from the list's children starting at 0, so the outer position
                // is not moved here.
                i.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

                // Steps past the list token itself, so position ends just after the typed value.
                position++; // data close
                return i;
                        
            }
            else
            {
            
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    return new IfcMassPerLengthMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // Neither typed nor a reference: the current token is taken as the number
                    // itself, and Convert2Double advances the caller's position.
                    IfcMassPerLengthMeasure i = new IfcMassPerLengthMeasure(index);
                    i.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    return i;
                }
            }
        }


        /// <summary>
        /// XmlConvert writes without regard to the current culture: 2.5 gives "2.5" even where the
        /// culture uses a decimal comma, and positive infinity gives "INF".
        /// </summary>
        public override string GetValueString()
        {
            return System.Xml.XmlConvert.ToString(this.Value);
        }


    }
}
