using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Security.Cryptography.X509Certificates;
using System.IO;
using System.Xml;
using System.Xml.Linq;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using DradeZa.StdLib.UtilityClasses;
using DradeZa.Util;
using Mirilix.Core.SharedUtilities.IO;
using Mirilix.Core.Utilities.Dependencies;

namespace DradeZa.Forms.Signature
{
    /// <summary>Stores the trusted identities for certificates.</summary>
    public class TrustedIdentities : IEnumerable<TrustedIdentities.TrustedID>
    {
        private static TrustedIdentities TRUSTED_IDENTITIES_SINGLETON;

        // xml tags for preferences
        private const string PREFERENCE_HEADER = @"RevuTrustedIDs";
        private const string PREFERENCE_VERSION = @"Version";
        private const double PREFERENCE_VERSION_VALUE = 1.0;
        private const string PREFERENCE_TRUSTEDID = @"TrustedID";
        private const string PREFERENCE_RAW = @"Raw";
        private const string PREFERENCE_SUBJECT = @"Subject";
        private const string PREFERENCE_ISSUER = @"Issuer";
        private const string PREFERENCE_THUMBPRINT = @"Thumbprint";
        private const string PREFERENCE_VALIDFROM = @"ValidFrom";
        private const string PREFERENCE_VALIDTO = @"ValidTo";

        /// <summary><see cref="TrustedIdentities"/> for trusted certificates</summary>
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

        private TrustedIdentities()
        {
            m_oTrustedIDs = new List<TrustedID>();
            m_eOpenMode = TrustedIdentityOpenMode.ReadOnly;
        }

        /// <summary>Opens the list of trusted certificates from the file '[APreferences.Keg.SignatureTrustedIdentitiesPath]\settings\RevuTrustedIDs.xml'.
        /// Loads the list of trusted certificates into memory so the file is ready to use.</summary>
        /// <param name="pOpenMode">
        /// <see cref="TrustedIdentityOpenMode"/>
        /// <para>Determines if this is an exclusive or shared write file.</para>
        /// <para>[ReadOnly, ReadWrite]</para>
        /// </param>
        /// <returns>
        /// <see langword="true"/> file opened; <see langword="false"/> otherwise
        /// </returns>
        public bool Open(TrustedIdentityOpenMode pOpenMode)
        {
            Mirilix.Core.SharedUtilities.IO.IFileSource fsTrustedID = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(APreferences.Keg.SignatureTrustedIdentitiesPath, false);
            // this file CAN not exist, if it does not exist then let's just start up a blank trust list and create it later when we close.
            if (!fsTrustedID.FileExists())
            {
                m_eOpenMode = pOpenMode;
                return true;
            }

            // find out if we can open it.
            BBFileAccessResult eResult = fsTrustedID.CheckFileAccess();
            // if we can't access it and they are trying to open in write mode.
            if ((eResult == BBFileAccessResult.CAN_NOT_ACCCESS_DIRECTORY || 
                 eResult == BBFileAccessResult.CAN_NOT_ACCESS_FILE || 
                 eResult == BBFileAccessResult.CAN_NOT_READ_FILE || 
                 eResult == BBFileAccessResult.CAN_NOT_WRITE_FILE) && 
                 pOpenMode == TrustedIdentityOpenMode.ReadWrite)
            {
                return false;
            }

            m_eOpenMode = TrustedIdentityOpenMode.ReadOnly;

            try
            {
                m_oTrustedIDs.Clear(); // clear list

                XDocument xmlDocument;
                using (var sr = fsTrustedID.OpenText())
                {
                    xmlDocument = XDocument.Load(sr);
                }
                // select the header element
                XElement oHeader = xmlDocument.Element(PREFERENCE_HEADER);
                if (oHeader == null)
                {
                    return false;
                }

                // check the version
                if (double.Parse(oHeader.Attribute(PREFERENCE_VERSION).Value, PDFUtil.NFI) > PREFERENCE_VERSION_VALUE)
                {
                    return false;
                }

                // get list of trusted IDs
                var elements = oHeader.Elements(PREFERENCE_TRUSTEDID);
                if (elements == null)
                {
                    return false;
                }

                // load each element into a class.
                foreach (var element in elements)
                {
                    TrustedID oTrustedID = new TrustedID(element);
                    m_oTrustedIDs.Add(oTrustedID);
                }

                m_eOpenMode = pOpenMode;
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>Saves and closes the list of trusted certificates to the file '[APreferences.Keg.SignatureTrustedIdentitiesPath]\settings\RevuTrustedIDs.xml'</summary>
        /// <returns>
        /// <see langword="true"/> file saved and closed; <see langword="false"/> otherwise
        /// </returns>
        public bool Close()
        {
            if (m_eOpenMode == TrustedIdentityOpenMode.ReadOnly)
            {
                m_oTrustedIDs.Clear(); // clear list
                return true;
            }

            try
            {
                using (Stream oFile = UtilitiesFactory.Worker.CreateFileSourceFactory().Create(APreferences.Keg.SignatureTrustedIdentitiesPath, false).OpenFile(BBFileMode.CREATE, BBFileAccess.READ_WRITE, BBFileShare.NONE))
                {
                    // open some XML writing stuff
                    XmlWriterSettings oSettings = new XmlWriterSettings();
                    oSettings.Encoding = Encoding.UTF8;
                    oSettings.Indent = true;
                    oSettings.CloseOutput = true;
                    using (XmlWriter textWriter = XmlWriter.Create(oFile, oSettings))
                    {
                        textWriter.WriteStartDocument();
                        textWriter.WriteStartElement(PREFERENCE_HEADER);
                        // store version attribute
                        textWriter.WriteAttributeString(PREFERENCE_VERSION, PREFERENCE_VERSION_VALUE.ToString(PDFUtil.NFI));
                        // write the id elements
                        foreach (TrustedID oTrustedID in m_oTrustedIDs)
                        {
                            // element open
                            textWriter.WriteStartElement(PREFERENCE_TRUSTEDID);
                            oTrustedID.SaveXml(textWriter);
                            // element close
                            textWriter.WriteEndElement();
                        }
                        // close the header
                        textWriter.WriteEndElement();
                        textWriter.WriteEndDocument();
                    }
                    // now clear
                    m_oTrustedIDs.Clear(); // clear list
                }
                return true;
            }
            catch (Exception ex)
            {
                PDFUtil.Report.Err(ex);
            }
            return false;
        }

        /// <summary>File open mode.</summary>
        public enum TrustedIdentityOpenMode
        {
            /// <summary>Open the file in read only mode.</summary>
            ReadOnly = 0,
            /// <summary>Open the file in read and write mode.</summary>
            ReadWrite = 1
        };
        /// <summary>Write mode this file is loaded with.</summary>
        public TrustedIdentityOpenMode OpenMode
        {
            get
            {
                return m_eOpenMode;
            }
        }
        private TrustedIdentityOpenMode m_eOpenMode;

        /// <summary>Collection of trusted certificates.</summary>
        public class TrustedID
        {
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

            /// <summary>The string thumbprint of the certificate.</summary>
            public string Thumbprint
            {
                get { return m_sThumbprint; }
            }
            private string m_sThumbprint;

            /// <summary>The date the certificate is valid from.</summary>
            public DateTime ValidFrom
            {
                get { return m_oValidFrom; }
            }
            private DateTime m_oValidFrom;

            /// <summary>The date the certificate is valid to.</summary>
            public DateTime ValidTo
            {
                get { return m_oValidTo; }
            }
            private DateTime m_oValidTo;

            /// <summary>The subject name of the certificate.</summary>
            public DistinguishedName Subject
            {
                get { return m_oSubject; }
            }
            private DistinguishedName m_oSubject;

            /// <summary>The issuer name of the certificate.</summary>
            public DistinguishedName Issuer
            {
                get { return m_oIssuer; }
            }
            private DistinguishedName m_oIssuer;

            /// <summary>Make sure their is no random byte corruption in the certificate data.</summary>
            /// <returns>
            /// <see langword="true"/> there is no corruption; <see langword="false"/> otherwise
            /// </returns>
            public bool ValidateThumbprint()
            {
                try
                {
                    X509Certificate2 oX509Cert = new X509Certificate2(m_oRaw);
                    bool valid = oX509Cert.Thumbprint == m_sThumbprint;
                    oX509Cert.Reset();
                    return valid;
                }
                catch (Exception ex)
                {
                    PDFUtil.Report.Err(ex);
                    return false;
                }
            }

            /// <summary>Returns the certificate as an object..</summary>
            /// <returns>
            /// <see cref="System.Security.Cryptography.X509Certificates.X509Certificate2"/>
            /// </returns>
            public X509Certificate2 LoadCertificate()
            {
                return new X509Certificate2(m_oRaw);
            }

            private byte[] m_oRaw;

            // loading in
            private void LoadXml(XElement pXElement)
            {
                string sHexRawString = PDFUtil.ZippedHexStringToString(pXElement.Element(PREFERENCE_RAW).Value);
                // get the raw data
                m_oRaw = PDFUtil.StrToByte(sHexRawString);
                // get the thumbprint
                m_sThumbprint = pXElement.Element(PREFERENCE_THUMBPRINT).Value;
                // get the valid from and valid to
                m_oValidFrom = DateTime.Parse(pXElement.Element(PREFERENCE_VALIDFROM).Value, PDFUtil.ENGLISH_CULTURE_INFO);
                m_oValidTo = DateTime.Parse(pXElement.Element(PREFERENCE_VALIDTO).Value, PDFUtil.ENGLISH_CULTURE_INFO);
                // get the name
                m_oSubject = new DistinguishedName(pXElement.Element(PREFERENCE_SUBJECT).Value);
                m_oIssuer = new DistinguishedName(pXElement.Element(PREFERENCE_ISSUER).Value);
            }

            // save out
            internal void SaveXml(XmlWriter pXmlTextWriter)
            {
                // convert the raw data to hex string, zip the hex string, write the zipped hex string
                string sHexRawString = PDFUtil.StringToZippedHexString(PDFUtil.ByteToStr(m_oRaw));
                pXmlTextWriter.WriteElementString(PREFERENCE_RAW, sHexRawString);
                // store our thumbprint.
                pXmlTextWriter.WriteElementString(PREFERENCE_THUMBPRINT, m_sThumbprint);
                // store the dates.
                pXmlTextWriter.WriteElementString(PREFERENCE_VALIDFROM, m_oValidFrom.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
                pXmlTextWriter.WriteElementString(PREFERENCE_VALIDTO, m_oValidTo.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
                // store the subject and issuer
                pXmlTextWriter.WriteElementString(PREFERENCE_SUBJECT, m_oSubject.Name);
                pXmlTextWriter.WriteElementString(PREFERENCE_ISSUER, m_oIssuer.Name);
            }
        }

        #region Manipulating the List

        /// <summary>Add the certificate to our list with an identifier.</summary>
        /// <param name="pCert">
        /// <see cref="X509Certificate2"/>
        /// <para>The certificate to trust.</para>
        /// </param>
        /// <param name="pTrustedID">
        /// <see cref="TrustedID"/>
        /// <para>The actual trusted ID.</para>
        /// <para>[set]</para>
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the certificate has been added not already trusted; <see langword="false"/> otherwise
        /// </returns>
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

        /// <summary>Remove a certificate from the trusted certificate list.</summary>
        /// <param name="pTrustedID">
        /// <see cref="TrustedID"/>
        /// <para>The ID to remove.</para>
        /// </param>
        public void Delete(TrustedID pTrustedID)
        {
            m_oTrustedIDs.Remove(pTrustedID);
        }

        /// <summary>Number of certificates in this trusted identity list.</summary>
        public int Count
        {
            get
            {
                return m_oTrustedIDs.Count;
            }
        }

        /// <summary>Gets <see cref="TrustedIdentities"/> the index in the trusted identity list.</summary>
        /// <param name="pIndex">
        /// System.Int32
        /// <para>The index of <see cref="TrustedID"/> you want to access.</para>
        /// <para>[get]</para>
        /// </param>
        /// <returns>
        /// <see cref="TrustedIdentities"/>
        /// </returns>
        public TrustedID this [int pIndex]
        {
            get 
            { 
                return m_oTrustedIDs[pIndex]; 
            }
        }
        private List<TrustedID> m_oTrustedIDs;

        /// <summary>Using a Thumbprint gets the <see cref="TrustedIdentities"/> out of the collection.</summary>
        /// <param name="pThumbprint">
        /// String
        /// <para>The thumbprint to search for.</para>
        /// <para>[set]</para>
        /// </param>
        /// <returns>
        /// <see cref="TrustedID"/>
        /// </returns>
        public TrustedID Lookup(string pThumbprint)
        {
            // trusted certification lookups happen so ordering and speed in this list is not important to maintain the list. 
            foreach (TrustedID oTrustedID in m_oTrustedIDs)
            {
                if (oTrustedID.Thumbprint == pThumbprint)
                {
                    return oTrustedID;
                }
            }
            return null;
        }

        #endregion

        #region IEnumerable<TrustedID> Members

        /// <summary>Gets the enumerator.</summary>
        /// <returns>
        /// IEnumerator&lt;TrustedID&gt;
        /// </returns>
        public IEnumerator<TrustedID> GetEnumerator()
        {
            foreach (TrustedID oTrustedID in this.m_oTrustedIDs)
            {
                yield return oTrustedID;
            }
        }

        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            foreach (TrustedID oTrustedID in this.m_oTrustedIDs)
            {
                yield return oTrustedID;
            }
        }

        #endregion
    }
}
