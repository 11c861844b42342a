/*
 * Reads an organization relationship entity from a token stream and later swaps its reference
 * placeholders for real objects. The static generator handles three token forms: an optional
 * token, a reference, or the type name followed by an attribute list. For a list it calls
 * GenerateMembersFromEntityTokens, which reads the label, the text, the relating organization and
 * the aggregate of related organizations in that order. Entities given only as references come
 * back as placeholders, so ResolveReferences must run once the dictionary holds the referenced
 * objects.
 */
using System.Collections.Generic;
using System.Linq;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcOrganizationRelationship : Base.IFCBasicObject
    {
        //*** CONSTRUCTORS ***
        #region Constructors

        public IfcOrganizationRelationship(int index = -1)
           : base(index)
        {}

        public IfcOrganizationRelationship(Data.IFCObjectReference objectReference)
           : base(objectReference)
        {}

        #endregion

        //*** MEMBERS DECLARATION ***
        #region Members Declaration

        public IfcLabel                 Name                { get; set; }
        public IfcText                  Description         { get; set; }
        public IfcOrganization          RelatingOrganization{ get; set; }
        public List<IfcOrganization>    RelatedOrganizations{ get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            // Inherited attributes are read first, and Name starts wherever the base leaves
            // position. Each generator call below advances the shared position, so the order of
            // these calls must follow the attribute order in the list.
            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            Name = (IfcLabel)IfcLabel.GenerateIfcLabelFromEntityTokenList(entityTokens, ref position);
            Description = (IfcText)IfcText.GenerateIfcTextFromEntityTokenList(entityTokens, ref position);
            RelatingOrganization = (IfcOrganization)IfcOrganization.GenerateIfcOrganizationFromEntityTokenList(entityTokens, ref position);
            int i = 0;
            int nCount = 0;
            int k = 0;
            IFCEntityTokenList etlSub = null;
            RelatedOrganizations = new List<IfcOrganization>();
            // The aggregate token is consumed whatever it holds, so the outer position moves past
            // it exactly once. If it is not a list, RelatedOrganizations stays an empty list
            // rather than null.
            etlSub = entityTokens[position++] as IFCEntityTokenList;
            if (etlSub != null && etlSub.Children != null)
            {
                i = 0;
                k = 0;
                nCount = etlSub.Children.Count();
                // i is the cursor into the children and each generator call advances it. k caps
                // the loop at nCount passes, so the loop ends even if a call leaves i unchanged.
                // With three children of one token each, i goes 1, 2, 3 and three entries are
                // added.
                while (k++ < nCount && i < nCount)
                {
                    // A child given as a reference yields a placeholder that ResolveReferences
                    // swaps later. A null result is still added to the list.
                    IfcOrganization _RelatedOrganizations = (IfcOrganization)IfcOrganization.GenerateIfcOrganizationFromEntityTokenList(etlSub.Children, ref i);
                    RelatedOrganizations.Add(_RelatedOrganizations);
                }
            }
        }

        #endregion

        //*** STATIC METHOD ***
        #region Static Method

        public static Base.IFCBasicObject GenerateIfcOrganizationRelationshipFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            // An optional token stands for an absent entity: it is stepped over and null is
            // returned.
            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string strBuffer = entityTokens[position].EntityTokenBuffer;
            string strConcept = IFCDataTransformation.GetType(strBuffer);
            if (strConcept == "IFCORGANIZATIONRELATIONSHIP")
                position++;
            else
            {
                // A reference token is consumed and becomes a placeholder carrying only its index;
                // an index of 12 is later looked up as key 12. A token that is neither the type
                // name nor a reference falls through and is itself tried as the attribute list.
                int refIndex = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcOrganizationRelationship(new Data.IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList subTokens = entityTokens[position] as IFCEntityTokenList;
            if (subTokens == null)
                return null;

            IfcOrganizationRelationship ifcObject = new IfcOrganizationRelationship(index);
            position++;
            int i = 0;
            // The children are parsed with a fresh cursor, so the outer position moves by one
            // token for the whole list, however many attributes it holds.
            ifcObject.GenerateMembersFromEntityTokens(subTokens.Children, ref i);
            return ifcObject;
        }

        #endregion

        //*** METHODS ***
        #region Methods

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
                return;

            base.ResolveReferences(objectDictionary);
            int nIndex = 0;
            int i = 0;

            if((Name != null) && Name.IsReference())
            {
                nIndex = Name.ObjectReference.ReferenceIndex;
                if(objectDictionary.ContainsKey(nIndex))
                {
                    // A plain reference takes the dictionary object through an as cast, so an
                    // object of another type leaves Name null, as does an index missing from the
                    // dictionary. A select-type placeholder is instead rebuilt with the referenced
                    // index as its own and resolves itself.
                    if (!Name.IsSelectType())
                        Name = objectDictionary[nIndex] as IfcLabel;
                    else
                    {
                        Name = new IfcLabel(nIndex);
                        Name.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Name = null;
            }

            if ((Description != null) && Description.IsReference())
            {
                nIndex = Description.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!Description.IsSelectType())
                        Description = objectDictionary[nIndex] as IfcText;
                    else
                    {
                        Description = new IfcText(nIndex);
                        Description.ResolveReferences(objectDictionary);
                    }
                }
                else
                    Description = null;
            }

            if ((RelatingOrganization != null) && RelatingOrganization.IsReference())
            {
                nIndex = RelatingOrganization.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!RelatingOrganization.IsSelectType())
                        RelatingOrganization = objectDictionary[nIndex] as IfcOrganization;
                    else
                    {
                        RelatingOrganization = new IfcOrganization(nIndex);
                        RelatingOrganization.ResolveReferences(objectDictionary);
                    }
                }
                else
                    RelatingOrganization = null;
            }

            if(RelatedOrganizations != null)
            {
                int nCount = RelatedOrganizations.Count;
                for(i=0;i<nCount;i++)
                {
                    if (RelatedOrganizations[i] != null && RelatedOrganizations[i].IsReference())
                    {
                        nIndex = RelatedOrganizations[i].ObjectReference.ReferenceIndex;
                        IfcOrganization _RelatedOrganizations = null;
                        // When the index is missing, _RelatedOrganizations stays null and the
                        // entry becomes null. The list therefore keeps its count and the positions
                        // of the other entries.
                        if (objectDictionary.ContainsKey(nIndex))
                        {
                            if (!RelatedOrganizations[i].IsSelectType())
                                _RelatedOrganizations = objectDictionary[nIndex] as IfcOrganization;
                            else
                            {
                                _RelatedOrganizations = new IfcOrganization(nIndex);
                                _RelatedOrganizations.ResolveReferences(objectDictionary);
                            }
                        }
                        // Removing and inserting at the same index replaces the entry in place, so
                        // nCount and the loop bound stay valid.
                        RelatedOrganizations.RemoveAt(i);
                        RelatedOrganizations.Insert(i, _RelatedOrganizations);
                    }
                }
            }
        }

        #endregion
    }
}
