using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// ENTITY IfcMotorConnectionType
    /// SUBTYPE OF (IfcEnergyConversionDeviceType);
    /// PredefinedType : IfcMotorConnectionTypeEnum;
    /// WHERE
    ///  WR1 : SELF\IfcTypeObject.PredefinedType &lt;&gt; IfcMotorConnectionTypeEnum.USERDEFINED;
    /// END_ENTITY; 
    ///
    /// <para>Formal Propositions:</para>
    /// <table>
    /// <thead>
    /// <tr class="bs-callout bs-callout-warning">
    /// <th scope="col">Rule</th>
    /// <th scope="col">Informal Proposition</th></tr>
    /// </thead>
    /// 
    /// <tbody>
    /// <tr >
    /// <td>WR1</td>
    /// <td>If PredefinedType is set to USERDEFINED, then the value shall be given for ELEMENT_TYPE.</td>
    /// </tr>
    /// </tbody>
    /// </table>
    /// </summary>
    public class IfcMotorConnectionType : IfcEnergyConversionDeviceType
    {
        /// <summary>
        /// The default index of -1 means no local identifier is stored.
        /// </summary>
        public IfcMotorConnectionType(int index = -1) : base(index) { }
        public IfcMotorConnectionType(IFCObjectReference objectReference) : base(objectReference) { }

        public IfcMotorConnectionTypeEnum PredefinedType { get; set; }

        /// <summary>
        /// Generates the members from entity tokens.
        /// </summary>
        /// <param name="entityTokens">The entity tokens.</param>
        /// <param name="position">The position.</param>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            // A null list leaves PredefinedType unset and position unchanged.
            if (entityTokens == null)
                return;

            //IFCRoot
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            //attributes
            PredefinedType = (IfcMotorConnectionTypeEnum)IfcMotorConnectionTypeEnum.GenerateIfcMotorConnectionTypeEnumFromEntityTokenList(entityTokens, ref position);//IfcMotorConnectionTypeEnum
        }

        /// <summary>
		/// Generates a new instance of IfcMotorConnectionType from a list of EntityTokens.
		/// </summary>
		/// <param name="entityTokens">The account token list.</param>
		/// <param name="position">The position.</param>
		/// <returns></returns>
		public static IFCBasicObject GenerateIfcMotorConnectionTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // Null input or position past the end returns null without consuming anything.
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
            if (typeString == "IFCMOTORCONNECTIONTYPE")
                position++;
            else
            {
                // A negative index leaves position unchanged, so the current token must itself be
                // the attribute list.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(buffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    // Placeholder holding only the reference; attributes are filled in when
                    // references are resolved.
                    return new IfcMotorConnectionType(new IFCObjectReference(referenceIndex));
                }
            }

            // A non-list token here makes the method return null with position still on that
            // token.
            IFCEntityTokenList tokenList = entityTokens[position] as IFCEntityTokenList;
            if (tokenList == null)
                return null; // this should not happen

            IfcMotorConnectionType ifcObjectInstance = new IfcMotorConnectionType(index);
            // Consumes the attribute list; children are parsed with a separate counter from 0.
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

            // Inherited references are resolved first so the whole type is consistent afterwards.
            int referenceIndex = 0;

            //PredefinedType : IfcMotorConnectionTypeEnum
            if ((null != PredefinedType) && (PredefinedType.IsReference()))
            {
                // Only placeholder values are looked up in the dictionary.
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;

                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A plain reference is swapped for the loaded object; a wrong type there casts
                    // to null.
                    if (false == PredefinedType.IsSelectType())
                        PredefinedType = objectDictionary[referenceIndex] as IfcMotorConnectionTypeEnum;
                    else
                    {
                        // maintain ObjectReference
                        PredefinedType = new IfcMotorConnectionTypeEnum(referenceIndex);
                        // Select types keep their reference index in a fresh instance that
                        // resolves itself.
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PredefinedType = null;
            }
        }
    }
}
