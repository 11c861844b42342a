/*
 * Reads an owner history entity and then resolves its eight attributes: two users, two
 * applications, a state, a change action and two timestamps. GenerateMembersFromEntityTokens reads
 * these attributes in a fixed order from the attribute list, each through the generator of its own
 * type. A reference in that list becomes a placeholder, and an inline value becomes a built
 * object. ResolveReferences later walks the same eight attributes and swaps each placeholder for
 * the dictionary object at its index. It therefore needs the dictionary filled with every object
 * the history points to.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC
{
    public class IfcOwnerHistory : Base.IFCBasicObject
    {
        //*** CONSTRUCTORS ***
        #region Constructors

        public IfcOwnerHistory(int index = -1)
           : base(index)
        { }

        public IfcOwnerHistory(Data.IFCObjectReference objectReference)
           : base(objectReference)
        { }

        #endregion

        //*** MEMBERS DECLARATION ***
        #region Members Declaration

        public IfcPersonAndOrganization OwningUser { get; set; }
        public IfcApplication OwningApplication { get; set; }
        public IfcStateEnum State { get; set; }
        public IfcChangeActionEnum ChangeAction { get; set; }
        public IfcTimeStamp LastModifiedDate { get; set; }
        public IfcPersonAndOrganization LastModifyingUser { get; set; }
        public IfcApplication LastModifyingApplication { get; set; }
        public IfcTimeStamp CreationDate { get; set; }

        protected override void GenerateMembersFromEntityTokens(List<IFCEntityToken> entityTokens, ref int position)
        {
            if (entityTokens == null)
                return;

            base.GenerateMembersFromEntityTokens(entityTokens, ref position);
            // The eight reads must stay in this order, because each takes the next attribute from
            // the shared position. Swapping two lines would feed one attribute's tokens to another
            // attribute's generator.
            OwningUser = (IfcPersonAndOrganization)IfcPersonAndOrganization.GenerateIfcPersonAndOrganizationFromEntityTokenList(entityTokens, ref position);
            OwningApplication = (IfcApplication)IfcApplication.GenerateIfcApplicationFromEntityTokenList(entityTokens, ref position);
            State = (IfcStateEnum)IfcStateEnum.GenerateIfcStateEnumFromEntityTokenList(entityTokens, ref position);
            ChangeAction = (IfcChangeActionEnum)IfcChangeActionEnum.GenerateIfcChangeActionEnumFromEntityTokenList(entityTokens, ref position);
            LastModifiedDate = (IfcTimeStamp)IfcTimeStamp.GenerateIfcTimeStampFromEntityTokenList(entityTokens, ref position);
            // LastModifyingUser and LastModifyingApplication reuse the generators of OwningUser
            // and OwningApplication, so both pairs accept the same token forms.
            LastModifyingUser = (IfcPersonAndOrganization)IfcPersonAndOrganization.GenerateIfcPersonAndOrganizationFromEntityTokenList(entityTokens, ref position);
            LastModifyingApplication = (IfcApplication)IfcApplication.GenerateIfcApplicationFromEntityTokenList(entityTokens, ref position);
            // CreationDate is the final attribute. It is read with the list's own cursor, so it
            // does not move the caller's position, which has already stepped past the whole list.
            CreationDate = (IfcTimeStamp)IfcTimeStamp.GenerateIfcTimeStampFromEntityTokenList(entityTokens, ref position);
        }

        #endregion

        //*** STATIC METHOD ***
        #region Static Method

        public static Base.IFCBasicObject GenerateIfcOwnerHistoryFromEntityTokenList(List<IFCEntityToken> entityTokens, ref int position, int index = -1)
        {
            if (entityTokens == null || position >= entityTokens.Count)
                return null;

            if (entityTokens[position].IsOptional())
            {
                position++;
                return null;
            }

            string strBuffer = entityTokens[position].EntityTokenBuffer;
            string strConcept = IFCDataTransformation.GetType(strBuffer);
            // The type name is consumed to reach the attribute list. A reference instead returns
            // an IfcOwnerHistory placeholder holding only its index, and any entity holding that
            // placeholder receives the dictionary object after resolution.
            if (strConcept == "IFCOWNERHISTORY")
                position++;
            else
            {
                int refIndex = IFCDataTransformation.GetReferenceIndex(strBuffer);
                if (refIndex >= 0)
                {
                    position++;
                    return new IfcOwnerHistory(new Data.IFCObjectReference(refIndex));
                }
            }

            IFCEntityTokenList subTokens = entityTokens[position] as IFCEntityTokenList;
            // If the type name matched but no list follows, null is returned and position stays on
            // that token, one past the type name.
            if (subTokens == null)
                return null;

            IfcOwnerHistory ifcObject = new IfcOwnerHistory(index);
            position++;
            int i = 0;
            // The attributes are read with a local cursor starting at 0; the outer position has
            // already moved past the list at the previous step.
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

            // The base resolves its own references first. The eight attributes are then handled
            // one after another under the same rule, each touching only its own property, so the
            // blocks do not depend on one another.
            base.ResolveReferences(objectDictionary);
            int nIndex = 0;

            if ((OwningUser != null) && OwningUser.IsReference())
            {
                nIndex = OwningUser.ObjectReference.ReferenceIndex;
                // For an index present in the dictionary, a plain reference takes the stored
                // object through an as cast, so a stored object of another type leaves OwningUser
                // null. An absent index also leaves it null.
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!OwningUser.IsSelectType())
                        OwningUser = objectDictionary[nIndex] as IfcPersonAndOrganization;
                    else
                    {
                        // A select-type placeholder is not taken from the dictionary directly. A
                        // new object is built with the referenced index as its own, and its
                        // ResolveReferences fills it from the dictionary, the way
                        // IfcOrientationSelect uses its own index.
                        OwningUser = new IfcPersonAndOrganization(nIndex);
                        OwningUser.ResolveReferences(objectDictionary);
                    }
                }
                else
                    OwningUser = null;
            }

            if ((OwningApplication != null) && OwningApplication.IsReference())
            {
                nIndex = OwningApplication.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!OwningApplication.IsSelectType())
                        OwningApplication = objectDictionary[nIndex] as IfcApplication;
                    else
                    {
                        OwningApplication = new IfcApplication(nIndex);
                        OwningApplication.ResolveReferences(objectDictionary);
                    }
                }
                else
                    OwningApplication = null;
            }

            // Only a placeholder is touched here; a State built inline during parsing is not a
            // reference and keeps its parsed value.
            if ((State != null) && State.IsReference())
            {
                nIndex = State.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!State.IsSelectType())
                        State = objectDictionary[nIndex] as IfcStateEnum;
                    else
                    {
                        State = new IfcStateEnum(nIndex);
                        State.ResolveReferences(objectDictionary);
                    }
                }
                else
                    State = null;
            }

            if ((ChangeAction != null) && ChangeAction.IsReference())
            {
                nIndex = ChangeAction.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!ChangeAction.IsSelectType())
                        ChangeAction = objectDictionary[nIndex] as IfcChangeActionEnum;
                    else
                    {
                        ChangeAction = new IfcChangeActionEnum(nIndex);
                        ChangeAction.ResolveReferences(objectDictionary);
                    }
                }
                else
                    ChangeAction = null;
            }

            // With index 12 present and holding an IfcTimeStamp, LastModifiedDate becomes that
            // object; with 12 missing, it becomes null.
            if ((LastModifiedDate != null) && LastModifiedDate.IsReference())
            {
                nIndex = LastModifiedDate.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!LastModifiedDate.IsSelectType())
                        LastModifiedDate = objectDictionary[nIndex] as IfcTimeStamp;
                    else
                    {
                        LastModifiedDate = new IfcTimeStamp(nIndex);
                        LastModifiedDate.ResolveReferences(objectDictionary);
                    }
                }
                else
                    LastModifiedDate = null;
            }

            if ((LastModifyingUser != null) && LastModifyingUser.IsReference())
            {
                nIndex = LastModifyingUser.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!LastModifyingUser.IsSelectType())
                        LastModifyingUser = objectDictionary[nIndex] as IfcPersonAndOrganization;
                    else
                    {
                        LastModifyingUser = new IfcPersonAndOrganization(nIndex);
                        LastModifyingUser.ResolveReferences(objectDictionary);
                    }
                }
                else
                    LastModifyingUser = null;
            }

            // When both application references carry the same index, this plain branch makes
            // LastModifyingApplication the same object as OwningApplication, since both read that
            // one dictionary entry.
            if ((LastModifyingApplication != null) && LastModifyingApplication.IsReference())
            {
                nIndex = LastModifyingApplication.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!LastModifyingApplication.IsSelectType())
                        LastModifyingApplication = objectDictionary[nIndex] as IfcApplication;
                    else
                    {
                        LastModifyingApplication = new IfcApplication(nIndex);
                        LastModifyingApplication.ResolveReferences(objectDictionary);
                    }
                }
                else
                    LastModifyingApplication = null;
            }

            if ((CreationDate != null) && CreationDate.IsReference())
            {
                nIndex = CreationDate.ObjectReference.ReferenceIndex;
                if (objectDictionary.ContainsKey(nIndex))
                {
                    if (!CreationDate.IsSelectType())
                        CreationDate = objectDictionary[nIndex] as IfcTimeStamp;
                    else
                    {
                        CreationDate = new IfcTimeStamp(nIndex);
                        CreationDate.ResolveReferences(objectDictionary);
                    }
                }
                else
                    CreationDate = null;
            }
        }

        #endregion
    }
}
