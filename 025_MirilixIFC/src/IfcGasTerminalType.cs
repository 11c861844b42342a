/*
 * Models a gas terminal type that adds one PredefinedType value, held as an IfcGasTerminalTypeEnum
 * object, to IfcFlowTerminalType. The static factory handles an optional marker, a reference
 * placeholder, and an argument list with or without an IFCGASTERMINALTYPE name, and it parses the
 * list children with their own cursor. GenerateMembersFromEntityTokens reads the inherited
 * attributes and then PredefinedType, in that order, from the shared position. ResolveReferences
 * resolves the base references and then a PredefinedType placeholder.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;


namespace Mirilix.IFC
{
    // ============================
    // ENTITY IfcGasTerminalType
    // ============================

    // ATTRIBUTES
    // - [1] NAME:PredefinedType; TYPE:IfcGasTerminalTypeEnum

    // INHERITS:
    // - "IfcFlowTerminalType"
    // ============================
    public class IfcGasTerminalType : IfcFlowTerminalType
    {
        // CONSTRUCTOR

        public IfcGasTerminalType(int index = -1) : base(index)
        {
        }

        /// <summary>
        /// Placeholder returned for a reference token; PredefinedType stays null on it.
        /// </summary>
        public IfcGasTerminalType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        // ATTRIBUTES
        public IfcGasTerminalTypeEnum PredefinedType { get; set; }

        // ============================

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;
            // The base call has to run first so that position lands on PredefinedType, the last
            // attribute.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            

            // The enum factory reads a dotted value such as .GASBURNER. in place and moves past
            // it; an optional marker yields null and leaves PredefinedType unset.
            this.PredefinedType = (IfcGasTerminalTypeEnum)IfcGasTerminalTypeEnum.GenerateIfcGasTerminalTypeEnumFromEntityTokenList(entityTokens, ref position);

        }

        // ============================

        public static IFCBasicObject GenerateIfcGasTerminalTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            // An exhausted or null list returns null without moving the cursor.
            if (entityTokens == null || position >= entityTokens.Count)   return null;
            if (entityTokens[position].IsOptional())
            {
                // Advance the position
                position++;
                return null;
            }

            string entityToken = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(entityToken);
            // A matching name moves position to the argument list; a reference returns after one
            // token, and any other token is taken as the list itself.
            if (type == "IFCGASTERMINALTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityToken);
                if (referenceIndex >= 0)
                {
                    // Advance the position
                    position++;
                    return new IfcGasTerminalType(new IFCObjectReference(referenceIndex));
                }
            }

            // Copy over values
            IFCEntityTokenList entityTokenList = entityTokens[position] as IFCEntityTokenList;
            // A non-list token ends parsing with null.
            if (entityTokenList == null)
                return null;
            IfcGasTerminalType result = new IfcGasTerminalType(index);

            // Position moves past the list token, and the children are then read from 0 with a
            // separate cursor.
            position++;
            int newPosition = 0;
            result.GenerateMembersFromEntityTokens(entityTokenList.Children, ref newPosition);

            return result;
        }

        // ============================
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;
            base.ResolveReferences(objectDictionary);

            // Scratch index for the single reference resolved below.
            int referencedIndex = 0;

            // A placeholder is replaced by its dictionary entry, or set to null when the index is
            // missing or the entry has another type.
            if (this.PredefinedType != null && this.PredefinedType.IsReference())
            {
                referencedIndex = this.PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referencedIndex))
                {
                    // For a select type a new enum object is built with the referenced index and
                    // resolved against the same dictionary.
                    if (!this.PredefinedType.IsSelectType())
                        this.PredefinedType = objectDictionary[referencedIndex] as IfcGasTerminalTypeEnum;
                    else
                    {
                        this.PredefinedType = new IfcGasTerminalTypeEnum(referencedIndex);
                        this.PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                    this.PredefinedType = null;
            }

        }


    }
}
