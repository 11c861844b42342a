/*
 * Uploads local drawing files to a project as one batch of multipart transfers. UploadFiles runs
 * the work on the thread pool, and UploadFilesCore gets a batch id, uploads the files one after
 * another and then closes the batch with the upload guids it started. UploadFile starts a
 * multipart upload for each file, sends 10 MiB parts to the returned URLs through
 * UploadStreamInParts and UploadStream, and completes the upload with the parts' ETags. On failure
 * the file's upload is aborted and the batch is closed with every started guid listed as deleted.
 */
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Studio.Log;
using Mirilix.Studio.Services;
using Mirilix.Studio.Services.Extensions;
using Mirilix.Studio.Services.FilingCabinet;
using Mirilix.Studio.Services.FilingCabinet.DtoModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Drawings
{
	public class DrawingUploader : IDrawingUploader
	{
		/// <summary>
		/// Every argument is required, and any null throws ArgumentNullException before a field is
		/// set.
		/// </summary>
		public DrawingUploader(string shortProjectId, IServicesClientFactory servicesClientFactory,
			IHttpClientFactory httpClientFactory, IFileSourceFactory fileSourceFactory,
			IStudioLogger logger, Func<Task<string>> getUserIdentifier)
		{
			if (shortProjectId == null)
				throw new ArgumentNullException(nameof(shortProjectId));
			if (servicesClientFactory == null)
				throw new ArgumentNullException(nameof(servicesClientFactory));
			if (httpClientFactory == null)
				throw new ArgumentNullException(nameof(httpClientFactory));
			if (fileSourceFactory == null)
				throw new ArgumentNullException(nameof(fileSourceFactory));
			if (logger == null)
				throw new ArgumentNullException(nameof(logger));
			if (getUserIdentifier == null)
				throw new ArgumentNullException(nameof(getUserIdentifier));

			_shortProjectId = shortProjectId;
			_servicesClientFactory = servicesClientFactory;
			_httpClientFactory = httpClientFactory;
			_fileSourceFactory = fileSourceFactory;
			_logger = logger;
			_getUserIdentifier = getUserIdentifier;
		}

		/// <summary>
		/// Cancellation is rethrown without logging, and other errors are logged with the paths and
		/// then rethrown. Passing the token to Task.Run means a token that is already cancelled
		/// stops the work before it starts.
		/// </summary>
		public Task UploadFiles(string[] paths, IProgress<DrawingUploadEventArgs> progress, CancellationToken cancellationToken)
		{
			return Task.Run(async () =>
			{
				try
				{
					await UploadFilesCore(paths, progress, cancellationToken);
				}
				catch (OperationCanceledException)
				{
					throw;
				}
				catch (Exception ex)
				{
					_logger.Debug("Error uploading paths: " + string.Join(", ", paths));
					_logger.Debug(ex.ToString());
					throw;
				}
			}, cancellationToken);
		}

		async Task UploadFilesCore(string[] paths, IProgress<DrawingUploadEventArgs> progress, CancellationToken cancellationToken)
		{
			var client = _servicesClientFactory.CreateDrawingsUpload(null);

			if (client == null)
				throw new InvalidOperationException("client unavailable");

			// The batch id is fetched before the try block, so if this call fails no completion
			// request is posted.
			var batchId = await client.GetBatchId(_shortProjectId);

			// UploadFile adds each file's guid right after initiation, so a file that fails
			// partway is still listed as deleted when the batch is cancelled.
			var initatedGuids = new List<String>();

			try
			{
				// ToArray creates the sources once, so the size total and the loop use the same
				// objects.
				var fileSources = paths
					.Select(p => _fileSourceFactory.Create(p, false))
					.ToArray();

				long sent = 0;
				// Total bytes across all files give the progress denominator; for files of 15 MiB
				// and 5 MiB the size is 20 MiB.
				long size = fileSources.Sum(fs => fs.GetFileSize());

				for (int i = 0; i < fileSources.Length; i++)
				{
					IFileSource fs = fileSources[i];
					int index = i;
					// Copying into locals makes each progress closure keep this iteration's file
					// index and byte offset, not later values. While the second file uploads,
					// progress reports 15 MiB plus its own bytes.
					long s = sent;
					IProgress<int> fileProgress = new Progress<int>(b =>
					{
						progress.Report(new DrawingUploadEventArgs(s + b, size, index, fileSources.Length));
					});
					await UploadFile(batchId, fs, initatedGuids, fileProgress, cancellationToken);
					sent += fs.GetFileSize();
				}

				// On success every started guid is reported as uploaded and none as deleted.
				var response = await client.PostUploadsComplete(_shortProjectId,
					new UploadsCompleteRequestDto() { BatchId = batchId, UploadedFiles = initatedGuids.ToArray(), DeletedFiles = new string[0] });
			}
			catch (Exception ex)
			{
				// This handler also catches cancellation: it closes the batch with all started
				// guids as deleted, then rethrows.
				_logger.Debug("Cancelling upload batch: " + batchId);
				_logger.Debug(ex.ToString());
				var response = await client.PostUploadsComplete(_shortProjectId,
					new UploadsCompleteRequestDto() { BatchId = batchId, UploadedFiles = new string[0], DeletedFiles = initatedGuids.ToArray() });
				throw;
			}
		}

		async Task UploadFile(string batchId, IFileSource fileSource, List<string> uploadGuids, IProgress<int> progress, CancellationToken cancellationToken)
		{
			var client = _servicesClientFactory.CreateDrawingsUpload(null);

			if (client == null)
				throw new InvalidOperationException("client unavailable");

			string fileName = fileSource.GetFileName();
			string escapedFileName = Uri.EscapeUriString(fileName);

			long fileLength = fileSource.GetFileSize();
			// Zero or negative sizes are rejected before any upload is started.
			if (fileLength <= 0)
				throw new InvalidOperationException("cannot upload empty file");

			// Ceiling division gives the part count: a 25 MiB file gives (25 + 10 - 1) / 10 = 3
			// parts.
			long parts = (fileLength + _partSize - 1) / _partSize;

			var request = new InitiateMultipartUploadFileRequestDto
			{
				Name = escapedFileName,
				BatchId = batchId,
				PartsCount = (int)parts,
				UploadUserIdentifier = await _getUserIdentifier()
			};

			// The response supplies the upload guid, the upload id and one URL per part.
			var initatedUpload = await client.PostInitiateMultipartUploadFile(_shortProjectId, request);

			uploadGuids.Add(initatedUpload.UploadGuid);

			try
			{
				IReadOnlyList<string> etags = null;
				// The file is opened for reading with read sharing and is disposed before the
				// completion request is sent.
				using (var fileStream = fileSource.OpenFile(BBFileMode.Open, BBFileAccess.Read, BBFileShare.Read))
				{
					etags = await UploadStreamInParts(initatedUpload.UploadPartUrls, fileStream, progress, cancellationToken);
				}
				// Part numbers start at 1 and follow the order of the ETags, so the third ETag
				// gets PartNumber 3.
				var completeSucceeded = await client.PostCompleteMultipartUpload(_shortProjectId,
					new CompleteMultipartUploadRequestDto()
					{
						FileGuid = initatedUpload.UploadGuid,
						UploadId = initatedUpload.UploadId,
						PartsEtagList = etags.Select((s, i) => new PartsEtag() { ETag = s, PartNumber = i + 1 }).ToArray()
					});

				// A false result is treated as a failure, so the abort path below runs.
				if (!completeSucceeded)
					throw new InvalidOperationException("complete multipart upload failed");
			}
			catch (Exception ex)
			{
				_logger.Debug("Cancelling multipart upload: " + fileName);
				_logger.Debug(ex.ToString());
				// After aborting, the exception is rethrown so the batch handler in
				// UploadFilesCore also cancels the batch.
				await client.GetAbortMultipartUpload(_shortProjectId, initatedUpload.UploadGuid, initatedUpload.UploadId);
				throw;
			}
		}

		/// <summary>
		/// Sends one part per URL, so the number of URLs decides how many reads happen; it returns
		/// the ETags in part order.
		/// </summary>
		async Task<IReadOnlyList<string>> UploadStreamInParts(IReadOnlyList<string> urls, Stream stream, IProgress<int> progress, CancellationToken cancellationToken)
		{
			var client = _httpClientFactory.Create();

			var etags = new List<string>(urls.Count);
			// One buffer is reused for every part; this works because each part is fully awaited
			// before the next read overwrites it.
			byte[] buffer = new byte[_partSize];
			int sent = 0;

			foreach (var url in urls)
			{
				int read = 0;
				int n;
				// ReadAsync can return fewer bytes than asked, so reading repeats until the buffer
				// is full or the stream ends; the last part of a 25 MiB file holds 5 MiB.
				while (read < buffer.Length && (n = await stream.ReadAsync(buffer, read, buffer.Length - read, cancellationToken)) > 0)
					read += n;
				int s = sent;
				IProgress<int> lognProgress = new Progress<int>(b =>
				{
					progress.Report(s + b);
				});
				// The memory stream covers only the bytes read, not the whole buffer.
				using (var ms = new MemoryStream(buffer, 0, read))
				{
					etags.Add(await UploadStream(client, url, ms, lognProgress, cancellationToken));
				}
				sent += read;
			}
			return etags;
		}

		/// <summary>
		/// Sends one part with a PUT that reports progress, throws on a non-success status, and
		/// returns the response ETag with its quote marks removed, so "abc" in quotes becomes abc.
		/// </summary>
		async Task<string> UploadStream(System.Net.Http.HttpClient client, string url, Stream stream, IProgress<int> progress, System.Threading.CancellationToken cancellationToken)
		{
			using (var content = new Providers.ProgressStreamContent(stream, progress))
			using (var response = await client.PutAsync(url, content, cancellationToken))
			{
				response.ThrowOnNonSuccessCode();

				return response.Headers.ETag.Tag.Replace("\"", string.Empty);
			}
		}

		/// <summary>
		/// 10 MiB (10,485,760 bytes) sets both the part size for counting parts and the size of the
		/// read buffer.
		/// </summary>
		private const long _partSize = 10 * 1024 * 1024;

		private readonly string _shortProjectId;
		private readonly IServicesClientFactory _servicesClientFactory;
		private readonly IHttpClientFactory _httpClientFactory;
		private readonly IFileSourceFactory _fileSourceFactory;
		private readonly IStudioLogger _logger;
		private readonly Func<Task<string>> _getUserIdentifier;
	}
}
