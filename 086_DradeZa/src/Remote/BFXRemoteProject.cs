/*
 * Loads a remote document package from an XML file into a tree of projects and documents, and
 * exposes that tree as one flat, indexable sequence of documents. LoadHeader parses the root
 * element, checks its format version and reads the provider and user details. Load then walks the
 * Project elements, merging projects and files whose IDs match ones already held, and the project
 * class recurses the same way into nested projects and File elements. Document counts are cached
 * at both levels and reset whenever a load runs. Permissions come from the header version, a
 * report step and a caller-supplied check, and Close passes the close down through every project
 * to each document.
 */
using PDFGraphicsTypes = DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes;
namespace DradeZa.Remote
{
    using System;
    using System.Xml.Linq;
    using System.Collections.Generic;
    using System.IO;
    using System.Collections;

    using Mirilix.Core.Graphics;
    using Mirilix.Core.Utilities;
    using DradeZa.Properties;
    using DradeZa.Util;
    using DradeZa.PDFGraphics.Rendering;
    using DradeZa.PDFGraphicsWin.GDI;

    /// <summary>
    /// Top of the tree: holds the top-level projects, the package header fields and the permission
    /// state. Documents are reached through enumeration or the indexer, and both flatten the
    /// projects in list order.
    /// </summary>
    public class BFXRemoteDocumentPackage : IEnumerable<BFXRemoteDocument>
    {
        public enum RemotePermissionsEnum
        {
            NoRestriction,
            RegistrationRequired
        }

        /// <summary>
        /// Highest package format version LoadHeader accepts. ReportResponse also uses it as the
        /// server-side version when a reply sends none.
        /// </summary>
        private const double VERSION = 1.1;

        private const string KEY_VERSION = "Version";
        /// <summary>
        /// Attribute and element names that the project class reads as well.
        /// </summary>
        internal const string KEY_NAME = "Name";
        internal const string KEY_ID = "ID";
        internal const string KEY_DATE = "Date";

        /// <summary>
        /// Name of the root element that every package file must have.
        /// </summary>
        private const string KEY_MIRILIX_REMOTE_PACKAGE = "MirilixRemotePackage"; 
        private const string KEY_PROVIDER = "Provider";
        private const string KEY_PROVIDER_URL = "ProviderURL";
        private const string KEY_LOGO_URL = "LogoURL";
        internal const string KEY_USER_ID = "UserID";
        private const string KEY_USER_NAME = "UserName";
        private const string KEY_USER_TYPE = "UserType";
        private const string KEY_COMPANY_NAME = "CompanyName";
        internal const string KEY_PROJECT = "Project";

        private Documents m_oDocuments;
        private string m_sFileName;
        private bool m_bReader;
        /// <summary>
        /// Top-level projects in load order. They are merged by ID, so a repeated Load adds to this
        /// list rather than replacing it.
        /// </summary>
        private List<BFXRemoteDocumentProject> m_oProjects;

        /// <summary>
        /// Format version read by LoadHeader, or -1 until then. ProcessReport compares the server's
        /// version against it.
        /// </summary>
        private double m_dVersion;
        private RemotePermissionsEnum m_ePermissions;

        /// <summary>
        /// Caller-supplied check that CheckUserPermission wraps.
        /// </summary>
        private Func<bool> m_oCheckUserPermisions;

        private string m_sID;
        private string m_sProvider;
        private string m_sProviderURL;
        private string m_sLogoURL;
        private DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.INativeBitmap m_oLogo;
        private string m_sUserID;
        private string m_sUserName;
        private string m_sUserType;
        private string m_sCompanyName;
        private DateTime m_oDate;
        /// <summary>
        /// Cached total document count; -1 means stale, so the next Count read recomputes it.
        /// </summary>
        private int m_iCount;

        /// <summary>
        /// Set by ProcessReport when a report fails. Load treats a code of 100 or more as fatal.
        /// </summary>
        private int m_iLastErrorCode;
        private string m_sLastErrorMessage;

        private int m_iProgressID;

        /// <summary>
        /// Only stores its arguments and defaults; nothing is read from disk until LoadHeader.
        /// Permissions start as RegistrationRequired, so a package that has not been loaded grants
        /// no open access.
        /// </summary>
        internal BFXRemoteDocumentPackage(Documents pDocuments, string pFileName, bool pReader, Func<bool> pCheckUserPermisions)
        {
            // ProgressID is fixed for the life of the package.
            m_iProgressID = UniqueID.Get();

            m_oDocuments = pDocuments;
            m_sFileName = pFileName;
            m_bReader = pReader;
            m_oProjects = new List<BFXRemoteDocumentProject>();
            m_dVersion = -1;
            m_ePermissions = RemotePermissionsEnum.RegistrationRequired;

            m_oCheckUserPermisions = pCheckUserPermisions;
            // Combines the caller's check with the package's own level. If the callback returns
            // false the result is always RegistrationRequired; otherwise it is whatever LoadHeader
            // or Load last stored. The lambda reads the field at call time, so later changes are
            // seen.
            CheckUserPermission = () =>
            {
                return m_oCheckUserPermisions() ? m_ePermissions : RemotePermissionsEnum.RegistrationRequired;
            };

            m_iCount = -1;

            m_iLastErrorCode = 0;
            m_sLastErrorMessage = null;
        }

        internal Func<RemotePermissionsEnum> CheckUserPermission { get; }

        internal bool Reader { get { return m_bReader; } }

        #region Properties
        public string ID { get { return m_sID; } }
        public string Provider { get { return m_sProvider; } }
        public string ProviderURL { get { return m_sProviderURL; } }
        public string UserID { get { return m_sUserID; } }
        public string UserName { get { return m_sUserName; } }
        public string UserType { get { return m_sUserType; } }
        public string CompanyName { get { return m_sCompanyName; } }
        public DateTime Date { get { return m_oDate; } }

        public int LastErrorCode { get { return m_iLastErrorCode; } }
        public string LastErrorMessage { get { return m_sLastErrorMessage; } }
        public int ProgressID { get { return m_iProgressID; } }

        /// <summary>
        /// Directory that holds the package file.
        /// </summary>
        public string PathRoot { get { return Path.GetDirectoryName(m_sFileName); } }

        /// <summary>
        /// Downloads the logo lazily on first read and caches the bitmap. A failed read or any
        /// exception returns null without caching, so the next read tries again. With no logo URL
        /// the result is null.
        /// </summary>
        public DradeZa.PDFGraphics.Rendering.PDFGraphicsTypes.INativeBitmap Logo
        {
            get
            {
                if (m_oLogo != null)
                {
                    return m_oLogo;
                }
                if (m_sLogoURL != null)
                {
                    WebUtil.Response response = null;
                    try
                    {
                        if (!WebUtil.TryReadURL(m_sLogoURL, 20000, 3, out response))
                        {
                            return null;
                        }

                        // Copies the whole response into memory until Read returns 0; the last
                        // Write, with a length of 0, adds nothing. Position is reset so the bitmap
                        // decoder starts at the first byte.
                        MemoryStream stream = new MemoryStream();
                        Byte[] buffer = new Byte[4096];
                        int len;
                        do
                        {
                            len = response.Content.Read(buffer, 0, 4096);
                            stream.Write(buffer, 0, len);
                        } while (len != 0);

                        stream.Position = 0;
                        m_oLogo = new PDFBitmapGDI(new System.Drawing.Bitmap(stream));
                        return m_oLogo;
                    }
                    catch (Exception ex)
                    {
                        // Errors are logged, not thrown, so a bad logo never breaks callers that
                        // read this property.
                        PDFUtil.Report.Err(ex);
                        this.m_oLogo = null;
                    }
                    finally
                    {
                        // The response is disposed on every path, including the early return.
                        if (response != null)
                        {
                            response.Dispose();
                        }
                    }
                }
                return m_oLogo;
            }
        }

        /// <summary>
        /// Sums the counts of the top-level projects, each of which counts its own files and nested
        /// projects. The total is cached until Load resets it.
        /// </summary>
        public int Count
        {
            get
            {
                if (m_iCount != -1)
                {
                    return m_iCount;
                }
                int count = 0;
                foreach (BFXRemoteDocumentProject p in m_oProjects)
                {
                    count += p.Count;
                }
                m_iCount = count;
                return m_iCount;
            }
        }
        #endregion

        #region IEnumerable Methods
        /// <summary>
        /// Yields documents project by project, in list order. This is the same order the indexer
        /// uses, so item i here equals this[i].
        /// </summary>
        public IEnumerator<BFXRemoteDocument> GetEnumerator()
        {
            foreach (BFXRemoteDocumentProject p in m_oProjects)
            {
                foreach (BFXRemoteDocument doc in p)
                {
                    yield return doc;
                }
            }
        }

        /// <summary>
        /// Non-generic form, yielding the same order.
        /// </summary>
        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (BFXRemoteDocumentProject p in m_oProjects)
            {
                foreach (BFXRemoteDocument doc in p)
                {
                    yield return doc;
                }
            }
        }
        #endregion

        #region Indexers
        /// <summary>
        /// Maps a flat index onto the projects by subtracting each project's Count until one holds
        /// the index. Example: with projects of 3 and 5 documents, index 4 skips the first project
        /// (4 becomes 1) and returns item 1 of the second. An index at or past the total returns
        /// null.
        /// </summary>
        public BFXRemoteDocument this[int pIndex]
        {
            get
            {
                foreach (BFXRemoteDocumentProject p in m_oProjects)
                {
                    int count = p.Count;
                    if (count > pIndex)
                    {
                        return p[pIndex];
                    }
                    else
                    {
                        pIndex -= count;
                    }
                }
                return null;
            }
        }
        #endregion

        #region Internal
        /// <summary>
        /// Passes the close down to each top-level project, which closes its nested projects before
        /// its own documents.
        /// </summary>
        internal void Close()
        {
            foreach (BFXRemoteDocumentProject p in m_oProjects)
            {
                p.PackageClose();
            }
        }

        /// <summary>
        /// Reads the file from disk and validates the root element, its Version attribute and its
        /// ID attribute, throwing if any is missing or if the version is above VERSION. Returns the
        /// root element, whose Project children Load reads. Optional child elements that are absent
        /// leave their fields null.
        /// </summary>
        internal XElement LoadHeader()
        {
            XElement packageXel;
            XDocument doc = XDocument.Load(m_sFileName);
            packageXel = doc.Element(KEY_MIRILIX_REMOTE_PACKAGE);
            if (packageXel == null)
            {
                throw new Exception (Resources.StrRemoteDocumentInvalidRemotePackage);
            }

            XAttribute attribute = packageXel.Attribute(KEY_VERSION);
            if (attribute == null)
            {
                throw new Exception (Resources.StrRemoteDocumentInvalidRemotePackage);
            }
            m_dVersion = Double.Parse(attribute.Value, PDFUtil.NFI);
            if (m_dVersion > VERSION)
            {
                throw new Exception (Resources.StrRemoteDocumentInvalidRemotePackageVersion);
            }

            var provXel = packageXel.Element(KEY_PROVIDER);
            m_sProvider = provXel != null ? provXel.Value : null;

            // Version exactly 1 is accepted only from a fixed list of provider names, and it
            // grants NoRestriction. Any other accepted version, such as 1.1, requires
            // registration. A version-1 file with no Provider element has a null provider, which
            // falls to the default case and is rejected.
            if (m_dVersion == 1)
            {
                switch (m_sProvider)
                {
                    case "Debug":
                    case "BB-Bid":
                    case "Bluebook":
                        break;
                    default:
                        throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackageVersion);
                }
                m_ePermissions = RemotePermissionsEnum.NoRestriction;
            }
            else
            {
                m_ePermissions = RemotePermissionsEnum.RegistrationRequired;
            }

            attribute = packageXel.Attribute(KEY_ID);
            if (attribute == null)
            {
                throw new Exception (Resources.StrRemoteDocumentInvalidRemotePackageID);
            }
            m_sID = attribute.Value;

            var provUrlXel = packageXel.Element(KEY_PROVIDER_URL);
            m_sProviderURL = provUrlXel != null ? provUrlXel.Value : null;
            var logoUrlXel = packageXel.Element(KEY_LOGO_URL);
            m_sLogoURL = logoUrlXel != null ? logoUrlXel.Value : null;
            var userIDXel = packageXel.Element(KEY_USER_ID);
            m_sUserID = userIDXel != null ? userIDXel.Value : null;
            var userNameXel = packageXel.Element(KEY_USER_NAME);
            m_sUserName = userNameXel != null ? userNameXel.Value : null;
            var userTypeXel = packageXel.Element(KEY_USER_TYPE);
            m_sUserType = userTypeXel != null ? userTypeXel.Value : null;
            var compNameXel = packageXel.Element(KEY_COMPANY_NAME);
            m_sCompanyName = compNameXel != null ? compNameXel.Value : null;
            var dateXel = packageXel.Element(KEY_DATE);
            // Parsed with the invariant culture; a missing Date element yields DateTime.MinValue.
            m_oDate = dateXel != null ? DateTime.Parse(dateXel.Value, System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;
            return packageXel;
        }

        /// <summary>
        /// Runs the report step first, then merges the Project children of pXel into the projects
        /// already held. Because projects are matched by ID, calling Load again with more XML
        /// extends existing projects instead of duplicating them.
        /// </summary>
        internal void Load(XElement pXel)
        {
            m_iCount = -1;

            RemotePermissionsEnum permissions;
            ReportReturnEnum ret = ReportGet(out permissions);
            // On success the reported permissions replace the header's. On failure, a code of 100
            // or more aborts with an exception that uses the server message when one exists. A
            // lower code only logs the error and still takes the reported permissions. A WebError
            // result matches neither case and leaves the permissions unchanged.
            switch (ret)
            {
                case ReportReturnEnum.Sucess:
                    m_ePermissions = permissions;
                    break;
                case ReportReturnEnum.Failure:
                    if (LastErrorCode >= 100)
                    {
                        if (LastErrorMessage != null)
                        {
                            throw new Exception(Resources.StrError + " " + LastErrorCode.ToString() + " " + LastErrorMessage);
                        }
                        else
                        {
                            throw new Exception(Resources.StrRemoteDocumentCannotOpenBFXInvalidProvider);
                        }    
                    }
                    m_ePermissions = permissions;
                    PDFUtil.Report.Err(Resources.StrError + " " + LastErrorCode.ToString() + " " + LastErrorMessage);
                    break;
            }

            // A Project with no ID attribute gets a null id, which matches an existing project
            // whose ID is also null.
            foreach(XElement projXel in pXel.Elements(KEY_PROJECT))
            {
                bool merging = false;

                BFXRemoteDocumentProject project = null;
                string id = BFXRemoteDocumentProject.LoadID(projXel);
                foreach (BFXRemoteDocumentProject p in m_oProjects)
                {
                    if (p.ID == id)
                    {
                        merging = true;
                        project = p;
                        break;
                    }
                }

                // New top-level projects have no parent project. Merged projects keep their
                // existing name, ID and URL.
                if (project == null)
                {
                    project = new BFXRemoteDocumentProject(m_oDocuments, this, null);
                    m_oProjects.Add(project);
                }

                project.Load(projXel, merging);
            }
        }

        #endregion

        /// <summary>
        /// Name of the first top-level project, or an empty string when none has been loaded.
        /// </summary>
        public string MainProjectName
        {
            get
            {
                if (m_oProjects.Count > 0)
                {
                    return m_oProjects[0].Name;
                }
                return "";
            }
        }

        /// <summary>
        /// File name without its directory or extension.
        /// </summary>
        public override string ToString()
        {
            return Path.GetFileNameWithoutExtension(m_sFileName);
        }

        #region Packaging & Logging
        /// <summary>
        /// Outcome of a report exchange. WebError marks a failed request or an exception; Failure
        /// marks a reply that reports an error.
        /// </summary>
        internal enum ReportReturnEnum 
        { 
            Sucess = 0,
            WebError = 1,
            Failure = 2
        }

        /// <summary>
        /// Returns Sucess with NoRestriction without contacting anything, so Load always takes the
        /// success path through this call.
        /// </summary>
        internal ReportReturnEnum ReportGet(out RemotePermissionsEnum pPermissions)
        {
            pPermissions = RemotePermissionsEnum.NoRestriction;
            return ReportReturnEnum.Sucess;
        }

        /// <summary>
        /// Reports success without doing any work.
        /// </summary>
        internal ReportReturnEnum ReportPost()
        {
            return ReportReturnEnum.Sucess;
        }

        private const string BB_POST_URL = "http://www.vendor-files.example/FileExchange/BFXLogging.aspx";

        /// <summary>
        /// Sends the provider and user fields, with pAction, as a query string and parses the XML
        /// reply; the values are appended as they stand. Permissions stay RegistrationRequired
        /// unless a reply is parsed. Any exception, including a reply that fails to parse, is
        /// logged and returns WebError.
        /// </summary>
        private ReportReturnEnum ProcessReport(string pAction, out RemotePermissionsEnum pPermissions)
        {
            pPermissions = RemotePermissionsEnum.RegistrationRequired;

            WebUtil.Response response = null;
            try
            {
                System.Text.StringBuilder query = new System.Text.StringBuilder();
                String ProviderEncoded = m_sProvider;

                query.Append(BB_POST_URL);
                query.Append("?");
                query.Append("Provider="); query.Append(ProviderEncoded);
                query.Append("&");
                query.Append("UserID="); query.Append(m_sUserID);
                query.Append("&");
                query.Append("UserName="); query.Append(m_sUserName);
                query.Append("&");
                query.Append("UserType="); query.Append(m_sUserType);
                query.Append("&");
                query.Append("ActionType="); query.Append(pAction);

                // A failed read returns WebError and leaves the error fields untouched.
                if (!WebUtil.TryReadURL(query.ToString(), 10000, 1, out response))
                {
                    return ReportReturnEnum.WebError;
                }
                MemoryStream stream = new MemoryStream();
                Byte[] buffer = new Byte[4096];
                int len;

                do
                {
                    len = response.Content.Read(buffer, 0, 4096);
                    stream.Write(buffer, 0, len);
                } while (len != 0);

                stream.Position = 0;
                ReportResponse res = ParseResponseXML(stream);

                // A failing reply records its code and message but still passes back its
                // permissions and status. A successful reply that names a newer format than this
                // package's becomes a Failure with code 201, which is high enough to make Load
                // throw; permissions then stay RegistrationRequired.
                if (res.Status != ReportReturnEnum.Sucess)
                {
                    m_iLastErrorCode = res.Code;
                    m_sLastErrorMessage = res.Message;
                }
                else if (res.BFXVersion > m_dVersion)
                {
                    m_iLastErrorCode = 201;
                    m_sLastErrorMessage = Resources.StrRemoteDocumentInvalidBFXVersion;
                    return ReportReturnEnum.Failure;
                }
                pPermissions = res.BFXPermissions;
                return res.Status;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
                return ReportReturnEnum.WebError;
            }
            finally
            {
                if (response != null)
                {
                    response.Dispose();
                }                    
            }
        }

        /// <summary>
        /// Parses the buffered reply; the stream must be positioned at its start.
        /// </summary>
        private ReportResponse ParseResponseXML(MemoryStream pStream)
        {
            return new ReportResponse(pStream);
        }

        /// <summary>
        /// Parsed reply to a report request, built entirely in the constructor. Structural problems
        /// set Status to Failure with a message and leave Code at 0 instead of throwing. A missing
        /// Code attribute or a number that will not parse throws instead.
        /// </summary>
        class ReportResponse
        {
            /// <summary>
            /// Highest reply format version accepted.
            /// </summary>
            const double REPORT_VERSION = 1;

            const string KEY_MIRILIX_LOGGING_RESPONSE = "MirilixLoggingResponse";
            const string KEY_VERSION = "Version";
            const string KEY_RESULT = "Result";
            const string KEY_CODE = "Code";
            const string KEY_BFX_VERSION = "BFXVersion";
            const string KEY_BFX_PERMISSIONS = "BFXPermissions";
            const string KEY_MESSAGE = "Message";
            const string KEY_HELPURL = "HelpURL";

            int m_iCode;
            Double m_dBFXVersion;
            RemotePermissionsEnum m_eBFXPermissions;
            string m_sMessage;
            string m_sHelpURL;
            ReportReturnEnum m_eStatus;

            public ReportResponse(MemoryStream pStream)
            {
                string s = PDFUtil.StreamToString(pStream);
                Load(s);
            }

            public int Code { get { return m_iCode; } }
            public double BFXVersion { get { return m_dBFXVersion; } }
            public RemotePermissionsEnum BFXPermissions { get { return m_eBFXPermissions; } }
            public string Message { get { return m_sMessage; } }
            public string HelpURL { get { return m_sHelpURL; } }
            public ReportReturnEnum Status { get { return m_eStatus; } }

            private void Load(String pXmlString)
            {
                XElement bblXel;
                XDocument doc = XDocument.Parse(pXmlString);
                bblXel = doc.Element(KEY_MIRILIX_LOGGING_RESPONSE);
                if (bblXel == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponse;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }

                XAttribute attribute;
                attribute = bblXel.Attribute(KEY_VERSION);
                if (attribute == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponse;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }
                Double version = Double.Parse(attribute.Value, PDFUtil.NFI);
                if (version > REPORT_VERSION)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponseVersion;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }

                XElement resultXel = bblXel.Element(KEY_RESULT);
                if (resultXel == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponseNoResult;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }
                var bfxXel = resultXel.Element(KEY_BFX_VERSION);
                // Without a BFXVersion element, the outer VERSION constant is assumed. A package
                // at version 1 would then fail ProcessReport's newer-version check, while a
                // package at 1.1 would pass it.
                m_dBFXVersion = bfxXel != null ? Double.Parse(bfxXel.Value, PDFUtil.NFI) : VERSION;

                bfxXel = resultXel.Element(KEY_BFX_PERMISSIONS);
                // A permissions value of 0 means NoRestriction; 1, a missing element or any other
                // number means RegistrationRequired.
                Int32 iv = bfxXel != null ? Int32.Parse(bfxXel.Value) : 1;
                switch (iv)
                {
                    case 0:
                        m_eBFXPermissions = RemotePermissionsEnum.NoRestriction;
                        break;
                    default:
                    case 1:
                        m_eBFXPermissions = RemotePermissionsEnum.RegistrationRequired;
                        break;
                }

                // The Code attribute is required: if it is missing, Attribute returns null and
                // reading Value throws.
                m_iCode = Int32.Parse(resultXel.Attribute(KEY_CODE).Value);

                // Code 0 means success. Any other code is a Failure that carries the optional
                // Message and HelpURL.
                if (m_iCode == 0)
                {
                    m_eStatus = ReportReturnEnum.Sucess;
                    return;
                }
                m_eStatus = ReportReturnEnum.Failure;
                var msgXel = resultXel.Element(KEY_MESSAGE);
                m_sMessage = msgXel != null ? msgXel.Value : null;
                var helpUrlXel = resultXel.Element(KEY_HELPURL);
                m_sHelpURL = helpUrlXel != null ? helpUrlXel.Value : null;
            }
        }
        #endregion
    }

    /// <summary>
    /// A project node holding its own files and nested projects. Its document order is its own
    /// files first, then each nested project depth-first, and both the enumerator and the indexer
    /// follow that order.
    /// </summary>
    public class BFXRemoteDocumentProject : IEnumerable<BFXRemoteDocument>
    {
        private const string KEY_PROJECT_URL = "ProjectURL";
        private const string KEY_FILE = "File";

        private Documents m_oDocuments;
        private BFXRemoteDocumentPackage m_oRemotePackage;
        /// <summary>
        /// Parent project, or null for a top-level project.
        /// </summary>
        private BFXRemoteDocumentProject m_oParent;

        private string m_sName;
        private string m_sID;
        private string m_sProjectURL;

        private List<BFXRemoteDocumentProject> m_oProjects;
        private List<BFXRemoteDocument> m_oFiles;
        /// <summary>
        /// Cached document count for this subtree; -1 means it must be recomputed.
        /// </summary>
        private int m_iCount;

        internal BFXRemoteDocumentProject(Documents pDocuments, BFXRemoteDocumentPackage pRemotePackage, BFXRemoteDocumentProject pParent)
        {
            m_oDocuments = pDocuments;
            m_oRemotePackage = pRemotePackage;
            m_oParent = pParent;
            m_oProjects = new List<BFXRemoteDocumentProject>();
            m_oFiles = new List<BFXRemoteDocument>();
            m_iCount = -1;
        }

        #region Properties
        public string Name { get { return m_sName; } }
        public string ID { get { return m_sID; } }
        public string ProjectURL { get { return m_sProjectURL; } }
        public BFXRemoteDocumentPackage Package { get { return m_oRemotePackage; } }
        public List<BFXRemoteDocumentProject> Projects { get { return m_oProjects; } }
        public List<BFXRemoteDocument> Files { get { return m_oFiles; } }

        /// <summary>
        /// Adds this project's own files to the Count of each nested project and caches the result.
        /// A Load resets this cache and the caches of the nested projects it reloads.
        /// </summary>
        public int Count  
        {   
            get
            {
                if (m_iCount != -1)
                {
                    return m_iCount;
                }
                int count = m_oFiles.Count;
                foreach (BFXRemoteDocumentProject p in m_oProjects)
                {
                    count += p.Count;
                }
                m_iCount = count;
                return m_iCount;
            }
        }
        #endregion

        #region IEnumerable Methods
        public IEnumerator<BFXRemoteDocument> GetEnumerator()
        {
            foreach (BFXRemoteDocument doc in m_oFiles)
            {
                yield return doc;
            }
            foreach (BFXRemoteDocumentProject p in m_oProjects)
            {
                foreach (BFXRemoteDocument doc in p)
                {
                    yield return doc;
                }
            }
        }

        System.Collections.IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (BFXRemoteDocument doc in m_oFiles)
            {
                yield return doc;
            }
            foreach (BFXRemoteDocumentProject p in m_oProjects)
            {
                foreach (BFXRemoteDocument doc in p)
                {
                    yield return doc;
                }
            }
        }
        #endregion

        #region Indexers
        /// <summary>
        /// Indexes this project's own files first, then subtracts each nested project's Count, as
        /// the package indexer does. Example: with 2 own files and one nested project of 4
        /// documents, index 3 becomes 1 and returns that project's item 1. Index 6 or more returns
        /// null.
        /// </summary>
        public BFXRemoteDocument this[int pIndex]
        {
            get
            {
                if (pIndex < m_oFiles.Count)
                {
                    return m_oFiles[pIndex];
                }
                pIndex -= m_oFiles.Count;

                foreach (BFXRemoteDocumentProject p in m_oProjects)
                {
                    int count = p.Count;
                    if (count > pIndex)
                    {
                        return p[pIndex];
                    }
                    else
                    {
                        pIndex -= count;
                    }
                }
                return null;
            }
        }
        #endregion

        #region Internal Methods
        /// <summary>
        /// Returns the ID attribute of a Project element, or null if it is absent. Both the package
        /// and project Load methods use it to match existing projects.
        /// </summary>
        internal static string LoadID(XElement pXel)
        {
            XAttribute attribute;
            attribute = pXel.Attribute(BFXRemoteDocumentPackage.KEY_ID);
            if (attribute == null)
            {
                return null;
            }
            return attribute.Value;
        }

        /// <summary>
        /// When pMerging is false, the name, ID and URL are read from pXel; when it is true, the
        /// existing values are kept and only children are added or updated. Nested projects merge
        /// by ID exactly as in the package's Load, and File elements are then matched by ID against
        /// the files already loaded.
        /// </summary>
        internal void Load(XElement pXel, bool pMerging)
        {
            m_iCount = -1;

            if (pMerging == false)
            {
                XAttribute attribute;
                attribute = pXel.Attribute(BFXRemoteDocumentPackage.KEY_NAME);
                this.m_sName = attribute != null ? attribute.Value : null;
                attribute = pXel.Attribute(BFXRemoteDocumentPackage.KEY_ID);
                this.m_sID = attribute != null ? attribute.Value : null;
                var projUrlXel = pXel.Element(KEY_PROJECT_URL);
                this.m_sProjectURL = projUrlXel != null ? projUrlXel.Value : null;
            }

            foreach (XElement projXel in pXel.Elements(BFXRemoteDocumentPackage.KEY_PROJECT))
            {
                bool merging = false;

                BFXRemoteDocumentProject project = null;
                string id = LoadID(projXel);
                foreach (BFXRemoteDocumentProject p in m_oProjects)
                {
                    if (p.ID == id)
                    {
                        merging = true;
                        project = p;
                        break;
                    }
                }

                if (project == null)
                {
                    // Nested projects get this project as their parent and share the same package.
                    project = new BFXRemoteDocumentProject(m_oDocuments, m_oRemotePackage, this);
                    m_oProjects.Add(project);
                }

                project.Load(projXel, merging);
            }

            foreach (XElement fileXel in pXel.Elements(KEY_FILE))
            {
                BFXRemoteDocument remote = null;
                string id = BFXRemoteDocument.LoadID(fileXel);
                foreach (BFXRemoteDocument f in m_oFiles)
                {
                    if (f.ID == id)
                    {
                        remote = f;
                        break;
                    }
                }

                // Files with no match are opened through Documents. A document whose open result
                // is anything other than Success is dropped and is not counted.
                if (remote == null)
                {
                    Documents.DocumentOpenResultEnu open;
                    remote = m_oDocuments.OpenRemoteDocument(m_oRemotePackage, this, fileXel, out open);
                    if (open == Documents.DocumentOpenResultEnu.Success)
                    {
                        m_oFiles.Add(remote);
                    }
                }
                else
                {
                    // A file already held is reloaded in merge mode rather than opened again.
                    remote.Load(fileXel, true);
                }
            }
        }

        /// <summary>
        /// Closes nested projects depth-first before this project's own documents, passing this
        /// project to each document.
        /// </summary>
        internal void PackageClose()
        {
            foreach (BFXRemoteDocumentProject p in m_oProjects)
            {
                p.PackageClose();
            }
            foreach (BFXRemoteDocument r in m_oFiles)
            {
                r.PackageClose(this);
            }
        }
        #endregion
    }
}
