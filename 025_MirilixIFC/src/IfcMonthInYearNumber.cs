using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

// ReSharper disable once CheckNamespace
namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMonthInYearNumber
    /// SUBTYPE OF (IfcReal);
    /// END_ENTITY; 
    ///
    /// âmeasure of the month in the year, where January equals 1, February equals 2, etc.â. 
    /// Formal Definition
    /// 
    /// type_declarationâtop
    /// 
    /// EXPRESS specification:
    /// *)
    /// TYPE IfcMonthInYearNumber = INTEGER;
    /// END_TYPE;
    /// (*
    /// 
    /// Logical equivalent EXPRESS expression:
    ///  IfcMonthInYearNumber = INTEGER
    /// </summary>
    public class IfcMonthInYearNumber : IFCBasicObject
    {
        /// <summary>
        /// âmeasure of the month in the year, where January equals 1, February equals 2, etc.â
        /// </summary>
        public int Value { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMonthInYearNumber" /> class.
        /// </summary>
        /// <param name="index"> (Optional = -1) If the diagram index is greater then 0 then that will be stored as local identifier.</param>
        public IfcMonthInYearNumber(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="IfcMonthInYearNumber" /> class.
        /// </summary>
        /// <param name="objectReference">the sytep reference</param>
        public IfcMonthInYearNumber(IFCObjectReference objectReference) : base(objectReference)
        {}

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves defaults and position unchanged.
            if (entityTokens == null)
                return;

            //IFCBasicObject
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // INTEGER token read after the base attributes; one token consumed.
            Value = IFCDataTransformation.Convert2Int(entityTokens, ref position);//INTEGER
        }

        /// <summary>
        /// Generates a new instance of IfcMonthInYearNumber from a list of EntityTokens.
        /// </summary>
        /// <param name="entityTokens">The account token list.</param>
        /// <param name="position">The position.</param>
        /// <returns></returns>
        public static IFCBasicObject GenerateIfcMonthInYearNumberFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or position past the end returns null and consumes nothing.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // Optional marker consumed and returned as null to keep attribute order aligned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            IfcMonthInYearNumber ifcObjectInstance = new IfcMonthInYearNumber(index);

            // Get the object type
            string buffer = entityTokens[position].EntityTokenBuffer;
            // Distinguishes typed form such as IFCMONTHINYEARNUMBER(3), a reference and a bare
            // integer.
            string typeString = IFCDataTransformation.GetType(buffer);

            if (typeString == "IFCMONTHINYEARNUMBER")
            {
                // Typed form: skip the type token; the next token is the bracketed integer list.
                position++;
                var tokenList = entityTokens[position] as IFCEntityTokenList;
                if (tokenList == null)
                    return null; // this should not happen

                // Children are read from 0 with their own counter.
                int i = 0;
                ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);
                // Step past the list; the typed form uses two tokens.
                position++;
            }
            else
            {//reference
                // A negative index means a bare integer at the current position.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder with only the reference; Value stays 0 until resolution.
                    return new IfcMonthInYearNumber(new IFCObjectReference(referenceIndex));
                }
                else
                    //attributes from parent entities
                    ifcObjectInstance.GenerateMembersFromEntityTokens(entityTokens, ref position);
            }

            // Carries the parsed month number and the given local index.
            return ifcObjectInstance;
        }
    }
}
