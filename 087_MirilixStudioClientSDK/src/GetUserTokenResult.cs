/*
 * Plain data holder: three public fields and no logic.
 */
using System;

namespace Mirilix.Studio.Client.SDK
{
	public class GetUserTokenResult
	{
		public string AccessToken;
		public string Email;
		public DateTime ExpiresOn;
	}
}
