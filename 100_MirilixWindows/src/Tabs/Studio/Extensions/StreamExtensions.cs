/*
 * Copies a whole stream into a new byte array, starting from its beginning regardless of its
 * current position.
 */
using System.IO;

namespace Mirilix.Windows.Tabs.Studio.Extensions
{
    public static class StreamExtensions
    {
        public static byte[] ToByteBlob(this Stream pStream)
        {
            // Rewinding needs a seekable stream; a non-seekable one throws NotSupportedException
            // here. Afterwards pStream is left at its end.
            pStream.Seek(0, SeekOrigin.Begin);
            var stream = new MemoryStream();
            pStream.CopyTo(stream);
            return stream.ToArray();
        }
    }
}
