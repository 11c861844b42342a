using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Mirilix.Utilities
{
	/// <summary>
	/// One file or folder of an FTP listing as a list view row: name, size, type, date, attributes,
	/// owner and group, read from a Unix ("drwxr-xr-x 1 user group 0 Jan 01 12:00 name") or a
	/// DOS ("01-31-24 10:15AM &lt;DIR&gt; name") listing line.
	/// </summary>
	public class FTPClientItem : ListViewItem
	{
		private static readonly Regex UnixLine = new Regex(
			@"^([\-dlbcps])([rwxsStT\-]{9})\S*\s+\d+\s+(\S+)\s+(\S+)\s+(\d+)\s+(\w{3}\s+\d{1,2}\s+(?:\d{1,2}:\d{2}|\d{4}))\s+(.+)$");
		private static readonly Regex DosLine = new Regex(
			@"^(\d{2}-\d{2}-\d{2,4}\s+\d{1,2}:\d{2}[AP]M)\s+(<DIR>|\d+)\s+(.+)$", RegexOptions.IgnoreCase);

		private readonly FTPClient m_oClient;
		private string m_sName;
		private bool m_bIsDir;
		private long m_nSize;
		private DateTime m_dtStamp;

		public FTPClientItem(FTPClient pClient, string pName, bool pIsDir, long pSize, DateTime pStamp, string pAttributes, string pUser, string pGroup)
			: base(pName)
		{
			m_oClient = pClient;
			m_sName = pName;
			m_bIsDir = pIsDir;
			m_nSize = pSize;
			m_dtStamp = pStamp;
			SubItems.Add(pIsDir ? "" : pSize.ToString("#,0", CultureInfo.CurrentCulture));
			SubItems.Add(pIsDir ? "Folder" : System.IO.Path.GetExtension(pName).TrimStart('.').ToUpper(CultureInfo.CurrentCulture));
			SubItems.Add(pStamp.ToString("g", CultureInfo.CurrentCulture));
			SubItems.Add(pAttributes ?? "");
			SubItems.Add(pUser ?? "");
			SubItems.Add(pGroup ?? "");
		}

		public new string Name
		{
			get { return m_sName; }
		}

		public bool IsDir
		{
			get { return m_bIsDir; }
		}

		public long Size
		{
			get { return m_nSize; }
		}

		public DateTime DTStamp
		{
			get { return m_dtStamp; }
		}

		/// <summary>
		/// Renames the entry on the server. Returns null when it was renamed, otherwise the server's
		/// answer (the reason it refused).
		/// </summary>
		public string Rename(string pNewName)
		{
			try
			{
				m_oClient.Rename(m_sName, pNewName);
				m_sName = pNewName;
				Text = pNewName;
				return null;
			}
			catch (FTPException e)
			{
				return e.Message;
			}
		}

		/// <summary>
		/// Reads listing lines (FTPClient.GetFileItems) into items; a line of neither form is skipped,
		/// and so are the "." and ".." entries.
		/// </summary>
		public static FTPClientItem[] StringsToItems(string[] pLines, FTPClient pClient)
		{
			ArrayList items = new ArrayList();
			foreach (string line in pLines)
			{
				FTPClientItem item = Parse(line, pClient);
				if (item != null && item.Name != "." && item.Name != "..")
					items.Add(item);
			}
			return (FTPClientItem[])items.ToArray(typeof(FTPClientItem));
		}

		private static FTPClientItem Parse(string pLine, FTPClient pClient)
		{
			Match m = UnixLine.Match(pLine);
			if (m.Success)
			{
				string name = m.Groups[7].Value;
				bool isLink = m.Groups[1].Value == "l";
				if (isLink && name.Contains(" -> "))
					name = name.Substring(0, name.IndexOf(" -> ", StringComparison.Ordinal));
				return new FTPClientItem(pClient, name, m.Groups[1].Value == "d", long.Parse(m.Groups[5].Value, CultureInfo.InvariantCulture),
					UnixDate(m.Groups[6].Value), m.Groups[1].Value + m.Groups[2].Value, m.Groups[3].Value, m.Groups[4].Value);
			}
			m = DosLine.Match(pLine);
			if (m.Success)
			{
				bool isDir = string.Equals(m.Groups[2].Value, "<DIR>", StringComparison.OrdinalIgnoreCase);
				DateTime stamp;
				DateTime.TryParseExact(Regex.Replace(m.Groups[1].Value, @"\s+", " "), new string[] { "MM-dd-yy hh:mmtt", "MM-dd-yyyy hh:mmtt", "MM-dd-yy h:mmtt" },
					CultureInfo.InvariantCulture, DateTimeStyles.None, out stamp);
				return new FTPClientItem(pClient, m.Groups[3].Value, isDir, isDir ? 0 : long.Parse(m.Groups[2].Value, CultureInfo.InvariantCulture),
					stamp, isDir ? "d" : "", "", "");
			}
			return null;
		}

		/// <summary>"Jan 31 12:00" (this year, or last year when that lies ahead) or "Jan 31 2023".</summary>
		private static DateTime UnixDate(string pText)
		{
			string[] parts = Regex.Split(pText.Trim(), @"\s+");
			string day = parts[0] + " " + parts[1];
			DateTime stamp;
			if (parts[2].Contains(":"))
			{
				int year = DateTime.Now.Year;
				if (DateTime.TryParseExact(day + " " + year + " " + parts[2], "MMM d yyyy H:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out stamp)
					&& stamp > DateTime.Now.AddDays(1))
					stamp = stamp.AddYears(-1);
				return stamp;
			}
			DateTime.TryParseExact(day + " " + parts[2], "MMM d yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out stamp);
			return stamp;
		}
	}
}
