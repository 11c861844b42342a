/*
 * Holds a single double parsed from the token stream and formats it back as invariant text. Its
 * generator tells apart three shapes at the current token: the type name followed by a bracketed
 * list that holds the number, a reference index, or a plain number. Reading always goes through
 * GenerateMembersFromEntityTokens, where the base class takes its tokens before Convert2Double
 * takes the value and moves position on.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMagneticFluxMeasure : IFCBasicObject{
		public double Value { get; set; }

		public IfcMagneticFluxMeasure(int index = -1) : base( index ) { }


		public IfcMagneticFluxMeasure(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

		public static IFCBasicObject GenerateIfcMagneticFluxMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMagneticFluxMeasure at current position and returns corresponding object if exist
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


            // On a match the type token is skipped and the number is expected inside the list that
            // follows it.
            if ( type == "IFCMAGNETICFLUXMEASURE" )
            {
                position++; // type

                // A type token with no list after it gives null, and position stays one past the
                // type token.
                if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

                int positionMember = 0; // member position


                IfcMagneticFluxMeasure i = new IfcMagneticFluxMeasure(index);
                i.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

                // Moves past the list token, so the typed form consumes exactly two tokens of the
                // outer list.
                position++; // data close
                return i;
                        
            }
            else
            {
            
                // A non-negative index means the token is a reference; any other result leads to
                // the plain-number branch.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    return new IfcMagneticFluxMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // Here the value is read from the outer list at the caller's position, so
                    // position advances by what Convert2Double consumes.
                    IfcMagneticFluxMeasure i = new IfcMagneticFluxMeasure(index);
                    i.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    return i;
                }
            }
        }


        /// <summary>
        /// Uses XmlConvert, so the text does not depend on culture; for example 0.5 is written
        /// "0.5" and NaN is written "NaN".
        /// </summary>
        public override string GetValueString()
        {
            return System.Xml.XmlConvert.ToString(this.Value);
        }


    }
}
