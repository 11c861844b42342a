/*
 * Carries four values fixed at construction: bytes sent out of a size, and a file index out of a
 * file count, for reporting upload progress.
 */
namespace Mirilix.Studio.Client.SDK.Drawings
{
    public class DrawingUploadEventArgs
    {
        public DrawingUploadEventArgs(long sent, long size, int fileIndex, int fileCount)
        {
            Sent = sent;
            Size = size;
            FileIndex = fileIndex;
            FileCount = fileCount;
        }

        public long Sent { get; }

        public long Size { get; }

        public int FileIndex { get; }

        public int FileCount { get; }
    }
}
