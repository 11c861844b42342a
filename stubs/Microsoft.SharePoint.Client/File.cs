// Stand-in for the SharePoint client object model's File and its versions (Microsoft.SharePoint.Client): the package
// registry reached here does not serve them. Only the members that 100's SharePoint document store calls. A call is
// queued for the context's ExecuteQuery, which refuses; SaveBinaryDirect, which sends at once, refuses too.
using System;
using System.Collections;
using System.Collections.Generic;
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

        /// <summary>The user who last changed the file.</summary>
        public User ModifiedBy { get; internal set; }

        /// <summary>The file's content, filled in when the context's query runs.</summary>
        public ClientResult<Stream> OpenBinaryStream()
        {
            return new ClientResult<Stream>();
        }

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

    /// <summary>The earlier versions of a file (the current one is the file itself), as loaded by the last query.</summary>
    public class FileVersionCollection : ClientObject, IEnumerable<FileVersion>
    {
        private readonly List<FileVersion> _versions = new List<FileVersion>();

        public FileVersionCollection(ClientContext context) : base(context)
        {
        }

        public IEnumerator<FileVersion> GetEnumerator() => _versions.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public void RestoreByLabel(string versionLabel)
        {
        }

        public void DeleteByLabel(string versionLabel)
        {
        }
    }

    public class FileVersion : ClientObject
    {
        public FileVersion(ClientContext context) : base(context)
        {
        }

        /// <summary>The version's label ("2.1").</summary>
        public string VersionLabel { get; internal set; }

        public DateTime Created { get; internal set; }

        public User CreatedBy { get; internal set; }

        public int Size { get; internal set; }

        public string CheckInComment { get; internal set; }

        /// <summary>The version's URL relative to the site ("_vti_history/512/Documents/a.pdf").</summary>
        public string Url { get; internal set; }
    }
}
