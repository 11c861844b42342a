using System;

namespace Mirilix.Studio.Client
{
    /// <summary>
    /// Marks a host call that blocks on the user or on the host and should be made asynchronous.
    /// </summary>
    [Obsolete("Requires an asynchronous form")]
    public class RequiresAsyncAttribute : DocumentationAttribute
    {
    }

    /// <summary>
    /// Marks a member that must be called on the main (UI) thread.
    /// </summary>
    public class RequiresMainThreadAttribute : DocumentationAttribute
    {
    }

    /// <summary>
    /// Marks a container member that belongs in the host program rather than in the client.
    /// </summary>
    [Obsolete("Should move to the host program")]
    public class MoveToRevuAttribute : DocumentationAttribute
    {
    }

    /// <summary>
    /// Marks a member that validates its input besides doing its work.
    /// </summary>
    public class HasValidationLogicAttribute : DocumentationAttribute
    {
    }

    /// <summary>
    /// Marks a member that waits for the user to answer a dialog before it returns.
    /// </summary>
    public class WaitsForUserInputAttribute : DocumentationAttribute
    {
    }
}
