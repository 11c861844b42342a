// The tracing id that RestAPIClientBase sends in its "bb-tracing-id" header (BBTracingID.Value).
using System;

namespace Mirilix.Studio.API.Client.Common
{
    /// <summary>
    /// One tracing id for this run of the program: every studio client sends it, so the server can
    /// tie token requests and data requests of the same run together.
    /// </summary>
    public static class BBTracingID
    {
        public static Guid Value { get; } = Guid.NewGuid();
    }
}
