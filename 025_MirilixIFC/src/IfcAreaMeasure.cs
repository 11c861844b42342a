using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    //The IfcAreaMeasure is a numeric real number value in a measure unit
    public class IfcAreaMeasure : IFCBasicObject
    {
        #region Attributes

        public double Value { get; set; } //IfcAreaMeasure = NUMBER;

        #endregion

        public IfcAreaMeasure(int index = -1)
            : base(index)
        {
        }

        public IfcAreaMeasure(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Reads one numeric token. Any header or list handling has already been done by the
        /// caller.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;                        
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);          
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);                
        }

        public static IFCBasicObject GenerateIfcAreaMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) return null;
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }


            // Created before the type check so that the inline and bare-value branches both fill
            // the same object.
            IfcAreaMeasure newObj = new IfcAreaMeasure(index);


            string tempString = entityTokens[position].EntityTokenBuffer;
            string strParseName = IFCDataTransformation.GetType(tempString);

            // it does exist as a normal token within the definition of something else
            if (strParseName == "IFCAREAMEASURE")
            {
                // Typed form, for example IFCAREAMEASURE(12.5): skip the type name, parse inside
                // the parenthesised list, then step past that list.
                position++;
                IFCEntityTokenList eT = entityTokens[position] as IFCEntityTokenList;
                if (eT == null) return null;

                int i = 0;
                newObj.GenerateMembersFromEntityTokens(eT.Children, ref i);

                position++;
            }
            else
            {
                // ...and/or this Entity has been previously captured, the tempString may be reference Index to the previously captured entity,
                // sans IFCTYPE, in which case we can bank an instance of that Entity Type
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tempString);
                if (referenceIndex >= 0)
                {
                    position++; // use this instance of the token;
                    return new IfcAreaMeasure(new IFCObjectReference(referenceIndex));
                }
                else
                {
                    // Neither a type name nor a reference, so the token itself is treated as the
                    // bare number.
                    newObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return newObj;
        }

        public override string GetValueString()
        {
            // XmlConvert formats the value in culture-invariant form, for example 12.5 stays
            // "12.5" rather than "12,5".
            return XmlConvert.ToString(Value);
        }

    }
}
