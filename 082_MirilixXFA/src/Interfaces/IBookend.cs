/*
 * Read-only leader and trailer values, both typed as plain strings.
 */
using System;

namespace Mirilix.XFA.Interfaces
{
    public interface IBookend
    {
        String Leader { get; }

        String Trailer { get; }
    }
}
