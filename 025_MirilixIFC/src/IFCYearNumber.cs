/*
 * Reads an IFCYEARNUMBER value into the integer Value of IfcYearNumber.
 * GenerateMembersFromEntityTokens reads the base members first and then one integer at the given
 * position. The static generator decides whether the value comes wrapped in a typed list, as a
 * reference, or written bare in the surrounding list.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcYearNumber : IFCBasicObject
    {
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // Convert2Int takes position by ref, so the read moves the caller's position on; its
            // result is cast to int.
            Value = (int)IFCDataTransformation.Convert2Int(entityTokens, ref position);
        }
        #region properties
        public int Value { get; set; }
        #endregion
        public IfcYearNumber(int index = -1) : base(index)
        {
        }
        public IfcYearNumber(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        /// <summary>
        /// Unlike the sibling generators, a token that is neither the type name nor a reference is
        /// read in place from the outer list, so a bare value needs no wrapping list. After the
        /// type name, the following list's children are parsed from 0, and position then steps past
        /// that list.
        /// </summary>
        public static IFCBasicObject GenerateIfcYearNumberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            IfcYearNumber ret = new IfcYearNumber(index);
            string token = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(token);

            if (tokenType == "IFCYEARNUMBER")
            {
                position++;

                IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                {
                    return null;
                }

                int tempPosition = 0;
                ret.GenerateMembersFromEntityTokens(tokenList.Children, ref tempPosition);
                position++;
            }
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(token);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcYearNumber(new IFCObjectReference(refIndex));
                }
                ret.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }
            return ret;
        }
    }
}
