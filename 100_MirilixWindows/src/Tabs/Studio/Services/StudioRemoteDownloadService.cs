/*
 * Provides download operations and local checks for four kinds of session content: documents,
 * markups, markup resources and views. Each Download overload builds the matching operation from
 * the session and the web service. Verify checks the file at the path given by GetDownloadPathFor:
 * that it exists, that its length matches, and, for every kind except views, that its CRC matches.
 * All files for a session share one temp folder named by its session ID, which the path methods
 * create on demand, and each kind has its own naming pattern and extension.
 */
using System.IO;
using System.ServiceModel;
using DradeZa;
using DradeZa.Remote;
using ICSharpCode.SharpZipLib.Zip;
using Mirilix.Windows.Tabs.Studio.Models.Abstractions;
using Mirilix.Windows.Tabs.Studio.Services.Abstractions;
using Mirilix.Core.Utilities.IO;
using Mirilix.Windows.Tabs.Studio.Transfers;

namespace Mirilix.Windows.Tabs.Studio.Services
{
	public class StudioRemoteDownloadService : IStudioRemoteDownloadService, Sessions.Services.IStudioRemoteDownloadService
	{
		private readonly ISession m_oSession;
		private readonly IStudioWebService m_oWebService;

		public StudioRemoteDownloadService(ISession pSession, IStudioWebService pStudioWebService)
		{
			m_oSession = pSession;
			m_oWebService = pStudioWebService;
		}

		/// <summary>
		/// The storage location picks the operation; any other location leaves the result null, so
		/// callers have to handle a null operation.
		/// </summary>
		public IDownloadOperation Download(StudioRemoteDocument target)
		{
			IDownloadOperation _download = null;

			// Use either database storage or Amazon S3 storage
			if (m_oSession.StorageLocation == StorageLocationType.AmazonS3Cloud)
			{
				_download = new AmazonS3SessionFileDownloadOperation(
					m_oWebService,
					m_oSession.SessionID,
					target.DocumentID,
					target.CRC,
					86400,
					target.Size // This is the approximate size before we know the actual document size
				);
			}
			else if (m_oSession.StorageLocation == StorageLocationType.StudioServerDB)
			{
				_download = new StudioDBSessionFileDownloadOperation(target, m_oWebService, m_oSession);
			}

			return _download;
		}

		public IDownloadOperation Download(DradeZa.Remote.StudioRemoteMarkup target)
		{
			return new SessionMarkupDownloadOperation(m_oWebService, m_oSession, target);
		}

		public IDownloadOperation Download(DradeZa.Remote.StudioRemoteMarkupResource target)
		{
			return new SessionMarkupResourceDownloadOperation(m_oWebService, m_oSession, target);
		}

		public IDownloadOperation Download(DradeZa.Remote.StudioRemoteView target)
		{
			return new SessionViewDownloadOperation(m_oWebService, m_oSession, target);
		}

		/// <summary>
		/// The checks run from cheapest to costliest: existence, then length, then a full CRC pass.
		/// The document CRC is checked through a TempFileStream opened with deletion disabled, so
		/// verifying never removes the file.
		/// </summary>
		public bool Verify(StudioRemoteDocument target)
		{
			string strLocalPath = GetDownloadPathFor(target);

			if (!File.Exists(strLocalPath))
			{
				return false;
			}

			FileInfo _file = new FileInfo(strLocalPath);
			if (_file.Length != target.Size)
			{
				return false;
			}

			//Check the hashes
			using (var stream = new TempFileStream(strLocalPath, target.CRC, allowDelete: false, allowWrite: true))
			{
				return stream.CheckCRC();
			}
		}

		/// <summary>
		/// Markups compare a CRC32 over the whole file, as an int, with the expected value.
		/// </summary>
		public bool Verify(StudioRemoteMarkup target)
		{
			string strLocalPath = GetDownloadPathFor(target);

			if (!File.Exists(strLocalPath))
			{
				return false;
			}

			FileInfo _file = new FileInfo(strLocalPath);
			if (_file.Length != target.Size)
			{
				return false;
			}

			//Check the hashes
			int crc = CRC32.CalculateCRC(strLocalPath);
			return crc == target.CRC;
		}

		public bool Verify(DradeZa.Remote.StudioRemoteMarkupResource target)
		{
			string strLocalPath = GetDownloadPathFor(target);

			if (!File.Exists(strLocalPath))
			{
				return false;
			}

			FileInfo _file = new FileInfo(strLocalPath);
			if (_file.Length != target.Size)
			{
				return false;
			}

			//Check the hashes
			int crc = CRC32.CalculateCRC(strLocalPath);
			return crc == target.CRC;
		}


		/// <summary>
		/// Views are checked only for existence and length; no hash is compared.
		/// </summary>
		public bool Verify(DradeZa.Remote.StudioRemoteView target)
		{
			string strLocalPath = GetDownloadPathFor(target);

			if (!File.Exists(strLocalPath))
			{
				return false;
			}

			FileInfo _file = new FileInfo(strLocalPath);
			if (_file.Length != target.Size)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// The document keeps its own name with the extension swapped, so plan.pdf is stored as
		/// plan.btf in the session folder. Two documents with the same file name in one session map
		/// to the same path.
		/// </summary>
		public string GetDownloadPathFor(StudioRemoteDocument target)
		{
			string tempFolderPath = Path.Combine(
				Path.GetTempPath(),
				"Mirilix Software",
				"Revu",
				"Studio",
				m_oSession.SessionID
			);

			// Creating the folder here means any caller that asks for a path can write to it at
			// once; CreateDirectory also creates missing parent folders.
			if (!Directory.Exists(tempFolderPath))
			{
				Directory.CreateDirectory(tempFolderPath);
			}

			string fileName = Path.ChangeExtension(target.FileName, ".btf");
			return Path.Combine(tempFolderPath, fileName);
		}

		public string GetDownloadPathFor(DradeZa.Remote.StudioRemoteMarkup target)
		{
			string tempFolderPath = Path.Combine(
				Path.GetTempPath(),
				"Mirilix Software",
				"Revu",
				"Studio",
				m_oSession.SessionID
			);

			if (!Directory.Exists(tempFolderPath))
			{
				Directory.CreateDirectory(tempFolderPath);
			}

			// A markup's file name is built from its user and markup IDs: user 5 and markup 12
			// give 5.12.btm.
			string fileName = string.Format("{0}.{1}.btm", target.UserID, target.MarkupID);
			return Path.Combine(tempFolderPath, fileName);
		}
		public string GetDownloadPathFor(StudioRemoteMarkupResource target)
		{
			string tempFolderPath = Path.Combine(
				Path.GetTempPath(),
				"Mirilix Software",
				"Revu",
				"Studio",
				m_oSession.SessionID
			);

			if (!Directory.Exists(tempFolderPath))
			{
				Directory.CreateDirectory(tempFolderPath);
			}

			// A resource's file name adds the resource ID: user 5, markup 12 and resource 3 give
			// 5.12.3.btr.
			string fileName = string.Format("{0}.{1}.{2}.btr", target.UserID, target.MarkupID, target.ResourceID);
			return Path.Combine(tempFolderPath, fileName);
		}

		public string GetDownloadPathFor(DradeZa.Remote.StudioRemoteView target)
		{
			string tempFolderPath = Path.Combine(
				Path.GetTempPath(),
				"Mirilix Software",
				"Revu",
				"Studio",
				m_oSession.SessionID
			);

			if (!Directory.Exists(tempFolderPath))
			{
				Directory.CreateDirectory(tempFolderPath);
			}

			// A view's file name is its view ID alone, so view 9 is stored as 9.btv.
			string strViewFile = string.Format("{0}.btv",
				target.ViewID);

			return Path.Combine(tempFolderPath, strViewFile);
		}
	}
}
