/*
 * Holds the request for starting a chunked upload and the metadata shape kept for it. The finalize
 * operation reads UploadFileStartXml back, using its numeric SessionID and UserID.
 */
using System;
using System.Xml.Serialization;
using System.Data.Entity;
using Mirilix.Studio.Data.Core;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;

namespace Mirilix.Studio.Data
{
	public class UploadFileStartRequest
	{
		public string UserToken { get; set; }
		public string PublicSessionID { get; set; }
		public string FileName { get; set; }
		public string Source { get; set; }
		public int Size { get; set; }
		public string CRC { get; set; }
		public DateTime Created { get; set; }
	}

	/// <summary>
	/// Marked Serializable so the metadata can be stored with the transfer and read back by
	/// GetMetadata.
	/// </summary>
	[Serializable]
	public class UploadFileStartXml
	{
		public int SessionID { get; set; }
		public string FileName { get; set; }
		public int Size { get; set; }
		public string CRC { get; set; }
		public DateTime Created { get; set; }
		public string Source { get; set; }
		public int UserID { get; set; }
	}
}
