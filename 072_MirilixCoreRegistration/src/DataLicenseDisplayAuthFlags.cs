/*
 * Bit flags naming the authorization methods a license may display, combinable with bitwise OR.
 */
using Mirilix.Core.Registration.Dependencies;
using System;
using System.Windows.Forms;

namespace Mirilix.Core.Registration
{
    [Flags]
    public enum DataLicenseDisplayAuthFlags
    {
        NONE = 0,
        ONLINE = 1 << 0,
        MANUAL = 1 << 1,
        EMAIL = 1 << 2,
        PHONE = 1 << 3,
        MAIL = 1 << 4,
        /// <summary>
        /// ALL sets the five low bits, value 31.
        /// </summary>
        ALL = ONLINE | MANUAL | EMAIL | PHONE | MAIL
    }
}
