// Stand-in for the SharePoint client object model's File and its versions (Microsoft.SharePoint.Client): the package
// registry reached here does not serve them. Only the members that 100's SharePoint document store calls. A call is
// queued for the context's ExecuteQuery, which refuses; SaveBinaryDirect, which sends at once, refuses too.
using System;
using System.IO;

namespace Microsoft.SharePoint.Client
{
    public class File : ClientObject
    {
        public File(ClientContext context, string url) : base(context)
        {
            Url = url;
            Versions = new FileVersionCollection(context);
        }

        public string Url { get; }

        public bool Exists { get; internal set; }

        public CheckOutType CheckOutType { get; internal set; }

        public string CheckInComment { get; internal set; }

        public string UIVersionLabel { get; internal set; }

        public DateTime TimeLastModified { get; internal set; }

        public long Length { get; internal set; }

        public FileVersionCollection Versions { get; }

        public void CheckOut()
        {
        }

        public void CheckIn(string comment, CheckinType checkInType)
        {
        }

        public void UndoCheckOut()
        {
        }

        public void SaveBinary(FileSaveBinaryInformation parameters)
        {
            if (parameters == null)
                throw new ArgumentNullException(nameof(parameters));
        }

        /// <summary>Starts a chunked upload; the result is the offset that the next slice starts at.</summary>
        public ClientResult<long> StartUpload(Guid uploadId, Stream stream)
        {
            return new ClientResult<long>();
        }

        public ClientResult<long> ContinueUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            return new ClientResult<long>();
        }

        public File FinishUpload(Guid uploadId, long fileOffset, Stream stream)
        {
            return this;
        }

        /// <summary>Writes a file at once, outside the query queue. Nothing is sent here: it refuses as ExecuteQuery does.</summary>
        public static void SaveBinaryDirect(ClientContext context, string serverRelativeUrl, Stream stream, bool overwriteIfExists)
        {
            if (context == null)
                throw new ArgumentNullException(nameof(context));
            throw new ClientRequestException("The SharePoint client runtime is not available; " + serverRelativeUrl + " was not sent to " + context.Url + ".");
        }
    }

    public enum CheckOutType
    {
        None = 2
    }

    public enum CheckinType
    {
        MinorCheckIn = 0
    }

    public class FileSaveBinaryInformation
    {
        public Stream ContentStream { get; set; }
    }

    public class FileVersionCollection : ClientObject
    {
        public FileVersionCollection(ClientContext context) : base(context)
        {
        }

        public void RestoreByLabel(string versionLabel)
        {
        }

        public void DeleteByLabel(string versionLabel)
        {
        }
    }
}
