/*
 * Read-only access to a role string together with the speak and tool-tip objects attached to it.
 */
using System;

namespace Mirilix.XFA.Interfaces
{
    public interface IAssist
    {
        String Role { get; }

        ISpeak Speak { get; }

        IToolTip ToolTip { get; }
    }
}
