/*
 * Contract for a thumbnail grid view model. It is given a document context and reloads pages at a
 * box size. It lays out columns and rows against an IThumbnailView. It also tracks the active
 * thumbnail and selected thumbnails, whose page indices can be queried or rotated.
 */
using System.Collections.Generic;
using Mirilix.Core.Framework.DocumentView;

namespace Mirilix.Core.Application.Thumbnails
{
	public interface IThumbnailViewModel
	{
        int ColumnCount { get; }
        int RowCount { get; }
        IThumbnailModel ActiveTumbnail { get; }
        int Rows { get; }
        List<IThumbnailModel> ThumbnailItems { get; }
        int BoxSize { get; }
        bool MultiSelectMode { get; set; }
        int SelectedThumbnailCount { get; }

        bool SetDocumentContext(IDocumentContextCore pDocumentContext);
        void ReloadPages(int pBoxSize);
        void UpdateLayout(IThumbnailView pThumbnailView);
        void UpdateThumbnails();
        void UpdateColumnsAndRows();
        void SetActivePage(int pIndex);
        /// <summary>
        /// Takes the view, the new box size, and whether page labels are displayed.
        /// </summary>
        void SetBoxSize(IThumbnailView pThumbnailView, int pSize, bool pDisplayLabel);
        void DeselectAll();
        void SelectAllThumbnails();
        List<int> SelectedThumbnailIndices();
        void RotateSelectedPages(float pRotation, int pageIndex);
        List<int> GetActivePageAndSelectedPageIndices();
	}
}
