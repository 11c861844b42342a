using Mirilix.Studio.Client.SDK.Id;

namespace Mirilix.Studio.Client.SDK.Id
{
    /// <summary>
    ///     An Id that uniquely identifies an <see cref="IssueUser" />.
    /// </summary>
    public class IssueUserId : IIssueUserId
    {
        /// <summary>
        /// No validation; the id may be null.
        /// </summary>
        public IssueUserId(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
