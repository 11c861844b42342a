/*
 * Read-only colour made of a colour-space string, extras and an indexed list of integer
 * components.
 */
using System;
using System.Collections.Generic;

namespace Mirilix.XFA.Interfaces
{
    public interface IColor
    {
        String CSpace { get; }

        IExtras Extras { get; }

        IReadOnlyList<Int32> Value { get; }
    }
}
