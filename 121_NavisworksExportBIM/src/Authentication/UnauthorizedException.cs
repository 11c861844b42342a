/*
 * Exception subclass that only passes its message through to the base Exception.
 */
using System;

namespace NavisworksExportBIM.Authentication
{
    public class UnauthorizedException : Exception
    {
        public UnauthorizedException(string message) : base(message)
        {
        }
    }
}
