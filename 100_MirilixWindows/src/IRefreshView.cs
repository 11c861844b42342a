using System.Collections.Generic;
using Mirilix.Revu.Model.Core.Interfaces.DocumentModels;
using Mirilix.Windows.View;
using RefreshFlags = Mirilix.Core.Utilities.GraphicsUtil.RefreshFlags;

namespace Mirilix.Windows
{
	/// <summary>
	/// Redraws the document views after a document, a context or its markups changed.
	/// </summary>
	public interface IRefreshView
	{
		void DoViewRefresh(DocumentContext pDocumentContext);

		void DoViewRefresh(DradeZa.Document pDocument);

		void DoViewRefresh(DocumentView pDocumentView);

		void DoViewRefresh(IEnumerable<DradeZa.Document> pDocuments, RefreshFlags flags);

		void DoViewRefresh(IDocumentModel pDocument, RefreshFlags flags);

		void DoViewRefresh(DradeZa.Document pDocument, RefreshFlags flags);

		void RefreshDisplay();
	}
}
