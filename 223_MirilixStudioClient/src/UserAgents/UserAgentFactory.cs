namespace Mirilix.Studio.Client.UserAgents
{
	/// <summary>
	/// The user agent of a cache client: its product token, followed by the user agent of the
	/// client it serves when one is given, separated by a single space as in
	/// <see cref="UserAgentBuilder"/>.
	/// </summary>
	public class UserAgentFactory : IUserAgentFactory
	{
		/// <summary>
		/// The product token of the Studio cache.
		/// </summary>
		public const string CacheClientName = "Mirilix-Studio-Cache/3.0";

		private readonly string m_sClientName;

		private readonly string m_sClientIdentifier;

		/// <summary>
		/// The Studio cache's own user agent.
		/// </summary>
		public UserAgentFactory()
			: this(CacheClientName, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="UserAgentFactory" /> class.
		/// </summary>
		/// <param name="pClientName">The product token of the client, such as "Name/Version".</param>
		/// <param name="pClientIdentifier">The user agent of the client it serves, or null.</param>
		public UserAgentFactory(string pClientName, string pClientIdentifier)
		{
			m_sClientName = pClientName;
			m_sClientIdentifier = pClientIdentifier;
		}

		/// <inheritdoc />
		public string GetUserAgent()
		{
			if (string.IsNullOrEmpty(m_sClientIdentifier))
			{
				return m_sClientName;
			}

			return m_sClientName + " " + m_sClientIdentifier;
		}
	}
}
