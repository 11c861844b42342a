/*
 * Declares a single-member enum that fixes ACADSECURITYPARAMS_ALGID_RC4 at the value 0x6801.
 */
namespace Mirilix.Interop.acad17
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("D1E47192-D06A-489F-8388-E2D2EE9C5D3B")]
    public enum AcadSecurityParamsConstants
    {
        ACADSECURITYPARAMS_ALGID_RC4 = 0x6801
    }
}
