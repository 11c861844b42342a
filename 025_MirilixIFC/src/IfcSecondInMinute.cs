/*
 * Holds one floating-point value for the seconds within a minute and reads it from parsed tokens.
 * The factory accepts three forms. A typed form is a type name followed by a list holding the
 * number. A reference becomes a placeholder. A bare number is read at the current position.
 */
namespace Mirilix.IFC
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Mirilix.IFC;
    using Mirilix.IFC.Base;
    using Mirilix.IFC.Data;

    public class IfcSecondInMinute : IFCBasicObject
    {
        public double Value { get; set; }

        public IfcSecondInMinute(int index = -1) : base(index) { }
            
        public IfcSecondInMinute(IFCObjectReference objectReference) : base(objectReference) { }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Reads one number after the base members, advancing position by whatever the
            // converter consumes.
            Value = IFCDataTransformation.Convert2Double(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcSecondInMinuteFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // Value stays 0 until a number is read, so a placeholder or unread instance reports
            // zero.
            var value = new IfcSecondInMinute(index);

            var buffer = entityTokens[position].EntityTokenBuffer;

            var type = IFCDataTransformation.GetType(buffer);
            if (type == "IFCSECONDINMINUTE")
            {
                position++;

                // After the type name the list must follow; without it the method returns null
                // with position moved past the type name only.
                var tokenList = entityTokens[position] as IFCEntityTokenList;

                if (tokenList == null)
                {
                    return null;
                }

                int innerPosition = 0;

                value.GenerateMembersFromEntityTokens(tokenList.Children, ref innerPosition);

                // Skips the list so the outer reading continues at the next attribute.
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position ++;

                    return new IfcSecondInMinute(new IFCObjectReference(referenceIndex));
                }

                // Bare form: the number is read from the outer list itself.
                value.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return value;
        }
    }
}
