using System;
using System.DirectoryServices;
using System.DirectoryServices.ActiveDirectory;
using System.Linq;

namespace DradeZa.Forms.Signature
{
    /// <summary>
    /// This class is intended to contain logic related to the retrieval of CRL File attributes from an LDAP server.
    /// </summary>
    class LDAPCRLUtil
    {

        private const string CRLAttributeName = "certificateRevocationList";
        private const string DeltaAttributeName = "deltaRevocationList";

        public string DistinguishedName { get; private set; }
        public string DomainController { get; private set; }
        public string ObjectPath { get; private set; }
        public LDAPCRLUtil(string distinguishedName)
        {
            DistinguishedName = distinguishedName;
            DomainController = GetCurrentUsersDomainController();
            if (string.IsNullOrWhiteSpace(distinguishedName))
            {
                throw new System.ArgumentException("distinguishedName");
            }
            if (string.IsNullOrWhiteSpace(DomainController))
            {
                throw new System.InvalidOperationException("Unable to retrieve current user's domain name");
            }
            ObjectPath = "LDAP://" + DomainController + "/" + DistinguishedName;

        }

        /// <summary>
        /// Gets the hostname of the current user's domain controller.
        /// </summary>
        public string GetCurrentUsersDomainController()
        {
            DirectoryContext context = new DirectoryContext(DirectoryContextType.Domain);            
            using (Domain currentDomain = Domain.GetDomain(context))
            using (DomainController foundDomainController = currentDomain.FindDomainController())
            {
                return foundDomainController?.ToString();
            }
        }
         
        /// <summary>
        /// Check to see whether an LDAP object exists for the current CRL url
        /// </summary>
        public bool LDAPObjectExists()
        {
            bool doesExist = false;
            if (System.DirectoryServices.DirectoryEntry.Exists(ObjectPath))
            {
                doesExist = true;
            }
            return doesExist;
        }

        private object GetObjectAttributeValue(string attributeName)
        {
            object attributeValue;
            using (DirectoryEntry ldapObject = new DirectoryEntry(ObjectPath))
            {
                if (ldapObject.Properties.Contains(attributeName) == false)
                {
                    return null;
                }
                attributeValue = ldapObject.Properties[attributeName].Value;
                return attributeValue;
            }
        }

        /// <summary>
        /// Returns a byte array containing the raw data, or 'certificateRevocationList', of the current CRL file object.
        /// </summary>
        public byte[] GetCRL()
        {
            return GetObjectAttributeValue(CRLAttributeName) as byte[];                
        }

        /// <summary>
        /// Returns a byte array containing the delta revocation list of the current CRL file object.
        /// </summary>
        public byte[] GetDeltaRL()
        {
            return GetObjectAttributeValue(DeltaAttributeName) as byte[];
        }
    }
}
