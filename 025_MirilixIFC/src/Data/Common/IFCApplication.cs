/*
 * Represents an application record: a developer organization plus version, full name and
 * identifier values. GenerateApplicationFromEntity builds one from a parsed entity whose second
 * token is a list of exactly four children, and it stores the developer only as a reference
 * placeholder. ResolveReferences must run later, once the object dictionary is filled, to swap
 * that placeholder for the real organization at the same index.
 */
using System;
using System.Collections.Generic;
using Mirilix.IFC.Base;
using Mirilix.IFC.Data.Common.Value;

namespace Mirilix.IFC.Data.Common
{
    public class IFCApplication : IFCBasicObject
    {
        protected IFCOrganization m_oApplicationDeveloper;
        public IFCOrganization ApplicationDeveloper
        {
            get { return m_oApplicationDeveloper; }
            set { m_oApplicationDeveloper = value; }
        }

        protected IFCLabel m_oVersion;
        public IFCLabel Version
        {
            get { return m_oVersion; }
            set { m_oVersion = value; }
        }

        protected IFCLabel m_oApplicationFullName;
        public IFCLabel ApplicationFullName
        {
            get { return m_oApplicationFullName; }
            set { m_oApplicationFullName = value; }
        }

        protected IFCIdentifier m_oApplicationIdentifier;
        public IFCIdentifier ApplicationIdentifier
        {
            get { return m_oApplicationIdentifier; }
            set { m_oApplicationIdentifier = value; }
        }

        public IFCApplication(IFCOrganization applicationDeveloper, IFCLabel version, IFCLabel applicationFullName, IFCIdentifier applicationIdentifier, int index = -1) : base(index)
        {
            m_oApplicationDeveloper = applicationDeveloper;
            m_oVersion = version;
            m_oApplicationFullName = applicationFullName;
            m_oApplicationIdentifier = applicationIdentifier;
        }

        public IFCApplication(IFCObjectReference objectReference) : base(objectReference)
        {
        }

        /// <summary>
        /// Returns an IFCUnknownObject instead of null when the tokens don't fit the four-field
        /// shape, so callers always get an object back. objectDictionary is not read here.
        /// </summary>
        public static IFCBasicObject GenerateApplicationFromEntity(IFCEntity ifcEntity
            , Dictionary<int, IFCBasicObject> objectDictionary, int index = -1)
        {
            // Only the token at position 1 is read, and at least two tokens are needed to reach
            // it.
            if (ifcEntity.EntityTokens == null || ifcEntity.EntityTokens.Count < 2)
            {
                return new IFCUnknownObject(index);
            }

            IFCEntityTokenList entityTokenList = ifcEntity.EntityTokens[1] as IFCEntityTokenList;
            if (entityTokenList == null || entityTokenList.Children == null
                || entityTokenList.Children.Count != 4)
            {
                return new IFCUnknownObject(index);
            }

            IFCApplication oRes = new IFCApplication(null, null, null, null, index);
            IFCEntityToken entityToken = null;
            string buffer = string.Empty;

            entityToken = entityTokenList.Children[0];
            buffer = entityToken.EntityTokenBuffer;
            // A result of -1 means no reference was found, so the developer stays null.
            int objectIndex = IFCUtil.GetReferenceIndex(buffer);
            if (objectIndex != -1)
            {
                oRes.ApplicationDeveloper = new IFCOrganization(new IFCObjectReference(objectIndex));
            }

            entityToken = entityTokenList.Children[1];
            buffer = entityToken.EntityTokenBuffer;
            // The raw buffer is wrapped as it stands, with no trimming and no check for a
            // missing-value marker.
            oRes.Version = new IFCLabel(buffer);

            entityToken = entityTokenList.Children[2];
            buffer = entityToken.EntityTokenBuffer;
            oRes.ApplicationFullName = new IFCLabel(buffer);

            entityToken = entityTokenList.Children[3];
            buffer = entityToken.EntityTokenBuffer;
            oRes.ApplicationIdentifier = new IFCIdentifier(buffer);

            return oRes;
        }

        public override void ResolveReferences(Dictionary<int, IFCBasicObject> objectDictionary)
        {
            if (objectDictionary == null)
            {
                return;
            }

            // Only a placeholder built from a reference is replaced. A developer that is already
            // resolved, or is null, is left alone.
            if (ApplicationDeveloper == null || !ApplicationDeveloper.IsReference())
            {
                return;
            }
            int objectIndex = ApplicationDeveloper.ObjectReference.ReferenceIndex;
            if (!objectDictionary.ContainsKey(objectIndex))
            {
                return;
            }
            // The `as` cast sets the developer to null if the dictionary entry at that index is
            // not an IFCOrganization.
            ApplicationDeveloper = objectDictionary[objectIndex] as IFCOrganization;
        }
    }
}
