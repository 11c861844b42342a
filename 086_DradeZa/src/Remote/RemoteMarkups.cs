using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using DradeZa.Annotations;
using DradeZa.Properties;
using Mirilix.Studio.Data.ResponseObjects;
using Mirilix.Core.Graphics;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.IO;
using Mirilix.Core.Utilities.Collaboration;
using DradeZa.Util;
using DradeZa.Sequences;
using System.Xml.Linq;
using System.Globalization;

namespace DradeZa.Remote
{
	#region StudioRemoteMarkup

	/// <summary>
	/// This class represents a Studio Sessions markup remotely. The markup information and data is provided by and
	/// maintained by the persistence providers (ex. StudioPersistenceProvider)
	/// </summary>
	public class StudioRemoteMarkup : IComparable<StudioRemoteMarkup>
	{
		#region Static Fields

		public const string KEY_ID       = "ID";
		public const string KEY_PAGE_NO  = "PN";
		public const string KEY_SIZE     = "S";
		public const string KEY_CRC      = "CRC";
		public const string KEY_MODIFIED = "Mod";
		public const string KEY_USER_ID  = "UID";
		public const string KEY_TYPE     = "T";
		public const string KEY_RES_COUNT= "RC";
		public const string KEY_SORT_KEY = "SK";
		public const string KEY_POPUP    = "PP";

		#endregion

		#region Enumerations

		public enum MarkupStatusEnum
		{
			DownloadRequired,
			Downloading,
			DownloadCancelled,
			DownloadFailed,
			Ready,
			Resident,
			File,
			Download,
			GoodSource,
			Unavailable,
			ProtectedState,
			Downloaded
		}

		#endregion

		#region Instance Fields

		private int m_oDocumentID;
		protected string m_sSessionID;
		protected string m_sServerURL;
		private AnnotationMarkup m_oMarkup;
		protected int m_iMarkupID;
		private int m_iPageIndex;
		private int m_iSize;
		private string m_sCRC;
		private DateTime m_oModified;
		protected string m_sUserID;
		private int m_iResCount;
		private double m_fSortKey;
		private BBRectangleF m_rPopupRect;
		private bool m_bPopupOpen;
		private string m_sLocalFilePath = null;
		private MarkupStatusEnum m_eStatus      = MarkupStatusEnum.DownloadRequired;
		private MarkupStatusEnum m_eResourceStatus = MarkupStatusEnum.DownloadRequired;
		private AnnotationTypeEnu m_eAnnotType;
		private List<StudioRemoteMarkupResource> m_oMarkupResources;

		#endregion

		#region Constructors and Initialization

		public StudioRemoteMarkup(int pDocumentID, string pSessionID, string pServerURL, Mirilix.Studio.Data.ResponseObjects.Markup pData)
		{
			m_sSessionID      = pSessionID;
			m_oDocumentID     = pDocumentID;
			m_sServerURL	  = pServerURL;
			m_eAnnotType      = AnnotationTypeEnu.Unknown;
			m_oMarkup         = null;
			m_iMarkupID       = -1;
			m_iPageIndex      = -1;
			m_iSize           = -1;
			m_sCRC            = null;
			m_oModified       = DateTime.MinValue;
			m_sUserID         = null;
			m_sLocalFilePath  = null;
            m_iResCount       = 0;
            m_rPopupRect      = BBRectangleF.Empty;
            m_bPopupOpen      = false;
			m_eStatus         = MarkupStatusEnum.DownloadRequired;
			m_eResourceStatus = MarkupStatusEnum.DownloadRequired;
			m_oMarkupResources = new List<StudioRemoteMarkupResource>();

			// Update runs after every field has its default. The size of -1 and Modified of
			// MinValue make sure a freshly built markup always starts as DownloadRequired.
			this.Update(pData);
		}

		/// <summary>
		/// A markup from a session's property list (the KEY_ names); its local files are kept
		/// under the active Studio server, as the other session files are.
		/// </summary>
		public StudioRemoteMarkup(int pDocumentID, string pSessionID, Dictionary<string, string> pData)
			: this(pDocumentID, pSessionID, APreferences.Keg.StudioURL, fromDictionary(pData))
		{
		}

		/// <summary>
		/// Every key but the popup must be present and the numbers must parse, otherwise this
		/// throws. The modified time is a tick count.
		/// </summary>
		private static Mirilix.Studio.Data.ResponseObjects.Markup fromDictionary(Dictionary<string, string> pData)
		{
			var markup = new Mirilix.Studio.Data.ResponseObjects.Markup();
			markup.MarkupID = Int32.Parse(pData[KEY_ID], PDFUtil.NFI);
			markup.PageNumber = Int32.Parse(pData[KEY_PAGE_NO], PDFUtil.NFI);
			markup.Size = Int32.Parse(pData[KEY_SIZE], PDFUtil.NFI);
			markup.CRC = pData[KEY_CRC];
			markup.Modified = new DateTime(Int64.Parse(pData[KEY_MODIFIED], PDFUtil.NFI));
			markup.UserID = Int32.Parse(pData[KEY_USER_ID], PDFUtil.NFI);
			markup.Type = pData[KEY_TYPE];
			markup.ResourceCount = Int32.Parse(pData[KEY_RES_COUNT], PDFUtil.NFI);
			markup.SortKey = Double.Parse(pData[KEY_SORT_KEY], PDFUtil.NFI);
			string popup;
			if (pData.TryGetValue(KEY_POPUP, out popup))
			{
				markup.Popup = popup;
			}
			return markup;
		}

		#endregion

		#region Static Methods and Operators

		/// <summary>
		/// Returns the on-disk Studio Sessions Cache folder
		/// </summary>
		public static string SessionCacheRoot
		{
			get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Mirilix", "Sessions"); }
		}

		/// <summary>
		/// Returns the on-disk location for a given Sessions markup.  The location of a given markup is consistent.
		/// Multiple users may display local files for the same markup.  If a markup's data is to be updated, the user
		/// getting updated data downloads it and writes it to the same path for every other user to pull from so that we
		/// only have to download markups when they're changed or don't exist on disk.
		/// </summary>
		/// <returns>Returns the path to write/read the .btm (markup data) file for a given markup/user/session.</returns>
		public static string GetLocalFileName(string pServerURL, string pSessionID, string pUserID, int pMarkupID)
		{
			string file = String.Concat(pUserID, ".", pMarkupID, ".btm");
			string path = Path.Combine(SessionCacheRoot, pServerURL.ToLower(), pSessionID, "Markups");

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);

			return Path.Combine(path, file);
		}

		/// <summary>
		/// Returns the on-disk location for this markup.  The location of a given markup is consistent.  Multiple
		/// users may display local files for the same markup.  If a markup's data is to be updated, the user getting
		/// updated data downloads it and writes it to the same path for every other user to pull from so that we
		/// only have to download markups when they're changed or don't exist on disk.
		/// </summary>
		/// <returns>Returns the path to write/read the .btm (markup data) file for a given markup/user/session.</returns>
		public virtual string GetLocalFileName()
		{
			return GetLocalFileName(m_sServerURL, m_sSessionID, m_sUserID, m_iMarkupID);
		}

		#endregion

		#region Instance Methods and Properties

		public void Update(Dictionary<string, string> pData)
		{
			Update(fromDictionary(pData));
		}

		public void Update(Mirilix.Studio.Data.ResponseObjects.Markup pData)
		{
			m_iMarkupID   = pData.MarkupID;
			m_iPageIndex  = pData.PageNumber;

			// A size change alone is enough to force a new download. A matching size does not
			// clear an earlier DownloadRequired.
			if (pData.Size != m_iSize)
			{
				m_eStatus	  = MarkupStatusEnum.DownloadRequired;
				m_eResourceStatus = MarkupStatusEnum.DownloadRequired;
				m_iSize		  = pData.Size;
			}

			m_sCRC = pData.CRC;

			// Only a newer timestamp counts. An older or equal Modified leaves both the stored
			// date and the status unchanged, so stale data arriving out of order cannot roll the
			// date back.
			if (m_oModified < pData.Modified)
			{
				m_eStatus	  = MarkupStatusEnum.DownloadRequired;
				m_eResourceStatus = MarkupStatusEnum.DownloadRequired;
				m_oModified = pData.Modified;
			}

			m_sUserID = pData.UserID.ToString();

			// If we can't parse this it means it's not one of the possible values. So keep the last value.
			try
			{
				// An unknown type name throws inside Enum.Parse and is swallowed here, so
				// AnnotType keeps its previous value. On the first call that value is Unknown.
				m_eAnnotType = (AnnotationTypeEnu)Enum.Parse(typeof(AnnotationTypeEnu), pData.Type);
			}
			catch {}

			// Resources are in progress, and we may have more as time goes along
			if (pData.ResourceCount != m_iResCount)
			{
				m_eResourceStatus = MarkupStatusEnum.DownloadRequired;
				m_iResCount = pData.ResourceCount;
			}

			m_fSortKey = pData.SortKey;

			bool popupOpen;
			BBRectangleF popupRect;

			// TryParsePopup returns true for a null or empty string and gives back closed/Empty in
			// that case. Either way an absent popup clears the stored one. Only malformed text
			// falls to the else branch, and it clears the popup too.
			if (TryParsePopup(pData.Popup, out popupOpen, out popupRect))
			{
				m_bPopupOpen = popupOpen;
				m_rPopupRect = popupRect;
			}
			else
			{
				m_rPopupRect = BBRectangleF.Empty;
				m_bPopupOpen = false;
			}

			// Update anything missing from the list
			if (pData.MarkupResources != null)
			{
				foreach (Mirilix.Studio.Data.ResponseObjects.MarkupResource newData in pData.MarkupResources)
				{
					// The entry with the same name is removed first, so AddResource always appends
					// the newly built resource. Any download status held by the old instance is
					// therefore not carried over.
					StudioRemoteMarkupResource current = m_oMarkupResources.FirstOrDefault(a => a.Name == newData.Name);

					if (current != null)
						m_oMarkupResources.Remove(current);

					AddResource(new StudioRemoteMarkupResource(this, m_sServerURL, m_sSessionID, newData));
				}
			}
		}

		/// <summary>
		/// Produces "Open|X|Y|Width|Height" using PDFUtil.NFI, the same layout and number format
		/// that TryParsePopup reads. For example, an open popup at 10,20 sized 100x50 becomes
		/// "True|10|20|100|50".
		/// </summary>
		public string GetPopupString()
		{
			var sb = new StringBuilder();
			sb.Append(m_bPopupOpen.ToString());
			sb.Append('|');
			var pr = m_rPopupRect;

			sb.Append(pr.X.ToString(PDFUtil.NFI));
			sb.Append('|');
			sb.Append(pr.Y.ToString(PDFUtil.NFI));
			sb.Append('|');
			sb.Append(pr.Width.ToString(PDFUtil.NFI));
			sb.Append('|');
			sb.Append(pr.Height.ToString(PDFUtil.NFI));

			return sb.ToString();
		}

		public Mirilix.Studio.Data.ResponseObjects.Markup GetData()
		{
			var markupList = (m_oMarkupResources != null) ? m_oMarkupResources.Select(a => a.GetData()).ToList() : null;
			// ResourceSize is the sum of every resource's Size. With resources of 120 and 30
			// bytes, this gives 150.
			var resSize = (m_oMarkupResources != null) ? markupList.Sum<Mirilix.Studio.Data.ResponseObjects.MarkupResource>(mr => mr.Size) : 0;

			return new Mirilix.Studio.Data.ResponseObjects.Markup()
				{
					MarkupID = m_iMarkupID,
					PageNumber = m_iPageIndex,
					Size = m_iSize,
					CRC = m_sCRC,
					Modified = m_oModified,
					UserID = int.Parse(m_sUserID),
					Type = m_eAnnotType.ToString(),
					ResourceCount = m_iResCount,
					SortKey = m_fSortKey,
					Popup = GetPopupString(),
					MarkupResources =  markupList,
					ResourceSize = resSize
				};
		}

		/// <summary>
		/// Returns the data metadata for the markup data.
		/// </summary>
		public MarkupStatusEnum Status
		{
			get { return m_eStatus; }
			set { m_eStatus = value; }
		}

		/// <summary>
		/// Returns the ID of the remote document to which this markup belongs.
		/// </summary>
		public int DocumentID
		{
			get { return m_oDocumentID; }
		}

		/// <summary>
		/// Returns the index of the page to which this markup belongs.
		/// </summary>
		public int PageIndex
		{
			get { return m_iPageIndex; }
		}

		/// <summary>
		/// Returns the ID of the markup data for this markup.
		/// </summary>
		public virtual int MarkupID
		{
			get { return m_iMarkupID; }
            set { m_iMarkupID = value; }
		}

		/// <summary>
		/// Returns the size of the markup data for this markup.
		/// </summary>
		public virtual int Size
		{
			get { return m_iSize; }
		}

		/// <summary>
		/// Returns the CRC of the markup data for this markup.
		/// </summary>
		public string CRCString
		{
			get { return m_sCRC; }
		}


		public int CRC
		{
			// The CRC is held as hex text, so "1A2B" gives 6699. Parsing throws if the CRC is null
			// or not hex. Use CRCString for comparisons.
			get  { return int.Parse(CRCString, System.Globalization.NumberStyles.HexNumber); }
		}

        public DateTime Modified
		{
            get { return m_oModified; }
		}

		public string UserID
		{
			get { return m_sUserID; }
		}

		public AnnotationTypeEnu AnnotType
		{
			get { return m_eAnnotType; }
		}

		public int ResourceCount
		{
			get { return m_iResCount; }
		}

		public MarkupStatusEnum ResourceStatus
		{
			get { return m_eResourceStatus; }
			set { m_eResourceStatus = value; }
		}

		/// <summary>
		/// Gets or sets a property that determines if we've populated markups from this RemoteMarkup
		/// </summary>
		public AnnotationMarkup Markup
		{
			get { return m_oMarkup; }
			set { m_oMarkup = value; }
		}

		public double SortKey
		{
			get { return m_fSortKey; }
            set { m_fSortKey = value; }
		}

		public bool HasPopup
		{
            // An Empty rectangle counts as no popup. A popup at a non-zero location with zero size
            // still counts as present.
            get { return (!m_rPopupRect.Location.IsEmpty || !m_rPopupRect.Size.IsEmpty); }
		}

        public BBRectangleF PopupRectangle
		{
            get { return m_rPopupRect; }
		}

		public bool PopupOpen
		{
			get { return m_bPopupOpen; }
		}

		/// <summary>
		/// A resource with the same name is merged into the existing entry through Update instead
		/// of being added twice. Names act as the unique key within a markup.
		/// </summary>
		public void AddResource(StudioRemoteMarkupResource pRemoteMarkupRes)
		{
			foreach (StudioRemoteMarkupResource orig in m_oMarkupResources)
			{
                if (pRemoteMarkupRes.Name == orig.Name)
				{
					orig.Update(pRemoteMarkupRes.GetData());
					return;
				}
			}

			m_oMarkupResources.Add(pRemoteMarkupRes);
		}

		public void LoadResources(Document pDocument)
		{
			foreach (StudioRemoteMarkupResource markupRes in m_oMarkupResources)
			{
				markupRes.LoadResource(pDocument);
			}
		}

		public StudioRemoteMarkupResource FindRemoteResource(string pID)
		{
			foreach (StudioRemoteMarkupResource resource in m_oMarkupResources)
			{
				if (resource.Name == pID)
					return resource;
			}
			return null;
		}

		public List<StudioRemoteMarkupResource> Resources
		{
			// Returns a copy of the list, so callers can iterate it while resources are being
			// added or removed.
			get { return new List<StudioRemoteMarkupResource>(m_oMarkupResources); }
		}

		public void RemoveResource(StudioRemoteMarkupResource pResource)
		{
			// The loop walks backwards so that RemoveAt does not skip entries. The file is deleted
			// once for each matching name.
			for (int i = m_oMarkupResources.Count - 1; i >= 0; i--)
			{
				if (m_oMarkupResources[i].Name == pResource.Name)
				{
					m_oMarkupResources.RemoveAt(i);
					pResource.DeleteResourceFile();
				}
			}
		}

		public void UpdateResourceID(StudioRemoteMarkupResource pResource)
		{
            StudioRemoteMarkupResource resource = m_oMarkupResources.FirstOrDefault(a => a.Name == pResource.Name);

			if (resource == null)
				throw new Exception("Couldn't find a resource with the same name to update!");
								
			resource.ResourceID = pResource.ResourceID;
		}

        public bool CheckResourceUpToDate(int pDataSize, string pCRC)
		{
            // Compares against the stored size and CRC of the markup itself, not against a file on
            // disk.
            return (m_iSize == pDataSize && pCRC == m_sCRC);
		}
	
		#region IComparable<StudioRemoteMarkup> Members

		public int CompareTo(StudioRemoteMarkup other)
		{
			// A null other sorts after this one, because this instance returns -1.
			if (other == null) return -1;

			// Sort by key then ID
			var retVal = this.m_fSortKey.CompareTo(other.SortKey);
			return (retVal != 0) ? retVal : this.m_iMarkupID.CompareTo(other.MarkupID);
		}

		#endregion

		/// <summary>
		/// Populates the CRC/Size/Dates from the current markup data
		/// </summary>
        public void UpdateCRC(int pSize, string pCRC, double pSortKey)
		{
			m_iSize       = pSize;
			m_sCRC        = pCRC;
			m_fSortKey    = pSortKey;
			m_oModified   = DateTime.UtcNow;
		}

        public void UpdatePopup(bool pOpen, BBRectangleF pRect)
		{
			m_bPopupOpen = pOpen;
			m_rPopupRect = pRect;
		}

		public void UpdatePopup(string pPopup)
		{
			bool pOpen;
            BBRectangleF pRect;

			// Unlike Update, malformed popup text here leaves the current popup untouched instead
			// of clearing it.
			if (TryParsePopup(pPopup, out pOpen, out pRect))
			{
				m_bPopupOpen = pOpen;
				m_rPopupRect = pRect;
			}
		}

		/// <summary>
		/// Null or empty input counts as success and yields closed/Empty. Anything other than
		/// exactly five parsable pieces fails. pOpen may already be set when a later number fails
		/// to parse, but the result is then false.
		/// </summary>
		private bool TryParsePopup(string pPopup, out bool pOpen, out BBRectangleF pRect)
		{
			pOpen = false;
            pRect = BBRectangleF.Empty;
			if (string.IsNullOrEmpty(pPopup))
				return true;

			var pieces = pPopup.Split('|');
			if (pieces != null && pieces.Length == 5)
			{
				float x, y, w, h;

				if (bool.TryParse(pieces[0], out pOpen) &&
					float.TryParse(pieces[1], NumberStyles.Float, PDFUtil.NFI, out x) &&
					float.TryParse(pieces[2], NumberStyles.Float, PDFUtil.NFI, out y) &&
					float.TryParse(pieces[3], NumberStyles.Float, PDFUtil.NFI, out w) &&
					float.TryParse(pieces[4], NumberStyles.Float, PDFUtil.NFI, out h))
				{
					pRect = new BBRectangleF(x, y, w, h);
					return true;
				}
			}

			return false;
		}

		public void DeleteCachedFile()
		{
			try
			{
				// Locking on this instance serialises deletion with CheckCRC and LoadRawMarkupText
				// on the same object. It does not guard against other instances that use the same
				// path.
				lock (this)
				{
					File.Delete(this.GetLocalFileName());
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		#endregion

		/// <summary>
		/// Copies the file rather than moving it, so the old cache file stays in place. File.Copy
		/// throws if the target already exists, and that error is reported and swallowed. The
		/// server URL comes from preferences, not from an instance.
		/// </summary>
		public static void MoveCachedFile(string pSessionID, int userID, int oldID, int newID)
		{
			try
			{
				var fileName = GetLocalFileName(APreferences.Keg.StudioURL, pSessionID, userID.ToString(), oldID);
				if (File.Exists(fileName))
				{
					var newFileName = GetLocalFileName(APreferences.Keg.StudioURL, pSessionID, userID.ToString(), newID);
					File.Copy(fileName, newFileName);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		public bool CheckCRC()
		{
			try
			{
				// The file name is resolved before taking the lock. GetLocalFileName can create
				// the cache folder.
				var localFilePath = this.GetLocalFileName();
				lock (this)
				{
					var localCrc = CRC32.CRCString(localFilePath);
					return (localCrc == this.CRCString);
				}
			}
			catch
			{
				return false;
			}
		}

		public string LoadRawMarkupText()
		{
			string markupText;
			lock (this)
				markupText = PDFUtil.ZippedFileToString(this.GetLocalFileName());
			
			return markupText;
		}
	}

	#endregion

	#region StudioRemoteMarkupBatchItem

	/// <summary>
	/// Carries one markup change notification. BuildData produces a Markup without popup or
	/// resource details.
	/// </summary>
	public class StudioRemoteMarkupBatchItem : AStudioRemoteBatchItem
	{
		public StudioRemoteMarkupBatchItem(CCommands.MarkupNotifyTypeEnum pNotifyType, int pMarkupID, int pPageNumber,
			int pMarkupSize, String pCRC, DateTime pModified, int pUserID, string pType, int pResCount, double pSortKey)
			: base(pMarkupID, pPageNumber)
		{
			NotifyType = pNotifyType;
			MarkupSize = pMarkupSize;
			CRC = pCRC;
			Modified = pModified;
			UserID = pUserID;
			Type = pType;
			ResourceCount = pResCount;
			SortKey = pSortKey;
		}

		public CCommands.MarkupNotifyTypeEnum NotifyType { get; private set; }
		public int MarkupSize { get; private set; }
		public string CRC { get; private set; }
		public DateTime Modified { get; private set; }
		public int UserID { get; private set; }
		public string Type { get; private set; }
		public int ResourceCount { get; private set; }
		public double SortKey { get; private set; }

		public Markup BuildData()
		{
			return new Markup
				{
					MarkupID = this.MarkupID,
					PageNumber = this.PageNumber,
					Size = this.MarkupSize,
					CRC = this.CRC,
					Modified = this.Modified,
					UserID = this.UserID,
					Type = this.Type,
					ResourceCount = this.ResourceCount,
					SortKey = this.SortKey
				};
		}
	}

	#endregion

	#region StudioRemoteMarkupResource

	/// <summary>
	/// Local view of one file attached to a markup, cached as a .btr file. The first constructor
	/// ignores pRemoteMarkup and starts with ResourceID -1 until Update sets it.
	/// </summary>
	public class StudioRemoteMarkupResource
	{
		private const string KEY_ID		= "ID";
		private const string KEY_SIZE	= "S";
		private const string KEY_CRC	= "CRC";
		private const string KEY_NAME	= "N";
		private const string KEY_MODIFIED = "Mod";
		private const string KEY_MARKUP_ID = "MID";
		private const string KEY_DOCUMENT_ID = "DID";
		private const string KEY_USER_ID = "UID";

		#region Instance Fields
		
		protected string m_sSessionID;
		protected string m_sServerURL;
		protected int m_iResourceID;
		protected string m_sLocalFilePath = null;
		private int m_iSize;
		private string m_sCRC;
		private string m_sName;
		private DateTime m_dModified;
		protected int m_sMarkupID;
		private int m_sRemoteDocumentID;
		protected string m_sUserID;
		private StudioRemoteMarkup.MarkupStatusEnum m_eStatus = StudioRemoteMarkup.MarkupStatusEnum.DownloadRequired;

		#endregion

		#region Constructors and Field	

		public StudioRemoteMarkupResource(StudioRemoteMarkup pRemoteMarkup, string pServerURL, string pSessionID, Mirilix.Studio.Data.ResponseObjects.MarkupResource pData)
		{
			m_iResourceID	 = -1;
			m_sSessionID     = pSessionID;
			m_sServerURL	 = pServerURL;

			Update(pData);
		}

		/// <summary>
		/// A resource from a session's property list (the KEY_ names), kept under the active
		/// Studio server.
		/// </summary>
		public StudioRemoteMarkupResource(StudioRemoteMarkup pRemoteMarkup, string pSessionID, Dictionary<string, string> pData)
			: this(pRemoteMarkup, APreferences.Keg.StudioURL, pSessionID, fromDictionary(pData))
		{
		}

		/// <summary>
		/// Every key must be present and the numbers must parse, otherwise this throws. The
		/// modified time is a tick count.
		/// </summary>
		private static Mirilix.Studio.Data.ResponseObjects.MarkupResource fromDictionary(Dictionary<string, string> pData)
		{
			var resource = new Mirilix.Studio.Data.ResponseObjects.MarkupResource();
			resource.MarkupResourceID = Int32.Parse(pData[KEY_ID], PDFUtil.NFI);
			resource.Size = Int32.Parse(pData[KEY_SIZE], PDFUtil.NFI);
			resource.CRC = pData[KEY_CRC];
			resource.Name = pData[KEY_NAME];
			resource.Modified = Int64.Parse(pData[KEY_MODIFIED], PDFUtil.NFI);
			resource.MarkupID = Int32.Parse(pData[KEY_MARKUP_ID], PDFUtil.NFI);
			resource.DocumentID = Int32.Parse(pData[KEY_DOCUMENT_ID], PDFUtil.NFI);
			resource.UserID = Int32.Parse(pData[KEY_USER_ID], PDFUtil.NFI);
			return resource;
		}

		/// <summary>
		/// A resource of the active Studio server.
		/// </summary>
		public StudioRemoteMarkupResource(int pMarkupID, int pRemoteDocumentID, string pSessionID,
			int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName, string pUserID)
			: this(pMarkupID, pRemoteDocumentID, APreferences.Keg.StudioURL, pSessionID, pResourceID, pDataSize, pCRC, pModified, pName, pUserID)
		{
		}

		public StudioRemoteMarkupResource(int pMarkupID, int pRemoteDocumentID, string pServerURL, string pSessionID,
			int pResourceID, int pDataSize, string pCRC, DateTime pModified, string pName, string pUserID)
		{
			m_sSessionID     = pSessionID;
			m_sServerURL	 = pServerURL;
			m_iResourceID    = pResourceID;
			m_iSize          = pDataSize;
			m_sCRC           = pCRC;
			m_sName          = pName;
			m_dModified      = pModified;
			m_sMarkupID		 = pMarkupID;
			m_sRemoteDocumentID = pRemoteDocumentID;
			m_sUserID = pUserID;
			m_eStatus = StudioRemoteMarkup.MarkupStatusEnum.DownloadRequired;
		}

		#endregion

		#region Instance Properties

		public int ResourceID
		{
			get { return m_iResourceID; }
			set { m_iResourceID = value; }
		}

		public int Size
		{
			get { return m_iSize; }
		}

		public string CRCString
		{
			get { return m_sCRC; }
		}

		public int CRC
		{
			get { return int.Parse(CRCString, System.Globalization.NumberStyles.HexNumber); }
		}

		public string Name
		{
			get { return m_sName; }
		}

		public DateTime Modified
		{
			get { return m_dModified; }
		}

		public int MarkupID
		{
			get { return m_sMarkupID; }
		}

		public int RemoteDocumentID
		{
			get { return m_sRemoteDocumentID; }
		}

		public string UserID
		{
			get { return m_sUserID; }
		}

		public StudioRemoteMarkup.MarkupStatusEnum Status
		{
			get { return m_eStatus; }
			set { m_eStatus = value; }
		}

		#endregion

		#region Instance Methods

		public Mirilix.Studio.Data.ResponseObjects.MarkupResource GetData()
		{
			return new Mirilix.Studio.Data.ResponseObjects.MarkupResource
				{
					CRC = m_sCRC,
					DocumentID = m_sRemoteDocumentID,
					MarkupID = m_sMarkupID,
					MarkupResourceID = m_iResourceID,
					Modified = m_dModified.Ticks,
					Name = m_sName,
					Size = m_iSize,
					UserID = int.Parse(m_sUserID)
				};
		}

		public void Update(Mirilix.Studio.Data.ResponseObjects.MarkupResource pData)
		{
			var dtModified = new DateTime(pData.Modified);

			// The same rule as for markups applies here: only a newer timestamp or a different
			// size forces a new download.
			if (m_dModified < dtModified)
			{
				m_eStatus = StudioRemoteMarkup.MarkupStatusEnum.DownloadRequired;
				m_dModified = dtModified;
			}
			if (m_iSize != pData.Size)
			{
				m_eStatus = StudioRemoteMarkup.MarkupStatusEnum.DownloadRequired;
				m_iSize = pData.Size;
			}

			m_sName      = pData.Name;
			m_sMarkupID	 = pData.MarkupID;
			m_sCRC       = pData.CRC;
			m_iResourceID= pData.MarkupResourceID;
			m_sRemoteDocumentID = pData.DocumentID;
			m_sUserID = pData.UserID.ToString();
		}

		/// <summary>
		/// Returns the on-disk location for a given Sessions markup resource.  The location of a given markup resource is consistent.
		/// Multiple users may display local files for the same markup resource.  If a markup's data is to be updated, the user
		/// getting updated data downloads it and writes it to the same path for every other user to pull from so that we
		/// only have to download markups when they're changed or don't exist on disk.
		/// </summary>
		/// <returns>Returns the path to write/read the .btr (markup resource data) file for a given markup resource/user/session.</returns>
		public static string GetLocalFileName(string pServerURL, string pSessionID, string pUserID, int pMarkupID, int pResourceID)
		{
			// The file name joins user, markup and resource IDs, for example "7.42.3.btr". The
			// .btm markup files share the same folder.
			string file = String.Concat(pUserID, ".", pMarkupID, ".", pResourceID, ".btr");
			string path = Path.Combine(StudioRemoteMarkup.SessionCacheRoot, pServerURL.ToLower(), pSessionID, "Markups");

			if (!Directory.Exists(path))
				Directory.CreateDirectory(path);
			
			return Path.Combine(path, file);
		}

        /// <summary>
        /// Returns the on-disk location for this markup resource.  The location of a given markup resource is consistent.  Multiple
        /// users may display local files for the same markup resource.  If a resource's data is to be updated, the user getting
        /// updated data downloads it and writes it to the same path for every other user to pull from so that we
        /// only have to download markups when they're changed or don't exist on disk.
        /// </summary>
        /// <returns>Returns the path to write/read the .btr (markup resource data) file for a given markup resource/user/session.</returns>
        public virtual string GetLocalFileName()
        {
            // The path is cached after the first call. A later change to ResourceID, MarkupID or
            // UserID does not move this file path.
            if (string.IsNullOrEmpty(m_sLocalFilePath))
                m_sLocalFilePath = GetLocalFileName(m_sServerURL, m_sSessionID, m_sUserID, m_sMarkupID, m_iResourceID);
            return m_sLocalFilePath;
        }

		/// <summary>
		/// True when the local resource file's CRC is the one the server gave; a missing or
		/// unreadable file gives false.
		/// </summary>
		public bool CheckCRC()
		{
			try
			{
				var localFilePath = this.GetLocalFileName();
				lock (this)
				{
					var localCrc = CRC32.CRCString(localFilePath);
					return (localCrc == this.CRCString);
				}
			}
			catch
			{
				return false;
			}
		}

		public void Process(byte[] markupResData)
		{
			bool succeeded = false;

			// FileMode.Create truncates any existing file. FileShare.Read lets readers open it
			// while it is being written.
			using (var file = new FileStream(this.GetLocalFileName(), FileMode.Create, FileAccess.ReadWrite, FileShare.Read))
			{
				try
				{
					file.Write(markupResData, 0, markupResData.Length);
					Status = StudioRemoteMarkup.MarkupStatusEnum.Ready;

					succeeded = true;
				}
				finally
				{
					if (file != null)
						file.Close();

					// A failed write removes the partial file, so a truncated cache file is never
					// left to look valid.
					if (!succeeded)
					{
						this.DeleteResourceFile();
					}
				}
			}
		}

		public bool DownloadRequired()
		{
			try
			{
				var localFilePath = GetLocalFileName();
                if (!File.Exists(localFilePath))
                    return true;

                // The size check comes before the CRC check, so a file of the wrong length skips
                // reading the whole file. For example, a 500-byte file against a Size of 512
                // returns true straight away.
                lock (this)
                {
					var lFI = new FileInfo(localFilePath);
					if (lFI.Length != this.Size)
						return true;

					var localCrc = CRC32.CRCString(localFilePath);
					return (localCrc != this.CRCString); 
                }
			}
			catch
			{
				return true;
			}
		}

		internal void LoadResource(Document pDocument)
		{
			try
			{
				var globalRes = pDocument.Documents.GlobalPDFRes;
				if (globalRes == null) return;

				lock (this)
				{
					var fi = new FileInfo(this.GetLocalFileName());
						
					// The resource CRC is the version stamp (the built GlobalPDFRes keys updates on CRC). The global resource reloads
					// only when its recorded CRC differs.
					if (globalRes.RequiresUpdate(m_sName, this.CRCString))
					{
						var resString = PDFUtil.ZippedFileToString(this.GetLocalFileName());

						// Empty decompressed content is not pushed into the global resources.
						if (!string.IsNullOrEmpty(resString))
							globalRes.UpdateCheckCRC(m_sName, resString, this.CRCString);
					}
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		/// <summary>
		/// When we acquire a new Studio Session, or return to one, we should check the on-disk version to confirm the
		/// CRC is up to date - otherwise we may have a corrupt copy of the file from previous work.
		/// </summary>
        public bool CheckResourceUpToDate(int pResourceSize, string pResourceCRC)
		{
            return (m_iSize == pResourceSize && pResourceCRC == m_sCRC);
		}

		/// <summary>
		/// Deletes the cached resource file.
		/// </summary>
		public void DeleteResourceFile()
		{
			try
			{
				lock (this)
				{
					var resPath = this.GetLocalFileName();

					if (File.Exists(resPath))
						File.Delete(resPath);
				}
			}
			catch
			{
				//Nothing to do, just keep going
			}
		}

        /// <summary>
        /// Populates the CRC/Size/Dates from the data
        /// </summary>
        public void UpdateCrc(int pSize, string pResourceCRC)
		{
			m_iSize = pSize;
			m_sCRC = pResourceCRC;
			m_dModified = DateTime.UtcNow;
		}

		public static void MoveCachedFile(string pSessionID, int userID, int oldMarkupID, int newMarkupID, int oldResourceID, int newResourceID)
		{
			try
			{
				var fileName = GetLocalFileName(APreferences.Keg.StudioURL, pSessionID, userID.ToString(), oldMarkupID, oldResourceID);
				if (File.Exists(fileName))
				{
					var newFileName = GetLocalFileName(APreferences.Keg.StudioURL, pSessionID, userID.ToString(), newMarkupID, newResourceID);
					// The copy is skipped when both IDs are unchanged, because File.Copy onto the
					// same path would throw.
					if (fileName != newFileName)
						File.Copy(fileName, newFileName);
				}
			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}
		}

		#endregion
	}

	#endregion

	#region StudioRemotePopupBatch

	public class StudioRemotePopupBatchItem : AStudioRemoteBatchItem
	{
		public StudioRemotePopupBatchItem(int pMarkupID, int pPageNumber, string pPopupData)
			: base(pMarkupID, pPageNumber)
		{
			PopupData = pPopupData;
		}

		public String PopupData { get; private set; }
	}

	#endregion

	#region StudioRemoteSequences

	public class StudioRemoteSequences
	{
		#region Instance Fields

		private int m_iSequencesID;
		private string m_sUserID;
		private string m_sSequencesData;

		#endregion

		#region Constructors and Field	

		public StudioRemoteSequences(int pSequenceID, string pUserID, string pSequenceData)
		{
			m_iSequencesID			= pSequenceID;
			m_sUserID				= pUserID;
			m_sSequencesData		= pSequenceData;
		}

		#endregion

		#region Instance Properties

		public int SequenceID
		{
			get { return m_iSequencesID; }
		}

		public string UserID
		{
			get { return m_sUserID; }
		}

		public string SequenceData
		{
			get { return m_sSequencesData; }
			set { m_sSequencesData = value; }
		}
		#endregion

		#region Instance Methods

		public void ApplySequences(Document pDocument)
		{
			// Parsing happens before the transaction begins, so malformed XML throws without
			// opening one.
			var doc = XDocument.Parse(m_sSequencesData);
			var sequences = doc.Element("Sequences");
			try
			{
				// The transaction is always ended in finally, even when LoadFromXML throws. Sets
				// marked for deletion are reported back and then ignored here.
				pDocument.TransactionStart(Resources.StrUpdateSequences, DocTransRebuildEnum.doc, null);
				var bsiSequences = pDocument.DocCatalog.CreateBSISequences();
				HashSet<string> delSequences, delFrames;
				bsiSequences.LoadFromXML(sequences, out delSequences, out delFrames);
			}
			finally
			{
				pDocument.TransactionEnd();
			}
		}
		#endregion
	}
	#endregion
}
