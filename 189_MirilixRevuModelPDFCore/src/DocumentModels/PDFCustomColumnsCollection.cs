/*
 * Presents the document's BSI column entries as a read-only list of custom columns, built on first
 * use, and writes edits back to those entries. ReSyncModel rebuilds the list and a map from each
 * converted column to the entry it came from, then raises a Reset notification. UpdateColumns,
 * ClearColumns, LoadFromXml and entry-container creation all end by calling it. UpdateColumns
 * applies additions, modifications and deletions inside one batch, re-sorts the entries and
 * rebuilds every page's annotations before notifying the document set. XML load and save and
 * copying into a temporary document work on the same catalog entries.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Localization;
using Mirilix.Core.Utilities.Dependencies;
using DradeZa;
using DradeZa.Annotations;
using DradeZa.Columns;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
	public class PDFCustomColumnsCollection : BasePDFModel, ICustomColumnsCollection, INotifyCollectionChanged
	{
		/// <summary>
		/// Converts between a catalog entry's data and an ICustomColumn, in both directions.
		/// </summary>
		private CustomColumnPDFDataConverter _dataConverter;


		/// <summary>
		/// Holds one key for each entry in _customColumns and is cleared and refilled with it.
		/// UpdateColumns finds the catalog entry for a Loaded column by matching OriginalIndex
		/// against these keys.
		/// </summary>
		private readonly Dictionary<ICustomColumn, BSIColumnItem> _customColumnToBSIColumnMap;
		/// <summary>
		/// Null until first read; the CustomColumns getter builds it on demand.
		/// </summary>
		private List<ICustomColumn> _customColumns;

		internal PDFDocumentModel DocumentModel { get; }

		public PDFCustomColumnsCollection(IDocumentModel pDocument)
		{
			DocumentModel = (PDFDocumentModel) pDocument;
			_customColumnToBSIColumnMap = new Dictionary<ICustomColumn, BSIColumnItem>();
			_dataConverter = new CustomColumnPDFDataConverter();
		}

		private List<ICustomColumn> CustomColumns
		{
			get
			{
				if (_customColumns == null)
					ReSyncModel();

				return _customColumns;
			}
		}

		/// <summary>
		/// Returns the catalog's column container, creating it if absent. After creation,
		/// ReSyncModel runs so the cached list and map match the new, empty container.
		/// </summary>
		private BSIColumns CreateBSIColumns()
		{
			if (DocumentModel.GetInternalDocument().DocCatalog.BSIColumns != null)
				return DocumentModel.GetInternalDocument().DocCatalog.BSIColumns;

			DocumentModel.GetInternalDocument().DocCatalog.CreateBSIColumns();
			ReSyncModel();

			return DocumentModel.GetInternalDocument().DocCatalog.BSIColumns;
		}

		private void ReSyncModel()
		{
			// Assigns a new list instead of clearing the old one, so an enumerator already handed
			// out over the old list is not disturbed.
			_customColumns = new List<ICustomColumn>();
			_customColumnToBSIColumnMap.Clear();

			var bsiColumns = DocumentModel.GetInternalDocument().DocCatalog.BSIColumns;
			// With no container, the list stays empty and no Reset is raised.
			if (bsiColumns == null)
				return;


			for (int x = 0; x < bsiColumns.Count; ++x)
			{
				var column = bsiColumns[x];
				// Each entry's data is converted along with its position in the container.
				var customColumn = _dataConverter.ConvertDataToCustomColumn(column.GetData(), x);
				_customColumns.Add(customColumn);
				_customColumnToBSIColumnMap.Add(customColumn, bsiColumns[x]);

			}

			CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Reset));
		}

		public void UpdateColumns(IBatchDataManager pBam, List<ICustomColumn> pModifiedColumns, List<ICustomColumn> pDeletedColumns)
		{
			// With nothing to apply, returns before a batch is opened or the model is resynced.
			if (pModifiedColumns.Count == 0 && pDeletedColumns.Count == 0)
				return;

			// Begin precedes every catalog change, so End commits them as one named step and
			// Cancel in the catch abandons them.
			pBam.Begin(DocumentModel, CoreLoc.Translated.StrChangedCustomColumns);

			try
			{
				var bsiColumns = CreateBSIColumns();
				foreach (var modifiedColumn in pModifiedColumns)
				{
					var oldDictionary = _dataConverter.ConvertCustomColumnToData(modifiedColumn);

					// Added columns are appended as new entries. Loaded columns overwrite the
					// entry whose mapped key has the same OriginalIndex. Any other load status is
					// skipped.
					switch (modifiedColumn.LoadStatus)
					{
						case ColumnLoadStatus.Added:
							bsiColumns.Add(oldDictionary);
							// The event name is built from the converted data's Subtype value; for
							// example, a Subtype of "Text" gives "CreateCustomText".
							UtilitiesFactory.Worker.GetAnalytics().EventTrack(AnalyticsCategory.CustomColumns, $@"CreateCustom{oldDictionary["Subtype"]}");
							break;
						case ColumnLoadStatus.Loaded:
							var matchingCol =
								_customColumnToBSIColumnMap.Keys.FirstOrDefault(col => col.OriginalIndex == modifiedColumn.OriginalIndex);
							var bsiColToModify = _customColumnToBSIColumnMap[matchingCol];

							bsiColumns.SetData(bsiColToModify, oldDictionary);
							break;
					}
				}

				foreach (var column in pDeletedColumns)
				{
					// Only Loaded columns have a catalog entry to remove; deleted columns of any
					// other status are ignored.
					if (column.LoadStatus == ColumnLoadStatus.Loaded)
					{
						var matchingCol =
							_customColumnToBSIColumnMap.Keys.FirstOrDefault(col => col.OriginalIndex == column.OriginalIndex);
						var bsiColToDelete = _customColumnToBSIColumnMap[matchingCol];

						bsiColumns.Delete(bsiColToDelete);
					}
				}

				// Sorting runs once, after every addition and deletion.
				bsiColumns.SortColumnItems();

				// Every annotation on every page is loaded, edited and rebuilt under the changed
				// column set, so the cost grows with the document's annotation count.
				foreach (Page page in this.DocumentModel.GetInternalDocument().DocCatalog.Pages)
				{
					page.Annotations.Load(false, true);
					foreach (Annotation lazyItem in page.Annotations)
					{
						lazyItem.Edit();
						lazyItem.Rebuild(false, true);
					}
				}

				DocumentModel.GetInternalDocument().Documents.DoDocumentCustomColumnsUpdated(DocumentModel.GetInternalDocument());

				pBam.End(DocumentModel);
			}
			catch
			{
				// Any exception cancels the batch, and the exception is not rethrown to the
				// caller.
				pBam.Cancel(DocumentModel);
			}
			finally
			{
				// Runs after both success and failure, so the cached list matches the catalog once
				// the call returns.
				ReSyncModel();
			}
		}

		public void ClearColumns()
		{
			DocumentModel.GetInternalDocument().DocCatalog.ClearBSIColumns();
			ReSyncModel();
		}

		public void SaveToTempDocument(IDocumentModel pTempDocumentModel)
		{
			var tempDocModel = (PDFDocumentModel) pTempDocumentModel;
			// Reuses the temporary document's container or creates one, then copies from this
			// document's container, which is created here if absent.
			var columns = tempDocModel.GetInternalDocument().DocCatalog.BSIColumns ??
			              tempDocModel.GetInternalDocument().DocCatalog.CreateBSIColumns();

			columns.LoadFromExisting(CreateBSIColumns());
		}

		public bool CanDeleteColumnsFromProfile()
		{
			return DocumentModel.GetInternalDocument().DocCatalog.BSIColumns != null;
		}

		public void LoadFromXml(XElement pHeader, IBatchDataManager pBam)
		{
			pBam.Begin(DocumentModel, "Loading Custom Columns from XML");
			try
			{
				CreateBSIColumns().LoadFromXml(pHeader);
			}
			finally
			{
				pBam.End(DocumentModel);
			}

			// Resyncs only after the batch has ended. If loading throws, the exception propagates
			// and no resync happens.
			ReSyncModel();
		}

		public void SaveToXml(IBatchDataManager pBam, List<ICustomColumn> pModifiedColumns, List<ICustomColumn> pDeletedColumns, string pFilePath)
		{
			// Pending edits are applied through DocumentModel.CustomColumns before writing, so the
			// file reflects them.
			DocumentModel.CustomColumns.UpdateColumns(pBam, pModifiedColumns, pDeletedColumns);

			using (var streamWriter = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(pFilePath).CreateStreamWriter())
			{
				var xmlWriterSettings = new XmlWriterSettings()
				{
					Encoding = System.Text.Encoding.UTF8,
					Indent = true,
					IndentChars = "  ",
				};

				using (var streamXml = XmlWriter.Create(streamWriter, xmlWriterSettings))
				{
					streamXml.WriteStartDocument();
					streamXml.WriteStartElement("MirilixUserDefinedColumns");

					// With no container, the file holds only an empty MirilixUserDefinedColumns
					// root element.
					if (DocumentModel.GetInternalDocument().DocCatalog.BSIColumns != null)
						DocumentModel.GetInternalDocument().DocCatalog.BSIColumns.SaveToXml(streamXml);

					streamXml.WriteEndElement();
					streamXml.WriteEndDocument();

				}
			}
		}

		#region IReadOnly

		public IEnumerator<ICustomColumn> GetEnumerator()
		{
			return CustomColumns.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}



		public event NotifyCollectionChangedEventHandler CollectionChanged;

		#endregion

		#region IReadOnlyList

		/// <summary>
		/// Count and the indexer both go through CustomColumns, so the first access builds the
		/// list.
		/// </summary>
		public int Count => CustomColumns.Count;

		public ICustomColumn this[int index] => CustomColumns[index];

		#endregion
	}
}
