/*
 * Handler signature for a named sheet added to a PubDoc.
 */
namespace SelviDex
{
    public delegate void OnAddPageDelegate(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets);
}
