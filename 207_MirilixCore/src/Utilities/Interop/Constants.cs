// CertUtil.CreateCertificate passes CRYPT_EXPORTABLE to CryptGenKey.
namespace Mirilix.Core.Utilities.Interop
{
    public static class Constants
    {
        public static class Flags
        {
            /// <summary>CryptGenKey: the key may be exported from its container (wincrypt.h).</summary>
            public const uint CRYPT_EXPORTABLE = 0x00000001;
        }
    }
}
