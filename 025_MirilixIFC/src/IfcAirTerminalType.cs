/*
 * Builds an air terminal type entity from entity tokens and can later replace a referenced
 * predefined type with the object it points to. The static generator accepts a typed keyword, a
 * numeric reference or a bare token list. It builds the object and parses the list's children, and
 * GenerateMembersFromEntityTokens reads the inherited members and then PredefinedType through
 * IfcAirTerminalTypeEnum's generator. When PredefinedType is only a reference placeholder,
 * ResolveReferences looks it up by reference index in a dictionary of parsed objects.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// EntityToken = [PredefinedType]
    /// EntityTokenBuffer = [IfcAirTerminalTypeEnum] 
    /// IfcAirTerminalTypeEnum = .GRILLE. | .REGISTER. | .DIFFUSER. | .EYEBALL. | .IRIS. | .LINEARGRILLE. | .LINEARDIFFUSER. | .USERDEFINED. | .NOTDEFINED.
    /// </summary>    
    public class IfcAirTerminalType : IfcFlowTerminalType
    {
        public IfcAirTerminalType(int index = -1) : base(index)
        {
        }

        public IfcAirTerminalType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// IfcAirTerminalTypeEnum get or set method for PredefinedType property
        /// </summary>
        public IfcAirTerminalTypeEnum PredefinedType { get; set; } 

        /// <summary>
        /// Member order follows token order: inherited members first, then PredefinedType from the
        /// next token. An optional marker there leaves PredefinedType null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
             base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            //[PredefinedType]
            PredefinedType = (IfcAirTerminalTypeEnum)IfcAirTerminalTypeEnum.GenerateIfcAirTerminalTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Position must point at the entity's first token; when an object is built, position ends
        /// just past the child token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcAirTerminalTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string positionBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(positionBuffer);
                        
            // The keyword only advances position; the token list is then expected at the new
            // position, which is where a bare list without a keyword is also expected.
            if (type == "IFCAIRTERMINALTYPE")
            {
                position++;
            }

            else
            {
                // A non-negative reference index returns a placeholder that holds only the
                // reference and consumes one token.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(positionBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAirTerminalType(new IFCObjectReference(referenceIndex));
                }
            }

            // If no token list is found, null is returned, with position already moved past any
            // keyword.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null) { return null; }

            IfcAirTerminalType ret = new IfcAirTerminalType(index);

            // Position skips the list as a whole; its children are parsed with their own counter
            // starting at zero.
            position++;

            int subTokenPosition = 0;
            ret.GenerateMembersFromEntityTokens(childTokenList.Children, ref subTokenPosition);

            return ret;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) { return; }
            base.ResolveReferences(objectDictionary);

            int referenceIndex = 0;

            // Only a reference placeholder is looked up; a directly parsed value or null is kept
            // as it is.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // Non-select values are replaced by the dictionary entry; the as cast gives
                    // null when that entry has another type.
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcAirTerminalTypeEnum;
                    }
                    else
                    {
                        // The select-type branch builds a new enum object whose index is the
                        // reference index and lets it resolve its own references.
                        PredefinedType = new IfcAirTerminalTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else 
                {
                    // A reference with no dictionary entry clears PredefinedType.
                    PredefinedType = null;
                }
            }
        }
       
    }
 }
