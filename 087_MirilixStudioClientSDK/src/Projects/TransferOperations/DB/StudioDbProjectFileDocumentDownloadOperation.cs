namespace Mirilix.Studio.Client.SDK.Projects.TransferOperations.DB
{
	using System;
	using System.IO;
	using System.Threading;
	using System.Threading.Tasks;
	using Mirilix.Studio.API.Client.Model;

	/// <summary>
	/// an on prem SQL backed Study Project file document download operation
	/// </summary>
	/// <seealso cref="Mirilix.Studio.Client.SDK.Projects.TransferOperations.IDownloadOperation" />
	public class StudioDbProjectFileDocumentDownloadOperation : IDownloadOperation
	{
		/// <summary>
		/// Raised when download progress updated
		/// </summary>
		public event EventHandler<TransferEventArgs> DownloadProgressEvent;

		/// <summary>
		/// Gets the cancel token.
		/// </summary>
		public CancellationToken CancelToken { get; set; }

		/// <summary>
		/// Gets the download file buffer size in bytes
		/// </summary>
		protected int BufferSize = 8 * 1024;

		/// <summary>
		/// Method to use to get the input stream for the download
		/// </summary>
		private readonly Func<Task<Stream>> GetData;

		/// <summary>
		/// The size of the download in bytes
		/// </summary>
		private readonly long FileSize;

		/// <summary>
		/// The time out for the operation
		/// </summary>
		private readonly TimeSpan Timeout;

		/// <summary>
		/// Initializes a new instance of the <see cref="StudioDbProjectFileDocumentDownloadOperation"/> class.
		/// </summary>
		/// <param name="GetData"> The method to use to get the data stream for the download operation</param>
		/// <param name="fileSize">The size of the download </param>
		/// <param name="cancellationToken">The cancellation token </param>
		/// <param name="timeout">The timeout for the operation</param>
		/// <param name="DownloadProgressEvent">The download progress event</param>
		public StudioDbProjectFileDocumentDownloadOperation(
			Func<Task<Stream>> GetData, long fileSize, CancellationToken cancellationToken, TimeSpan timeout,
			EventHandler<TransferEventArgs> DownloadProgressEvent)
		{
			if (GetData == null)
			{
				throw new ArgumentNullException(nameof(GetData));
			}

			this.GetData = GetData;
			this.FileSize = fileSize;
			this.CancelToken = cancellationToken;
			this.Timeout = timeout;
			// Assigning the event field directly makes this handler the only subscriber. A null
			// handler leaves the event with none.
			this.DownloadProgressEvent = DownloadProgressEvent;
		}

		/// <summary>
		/// Performs Download operation and returns result
		/// </summary>
		/// <param name="outputStream">The output stream to receive the downloaded data.</param>
		/// <returns>True if the download completes sucessfully</returns>
		public async Task<bool> Download(Stream outputStream)
		{
			// A cancelled token makes the method return false without throwing, and in that case
			// outputStream is not checked.
			if (this.CancelToken.IsCancellationRequested)
			{
				return false;
			}

			if (outputStream == null)
			{
				throw new ArgumentNullException(nameof(outputStream));
			}

			// The stream from GetData is disposed here, including on an early return.
			using (var data = await this.GetData())
			{
				if (data.CanTimeout)
				{
					data.ReadTimeout = (int)Math.Min(this.Timeout.TotalMilliseconds, int.MaxValue);
				}

				var buffer = new byte[this.BufferSize];
				long bytesSoFar = 0;
				int length;
				do
				{
					if (this.CancelToken.IsCancellationRequested)
					{
						return false;
					}

					// Cancellation is checked only between reads. A cancelled transfer returns
					// false, and outputStream keeps the bytes written so far.
					length = data.Read(buffer, 0, buffer.Length);
					// The last pass reads 0 bytes and writes nothing, but it still raises a
					// progress event with length 0 before the loop ends.
					outputStream.Write(buffer, 0, length);
					bytesSoFar += length;
					if (this.DownloadProgressEvent != null)
					{
						// Math.Max keeps the total from falling below the bytes received. With
						// FileSize 0 and 8192 bytes read, the event reports 8192 of 8192.
						this.DownloadProgressEvent(this,
							new TransferEventArgs(length, bytesSoFar, Math.Max(this.FileSize, bytesSoFar)));
					}
				} while (length > 0);
			}

			return true;
		}
	}
}
