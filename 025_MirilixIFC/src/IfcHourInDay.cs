/*
 * Holds an hour-of-day integer parsed from tokens. The static generator accepts the typed wrapper
 * with a token list, a reference token, or a bare integer at the current position. The typed and
 * bare forms read inherited members first and then the integer through Convert2Int.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
	public class IfcHourInDay : IFCBasicObject
	{
	    /// <summary>
	    /// Stays 0 when the object is created from a reference or never parsed.
	    /// </summary>
	    public int Value { get; set; }

        public IfcHourInDay(Int32 index = -1) : base(index) { }
        public IfcHourInDay(IFCObjectReference objectReference) : base(objectReference) { }


		protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
		{
			if (entityTokens == null)
				return;

			base.GenerateMembersFromEntityTokens(entityTokens, ref position);

			// Convert2Int receives position by reference and moves it past the integer it reads.
			Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);
		}

    	public static IFCBasicObject GenerateIfcHourInDayFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, Int32 index = -1)
		{
			if (entityTokens == null || position >= entityTokens.Count)
				return null;

			if (entityTokens[position].IsOptional())
			{
				position++;
				return null;
			}

		    var oIfcHourInDay = new IfcHourInDay(index);
            String sToken = entityTokens[position].EntityTokenBuffer;
            String type = IFCDataTransformation.GetType(sToken);
            // Typed form: the name token and the list after it are both consumed, and the integer
            // comes from the list's children.
            if (type == "IFCHOURINDAY")
            {
                position++;

                IFCEntityTokenList oIFCEntityTokenList = entityTokens[position] as IFCEntityTokenList;
                // A missing list after the type name gives null with position one past the name.
                if (oIFCEntityTokenList == null)
                    return null;

                int iInternalPosition = 0;
                oIfcHourInDay.GenerateMembersFromEntityTokens(oIFCEntityTokenList.Children, ref iInternalPosition);

                position++;
            }
            else
            {
                // A reference token produces an object holding only the reference.
                Int32 iReferenceIndex = IFCDataTransformation.GetReferenceIndex(sToken);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcHourInDay(new IFCObjectReference(iReferenceIndex));
                }

                // Bare form: the integer is read directly from the outer list at position.
                oIfcHourInDay.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
		    return oIfcHourInDay;
		}
	}
}
