using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using System.Collections.Generic;

using System.Xml;

namespace Mirilix.IFC
{
    /// <summary>
    /// Wraps a single double value read either from its own typed token list or directly from a
    /// bare value token.
    /// </summary>
    public class IfcSectionModulusMeasure : IFCBasicObject
    {
        /*** Constructor ***/

        public IfcSectionModulusMeasure(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Reference placeholder, replaced during resolution by the owner of this value.
        /// </summary>
        public IfcSectionModulusMeasure(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /*** Public Members ***/

        private double _value = 0.0;
        public double Value { get => _value; set => _value = value; }

        /*** Regular Methods ***/

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2Double advances position past the value it reads.
            _value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /*** Static Members ***/

        /// <summary>
        /// <para>Tries to create an IFCEntity with the value type IfcSectionModulusMeasure<para>
        /// <para>This method requires the type name inside IfcSectionModulusMeasure EntityTokenList, if not available the object must be a reference<para>
        /// </summary>
        public static IFCBasicObject GenerateIfcSectionModulusMeasureFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An omitted value consumes its token and yields null instead of a zero measure.
            if (entityTokens[position].IsOptional())
            {
                position = position + 1;
                return null;
            }

            IfcSectionModulusMeasure ifcObj = new IfcSectionModulusMeasure(index);

            string buffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(buffer);

            // if the token contains the type information the next token list contains the property settings of the object
            if (type == "IFCSECTIONMODULUSMEASURE")
            {
                // The typed form is a type name followed by a token list holding the value.
                position = position + 1;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                // If the type name is not followed by a list, the result is null and the type
                // token is already consumed.
                if (entityTokenList == null)
                    return null;

                // generate the properties of this entity
                int internalPosition = 0;
                ifcObj.GenerateMembersFromEntityTokens(entityTokenList.Children, ref internalPosition);
                // Advancing the outer position only after parsing the children skips the whole
                // list as one token.
                position = position + 1;    // consume the entity token list
            }
            else
            {
                // it is possible that we found an reference
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);

                if (referenceIndex >= 0)
                {
                    position = position + 1;
                    // A reference placeholder carries Value 0.0 until it is resolved.
                    return new IfcSectionModulusMeasure(new IFCObjectReference(referenceIndex));
                }

                // here we check for a build in base type
                // in the EXPRESS files there are types defined like
                // TYPE IfcLogical = LOGICAL; 
                // which is a build in base type LOGICAL => 

                ifcObj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcObj;
        }


        public override string GetValueString()
        {
            // XmlConvert writes in invariant culture, so 1.5 becomes "1.5" whatever the machine
            // locale.
            return XmlConvert.ToString(_value);
        }
    }
}
