/*
 * Builds an air-to-air heat recovery type entity from entity tokens and resolves its predefined
 * type when that was parsed as a reference. The static generator handles a typed keyword, a
 * numeric reference or a bare token list, then parses the list's children with a fresh counter.
 * GenerateMembersFromEntityTokens reads the inherited members and then PredefinedType through
 * IfcAirToAirHeatRecoveryTypeEnum's generator. ResolveReferences later swaps a reference
 * placeholder for the dictionary object with the same reference index.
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
    /// EntityTokenBuffer = [IfcAirToAirHeatRecoveryTypeEnum] 
    /// IfcAirToAirHeatRecoveryTypeEnum = .FIXEDPLATECOUNTERFLOWEXCHANGER. | .FIXEDPLATECROSSFLOWEXCHANGER. | .FIXEDPLATEPARALLELFLOWEXCHANGER. | .ROTARYWHEEL. | .RUNAROUNDCOILLOOP. | .HEATPIPE. | .TWINTOWERENTHALPYRECOVERYLOOPS. | .THERMOSIPHONSEALEDTUBEHEATEXCHANGERS. | .THERMOSIPHONCOILTYPEHEATEXCHANGERS. | .USERDEFINED. | .NOTDEFINED.
    /// </summary>    
    public class IfcAirToAirHeatRecoveryType : IfcEnergyConversionDeviceType
    {
        public IfcAirToAirHeatRecoveryType(int index = -1) : base(index)
        {
        }

        public IfcAirToAirHeatRecoveryType(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// IfcAirToAirHeatRecoveryTypeEnum get or set method for PredefinedType property
        /// </summary>
        public IfcAirToAirHeatRecoveryTypeEnum PredefinedType { get; set; } 

        /// <summary>
        /// The base members are read first so that PredefinedType comes from the token after them.
        /// If that token is an optional marker, PredefinedType becomes null.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) { return; }
             base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            //[PredefinedType]
            PredefinedType = (IfcAirToAirHeatRecoveryTypeEnum)IfcAirToAirHeatRecoveryTypeEnum.GenerateIfcAirToAirHeatRecoveryTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Returns null without moving position for a null list or a position at the end. An
        /// optional marker consumes one token and returns null.
        /// </summary>
        public static IFCBasicObject GenerateIfcAirToAirHeatRecoveryTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count) { return null; }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string positionBuffer = entityTokens[position].EntityTokenBuffer;
            string type = IFCDataTransformation.GetType(positionBuffer);
                        
            // With the keyword, position moves onto the token list; without it, a bare list is
            // expected at the current position.
            if (type == "IFCAIRTOAIRHEATRECOVERYTYPE")
            {
                position++;
            }

            else
            {
                // A non-negative reference index returns a reference-only placeholder after
                // consuming one token.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(positionBuffer);

                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAirToAirHeatRecoveryType(new IFCObjectReference(referenceIndex));
                }
            }

            // A missing token list returns null; position has already moved past any keyword.
            IFCEntityTokenList childTokenList = entityTokens[position] as IFCEntityTokenList;
            if (childTokenList == null) { return null; }

            IfcAirToAirHeatRecoveryType ret = new IfcAirToAirHeatRecoveryType(index);

            // For example, a keyword at 6 and its list at 7 leave position at 8, while the list's
            // children are counted from zero.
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

            // Only a placeholder is resolved; a parsed value or null is left as it is.
            if (PredefinedType != null && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        // The as cast yields null when the dictionary entry at that index is not
                        // this enum type.
                        PredefinedType = objectDictionary[referenceIndex] as IfcAirToAirHeatRecoveryTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new enum object indexed by the reference index is
                        // built and resolves its own references.
                        PredefinedType = new IfcAirToAirHeatRecoveryTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else 
                {
                    // An unknown reference index clears PredefinedType.
                    PredefinedType = null;
                }
            }
        }
       
    }
 }
