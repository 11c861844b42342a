/*
 * Holds a single double read from entity tokens and writes it back as culture-independent text.
 * The static generator accepts three forms at the current position: a typed wrapper name followed
 * by a child list, a reference to another object, or a bare number in the outer list. In each path
 * that returns an object, the shared position ends past the consumed tokens.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml;

namespace Mirilix.IFC
{
    //Defined IFC data type without property
    public class IfcNumericMeasure : IFCBasicObject
    {
        //Data members
        public double Value { get; set; }

        //Constructors
        public IfcNumericMeasure(
            int index = -1
            ) : base(index)
        {

        }

        public IfcNumericMeasure(
            IFCObjectReference objectReference
            ) : base(objectReference)
        {

        }

        //Member Functions
        protected override void GenerateMembersFromEntityTokens(
        List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Convert2Double advances position itself, so no increment is done here.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcNumericMeasureFromEntityTokenList(
            List<IFCEntityToken> entityTokens,
            ref int position,
            int index = -1
            )
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            // An optional token is consumed and yields null, so the following attribute is read
            // from the next token.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcNumericMeasure ifcNumericMeasure = new IfcNumericMeasure(index);

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string parseResult = IFCDataTransformation.GetType(entityToken);
            if (parseResult == "IFCNUMERICMEASURE")
            {
                // Skips the type name; the next token must be a child list, otherwise null is
                // returned with position left on that token.
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == tokenList)
                    return null;

                int positionSub = 0;
                ifcNumericMeasure.GenerateMembersFromEntityTokens(tokenList.Children, ref positionSub);
                // Children were read with their own counter, so the outer position still points at
                // the list and is moved past it here.
                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    ++position;
                    // A reference yields an object that carries only the reference index, with
                    // Value left at 0.
                    return new IfcNumericMeasure(new IFCObjectReference(referenceIndex));
                }

                //It is a wrapped Select type not appeared as "IFCNUMERICMEASURE(...)", so back to the current position.
                ifcNumericMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcNumericMeasure;
        }

        //XML file related functions
        public override string GetValueString()
        {
            // XmlConvert gives culture-independent text, so 2.5 writes as "2.5" whatever the
            // locale.
            return XmlConvert.ToString(Value);
        }
    }
}
