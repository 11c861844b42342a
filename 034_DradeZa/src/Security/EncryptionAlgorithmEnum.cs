/*
 * None = 0, followed by V2, AESV2 and AESV3 as 1 to 3.
 */
namespace DradeZa.Security
{
    public enum EncryptionAlgorithmEnum
    {
        None=0,
        V2,
        AESV2,
        AESV3
    }
}
