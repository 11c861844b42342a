/*
 * Manages tiles for a PDF: holds the manifest URL, tile path, availability and sizes, reads a
 * manifest from a path, downloads tiles with a progress callback given the PDF size, and deletes
 * tiles by file and folder name or by tiled image path.
 */
using System;
using Mirilix.Studio.API.Client.Model;

namespace Mirilix.Studio.Client.SDK.StudioGo
{
    public interface ITilingService
	{
		bool IsTileRender { get; set; }
		string ManifestURL { get; set; }
		TileRenderStatus TilesAvailable { get; set; }
		long TileSize { get; set; }
		string TilePath { get; set; }
		long SizeOfTilesToBeDownloaded { get; set; }
		void DeleteTiles(string pFileName, string pFolderName);
		IManifestFile DeserializeManifest(string pManifestPath);
		void DeleteTiles(string pTiledImagePath);
		bool DownloadTiles(string pPath, string pTiledImagePath, Action<TransferEventArgs> pCallback, long pPDFFileSize);
		void GetManifest(string pTiledImagePath);
	}
}
