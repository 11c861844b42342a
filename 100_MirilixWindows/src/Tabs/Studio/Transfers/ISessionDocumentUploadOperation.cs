/*
 * Adds a stream-based upload and a begin step to IUploadOperation, both taking an int CRC and a
 * long size, and exposes the document ID.
 */
using System.IO;

namespace Mirilix.Windows.Tabs.Studio.Transfers
{
  public interface ISessionDocumentUploadOperation : IUploadOperation
  {
    int DocumentID { get; }
    bool Upload(Stream pFileStream, int crc, long size);
    bool BeginUpload(int crc, long size);
  }
}
