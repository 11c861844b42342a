/*
 * Internal contract exposing a data source name, user ID and password as read-only strings, plus a
 * ToString declaration.
 */
using System;

namespace Mirilix.XFA.DataAccess
{
    internal interface IXFAConnectionString
    {
        String DSN { get; }

        String UserID { get; }

        String Password { get; }

        String ToString();
    }
}
