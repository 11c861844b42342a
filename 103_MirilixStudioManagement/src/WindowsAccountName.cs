/*
 * Looks up a stored account name through System.DirectoryServices.AccountManagement and returns
 * its user principal name, down-level logon name, SAM account name, SID, GUID or domain name.
 * Every public method follows one pattern: unless the name starts with "@", it first queries the
 * domain context and swallows any exception there, then queries the local machine context if the
 * domain step left no value. The private Try methods run the blocking FindByIdentity call on a
 * thread-pool task and throw InvalidOperationException when no user matches. Exceptions from the
 * machine step are not caught, so they reach the caller.
 */
using System;
using System.DirectoryServices.AccountManagement;
using System.Security.Principal;
using System.Threading.Tasks;

namespace Mirilix.Studio.Management
{
    public class WindowsAccountName
    {
        /// <summary>
        /// Identity string handed to every FindByIdentity call; it is set only in the constructor
        /// and is never null or empty afterwards.
        /// </summary>
        private readonly string _name;

        public WindowsAccountName(string source)
        {
            // Both null and empty input are rejected here, so the later StartsWith calls on _name
            // cannot see null.
            if (string.IsNullOrEmpty(source))
            {
                throw new ArgumentNullException("name");
            }
            _name = source;
        }

        public string Source => _name;
        /// <summary>
        /// Resolves the user principal name; the result can still be null if the account found in
        /// the machine store has no UPN.
        /// </summary>
        public async Task<string> ToUniversalPrincipalName()
        {
            var resultName = default(string);
            // A name that starts with "@" skips the domain query and goes straight to the machine
            // store.
            if (_name.StartsWith("@") == false)
            {
                // Any domain failure, such as no reachable domain or no matching user, is
                // swallowed and leaves resultName null, so the machine lookup below runs instead.
                try
                {
                    using (var context = new PrincipalContext(ContextType.Domain))
                    {
                        resultName = await TryToUniversalPrincipalName(context).ConfigureAwait(false);
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            // An empty result also counts as missing. For example, a domain user with an empty UPN
            // triggers the machine lookup, and if that machine has no such user, the
            // InvalidOperationException from the Try method propagates.
            if (string.IsNullOrEmpty(resultName))
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                {
                    resultName = await TryToUniversalPrincipalName(context).ConfigureAwait(false);
                }
            }
            return resultName;
        }

        private async Task<string> TryToUniversalPrincipalName(PrincipalContext context)
        {
            // Task.Run moves the synchronous directory query off the caller's thread, and
            // ConfigureAwait(false) lets the continuation resume without the captured context.
            var resultName = await Task.Run(() => 
            {
                var user = UserPrincipal.FindByIdentity(context, _name);
                if (user == null)
                {
                    // The format string has no {0} placeholder, so the message is just the fixed
                    // key text and does not include _name.
                    throw new InvalidOperationException(string.Format("user_not_found", _name));
                }
                // The principal is disposed only after UserPrincipalName has been read into the
                // returned value.
                using (user)
                {
                    return user.UserPrincipalName;
                }

            }).ConfigureAwait(false);
            return resultName;
        }

        public async Task<string> ToDownLevelLogonName()
        {
            var resultName = default(string);
            if (_name.StartsWith("@") == false)
            {
                try
                {
                    using (var context = new PrincipalContext(ContextType.Domain))
                    {
                        resultName = await TryToDownLevelLogonName(context).ConfigureAwait(false);
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            if (string.IsNullOrEmpty(resultName))
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                {
                    resultName = await TryToDownLevelLogonName(context).ConfigureAwait(false);
                }
            }
            return resultName;
        }

        private async Task<string> TryToDownLevelLogonName(PrincipalContext context)
        {
            var resultName = await Task.Run(() =>
            {
                var user = UserPrincipal.FindByIdentity(context, _name);
                if (user == null)
                {
                    throw new InvalidOperationException(string.Format("user_not_found", _name));
                }
                using (user)
                {
                    if (string.IsNullOrEmpty(user.UserPrincipalName))
                    {
                        return user.Sid.Translate(typeof(NTAccount)).ToString();
                    }
                    // The identity is disposed once its Name has been read.
                    using (var identity = new WindowsIdentity(user.UserPrincipalName))
                    {
                        return identity.Name;
                    }
                }
            }).ConfigureAwait(false);
                
            return resultName;
        }

        /// <summary>
        /// Resolves the SAM account name, the pre-Windows 2000 logon name without a domain prefix.
        /// </summary>
        public async Task<string> ToSamAccountName()
        {
            var resultName = default(string);
            if (_name.StartsWith("@") == false)
            {
                try
                {
                    using (var context = new PrincipalContext(ContextType.Domain))
                    {
                        resultName = await TryToSamAccountName(context).ConfigureAwait(false);
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            if (string.IsNullOrEmpty(resultName))
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                {
                    resultName = await TryToSamAccountName(context).ConfigureAwait(false);
                }
            }
            return resultName;
        }

        private async Task<string> TryToSamAccountName(PrincipalContext context)
        {
            var resultName = await Task.Run(() =>
            {
                var user = UserPrincipal.FindByIdentity(context, _name);
                if (user == null)
                {
                    // Uses a different message key from the UPN and SID lookups, and likewise
                    // omits _name because there is no placeholder.
                    throw new InvalidOperationException(string.Format("user_not_found_by_name", _name));
                }
                using (user)
                {
                    return user.SamAccountName;
                }
            }).ConfigureAwait(false);

            return resultName;
        }

        /// <summary>
        /// The SID lookup uses null as its "no result" marker where the string lookups use null or
        /// empty.
        /// </summary>
        public async Task<SecurityIdentifier> ToSecurityIdentifier()
        {
            var resultSid = default(SecurityIdentifier);
            if (_name.StartsWith("@") == false)
            {
                try
                {
                    using (var context = new PrincipalContext(ContextType.Domain))
                    {
                        resultSid = await TryToSecurityIdentifier(context).ConfigureAwait(false);
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            // Any swallowed domain failure leaves the SID null, which triggers the machine store
            // lookup.
            if (resultSid == null)
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                {
                    resultSid = await TryToSecurityIdentifier(context).ConfigureAwait(false);
                }
            }
            return resultSid;
        }

        private async Task<SecurityIdentifier> TryToSecurityIdentifier(PrincipalContext context)
        {
            var resultSid = await Task.Run(() =>
            {
                var user = UserPrincipal.FindByIdentity(context, _name);
                if (user == null)
                {
                    throw new InvalidOperationException(string.Format("user_not_found", _name));
                }
                using (user)
                {
                    return user.Sid;
                }
            }).ConfigureAwait(false);

            return resultSid;

        }

        public async Task<System.Guid> ToGuid()
        {
            // Guid.Empty is the "not found" marker, so a domain failure or a missing domain GUID
            // both lead to the machine lookup.
            var resultGuid = Guid.Empty;
            if (_name.StartsWith("@") == false)
            {
                try
                {
                    using (var context = new PrincipalContext(ContextType.Domain))
                    {
                        resultGuid = await TryToGuid(context).ConfigureAwait(false);
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            if (resultGuid.Equals(Guid.Empty))
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                {
                    resultGuid = await TryToGuid(context).ConfigureAwait(false);
                }
            }
            return resultGuid;
        }
        private async Task<System.Guid> TryToGuid(PrincipalContext context)
        {
            var resultName = await Task.Run(() =>
            {
                var user = UserPrincipal.FindByIdentity(context, _name);
                if (user == null)
                {
                    throw new InvalidOperationException(string.Format("user_not_found_by_name", _name));
                }
                using (user)
                {
                    var guid = user.Guid;
                    // Guid is nullable on the principal. When it is absent, the code throws: in
                    // the domain step that error is swallowed and the machine step follows, while
                    // in the machine step it reaches the caller.
                    if (guid.HasValue == false)
                    {
                        throw new InvalidOperationException(string.Format("user_guid_not_found", _name));
                    }
                    return user.Guid.Value;
                }
            }).ConfigureAwait(false);

            return resultName;
        }

        /// <summary>
        /// Returns the prefix before the backslash of the account's NTAccount name, which for a
        /// local account is the machine name.
        /// </summary>
        public async Task<string> GetDomainName()
        {
            var resultName = default(string);
            if (_name.StartsWith("@") == false)
            {
                try
                {
                    using (var context = new PrincipalContext(ContextType.Domain))
                    {
                        resultName = await TryToGetDomainName(context).ConfigureAwait(false);
                    }
                }
                catch
                {
                    // do nothing
                }
            }
            if (string.IsNullOrEmpty(resultName))
            {
                using (var context = new PrincipalContext(ContextType.Machine))
                {
                    resultName = await TryToGetDomainName(context).ConfigureAwait(false);
                }
            }
            return resultName;
        }

        private async Task<string> TryToGetDomainName(PrincipalContext context)
        {
            var resultName = await Task.Run(() =>
            {
                var user = UserPrincipal.FindByIdentity(context, _name);
                if (user == null)
                {
                    throw new InvalidOperationException(string.Format("user_not_found_by_name", _name));
                }
                using (user)
                {
                    var sid = user.Sid;
                    // The SID is translated rather than relying on the context's name, so the
                    // prefix reflects the account's own authority.
                    var userAccount = sid.Translate(typeof(NTAccount)) as NTAccount;
                    var userAccountText = userAccount.ToString();
                    var splitted = userAccountText.Split('\\');
                    if (splitted.Length > 1)
                    {
                        return splitted[0];
                    }
                    // Reached when the translated name contains no backslash, so there is no
                    // prefix to return.
                    throw new InvalidOperationException(string.Format("user_not_found_by_name_locally", _name));
                }

            }).ConfigureAwait(false);

            return resultName;
        }
    }
}
