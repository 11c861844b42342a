/*
 * Represents a remote package file that groups remote documents into projects. LoadHeader parses
 * the XML root, checks its version, sets default permissions and reads the provider and user
 * header fields, then returns the root element that Load takes. Load applies the reporting result
 * to the permissions, throwing on serious errors, and builds or merges projects keyed by project
 * ID. Callers see the documents of all projects as one flat sequence, with a cached count and an
 * indexer that walks the projects in order. A reporting helper builds a request from the header
 * fields and parses a versioned XML reply into a status, permissions and error details.
 */
using Mirilix.Core.SharedUtilities;
using Mirilix.Core.Utilities;
using DradeZa.Properties;
using DradeZa.Util;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml.Linq;

namespace DradeZa.Remote
{
    /// <summary>
    /// Package of remote documents
    /// </summary>
    public class BFXRemoteDocumentPackage : IEnumerable<BFXRemoteDocument>
    {
        /// <summary>
        /// Highest package version that LoadHeader accepts, and the BFX version assumed when a
        /// report reply omits one.
        /// </summary>
        private const double VERSION = 1.1;

        // BB-Bid = 0, early versions no restrictions
        // Current version is RegistrationRequired by default
        public enum RemotePermissionsEnum
        {
            NoRestriction = 0,
            RegistrationRequired = 1
        }

        // XML Keys
        private const string KEY_VERSION = "Version";
        internal const string KEY_NAME = "Name";
        internal const string KEY_ID = "ID";
        internal const string KEY_DATE = "Date";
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
        private List<BFXRemoteDocumentProject> m_oProjects;

        /// <summary>
        /// Stays -1 until LoadHeader parses the Version attribute; ProcessReport compares the
        /// server's BFX version against it.
        /// </summary>
        private double m_dVersion;

        /// <summary>
        /// LoadHeader sets this from the version and provider, and Load then overwrites it from the
        /// report result.
        /// </summary>
        private RemotePermissionsEnum m_ePermissions;
        /// <summary>
        /// Caller-supplied check; when it returns false, CheckUserPermission reports
        /// RegistrationRequired whatever m_ePermissions holds.
        /// </summary>
        private Func<bool> m_oCheckUserPermisions;

        // Header Properties
        private string m_sID;
        private string m_sProvider;
        private string m_sProviderURL;
        private string m_sLogoURL;
        /// <summary>
        /// Cached by Logo after the first successful fetch.
        /// </summary>
        private PDFGraphics.Rendering.PDFGraphicsTypes.INativeBitmap m_oLogo;
        private string m_sUserID;
        private string m_sUserName;
        private string m_sUserType;
        private string m_sCompanyName;
        private DateTime m_oDate;

        /// <summary>
        /// -1 means not yet computed; Load resets it because the project list can change.
        /// </summary>
        private int m_iCount;
        /// <summary>
        /// Filled by ProcessReport from a refusing reply, or set to 201 on a version mismatch; Load
        /// uses the code to decide whether to throw.
        /// </summary>
        private int m_iLastErrorCode;
        private string m_sLastErrorMessage;
        /// <summary>
        /// Unique per package, taken from UniqueID in the constructor.
        /// </summary>
        private int m_iProgressID;

        // Reporting URL
        private const string BB_POST_URL = "http://reports.example/FileExchange/BFXLogging.aspx";

        /// <summary>
        /// Sucess is 0. WebError covers failed or throwing requests, and Failure covers a parsed
        /// reply that refuses.
        /// </summary>
        internal enum ReportReturnEnum
        {
            Sucess = 0,
            WebError,
            Failure
        }

        /// <summary>
        /// Parses the reporting reply. Like the post reply, it reads the whole stream at
        /// construction, and Status stays Sucess, the enum's zero value, unless Load sets Failure.
        /// </summary>
        private class ReportResponse
        {
            // XML Keys
            private const double REPORT_VERSION = 1.0;
            private const string KEY_MIRILIX_LOGGING_RESPONSE = "MirilixLoggingResponse";
            private const string KEY_VERSION = "Version";
            private const string KEY_RESULT = "Result";
            private const string KEY_CODE = "Code";
            private const string KEY_BFX_VERSION = "BFXVersion";
            private const string KEY_BFX_PERMISSIONS = "BFXPermissions";
            private const string KEY_MESSAGE = "Message";
            private const string KEY_HELPURL = "HelpURL";

            private int m_iCode;
            private double m_dBFXVersion;
            private RemotePermissionsEnum m_eBFXPermissions;
            private string m_sMessage;
            private string m_sHelpURL;
            private ReportReturnEnum m_eStatus;

            public ReportResponse(MemoryStream pStream)
            {
                string sResult = PDFUtil.StreamToString(pStream);
                Load(sResult);
            }

            public int Code
            {
                get { return m_iCode; }
            }

            public double BFXVersion
            {
                get { return m_dBFXVersion; }
            }

            public RemotePermissionsEnum BFXPermissions
            {
                get { return m_eBFXPermissions; }
            }

            public string Message
            {
                get { return m_sMessage; }
            }

            public string HelpURL
            {
                get { return m_sHelpURL; }
            }

            public ReportReturnEnum Status
            {
                get { return m_eStatus; }
            }

            /// <summary>
            /// A missing root, missing Version, version above 1.0 or missing Result each give
            /// Failure with a resource message. These early exits leave Code at 0, BFXVersion at 0
            /// and BFXPermissions at the enum's zero value, NoRestriction.
            /// </summary>
            private void Load(string pXmlString)
            {
                XElement xel = XDocument.Parse(pXmlString).Element(KEY_MIRILIX_LOGGING_RESPONSE);

                if (xel == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponse;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }

                XAttribute xatt = xel.Attribute(KEY_VERSION);

                if (xatt == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponse;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }

                if (double.Parse(xatt.Value, PDFUtil.NFI) > REPORT_VERSION)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponseVersion;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }

                XElement xelResult = xel.Element(KEY_RESULT);

                if (xelResult == null)
                {
                    m_sMessage = Resources.StrRemoteDocumentInvalidLoggingResponseNoResult;
                    m_eStatus = ReportReturnEnum.Failure;
                    return;
                }

                var eBFXVersion = xelResult.Element(KEY_BFX_VERSION);
                // An absent BFXVersion defaults to the package VERSION, 1.1. Against a 1.0 package
                // file, that default exceeds m_dVersion, so ProcessReport reports code 201.
                m_dBFXVersion = eBFXVersion != null ? double.Parse(eBFXVersion.Value, PDFUtil.NFI) : BFXRemoteDocumentPackage.VERSION;

                var eBFXPermissions = xelResult.Element(KEY_BFX_PERMISSIONS);
                // Absent permissions count as 1. 0 gives NoRestriction and any other integer gives
                // RegistrationRequired. Permissions are read before Code, so they are set even on
                // a refusing reply.
                switch (eBFXPermissions != null ? int.Parse(eBFXPermissions.Value) : 1)
                {
                    case 0:
                        m_eBFXPermissions = RemotePermissionsEnum.NoRestriction;
                        break;
                    case 1:
                    default:
                        m_eBFXPermissions = RemotePermissionsEnum.RegistrationRequired;
                        break;
                }

                // The Code attribute must be present. 0 means success; anything else means failure
                // with an optional Message and HelpURL.
                m_iCode = int.Parse(xelResult.Attribute(KEY_CODE).Value);

                if (m_iCode == 0)
                {
                    m_eStatus = ReportReturnEnum.Sucess;
                    return;
                }

                // Error
                m_eStatus = ReportReturnEnum.Failure;
                var eMessage = xelResult.Element(KEY_MESSAGE);
                m_sMessage = eMessage != null ? eMessage.Value : null;

                eMessage = xelResult.Element(KEY_HELPURL);
                m_sHelpURL = eMessage != null ? eMessage.Value : null;
            }
        }

        /// <summary>
        /// Stores the caller's permission check and wraps it in CheckUserPermission, which yields
        /// the package's permissions only while that check returns true. The count starts
        /// uncomputed and the version at -1.
        /// </summary>
        internal BFXRemoteDocumentPackage(Documents pDocuments, string pFileName, bool pReader, Func<bool> pCheckUserPermisions)
        {
            m_iProgressID = UniqueID.Get();
            m_oDocuments = pDocuments;
            m_sFileName = pFileName;
            m_bReader = pReader;
            m_oProjects = new List<BFXRemoteDocumentProject>();

            m_dVersion = -1;

            m_ePermissions = RemotePermissionsEnum.RegistrationRequired;
            m_oCheckUserPermisions = pCheckUserPermisions;

            CheckUserPermission = () =>
            {
                return m_oCheckUserPermisions() ? m_ePermissions : RemotePermissionsEnum.RegistrationRequired;
            };

            m_iCount = -1;
            m_iLastErrorCode = 0;
            m_sLastErrorMessage = null;
        }

        internal Func<RemotePermissionsEnum> CheckUserPermission { get; }

        internal bool Reader
        {
            get { return m_bReader; }
        }

        public string ID
        {
            get { return m_sID; }
        }

        public string Provider
        {
            get { return m_sProvider; }
        }

        public string ProviderURL 
        {
            get { return m_sProviderURL; }
        }

        public string UserID
        {
            get { return m_sUserID; }
        }

        public string UserName
        {
            get { return m_sUserName; }
        }

        public string UserType
        {
            get { return m_sUserType; }
        }

        public string CompanyName
        {
            get { return m_sCompanyName; }
        }

        public DateTime Date
        {
            get { return m_oDate; }
        }

        public int LastErrorCode
        {
            get { return m_iLastErrorCode; }
        }

        public string LastErrorMessage
        {
            get { return m_sLastErrorMessage; }
        }

        public int ProgressID
        {
            get { return m_iProgressID; }
        }

        public string PathRoot
        {
            get { return Path.GetDirectoryName(m_sFileName); }
        }

        /// <summary>
        /// Fetches and decodes the logo on first use and caches it. Returns null when there is no
        /// URL, when the read fails, or when decoding throws (reported). A failed attempt is not
        /// cached, so each later access tries again.
        /// </summary>
        public PDFGraphics.Rendering.PDFGraphicsTypes.INativeBitmap Logo
        {
            get
            {
                if (m_oLogo != null)
                {
                    return m_oLogo;
                }

                if (m_sLogoURL != null)
                {
                    WebUtil.Response oResponse = null;
                    try
                    {
                        bool bSuccess = WebUtil.TryReadURL(m_sLogoURL, 20000, 3, out oResponse);

                        if (!bSuccess)
                        {
                            return null;
                        }

                        MemoryStream oBufferStream = new MemoryStream();
                        byte[] byBuffer = new byte[4096];
                        int iRead = -1;

                        do
                        {
                            iRead = oResponse.Content.Read(byBuffer, 0, 4096);
                            oBufferStream.Write(byBuffer, 0, iRead);
                        } while (iRead != 0);

                        oBufferStream.Position = 0;
                        m_oLogo = new PDFGraphicsWin.GDI.PDFBitmapGDI(new System.Drawing.Bitmap(oBufferStream));
                    }
                    catch (Exception oException)
                    {
                        PDFUtil.Report.Err(oException);
                        m_oLogo = null;
                    }
                    finally
                    {
                        if (oResponse != null)
                        {
                            oResponse.Dispose();
                        }
                    }
                }

                return m_oLogo;
            }
        }

        /// <summary>
        /// Sums the project counts once and caches the total; projects of 3 and 5 documents give 8
        /// until Load resets the cache.
        /// </summary>
        public int Count
        {
            get
            {
                if (m_iCount != -1)
                {
                    return m_iCount;
                }

                int iCount = 0;

                foreach (BFXRemoteDocumentProject oProject in m_oProjects)
                {
                    iCount += oProject.Count;
                }

                m_iCount = iCount;

                return m_iCount;
            }
        }

        /// <summary>
        /// Yields documents project by project in list order; the non-generic enumerator repeats
        /// the same walk.
        /// </summary>
        public IEnumerator<BFXRemoteDocument> GetEnumerator()
        {
            foreach (BFXRemoteDocumentProject oProject in m_oProjects)
            {
                foreach (BFXRemoteDocument oDoc in oProject)
                {
                    yield return oDoc;
                }
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (BFXRemoteDocumentProject oProject in m_oProjects)
            {
                foreach (BFXRemoteDocument oDoc in oProject)
                {
                    yield return oDoc;
                }
            }
        }

        /// <summary>
        /// Treats all projects as one list by subtracting each project's count until the index
        /// falls inside a project. With projects of 3 and 5, index 4 skips the first project (4 - 3
        /// = 1) and returns item 1 of the second. An index of 8 or more returns null.
        /// </summary>
        public BFXRemoteDocument this[int pIndex]
        {
            get
            {
                foreach (BFXRemoteDocumentProject oProject in m_oProjects)
                {
                    int iProjectCount = oProject.Count;

                    if (iProjectCount > pIndex)
                    {
                        return oProject[pIndex];
                    }
                    else
                    {
                        pIndex -= iProjectCount;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Notifies each project in turn through PackageClose.
        /// </summary>
        internal void Close()
        {
            foreach (BFXRemoteDocumentProject oProject in m_oProjects)
            {
                oProject.PackageClose();
            }
        }

        /// <summary>
        /// Reads the file from disk and throws with a resource message when the root element, its
        /// Version or its ID is missing, or when the version exceeds 1.1. Optional elements become
        /// null and a missing Date becomes DateTime.MinValue. Date is parsed with the invariant
        /// culture and Version with PDFUtil.NFI.
        /// </summary>
        internal XElement LoadHeader()
        {
            XElement xelPackage = XDocument.Load(m_sFileName).Element(KEY_MIRILIX_REMOTE_PACKAGE);

            if (xelPackage == null)
            {
                throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackage);
            }

            // VERSION
            XAttribute xatt = xelPackage.Attribute(KEY_VERSION);
            if (xatt == null)
            {
                throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackage);
            }

            m_dVersion = double.Parse(xatt.Value, PDFUtil.NFI);

            if (m_dVersion > VERSION)
            {
                throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackageVersion);
            }

            // PROVIDER
            XElement xel = xelPackage.Element(KEY_PROVIDER);
            m_sProvider = xel != null ? xel.Value : null;

            // A version 1.0 file is accepted only from the three listed provider names, which get
            // NoRestriction; any other provider is refused with the version message. Other
            // accepted versions start as RegistrationRequired.
            if (m_dVersion == 1.0)
            {
                switch (m_sProvider)
                {
                    case "Debug":
                    case "BB-Bid":
                    case "Bluebook":
                        m_ePermissions = RemotePermissionsEnum.NoRestriction;
                        break;
                    default:
                        throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackageVersion);
                }
            }
            else
            {
                m_ePermissions = RemotePermissionsEnum.RegistrationRequired;
            }

            // ID
            xatt = xelPackage.Attribute(KEY_ID);
            if (xatt == null)
            {
                throw new Exception(Resources.StrRemoteDocumentInvalidRemotePackageID);
            }

            m_sID = xatt.Value;

            // PROVIDER URL
            xel = xelPackage.Element(KEY_PROVIDER_URL);
            m_sProviderURL = xel != null ? xel.Value : null;

            // LOGO URL
            xel = xelPackage.Element(KEY_LOGO_URL);
            m_sLogoURL = xel != null ? xel.Value : null;

            // USER ID
            xel = xelPackage.Element(KEY_USER_ID);
            m_sUserID = xel != null ? xel.Value : null;

            // USER NAME
            xel = xelPackage.Element(KEY_USER_NAME);
            m_sUserName = xel != null ? xel.Value : null;

            // USER TYPE
            xel = xelPackage.Element(KEY_USER_TYPE);
            m_sUserType = xel != null ? xel.Value : null;

            // COMPANY NAME
            xel = xelPackage.Element(KEY_COMPANY_NAME);
            m_sCompanyName = xel != null ? xel.Value : null;

            // DATE
            xel = xelPackage.Element(KEY_DATE);
            m_oDate = xel != null ? DateTime.Parse(xel.Value, System.Globalization.CultureInfo.InvariantCulture) : DateTime.MinValue;

            return xelPackage;
        }

        /// <summary>
        /// Resets the cached count, applies the report outcome to m_ePermissions, then merges the
        /// projects.
        /// </summary>
        internal void Load(XElement pXel)
        {
            m_iCount = -1;

            RemotePermissionsEnum ePermissions;

            ReportReturnEnum eReturn = ReportGet(out ePermissions);

            // Failure with LastErrorCode 100 or above aborts the load with an exception that
            // carries the code and message when a message exists. A lower code is only logged, and
            // its permissions are kept. WebError changes nothing and leaves the permissions from
            // LoadHeader.
            switch(eReturn)
            {
                case ReportReturnEnum.Sucess:
                    m_ePermissions = ePermissions;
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
                    else
                    {
                        m_ePermissions = ePermissions;
                        DradeZa.Util.PDFUtil.Report.Err(Resources.StrError + " " + LastErrorCode.ToString() + " " + LastErrorMessage);
                    }
                    break;
            }

            // Each Project element is matched by ID against the projects already held. A match is
            // reloaded in merge mode; otherwise a new project is created and appended, so a
            // project ID is not added twice.
            foreach (XElement xelProject in pXel.Elements(KEY_PROJECT))
            {
                bool bMerging = false;
                BFXRemoteDocumentProject oProject = null;
                string sProjectID = BFXRemoteDocumentProject.LoadID(xelProject);

                foreach (BFXRemoteDocumentProject oProjectExisting in m_oProjects)
                {
                    if (oProjectExisting.ID == sProjectID)
                    {
                        bMerging = true;
                        oProject = oProjectExisting;
                        break;
                    }
                }

                if (oProject == null)
                {
                    oProject = new BFXRemoteDocumentProject(m_oDocuments, this, null);
                    m_oProjects.Add(oProject);
                }

                oProject.Load(xelProject, bMerging);
            }
        }

        /// <summary>
        /// Name of the first project, or an empty string when there are none.
        /// </summary>
        public string MainProjectName
        {
            get
            {
                if (m_oProjects.Count > 0)
                {
                    return m_oProjects[0].Name;
                }
                else
                {
                    return "";
                }
            }
        }

        /// <summary>
        /// File name without its directory or extension.
        /// </summary>
        public override string ToString()
        {
            return Path.GetFileNameWithoutExtension(m_sFileName);
        }

        /// <summary>
        /// Returns Sucess with NoRestriction without any request, so Load takes the success branch
        /// every time and sets m_ePermissions to NoRestriction.
        /// </summary>
        internal ReportReturnEnum ReportGet(out RemotePermissionsEnum pPermissions)
        {
            pPermissions = RemotePermissionsEnum.NoRestriction;
            return ReportReturnEnum.Sucess;
        }

        /// <summary>
        /// Reports Sucess without any request.
        /// </summary>
        internal ReportReturnEnum ReportPost()
        {
            return ReportReturnEnum.Sucess;
        }

        /// <summary>
        /// Requests the reporting URL with the provider, user ID, user name, user type and action
        /// appended as query parameters, each value added as it stands. Returns WebError when the
        /// read fails or anything throws (reported); in those cases pPermissions stays
        /// RegistrationRequired. Otherwise it returns the reply's status.
        /// </summary>
        private ReportReturnEnum ProcessReport(string pAction, out RemotePermissionsEnum pPermissions)
        {
            pPermissions = RemotePermissionsEnum.RegistrationRequired;
            WebUtil.Response oResponse = null;

            try
            {
                StringBuilder oURL = new StringBuilder();
                string provider = m_sProvider;
                
                oURL.Append(BB_POST_URL);
                oURL.Append("?Provider=");
                oURL.Append(provider);
                oURL.Append("&UserID=");
                oURL.Append(m_sUserID);
                oURL.Append("&UserName=");
                oURL.Append(m_sUserName);
                oURL.Append("&UserType=");
                oURL.Append(m_sUserType);
                oURL.Append("&ActionType=");
                oURL.Append(pAction);

                bool bSuccess = WebUtil.TryReadURL(oURL.ToString(), 10000, 1, out oResponse);

                if (!bSuccess)
                {
                    return ReportReturnEnum.WebError;
                }

                MemoryStream oBufferStream = new MemoryStream();
                byte[] byBuffer = new byte[4096];
                int iRead = -1;

                do
                {
                    iRead = oResponse.Content.Read(byBuffer, 0, 4096);
                    oBufferStream.Write(byBuffer, 0, iRead);
                } while (iRead != 0);

                oBufferStream.Position = 0;

                ReportResponse oReportResponse = ParseResponseXML(oBufferStream);
                // A refusing reply records its code and message. An accepted reply whose
                // BFXVersion exceeds this file's version becomes Failure with code 201, for
                // example a server version of 1.1 against a 1.0 file. This is the only branch that
                // returns before copying the permissions.
                if (oReportResponse.Status != ReportReturnEnum.Sucess)
                {
                    m_iLastErrorCode = oReportResponse.Code;
                    m_sLastErrorMessage = oReportResponse.Message;
                }

                else if (oReportResponse.BFXVersion > m_dVersion)
                {
                    m_iLastErrorCode = 201;
                    m_sLastErrorMessage = Resources.StrRemoteDocumentInvalidBFXVersion;
                    return ReportReturnEnum.Failure;
                }

                // On a refusal, the reply's permissions are still passed out alongside Failure,
                // and Load keeps them when the code is below 100.
                pPermissions = oReportResponse.BFXPermissions;
                return oReportResponse.Status;
            }
            catch (Exception oException)
            {
                PDFUtil.Report.Err(oException);
                return ReportReturnEnum.WebError;
            }
            finally
            {
                if (oResponse != null)
                {
                    oResponse.Dispose();
                }
            }
        }

        private ReportResponse ParseResponseXML(MemoryStream pStream)
        {
            return new ReportResponse(pStream);
        }
    }
}
