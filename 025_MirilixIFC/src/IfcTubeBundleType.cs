/*
 * Represents a tube bundle type by adding a single predefined-type enumeration to the inherited
 * energy-conversion-device attributes. The generator skips a matching header or returns a
 * reference placeholder. It then parses the member list's children through
 * GenerateMembersFromEntityTokens, which lets the base read the inherited attributes before the
 * enumeration. ResolveReferences runs after all objects are indexed in a dictionary and swaps a
 * reference placeholder in PredefinedType for the stored enumeration.
 */
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcTubeBundleType = ENTITY
    ///                        IfcEnergyConversionDeviceType
    /// SUBTYPE OF(IfcEnergyConversionDeviceType);
    ///  PredefinedType : IfcTubeBundleTypeEnum;
    /// END_ENTITY; { 1 2 4 = IFCTUBEBUNDLETYPE('2eycPsEWLA6AH1CGWKhThh',#2,' Pipe Bundle Type',$,$,$,$,$,$,$);
    /// </summary>
    public class IfcTubeBundleType : IfcEnergyConversionDeviceType
    {
        #region Constructors

        public IfcTubeBundleType(int index = -1)
            : base(index)
        {
        }

        public IfcTubeBundleType(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion Constructors

        #region Attributes

        /// <summary>
        /// Null when its token was optional or the reference could not be resolved; otherwise holds
        /// the enumeration value read last from the member list.
        /// </summary>
        public IfcTubeBundleTypeEnum PredefinedType { get; set; }

        #endregion Attributes

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Every inherited attribute must be consumed first, because PredefinedType is the last
            // member and is read from wherever the base leaves position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // IfcEnergyConversionDeviceType

            PredefinedType = IfcTubeBundleTypeEnum.GenerateIfcTubeBundleTypeEnumFromEntityTokenList(entityTokens, ref position) as IfcTubeBundleTypeEnum;
        }

        /// <summary>
        /// Uses the same header, reference and member-list handling as the other entity generators.
        /// With a header at 7 and the list at 8, position ends at 9; a reference token moves
        /// position by one and returns a placeholder.
        /// </summary>
        public static new IFCBasicObject GenerateIfcTubeBundleTypeFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
            {
                return null;
            }

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string tokenBuffer = entityTokens[position].EntityTokenBuffer;
            string tokenType = IFCDataTransformation.GetType(tokenBuffer);
            if (tokenType == @"IFCTUBEBUNDLETYPE")
            { // skip the token, it is just the header
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTubeBundleType(new IFCObjectReference(referenceIndex));
                }
            }

            // Generate the member list
            IFCEntityTokenList members = entityTokens[position] as IFCEntityTokenList;
            // A non-list token gives null, and position stays on that token.
            if (null == members)
            {
                return null;
            }

            IfcTubeBundleType ret = new IfcTubeBundleType(index);
            position++;

            int memberPosition = 0;
            // Children are walked with their own counter from 0, independent of the outer
            // position.
            ret.GenerateMembersFromEntityTokens(members.Children, ref memberPosition);

            return ret;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
            {
                return;
            }

            base.ResolveReferences(objectDictionary);

            // Only atom / enumeration class hold a m_oObjectReference member
            // and thus requires resolving. All non-atom / non-enum classes
            // only hold the actual typed members.
            int referenceIndex = 0;
            // A missing index sets PredefinedType to null, and a stored object of another type
            // also yields null through the as cast.
            if (null != PredefinedType && PredefinedType.IsReference())
            {
                referenceIndex = PredefinedType.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!PredefinedType.IsSelectType())
                    {
                        PredefinedType = objectDictionary[referenceIndex] as IfcTubeBundleTypeEnum;
                    }
                    else
                    {
                        // For a select type, a new enumeration is built from the index and
                        // resolves itself.
                        PredefinedType = new IfcTubeBundleTypeEnum(referenceIndex);
                        PredefinedType.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    PredefinedType = null;
                }
            }
        }
    }
}
