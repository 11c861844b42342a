/*
 * Wraps a session markup record for the remote document. It exposes the record's page, size, CRC,
 * owner, type, sort key and popup, and tracks the download status of the markup and of its
 * resources. The live annotation is looked up by NameID on the markup's page each time it is read,
 * while the last annotation assigned is kept separately for undo. Resources live in a private list
 * and are handed out only as copies. Markups sort by SortKey, which prefers the live annotation's
 * value and seeds it from the session data when it is unset.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Mirilix.Core.Brand;
using Mirilix.Core.Entitlement;
using Mirilix.Core.Logger;
using DradeZa.Annotations;
using Mirilix.Studio.Client.SDK.Data;
using Mirilix.Studio.Client.SDK.Sessions;
using DradeZa.Util;
using static DradeZa.StudioDocumentController;
using Mirilix.Core.Graphics;

namespace DradeZa.Remote
{
    public class StudioRemoteMarkup : IComparable<StudioRemoteMarkup>, IRemoteDocumentMarkup
    {
        public const string KEY_ID = "ID";
        public const string KEY_PAGE_NO = "PN";
        public const string KEY_SIZE = "S";
        public const string KEY_CRC = "CRC";
        public const string KEY_MODIFIED = "Mod";
        public const string KEY_USER_ID = "UID";
        public const string KEY_TYPE = "T";
        public const string KEY_RES_COUNT = "RC";
        public const string KEY_SORT_KEY = "SK";
        public const string KEY_POPUP = "PP";

        #region Markup Status Enum

        /// <summary>
        /// Shared by Status and ResourceStatus; the constructor starts both at DownloadRequired.
        /// </summary>
        public enum MarkupStatusEnum
        {
            DownloadRequired,
            Downloading,
            DownloadCancelled,
            DownloadFailed,
            Ready
        }

        #endregion // Markup Status Enum

        private readonly StudioSessionMarkup m_oSessionMarkup;

        private readonly List<StudioRemoteMarkupResource> m_oMarkupResources;

        private readonly StudioRemoteDocument m_oRemoteDocument;

        #region Remote Markup

        public StudioRemoteMarkup(StudioRemoteDocument pRemoteDocument, StudioSessionMarkup pData)
        {
            Status = MarkupStatusEnum.DownloadRequired;
            ResourceStatus = MarkupStatusEnum.DownloadRequired;
            // The empty list is replaced by a mapped copy only when the session markup has
            // resources, so the list is never null.
            m_oMarkupResources = new List<StudioRemoteMarkupResource>();

            if (pData.Resources.Any())
            {
                m_oMarkupResources = pData.Resources.Select(a => new StudioRemoteMarkupResource(a)).ToList();
            }

            m_oSessionMarkup = pData;
            m_oRemoteDocument = pRemoteDocument;
        }

        #endregion // Remote Markup

        #region Popup

        /// <summary>
        /// Parsed again from the session data on every access, so each popup property read splits
        /// the string anew.
        /// </summary>
        private PopupString popup { get { return new PopupString(m_oSessionMarkup.data.Popup); } }
        public bool HasPopup
        {
            // A null or whitespace popup string yields BBRectangleF.Empty.
            get { return !popup.Rectangle.IsEmpty || !popup.Rectangle.Size.IsEmpty; }
        }

        public BBRectangleF PopupRectangle
        {
            get { return popup.Rectangle; }
        }

        public bool PopupOpen
        {
            get { return popup.Open; }
        }

        public string GetPopupString()
        {
            return m_oSessionMarkup.data.Popup;
        }

        #endregion // Popup

        #region IRemoteDocumentMarkup items

        public bool IsPendingUpload
        {
            get;
            internal set;

        }

        public MarkupStatusEnum Status
        {
            get;
            set;
        }

        public Int32 PageIndex
        {
            get { return m_oSessionMarkup.data.PageNumber; }
        }

        public virtual SessionMarkupId MarkupID
        {
            get { return m_oSessionMarkup.info.id; }
            set { m_oSessionMarkup.info.id = value; }
        }

        public virtual Int32 Size
        {
            get { return m_oSessionMarkup.data.Size; }
        }

        public String CRCString
        {
            get { return m_oSessionMarkup.data.CRC; }
        }

        public Int32 CRC
        {
            // Parses the stored hex text: for example "1A2B" gives 6699, and "FFFFFFFF" gives -1.
            // It throws on null or non-hex text.
            get { return Int32.Parse(CRCString, NumberStyles.HexNumber); }
        }

        public DateTime Modified
        {
            get { return m_oSessionMarkup.data.Modified; }
        }

        public string UserID
        {
            get { return m_oSessionMarkup.data.UserID.ToString(); }
        }

        public bool Reassigned
        {
            // A null OriginalOwnerID always means not reassigned; otherwise the markup is
            // reassigned only when the original owner differs from the current UserID.
            get { return m_oSessionMarkup.data.OriginalOwnerID.HasValue && m_oSessionMarkup.data.OriginalOwnerID != m_oSessionMarkup.data.UserID; }
        }

        public String NewOwnerName
        {
            get
            {
                if (!Reassigned)
                {
                    return null;
                }

                // Returns null both when the markup is not reassigned and when its current owner
                // is not among the session's attendees.
                if (!m_oRemoteDocument.SessionDocument.documents.Session.Attendees.Attendees.TryGetValue(m_oSessionMarkup.data.UserID, out var attendee))
                {
                    return null;
                }
                
                return attendee.Name;
            }
        }

        private String AnnotationTypeString
        {
            get { return m_oSessionMarkup.data.Type; }
        }

        public AnnotationTypeEnu AnnotType
        {
            // Enum.Parse here is case-sensitive and throws when the stored string names no
            // AnnotationTypeEnu member.
            get { return (AnnotationTypeEnu)Enum.Parse(typeof(AnnotationTypeEnu), this.AnnotationTypeString); }
        }

        public int ResourceCount
        {
            get { return m_oSessionMarkup.data.ResourceCount; }
        }


        public MarkupStatusEnum ResourceStatus
        {
            get;
            set;
        }

        public AnnotationMarkup CachedMarkupForUndo
        {
            get;
            private set;
        }

        public AnnotationMarkup Markup
        {
            get
            {
                // Searches the page at PageIndex on every read; returns null until a NameID has
                // been assigned.
                if (NameID != null)
                {
                    return m_oRemoteDocument.Document.Pages[PageIndex].FindMarkup(NameID);
                } return null;
            }
            set
            {
                // The assigned annotation is cached for undo even after it leaves the page.
                // Assigning null clears both the cache and NameID.
                CachedMarkupForUndo = value;

                NameID = value is null ? null : value.NameID;
            }
        }

        public string NameID
        {
            get;
            internal set;
        }

        /// <summary>
        /// Each Markup read is a fresh page lookup. With no live annotation, the session's sort key
        /// is returned. A live SortKey of -1 counts as unset and is overwritten once with the
        /// session value, after which the annotation's own value is used.
        /// </summary>
        public double SortKey
        {
            get
            {
                if (Markup == null)
                {
                    return m_oSessionMarkup.data.SortKey;
                }

                if (Markup.SortKey == -1)
                {
                    Markup.SortKey = m_oSessionMarkup.data.SortKey;
                }

                return Markup.SortKey;
            }
            set
            { 
                // When no live annotation is found the assignment is dropped, and the session
                // data's sort key is never changed here.
                if (Markup != null)
                {
                    Markup.SortKey = value;
                }
            }
        }

        #endregion // IRemoteDocumentMarkup items

        #region Resources

        public StudioRemoteMarkupResource AddResource(SessionMarkupResource pRemoteMarkupRes)
        {
            var oRes = new StudioRemoteMarkupResource(pRemoteMarkupRes);
            m_oMarkupResources.Add(oRes);
            return oRes;
        }

        public void LoadResources(Document pDocument)
        {
            foreach (var oRes in m_oMarkupResources)
            {
                oRes.LoadResource(pDocument);
            }
        }

        public StudioRemoteMarkupResource FindRemoteResource(String pID)
        {
            foreach (var oRes in m_oMarkupResources)
            {
                if (oRes.Name == pID)
                {
                    return oRes;
                }
            }

            return null;
        }

        public List<StudioRemoteMarkupResource> Resources
        {
            // A copy, so changes to the list itself go only through AddResource and
            // RemoveResource.
            get { return new List<StudioRemoteMarkupResource>(m_oMarkupResources); }
        }

        public void RemoveResource(StudioRemoteMarkupResource pResource)
        {
            // Removes resources with duplicate names in descending index.
            for (int i = m_oMarkupResources.Count - 1; i >= 0; i--)
            {
                // Names are matched rather than references. Walking backwards keeps the unvisited
                // indices valid while RemoveAt shifts the later items.
                if (m_oMarkupResources[i].Name == pResource.Name)
                {
                    m_oMarkupResources.RemoveAt(i);
                }
            }
        }

        #endregion // Resources

        #region Markup Checks

        public bool UpToDate(Int32 pDataSize, String pCRC)
        {
            // The CRC strings are compared ordinally, so the same hex value written in a different
            // letter case counts as changed.
            return Size == pDataSize && pCRC == CRCString;
        }

        #endregion Markup Checks

        #region IComparable<StudioRemoteMarkup> Members

        public int CompareTo(StudioRemoteMarkup other)
        {
            // A null other gets -1, so this markup sorts before it.
            return other == null ? -1 : SortKey.CompareTo(other.SortKey);
        }

        public String MarkupData
        {
            get;
            private set;
        }

        public void SetMarkupData(byte[] blob)
        {
            if (blob == null)
            {
                // A null blob leaves any earlier MarkupData in place.
                return;
            }

            MarkupData = PDFUtil.ZippedByteArrayToString(blob);
        }
        #endregion

        #region IComparable<IRemoteDocument> Members

        public int CompareTo(IRemoteDocumentMarkup other)
        {
            // Null also fails this test and throws, unlike the typed overload, which sorts null
            // after this markup.
            if (!(other is StudioRemoteMarkup))
            {
                throw new Exception("unexpected remote markup type");
            }

            return CompareTo(other as StudioRemoteMarkup);
        }
        #endregion

        public bool CreatedByMe => m_oSessionMarkup.CreatedByMe;

        public StudioSessionMarkup SessionMarkup => m_oSessionMarkup;

        public bool IsCreatedBy(String pUserId)
        {
            // Compares the owner ID's string form ordinally with the given ID.
            return m_oSessionMarkup.data.UserID.ToString().Equals(pUserId);
        }

        #region Popup String

        /// <summary>
        /// The popup text has the form Open|X|Y|Width|Height, for example True|10|20|100|50, with
        /// numbers in the PDFUtil.NFI format.
        /// </summary>
        private class PopupString
        {
            public BBRectangleF Rectangle;
            public bool Open;

            public PopupString(string input)
            {
                if (!string.IsNullOrWhiteSpace(input))
                {
                    // Text with fewer than five fields, or with a field that does not parse,
                    // throws from this constructor.
                    string[] split = input.Split('|');
                    Open = bool.Parse(split[0]);
                    Rectangle.X = Single.Parse(split[1], PDFUtil.NFI);
                    Rectangle.Y = Single.Parse(split[2], PDFUtil.NFI);
                    Rectangle.Width = Single.Parse(split[3], PDFUtil.NFI);
                    Rectangle.Height = Single.Parse(split[4], PDFUtil.NFI);
                }
                else
                {
                    Rectangle = BBRectangleF.Empty;
                    Open = false;
                }
            }

            /// <summary>
            /// Writes the same five-field form the constructor reads, so a parsed value can be read
            /// back.
            /// </summary>
            public override string ToString()
            {
                System.Text.StringBuilder builder = new System.Text.StringBuilder();
                builder.Append(Open.ToString());
                builder.Append('|');
                builder.Append(Rectangle.X.ToString(PDFUtil.NFI));
                builder.Append('|');
                builder.Append(Rectangle.Y.ToString(PDFUtil.NFI));
                builder.Append('|');
                builder.Append(Rectangle.Width.ToString(PDFUtil.NFI));
                builder.Append('|');
                builder.Append(Rectangle.Height.ToString(PDFUtil.NFI));

                return builder.ToString();
            }
        }

        #endregion // Popup String
    }
}
