/*
 * Keeps a list of trusted certificates in memory and saves it as an XML file at a configured path.
 * The one shared instance is created on first use of Identities. Callers Open it to load the file,
 * change the list with TryAdd and Delete, and then Close it. Close writes the list back only for a
 * read-write session, and empties it in either case. Each TrustedID keeps the certificate's DER
 * bytes plus its thumbprint, validity dates and subject and issuer names, and reads and writes
 * these as child elements of one TrustedID element.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Core.Utilities.Dependencies;
using Mirilix.Core.Utilities.IO;
using DradeZa.Util;

namespace DradeZa.Forms.Signature
{
    public class TrustedIdentities : IEnumerable<TrustedIdentities.TrustedID>
    {
        public enum TrustedIdentityOpenMode
        {
            ReadOnly,
            ReadWrite
        }

        private static TrustedIdentities TRUSTED_IDENTITIES_SINGLETON;

        /// <summary>
        /// Element and attribute names of the saved XML; renaming any of them leaves files already
        /// saved unreadable by Open.
        /// </summary>
        private const string PREFERENCE_HEADER = "RevuTrustedIDs";
        private const string PREFERENCE_VERSION = "Version";
        /// <summary>
        /// Format version written by Close; Open rejects a file whose Version parses above it, so
        /// Version 2 returns false while 0.5 or 1 loads.
        /// </summary>
        private const double PREFERENCE_VERSION_VALUE = 1;
        private const string PREFERENCE_TRUSTEDID = "TrustedID";
        private const string PREFERENCE_RAW = "Raw";
        private const string PREFERENCE_SUBJECT = "Subject";
        private const string PREFERENCE_ISSUER = "Issuer";
        private const string PREFERENCE_THUMBPRINT = "Thumbprint";
        private const string PREFERENCE_VALIDFROM = "ValidFrom";
        private const string PREFERENCE_VALIDTO = "ValidTo";

        private List<TrustedID> m_oTrustedIDs;
        /// <summary>
        /// Close writes the file only when this is ReadWrite; Open sets the requested mode only
        /// after a full load, or when no file exists yet.
        /// </summary>
        private TrustedIdentityOpenMode m_eOpenMode;

        public static TrustedIdentities Identities
        {
            get
            {
                if (TRUSTED_IDENTITIES_SINGLETON == null)
                {
                    TRUSTED_IDENTITIES_SINGLETON = new TrustedIdentities();
                }
                return TRUSTED_IDENTITIES_SINGLETON;
            }
        }

        public TrustedIdentityOpenMode OpenMode => m_eOpenMode;


        public int Count => m_oTrustedIDs.Count;

        public TrustedID this[int pIndex]
        {
            get
            {
                return m_oTrustedIDs[pIndex];
            }
        }

        private TrustedIdentities()
        {
            m_oTrustedIDs = new List<TrustedID>();
            m_eOpenMode = TrustedIdentityOpenMode.ReadOnly;
        }

        /// <summary>
        /// Returns false on any load failure and leaves the open mode read-only, so a later Close
        /// does not rewrite the file from whatever is in memory.
        /// </summary>
        public bool Open(TrustedIdentityOpenMode pOpenMode)
        {
            IFileSource oFileSource = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(APreferences.Keg.SignatureTrustedIdentitiesPath);
            // With no file there is nothing to load: the requested mode is taken as is and the
            // current list is left untouched, so a ReadWrite session started from scratch creates
            // the file on Close.
            if (!oFileSource.FileExists())
            {
                m_eOpenMode = pOpenMode;
                return true;
            }
            else
            {
                BBFileAccessResult eAccess = oFileSource.CheckFileAccess();

                // These results mean the file cannot be written, so a ReadWrite open fails at
                // once, while a ReadOnly open still goes on to read the file.
                switch (eAccess)
                {
                    case BBFileAccessResult.AccessDeniedByACL:
                    case BBFileAccessResult.Cloud:
                    case BBFileAccessResult.LockedByOtherProcess:
                    case BBFileAccessResult.NoFileSystemAssociatedWithPath:
                        if (pOpenMode == TrustedIdentityOpenMode.ReadWrite)
                        {
                            return false;
                        }
                        break;
                    default:
                        break;
                }
            }

            m_eOpenMode = TrustedIdentityOpenMode.ReadOnly;
            try
            {
                // The list is cleared before parsing, so entries read before an exception stay in
                // memory while the mode stays read-only.
                m_oTrustedIDs.Clear();
                XDocument xDoc;
                using (StreamReader sr = oFileSource.OpenText())
                {
                    xDoc = XDocument.Load(sr);
                }
                XElement header = xDoc.Element(PREFERENCE_HEADER);
                if (header == null)
                {
                    return false;
                }
                // The version is parsed with the same number format Close writes it with, so the
                // decimal separator matches whatever the current culture is; a missing Version
                // attribute throws and the catch below returns false.
                if (double.Parse(header.Attribute(PREFERENCE_VERSION).Value, PDFUtil.NFI) > PREFERENCE_VERSION_VALUE)
                {
                    return false;
                }

                IEnumerable<XElement> trustedIDEnumerator = header.Elements(PREFERENCE_TRUSTEDID);
                if (trustedIDEnumerator == null)
                {
                    return false;
                }
                foreach (XElement trustedIDXml in trustedIDEnumerator)
                {
                    // An element missing any expected child throws while it is built, which ends
                    // the whole load through the catch below.
                    TrustedID trustedID = new TrustedID(trustedIDXml);
                    m_oTrustedIDs.Add(trustedID);
                }
                m_eOpenMode = pOpenMode;
                return true;
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
            return false;
        }

        public bool Close()
        {
            // A read-only session just drops the list without touching the file.
            if (m_eOpenMode == TrustedIdentityOpenMode.ReadOnly)
            {
                m_oTrustedIDs.Clear();
                return true;
            }

            try
            {
                // The whole file is rewritten from the list, so an entry deleted in memory is also
                // gone from disk.
                using (Stream oStream = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(APreferences.Keg.SignatureTrustedIdentitiesPath).OpenFile(BBFileMode.Create, BBFileAccess.Write, BBFileShare.Write))
                {
                    XmlWriterSettings xws = new XmlWriterSettings();
                    xws.Encoding = System.Text.Encoding.UTF8;
                    xws.Indent = true;
                    // The writer closes the file stream when it is disposed, which flushes the XML
                    // before the outer using ends.
                    xws.CloseOutput = true;
                    using (XmlWriter xWriter = XmlWriter.Create(oStream, xws))
                    {
                        xWriter.WriteStartDocument();
                        xWriter.WriteStartElement(PREFERENCE_HEADER);
                        xWriter.WriteAttributeString(PREFERENCE_VERSION, PREFERENCE_VERSION_VALUE.ToString(PDFUtil.NFI));
                        foreach (TrustedID trustedID in m_oTrustedIDs)
                        {
                            xWriter.WriteStartElement(PREFERENCE_TRUSTEDID);
                            trustedID.SaveXml(xWriter);
                            xWriter.WriteEndElement();
                        }
                        xWriter.WriteEndElement();
                        xWriter.WriteEndDocument();
                    }

                    // The list is emptied only after a successful write; on an exception it is
                    // kept and false is returned.
                    m_oTrustedIDs.Clear();
                }
                return true;
            }
            catch (Exception exception)
            {
                PDFUtil.Report.Err(exception);
            }
            return false;
        }

        /// <summary>
        /// Duplicates are found only by thumbprint; a certificate already listed returns false with
        /// pTrustedID null, and the existing entry stays as it is.
        /// </summary>
        public bool TryAdd(X509Certificate2 pCert, out TrustedID pTrustedID)
        {
            pTrustedID = null;
            if (Lookup(pCert.Thumbprint) == null)
            {
                pTrustedID = new TrustedID(pCert);
                m_oTrustedIDs.Add(pTrustedID);
                return true;
            }
            return false;
        }

        public void Delete(TrustedID pTrustedID)
        {
            // TrustedID does not override equality, so only the very instance held in the list is
            // removed; a separate instance built from the same certificate is not matched.
            m_oTrustedIDs.Remove(pTrustedID);
        }

        /// <summary>
        /// Linear scan with exact, case-sensitive string comparison, so thumbprints that differ
        /// only in letter case do not match.
        /// </summary>
        public TrustedID Lookup(string pThumbprint)
        {
            foreach (TrustedID trustedID in m_oTrustedIDs)
            {
                if (trustedID.Thumbprint == pThumbprint)
                {
                    return trustedID;
                }
            }
            return null;
        }

        /// <summary>
        /// Iterates the live list, so calling TryAdd or Delete inside a foreach makes the next step
        /// throw.
        /// </summary>
        public IEnumerator<TrustedID> GetEnumerator()
        {
            foreach (TrustedID trustedID in m_oTrustedIDs)
            {
                yield return trustedID;
            }
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (TrustedID trustedID in m_oTrustedIDs)
            {
                yield return trustedID;
            }
        }

        public class TrustedID
        {
            /// <summary>
            /// DER bytes of the certificate. The other fields are taken from it when built from a
            /// certificate, but read separately from the file, so after a load they can disagree
            /// with it.
            /// </summary>
            private byte[] m_oRaw;
            private string m_sThumbprint;
            private DateTime m_oValidFrom;
            private DateTime m_oValidTo;
            private DistinguishedName m_oSubject;
            private DistinguishedName m_oIssuer;

            internal TrustedID(X509Certificate2 pCert)
            {
                m_oRaw = pCert.Export(X509ContentType.Cert);
                m_sThumbprint = pCert.Thumbprint;
                m_oValidFrom = pCert.NotBefore;
                m_oValidTo = pCert.NotAfter;
                m_oSubject = new DistinguishedName(pCert.SubjectName.Name);
                m_oIssuer = new DistinguishedName(pCert.IssuerName.Name);
            }

            internal TrustedID(XElement pXElement)
            {
                LoadXml(pXElement);
            }

            public string Thumbprint
            {
                get
                {
                    return m_sThumbprint;
                }
            }

            public DateTime ValidFrom
            {
                get
                {
                    return m_oValidFrom;
                }
            }

            public DateTime ValidTo
            {
                get
                {
                    return m_oValidTo;
                }
            }

            public DistinguishedName Subject
            {
                get
                {
                    return m_oSubject;
                }
            }

            public DistinguishedName Issuer
            {
                get
                {
                    return m_oIssuer;
                }
            }

            /// <summary>
            /// Rebuilds the certificate from the stored bytes and compares its computed thumbprint
            /// with the stored one, which shows whether the Raw and Thumbprint elements still
            /// match. Unreadable bytes are reported and give false, and Reset releases the
            /// temporary certificate.
            /// </summary>
            public bool ValidateThumbprint()
            {
                try
                {
                    X509Certificate2 cert = new X509Certificate2(m_oRaw);
                    var result = cert.Thumbprint == m_sThumbprint;
                    cert.Reset();
                    return result;
                }
                catch (Exception e)
                {
                    PDFUtil.Report.Err(e);
                    return false;
                }
            }

            public X509Certificate2 LoadCertificate()
            {
                return new X509Certificate2(m_oRaw);
            }

            private void LoadXml(XElement pXElement)
            {
                // The inverse of SaveXml: the Raw text is unpacked from its zipped hex form, then
                // turned back into bytes.
                string strRaw = PDFUtil.ZippedHexStringToString(pXElement.Element(PREFERENCE_RAW).Value);
                m_oRaw = PDFUtil.StrToByte(strRaw);
                m_sThumbprint = pXElement.Element(PREFERENCE_THUMBPRINT).Value;
                // Parsed with the same culture that SaveXml formats with, so a saved file reads
                // the same on machines with any regional settings.
                m_oValidFrom = DateTime.Parse(pXElement.Element(PREFERENCE_VALIDFROM).Value, PDFUtil.ENGLISH_CULTURE_INFO);
                m_oValidTo = DateTime.Parse(pXElement.Element(PREFERENCE_VALIDTO).Value, PDFUtil.ENGLISH_CULTURE_INFO);
                m_oSubject = new DistinguishedName(pXElement.Element(PREFERENCE_SUBJECT).Value);
                m_oIssuer = new DistinguishedName(pXElement.Element(PREFERENCE_ISSUER).Value);
            }

            internal void SaveXml(XmlWriter pXmlTextWriter)
            {
                string strRaw = PDFUtil.ByteToStr(m_oRaw);
                strRaw = PDFUtil.StringToZippedHexString(strRaw);
                pXmlTextWriter.WriteElementString(PREFERENCE_RAW, strRaw);
                pXmlTextWriter.WriteElementString(PREFERENCE_THUMBPRINT, m_sThumbprint);
                // The "G" pattern keeps whole seconds only, so a NotAfter of 12:00:00.750 reads
                // back as 12:00:00.
                pXmlTextWriter.WriteElementString(PREFERENCE_VALIDFROM, m_oValidFrom.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
                pXmlTextWriter.WriteElementString(PREFERENCE_VALIDTO, m_oValidTo.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
                pXmlTextWriter.WriteElementString(PREFERENCE_SUBJECT, m_oSubject.Name);
                pXmlTextWriter.WriteElementString(PREFERENCE_ISSUER, m_oIssuer.Name);
            }
        }
    }
}
