/*
 * Holds an IFC time stamp as an integer read from entity tokens and writes it back as text. The
 * factory accepts the typed form, whose list holds the number, a bare number token, or an instance
 * reference, which gives a placeholder object. It returns null for an optional token.
 */
using System.Collections.Generic;
using Mirilix.IFC.Data;
using Mirilix.IFC.Base;
using System.Xml;

namespace Mirilix.IFC
{
    public class IfcTimeStamp : IFCBasicObject
    {

        public int Value { get; set; }

        public IfcTimeStamp (int index = -1) : base (index) { }
        public IfcTimeStamp (IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The integer is read after any base attributes, and the conversion call moves
            // position past the tokens it uses.
            Value = IFCDataTransformation.Convert2Int(entityTokens,ref position); 
        }
			
        public static IFCBasicObject GenerateIfcTimeStampFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            } 
            IfcTimeStamp retStruct = new IfcTimeStamp(index);
            string firstToken = entityTokens[position].EntityTokenBuffer;
            string typeStr = IFCDataTransformation.GetType(firstToken);
            // In the typed form, the number is parsed from the list's children starting at index
            // 0, and position then skips the whole list.
            if(typeStr == "IFCTIMESTAMP")
            {
                position++;
                IFCEntityTokenList list = entityTokens[position] as IFCEntityTokenList;
                if (list == null) { return null; }
                int count = 0;
                retStruct.GenerateMembersFromEntityTokens(list.Children, ref count);
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(firstToken);
                if(referenceIndex >= 0)
                {
                    position++;
                    return new IfcTimeStamp(new IFCObjectReference(referenceIndex));
                }
                // When the token is neither the type name nor a reference, it is read directly as
                // the integer.
                retStruct.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return retStruct;
        }

        public override string GetValueString()
        {
            // XmlConvert gives culture-independent digits, e.g. 1234 becomes "1234" whatever the
            // current culture.
            return XmlConvert.ToString(Value);
        }
    }
}
