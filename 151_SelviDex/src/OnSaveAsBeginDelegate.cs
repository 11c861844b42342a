/*
 * Handler signature for the start of save-as, given a file name.
 */
namespace SelviDex
{
    public delegate void OnSaveAsBeginDelegate(string pFileName);
}
