/*
 * Handler signature for a save-as notice carrying its PubDoc.
 */
namespace SelviDex
{
    public delegate void OnSaveAsNotifyDelegate(PubDoc pPubDoc);
}
