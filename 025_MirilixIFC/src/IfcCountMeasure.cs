/*
 * Holds an integer count measure read from the token stream and writes it back as invariant text.
 * The static Generate method accepts three forms: a typed form whose number sits in a nested token
 * list, a reference to another object, or a bare number parsed from the current tokens.
 * GenerateMembersFromEntityTokens hands the number to Convert2Int, which advances the shared
 * position.
 */
using System;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    public class IfcCountMeasure : IFCBasicObject
    {
        /// <summary>
        /// Stays 0 for reference-only objects and for a new object until tokens are parsed into it.
        /// </summary>
        public int Value { get; set; }

        public IfcCountMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcCountMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        protected override void GenerateMembersFromEntityTokens(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcCountMeasureFromEntityTokenList(System.Collections.Generic.List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if( entityTokens[ position ].IsOptional() )
            {
                position++;
                return null;
            }

            IfcCountMeasure ifcCountMeasure = new IfcCountMeasure( index );

            string firstToken = entityTokens[position].EntityTokenBuffer;

            string type = IFCDataTransformation.GetType(firstToken);
            // For the typed form, the type token is skipped, the nested list's children are read
            // with a local counter from 0, and the outer position then moves past the list.
            if (type=="IFCCOUNTMEASURE")
            {
                position++;

                IFCEntityTokenList ifcEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (ifcEntityTokenList == null) {
                    return null;
                }
                else{
                    int localPosition = 0;
                    ifcCountMeasure.GenerateMembersFromEntityTokens(ifcEntityTokenList.Children, ref localPosition);
                    position++;
                }
            }
            else
            {
                // A non-negative reference index gives a reference-only measure without the index
                // argument; otherwise the current token is read as the bare number.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcCountMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    ifcCountMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }
            return ifcCountMeasure;
        }

        /// <summary>
        /// XmlConvert writes culture-invariant digits, so 42 gives "42" and -7 gives "-7" whatever
        /// the current culture is.
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
    }
}
