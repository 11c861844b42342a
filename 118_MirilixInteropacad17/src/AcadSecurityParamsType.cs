/*
 * Each member occupies a distinct bit, so values combine with bitwise OR without overlap. For
 * example, ENCRYPT_DATA | SIGN_DATA is 0x11, and ENCRYPT_PROPS | ADD_TIMESTAMP is 0x22.
 */
namespace Mirilix.Interop.acad17
{
    using System;
    using System.Runtime.InteropServices;

    [Guid("89EB0AE0-E072-4C46-99F1-8DF5C82324FE")]
    public enum AcadSecurityParamsType
    {
        ACADSECURITYPARAMS_ENCRYPT_DATA = 1,
        ACADSECURITYPARAMS_ENCRYPT_PROPS = 2,
        ACADSECURITYPARAMS_SIGN_DATA = 0x10,
        ACADSECURITYPARAMS_ADD_TIMESTAMP = 0x20
    }
}
