/*
 * Builds a postal address from parsed entity tokens and later swaps its label references for the
 * objects they point to. The static factory accepts two forms. An inline entity hands the children
 * of its parenthesised token list to GenerateMembersFromEntityTokens. A bare reference yields a
 * placeholder holding only an IFCObjectReference. Members are read after the base class's members
 * in a fixed order: internal location, address lines, postal box, town, region, postal code and
 * country. ResolveReferences expects every object to be parsed first into a dictionary keyed by
 * reference index.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    public class IfcPostalAddress : IfcAddress
    {
        public IfcPostalAddress(int index = -1) : base(index)
        {
        }

        public IfcPostalAddress(Data.IFCObjectReference objectReference) : base(objectReference)
        {
        }

        public IfcLabel InternalLocation { get; set; }
        /// <summary>
        /// After ResolveReferences an entry may be null when its reference index was missing from
        /// the dictionary.
        /// </summary>
        public List<IfcLabel> AddressLines { get; set; }
        public IfcLabel PostalBox { get; set; }
        public IfcLabel Town { get; set; }
        public IfcLabel Region { get; set; }
        public IfcLabel PostalCode { get; set; }
        public IfcLabel Country { get; set; }

        /// <summary>
        /// Reads each member in turn from entityTokens, starting at position and moving it past
        /// every member it consumes. The base members come first, so this order must match the
        /// entity's attribute order; swapping two calls would shift every later field onto the
        /// wrong token.
        /// </summary>
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null) return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            InternalLocation = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);

            // The list is created before the check, so AddressLines ends up empty rather than null
            // when the token is not a list or has no children.
            AddressLines = new List<IfcLabel>();
            // The post-increment consumes the address-lines token even when it is not a list,
            // which keeps the fields after it aligned.
            if (entityTokens[position++] is IFCEntityTokenList linesToken && linesToken.Children != null)
            {
                // i is the cursor into the child tokens and the label factory advances it; j caps
                // the loop at the child count. If each call consumes one child, three children
                // give three entries and leave i at 3.
                int size = linesToken.Children.Count(), i = 0;
                for (int j = 0; j < size && i < size; j++)
                {
                    var entry = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(linesToken.Children, ref i);
                    AddressLines.Add(entry);
                }
            }

            PostalBox = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Town = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Region = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            PostalCode = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Country = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
        }

        /// <summary>
        /// Returns null when the list is null or position is past its end. An optional token is
        /// stepped over and also gives null. When the token is neither this type name nor a
        /// reference, the same token is tried as the member list itself.
        /// </summary>
        public static IFC.Base.IFCBasicObject GenerateIfcPostalAddressFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                ++position;
                return null;
            }

            var entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
            var typeName = IFCDataTransformation.GetType(entityTokenBuffer);
            if ("IFCPOSTALADDRESS" == typeName)
                ++position;
            else
            {
                // A non-negative index marks a reference; the placeholder carries only that index
                // and ignores the index argument.
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(entityTokenBuffer);
                if (-1 < referenceIndex)
                {
                    ++position;
                    return new IfcPostalAddress(new Data.IFCObjectReference(referenceIndex));
                }
            }

            // When the token is not a list, null is returned with position left on that token.
            if (!(entityTokens[position] is IFCEntityTokenList entries))
                return null;

            var result = new IfcPostalAddress(index);

            ++position;
            int pos = 0;

            result.GenerateMembersFromEntityTokens(entries.Children, ref pos);

            return result;
        }

        /// <summary>
        /// For each label that holds a reference there are three cases. A plain label whose index
        /// is in the dictionary is replaced by that object cast to IfcLabel, which gives null for
        /// any other type. A select-type label is rebuilt as a new IfcLabel on the same index and
        /// resolves itself. An index absent from the dictionary clears the field to null. Labels
        /// that are not references stay unchanged.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFC.Base.IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null) return;
            base.ResolveReferences(objectDictionary);

            int refIndex = 0;
            if (InternalLocation != null && InternalLocation.IsReference())
            {
                refIndex = InternalLocation.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!InternalLocation.IsSelectType())
                    {
                        InternalLocation = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        InternalLocation = new IfcLabel(refIndex);
                        InternalLocation.ResolveReferences(objectDictionary);
                    }
                }
                else
                    InternalLocation = null;
            }

            // Address lines are resolved in place, so the list keeps its length and order. For
            // example, [A, ref #7, C] with #7 absent becomes [A, null, C].
            if (AddressLines != null)
            {
                var size = AddressLines.Count;
                for (int i = 0; i < size; i++)
                {
                    if (AddressLines[i] != null && AddressLines[i].IsReference())
                    {
                        refIndex = AddressLines[i].ObjectReference.ReferenceIndex;
                        IfcLabel value = null;
                        if (objectDictionary.ContainsKey(refIndex))
                        {
                            if (!AddressLines[i].IsSelectType())
                            {
                                value = objectDictionary[refIndex] as IfcLabel;
                            }
                            else
                            {
                                value = new IfcLabel(refIndex);
                                value.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and then inserting at the same index replaces the entry without
                        // changing Count, so size and i stay valid.
                        AddressLines.RemoveAt(i);
                        AddressLines.Insert(i, value);
                    }
                }
            }
            // The remaining label fields follow the same three-way rule as InternalLocation.
            if (PostalBox != null && PostalBox.IsReference())
            {
                refIndex = PostalBox.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!PostalBox.IsSelectType())
                    {
                        PostalBox = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        PostalBox = new IfcLabel(refIndex);
                        PostalBox.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PostalBox = null;
            }
            if (Town != null && Town.IsReference())
            {
                refIndex = Town.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Town.IsSelectType())
                    {
                        Town = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        Town = new IfcLabel(refIndex);
                        Town.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Town = null;
            }
            if (Region != null && Region.IsReference())
            {
                refIndex = Region.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Region.IsSelectType())
                    {
                        Region = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        Region = new IfcLabel(refIndex);
                        Region.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Region = null;
            }
            if (PostalCode != null && PostalCode.IsReference())
            {
                refIndex = PostalCode.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!PostalCode.IsSelectType())
                    {
                        PostalCode = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        PostalCode = new IfcLabel(refIndex);
                        PostalCode.ResolveReferences(objectDictionary);
                    }
                }
                else
                    PostalCode = null;
            }
            if (Country != null && Country.IsReference())
            {
                refIndex = Country.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(refIndex))
                {
                    if (!Country.IsSelectType())
                    {
                        Country = objectDictionary[refIndex] as IfcLabel;
                    }
                    else
                    {
                        Country = new IfcLabel(refIndex);
                        Country.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Country = null;
            }
        }
    }
}
