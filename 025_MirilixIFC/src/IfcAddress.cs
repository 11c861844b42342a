/*
 * Parses and links an address entity with three positional members: an address-type purpose, a
 * text description and a label for a user-defined purpose. The generator accepts an IFCADDRESS
 * type token or a reference token, then reads the members from the following token list.
 * ResolveReferences later replaces each member that is only a reference with the object found in
 * the dictionary, or with null when the index is unknown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcAddress : IFCBasicObject
    {
        public IfcAddress(int index = -1)
            : base(index)
        {
        }
        public IfcAddress(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        /// <summary>
        /// Each of these members is null when its slot in the token list was optional.
        /// </summary>
        public IfcAddressTypeEnum Purpose { get; set; }
        public IfcText Description { get; set; }
        public IfcLabel UserDefinedPurpose { get; set; }

        /// <summary>
        /// The three members must be read in this order, after the base members, because each
        /// generator continues at the position the previous one left.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // IfcBasicObject super types
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);

            // IfcAddress
            Purpose = (IfcAddressTypeEnum)IfcAddressTypeEnum.GenerateIfcAddressTypeEnumFromEntityTokenList(entityTokens, ref position, -1);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position, -1);
            UserDefinedPurpose = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
        }

        /// <summary>
        /// Returns null for a null or exhausted list, for a consumed optional token, or for a
        /// non-list token at the member position. A reference token gives an IfcAddress holding
        /// only the reference.
        /// </summary>
        public static IFCBasicObject GenerateIfcAddressFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            // Matching the type consumes it. Otherwise a non-reference token is taken as the
            // member list directly.
            if (type == "IFCADDRESS")
            {
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcAddress(new IFCObjectReference(referenceIndex));
                }
            }

            IFCEntityTokenList currentTokenList = entityTokens[position] as IFCEntityTokenList;
            if (currentTokenList == null)
            {
                return null;
            }
            // Members come from the list's children using a separate counter, and position
            // advances once past the whole list.
            IfcAddress address = new IfcAddress(index);
            position++;
            int subPosition = 0;
            // IfcAddress data members
            address.GenerateMembersFromEntityTokens(currentTokenList.Children, ref subPosition);

            return address;
        }

        /// <summary>
        /// Each member is handled the same way and independently, reusing referenceIndex. Members
        /// that are not references are left as parsed.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            base.ResolveReferences(objectDictionary);
            int referenceIndex = 0;
            // Purpose
            if (Purpose != null && Purpose.IsReference())
            {
                referenceIndex = Purpose.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    // A non-select value is swapped for the dictionary entry, which is null if it
                    // is not an IfcAddressTypeEnum. A select value is rebuilt as a new object
                    // indexed by the reference and resolved recursively.
                    if (Purpose.IsSelectType() == false)
                    {
                        Purpose = objectDictionary[referenceIndex] as IfcAddressTypeEnum;
                    }
                    else
                    {
                        Purpose = new IfcAddressTypeEnum(referenceIndex);
                        Purpose.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    // A reference to an index missing from the dictionary clears the member.
                    Purpose = null;
                }
            }
            // Description
            if (Description != null && Description.IsReference())
            {
                referenceIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (Description.IsSelectType() == false)
                    {
                        Description = objectDictionary[referenceIndex] as IfcText;
                    }
                    else
                    {
                        Description = new IfcText(referenceIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    Description = null;
                }
            }
            // UserDefinedPurpose
            if (UserDefinedPurpose != null && UserDefinedPurpose.IsReference())
            {
                referenceIndex = UserDefinedPurpose.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (UserDefinedPurpose.IsSelectType() == false)
                    {
                        // As for the other members, the cast yields null when the entry at that
                        // index is not an IfcLabel.
                        UserDefinedPurpose = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else
                    {
                        UserDefinedPurpose = new IfcLabel(referenceIndex);
                        UserDefinedPurpose.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    UserDefinedPurpose = null;
                }
            }

            return;
        }
    }
}
