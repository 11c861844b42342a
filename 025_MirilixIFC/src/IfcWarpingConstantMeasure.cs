/*
 * Wraps a single double value read from tokenised IFC text and writes it back in XML number
 * format. The static factory returns null for an optional marker, a placeholder for a reference,
 * or a new instance. That instance's Value is read either from the list after a matching type-name
 * token or straight from the current token. GetValueString formats Value with XmlConvert, which
 * does not depend on the current culture.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcWarpingConstantMeasure : IFCBasicObject
    {
        #region Constructors and Destructors
        public IfcWarpingConstantMeasure(int index = IFCBasicObject.InvalidIndex)
            : base(index)
        { }

        public IfcWarpingConstantMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        { }
        #endregion



        #region Instance Fields, Properties, and Methods


        #region Fields and Properties
        /// <summary>
        /// Cardinality: 1
        /// </summary>
        public double Value { get; set; }
        #endregion


        #region Member Methods
        /// <summary>
        /// Value follows the base attributes at the same position. Convert2Double gets position by
        /// reference, so it decides how far position moves past the number.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        #endregion

        public static IFCBasicObject GenerateIfcWarpingConstantMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = IFCBasicObject.InvalidIndex)
        {
            if (null == entityTokens || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            // Created up front because the typed branch and the bare-value branch both fill it;
            // the reference branch returns its own placeholder instead.
            IfcWarpingConstantMeasure newObj = new IfcWarpingConstantMeasure(index);

            string entType = entityTokens[position].EntityTokenBuffer;

            string typeName = IFCDataTransformation.GetType(entType);
            if ("IFCWARPINGCONSTANTMEASURE" == typeName)
            {
                ++position;
                // A typed value is a type-name token followed by a list holding the number, so
                // position ends two tokens further on, and the number is read with a counter from
                // 0.
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                    return null;

                // Populate the instance members
                int pos = 0;
                newObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref pos);

                ++position;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entType);
                if (0 <= referenceIndex)
                {
                    ++position;
                    return new IfcWarpingConstantMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // A token that is neither a typed value nor a reference is read in place as
                    // the bare number.
                    newObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return newObj;
        }

        /// <summary>
        /// XmlConvert writes 0.5 as "0.5" and positive infinity as "INF", whatever decimal
        /// separator the current culture uses.
        /// </summary>
        public override string GetValueString()
        {
            return XmlConvert.ToString(Value);
        }
        #endregion
    }
}
