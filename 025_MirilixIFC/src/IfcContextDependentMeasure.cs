/*
 * Holds an IFC context dependent measure as a single double parsed from entity tokens. The factory
 * accepts three forms: the type name followed by a list whose children hold the number, a
 * reference token that becomes a placeholder, or a bare value read straight from the current
 * position. GetValueString writes the number back out in XML form.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Xml;
using System.Xml.Serialization;

using Mirilix.IFC.Data;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcContextDependentMeasure : IFCBasicObject
    {
        #region IFC ENTITY attributes

        /// <summary>
        /// 1) Value
        /// </summary>
        public Double Value { get; set; }
        
        #endregion

        public IfcContextDependentMeasure(int index = -1) : base(index) { }
        public IfcContextDependentMeasure(IFCObjectReference objectReference) : base(objectReference) { }

        #region IFC ENTITY methods

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads the value at position; position is passed by ref so that the conversion can
            // move it on.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcContextDependentMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcContextDependentMeasure ifcContextDependentMeasure = new IfcContextDependentMeasure(index);

            string currentEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string entityTypeName = IFCDataTransformation.GetType(currentEntityTokenBuffer);

            // Typed form: the name token is consumed, the list's children are parsed from 0, and
            // position then steps past the list token. If the list token is missing, null is
            // returned with position already past the name.
            if (entityTypeName == "IFCCONTEXTDEPENDENTMEASURE")
            {
                position++;
                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                    return null;
                int nestedPosition = 0;
                ifcContextDependentMeasure.GenerateMembersFromEntityTokens(entityTokenList.Children, ref nestedPosition);
                position++;
            }
            else
            {
                int objectRefernceNumber = IFCDataTransformation.GetReferenceIndex(currentEntityTokenBuffer);
                if (objectRefernceNumber >= 0)
                {
                    position++;
                    return new IfcContextDependentMeasure(new IFCObjectReference(objectRefernceNumber));
                }
                // Untyped form: the value sits in the outer sequence itself, so it is read in
                // place from position.
                ifcContextDependentMeasure.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ifcContextDependentMeasure;
        }

        #endregion

        public override String GetValueString()
        {
            // XmlConvert formats the number independently of the current culture, so 2.5 is always
            // written with a dot and never with a comma.
            return XmlConvert.ToString(Value);
        }
    }
}
