// Stand-in for the office suite's Outlook API (Microsoft.Office.Interop.Outlook): a mail item, its attachments
// and a folder's items. Only the members the project's add-ins read, with the API's enum values.
using System;
using System.Collections;

namespace Microsoft.Office.Interop.Outlook
{
	public enum OlBodyFormat
	{
		olFormatUnspecified = 0,
		olFormatPlain = 1,
		olFormatHTML = 2,
		olFormatRichText = 3
	}

	public enum OlAttachmentType
	{
		olByValue = 1,
		olByReference = 4,
		olEmbeddeditem = 5,
		olOLE = 6
	}

	public enum OlSaveAsType
	{
		olTXT = 0,
		olRTF = 1,
		olMSG = 3,
		olDoc = 4,
		olHTML = 5
	}

	public interface MailItem
	{
		string Subject { get; }
		string SenderName { get; }
		string To { get; }
		int Size { get; }
		DateTime SentOn { get; }
		DateTime ReceivedTime { get; }
		OlBodyFormat BodyFormat { get; set; }
		Attachments Attachments { get; }
		object Parent { get; }
		void SaveAs(string Path, object Type);
	}

	public interface Attachments : IEnumerable
	{
		int Count { get; }
	}

	public interface Attachment
	{
		string FileName { get; }
		OlAttachmentType Type { get; }
		void SaveAsFile(string Path);
	}

	public interface Items : IEnumerable
	{
		int Count { get; }
	}
}
