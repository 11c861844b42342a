/*
 * Declares void callback signatures for adding a page, batch start and end, document and save-as
 * events, unit changes and view selection changes.
 */
#pragma warning disable CS1591
namespace SelviDex
{
	public delegate void OnAddPageDelegate(PubDoc pPubDoc, string pSheetName, bool pSilent, bool? prefixSheets);

	public delegate void OnBatchBeginDelegate();

	public delegate void OnBatchEndDelegate();

	public delegate void OnDocEventDelegate(string pFileName);

	public delegate void OnSaveAsBeginDelegate(string pFileName);

	public delegate void OnSaveAsEndDelegate(string pFileName);

	public delegate void OnSaveAsNotifyDelegate(PubDoc pPubDoc);

	public delegate void OnUnitsChangedDelegate(Units.BbUnits pNewUnit);

	public delegate void OnViewSelectionChangeDelegate();
#pragma warning restore CS1591
}
