/*
 * Wraps one double taken from the token stream and writes it out as culture-independent text. The
 * generator accepts a type name followed by a list that holds the number, a reference index, or a
 * plain number at the current position. GenerateMembersFromEntityTokens gives the base class its
 * tokens first and then reads the value with Convert2Double, which moves position forward.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{

	public class IfcMassMeasure : IFCBasicObject{
		public double Value { get; set; }

		public IfcMassMeasure(int index = -1) : base( index ) { }


		public IfcMassMeasure(IFCObjectReference objectReference) : base(objectReference) { }

		protected override
		void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position) // fills members from entityTokens
		{
			if (entityTokens == null) return;
			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);

        }

		public static IFCBasicObject GenerateIfcMassMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1) // checks for IfcMassMeasure at current position and returns corresponding object if exist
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


            if ( type == "IFCMASSMEASURE" )
            {
                position++; // type

                // A type token with no list after it gives null, with the type token already used
                // up.
                if (!(entityTokens[position] is IFCEntityTokenList tokenList)) return null;

                int positionMember = 0; // member position


                IfcMassMeasure i = new IfcMassMeasure(index);
                // Values are read from the list's children starting at 0, which leaves the outer
                // position alone.
                i.GenerateMembersFromEntityTokens(tokenList.Children, ref positionMember);

                // Moving past the list token brings the total consumed for a typed value to two
                // tokens.
                position++; // data close
                return i;
                        
            }
            else
            {
            
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityType);
                if( referenceIndex >= 0 )
                {
                    // A non-negative index means a reference; only its token is consumed.
                    position++; // reference
                    return new IfcMassMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    IfcMassMeasure i = new IfcMassMeasure(index);
                    // Otherwise the current outer token is taken as the number, read at the
                    // caller's position.
                    i.GenerateMembersFromEntityTokens(entityTokens, ref position);
                    return i;
                }
            }
        }


        /// <summary>
        /// XmlConvert formatting does not depend on culture; for example 12.75 gives "12.75" and
        /// positive infinity gives "INF".
        /// </summary>
        public override string GetValueString()
        {
            return System.Xml.XmlConvert.ToString(this.Value);
        }


    }
}
