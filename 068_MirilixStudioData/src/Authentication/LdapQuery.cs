using System;
using System.Linq;
using System.Text;
using System.DirectoryServices;
using System.Security.Principal;
using Demeanor;

namespace Mirilix.Studio.Data.Authentication
{
    /// <summary>
    /// This is a helper class that helps us find directory entries.
    /// The entries are searched with the configured LDAP provider and
    /// the credentials of a windows principal.
    /// </summary>
    public class LdapQuery
    {
        readonly string ldapProvider;
        readonly string principalName;
        readonly string principalPassword;

        /// <summary>
        /// The constructor takes an Active Directory LDAP provider followed by
        /// the security principal to use to find directory entries.
        /// </summary>
        /// <param name="ldapProvider">The Active Directory LDAP provider.</param>
        /// <param name="principalName">The normal username that uses principal format.</param>
        /// <param name="principalPassword">The user's password.</param>
        public LdapQuery(string ldapProvider, string principalName, string principalPassword)
        {
            this.ldapProvider = ldapProvider;
            this.principalName = principalName;
            this.principalPassword = principalPassword;
        }

        /// <summary>
        /// Returns a DirectoryEntry bound to the specified object Guid.
        /// </summary>
        /// <param name="objectGuid">The Guid to be searched for.</param>
        /// <returns></returns>
        public DirectoryEntry GetUserDirectoryEntryByGuid(Guid objectGuid)
        {
            // The Guid's standard string form is inserted into the bind path, and the entry is
            // bound with the principal's credentials. Creating the DirectoryEntry does not check
            // that the object exists.
            string query = string.Format(StringEncryptor.Encrypt("ᒵᒭᒪᒹᒣᒘᒘᒥᒰᒾᒲᒭᒦᓤᒙᓦᒧ"), objectGuid.ToString());
            return new DirectoryEntry(query, principalName, principalPassword);
        }


        /// <summary>
        /// Returns the first directory entry that matches the user's SID, or null
        /// if there is no match.
        /// </summary>
        /// <param name="userSid"></param>
        /// <returns>Returns the matching object from the Active Directory.</returns>
        public DirectoryEntry GetUserDirectoryEntryBySid(SecurityIdentifier userSid)
        {
            DirectoryEntry ret = null;

            if (userSid != null)
            {                
                // The search root is bound with the principal credentials given to the
                // constructor, not with the caller's own identity.
                // The SID is formatted without escaping; its Value string is written by
                // SecurityIdentifier.
                string filter = string.Format(StringEncryptor.Encrypt("ᒑᓘᓋᓓᓎᓌᓝᒼᓒᓍᒦᓤᒙᓦᒒ"), userSid.Value);
                using (DirectoryEntry entry = new DirectoryEntry(ldapProvider, principalName, principalPassword))
                using (DirectorySearcher searcher = new DirectorySearcher(entry, filter))
                {                    
                    // Only need the first directory entry.
                    SearchResult result = searcher.FindOne();                    

                    if (result != null)
                    {
                        ret = result.GetDirectoryEntry();                        
                    }
                }
            }            

            // If the result is unknown or null, just return null.
            return ret;
        }

        /// <summary>
        /// Returns the first LDAP Entry that matches the userId.  The caller may
        /// need to check for null.
        /// </summary>
        /// <param name="userId"></param>
        /// <returns>Returns the matching object.</returns>
        public DirectoryEntry GetUserDirectoryEntryByUserIdString(string userId)
        {
            DirectoryEntry ret = null;

            if (!string.IsNullOrEmpty(userId))
            {                
                // userId is escaped before it goes into the filter, so wildcards or parentheses in
                // it are matched as literal characters instead of changing the query.
                string filter = string.Format(StringEncryptor.Encrypt("ᒑᓥᒑᓞᓜᓎᓛᒹᓛᓒᓗᓌᓒᓙᓊᓕᒷᓊᓖᓎᒦᓤᒙᓦᒒᒑᒷᒽᒪᓌᓌᓘᓞᓗᓝᒷᓊᓖᓎᒦᓤᒙᓦᒒᒑᓖᓊᓒᓕᒦᓤᒙᓦᒒᒑᓜᒪᒶᒪᓌᓌᓘᓞᓗᓝᒷᓊᓖᓎᒦᓤᒙᓦᒒᒒ"), EscapeFilterValue(userId));
                using (DirectoryEntry entry = new DirectoryEntry(ldapProvider, principalName, principalPassword))
                using (DirectorySearcher searcher = new DirectorySearcher(entry, filter))
                {                    
                    // Only need the first directory entry.
                    SearchResult result = searcher.FindOne();                    

                    if (result != null)
                    {
                        ret = result.GetDirectoryEntry();                        
                    }
                }
            }            

            // If the result is unknown or null, just return null.
            return ret;
        }

        /// <summary>
        /// Escapes the characters that have a special meaning inside an LDAP search filter.
        /// </summary>
        /// <param name="value">The value to be placed in the filter.</param>
        /// <returns>The escaped value.</returns>
        static string EscapeFilterValue(string value)
        {
            // Each reserved character becomes a backslash followed by two hex digits, so "a*b"
            // becomes "a\2ab". A null value throws here; the caller checks for null and empty
            // first.
            StringBuilder builder = new StringBuilder(value.Length);
            foreach (char c in value)
            {
                switch (c)
                {
                    // The backslash is escaped as well, so a value cannot end a filter early or
                    // add its own escape sequences.
                    case '\\': builder.Append("\\5c"); break;
                    case '*': builder.Append("\\2a"); break;
                    case '(': builder.Append("\\28"); break;
                    case ')': builder.Append("\\29"); break;
                    case '\0': builder.Append("\\00"); break;
                    default: builder.Append(c); break;
                }
            }
            return builder.ToString();
        }
    }
}
