/*
 * Wraps a single bool value parsed from the token stream and renders it as XML boolean text. The
 * factory accepts three forms: a wrapped IFCBOOLEAN form followed by an attribute list, a
 * reference that returns a placeholder holding only an index, or a bare value read at the cursor.
 * Each form advances the shared cursor past the tokens it consumed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Mirilix.IFC.Base;


namespace Mirilix.IFC
{
    /////////////////////////////////////////////////////////////////////
    public class IfcBoolean : IFCBasicObject
    {
        #region Properties &  Variables
        public bool Value { get; set; }
        #endregion // Properties &  Variables

        public IfcBoolean(int index = -1) : base(index)
        {
        }

        public IfcBoolean(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Turning the token into a bool is left to IFCDataTransformation.Convert2Bool, which
            // takes the shared cursor by reference.
            Value = IFCDataTransformation.Convert2Bool(entityTokens, ref position);
        }

        public static IFCBasicObject GenerateIfcBooleanFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null ||
                position >= entityTokens.Count)
            {
                return null;
            }

            // An optional token consumes one position and yields no object, not a false value.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcBoolean returnObject = new IfcBoolean(index);
            string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(entityTokenBuffer);

            if (typeStr == "IFCBOOLEAN")
            {
                position++;
                IFCEntityTokenList entity = entityTokens[position] as IFCEntityTokenList;
                // Returns null with the cursor already moved past the type token.
                if (entity == null)
                    return null;

                int i = 0;
                returnObject.GenerateMembersFromEntityTokens(entity.Children, ref i);
                position++;
            }
            else
            {
                int referenceIndex1 = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (referenceIndex1 >= 0)
                {
                    position++;
                    return new IfcBoolean(new Data.IFCObjectReference(referenceIndex1));
                }
                else
                {
                    // For a bare value, the token at the cursor is converted directly on the outer
                    // list.
                    returnObject.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return returnObject;
        }// public static IFCBasicObject GenerateIfcBooleanFromEntityTokenList()

        public override string GetValueString()
        {
            // XmlConvert writes lowercase 'true' or 'false', the XML Schema form, independent of
            // the current culture.
            return XmlConvert.ToString(Value);
        }
    }//public class IfcBoolean : IFCBasicObject
}
