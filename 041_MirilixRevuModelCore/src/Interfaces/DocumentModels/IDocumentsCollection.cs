/*
 * Holds active and inactive document lists and a temp document, found by file path via Find or by
 * key via FindKey.
 */
using System.ComponentModel;
using Mirilix.Core.Utilities.Collections;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	public interface IDocumentsCollection : INotifyPropertyChanged
	{
		IDocumentModelServices DocumentModelServices { get; }
		RangeObservableCollection<IDocumentModel> ActiveDocuments { get; }
		RangeObservableCollection<IDocumentModel> InactiveDocuments { get; }
		IDocumentModel TempDocument { get; }
		IDocumentModel Find(string pFilePath);
		IDocumentModel FindKey(string pKey);
	}
}
