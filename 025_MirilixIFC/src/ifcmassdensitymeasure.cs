/*
 * Holds one double parsed from the token stream and formats it as invariant text. Its generator
 * handles the current token in one of three ways: a type token followed by a bracketed list that
 * holds the number, a reference index, or a bare number. GenerateMembersFromEntityTokens always
 * lets the base class consume its tokens first, and then Convert2Double reads the value and
 * advances position.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMassDensityMeasure : IFCBasicObject{
		public double Value { get; set; }

		public IfcMassDensityMeasure(int index = -1) : base( index ) { }


		public IfcMassDensityMeasure(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

		public static IFCBasicObject GenerateIfcMassDensityMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMassDensityMeasure at current position and returns corresponding object if exist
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


            // On a match the number must be found inside the list that follows the type token.
            if ( type == "IFCMASSDENSITYMEASURE" )
            {
                position++; // type

                // A missing list gives null; the type token has already been consumed.
                if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

                int positionMember = 0; // member position


                IfcMassDensityMeasure i = new IfcMassDensityMeasure(index);
                // The child list is read from its own index 0, so this call does not move the
                // outer position.
                i.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

                // Steps over the list token, so position ends just past the whole typed value.
                position++; // data close
                return i;
                        
            }
            else
            {
            
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    // A reference consumes only its own token; the value stays unset until
                    // resolution.
                    return new IfcMassDensityMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    IfcMassDensityMeasure i = new IfcMassDensityMeasure(index);
                    // With no type and no reference, the current outer token is read as the
                    // number, and position advances by what Convert2Double consumes.
                    i.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    return i;
                }
            }
        }


        /// <summary>
        /// Invariant formatting through XmlConvert: 1000.5 becomes "1000.5" under any culture, and
        /// NaN becomes "NaN".
        /// </summary>
        public override string GetValueString()
        {
            return System.Xml.XmlConvert.ToString(this.Value);
        }


    }
}
