/*
 * Declares a message with a settable untyped body and a creation timestamp.
 */
#region

using System;

#endregion

namespace Mirilix.Studio.Notifications
{
    public interface IMessage
    {
        object Body { get; set; }
        DateTime Created { get; set; }
    }
}
