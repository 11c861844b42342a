/*
 * Parses IfcMinuteInHour, a single 32-bit integer, from tokens in one of three forms. The forms
 * are a type-name token followed by a list holding the number, a reference token that yields a
 * placeholder with only its index, or a bare numeric token read in place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcMinuteInHour : IFCBasicObject
    {
        public Int32 Value { get; set; }

        public IfcMinuteInHour(int index = -1)
            : base(index)
        {
        }

        public IfcMinuteInHour(IFCObjectReference objectReference)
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

            // Convert2Int receives position by reference, so moving past the number token for the
            // next attribute is left to that call.
            Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);
        }
        public static IFCBasicObject GenerateIfcMinuteInHourFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            IfcMinuteInHour ifcMinuteInHour = new IfcMinuteInHour(index);

            string sEntityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            string sType = IFCDataTransformation.GetType(sEntityTokenBuffer);

            // In the typed form, position advances twice, past the name and past the list, while
            // the number inside the list is read with the local counter j.
            if (sType == "IFCMINUTEINHOUR")
            {
                ++position;

                IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
                if (entityTokenList == null)
                {
                    return null;
                }

                int j = 0;
                ifcMinuteInHour.GenerateMembersFromEntityTokens(entityTokenList.Children, ref j);
                ++position;
            }
            else
            {
                int iRefIndex = IFCDataTransformation.GetReferenceIndex(sEntityTokenBuffer);
                if (iRefIndex >= 0)
                {
                    ++position;
                    return new IfcMinuteInHour(new Mirilix.IFC.Data.IFCObjectReference(iRefIndex));
                }
                ifcMinuteInHour.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return ifcMinuteInHour;
        }
    }
}
