namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations.FileSystem
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Threading.Tasks;

	/// <summary>
	/// Class used to perform operations against the local file system
	/// </summary>
	public class FileSystemOperations : IFileSystemOperations
	{
		/// <summary>
		/// Buffer size in bytes that CopyToAsync uses when filling the temp file.
		/// </summary>
		private const int BufferSize = 4096;

		/// <summary>
		/// Copies an input stream to a temporary file and returns the path to the file.
		/// </summary>
		/// <param name="inputStream">The input stream to copy.</param>
		/// <param name="cancelToken">Set to cancel the operation.</param>
		/// <returns>The full path of temp file.</returns>
		public async Task<string> CopyToTemp(Stream inputStream, CancellationToken cancelToken)
		{
			if (inputStream == null)
			{
				throw new ArgumentNullException(nameof(inputStream));
			}

			if (!inputStream.CanRead)
			{
				throw new ArgumentException(@"inputStream must support read operations.", nameof(inputStream));
			}

			// GetTempFileName creates an empty file with a unique name, so OpenOrCreate below
			// opens that file instead of making a new one.
			var tempPath = Path.GetTempFileName();

			// Disposing the buffered wrapper also disposes inputStream, so the caller's stream is
			// closed when this method returns or throws.
			try
			{
				using (var tempStream = File.Open(
					tempPath,
					FileMode.OpenOrCreate,
					FileAccess.Write,
					FileShare.Write))
				using (var bufferedTemp = new BufferedStream(tempStream))
				using (var bufferedInput = new BufferedStream(inputStream))
				{
					// Cancellation surfaces as an OperationCanceledException, and no path is returned.
					await bufferedInput.CopyToAsync(bufferedTemp, BufferSize, cancelToken).ConfigureAwait(false);
				}
			}
			catch
			{
				File.Delete(tempPath);
				throw;
			}

			return tempPath;
		}

		/// <summary>
		/// Copies the file to a new path in a robust and atomic manner.
		/// </summary>
		/// <param name="inputFilePath">Path of the source file.</param>
		/// <param name="outputFilePath">Output path.</param>
		/// <param name="cancelToken">Cancellation token</param>
		/// <returns>A task representing the asynchronous operation.</returns>
		public async Task Copy(string inputFilePath, string outputFilePath, CancellationToken cancelToken)
		{
			if (string.IsNullOrWhiteSpace(inputFilePath))
			{
				throw new ArgumentNullException(nameof(inputFilePath));
			}

			if (string.IsNullOrWhiteSpace(outputFilePath))
			{
				throw new ArgumentNullException(nameof(outputFilePath));
			}

			// fs needs no using of its own, because CopyToTemp disposes it through its
			// BufferedStream wrapper. FileShare.Read lets other readers keep the source open.
			var fs = new FileStream(inputFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);
			var inputStream = await this.CopyToTemp(fs, cancelToken).ConfigureAwait(false);
			// The data is written in full to a temp file first, and the destination is created by
			// the move. File.Move throws IOException if outputFilePath already exists.
			try
			{
				File.Move(inputStream, outputFilePath);
			}
			catch
			{
				File.Delete(inputStream);
				throw;
			}
		}

		/// <summary>
		/// Creates a new file and copies the input stream to the file in a local and atomic manner.
		/// </summary>
		/// <param name="newFilePath">The path of the new file.</param>
		/// <param name="inputStream">The input stream to copy.</param>
		/// <param name="cancelToken">Cancellation token</param>
		/// <returns>A task representing the asynchronous operation.</returns>
		public async Task Create(string newFilePath, Stream inputStream, CancellationToken cancelToken)
		{
			if (string.IsNullOrWhiteSpace(newFilePath))
			{
				throw new ArgumentNullException(nameof(newFilePath));
			}

			if (inputStream == null)
			{
				throw new ArgumentNullException(nameof(inputStream));
			}

			// This uses the same temp-file-then-move pattern as Copy. inputStream is closed by
			// CopyToTemp, and the move fails if newFilePath already exists.
			var tempFile = await this.CopyToTemp(inputStream, cancelToken).ConfigureAwait(false);
			try
			{
				File.Move(tempFile, newFilePath);
			}
			catch
			{
				File.Delete(tempFile);
				throw;
			}
		}

		/// <summary>
		/// Deletes the file if it exists.
		/// </summary>
		/// <param name="inputFilePath">The path of the file to delete.</param>
		/// <param name="cancelToken">Cancellation token</param>
		/// <returns>A task representing the asynchronous operation.</returns>
		public async Task Delete(string inputFilePath, CancellationToken cancelToken)
		{
			// File.Delete does nothing when the file does not exist. The token only stops the task
			// from starting; it cannot interrupt a delete already running.
			if (string.IsNullOrWhiteSpace(inputFilePath))
			{
				throw new ArgumentNullException(nameof(inputFilePath));
			}

			// File.Delete is synchronous, so we need to explictly wrap it in a task run.
			await Task.Run(() => { File.Delete(inputFilePath); }, cancelToken).ConfigureAwait(false);
		}

		/// <summary>
		/// Move the specified file in asynchronous operation.
		/// </summary>
		/// <param name="inputFilePath">The path of the current file on the disk.</param>
		/// <param name="outputFilePath">The new path of the file on the disk.</param>
		/// <returns>A task representing the asynchronous operation.</returns>
		public async Task Move(string inputFilePath, string outputFilePath)
		{
			// This method takes no cancellation token. File.Move throws if the destination exists
			// or the source is missing.
			if (string.IsNullOrWhiteSpace(inputFilePath))
			{
				throw new ArgumentNullException(nameof(inputFilePath));
			}

			if (string.IsNullOrWhiteSpace(outputFilePath))
			{
				throw new ArgumentNullException(nameof(outputFilePath));
			}

			// File.Move is synchronous, so we need to explictly wrap it in a task run.
			await Task.Run(() => { File.Move(inputFilePath, outputFilePath); }).ConfigureAwait(false);
		}
	}
}
