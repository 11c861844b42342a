/*
 * Parses a type object with an optional label and a set of property set definitions, on top of the
 * inherited object-definition attributes. The generator handles the header, reference and
 * member-list cases. GenerateMembersFromEntityTokens reads the inherited attributes, then the
 * label, then the set, which arrives as one nested token list. ResolveReferences replaces
 * reference placeholders in the label and in each set element with entries from a dictionary of
 * all parsed objects, keeping each element's place in the list.
 */
using System.Collections.Generic;
using System.Linq;

using Mirilix.IFC.Base;
using Mirilix.IFC.Data;

namespace Mirilix.IFC
{
    /// <summary>
    /// IfcTypeObject = ENTITY
    ///                   IfcObjectDefinition
    /// SUBTYPE OF(IfcObjectDefinition);
    ///  ApplicableOccurrence : OPTIONAL IfcLabel;
    ///  HasPropertySets : OPTIONAL SET[1:?] OF IfcPropertySetDefinition;
    /// END_ENTITY; { 1 2 4 = IFCTYPEOBJECT('1THKCO8Qf0JfnqFSdJBgGY',#2,'EXTERIOR - PROJECTING 105',$,$,$,$,(#93),$,$);
    /// </summary>
    public class IfcTypeObject : IfcObjectDefinition
    {
        #region Constructors

        public IfcTypeObject(int index = -1)
            : base(index)
        {
        }

        public IfcTypeObject(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion Constructors

        #region Attributes

        /// <summary>
        /// Null when the token was optional or the reference was not found.
        /// </summary>
        public IfcLabel ApplicableOccurrence { get; set; }

        /// <summary>
        /// After GenerateMembersFromEntityTokens runs this is non-null, though it may be empty and
        /// may contain null entries.
        /// </summary>
        public List<IfcPropertySetDefinition> HasPropertySets { get; set; }

        #endregion Attributes

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
            {
                return;
            }

            // Inherited attributes come first, and the label and the set are read from wherever
            // the base leaves position.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position); // IfcObjectDefinition

            // ApplicableOccurrence : OPTIONAL IfcLabel;
            ApplicableOccurrence = IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position) as IfcLabel;

            // HasPropertySets : OPTIONAL SET[1:?] OF IfcPropertySetDefinition;
            int membIndex = 0;
            int maxIndex = 0;
            int count = 0;
            IFCEntityTokenList members = null;
            // A fresh list replaces any earlier one, so parsing again does not append to old
            // entries.
            HasPropertySets = new List<IfcPropertySetDefinition>();
            // One token is consumed whether or not it is a list, so an optional or other non-list
            // token leaves the set empty rather than null.
            members = entityTokens[position++] as IFCEntityTokenList;
            if (null != members &&
                null != members.Children)
            {
                membIndex = 0;
                count = 0;
                // maxIndex is the child count; for example, it is 1 for a set holding a single
                // reference.
                maxIndex = members.Children.Count();
                // count limits the loop to maxIndex passes even if a child generator does not
                // advance membIndex, and membIndex < maxIndex stops the loop once every child is
                // consumed. With one child, one pass runs.
                while (count++ < maxIndex &&
                    membIndex < maxIndex)
                {
                    IfcPropertySetDefinition pr = IfcPropertySetDefinition.GenerateIfcPropertySetDefinitionFromEntityTokenList(members.Children, ref membIndex) as IfcPropertySetDefinition;
                    // Null results are added as well, so the list can hold nulls.
                    HasPropertySets.Add(pr);
                }
            }
        }

        /// <summary>
        /// Follows the same three cases as the other entity generators. A matching header is
        /// skipped and the following list is parsed, a reference becomes a placeholder after one
        /// token, and anything else must be the member list. Position moves past the list token
        /// only.
        /// </summary>
        public static new IFCBasicObject GenerateIfcTypeObjectFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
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
            if (tokenType == @"IFCTYPEOBJECT")
            { // skip the token, it is just the header
                position++;
            }
            else
            {
                int referenceIndex = IFCDataTransformation.GetReferenceIndex(tokenBuffer);
                if (referenceIndex >= 0)
                {
                    position++;
                    return new IfcTypeObject(new IFCObjectReference(referenceIndex));
                }
            }

            // Generate the member list
            IFCEntityTokenList members = entityTokens[position] as IFCEntityTokenList;
            // A non-list token returns null and leaves position on it.
            if (null == members)
            {
                return null;
            }

            IfcTypeObject ret = new IfcTypeObject(index);
            position++;

            int memberPosition = 0;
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
            // A missing index sets the label to null, and a stored object that is not a label also
            // ends up null through the as cast.
            if (null != ApplicableOccurrence && ApplicableOccurrence.IsReference())
            {
                referenceIndex = ApplicableOccurrence.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(referenceIndex))
                {
                    if (!ApplicableOccurrence.IsSelectType())
                    {
                        ApplicableOccurrence = objectDictionary[referenceIndex] as IfcLabel;
                    }
                    else
                    {
                        ApplicableOccurrence = new IfcLabel(referenceIndex);
                        ApplicableOccurrence.ResolveReferences(objectDictionary);
                    }
                }
                else
                {
                    ApplicableOccurrence = null;
                }
            }

            // Entries are resolved in place. maxIndex is read only once, which works because each
            // replacement removes and inserts at the same index and so keeps the count.
            if (null != HasPropertySets)
            {
                int maxIndex = HasPropertySets.Count;
                for (int i = 0; i < maxIndex; i++)
                {
                    if (null != HasPropertySets[i] &&
                        HasPropertySets[i].IsReference())
                    {
                        referenceIndex = HasPropertySets[i].ObjectReference.ReferenceIndex;
                        // newSet stays null when the index is missing, so an unresolved entry
                        // becomes null rather than being removed, and later entries keep their
                        // positions.
                        IfcPropertySetDefinition newSet = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!HasPropertySets[i].IsSelectType())
                            {
                                newSet = objectDictionary[referenceIndex] as IfcPropertySetDefinition;
                            }
                            else
                            {
                                newSet = new IfcPropertySetDefinition(referenceIndex);
                                newSet.ResolveReferences(objectDictionary);
                            }
                        }

                        // Removing and inserting at i replaces the entry in the same slot; entries
                        // that are not references, or are already null, are left alone.
                        HasPropertySets.RemoveAt(i);
                        HasPropertySets.Insert(i, newSet);
                    }
                }
            }
        }
    }
}
