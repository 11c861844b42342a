/*
 * Keeps the list of signing digital IDs by merging entries saved in an XML settings file with
 * certificates from the current user's personal Windows store. Open reads the XML first, then
 * scans the store for certificates that have a private key and a signing usage, refreshing or
 * adding Windows entries and dropping Windows entries the store no longer backs. PFX entries hold
 * a file path and load their certificate by password. A loaded certificate is cached by thumbprint
 * in a dictionary shared by all entries, so re-reading the XML restores it until the password
 * timeout passes. Adding and deleting need an open store, the XML is written only in read-write
 * mode, and Close writes, releases the store and clears the list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Cryptography;
using Mirilix.Framework.Dialogs;
using Mirilix.Framework.Dialogs.Signatures;
using DradeZa;
using DradeZa.Dependencies;
using DradeZa.Forms.Signature;
using static DradeZa.Forms.Signature.TrustedIdentities;
using DradeZa.Util;
using Mirilix.Properties;
using Mirilix.Utilities;
using BBFileAccessEnum = Mirilix.Core.Utilities.BBFileAccessEnum;
using Win32Util = Mirilix.Core.Utilities.Win32Util;

namespace Mirilix.Framework.Support.Security
{
	/// <summary>
	/// Enumerating yields the entries in list order: XML entries first, then Windows entries first
	/// found in the store.
	/// </summary>
	public class DigitalIDManager : IEnumerable<DigitalIDManager.ADigitalID>
	{
		#region method DigitalIDManager: Constructor

		/// <summary>
		/// Starts with no store and in read-only mode, so Delete and TryProcessAdd return false
		/// until Open succeeds.
		/// </summary>
		public DigitalIDManager()
		{
			m_oX509Store = null;
			m_oDigitalIDs = new List<ADigitalID>();
			m_oPFXCerts = new Dictionary<string, PFXCertCacheItem>();
			meOpenMode = DigitalIDManagerOpenMode.ReadOnly;
		}

		#endregion

		#region method XMLDirectory: XML Directory property

		/// <summary>
		/// The same directory is the base that DigitalIDPFX.AbsolutePath uses to resolve relative
		/// PFX paths.
		/// </summary>
		public string XMLDirectory
		{
			get { return Path.GetDirectoryName(APreferences.Keg.SignatureDigitalIDsPath); }
		}

		#endregion

		#region method Delete: Delete the digital ID

		/// <summary>
		/// Delete the digital ID
		/// </summary>
		/// <param name="pOwner">Will be the owner of the login dialog</param>
		/// <param name="pDigitalID">Digital ID to be deleted</param>
		public bool Delete( IWin32Window pOwner, ADigitalID pDigitalID )
		{
			// The store is null before a successful Open and after Close.
			if ( m_oX509Store == null )
			{
				return false;
			}

			if ( meOpenMode == DigitalIDManagerOpenMode.ReadOnly )
			{
				return false;
			}

			// Self-signed here means the subject name string equals the issuer name string (see
			// IsSelfSign).
			if ( !pDigitalID.IsSelfSign )
			{
				Redline.Core.DoErrorMessage( Resources.ErrStrOnlySelfSignDigitalIDsCanBeDeleted );
				return false;
			}

			// A Windows entry is removed from the store and from the list. The XML is not
			// rewritten here; that happens on Close when read-write.
			if ( pDigitalID is DigitalIDWindowsStore )
			{
				m_oX509Store.Remove( pDigitalID.Certificate );
				m_oDigitalIDs.Remove( pDigitalID );
				return true;
			}

			if ( pDigitalID is DigitalIDPFX )
			{
				DigitalIDPFX oDigitalID = pDigitalID as DigitalIDPFX;

				switch ( oDigitalID.Status )
				{
					// An unavailable entry has no file on disk, so only the list entry is dropped.
					case DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable:
						Redline.Core.DoWarningMessage( Resources.WarnStrDeleteUnavailableDigitalID );
						m_oDigitalIDs.Remove( pDigitalID );
						return true;
					// Logging out removes the cached certificate, so the Login below always asks
					// for the password before the file is deleted.
					case DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn:
						oDigitalID.Logout();
						break;
				}

				// The password must open the file before it is deleted; a cancelled prompt or a
				// missing file falls through to return false. Logging out again keeps a deleted
				// file's certificate out of the cache.
				if ( oDigitalID.Login( pOwner ) )
				{
					oDigitalID.Logout();

					// This digital ID is unlocked, try to delete it
					try
					{
						System.IO.File.Delete( oDigitalID.Path );
					}
					catch ( System.Exception e )
					{
						Redline.Core.DoErrorMessage( Resources.StrAccessdenied );
						PDFUtil.Report.Err( e );
						return false;
					}

					m_oDigitalIDs.Remove( pDigitalID );
					return true;
				}
			}

			return false;
		}

		#endregion

		#region method TryProcessAdd: Tries to process the add new digital ID Domain

		/// <summary>
		/// Shows the new digital ID dialog and follows one of three paths: import an existing
		/// PKCS#12 file, create a PFX file, or create a certificate in the Windows store. Each path
		/// either assigns pDigitalID or leaves it null. A new entry is appended, and the XML is
		/// written only when the manager is read-write. Returns false on cancel, on a duplicate or
		/// on failure.
		/// </summary>
		public bool TryProcessAdd( IWin32Window pOwner, out ADigitalID pDigitalID )
		{
			pDigitalID = null;

			if ( m_oX509Store == null )
			{
				return false;
			}

			DialogNewDigitalID oDialogNewDigitalID = new DialogNewDigitalID();

			if ( oDialogNewDigitalID.ShowDialog( pOwner ) == DialogResult.OK )
			{
				DialogNewDigitalID.NewDigitalIDTypeEnu meNewDigitalIDType = oDialogNewDigitalID.Type;

				switch ( meNewDigitalIDType )
				{
					case DialogNewDigitalID.NewDigitalIDTypeEnu.Browse:
						#region Browse

						// Browsing 
						OpenFileDialog oOpenFileDialog = new OpenFileDialog();
						oOpenFileDialog.RestoreDirectory = true;
						oOpenFileDialog.Filter = Resources.StrFilterPKCS12;
						oOpenFileDialog.Multiselect = false;

						if ( oOpenFileDialog.ShowDialog( pOwner ) == DialogResult.OK )
						{
							string sFilePath = oOpenFileDialog.FileName;

							X509Certificate2 oCert = null;

							// A cancelled password prompt leaves pDigitalID null, so the method
							// ends with false.
							if ( TryPromptPFXPassword( pOwner, sFilePath, out oCert ) )
							{
								// Check to see if the cert exists in our list
								foreach ( ADigitalID oDigitalID in m_oDigitalIDs )
								{
									// The duplicate check compares thumbprints against every
									// loaded entry, PFX or Windows.
									if ( oDigitalID.Thumbprint == oCert.Thumbprint )
									{
										Redline.Core.DoErrorMessage( Resources.ErrStrDigitalIDAlreadyExists );
										return false;
									}
								}

								// UpdateCertificate marks the new entry LoggedIn and caches its
								// certificate.
								pDigitalID = new DigitalIDPFX( this, sFilePath );
								pDigitalID.UpdateCertificate( oCert );
							}
						}

						#endregion

						break;
					case DialogNewDigitalID.NewDigitalIDTypeEnu.PFXFile:
						#region Create PFX

						try
						{
							string sFilePath = oDialogNewDigitalID.PFXFilePath;
							string sDirectory = Path.GetDirectoryName( sFilePath );
							if ( !Directory.Exists( sDirectory ) )
							{
								Directory.CreateDirectory( sDirectory );
							}

							DistinguishedName oDN = BuildDistinguishedName( oDialogNewDigitalID );

							// A nonzero exit code leaves pDigitalID null, so the method returns
							// false without a message.
							int iExitCode = Mirilix.Utilities.CertUtil.CreatePFX(
								oDN.Name ,
								sFilePath ,
								oDialogNewDigitalID.Password ,
								oDialogNewDigitalID.KeyAlgorithmBits ,
								oDialogNewDigitalID.KeyUsageFlags );

							if ( iExitCode == 0 )
							{
								// The created file is reloaded with the same password to obtain
								// the certificate.
								X509Certificate2 oCert = new X509Certificate2( sFilePath , oDialogNewDigitalID.Password );

								pDigitalID = new DigitalIDPFX( this , sFilePath );
								pDigitalID.UpdateCertificate( oCert );

								// The new certificate is also offered to the trusted identities.
								// If they cannot be opened, only a warning is shown and the ID is
								// still added. Close runs in finally.
								if ( Identities.Open( TrustedIdentityOpenMode.ReadWrite ) )
								{
									try
									{
										TrustedID oTrustedIdentity;
										Identities.TryAdd( oCert , out oTrustedIdentity );
									}
									finally
									{
										Identities.Close();
									}
								}
								else
								{
									Redline.Core.DoWarningMessage( Resources.WarnStrCouldNotAddPFXToTrustedIDs );
								}
							}
						}
						catch ( Exception e )
						{
							PDFUtil.Report.Err( e );
							return false;
						}

						#endregion

						break;
					case DialogNewDigitalID.NewDigitalIDTypeEnu.WindowsCertStore:
						#region Create Windows Cert Store

						// Creating a new Windows Cert Store
						DistinguishedName oWindowsCertDN = BuildDistinguishedName( oDialogNewDigitalID );
						// These thumbprints are taken before creation so that the certificate
						// created next can be found by elimination.
						HashSet<string> oExistingThumbprints = new HashSet<string>();
						foreach ( X509Certificate2 oExisting in m_oX509Store.Certificates )
						{
							oExistingThumbprints.Add( oExisting.Thumbprint );
						}

						if ( Mirilix.Utilities.CertUtil.CreateWindowsStore(
								oWindowsCertDN.Name ,
								oDialogNewDigitalID.KeyAlgorithmBits ,
								oDialogNewDigitalID.KeyUsageFlags ) == 0 )
						{
							// The new certificate is the one that was not in the store before; the store is not
							// enumerated in creation order.
							foreach ( X509Certificate2 oCert in m_oX509Store.Certificates )
							{
								// Unlike Open, this step does not check for a private key or a
								// signing usage. If no unseen thumbprint turns up, pDigitalID
								// stays null.
								if ( !oExistingThumbprints.Contains( oCert.Thumbprint ) )
								{
									pDigitalID = new DigitalIDWindowsStore( this , oCert );
									break;
								}
							}
						}

						#endregion

						break;
				}
			}

			if ( pDigitalID != null )
			{
				m_oDigitalIDs.Add( pDigitalID );

				// In read-only mode the new entry lives only in memory.
				if ( meOpenMode != DigitalIDManagerOpenMode.ReadOnly )
				{
					WriteXML();
				}

				return true;
			}

			return false;
		}

		#endregion

		#region method TryPromptPFXPassword: Try prompting user for password to load file

		/// <summary>
		/// Prompts repeatedly until the password opens the file or the user cancels. Any exception
		/// while loading shows the incorrect-password message and prompts again, so false means
		/// only that the user cancelled.
		/// </summary>
		public bool TryPromptPFXPassword( IWin32Window pOwner, string pFilename, out X509Certificate2 pCert )
		{
			pCert = null;

			DialogInputBox oDialogInputBox = new DialogInputBox( Resources.StrPassword );
			oDialogInputBox.Statement = Resources.MsgStrPleaseEnterPasswordDigitalID;
			oDialogInputBox.Prompt = Resources.StrPassword + Resources.StrColon;
			oDialogInputBox.UseSystemPasswordChar = true;
			oDialogInputBox.Image = Dialog.DialogBoxImageEnu.Warning;

			while ( oDialogInputBox.ShowDialog( pOwner ) == DialogResult.OK )
			{
				try
				{
					pCert = new X509Certificate2( pFilename , oDialogInputBox.Value );

					return true;
				}
				catch
				{
					Redline.Core.DoErrorMessage( Resources.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff );
					continue;
				}
			}

			return false;
		}

		internal void CacheCertificate( X509Certificate2 pCertificate )
		{
			// Assigning through the indexer replaces an older item for the same thumbprint and
			// restarts its login time.
			m_oPFXCerts[pCertificate.Thumbprint] = new PFXCertCacheItem( pCertificate );
		}

		internal void RemoveCachedCertificate( string pThumbprint )
		{
			// Removing a thumbprint that is not present does nothing.
			m_oPFXCerts.Remove( pThumbprint );
		}

		internal bool TryGetCachedCertificate( string pThumbprint, out X509Certificate2 pCert )
		{
			pCert = null;

			PFXCertCacheItem oPFXCertCacheItem = null;
			if ( m_oPFXCerts.TryGetValue( pThumbprint, out oPFXCertCacheItem ) )
			{
				// Worked example: with a timeout of 15, a login made 20 minutes ago gives 20 > 15,
				// so false is returned. At exactly 15 minutes the certificate is still returned.
				// An expired item is not removed here.
				if ( (DateTime.Now - oPFXCertCacheItem.LoginTime).TotalMinutes > APreferences.Keg.SignaturePasswordTimeout )
				{
					return false;
				}

				pCert = oPFXCertCacheItem.Certificate;
				return true;
			}

			return false;
		}

		#endregion

		/// <summary>
		/// Both creation paths use this distinguished name, built from the dialog fields in the
		/// fixed order CN, OU, O, E, C.
		/// </summary>
		private DistinguishedName BuildDistinguishedName( DialogNewDigitalID pDialogBox )
		{
			Dictionary<string, string> oDNElements = new Dictionary<string, string>();
			oDNElements.Add( "CN" , pDialogBox.CommonName );
			oDNElements.Add( "OU" , pDialogBox.OrganizationUnit );
			oDNElements.Add( "O" , pDialogBox.OrganizationName );
			oDNElements.Add( "E" , pDialogBox.EmailAddress );
			oDNElements.Add( "C" , pDialogBox.CountryRegionCode );

			return new DistinguishedName( oDNElements );
		}

		#region method OpenReadOnly: Open ready only

		public bool OpenReadOnly()
		{
			return Open( DigitalIDManagerOpenMode.ReadOnly );
		}

		#endregion

		#region method Open: Open Settings

		/// <summary>
		/// Open the digital IDs, read-write only when the settings file can be fully accessed.
		/// </summary>
		public bool Open()
		{
			DigitalIDManagerOpenMode eOpenMode;
			// Only full read-write access to the settings file gives ReadWrite mode. Any other
			// result opens read-only, and XML writes are skipped.
			switch ( DradeZa.Dependencies.Factory.Worker.GetFileAccess(APreferences.Keg.SignatureDigitalIDsPath) )
			{
				case BBFileAccessEnum.FileReadWrite:
					eOpenMode = DigitalIDManagerOpenMode.ReadWrite;
					break;
				default:
					eOpenMode = DigitalIDManagerOpenMode.ReadOnly;
					break;
			}

			return Open( eOpenMode );
		}

		private bool Open( DigitalIDManagerOpenMode pOpenMode )
		{
			// If the XML cannot be read, the mode and store are left unchanged, so a first Open
			// leaves the store null.
			if ( !ReadXML() )
			{
				return false;
			}

			meOpenMode = pOpenMode;
			// The store is opened read-write in both modes because Delete and Windows-store
			// creation change it.
			m_oX509Store = new X509Store( StoreName.My , StoreLocation.CurrentUser );
			m_oX509Store.Open( OpenFlags.ReadWrite );

			foreach ( X509Certificate2 x509 in m_oX509Store.Certificates )
			{
				// A certificate qualifies if it has a private key and either the DigitalSignature
				// key usage flag or the specific enhanced key usage OID below. The first matching
				// extension ends the scan.
				if ( x509.HasPrivateKey )
				{
					bool bCanSign = false;

					foreach ( X509Extension oExtension in x509.Extensions )
					{
						X509KeyUsageExtension oKeyUsageExtension = oExtension as X509KeyUsageExtension;
						if ( ( oKeyUsageExtension != null )
							&& ( oKeyUsageExtension.KeyUsages.HasFlag( X509KeyUsageFlags.DigitalSignature ) ) )
						{
							bCanSign = true;
							break;
						}

						X509EnhancedKeyUsageExtension oEnhancedKeyUsageExtension = oExtension as X509EnhancedKeyUsageExtension;
						if ( ( oEnhancedKeyUsageExtension != null )
							&& ( oEnhancedKeyUsageExtension.EnhancedKeyUsages["1.2.840.113583.1.1.5"] != null ) )
						{
							bCanSign = true;
							break;
						}
					}

					if ( bCanSign )
					{
						// A Windows entry loaded from the XML is refreshed in place, which keeps
						// its appearances. Anything else, including a PFX entry with the same
						// thumbprint, leads to a separate Windows entry being added.
						ADigitalID oDigitalID = GetDigitalID( x509.Thumbprint );

						if ( oDigitalID is DigitalIDWindowsStore )
						{
							oDigitalID.UpdateCertificate( x509 );
						}
						else
						{
							m_oDigitalIDs.Add( new DigitalIDWindowsStore( this , x509 ) );
						}
					}
				}
			}

			// we might have windows certs that don't exist anymore. Therefore we need to clean up.
			for ( int i = m_oDigitalIDs.Count - 1 ; i >= 0 ; i-- )
			{
				// Walking backwards keeps RemoveAt from shifting indices still to be visited.
				// Windows entries read from the XML never receive a certificate unless the scan
				// above found them, so entries missing from the store have a null Certificate and
				// are removed.
				DigitalIDWindowsStore oWindowsCert = m_oDigitalIDs[i] as DigitalIDWindowsStore;
				if ( oWindowsCert != null )
				{
					if ( oWindowsCert.Certificate == null
						|| !oWindowsCert.Certificate.HasPrivateKey )
					{
						m_oDigitalIDs.RemoveAt( i );
					}
				}
			}

			return true;
		}

		#endregion

		#region method Close: Closes the settings

		/// <summary>
		/// Closes the settings and cleans up, writing the settings first unless opened read-only.
		/// </summary>
		public void Close()
		{
			// Before we close write the XML contents
			if ( meOpenMode != DigitalIDManagerOpenMode.ReadOnly )
			{
				WriteXML();
			}

			// Nulling the store makes Delete and TryProcessAdd return false until Open runs again.
			if ( m_oX509Store != null )
			{
				m_oX509Store.Close();
				m_oX509Store = null;
			}

			// The PFX certificate cache is not cleared, so a later Open restores logged-in PFX
			// entries within the timeout.
			m_oDigitalIDs.Clear();
		}

		public bool Contains( X509Certificate2 pCertificate )
		{
			// Matches by thumbprint with a linear search over the list.
			return GetDigitalID( pCertificate.Thumbprint ) != null;
		}

		#endregion

		/// <summary>
		/// Returns the first entry whose thumbprint equals the given string exactly, or null when
		/// none does.
		/// </summary>
		private ADigitalID GetDigitalID( string pThumbprint )
		{
			foreach ( ADigitalID oDigitalID in m_oDigitalIDs )
			{
				if ( oDigitalID.Thumbprint == pThumbprint )
				{
					return oDigitalID;
				}
			}
			return null;
		}

		#region ReadXML

		private bool ReadXML()
		{
			// A missing settings file is not an error: there are no saved entries, and the list is
			// left as it is.
			if ( !File.Exists( APreferences.Keg.SignatureDigitalIDsPath ) )
			{
				return true;
			}

			try
			{
				// Clearing first makes a second read replace the entries instead of appending to
				// them.
				m_oDigitalIDs.Clear();

				XmlDocument oXMLDocument = new XmlDocument();
				// With no resolver, external resources referenced by the file are not fetched
				// while loading.
				oXMLDocument.XmlResolver = null;
				oXMLDocument.Load( APreferences.Keg.SignatureDigitalIDsPath );

				XmlNode oRootNode = oXMLDocument.SelectSingleNode( "RevuDigitalIDs" );

				if ( oRootNode == null )
				{
					return false;
				}

				XmlNode oVersionNode = oRootNode.Attributes.GetNamedItem( "Version" );
				// Worked example: a Version of "1.1" parses to 1.1 > 1.0 and the file is rejected,
				// while "1" or "1.0" is accepted.
				double dVersion = double.Parse( oVersionNode.Value , PDFUtil.NFI );

				if ( dVersion > 1.0 )
				{
					return false;
				}

				XmlNodeList oDigitalIDNodeList = oRootNode.SelectNodes( "DigitalID" );

				if ( oDigitalIDNodeList == null )
				{
					return false;
				}

				foreach ( XmlNode oNode in oDigitalIDNodeList )
				{
					// Each DigitalID node is dispatched on its Type attribute.
					ADigitalID oDigitalID = ADigitalID.CreateFromNode( this, oNode );
					m_oDigitalIDs.Add( oDigitalID );
				}

				return true;
			}
			catch ( Exception oException )
			{
				// Any exception is reported and gives false. Entries read before the failing node
				// stay in the list.
				PDFUtil.Report.Err( oException );
			}

			return false;
		}

		#endregion

		#region method WriteXML: Write all the settings to disk

		/// <summary>
		/// Write all the settings to disk
		/// </summary>
		private void WriteXML()
		{
			// FileMode.Create truncates an existing file, and FileShare.Read lets other readers
			// open it while it is being written.
			FileStream oFileStream = new FileStream( APreferences.Keg.SignatureDigitalIDsPath , FileMode.Create , FileAccess.ReadWrite , FileShare.Read );

			XmlTextWriter oXMLTextWriter = new XmlTextWriter( oFileStream , System.Text.Encoding.UTF8 );
			oXMLTextWriter.Formatting = Formatting.Indented;
			oXMLTextWriter.Indentation = 2;

			oXMLTextWriter.WriteStartDocument(); // <?xml version="1.0" encoding="utf-8" standalone="yes"?>

			oXMLTextWriter.WriteStartElement( "RevuDigitalIDs" );

			// The written version is the highest one ReadXML accepts.
			oXMLTextWriter.WriteAttributeString( "Version" , 1.0.ToString( PDFUtil.NFI ) );

			foreach ( ADigitalID oDigitalID in m_oDigitalIDs )
			{
				oXMLTextWriter.WriteStartElement( "DigitalID" );
				// CreateFromNode reads this Type attribute back to choose the subclass.
				oXMLTextWriter.WriteAttributeString( "Type" , oDigitalID.PreferenceType );
				oDigitalID.SaveXml( oXMLTextWriter );
				oXMLTextWriter.WriteEndElement();
			}

			oXMLTextWriter.WriteEndElement(); // </RevuDigitalIDs>

			oXMLTextWriter.WriteEndDocument();

			// Closing the writer also closes the underlying file stream.
			oXMLTextWriter.Close();
		}

		#endregion

		#region Public Properties and Functions

		public int Count
		{
			get { return m_oDigitalIDs.Count; }
		}

		/// <summary>
		/// The index is the position in the internal list, in the same order as enumeration.
		/// </summary>
		public ADigitalID this[int pIndex]
		{
			get { return m_oDigitalIDs[pIndex]; }
		}

		public DigitalIDManagerOpenMode OpenMode
		{
			get { return meOpenMode; }
		}

		#endregion

		/// <summary>
		/// Holds certificate metadata that can come from a live certificate (UpdateCertificate) or
		/// from saved XML (LoadXml). This lets an entry show its subject, issuer and validity
		/// before any certificate is loaded.
		/// </summary>
		public abstract class ADigitalID
		{
			protected DigitalIDManager m_oDigitalIDManager;
			protected X509Certificate2 m_oCertificate;

			protected string m_sThumbprint;
			protected DateTime m_oValidFrom;
			protected DateTime m_oValidTo;
			protected DistinguishedName m_oSubject;
			protected DistinguishedName m_oIssuer;
			protected string m_sUsage;
			protected List<SignatureAppearance> m_oAppearances;

			public abstract string Location { get; }
			public abstract string StatusDisplay { get; }
			public abstract string PreferenceType { get; }

			internal static ADigitalID CreateFromNode( DigitalIDManager pManager, XmlNode pNode )
			{
				// An unknown Type value returns null.
				string sType = pNode.Attributes.GetNamedItem( "Type" ).Value;

				switch ( sType )
				{
					case "PFX":
						return new DigitalIDPFX( pManager , pNode );
					case "Windows":
						return new DigitalIDWindowsStore( pManager , pNode );
				}

				return null;
			}

			internal ADigitalID( DigitalIDManager pManager )
			{
				m_oDigitalIDManager = pManager;
				m_oAppearances = new List<SignatureAppearance>();
			}

			/// <summary>
			/// LoadXml is virtual and runs inside this base constructor, so DigitalIDPFX's override
			/// has set the path and thumbprint before the derived constructor body runs.
			/// </summary>
			internal ADigitalID( DigitalIDManager pManager , XmlNode pNode )
			{
				m_oDigitalIDManager = pManager;
				m_oAppearances = new List<SignatureAppearance>();
				LoadXml( pNode );
			}

			internal virtual void UpdateCertificate( X509Certificate2 pCertificate )
			{
				m_oCertificate = pCertificate;

				m_sThumbprint = m_oCertificate.Thumbprint;
				m_oValidFrom = m_oCertificate.NotBefore;
				m_oValidTo = m_oCertificate.NotAfter;
				m_oSubject = new DistinguishedName( m_oCertificate.SubjectName.Name );
				m_oIssuer = new DistinguishedName( m_oCertificate.IssuerName.Name );

				// Usage comes only from the key usage extension. Worked example: with both
				// DigitalSignature and DataEncipherment set it becomes "<signatures> <and> <data
				// encryption>". With neither flag it is empty, and SaveXml then omits it. Without
				// the extension the previous value is kept.
				foreach ( X509Extension oExtension in pCertificate.Extensions )
				{
					X509KeyUsageExtension oKeyUsageExtension = oExtension as X509KeyUsageExtension;

					if ( oKeyUsageExtension != null )
					{
						StringBuilder oUsageString = new StringBuilder();

						if ( ( oKeyUsageExtension.KeyUsages & X509KeyUsageFlags.DigitalSignature ) == X509KeyUsageFlags.DigitalSignature )
						{
							oUsageString.Append( Resources.StrDigitalSignatures );
						}

						if ( ( oKeyUsageExtension.KeyUsages & X509KeyUsageFlags.DataEncipherment ) == X509KeyUsageFlags.DataEncipherment )
						{
							if ( oUsageString.Length > 0 )
							{
								oUsageString.Append( " " );
								oUsageString.Append( Resources.StrAnd );
								oUsageString.Append( " " );
							}

							oUsageString.Append( Resources.StrDataEncryption );
						}

						m_sUsage = oUsageString.ToString();
					}
				}
			}

			public X509Certificate2 Certificate
			{
				get { return m_oCertificate; }
			}

			public string Thumbprint
			{
				get { return m_sThumbprint; }
			}

			public DateTime ValidFrom
			{
				get { return m_oValidFrom; }
			}

			public DateTime ValidTo
			{
				get { return m_oValidTo; }
			}

			public DistinguishedName Subject
			{
				get { return m_oSubject; }
			}

			public DistinguishedName Issuer
			{
				get { return m_oIssuer; }
			}

			public string Usage
			{
				get { return m_sUsage; }
			}

			public bool IsSelfSign
			{
				// An exact string comparison of the subject and issuer names.
				get { return m_oSubject.Name.Equals( m_oIssuer.Name ); }
			}

			public virtual string ToolTipText
			{
				get { return ""; }
			}

			public List<SignatureAppearance> Appearances
			{
				get { return m_oAppearances; }
			}

			protected virtual void LoadXml( XmlNode pNode )
			{
				// These five elements are required; Usage and Appearance are optional.
				m_sThumbprint = pNode.SelectSingleNode( "Thumbprint" ).FirstChild.Value;
				m_oValidFrom = DateTime.Parse( pNode.SelectSingleNode( "ValidFrom" ).FirstChild.Value , PDFUtil.ENGLISH_CULTURE_INFO );
				m_oValidTo = DateTime.Parse( pNode.SelectSingleNode( "ValidTo" ).FirstChild.Value , PDFUtil.ENGLISH_CULTURE_INFO );
				m_oSubject = new DistinguishedName( pNode.SelectSingleNode( "Subject" ).FirstChild.Value );
				m_oIssuer = new DistinguishedName( pNode.SelectSingleNode( "Issuer" ).FirstChild.Value );

				XmlNode oUsageNode = pNode.SelectSingleNode( "Usage" );
				m_sUsage = ( oUsageNode != null ) ? oUsageNode.FirstChild.Value : null;

				m_oAppearances.Clear();
				XmlNodeList oAppearanceNodes = pNode.SelectNodes( "Appearance" );
				foreach ( XmlNode oNode in oAppearanceNodes )
				{
					// Each Appearance node is re-parsed as an XElement to build its
					// SignatureAppearance.
					m_oAppearances.Add( new SignatureAppearance( System.Xml.Linq.XElement.Parse( oNode.OuterXml ) ) );
				}
			}

			public virtual void SaveXml( XmlTextWriter pXmlTextWriter )
			{
				pXmlTextWriter.WriteElementString( "Thumbprint" , m_sThumbprint );
				// Dates are written in general format with the English culture, and LoadXml parses
				// them with the same culture so the round trip is consistent.
				pXmlTextWriter.WriteElementString( "ValidFrom" , m_oValidFrom.ToString( "G" , PDFUtil.ENGLISH_CULTURE_INFO ) );
				pXmlTextWriter.WriteElementString( "ValidTo" , m_oValidTo.ToString( "G" , PDFUtil.ENGLISH_CULTURE_INFO ) );
				pXmlTextWriter.WriteElementString( "Subject" , m_oSubject.Name );
				pXmlTextWriter.WriteElementString( "Issuer" , m_oIssuer.Name );

				// An empty usage is not written, so it reads back as null.
				if ( !string.IsNullOrEmpty( m_sUsage ) )
				{
					pXmlTextWriter.WriteElementString( "Usage" , m_sUsage );
				}

				foreach ( SignatureAppearance oAppearance in m_oAppearances )
				{
					pXmlTextWriter.WriteStartElement( "Appearance" );
					oAppearance.SaveXml( pXmlTextWriter );
					pXmlTextWriter.WriteEndElement();
				}
			}

			public override string ToString()
			{
				return m_oSubject.CommonName;
			}
		}

		/// <summary>
		/// A digital ID stored in a password-protected file. Its status is LoggedIn while a
		/// certificate is loaded, LoggedOut when the file exists but is not loaded, and Unavailable
		/// when the file is missing.
		/// </summary>
		public class DigitalIDPFX : ADigitalID
		{
			public enum DigitalIDPFXStatusEnum
			{
				LoggedIn,
				LoggedOut,
				Unavailable
			}

			private string m_sPath;
			private DigitalIDPFXStatusEnum meStatus;

			public DigitalIDPFX( DigitalIDManager pManager , string pPath )
				: base( pManager )
			{
				m_sPath = pPath;
				// The status is decided by whether the resolved absolute path exists.
				meStatus = File.Exists( AbsolutePath() )
							   ? DigitalIDPFXStatusEnum.LoggedOut
							   : DigitalIDPFXStatusEnum.Unavailable;
			}

			internal DigitalIDPFX( DigitalIDManager pManager , XmlNode pNode )
				: base( pManager , pNode )
			{
				X509Certificate2 oCert;
				// A cached certificate younger than the timeout makes the entry LoggedIn with no
				// prompt. Otherwise the certificate stays null and only the file's existence sets
				// the status.
				if ( m_oDigitalIDManager.TryGetCachedCertificate( m_sThumbprint, out oCert ) )
				{
					UpdateCertificate( oCert );
				}
				else
				{
					meStatus = File.Exists( AbsolutePath() )
								   ? DigitalIDPFXStatusEnum.LoggedOut
								   : DigitalIDPFXStatusEnum.Unavailable;
				}
			}

			internal override void UpdateCertificate( X509Certificate2 pCertificate )
			{
				base.UpdateCertificate( pCertificate );

				// Every update re-caches the certificate, which restarts its timeout.
				m_oDigitalIDManager.CacheCertificate( pCertificate );
				meStatus = DigitalIDPFXStatusEnum.LoggedIn;
			}

			private string AbsolutePath()
			{
				// A relative path is resolved against the directory of the settings file.
				return System.IO.Path.IsPathRooted( m_sPath ) ? m_sPath : Win32Util.GetFullPath( System.IO.Path.GetDirectoryName( APreferences.Keg.SignatureDigitalIDsPath ) , m_sPath );
			}

			public bool Login( IWin32Window pOwner )
			{
				string sPFXPath = AbsolutePath();
				if ( !File.Exists( sPFXPath ) )
				{
					return false;
				}

				X509Certificate2 oCert;
				// After the prompt loop, false means a cancelled prompt.
				if ( m_oDigitalIDManager.TryPromptPFXPassword( pOwner , sPFXPath , out oCert ) )
				{
					UpdateCertificate( oCert );
					return true;
				}

				return false;
			}

			public bool Login( string pPassword )
			{
				string sPFXPath = AbsolutePath();
				if ( !File.Exists( sPFXPath ) )
				{
					return false;
				}

				try
				{
					// A wrong password throws and is swallowed, giving false with the status
					// unchanged.
					X509Certificate2 oCert = new X509Certificate2( sPFXPath , pPassword );
					UpdateCertificate( oCert );
					return true;
				}
				catch
				{
				}

				return false;
			}

			public void Logout()
			{
				// Does nothing when no certificate is loaded. The cache entry is removed before
				// Reset so the released certificate cannot be restored from the cache.
				if ( m_oCertificate != null )
				{
					m_oDigitalIDManager.RemoveCachedCertificate( m_oCertificate.Thumbprint );
					m_oCertificate.Reset();
					m_oCertificate = null;

					meStatus = DigitalIDPFXStatusEnum.LoggedOut;
				}
			}

			protected override void LoadXml( XmlNode pNode )
			{
				base.LoadXml( pNode );
				// Path is required and may be relative.
				m_sPath = pNode.SelectSingleNode( "Path" ).FirstChild.Value;
			}

			public override void SaveXml( XmlTextWriter pXmlTextWriter )
			{
				base.SaveXml( pXmlTextWriter );

				pXmlTextWriter.WriteElementString( "Path" , m_sPath );
			}

			internal bool ChangePath( IWin32Window pOwner , string pPath )
			{
				// The new path is kept only if a password prompt opens the file there; otherwise
				// the old path is restored. The loaded certificate's thumbprint is not compared
				// with the entry's previous one.
				string sOldPath = m_sPath;
				m_sPath = pPath;

				if ( !Login( pOwner ) )
				{
					m_sPath = sOldPath;
					return false;
				}

				return true;
			}

			/// <summary>
			/// Path is always resolved to an absolute path, while Location returns the stored path
			/// as it is.
			/// </summary>
			public string Path
			{
				get { return AbsolutePath(); }
			}

			public override string Location
			{
				get { return m_sPath; }
			}

			public override string ToolTipText
			{
				get
				{
					return m_sPath;
				}
			}

			public override string PreferenceType
			{
				get { return "PFX"; }
			}

			public override string StatusDisplay
			{
				get
				{
					switch ( meStatus )
					{
						case DigitalIDPFXStatusEnum.LoggedIn:
							return Resources.StrLoggedIn;
						case DigitalIDPFXStatusEnum.LoggedOut:
							return Resources.StrLoggedOut;
						case DigitalIDPFXStatusEnum.Unavailable:
							return Resources.StrUnavailable;
					}

					// Fallback for any status value the cases above do not cover.
					return Resources.StrLoggedIn;
				}
			}

			public DigitalIDPFXStatusEnum Status
			{
				get { return meStatus; }
			}
		}

		/// <summary>
		/// A digital ID backed by a certificate in the current user's personal Windows store. It
		/// has no file and no login status.
		/// </summary>
		public class DigitalIDWindowsStore : ADigitalID
		{
			/// <summary>
			/// The certificate stays null until Open's store scan calls UpdateCertificate.
			/// </summary>
			internal DigitalIDWindowsStore( DigitalIDManager pManager , XmlNode pNode )
				: base( pManager , pNode )
			{ }

			public DigitalIDWindowsStore( DigitalIDManager pManager , X509Certificate2 pCertificate )
				: base( pManager )
			{
				UpdateCertificate( pCertificate );
			}

			public override string Location
			{
				get { return Resources.StrWindowsCertificateStore; }
			}

			public override string PreferenceType
			{
				get { return "Windows"; }
			}

			public override string StatusDisplay
			{
				get { return ""; }
			}
		}

		public enum DigitalIDManagerOpenMode
		{
			ReadOnly,
			ReadWrite
		}

		private X509Store m_oX509Store;
		private List<ADigitalID> m_oDigitalIDs;
		/// <summary>
		/// Keyed by thumbprint. Kept across Close and reads of the XML, and emptied only by Logout
		/// or RemoveCachedCertificate.
		/// </summary>
		private Dictionary<string, PFXCertCacheItem> m_oPFXCerts;
		private DigitalIDManagerOpenMode meOpenMode;

		#region IEnumerable methods

		/// <summary>
		/// Yields directly from the live list, so changing the list during enumeration throws.
		/// </summary>
		public IEnumerator<ADigitalID> GetEnumerator()
		{
			foreach ( ADigitalID oDigitalID in m_oDigitalIDs )
			{
				yield return oDigitalID;
			}
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			foreach ( ADigitalID oDigitalID in m_oDigitalIDs )
			{
				yield return oDigitalID;
			}
		}

		#endregion

		/// <summary>
		/// Pairs a certificate with the moment it was cached; TryGetCachedCertificate measures the
		/// timeout from that time.
		/// </summary>
		private class PFXCertCacheItem
		{
			private X509Certificate2 m_oCertificate;
			private DateTime m_oLoginTime;

			public PFXCertCacheItem( X509Certificate2 pCertificate )
			{
				m_oCertificate = pCertificate;
				m_oLoginTime = DateTime.Now;
			}

			public X509Certificate2 Certificate
			{
				get { return m_oCertificate; }
			}

			public DateTime LoginTime
			{
				get { return m_oLoginTime; }
			}
		}
	}
}
