/*
 * Builds library information entities: four single attributes (Name, Version, Publisher and
 * VersionDate) followed by a list of library references. The factory recognizes the type-name
 * token or a reference and fills a new object from the children of the argument list. Each
 * attribute factory advances the shared position, so the attributes must be read in token order.
 * ResolveReferences later replaces placeholders in the single attributes and in each list slot
 * with entries from the shared object dictionary, keeping list order and length.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data;
using static Mirilix.IFC.IFCDataTransformation;

namespace Mirilix.IFC
{
    /// <summary>
    /// Identifies a library.
    /// </summary> 
    /// <remarks>
    /// Entity definition
    /// </remarks>
    public class IfcLibraryInformation : IFCBasicObject
    {
	    public IfcLibraryInformation(int index = -1) : base(index)
	    {
	    }

	    public IfcLibraryInformation(IFCObjectReference objectReference) : base(objectReference)
	    {
	    }

	    /// <summary>
        /// Name of the library, as stored with its copyright information.
        /// </summary>
        /// <remarks>
        /// IfcLabel
        /// </remarks>
        public IfcLabel Name { get; set; }

        /// <summary>
        /// Version of the library.
        /// </summary>
        /// <remarks>
        /// IfcLabel
        /// </remarks>
        public IfcLabel Version { get; set; }

        /// <summary>
        /// Publisher of the library data. This person is can be contacted for additional information about the library.
        /// </summary>
        /// <remarks>
        /// IfcOrganization
        /// </remarks>
        public IfcOrganization Publisher { get; set; }

        /// <summary>
        /// Version date of the library. This describes the date at which changes have occurred.
        /// </summary>
        /// <remarks>
        /// IfcCalendarDate
        /// </remarks>
        public IfcCalendarDate VersionDate { get; set; }

        /// <summary>
        /// Optional reference to the location at which the library can be viewed.
        /// NOTE: For later versions of IFC the location may changed from a STRING to IfcURIReference.
        /// </summary>
        /// <remarks>
        /// list of IfcLibraryReference
        /// </remarks>
        public List<IfcLibraryReference> LibraryReference { get; set; }
        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (null == entityTokens)
                return;
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);


			// Each call consumes its own tokens; an optional marker takes one token and gives
			// null, which keeps the later attributes aligned.
			Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
			Version = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position, -1);
			Publisher = (IfcOrganization)IfcOrganization.GenerateIfcOrganizationFromEntityTokenList(entityTokens, ref position, -1);
			VersionDate = (IfcCalendarDate)IfcCalendarDate.GenerateIfcCalendarDateFromEntityTokenList(entityTokens, ref position, -1);
            int i = 0;
            int childPos = 0;
            int childCount = 0;
            IFCEntityTokenList childEntityTokenList = null;

            // The list is created before its token is checked, so it is never null after parsing;
            // if there is no list token, it stays empty.
            LibraryReference = new List<IfcLibraryReference>();
            // Position is advanced past this token in every case. It must still index an element
            // here, because the token is read without a range check.
            childEntityTokenList = entityTokens[position++] as IFCEntityTokenList;
            if (null != childEntityTokenList)
            {
                if (null != childEntityTokenList.Children)
                {
                    childPos = 0;
                    i = 0;
                    childCount = childEntityTokenList.Children.Count();
                    // Two bounds end the loop: i caps the number of rounds at the child count, and
                    // childPos stops once the children are used up. With three reference children,
                    // childPos goes 0, 1, 2, 3 and three entries are added. A factory call that
                    // returns without moving childPos still ends the loop after at most childCount
                    // rounds.
                    while ((i++ < childCount) && (childPos < childCount))
                    {
                        IfcLibraryReference member_ = IfcLibraryReference.GenerateIfcLibraryReferenceFromEntityTokenList(childEntityTokenList.Children, ref childPos, -1) as IfcLibraryReference;
                        // Null results, from optional markers or unreadable children, are stored
                        // as null entries rather than skipped.
                        LibraryReference.Add(member_);
                    }
                }
            }
        }

	    public static IFCBasicObject GenerateIfcLibraryInformationFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
	    {
		    if ((null == entityTokens) || (position >= entityTokens.Count))
			    return null;

		    if (entityTokens[position].IsOptional())
		    {
			    position++;
			    return null;
		    }

		    string entityTokenBuffer = entityTokens[position].EntityTokenBuffer;
			string dataType = IFCDataTransformation.GetType(entityTokenBuffer);
		    // After the type name, position moves to the argument list; for any other
		    // non-reference token, position stays and that token must be the list.
		    if (dataType == "IFCLIBRARYINFORMATION")
			    position++;
		    else
		    {
			    int referenceIndex = GetReferenceIndex(entityTokenBuffer);
			    if (referenceIndex >= 0)
			    {
				    position++;
				    return new IfcLibraryInformation(new IFCObjectReference(referenceIndex));

			    }
		    }

		    if (!(entityTokens[position] is IFCEntityTokenList childEntityTokens))
			    return null;

		    IfcLibraryInformation ifcLibraryInformation = new IfcLibraryInformation(index);
		    position++;

		    int i = 0;
		    ifcLibraryInformation.GenerateMembersFromEntityTokens(childEntityTokens.Children, ref i);
		    return ifcLibraryInformation;
	    }
        /// <summary>
        /// Should run once all entities are in the dictionary, because only placeholders whose
        /// index is present can be replaced.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (null == objectDictionary)
                return;

			base.ResolveReferences(objectDictionary);

			int referenceIndex = 0;
			// Each single attribute follows the same rule. A placeholder with a known index is
			// swapped for the stored object, or for a freshly resolved one when it is a select
			// type. An unknown index sets the attribute to null. Inline values are left alone.
			if (null != Name)
			{
				if (Name.IsReference())
				{
					referenceIndex = Name.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!Name.IsSelectType())
						{
							Name = objectDictionary[referenceIndex] as IfcLabel;
						}
						else
						{
							Name = new IfcLabel(referenceIndex);
							Name.ResolveReferences(objectDictionary);
						}
					}
					else
						Name = null;
				}
			}
			if (null != Version)
			{
				if (Version.IsReference())
				{
					referenceIndex = Version.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!Version.IsSelectType())
						{
							Version = objectDictionary[referenceIndex] as IfcLabel;
						}
						else
						{
							Version = new IfcLabel(referenceIndex);
							Version.ResolveReferences(objectDictionary);
						}
					}
					else
						Version = null;
				}
			}
			if (null != Publisher)
			{
				if (Publisher.IsReference())
				{
					referenceIndex = Publisher.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!Publisher.IsSelectType())
						{
							Publisher = objectDictionary[referenceIndex] as IfcOrganization;
						}
						else
						{
							Publisher = new IfcOrganization(referenceIndex);
							Publisher.ResolveReferences(objectDictionary);
						}
					}
					else
						Publisher = null;
				}
			}
			if (null != VersionDate)
			{
				if (VersionDate.IsReference())
				{
					referenceIndex = VersionDate.ObjectReference.ReferenceIndex;
					if (objectDictionary.ContainsKey(referenceIndex))
					{
						if (!VersionDate.IsSelectType())
						{
							VersionDate = objectDictionary[referenceIndex] as IfcCalendarDate;
						}
						else
						{
							VersionDate = new IfcCalendarDate(referenceIndex);
							VersionDate.ResolveReferences(objectDictionary);
						}
					}
					else
						VersionDate = null;
				}
			}

			// List slots are handled the same way, except that an unknown index leaves a null in
			// the slot instead of removing the slot.
			if (LibraryReference != null)
            {
                int count = LibraryReference.Count;
                for (int i = 0; i < count; i++)
                {
                    if (LibraryReference[i] != null && LibraryReference[i].IsReference())
                    {
                        referenceIndex = LibraryReference[i].ObjectReference.ReferenceIndex;
                        IfcLibraryReference childObj = null;
                        if (objectDictionary.ContainsKey(referenceIndex))
                        {
                            if (!LibraryReference[i].IsSelectType())
                            {
                                childObj = objectDictionary[referenceIndex] as IfcLibraryReference;
                            }
                            else
                            {
                                childObj = new IfcLibraryReference(referenceIndex);
                                childObj.ResolveReferences(objectDictionary);
                            }
                        }

                        // RemoveAt followed by Insert at the same index replaces the entry in
                        // place. The count read before the loop therefore stays valid, and other
                        // entries keep their positions.
                        LibraryReference.RemoveAt(i);
                        LibraryReference.Insert(i, childObj);
                    }
                }
            }
        }
    }
}
