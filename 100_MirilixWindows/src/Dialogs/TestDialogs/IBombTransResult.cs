/*
 * Reports an internal result's elapsed time in seconds and whether it succeeded.
 */
using System;

namespace Mirilix.Windows.Dialogs.TestDialogs
{
    internal interface IBombTransResult
    {
        Double TotalSeconds { get; }

        bool Success { get; }
    }
}
