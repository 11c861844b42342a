using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMonetaryUnit
    /// SUBTYPE OF (IfcNamedUnit);
    /// Currency : IfcCurrencyEnum;
    /// END_ENTITY; 
    ///
    /// <para>Formal Propositions:</para>
    /// <table>
    /// <thead>
    /// <tr class="bs-callout bs-callout-warning">
    /// <th scope="col">Condition</th>
    /// <th scope="col">Informal Proposition</th></tr>
    /// </thead>
    /// 
    /// <tbody>
    /// <tr >
    /// <td>BaseUnit</td>
    /// <td>The attribute UnitType shall have the value MONETARYUNIT.</td>
    /// </tr>
    /// <tr >
    /// <td>SIUnitDimension</td>
    /// <td>An IfcMonetaryUnit does not flow within the SI system of units and does not have
    /// dimensional exponents within this system.</td>
    /// </tr>
    /// </tbody>
    /// </table>
    /// </summary>
    public class IfcMonetaryUnit : IFCBasicObject
    {
        /// <summary>
        /// The default index of -1 means no local identifier is stored.
        /// </summary>
        public IfcMonetaryUnit(int index = -1) : base(index) { }
        public IfcMonetaryUnit(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// the monetary unit
        /// </summary>
        public IfcCurrencyEnum Currency { get; set; }

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves Currency unset and position unchanged.
            if (entityTokens == null)
                return;

            //IFCBasicObject
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //attributes
            Currency = (IfcCurrencyEnum)IfcCurrencyEnum.GenerateIfcCurrencyEnumFromEntityTokenList(entityTokens, ref position);//IfcCurrencyEnum
        }

        /// <summary>
		/// Generates a new instance of IfcMonetaryUnit from a list of EntityTokens.
		/// </summary>
		/// <param name="entityTokens">The account token list.</param>
		/// <param name="position">The position.</param>
		/// <returns></returns>
		public static IFCBasicObject GenerateIfcMonetaryUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or position past the end returns null without consuming a token.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional marker is consumed and reported as absent (null).
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // Unlike the measure types there is no bare-value form: after the type token the
            // attribute list must follow.
            if (typeString == "IFCMONETARYUNIT")
                position++;
            else
            {
                // A negative index leaves position unchanged, so the current token itself must
                // then be the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder holding only the reference index; Currency is filled in when
                    // references are resolved.
                    return new IfcMonetaryUnit(new IFCObjectReference(referenceIndex));
                }
            }

            // If the expected token is not a list the method returns null and position stays on
            // that token.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null; // this should not happen

            IfcMonetaryUnit ifcObjectInstance = new IfcMonetaryUnit(index);
            // Consumes the attribute list; its children are parsed with a separate counter from 0.
            position++;
            int i = 0;
            ifcObjectInstance.GenerateMembersFromEntityTokens(tokenList.Children, ref i);

            return ifcObjectInstance;
        }

        /// <summary>
        /// Resolves the references.
        /// </summary>
        /// <param name="objectDictionary">The object dictionary.</param>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            // Without a dictionary nothing can be resolved, so placeholders stay as they are.
            if (null == objectDictionary)
                return;

            //super
            base.ResolveReferences(objectDictionary);

            // Base references are resolved first so inherited attributes are complete before this
            // type's own.
            int referenceIndex = 0;

            //Currency : IfcCurrencyEnum
            if ((null != Currency) && (Currency.IsReference()))
            {
                // Only placeholders are looked up; already parsed values are left alone.
                referenceIndex = Currency.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain reference is replaced by the loaded object; if that object is not an
                    // IfcCurrencyEnum the cast yields null.
                    if (false == Currency.IsSelectType())
                        Currency = objectDictionary[referenceIndex] as IfcCurrencyEnum;
                    else
                    {
                        // maintain ObjectReference
                        Currency = new IfcCurrencyEnum(referenceIndex);
                        // Select types get a fresh instance keeping the reference index, which
                        // resolves its own references.
                        Currency.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Currency = null;
            }
        }
    }
}
