/*
 * Holds a single double from the token stream and returns it as culture-invariant text. The
 * generator looks at the current token: a matching type name means the number sits in the
 * bracketed list that follows, a reference index gives a placeholder, and anything else is read as
 * the number itself. In every case, GenerateMembersFromEntityTokens lets the base class read
 * before Convert2Double takes the value and moves position forward.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMassFlowRateMeasure : IFCBasicObject{
		public double Value { get; set; }

		public IfcMassFlowRateMeasure(int index = -1) : base( index ) { }


		public IfcMassFlowRateMeasure(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

		public static IFCBasicObject GenerateIfcMassFlowRateMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMassFlowRateMeasure at current position and returns corresponding object if exist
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


            if ( type == "IFCMASSFLOWRATEMEASURE" )
            {
                position++; // type

                // If no list follows the type token, null is returned and position stays past the
                // type token.
                if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

                int positionMember = 0; // member position


                IfcMassFlowRateMeasure i = new IfcMassFlowRateMeasure(index);
                // Reads from the list children at offset 0, so the outer position stays on the
                // list token until the step below.
                i.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

                // Skipping the list token means the typed form consumes two tokens in total.
                position++; // data close
                return i;
                        
            }
            else
            {
            
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    position++; // reference
                    // A non-negative index marks a reference, which consumes one token and carries
                    // no value until it is resolved.
                    return new IfcMassFlowRateMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    IfcMassFlowRateMeasure i = new IfcMassFlowRateMeasure(index);
                    // The plain form reads the number at the caller's own position, which
                    // Convert2Double then advances.
                    i.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    return i;
                }
            }
        }


        /// <summary>
        /// XmlConvert keeps the output independent of culture, so 1.25 is written "1.25" and
        /// negative infinity "-INF".
        /// </summary>
        public override string GetValueString()
        {
            return System.Xml.XmlConvert.ToString(this.Value);
        }


    }
}
