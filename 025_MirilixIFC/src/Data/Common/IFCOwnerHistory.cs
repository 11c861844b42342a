/*
 * Parses an owner-history entity of exactly eight attribute tokens into an object. Its users and
 * applications start as reference placeholders, and its state, change action and dates are decoded
 * in place. GenerateOwnerHistoryFromEntity reads the tokens in fixed positions, turning reference
 * tokens into IFCObjectReference-backed stubs and dot-delimited enumeration tokens into enums
 * through String2IFCStateEnum and String2IFCChangeActionEnum. A later ResolveReferences call,
 * given the dictionary of parsed objects keyed by index, replaces each stub with the real object,
 * so it has to run after the referenced entities are in that dictionary. Dates are kept as plain
 * integers wrapped in IFCTimeStamp.
 */
using System.Collections.Generic;
using Mirilix.IFC.Base;

namespace Mirilix.IFC.Data.Common
{
    public class IFCOwnerHistory : IFCBasicObject
    {
        #region Type Attributes

        protected IFCPersonAndOrganization m_oOwningUser;

        protected IFCApplication m_oOwningApplication;

        protected IFCStateEnum m_eState;

        protected IFCChangeActionEnum m_eChangeAction;

        protected IFCTimeStamp m_oLastModifiedDate;

        protected IFCPersonAndOrganization m_oLastModifyingUser;

        protected IFCApplication m_oLastModifyingApplication;

        protected IFCTimeStamp m_oCreationDate;

        #endregion

        #region Getter / Setter
        
        public IFCPersonAndOrganization OwningUser
        {
            get { return m_oOwningUser; }
            set { m_oOwningUser = value; }
        }

        public IFCApplication OwningApplication
        {
            get { return m_oOwningApplication; }
            set { m_oOwningApplication = value; }
        }

        public IFCStateEnum State
        {
            get { return m_eState; }
            set { m_eState = value; }
        }

        public IFCChangeActionEnum ChangeAction
        {
            get { return m_eChangeAction; }
            set { m_eChangeAction = value; }
        }

        public IFCTimeStamp LastModifiedDate
        {
            get { return m_oLastModifiedDate; }
            set { m_oLastModifiedDate = value; }
        }

        public IFCPersonAndOrganization LastModifyingUser
        {
            get { return m_oLastModifyingUser; }
            set { m_oLastModifyingUser = value; }
        }

        public IFCApplication LastModifyingApplication
        {
            get { return m_oLastModifyingApplication; }
            set { m_oLastModifyingApplication = value; }
        }

        public IFCTimeStamp CreationDate
        {
            get { return m_oCreationDate; }
            set { m_oCreationDate = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Leaves state and change action at the default value of their enum types and the
        /// last-modified members null; the parser fills them afterwards.
        /// </summary>
        public IFCOwnerHistory(IFCPersonAndOrganization owningUser, IFCApplication owningApplication, IFCTimeStamp creationDate, int index = (-1))
            : base(index)
        {
            m_oOwningUser = owningUser;
            m_oOwningApplication = owningApplication;
            m_oCreationDate = creationDate;                   
        }

        public IFCOwnerHistory(IFCObjectReference objectReference)
            : base(objectReference)
        {
        }

        #endregion

        /// <summary>
        /// Matches after trimming and upper-casing, so " .readonly. " gives READONLY. A null, empty
        /// or unrecognised buffer gives IFCStateEnum.NULL.
        /// </summary>
        public static IFCStateEnum String2IFCStateEnum(string buffer)
        {
            IFCStateEnum eIFCStateEnum = IFCStateEnum.NULL;
            if (string.IsNullOrEmpty(buffer))
            {
                return eIFCStateEnum;
            }
            buffer = buffer.Trim().ToUpperInvariant();

            switch (buffer)
            {
                case ".READWRITE.":
                {
                    eIFCStateEnum = IFCStateEnum.READWRITE;
                    break;
                }
                case ".READONLY.":
                {
                    eIFCStateEnum = IFCStateEnum.READONLY;
                    break;
                }
                case ".LOCKED.":
                {
                    eIFCStateEnum = IFCStateEnum.LOCKED;
                    break;
                }
                case ".READWRITELOCKED.":
                {
                    eIFCStateEnum = IFCStateEnum.READWRITELOCKED;
                    break;
                }
                case ".READONLYLOCKED.":
                {
                    eIFCStateEnum = IFCStateEnum.READONLYLOCKED;
                    break;
                }
                default:
                {
                    eIFCStateEnum = IFCStateEnum.NULL;
                    break;
                }
            }
            return eIFCStateEnum;
        }

        /// <summary>
        /// Uses the same normalisation as String2IFCStateEnum: ".modifiedadded." becomes
        /// MODIFIEDADDED, while "ADDED" without the dots falls to NULL, because the dots are part
        /// of each case label.
        /// </summary>
        public static IFCChangeActionEnum String2IFCChangeActionEnum(string buffer)
        {
            IFCChangeActionEnum eIFCChangeActionEnum = IFCChangeActionEnum.NULL;
            if (string.IsNullOrEmpty(buffer))
            {
                return eIFCChangeActionEnum;
            }

            buffer = buffer.Trim().ToUpperInvariant();
            switch (buffer)
            {
                case ".NOCHANGE.":
                {
                    eIFCChangeActionEnum = IFCChangeActionEnum.NOCHANGE;
                    break;
                }
                case ".MODIFIED.":
                {
                    eIFCChangeActionEnum = IFCChangeActionEnum.MODIFIED;
                    break;
                }                
                case ".ADDED.":
                {
                    eIFCChangeActionEnum = IFCChangeActionEnum.ADDED;
                    break;
                }                
                case ".DELETED.":
                {
                    eIFCChangeActionEnum = IFCChangeActionEnum.DELETED;
                    break;
                }                
                case ".MODIFIEDADDED.":
                {
                    eIFCChangeActionEnum = IFCChangeActionEnum.MODIFIEDADDED;
                    break;
                }             
                case ".MODIFIEDDELETED.":
                {
                    eIFCChangeActionEnum = IFCChangeActionEnum.MODIFIEDDELETED;
                    break;
                }
                default:
                {
                    eIFCChangeActionEnum = IFCChangeActionEnum.NULL;
                    break;
                }
            }
            return eIFCChangeActionEnum;
        }

        /// <summary>
        /// objectDictionary is not consulted here; references are only recorded and are swapped in
        /// later by ResolveReferences.
        /// </summary>
        public static IFCBasicObject GenerateOwnerHistoryFromEntity(IFCEntity ifcEntity, Dictionary<int, IFCBasicObject> objectDictionary, int index = (-1))
        {
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < (1 + 1))
            {
                return new IFCUnknownObject(index);
            }

            IFCEntityTokenList oEntityTokens = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            // Every position from 0 to 7 below is read without its own bounds check, so the list
            // must have exactly eight children; any other count, shorter or longer, gives an
            // IFCUnknownObject.
            if (oEntityTokens == null || oEntityTokens.Children == null || oEntityTokens.Children.Count != 8)
            {
                return new IFCUnknownObject(index);
            }

            // All three constructor arguments are null, so each slot is set only when its token
            // supplies a value.
            IFCOwnerHistory oIFCOwnerHistory = new IFCOwnerHistory(null, null, null, index);

            /*  IfcOwnerHistory
			 * 
			 *      IfcPersonAndOrganization
			 *      IfcApplication
			 *      State
			 *      ChangeAction
			 *      LastModifiedDate
			 *      LastModifyingUser
			 *      LastModifyingApplication
			 *      CreationDate

            */

            //  IfcPersonAndOrganization
            int iCounter = 0;
            IFCEntityToken oEntityToken = oEntityTokens.Children[iCounter];
            string sBuffer = oEntityToken.EntityTokenBuffer;
            // A token that yields no reference index (-1) leaves OwningUser null; this slot and
            // OwningApplication skip the missing-marker test that the later user and application
            // slots apply.
            int referenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
            if (referenceIndex != -1)
            {
                oIFCOwnerHistory.OwningUser = new IFCPersonAndOrganization(new IFCObjectReference(referenceIndex));
            }

            //  IfcApplication
            iCounter = 1;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            referenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
            if (referenceIndex != -1)
            {
                oIFCOwnerHistory.OwningApplication = new IFCApplication(new IFCObjectReference(referenceIndex));
            }

            //  State
            iCounter = 2;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            // A missing marker and an unrecognised token both end up as IFCStateEnum.NULL, so the
            // two cases cannot be told apart afterwards.
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOwnerHistory.State = IFCStateEnum.NULL;
            }
            else
            {
                oIFCOwnerHistory.State = IFCOwnerHistory.String2IFCStateEnum(sBuffer);
            }

            //  ChangeAction
            iCounter = 3;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOwnerHistory.ChangeAction = IFCChangeActionEnum.NULL;
            }
            else
            {
                oIFCOwnerHistory.ChangeAction = IFCOwnerHistory.String2IFCChangeActionEnum(sBuffer);
            }

            //  LastModifiedDate
            iCounter = 4;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOwnerHistory.LastModifiedDate = null;
            }
            else
            {
                int iTimeStamp = 0;
                // A value that fails to parse leaves iTimeStamp at 0, so an unparsable buffer such
                // as "abc" still yields a timestamp of 0 rather than null.
                int.TryParse(sBuffer.Trim(), out iTimeStamp);
                oIFCOwnerHistory.LastModifiedDate = new IFCTimeStamp(iTimeStamp);
            }

            //  LastModifyingUser
            iCounter = 5;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOwnerHistory.LastModifyingUser = null;
            }
            else
            {
                // Both the missing-marker test and a -1 reference index leave LastModifyingUser
                // null.
                referenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
                if (referenceIndex != -1)
                {
                    oIFCOwnerHistory.LastModifyingUser = new IFCPersonAndOrganization(new IFCObjectReference(referenceIndex));
                }
            }

            //  LastModifyingApplication
            iCounter = 6;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;
            if (IFCUtil.IsMissingIdentifier(sBuffer))
            {
                oIFCOwnerHistory.LastModifyingApplication = null;
            }
            else
            {
                referenceIndex = IFCUtil.GetReferenceIndex(sBuffer);
                if (referenceIndex != -1)
                {
                    oIFCOwnerHistory.LastModifyingApplication = new IFCApplication(new IFCObjectReference(referenceIndex));
                }
            }

            //  CreationDate
            iCounter = 7;
            oEntityToken = oEntityTokens.Children[iCounter];
            sBuffer = oEntityToken.EntityTokenBuffer;

            // CreationDate has no missing-marker check, so a token that int.TryParse rejects still
            // produces an IFCTimeStamp of 0, and this member is never left null by the parser.
            int iCreationDate = 0;
            int.TryParse(sBuffer, out iCreationDate);
            oIFCOwnerHistory.CreationDate = new IFCTimeStamp(iCreationDate);

            return oIFCOwnerHistory;
        }


        /// <summary>
        /// Each of the four object slots is swapped only while it is still a reference stub.
        /// Resolution stops at the first index missing from the dictionary, so the later slots keep
        /// their stubs: if OwningUser points at #88 and #88 is absent, OwningApplication is never
        /// looked up. A dictionary entry of another type turns the slot into null through the as
        /// cast.
        /// </summary>
        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }
            int iIndex = 0;
            if (OwningUser != null && OwningUser.IsReference())
            {
                iIndex = OwningUser.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(iIndex))
                {
                    return;
                }
                OwningUser = objectDictionary[iIndex] as IFCPersonAndOrganization;
            }
            if (OwningApplication != null && OwningApplication.IsReference())
            {
                iIndex = OwningApplication.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(iIndex))
                {
                    return;
                }
                OwningApplication = objectDictionary[iIndex] as IFCApplication;
            }
            if (LastModifyingUser != null && LastModifyingUser.IsReference())
            {
                iIndex = LastModifyingUser.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(iIndex))
                {
                    return;
                }
                LastModifyingUser = objectDictionary[iIndex] as IFCPersonAndOrganization;
            }
            if (LastModifyingApplication != null && LastModifyingApplication.IsReference())
            {
                iIndex = LastModifyingApplication.ObjectReference.ReferenceIndex;
                if (!objectDictionary.ContainsKey(iIndex))
                {
                    return;
                }
                LastModifyingApplication = objectDictionary[iIndex] as IFCApplication;
            }
        }

    }
}
