using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace Mirilix.Studio.Client.SDK.Providers
{
    /// <summary>
    /// HTTP content that reports the running byte total as the stream is uploaded.
    /// </summary>
    public class ProgressStreamContent : StreamContent
    {
        /// <summary>
        /// The same default buffer size that Stream.CopyTo uses.
        /// </summary>
        private const int _DefaultCopyBufferSize = 81920;
        private readonly Stream _content;
        private readonly int _bufferSize;
        private readonly IProgress<int> _progress;

        /// <exception cref="ArgumentNullException">
        /// content is <see langword="null"/>
        /// or
        /// progress is <see langword="null"/>
        /// </exception>
        /// <exception cref="InvalidArgumentException">
        /// content does not support seeking.
        /// </exception>
        public ProgressStreamContent(Stream content, IProgress<int> progress) : base(content)
        {
            // Called after the base constructor, which throws on a null stream, so content is not
            // null here.
            if (!content.CanSeek)
            {
                throw new InvalidArgumentException("content must support seeking.");
            }

            _content = content;
            _bufferSize = _DefaultCopyBufferSize;
            _progress = progress ?? throw new ArgumentNullException(nameof(progress));
        }

        /// <exception cref="ArgumentNullException">
        /// content is <see langword="null"/>
        /// or
        /// progress is <see langword="null"/>
        /// </exception>
        /// <exception cref="ArgumentOutOfRangeException">
        /// bufferSize is less than or equal to zero
        /// </exception>
        /// <exception cref="InvalidArgumentException">
        /// content does not support seeking.
        /// </exception>
        public ProgressStreamContent(Stream content, int bufferSize, IProgress<int> progress) : base(content, bufferSize)
        {
            if (!content.CanSeek)
            {
                throw new InvalidArgumentException("content must support seeking.");
            }

            _content = content;
            _bufferSize = bufferSize;
            _progress = progress ?? throw new ArgumentNullException(nameof(progress));
        }

        protected override async Task SerializeToStreamAsync(Stream stream, TransportContext context)
        {
            // A new buffer is allocated for each serialization.
            var buffer = new byte[_bufferSize];
            var sent = 0;
            
            int read;
            // Reads from the current position without rewinding, so a second serialization of a
            // stream already at its end reports nothing.
            while ((read = await _content.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) != 0)
            {
                await stream.WriteAsync(buffer, 0, read).ConfigureAwait(false);

                // An int total overflows for uploads larger than 2 GB.
                sent += read;

                // Reports the cumulative count, not the size of each chunk. For example, 81920 and
                // then 163840.
                _progress.Report(sent);
            }
        }
    }
}
