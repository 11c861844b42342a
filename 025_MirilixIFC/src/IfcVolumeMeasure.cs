/*
 * Holds a real-valued volume parsed from the token stream and writes it back as text. The
 * generator accepts an optional marker, a typed value whose list holds the number, a reference
 * placeholder, or a bare number read straight from the outer tokens. GetValueString formats Value
 * for output.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Xml;

namespace Mirilix.IFC
{
    /// <summary>
    ///TYPE IfcVolumeMeasure = REAL;
    ///END_TYPE;
    /// </summary>
    public class IfcVolumeMeasure : IFCBasicObject
    {
        /// <summary>
        /// Stays at the default 0 when nothing is parsed, as on a reference placeholder.
        /// </summary>
        public double Value { get; set; }

        public IfcVolumeMeasure(int index = -1)
            : base(index)
        {

        }

        public IfcVolumeMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {

        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2Double takes position by reference, so the number is read at the current
            // position after the base attributes.
            this.Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// To create the IfcVolumeMeasure object from ifc entity token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcVolumeMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }
            // An optional-value token is consumed and yields null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Created up front because the bare-number branch fills this object in place.
            IfcVolumeMeasure obj = new IfcVolumeMeasure(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(entityTokenBuffer);
            // Typed form: skip the type token, parse the number from the list's children, then
            // move position past the list.
            if (typeString == "IFCVOLUMEMEASURE")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (null == entityTokenList)
                    return null;
                int count = 0;

                obj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref count);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // A reference yields a placeholder with only the index, and its Value stays 0.
                    return new IfcVolumeMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // The token is neither typed nor a reference, so it is the number itself, read
                    // from the outer list at position.
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return obj;
        }

        public override string GetValueString()
        {
            // XmlConvert writes with the invariant culture, so 2.5 becomes "2.5" on any locale,
            // and positive infinity becomes "INF".
            return XmlConvert.ToString(this.Value);
        }
    }
}
