/*
 * Handler signature for a document event, given its file name.
 */
namespace SelviDex
{
    public delegate void OnDocEventDelegate(string pFileName);
}
