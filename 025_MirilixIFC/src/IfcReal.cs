using System.Collections.Generic;
using System.Xml;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    /// <summary>
    /// Single double value; 0 until a value is parsed.
    /// </summary>
    public class IfcReal : IFCBasicObject
    {
        // member definition
        public double Value { get; set; }

        public IfcReal(int index = -1) : base(index)
        {
        }

        public IfcReal(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // parse the entityTokens to get its member values
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // Base tokens are read before the number.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }

        /// <summary>
        /// Null results mean no list, position past the end, an optional marker or a typed wrapper
        /// lacking a token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcRealFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // optional member, skip it and return null
            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcReal member = new IfcReal(index);

            // for some developers' designs, ifc model inheritance use nested structure to represent member values.
            string typeString = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(typeString);
            // Typed form IFCREAL(2.5): skip the name, parse the child list from zero, then skip
            // the list.
            if (type == "IFCREAL")
            {
                ++position;
                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null;

                int subPosition = 0;
                member.GenerateMembersFromEntityTokens(tokenList.Children, ref subPosition);
                ++position;
            }
            else // try to resolve by reference or string/value
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(typeString);
                // A reference returns an index-only placeholder with Value 0 until resolved.
                if (referenceIndex >= 0) // it is a reference
                {
                    ++position;
                    return new IfcReal(new Data.IFCObjectReference(referenceIndex));
                }
                else
                {
                    member.GenerateMembersFromEntityTokens(entityTokens, ref position);
                }
            }

            return member;
        }

        // override to return its member value(s) as a string
        public override string GetValueString()
        {
            // Culture-invariant output, so the decimal separator is always a dot.
            return XmlConvert.ToString(this.Value);
        }
    }
}
