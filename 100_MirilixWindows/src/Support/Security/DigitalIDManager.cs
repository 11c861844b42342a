/*
 * Manages the user's signing digital IDs, which come from two sources: the current user's personal
 * Windows certificate store and password-protected PFX files. Their metadata and signature
 * appearances are kept in one XML file at Keg.SignatureDigitalIDsPath. Open loads that XML first,
 * then scans the store and merges in every certificate that has a private key and a signing usage.
 * Windows IDs whose certificate is gone have their appearances parked as orphans keyed by
 * thumbprint. Close writes the XML back unless the manager is read-only, closes the store and
 * empties the list, so Open and Close must be paired. Logged-in PFX certificates sit in a
 * thumbprint-keyed cache that expires after Keg.SignaturePasswordTimeout minutes.
 */
namespace Mirilix.Windows.Support.Security
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows.Forms;
	using System.Security.Cryptography.X509Certificates;
	using System.Text;
	using System.Xml;
	using System.Xml.Linq;
	using System.Xml.XPath;
    using Mirilix.Core.Localization;
	using Mirilix.Core.Utilities;
    using Mirilix.Core.Utilities.Cryptography;
    using Mirilix.Core.Utilities.IO;
	using DradeZa.APreferences;
	using DradeZa.Forms;
	using DradeZa.Forms.Signature;
    using DradeZa.Forms.Signature.TrustedIdentities;
    using DradeZa.Util;
    using Mirilix.Windows.Dialogs;

	/// <summary>
	/// Enumeration, Count and the indexer all read the in-memory list, which is only populated
	/// between Open and Close.
	/// </summary>
	public class DigitalIDManager : IEnumerable<DigitalIDManager.ADigitalID>
	{
        private const string PREFERENCE_HEADER = "TellatroDigitalIDs";
        private const string PREFERENCE_VERSION = "Version";
        private const double PREFERENCE_VERSION_VALUE = 1.0;
        private const string PREFERENCE_DIGITALID = "DigitalID";
        private const string PREFERENCE_TYPE = "Type";
        private const string PREFERENCE_TYPE_PFX = "PFX";
        private const string PREFERENCE_TYPE_WINDOWS = "Windows";
        private const string PREFERENCE_SUBJECT = "Subject";
        private const string PREFERENCE_ISSUER = "Issuer";
        private const string PREFERENCE_THUMBPRINT = "Thumbprint";
        private const string PREFERENCE_VALIDFROM = "ValidFrom";
        private const string PREFERENCE_VALIDTO = "ValidTo";
        private const string PREFERENCE_PATH = "Path";
		private const string PREFERENCE_USAGE = "Usage";
		private const string PREFERENCE_APPEARANCE = "Appearance";
		private const string PREFERENCE_ORPHANED_APPEARANCES = "OrphanedAppearances";
		private const string PREFERENCE_ORPHAN = "Orphan";

		#region Internal classes

		/// <summary>
		/// Pairs a logged-in PFX certificate with the moment it was cached, so TryFindPFXCert can
		/// expire it.
		/// </summary>
		class PFXCertCacheItem
		{
			X509Certificate2 m_oCertificate;
			DateTime m_oLoginTime;

			public PFXCertCacheItem(X509Certificate2 pCertificate)
			{
				m_oCertificate = pCertificate;
				// The time is taken once, when the item is built; a lookup never refreshes it, but
				// StorePFXCert replaces the item on each new login.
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
        #endregion

        #region Instance properties

        /// <summary>
        /// Null whenever the manager is closed; Delete and TryProcessAdd use this to tell whether
        /// Open has run.
        /// </summary>
        X509Store m_oWindowsStore;
		List<ADigitalID> m_oDigitalIDs;
		/// <summary>
		/// Not cleared by Close, so a PFX ID rebuilt from XML on a later Open can come back already
		/// logged in while its cache entry is unexpired.
		/// </summary>
		Dictionary<string,PFXCertCacheItem> m_oPFXCertCache;
		/// <summary>
		/// Null when no orphans exist; RemoveOrphan sets it back to null after the last entry goes,
		/// so SaveXml then writes no OrphanedAppearances element.
		/// </summary>
		Dictionary<string, List<SignatureAppearance>> m_oOrphanedAppearances;

		/// <summary>
		/// Only controls writing: Close and TryProcessAdd save the XML, and Delete proceeds, just
		/// when this is not ReadOnly.
		/// </summary>
		DigitalIDManagerOpenMode m_eOpenMode;

        private readonly IShowMessage _messageManager;

		#endregion


        #region Creation and deletion

        /// <summary>
        /// Leaves the manager closed and read-only; nothing is loaded until Open or OpenReadOnly is
        /// called.
        /// </summary>
        public DigitalIDManager( IShowMessage messageManager )
		{
			m_oWindowsStore = null;
			m_oDigitalIDs = new List<ADigitalID>();
			m_oPFXCertCache = new Dictionary<string, PFXCertCacheItem>();
			m_eOpenMode = DigitalIDManagerOpenMode.ReadOnly;
            _messageManager = messageManager;
		}

		/// <summary>
		/// Gets the XML directory that the manager uses as its save store.
		/// </summary>
		public string XMLDirectory
		{
			// Relative PFX paths stored in the XML are resolved against this same directory by
			// DigitalIDPFX.ResolvePath.
			get { return System.IO.Path.GetDirectoryName(Keg.SignatureDigitalIDsPath); }
		}

		#endregion

		#region Digital ID management

		/// <summary>
		/// Deletes the specified digital ID from the manager, if possible.
		/// </summary>
		/// <remarks>
		/// Deletion is only allowed for self-signed certificates/digital IDs.
		/// </remarks>
		public bool Delete(IWin32Window pOwner, ADigitalID pDigitalID)
		{
			// Deleting needs an opened manager; a closed one refuses silently.
			if (m_oWindowsStore == null)
			{
				return false;
			}

			if (m_eOpenMode == DigitalIDManagerOpenMode.ReadOnly)
			{
				return false;
			}

			// IsSelfSign compares the subject and issuer names as strings, so any certificate
			// issued by another party is refused with an error.
			if (!pDigitalID.IsSelfSign)
			{
			    _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrOnlySelfSignDigitalIDsCanBeDeleted);
				return false;
			}

			// Removes the certificate from the live store and drops the entry from the list; the
			// XML is rewritten later, by Close.
			if (pDigitalID is DigitalIDWindowsStore)
			{
				RemoveOrphan(pDigitalID);

				m_oWindowsStore.Remove(pDigitalID.Certificate);
				m_oDigitalIDs.Remove(pDigitalID);

				return true;
			}

			if (pDigitalID is DigitalIDPFX)
			{
				DigitalIDPFX pfx = pDigitalID as DigitalIDPFX;

				// A logged-in PFX is logged out first, so the Login below always asks for the
				// password again before the file is removed.
				switch (pfx.Status)
				{
					case DigitalIDPFX.DigitalIDPFXStatusEnum.LoggedIn:

						pfx.Logout();
						break;

					// The file is already missing, so the entry is just dropped from the list and
					// counted as deleted; its orphan entry is left alone.
					case DigitalIDPFX.DigitalIDPFXStatusEnum.Unavailable:

                        _messageManager.DoWarningMessage(CoreLoc.Translated.WarnStrDeleteUnavailableDigitalID);

						m_oDigitalIDs.Remove(pDigitalID);
						return true;
				}

				// We need to login the PFX in order to delete it.
				if (pfx.Login(pOwner))
				{
					// We want to make sure that we release the cert so it can deleted.
					// It is not a persistant store, so we want to logout of it.
					pfx.Logout();

					// If the file cannot be deleted, the ID stays in the list and false is
					// returned after the error is reported.
					try
					{
						// Let's go out out and delete the thing.
						System.IO.File.Delete(pfx.Path);
					}
					catch (Exception e)
					{
                        _messageManager.DoErrorMessage(CoreLoc.Translated.StrAccessdenied);
						PDFUtil.Report.Err(e);

						return false;
					}

					RemoveOrphan(pDigitalID);

					m_oDigitalIDs.Remove(pDigitalID);

					return true;
				}
			}

			// Reached when Login fails, either because the user cancelled the prompt or because
			// the file no longer exists.
			return false;
		}

		/// <summary>
		/// Drops the orphaned appearances stored under this ID's thumbprint, if any, and resets the
		/// dictionary to null once it becomes empty.
		/// </summary>
		private void RemoveOrphan(ADigitalID pDigitalID)
		{
			if (m_oOrphanedAppearances != null && m_oOrphanedAppearances.ContainsKey(pDigitalID.Thumbprint))
			{
				m_oOrphanedAppearances.Remove(pDigitalID.Thumbprint);

				if (m_oOrphanedAppearances.Count == 0)
				{
					if (System.IO.File.Exists(Keg.SignatureDigitalIDsPath))
					{
						XDocument doc = XDocument.Load(Keg.SignatureDigitalIDsPath);
						XElement orphansElement = doc.Descendants(PREFERENCE_ORPHANED_APPEARANCES).FirstOrDefault();
						if (orphansElement != null)
						{
							orphansElement.Remove();
						}
					}
					m_oOrphanedAppearances = null;
				}
			}
		}

		/// <summary>
		/// Processes the add signature appearance event in a modal way.
		/// </summary>
		public bool TryProcessAdd(IWin32Window pOwner, out ADigitalID pDigitalID)
		{
			// Opens the manager on demand. Any return or exception below still reaches the finally
			// block, which closes it again only if it was opened here.
			pDigitalID = null;

			bool bWindowsStoreOpenedLocally = false;

			if (m_oWindowsStore == null)
			{
				this.Open();

				if (m_oWindowsStore == null)
				{
					return false;
				}

				bWindowsStoreOpenedLocally = true;
			}

			try
			{
				// See if the user has a DigitalID
				DialogNewDigitalID dialogNewDigitalID = new DialogNewDigitalID(_messageManager);

				// Let the user pick one...
				if (dialogNewDigitalID.ShowDialog(pOwner) == DialogResult.OK)
				{
					// The three choices are importing an existing PKCS#12 file, creating a new PFX
					// file, or creating a certificate in the Windows store.
					switch (dialogNewDigitalID.DigitalIDType)
					{
						case DialogNewDigitalID.NewDigitalIDTypeEnu.Browse:
							{
								OpenFileDialog openFileDialog = new OpenFileDialog();
								openFileDialog.RestoreDirectory = true;
								openFileDialog.Filter = CoreLoc.Translated.StrFilterPKCS12;
								openFileDialog.Multiselect = false;

								if (openFileDialog.ShowDialog(pOwner) == DialogResult.OK)
								{
									string filePathName = openFileDialog.FileName;

									X509Certificate2 cert = null;

									// The user can retry wrong passwords; cancelling leaves
									// pDigitalID null, so the method ends by returning false.
									if (TryPromptPFXPassword(pOwner, filePathName, out cert))
									{
										// Test to see if this certificate has already been added..
										foreach (ADigitalID appearance in m_oDigitalIDs)
										{
											// The duplicate check compares thumbprints with every
											// loaded ID, whether PFX or Windows, and rejects the
											// import on the first match.
											if (appearance.Thumbprint == cert.Thumbprint)
											{
										        _messageManager.DoErrorMessage(CoreLoc.Translated.ErrStrDigitalIDAlreadyExists);
												return false;
											}
										}

										pDigitalID = new DigitalIDPFX(this, filePathName);
										// UpdateCertificate on a PFX ID also caches the
										// certificate and marks the ID as logged in.
										pDigitalID.UpdateCertificate(cert);
									}
								}
							}
							break;

						case DialogNewDigitalID.NewDigitalIDTypeEnu.PFXFile:
							{
								try
								{
									// For a new file the target folder may not exist yet, so it is
									// created before CertUtil.CreatePFX writes there.
									string filePathName = dialogNewDigitalID.File;

									// Prepare the folder for certificate creation.
									string saveDir = System.IO.Path.GetDirectoryName(filePathName);
									if (!System.IO.Directory.Exists(saveDir))
									{
										System.IO.Directory.CreateDirectory(saveDir);
									}

									if (CertUtil.CreatePFX(
										BuildDistinguishedName(dialogNewDigitalID).Name,
										filePathName,
										dialogNewDigitalID.Password,
										dialogNewDigitalID.KeyLength,
										dialogNewDigitalID.Usage) == ErrorCode.Success)
									{
										// The new file is reopened with the password just chosen,
										// which gives the ID a loaded certificate and puts it in
										// the logged-in state.
										X509Certificate2 cert = new X509Certificate2(filePathName, dialogNewDigitalID.Password);

										pDigitalID = new DigitalIDPFX(this, filePathName);
										pDigitalID.UpdateCertificate(cert);

										// If trusted identities cannot be opened for writing, the
										// user only gets a warning; the new ID is still added.
										if (Identities.Open(TrustedIdentityOpenMode.ReadWrite))
										{
											try
											{
												TrustedID newTrustedID;
												Identities.TryAdd(cert, out newTrustedID);
											}
											finally
											{
												Identities.Close();
											}
										}
										else
										{
									        _messageManager.DoWarningMessage(CoreLoc.Translated.WarnStrCouldNotAddPFXToTrustedIDs);
										}
									}
								}
								catch (Exception e)
								{
									// Any exception while creating the file or loading the
									// certificate is reported, and no ID is added.
									PDFUtil.Report.Err(e);
									return false;
								}
								break;

							}

						case DialogNewDigitalID.NewDigitalIDTypeEnu.WindowsCertStore:
							{
								// Snapshot of the thumbprints already in the store, taken so the
								// certificate created next can be told apart from the existing
								// ones.
								HashSet<string> existingThumbprints = new HashSet<string>(
									m_oWindowsStore.Certificates.Cast<X509Certificate2>().Select(c => c.Thumbprint));

								if (CertUtil.CreateWindowsStore(
									BuildDistinguishedName(dialogNewDigitalID).Name,
									dialogNewDigitalID.KeyLength,
									dialogNewDigitalID.Usage) == ErrorCode.Success)
								{
									// Takes the certificate that was not in the opened store before
									// CertUtil created it.
									X509Certificate2 cert = m_oWindowsStore.Certificates.Cast<X509Certificate2>()
										.FirstOrDefault(c => !existingThumbprints.Contains(c.Thumbprint));
									// If no unseen thumbprint turns up, pDigitalID stays null and
									// the method returns false.
									if (cert != null)
									{
										pDigitalID = new DigitalIDWindowsStore(this, cert);
									}
								}
							}
							break;
					}
				}

				if (pDigitalID != null)
				{
					m_oDigitalIDs.Add(pDigitalID);

					// When the store was opened in this method, the finally block's Close saves
					// again and then clears the list.
					if (m_eOpenMode != DigitalIDManagerOpenMode.ReadOnly)
					{
						this.SaveXml();
					}

					return true;
				}

				return false;
			}
			finally
			{
				if (bWindowsStoreOpenedLocally)
				{
					this.Close();
				}
			}
		}

		/// <summary>
		/// Prompts the user for a password before attempting to create and return an x509 certificate.
		/// </summary>
		/// <remarks>
		/// This method exists so that we can handle password entries consistently.
		/// </remarks>
		public bool TryPromptPFXPassword(IWin32Window pOwner, string pFilename, out X509Certificate2 pCert)
		{
			// Loops until the file opens with the entered password or the user cancels. Any
			// exception from the certificate constructor counts as a wrong password, shows an
			// error and prompts again.
			pCert = null;

			DialogInputBox dialogInputBox =
				new DialogInputBox(CoreLoc.Translated.StrPassword)
				{
				    Statement = CoreLoc.Translated.MsgStrPleaseEnterPasswordDigitalID,
				    Prompt = CoreLoc.Translated.StrPassword + CoreLoc.Regional.StrColon,
				    UseSystemPasswordChar = true,
				    Image = Dialog.DialogBoxImageEnu.Warning
				};

			bool ok;
			while (true)
			{
				if (dialogInputBox.ShowDialog(pOwner) == DialogResult.OK)
				{
					try
					{
						pCert = new X509Certificate2(pFilename, dialogInputBox.Value);
						ok = true;
						break;
					}
					catch 
					{
						this._messageManager.DoErrorMessage( CoreLoc.Translated.StrPasswordIncorrectPleaseVerifyThatCapsLockIsTurnedOff );
						continue;
					}
				}

				// Reached only when the dialog was not accepted, so cancelling ends the loop with
				// false and pCert null.
				return false;
			}

			return ok;
		}

		internal void StorePFXCert(X509Certificate2 pCert)
		{
			// Indexed assignment replaces any earlier entry for the same thumbprint, which
			// restarts its timeout.
			m_oPFXCertCache[pCert.Thumbprint] = new PFXCertCacheItem(pCert);
		}

		internal void RemovePFXCert(string pThumbprint)
		{
			m_oPFXCertCache.Remove(pThumbprint);
		}

		/// <summary>
		/// Finds a cached certificate only if it was logged in fewer than
		/// Keg.SignaturePasswordTimeout minutes ago. An expired entry returns false but stays in
		/// the cache until replaced or removed.
		/// </summary>
		internal bool TryFindPFXCert(string pThumbprint, out X509Certificate2 pCert)
		{
			pCert = null;
			PFXCertCacheItem item = null;

			if (m_oPFXCertCache.TryGetValue(pThumbprint, out item))
			{
				// The comparison is strict. For example, with a timeout of 15, an item cached 20
				// minutes ago gives 20 > 15 and is rejected, while exactly 15 minutes still counts
				// as valid.
				if ((DateTime.Now - item.LoginTime).TotalMinutes > Keg.SignaturePasswordTimeout)
				{
					return false;
				}

				pCert = item.Certificate;
				return true;
			}

			return false;
		}
        #endregion

        #region Certificate manipulation
        /// <summary>
        /// Maps the dialog fields to the CN, OU, O, E and C attribute keys used to name a new
        /// self-signed certificate.
        /// </summary>
        private DistinguishedName BuildDistinguishedName(DialogNewDigitalID pDialogNewDigitalID)
        {
            Dictionary<string, string> elements = new Dictionary<string, string>();
            elements["CN"] = pDialogNewDigitalID.CommonName;
            elements["OU"] = pDialogNewDigitalID.OrganizationalUnit;
            elements["O"] = pDialogNewDigitalID.OrganizationName;
            elements["E"] = pDialogNewDigitalID.EmailAddress;
            elements["C"] = pDialogNewDigitalID.CountryRegion;

            return new DistinguishedName(elements);
        }

		/// <summary>
		/// Opens the Digital ID manager in a read-only mode for those storage areas that support it.
		/// </summary>
		public bool OpenReadOnly()
		{
			// The Windows store is still opened with ReadWrite flags; read-only mode only stops
			// saving and deletion.
			return this.Open(DigitalIDManagerOpenMode.ReadOnly);
		}

		/// <summary>
		/// Opens the digital ID manager in whichever mode is most appropriate, ususally based on file access permissions.
		/// </summary>
		public bool Open()
		{
            // Any file-access result other than NO_ERROR on the XML path selects read-only mode,
            // so that nothing is written to a file that cannot be saved.
            BBFileAccessResult accessResult = Mirilix.Core.Utilities.Dependencies.UtilitiesFactory.Worker.CreateFileSourceFactory().Create(Keg.SignatureDigitalIDsPath, false).CheckFileAccess();
            DigitalIDManagerOpenMode mode;

			if (accessResult != BBFileAccessResult.NO_ERROR)
			{
				mode = DigitalIDManagerOpenMode.ReadOnly;
			}
			else
			{
				mode = DigitalIDManagerOpenMode.ReadWrite;
			}

			return this.Open(mode);
		}

		/// <summary>
		/// Opens the digital ID manager in the specified mode.
		/// </summary>
		private bool Open(DigitalIDManagerOpenMode pOpenMode)
		{
			// If loading fails, the mode stays as it was and the store stays closed, so the
			// manager remains unopened.
			if (!LoadXml())
			{
				return false;
			}

			m_eOpenMode = pOpenMode;

			m_oWindowsStore = new X509Store(StoreName.My);
			m_oWindowsStore.Open(OpenFlags.ReadWrite);

			// A certificate qualifies if it has a private key and either a key-usage extension
			// with DigitalSignature or an enhanced key usage with the OID below. Scanning stops at
			// the first extension that matches.
			foreach (X509Certificate2 cert in m_oWindowsStore.Certificates)
			{
				if (!cert.HasPrivateKey)
				{
					continue;
				}

				bool isSignatureCert = false;

				X509ExtensionEnumerator exts = cert.Extensions.GetEnumerator();

				while (exts.MoveNext())
				{
					X509Extension ext = exts.Current;

					// A key-usage extension without DigitalSignature does not end the scan, so a
					// later enhanced key usage extension can still qualify the certificate.
					if (ext is X509KeyUsageExtension)
					{
						X509KeyUsageExtension keyUsageExt = ext as X509KeyUsageExtension;

						if (keyUsageExt.KeyUsages.HasFlag(X509KeyUsageFlags.DigitalSignature))
						{
							isSignatureCert = true;

							break;
						}
					}
					else if (ext is X509EnhancedKeyUsageExtension)
					{
						X509EnhancedKeyUsageExtension enhKeyUsageExt = ext as X509EnhancedKeyUsageExtension;

						if (enhKeyUsageExt.EnhancedKeyUsages["1.2.840.113583.1.1.5"] != null)
						{
							isSignatureCert = true;

							break;
						}
					}
				}

				if (isSignatureCert)
				{
					// An entry loaded from XML with the same thumbprint receives the live
					// certificate. If that thumbprint belongs to a PFX entry, the cast yields null
					// and a separate Windows entry is added.
					DigitalIDWindowsStore windowsStoreID = FindDigitalID(cert.Thumbprint) as DigitalIDWindowsStore;

					if (windowsStoreID != null)
					{
						windowsStoreID.UpdateCertificate(cert);
					}
					else
					{
						m_oDigitalIDs.Add(new DigitalIDWindowsStore(this, cert));
					}
				}
			}

			// Walks backwards so that RemoveAt does not shift entries that have not been visited
			// yet.
			for (int i = m_oDigitalIDs.Count - 1; i >= 0; i--)
			{
				DigitalIDWindowsStore windowsStoreID = m_oDigitalIDs[i] as DigitalIDWindowsStore;

				// A Windows entry that came only from the XML never received a certificate, so a
				// null certificate here means it was not found in the store.
				if (windowsStoreID != null && (windowsStoreID.Certificate == null || !windowsStoreID.Certificate.HasPrivateKey))
				{
					// We keep appearances that are bound to a particular certificate in memory even if the certificate in
					// the Window's Store is deleted. This behavior covers the case where the user believes the certificate
					// stored on their hard drive has been corrupted and imports a new one from that certificate. In this case
					// their signature appearances will show up again when Tellatro is restarted.
					if (m_oDigitalIDs[i].Appearances.Count > 0)
					{
						if (m_oOrphanedAppearances == null)
						{
							m_oOrphanedAppearances = new Dictionary<string, List<SignatureAppearance>>();
						}

						// Assignment overwrites any orphan list already held for this thumbprint.
						m_oOrphanedAppearances[m_oDigitalIDs[i].Thumbprint] = m_oDigitalIDs[i].Appearances;
					}

					m_oDigitalIDs.RemoveAt(i);
					continue;
				}

				// Every remaining ID, PFX or Windows, gets back orphaned appearances whose titles
				// it does not already have. For example, with orphans "Work" and "Home" and an ID
				// that holds "Work", only "Home" moves, so "Work" stays orphaned and the entry
				// remains.
				if (m_oOrphanedAppearances != null && m_oOrphanedAppearances.ContainsKey(m_oDigitalIDs[i].Thumbprint))
				{
					var appearances = m_oOrphanedAppearances[m_oDigitalIDs[i].Thumbprint];
					for (int j = appearances.Count - 1; j >= 0; j--)
					{
						if (!m_oDigitalIDs[i].Appearances.Any(x => x.Title.Equals(appearances[j].Title)))
						{
							m_oDigitalIDs[i].Appearances.Add(appearances[j]);
							appearances.RemoveAt(j);
						}
					}

					// Only an orphan list that was emptied completely is discarded.
					if (appearances.Count == 0)
					{
						RemoveOrphan(m_oDigitalIDs[i]);
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Closes the digital ID manager and stores the current state to disk.
		/// </summary>
		public void Close()
		{
			// Saving happens before the list is cleared, so the XML reflects every change made
			// while the manager was open.
			if (m_eOpenMode != DigitalIDManagerOpenMode.ReadOnly)
			{
				SaveXml();
			}

			if (m_oWindowsStore != null)
			{
				m_oWindowsStore.Close();
				m_oWindowsStore = null;
			}

			// The PFX cache and the orphan dictionary survive Close; only the ID list and the
			// store are reset.
			this.m_oDigitalIDs.Clear();
		}

		/// <summary>
		/// Gets whether the DigitalID manager contains a digital ID that is represented by the specified certificate.
		/// </summary>
		public bool Contains(X509Certificate2 pCertificate)
		{
			// Matches on thumbprint only, against the IDs loaded by the last Open.
			return FindDigitalID(pCertificate.Thumbprint) != null;
		}

		#endregion

		#region XML serialization and deserialization

		/// <summary>
		/// Linear search that returns the first ID with an equal thumbprint string, or null when
		/// there is none.
		/// </summary>
		private ADigitalID FindDigitalID(string pThumbprint)
		{
			foreach (ADigitalID id in m_oDigitalIDs)
			{
				if (id.Thumbprint == pThumbprint)
				{
					return id;
				}
			}

			return null;
		}

		private bool LoadXml()
		{
            // A missing file counts as success with nothing loaded, and the existing list is not
            // cleared in that case.
            if (!System.IO.File.Exists( Keg.SignatureDigitalIDsPath ))
                return true;

			try
			{
				// The list is cleared before parsing, so an exception partway through leaves only
				// the IDs read so far.
				m_oDigitalIDs.Clear();

				XElement header = XDocument.Load(Keg.SignatureDigitalIDsPath).Element(PREFERENCE_HEADER);

				if (header == null)
				{
					return false;
				}

				// Files written by a newer format version are refused. A missing Version attribute
				// throws, is caught below, and also yields false.
				if (double.Parse(header.Attribute(PREFERENCE_VERSION).Value, PDFUtil.NFI) > PREFERENCE_VERSION_VALUE)
				{
					return false;
				}

				// The ID list is empty here, so each Type attribute decides which subclass
				// ADigitalID.FromXML builds.
				var xels = header.Elements(PREFERENCE_DIGITALID);

				if (xels == null)
				{
					return false;
				}

				foreach (XElement xel in xels)
				{
					ADigitalID digitalID = ADigitalID.FromXML(this, xel);
					m_oDigitalIDs.Add(digitalID);
				}

				XElement orphanedAppearances = header.Element(PREFERENCE_ORPHANED_APPEARANCES);

				if (orphanedAppearances != null)
				{
					m_oOrphanedAppearances = new Dictionary<string, List<SignatureAppearance>>();
					List<SignatureAppearance> appearances = new List<SignatureAppearance>();

					xels = orphanedAppearances.Elements(PREFERENCE_ORPHAN);

					foreach (XElement xel in xels)
					{
						// Every Orphan element must contain a Thumbprint element; if one does not,
						// the resulting exception makes the whole load return false.
						string thumbprint = xel.Element(PREFERENCE_THUMBPRINT).Value;

						appearances = new List<SignatureAppearance>();

						foreach (XElement xel1 in xel.Elements(PREFERENCE_APPEARANCE))
						{
							appearances.Add(new SignatureAppearance(xel1));
						}

						// Dictionary.Add throws on a repeated thumbprint, so a file holding two
						// orphans for the same certificate fails to load as a whole.
						m_oOrphanedAppearances.Add(thumbprint, appearances);
					}
				}

				return true;

			}
			catch (Exception e)
			{
				PDFUtil.Report.Err(e);
			}

			return false;
		}

		private void SaveXml()
		{
			// FileMode.Create truncates the existing file, which is then rebuilt entirely from
			// memory; other readers may open it while it is being written.
			XmlTextWriter xmlWriter = new XmlTextWriter(
				new System.IO.FileStream(Keg.SignatureDigitalIDsPath, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite, System.IO.FileShare.Read),
				Encoding.UTF8);

			xmlWriter.Formatting = Formatting.Indented;
			xmlWriter.Indentation = 2;

			xmlWriter.WriteStartDocument();

			xmlWriter.WriteStartElement(PREFERENCE_HEADER);
			// The version is written with the same number format that LoadXml uses to parse it
			// back.
			xmlWriter.WriteAttributeString(PREFERENCE_VERSION, PREFERENCE_VERSION_VALUE.ToString(PDFUtil.NFI));

			foreach (ADigitalID id in m_oDigitalIDs)
			{
				xmlWriter.WriteStartElement(PREFERENCE_DIGITALID);
				// The Type attribute written here is what FromXML switches on when the file is
				// read back.
				xmlWriter.WriteAttributeString(PREFERENCE_TYPE, id.PreferenceType);

				id.SaveXml(xmlWriter);

				xmlWriter.WriteEndElement();
			}

			// Orphans are written under the root element, after all IDs, and only while the
			// dictionary is non-null.
			if (m_oOrphanedAppearances != null)
			{
				xmlWriter.WriteStartElement(PREFERENCE_ORPHANED_APPEARANCES);

				foreach (KeyValuePair<string, List<SignatureAppearance>> pair in m_oOrphanedAppearances)
				{
					xmlWriter.WriteStartElement(PREFERENCE_ORPHAN);
					xmlWriter.WriteElementString(PREFERENCE_THUMBPRINT, pair.Key);

					foreach (SignatureAppearance appearance in pair.Value)
					{
						xmlWriter.WriteStartElement(PREFERENCE_APPEARANCE);
						appearance.SaveXml(xmlWriter);
						xmlWriter.WriteEndElement();
					}

					xmlWriter.WriteEndElement();
				}
			}

			xmlWriter.WriteEndElement();

			xmlWriter.WriteEndDocument();

			xmlWriter.Close();
		}

		#endregion

		#region IEnumerable and IEnumerator implementation

        public int Count
        {
            get
            {
                return m_oDigitalIDs.Count;
            }
        }

        public ADigitalID this[int pIndex]
        {
            get
            {
                // Passes the index straight to the list, so an index outside 0..Count-1 throws.
                return m_oDigitalIDs[pIndex];
            }
        }

		/// <summary>
		/// Iterates the live list, so adding or removing IDs during enumeration makes List throw
		/// InvalidOperationException.
		/// </summary>
		public IEnumerator<ADigitalID> GetEnumerator()
		{
			foreach (ADigitalID digitalID in m_oDigitalIDs)
			{
				yield return digitalID;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			foreach (ADigitalID digitalID in m_oDigitalIDs)
			{
				yield return digitalID;
			}
		}

		/// <summary>
		/// The digital ID manager's open mode.
		/// </summary>
		public DigitalIDManagerOpenMode OpenMode
		{
			get { return m_eOpenMode; }
		}

		#endregion

		#region Nested classes

		/// <summary>
		/// This identifies the mode the digital ID manager should open in: read-only or read-write.
		/// </summary>
		public enum DigitalIDManagerOpenMode
		{
			ReadOnly,
			ReadWrite
		}

		/// <summary>
		/// Common base for both ID kinds. It keeps copies of the certificate's metadata so that an
		/// entry loaded from XML can be shown and saved before any certificate object is attached.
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

			/// <summary>
			/// Picks the subclass from the Type attribute; any other value gives null.
			/// </summary>
			internal static ADigitalID FromXML(DigitalIDManager pManager, XElement pXel)
			{
				switch (pXel.Attribute(PREFERENCE_TYPE).Value)
				{
					case PREFERENCE_TYPE_PFX:
						return new DigitalIDPFX(pManager, pXel);
					case PREFERENCE_TYPE_WINDOWS:
						return new DigitalIDWindowsStore(pManager, pXel);
				}

				return null;
			}

            internal ADigitalID(DigitalIDManager pManager)
            {
                this.m_oDigitalIDManager = pManager;
                this.m_oAppearances = new List<SignatureAppearance>();
            }

			/// <summary>
			/// LoadXml is virtual and called from this constructor, so a subclass override runs
			/// before the subclass's own constructor body.
			/// </summary>
			internal ADigitalID(DigitalIDManager pManager, XElement pXel)
			{
				this.m_oDigitalIDManager = pManager;
				this.m_oAppearances = new List<SignatureAppearance>();
				LoadXml(pXel);
			}

			/// <summary>
			/// Copies the metadata from the certificate. Usage is rebuilt only when the certificate
			/// has a key-usage extension; otherwise the earlier value is kept.
			/// </summary>
			internal virtual void UpdateCertificate(X509Certificate2 pCertificate)
			{
				this.m_oCertificate = pCertificate;
				this.m_sThumbprint = this.m_oCertificate.Thumbprint;
				this.m_oValidFrom = this.m_oCertificate.NotBefore;
				this.m_oValidTo = this.m_oCertificate.NotAfter;
				this.m_oSubject = new DistinguishedName(this.m_oCertificate.SubjectName.Name);
				this.m_oIssuer = new DistinguishedName(this.m_oCertificate.IssuerName.Name);

				X509ExtensionEnumerator enumerator = pCertificate.Extensions.GetEnumerator();
				while (enumerator.MoveNext())
				{
					if (enumerator.Current is X509KeyUsageExtension)
					{
						X509KeyUsageExtension ext = enumerator.Current as X509KeyUsageExtension;
                        
						StringBuilder usages = new StringBuilder();

						// With both flags set, the result is the translated signature text, then
						// the translated "and" between spaces, then the encryption text. With
						// neither flag, Usage becomes an empty string, which SaveXml leaves out.
						if ((ext.KeyUsages & X509KeyUsageFlags.DigitalSignature) == X509KeyUsageFlags.DigitalSignature)
						{
							usages.Append(CoreLoc.Translated.StrDigitalSignatures);
						}
						if ((ext.KeyUsages & X509KeyUsageFlags.DataEncipherment) == X509KeyUsageFlags.DataEncipherment)
						{
							if (usages.Length > 0)
							{
								usages.Append(" ");
								usages.Append(CoreLoc.Translated.StrAnd);
								usages.Append(" ");
							}
							usages.Append(CoreLoc.Translated.StrDataEncryption);
						}

						this.m_sUsage = usages.ToString();
					}
				}

			}

			public X509Certificate2 Certificate
			{
				get { return m_oCertificate; }
			}

			public abstract string Location { get; }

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
				// Throws if either name is null, which can happen only if neither LoadXml nor
				// UpdateCertificate has run.
				get { return m_oSubject.Name.Equals(m_oIssuer.Name); }
			}

			public virtual string ToolTipText
			{
				get { return ""; }
			}

			public List<SignatureAppearance> Appearances
			{
				get { return m_oAppearances; }
			}

			protected virtual void LoadXml(XElement pXel)
			{
				m_sThumbprint = pXel.Element(PREFERENCE_THUMBPRINT).Value;
				// Dates are parsed with English culture, matching the "G" format SaveXml writes,
				// so the file reads the same whatever the machine's locale.
				m_oValidFrom = DateTime.Parse(pXel.Element(PREFERENCE_VALIDFROM).Value, PDFUtil.ENGLISH_CULTURE_INFO);
				m_oValidTo = DateTime.Parse(pXel.Element(PREFERENCE_VALIDTO).Value, PDFUtil.ENGLISH_CULTURE_INFO);
				m_oSubject = new DistinguishedName(pXel.Element(PREFERENCE_SUBJECT).Value);
				m_oIssuer = new DistinguishedName(pXel.Element(PREFERENCE_ISSUER).Value);

				XElement usage = pXel.Element(PREFERENCE_USAGE);
				// Usage is optional in the file, because SaveXml omits it when empty.
				m_sUsage = (usage != null ? usage.Value : null);

				// Reload the appearances.
				m_oAppearances.Clear();

				foreach (XElement xel in pXel.Elements(PREFERENCE_APPEARANCE))
				{
					m_oAppearances.Add(new SignatureAppearance(xel));
				}
			}

			public virtual void SaveXml(XmlWriter pXmlTextWriter)
			{
				pXmlTextWriter.WriteElementString(PREFERENCE_THUMBPRINT, m_sThumbprint);
				pXmlTextWriter.WriteElementString(PREFERENCE_VALIDFROM, m_oValidFrom.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
				pXmlTextWriter.WriteElementString(PREFERENCE_VALIDTO, m_oValidTo.ToString("G", PDFUtil.ENGLISH_CULTURE_INFO));
				pXmlTextWriter.WriteElementString(PREFERENCE_SUBJECT, m_oSubject.Name);
				pXmlTextWriter.WriteElementString(PREFERENCE_ISSUER, m_oIssuer.Name);

				if (!string.IsNullOrEmpty(m_sUsage))
				{
					pXmlTextWriter.WriteElementString(PREFERENCE_USAGE, m_sUsage);
				}

				// Save the appearances
				foreach (SignatureAppearance appearance in m_oAppearances)
				{
					pXmlTextWriter.WriteStartElement(PREFERENCE_APPEARANCE);

					appearance.SaveXml(pXmlTextWriter);

					pXmlTextWriter.WriteEndElement();
				}
			}

			public override string ToString()
			{
				// The display text is just the subject's common name.
				return m_oSubject.CommonName;
			}

			public abstract string StatusDisplay { get; }

			public abstract string PreferenceType { get; }
		}

		/// <summary>
		/// PFX-backed ID. It is logged in only while it holds a certificate opened with the
		/// password, and that certificate is shared through the manager's timed cache.
		/// </summary>
		public class DigitalIDPFX : ADigitalID
		{
			public enum DigitalIDPFXStatusEnum
			{
				LoggedIn = 0,
				LoggedOut = 1,
				Unavailable = 2
			}

			string m_sPath;

			DigitalIDPFXStatusEnum m_eStatus;

			/// <summary>
			/// Starts logged out when the resolved file exists and unavailable otherwise; this
			/// constructor never prompts.
			/// </summary>
			public DigitalIDPFX(DigitalIDManager pManager, string pPath) : base(pManager)
			{
				m_sPath = pPath;
				m_eStatus = System.IO.File.Exists(this.ResolvePath()) ? DigitalIDPFXStatusEnum.LoggedOut : DigitalIDPFXStatusEnum.Unavailable;
			}

			/// <summary>
			/// The path is already set here, because the base constructor called the overridden
			/// LoadXml. An unexpired cached certificate restores the logged-in state without a
			/// prompt.
			/// </summary>
			internal DigitalIDPFX(DigitalIDManager pManager, XElement pXel) : base(pManager, pXel)
			{
				X509Certificate2 cert = null;
				if (m_oDigitalIDManager.TryFindPFXCert(m_sThumbprint, out cert))
				{
					UpdateCertificate(cert);
					return;
				}

				m_eStatus = System.IO.File.Exists(this.ResolvePath()) ? DigitalIDPFXStatusEnum.LoggedOut : DigitalIDPFXStatusEnum.Unavailable;
			}

			internal override void UpdateCertificate(X509Certificate2 pCertificate)
			{
				base.UpdateCertificate(pCertificate);

				// Caching the certificate is what lets IDs rebuilt on a later Open come back
				// logged in.
				m_oDigitalIDManager.StorePFXCert(pCertificate);

				m_eStatus = DigitalIDPFXStatusEnum.LoggedIn;
			}

			private string ResolvePath()
			{
				if (!System.IO.Path.IsPathRooted(m_sPath))
				{
					string manifestDir = System.IO.Path.GetDirectoryName(Keg.SignatureDigitalIDsPath);

					// We know that the file our pfx is rooted is already rooted, so
					// we should resolve the new path relative to it.
					return Win32Util.GetFullPath(manifestDir, m_sPath);
				}

				return m_sPath;
			}

			/// <summary>
			/// A missing file returns false without prompting and leaves the status unchanged.
			/// </summary>
			public bool Login(IWin32Window pOwner)
			{
				string path = ResolvePath();

				if (!System.IO.File.Exists(path))
				{
					return false;
				}

				X509Certificate2 cert = null;

				if (m_oDigitalIDManager.TryPromptPFXPassword(pOwner, path, out cert))
				{
					UpdateCertificate(cert);
					return true;
				}

				return false;
			}

			/// <summary>
			/// Logs into the digital ID using the specifed password.
			/// </summary>
			public bool Login(string pPassword)
			{
				string path = ResolvePath();

				if (!System.IO.File.Exists(path))
				{
					return false;
				}

				// Any failure to open the file with the given password is swallowed and reported
				// only as false.
				try
				{
					X509Certificate2 cert = new X509Certificate2(path, pPassword);
					UpdateCertificate(cert);
					return true;
				}
				catch
				{
					// Ignore the password exceptions.
				}

				return false;
			}

			/// <summary>
			/// Does nothing if no certificate is held. Otherwise it evicts the cache entry,
			/// releases the certificate through Reset, and marks the ID logged out.
			/// </summary>
			public void Logout()
			{
				if (m_oCertificate != null)
				{
					m_oDigitalIDManager.RemovePFXCert(m_oCertificate.Thumbprint);

					m_oCertificate.Reset();
					m_oCertificate = null;

					m_eStatus = DigitalIDPFXStatusEnum.LoggedOut;
				}
			}

            protected override void LoadXml( XElement pXel )
            {
                base.LoadXml( pXel );
                // Path is a required element for PFX entries; when it is absent, the exception
                // ends up failing the manager's LoadXml.
                m_sPath = pXel.Element( PREFERENCE_PATH ).Value;
            }

            public override void SaveXml( XmlWriter pXmlTextWriter )
            {
                base.SaveXml( pXmlTextWriter );
				pXmlTextWriter.WriteElementString( PREFERENCE_PATH, m_sPath );
            }

			/// <summary>
			/// Updates the path of the PFX file that the digital ID represents.
			/// </summary>
			/// <remarks>
			/// Because we need to keep the PFX file stored in memory, we need to login 
			/// to it to determine whether the operation can succeed or not.  If login
			/// fails we will revert the operation and return false.
			/// </remarks>
			internal bool UpdatePath(IWin32Window pOwner, string pPath)
			{
				string oldPath = m_sPath;

				m_sPath = pPath;

				if (!Login(pOwner))
				{
					m_sPath = oldPath;
					return false;
				}

				return true;
			}

			/// <summary>
			/// Path gives the resolved, absolute location, while Location and ToolTipText return
			/// the path as stored, which may be relative.
			/// </summary>
			public string Path
			{
				get { return ResolvePath(); }
			}

			public override string Location
			{
				get { return m_sPath; }
			}

			public override string ToolTipText
			{
				get { return m_sPath; }
			}

			public override string PreferenceType
			{
				get { return PREFERENCE_TYPE_PFX; }
			}

			public override string StatusDisplay
			{
				get
				{
					switch (m_eStatus)
					{
						case DigitalIDPFXStatusEnum.LoggedIn:
							return CoreLoc.Translated.StrLoggedIn;

						case DigitalIDPFXStatusEnum.LoggedOut:
							return CoreLoc.Translated.StrLoggedOut;

						case DigitalIDPFXStatusEnum.Unavailable:
							return CoreLoc.Translated.StrUnavailable;
					}

					// Reached only for a status value outside the enum's three members.
					return CoreLoc.Translated.StrLoggedIn;
				}
			}

			public DigitalIDPFXStatusEnum Status
			{
				get { return m_eStatus; }
			}
		}

		/// <summary>
		/// Windows-store ID. Built from XML it has no certificate until Open finds the same
		/// thumbprint in the store; otherwise Open removes it and orphans its appearances.
		/// </summary>
		public class DigitalIDWindowsStore : ADigitalID
		{
			internal DigitalIDWindowsStore(DigitalIDManager pManager, XElement pXel) : base(pManager, pXel)
			{
			}

			public DigitalIDWindowsStore(DigitalIDManager pManager, X509Certificate2 pCertificate) : base(pManager)
			{
				this.UpdateCertificate(pCertificate);
			}

			public override string Location
			{
				get { return CoreLoc.Translated.StrWindowsCertificateStore; }
			}

			public override string PreferenceType
			{
				get { return PREFERENCE_TYPE_WINDOWS; }
			}

			/// <summary>
			/// Windows IDs have no login state, so no status text is shown.
			/// </summary>
			public override string StatusDisplay
			{
				get { return ""; }
			}
		}

		#endregion

	}
}
