using System.Collections.Generic;
using System.Net.Mail;
using Mirilix.Studio.Client;
using Mirilix.Studio.Client.Cache;
using Mirilix.Studio.Client.Cache.Metadata;
using Mirilix.Studio.Client.Cache.Repositories;
using Microsoft.Win32;
using System;
using DradeZa.Studio;

namespace Mirilix.Windows.Tabs.Studio
{
	/// <summary>
	/// This class stores SID to email mappings in a local cache.
	/// </summary>
    public class DefaultSidToEmailMappingService : ISidToEmailMappingService
	{
		// Token: 0x06002B42 RID: 11074 RVA: 0x0016F8E3 File Offset: 0x0016DAE3
        public DefaultSidToEmailMappingService(IRepository<EmailKey, EmailMetadata> emailMappingRepo)
		{
			this._emailMappingRepo = emailMappingRepo;
		}

		// Token: 0x06002B44 RID: 11076 RVA: 0x0016F900 File Offset: 0x0016DB00
		public bool Contains(string sid)
		{
			var result = _emailMappingRepo.Retrieve(new EmailKey(sid));
			if (result == null)
				return false;
			return !string.IsNullOrEmpty(result.Email);
		}

		// Token: 0x06002B45 RID: 11077 RVA: 0x0016F93C File Offset: 0x0016DB3C
		public string LookupEmailFrom(string sid)
		{
			var result = _emailMappingRepo.Retrieve(new EmailKey(sid));
			if (result == null)
				throw new KeyNotFoundException();
			return result.Email;
		}

		// Token: 0x06002B46 RID: 11078 RVA: 0x0016F963 File Offset: 0x0016DB63
		public void Register(string sid, string email)
		{
			var existing = _emailMappingRepo.Retrieve(new EmailKey(sid));
			if (existing != null)
				throw new ArgumentException();
			existing = new EmailMetadata
			{
				Sid = sid,
				Email = email
			};
			_emailMappingRepo.Create(new EmailKey(sid), existing);
		}

		// Token: 0x04001670 RID: 5744
		private readonly IRepository<EmailKey, EmailMetadata> _emailMappingRepo;
	}
}
