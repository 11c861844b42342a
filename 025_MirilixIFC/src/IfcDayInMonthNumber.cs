/*
 * Reads an integer value for IfcDayInMonthNumber from a token list, accepting it wrapped by a type
 * name and a parenthesised list, as a bare value, or as a reference to another entity. The static
 * generator decides which form applies and then leaves the conversion to
 * GenerateMembersFromEntityTokens, which reads the value through Convert2Int on the shared
 * position.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Resources;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    //============================================================
    // Type IfcDayInMonthNumber
    //============================================================
    public class IfcDayInMonthNumber : IFCBasicObject
    {
        #region Constructor/Destructor
        public IfcDayInMonthNumber(int index = -1) : base(index)
        {
        }
        public IfcDayInMonthNumber(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Properties
        public int Value { get; set; }
        #endregion
        #region Other methods
        /// <summary>
        /// Base members are read before the integer on the same position; how far position moves
        /// after that depends on Convert2Int.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);
        }

        /// <summary>
        /// An optional marker gives null and moves position by one. A type token followed by a list
        /// reads the value from the list's children and moves position by two. A reference gives a
        /// placeholder, and any other token is read in place at the current position.
        /// </summary>
        public static IFCBasicObject GenerateIfcDayInMonthNumberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            // If it is a member of a select type, the type with be attached,
            // otherwise, it starts at the list, so we need to enter the list
            IfcDayInMonthNumber obj = new IfcDayInMonthNumber(index);
            string entityToken = entityTokens[position].EntityTokenBuffer;
            string typeToken = IFCDataTransformation.GetType(entityToken);
            if (typeToken == "IFCDAYINMONTHNUMBER")
            {
                position++;
                IFCEntityTokenList listToken = entityTokens[position] as IFCEntityTokenList;
                // If the token after the type name is not a list, null is returned with position
                // already one past the type token.
                if (listToken == null)
                    return null;
                int iPos = 0;
                obj.GenerateMembersFromEntityTokens(listToken.Children, ref iPos);
                position++;
            }
            else
            {
                // Check whether it is a reference.
                int iReferenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (iReferenceIndex >= 0)
                {
                    position++;
                    return new IfcDayInMonthNumber(new IFCObjectReference(iReferenceIndex));

                }
                else
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return obj;
        }
        #endregion
    }
}
