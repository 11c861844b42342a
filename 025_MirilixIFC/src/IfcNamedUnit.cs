using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcNamedUnit
    /// ABSTRACT SUPERTYPE
    /// SUBTYPE OF (IfcObject);
    /// â  Dimensions: :‐  IfcDimensionalExponents;
    /// UnitType : IfcUnitEnum;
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
    /// <td>NamedUnit</td>
    /// <td>The attribute UnitType shall not have the value USERDEFINED.</td>
    /// </tr>
    /// <tr >
    /// <td>Derived</td>
    /// <td>The attribute Dimension shall be given as an exception of dimensional exponents values as all other values are zero.</td>
    /// </tr>
    /// </tbody>
    /// </table>
    /// </summary>
    public class IfcNamedUnit : IFCBasicObject
    {
        /// <summary>
        /// The default index of -1 means no local identifier is stored.
        /// </summary>
        public IfcNamedUnit(int index = -1) : base(index) { }
        public IfcNamedUnit(IFCObjectReference objectReference) : base(objectReference) { }

        /// <summary>
        /// the powers to which the base units (or implicit relationships thereto) are raised to for derived units.
        /// </summary>
        public IfcDimensionalExponents Dimensions { get; set; }
        /// <summary>
        /// identifies the type of quantity for a particular unit and uniquely characterizes the quantity (such as LENGTHUNIT, MASSUNIT, etc.).
        /// </summary>
        public IfcUnitEnum UnitType { get; set; }

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves both attributes unset and position unchanged.
            if (entityTokens == null)
                return;

            //IFCBasicObject
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //attributes
            Dimensions = (IfcDimensionalExponents)IfcDimensionalExponents.GenerateIfcDimensionalExponentsFromEntityTokenList(entityTokens, ref position);//IfcDimensionalExponents
            // UnitType follows Dimensions in token order; each call advances position past its own
            // value.
            UnitType = (IfcUnitEnum)IfcUnitEnum.GenerateIfcUnitEnumFromEntityTokenList(entityTokens, ref position);//IfcUnitEnum
        }

        /// <summary>
		/// Generates a new instance of IfcNamedUnit from a list of EntityTokens.
		/// </summary>
		/// <param name="entityTokens">The account token list.</param>
		/// <param name="position">The position.</param>
		/// <returns></returns>
		public static IFCBasicObject GenerateIfcNamedUnitFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or position past the end returns null and consumes nothing.
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // Optional marker consumed and returned as null.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string buffer = entityTokens[position].EntityTokenBuffer;
            string typeString = IFCDataTransformation.GetType(buffer);

            // After the type token the attribute list must follow; there is no bare-value form.
            if (typeString == "IFCNAMEDUNIT")
                position++;
            else
            {
                // A negative index leaves position on the current token, which must then be the
                // attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder holding only the reference; attributes are filled in during
                    // resolution.
                    return new IfcNamedUnit(new IFCObjectReference(referenceIndex));
                }
            }

            // A non-list token makes the method return null with position unchanged.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null; // this should not happen

            IfcNamedUnit ifcObjectInstance = new IfcNamedUnit(index);
            // Consumes the attribute list; children are parsed from 0 with their own counter.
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
            // Without a dictionary, placeholders are left unresolved.
            if (null == objectDictionary)
                return;

            //super
            base.ResolveReferences(objectDictionary);

            // Base references are resolved first, then Dimensions and UnitType.
            int referenceIndex = 0;

            //Dimensions : :‐ IfcDimensionalExponents
            if ((null != Dimensions) && (Dimensions.IsReference()))
            {
                // Only placeholder values are looked up.
                referenceIndex = Dimensions.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain reference becomes the loaded object; one of another type casts to
                    // null.
                    if (false == Dimensions.IsSelectType())
                        Dimensions = objectDictionary[referenceIndex] as IfcDimensionalExponents;
                    else
                    {
                        // maintain ObjectReference
                        Dimensions = new IfcDimensionalExponents(referenceIndex);
                        // Select types keep the reference index in a fresh instance that resolves
                        // itself.
                        Dimensions.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Dimensions = null;
            }

            //UnitType : IfcUnitEnum
            if ((null != UnitType) && (UnitType.IsReference()))
            {
                // The same variable is reused for the second lookup.
                referenceIndex = UnitType.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A loaded object that is not an IfcUnitEnum casts to null.
                    if (false == UnitType.IsSelectType())
                        UnitType = objectDictionary[referenceIndex] as IfcUnitEnum;
                    else
                    {
                        // maintain ObjectReference
                        UnitType = new IfcUnitEnum(referenceIndex);
                        // The fresh select instance resolves against the same dictionary.
                        UnitType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    UnitType = null;
            }
        }
    }
}
