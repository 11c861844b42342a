/*
 * Exposes a PDF document's author, creation date, modification date and file size as properties
 * with change notification, read from the underlying document on each access.
 * OnSourcePropertyChanged maps the source's property names to these properties, and OnDocSaved
 * re-announces the values that saving can change.
 */
using System;
using Mirilix.Core.Utilities.Collections;
using DradeZa;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;

namespace Mirilix.Revu.Model.PDF.Core.DocumentModels
{
	public class PDFDocumentInfoModel : BasePDFModel, IDocumentInfoModel
	{
		internal IDocumentModel DocumentModel { get; }

		public PDFDocumentInfoModel(IDocumentModel pDocumentModel)
		{
			DocumentModel = pDocumentModel;
		}

		private Document Document => (DocumentModel as PDFDocumentModel).GetInternalDocument();

		public string Key => ((IKeyed) DocumentModel.DocumentInfo).Key;

		internal void OnSourcePropertyChanged(string propertyName)
		{
			switch (propertyName)
			{
				// A null name means every property changed, so a notification without a name is
				// raised; names not listed here are ignored.
				case null:
					NotifyPropertyChanged();
					break;
				case nameof(Author):
					NotifyPropertyChanged(nameof(Author));
					break;
				case "CreationDate":
					NotifyPropertyChanged(nameof(Created));
					break;
				case "ModDate":
					NotifyPropertyChanged(nameof(LastModified));
					break;
			}
		}

		internal void OnDocSaved()
		{
			NotifyPropertyChanged(nameof(FileSize));
			NotifyPropertyChanged(nameof(Created));
			NotifyPropertyChanged(nameof(LastModified));
		}

		public DateTimeOffset? Created
		{
			get
			{
				// Returns null when the document, its info or the formatted date is missing, or
				// when the text does not parse.
				if (!DateTimeOffset.TryParse(Document?.DocumentInfo?.FormattedCreationDate, out var result))
					return null;

				return result;
			}
		}

		public DateTimeOffset? LastModified
		{
			get
			{
				if (!DateTimeOffset.TryParse(Document?.DocumentInfo?.FormattedModDate, out var result))
					return null;

				return result;
			}
		}

		/// <summary>
		/// Returns 0 when there is no document or file source.
		/// </summary>
		public long FileSize => Document?.FileSource?.GetFileSize() ?? 0;
		public string Author
		{
			get { return Document?.DocumentInfo?.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Author); }
			set
			{
				// Writing the value already stored is a no-op and raises no notification.
				if (string.Equals(value, Document.DocumentInfo.GetInfo(DocumentInfo.DocumentInfoStandardEnu.Author))) 
					return;

				// Author notifications are suspended during the write and raised once afterwards.
				SuspendPropertyChanged(nameof(Author));
				Document.DocumentInfo.SetInfo(DocumentInfo.DocumentInfoStandardEnu.Author, value);
				ResumePropertyChanged(nameof(Author));
				NotifyPropertyChanged(nameof(Author));
			}
		}
	}
}
