/*
 * Adds a two-step upload to IUploadOperation: BeginUpload with the CRC and size, then Upload with
 * the stream, after which DocumentID is read.
 */
using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Remote;
using System.IO;
using System.Threading;

namespace Mirilix.Studio.Client
{
    public interface ISessionDocumentUploadOperation : IUploadOperation
    {
        int DocumentID { get; }
        bool Upload(Stream pFileStream, int crc, long size, CancellationToken cancelToken);
        bool BeginUpload(int crc, long size);
    }
}
