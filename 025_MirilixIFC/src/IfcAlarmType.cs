/*
 * Builds an alarm type entity from entity tokens and resolves its predefined type when that was
 * parsed only as a reference. The static generator handles a typed keyword, a numeric reference or
 * a bare token list, and parses the list's children through GenerateMembersFromEntityTokens. That
 * method reads the inherited members and then PredefinedType via IfcAlarmTypeEnum's generator.
 * ResolveReferences replaces a reference placeholder with the dictionary object stored under its
 * reference index.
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
    /// EntityTokenBuffer = [IfcAlarmTypeEnum] 
    /// IfcAlarmTypeEnum = .BELL. | .BREAKGLASSBUTTON. | .LIGHT. | .MANUALPULLBOX. | .SIREN. | .WHISTLE. | .USERDEFINED. | .NOTDEFINED.
    /// </summary>    
    public class IfcAlarmType : IfcDistributionControlElementType
    {
        public IfcAlarmType(int index = -1) : base(index)
        {
        }

        public IfcAlarmType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// IfcAlarmTypeEnum get or set method for PredefinedType property
        /// </summary>
        public IfcAlarmTypeEnum PredefinedType { get; set; } 

        /// <summary>
        /// PredefinedType comes from the token after the inherited members; an optional marker
        /// there leaves it null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
             base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            //[PredefinedType]
            PredefinedType = (IfcAlarmTypeEnum)IfcAlarmTypeEnum.GenerateIfcAlarmTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Position must point at the entity's first token; when an object is built, position ends
        /// just past its token list.
        /// </summary>
        public static IFCBasicObject GenerateIfcAlarmTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string positionBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(positionBuffer);

            // The keyword only moves position onto the list; a bare list is read from the current
            // position.
            if (type == "IFCALARMTYPE")
            {
                position++;
            }

            else
            {
                // A non-negative reference index consumes one token and returns a reference-only
                // placeholder.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(positionBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAlarmType(new IFCObjectReference(referenceIndex));
                }
            }

            // Without a token list, null is returned; position is already past any keyword.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null) { return null; }

            IfcAlarmType ret = new IfcAlarmType(index);

            // The list is skipped as one token; its children use their own counter starting at
            // zero.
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

            // Only reference placeholders are looked up; a parsed value or null is left unchanged.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The as cast gives null if the entry at that index is not an
                        // IfcAlarmTypeEnum.
                        PredefinedType = objectDictionary[referenceIndex] as IfcAlarmTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new enum object with the reference index as its
                        // index is built and resolves its own references.
                        PredefinedType = new IfcAlarmTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else 
                {
                    // A reference index missing from the dictionary clears PredefinedType.
                    PredefinedType = null;
                }
            }
        }
       
    }
 }
