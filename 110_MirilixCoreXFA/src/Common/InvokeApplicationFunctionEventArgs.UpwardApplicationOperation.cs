/*
 * Names six operations, with Default as 0, and declares a script event-handler delegate that
 * returns an XFAScriptRetVal instead of void.
 */
using System;

namespace Mirilix.Core.XFA.Common
{
    public enum UpwardApplicationOperation : int
    {
        Default = 0,
        Print,
        SubmitEmail,
        SubmitHttp,
        ExecMenuItem,
        LaunchURL
    }

    public delegate XFAScriptRetVal XFAJavaScript_EventHandler(object sender, EventArgs e);
}
