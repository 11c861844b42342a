using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Mirilix.Studio.Client.Cache;
using System;
using System.Collections.Generic;


namespace Mirilix.Studio.Client.Utilities
{
    /// <summary>
    /// DefaultSidToEmailMappingService looks for shared repository based Sid to Email mapping.
    /// </summary>
    public class DefaultSidToEmailMappingService : ISidToEmailMappingService
    {
        /// <summary>
        /// Shared repository keyed by sid. Each EmailKey holds at most one EmailMetadata, as
        /// Register enforces.
        /// </summary>
        private readonly IRepository<EmailKey, EmailMetadata> emailMappingRepo;

        public DefaultSidToEmailMappingService(IRepository<EmailKey, EmailMetadata> emailMappingRepo)
        {
            this.emailMappingRepo = emailMappingRepo;
        }

        /// <summary>
        /// Reports true only when a mapping exists and its email is non-empty. A stored empty or
        /// null email counts as absent.
        /// </summary>
        public bool Contains(string sid)
        {
            var emailItem = emailMappingRepo.Retrieve(new EmailKey(sid));

            if (emailItem == null)
                return false;

            // An entry whose email is null or empty counts as missing, so callers can fall back to
            // another lookup.
            if (String.IsNullOrEmpty(emailItem.Email))
                return false;

            return true;
        }

        /// <summary>
        /// Returns local cache lookup of email by sid
        /// </summary>
        /// <param name="sid">(string) Sid to look up</param>
        /// <returns>Email string</returns>
        public string LookupEmailFrom(string sid)
        {
            // Unlike Contains, this returns a stored empty or null email as is, rather than
            // treating it as missing.
            var metadata = emailMappingRepo.Retrieve(new EmailKey(sid));

            // A missing sid throws rather than returning null. Call Contains first to avoid the
            // exception.
            if (metadata == null)
                throw new KeyNotFoundException();

            return metadata.Email;
        }

        /// <summary>
        /// Registers Sid to Email mapping in local cache for future lookups.
        /// </summary>
        /// <param name="sid">(string) Sid to register</param>
        /// <param name="email">User email string to register</param>
        public void Register(String sid, String email)
        {
            // Registration never overwrites. A second Register for the same sid throws
            // ArgumentException, even with the same email.
            var user = emailMappingRepo.Retrieve(new EmailKey(sid));

            if (user != null)
                throw new ArgumentException();

            user = new EmailMetadata()
            {
                Sid = sid,
                Email = email
            };

            // The sid is stored both as the key and inside the metadata, so both must stay equal.
            emailMappingRepo.Create(new EmailKey(sid), user);
        }
    }
}
