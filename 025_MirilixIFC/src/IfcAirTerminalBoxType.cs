/*
 * Parses and links an air terminal box type entity: the inherited flow-controller-type members
 * followed by an IfcAirTerminalBoxTypeEnum predefined type. The generator accepts an
 * IFCAIRTERMINALBOXTYPE type token or a reference token, then reads the members from the following
 * token list. ResolveReferences replaces a referenced predefined type with its dictionary entry,
 * or with null when the index is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcAirTerminalBoxType : IfcFlowControllerType
    {
        public IfcAirTerminalBoxType(int index = -1)
            : base(index)
        {
        }

        public IfcAirTerminalBoxType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        public IfcAirTerminalBoxTypeEnum PredefinedType { get; set; }
        /// <summary>
        /// Order matters: the base members consume their tokens first, and the predefined type is
        /// read where they stop.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // IfcFlowControllerType super types
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // Predefined Type
            PredefinedType = (IfcAirTerminalBoxTypeEnum)IfcAirTerminalBoxTypeEnum.GenerateIfcAirTerminalBoxTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Returns null for a null or exhausted list, a consumed optional token, or a non-list
        /// token where the member list is expected. A reference token gives a reference-only
        /// object.
        /// </summary>
        public static IFCBasicObject GenerateIfcAirTerminalBoxTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null
                || position >= entityTokens.Count)
            {
                return null;
            }
            IFCEntityToken currentEntityToken = entityTokens[position];
            if (currentEntityToken.IsOptional())
            {
                position++;
                return null;
            }
            string tokenBuffer = currentEntityToken.EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(tokenBuffer);
            // A matched type token is consumed, and any other non-reference token is taken to be
            // the member list.
            if (type == "IFCAIRTERMINALBOXTYPE")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAirTerminalBoxType(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList currentTokenList = entityTokens[position] as IFCEntityTokenList;
            if (currentTokenList == null)
            {
                return null;
            }
            // The new object takes the caller's index, and its members come from the list's
            // children with a counter starting at 0. Position skips the list as one token.
            IfcAirTerminalBoxType airTerminalBoxType = new IfcAirTerminalBoxType(index);
            position++;
            int subPosition = 0;
            // IfcAirTerminalBoxType data members
            airTerminalBoxType.GenerateMembersFromEntityTokens(currentTokenList.Children, ref subPosition);

            return airTerminalBoxType;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;

            // Predefined Type
            if (PredefinedType != null
                && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // The plain case takes the dictionary entry, which becomes null if it is not
                    // an IfcAirTerminalBoxTypeEnum. The select case builds a new enumeration
                    // indexed by the reference and resolves it recursively.
                    if (PredefinedType.IsSelectType() == false)
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcAirTerminalBoxTypeEnum;
                    }
                    else
                    {
                        PredefinedType = new IfcAirTerminalBoxTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // An unknown index clears PredefinedType instead of leaving the reference.
                    PredefinedType = null;
                }
            }

            return;
        }
    }
}
