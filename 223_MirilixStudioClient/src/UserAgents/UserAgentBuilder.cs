namespace Mirilix.Studio.Client.UserAgents
{
	using System.Collections.Generic;
	using System.Linq;
	using System.Text;

	/// <summary>
	/// Default implementation of <see cref="IUserAgentBuilder"/>.
	/// </summary>
	public class UserAgentBuilder : IUserAgentBuilder, IUserAgentFactory
	{
		/// <summary>
		/// An internal buffer to hold the product tokens added to this builder.
		/// </summary>
		private readonly List<IProductToken> m_oProductTokens;

		/// <summary>
		/// Initializes a new instance of the <see cref="UserAgentBuilder" /> class.
		/// </summary>
		public UserAgentBuilder()
		{
			m_oProductTokens = new List<IProductToken>();
		}

		/// <inheritdoc />
		public void AddProductToken(IProductToken pProductToken)
		{
			// Tokens keep their insertion order, and duplicates are kept and rendered again.
			m_oProductTokens.Add(pProductToken);
		}

		/// <summary>
		/// Appends a user agent product token to the given string builder.
		/// </summary>
		/// <param name="builder">The builder to be updated with the product token.</param>
		/// <param name="token">The token that will be appended to the builder.</param>
		private void AppendProductToken(StringBuilder builder, IProductToken token)
		{
			builder.Append(token.Name);
			builder.Append("/");
			builder.Append(token.Version);

			// Details are optional; a token without any renders as just "Name/Version" with no
			// empty parentheses.
			if (token.Details.Any())
			{
				builder.Append(" ");
				builder.Append("(");
				var first = token.Details.First();
				builder.Append(first);
				// The first detail is written before the loop, so "; " goes only between details,
				// never before the first or after the last.
				foreach (var detail in token.Details.Skip(1))
				{
					builder.Append(";");
					builder.Append(" ");
					builder.Append(detail);
				}

				builder.Append(")");
			}
		}

		/// <inheritdoc />
		public string GetUserAgent()
		{
			// With no tokens added, this returns an empty string; otherwise tokens are joined by
			// single spaces, e.g. "A/1 (x; y) B/2".
			var builder = new StringBuilder();

			if (m_oProductTokens.Any())
			{
				var first = m_oProductTokens.First();
				this.AppendProductToken(builder, first);

				foreach (var token in m_oProductTokens.Skip(1))
				{
					builder.Append(" ");
					this.AppendProductToken(builder, token);
				}
			}

			return builder.ToString();
		}
	}
}
