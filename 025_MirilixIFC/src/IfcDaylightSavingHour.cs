/*
 * Reads an integer value for IfcDaylightSavingHour from a token list, where it may appear as a
 * type name with a parenthesised list, as a plain value or as a reference. The static generator
 * picks the form, and GenerateMembersFromEntityTokens then converts the value with Convert2Int
 * using whichever position counter that form needs, the list's own counter or the outer one.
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
    // Type IfcDaylightSavingHour
    //============================================================
    public class IfcDaylightSavingHour : IFCBasicObject
    {
        #region Constructor/Destructor
        public IfcDaylightSavingHour(int index = -1) : base(index)
        {
        }
        public IfcDaylightSavingHour(IFCObjectReference objectReference) : base(objectReference)
        {
        }
        #endregion
        #region Properties
        public int Value { get; set; }
        #endregion
        #region Other methods
        /// <summary>
        /// The integer follows any base members on the shared position, so the base call has to run
        /// first.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);
        }

        /// <summary>
        /// Traced by form: an optional marker returns null one token on; a typed value such as
        /// IFCDAYLIGHTSAVINGHOUR(1) consumes the type token and the list, ending two tokens on; a
        /// reference becomes a placeholder one token on; an untyped value is handed to the
        /// converter at the current position.
        /// </summary>
        public static IFCBasicObject GenerateIfcDaylightSavingHourFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            IfcDaylightSavingHour obj = new IfcDaylightSavingHour(index);
            string entityToken = entityTokens[position].EntityTokenBuffer;
            string typeToken = IFCDataTransformation.GetType(entityToken);
            if (typeToken == "IFCDAYLIGHTSAVINGHOUR")
            {
                position++;
                IFCEntityTokenList listToken = entityTokens[position] as IFCEntityTokenList;
                // A type token not followed by a list gives null, with position left just after
                // the type token.
                if (listToken == null)
                    return null;
                int iPos = 0;
                // The list's children get a separate counter from zero, and the outer position
                // then steps past the list alone.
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
                    return new IfcDaylightSavingHour(new IFCObjectReference(iReferenceIndex));

                }
                else
                    obj.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            return obj;
        }
        #endregion
    }
}
