using System.Collections.Generic;
using System.Collections.Specialized;
using System.Xml.Linq;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels.Annotations;

namespace Mirilix.Revu.Model.Core.Interfaces.DocumentModels
{
	/// <summary>
	/// A collection of <see cref="ICustomColumn"/>s that are loaded in a document.
	/// </summary>
	public interface ICustomColumnsCollection : INotifyCollectionChanged, IReadOnlyList<ICustomColumn>
	{
		/// <summary>
		/// Loads from XML.
		/// </summary>
		/// <param name="pHeader">The XML document header.</param>
		/// <param name="pBam">The batch manager to use if the parent document is in a batch mode</param>
		void LoadFromXml(XElement pHeader, IBatchDataManager pBam);

		/// <summary>
		/// Saves to XML.
		/// </summary>
		/// <param name="pBam">The <see cref="IBatchDataManager"/> to use if the parent document is in a batch.</param>
		/// <param name="pModifiedColumns">Any <see cref="ICustomColumn"/>s that were modified.</param>
		/// <param name="pDeletedColumns">Any <see cref="ICustomColumn"/>s that were deleted.</param>
		/// <param name="pFilePath">The file path of the document being saved.</param>
		void SaveToXml(IBatchDataManager pBam, List<ICustomColumn> pModifiedColumns, List<ICustomColumn> pDeletedColumns, string pFilePath);

		/// <summary>
		/// Updates the column definitions in this collection to match the given modified and deleted columns.
		/// </summary>
		/// <param name="pBam">The document's <see cref="IBatchDataManager"/>. If the document is in a batch entity changes will occur during EndBatch.</param>
		/// <param name="pModifiedColumns">All modified columns. New columns are included.</param>
		/// <param name="pDeletedColumns">Columns that are to be deleted from this collection.</param>
		void UpdateColumns(IBatchDataManager pBam, List<ICustomColumn> pModifiedColumns, List<ICustomColumn> pDeletedColumns);
		/// <summary>
		/// Generates a copy of each column and writes them to the specified temp document.
		/// </summary>
		/// <param name="pTempDocumentModel">The p temp annotations collection.</param>
		void SaveToTempDocument(IDocumentModel pTempDocumentModel);
		/// <summary>
		/// Removes every column definition from this collection.
		/// </summary>
		void ClearColumns();

		/// <summary>
		/// Checks if the current CustomColumnsCollections is not loaded from a profile and can be deleted from the document
		/// </summary>
		/// <returns></returns>
		bool CanDeleteColumnsFromProfile();
	}
}
