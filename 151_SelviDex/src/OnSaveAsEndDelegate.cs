/*
 * Handler signature for the end of save-as, given a file name.
 */
namespace SelviDex
{
    public delegate void OnSaveAsEndDelegate(string pFileName);
}
