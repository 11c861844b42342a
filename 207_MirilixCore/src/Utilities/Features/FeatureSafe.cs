using System;
using Mirilix.Core.SharedUtilities;
using System.IO;
using System.Text;
using System.Xml;

using ICSharpCode.SharpZipLib.Zip;

using Mirilix.Core.Utilities.Extensions;
using System.Diagnostics;
using Mirilix.Core.Utilities.Redline;
using System.Globalization;

namespace Mirilix.Core.Utilities.Features
{
	// *******************************************************************************
	//    Class:  FeatureSafe
	//	
	/// <summary>
	/// An encrypted instance of the Data structure which is
	/// meant to keep feature settings away from the prying eyes of
	/// simple text editors.
	/// Use to save UI feature visibility and other settings,
	/// if needed
	/// </summary>
	// *******************************************************************************
	public class FeatureSafe
	{
		private const double VERSION = 1.0;

		#region Constants
		private const string KEY_MIRILIX_FEATURE_SAFE = "MirilixFeatureSafe";

		private const string KEY_VERSION = "Version";
		private const string KEY_APP_VERSION = "AppVersion";
		private const string KEY_MACHINE_NAME = "MachineName";
		private const string KEY_DATE = "Date";
		private const string KEY_FEATURES = "Features";
		#endregion

		private const int US_CODEPAGE = 437;

		#region Enumerations
		public enum FeatureSafeCreateModeEnu
		{
			Read,
			Write
		}

		[Flags]
		public enum FeatureSafeEnu
		{
            None					= 0,
            All						= 65535,
			EditText				= 1 << 0,		// Enable/Disable Edit Content
			Redaction				= 1 << 1,		// Enable/Disable All Markups Except Redaction 
													// (Redaction Can Not Be Disable or Enable Via Safe File for Security Reason)

			DigitalSignatures		= 1 << 2,		// Enable/Disable Digital Signature
			SelfSignCertificates	= 1 << 3,		// Enable/Disable Self-Signed Certificates
			ProductUpdates			= 1 << 4,		// Enable/Disable Mirilix Updates
			TranslateMarkups		= 1 << 5,		// Enable/Disable Translate Markups
			ExportToOffice			= 1 << 6,		// Enable/Disable Export To Office
			Administrator			= 1 << 7,		// Enable/Disable Administrator Menus
			Registration			= 1 << 8,		// Enable/Disable Registration
			SessionFollowing		= 1 << 9,		// Enable/Disable Session Following
			ModifyContent			= 1 << 10,		// Enable/Disable Content Changes
			MARK_FOR_REDACTION		= 1 << 11,		// Enable/Disable Mark For Redaction
			ReplaceAnnotsWithPDFContent	= 1 << 12,		// Enable/Disable Replace Of Markups With Page Content
			CHANGE_COLOR_MANAGER_SETTINGS	= 1 << 13,		// Enable/Disable Color Manager Settings Changes
			REDACT_ANNOTATIONS		= 1 << 14,		// Enable/Disable Erasing And Cutting Of Page Content
			RedRMRedaction			= 1 << 15,		// Enable/Disable The Redaction Tools
		}
		#endregion

		// Private variables
		private FeatureSafeCreateModeEnu m_eMode;
		private FeatureSafeEnu m_eFeatures;
		private string m_sAppVersion;
		private string m_sMachineName;
		private DateTime m_oDate;

		// Static variables
		private static FeatureSafe FEATURE_SAFE = null;
		private static string _enxFilePath = "";

		///////////////////////////////////////////////////////////////////////////////
		//Function:		Create (static)
		//Description:	Creates a Feature Safe (write-only)
		//Returns:		FeatureSafe (new)
		///////////////////////////////////////////////////////////////////////////////
		public static FeatureSafe Create()
		{
			return Create(FeatureSafeCreateModeEnu.Write, null);
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		Open (static)
		//Description:	Opens a Feature Safe (read-only)
		//Returns:		FeatureSafe (new)
		//Parameters:	[I] pKey: key to decrypt with
		///////////////////////////////////////////////////////////////////////////////
		public static FeatureSafe Open(string pKey)
		{
			return Create(FeatureSafeCreateModeEnu.Read, pKey);
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		Create (static)
		//Description:	Creates a new Feature Safe
		//Returns:		FeatureSafe (new)
		//Parameters:	[I] pMode: read-only or write-only
		///////////////////////////////////////////////////////////////////////////////
		private static FeatureSafe Create(FeatureSafeCreateModeEnu pMode, string pKey)
		{
			if (FEATURE_SAFE == null || FEATURE_SAFE.m_eMode != pMode)
			{
				FEATURE_SAFE = new FeatureSafe(pMode, pKey);
			}
			return FEATURE_SAFE;
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		FeatureSafe
		//Description:	An empty read-only safe: every feature is off and nothing is
		//				read or written
		///////////////////////////////////////////////////////////////////////////////
		public FeatureSafe()
		{
			m_eMode = FeatureSafeCreateModeEnu.Read;
			m_eFeatures = FeatureSafeEnu.None;
			m_oDate = DateTime.MinValue;
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		FeatureSafe (private)
		//Description:	Constructor of a feature safe
		//NOTES:		use FeatureSafe::Create
		//Parameters:	[I] pMode: read-only or write-only
		///////////////////////////////////////////////////////////////////////////////
		private FeatureSafe(FeatureSafeCreateModeEnu pMode, string pKey)
		{
			m_eMode = pMode;
			m_eFeatures = FeatureSafeEnu.None;
			m_sAppVersion = null;
			m_sMachineName = null;
			m_oDate = DateTime.MinValue;

			if (pMode == FeatureSafeCreateModeEnu.Read)
			{
				Read(pKey);
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		SetFeatures
		//Description:	sets the features in a writable safe
		//Parameters:	[I] pFeatures: features to set
		///////////////////////////////////////////////////////////////////////////////
		public void SetFeatures(FeatureSafeEnu pFeatures)
		{
			if (m_eMode != FeatureSafeCreateModeEnu.Write)
				throw new Exception("Cannot add feature");

			m_eFeatures = pFeatures;
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		GetFeature
		//Description:	gets a feature on or off
		//Parameters:	[I] pKey: key to fetch
		///////////////////////////////////////////////////////////////////////////////
		public bool GetFeature(FeatureSafeEnu pKey)
		{
			return ((pKey & m_eFeatures) == pKey);
		}

		#region Properties

		///////////////////////////////////////////////////////////////////////////////
		//Function:		AppVersion (get/set)
		//Description:	get/sets Mirilix version
		//NOTES:		Must be done before saving a write-only safe
		///////////////////////////////////////////////////////////////////////////////
		public string AppVersion
		{
			get { return m_sAppVersion; }
			set
			{
				if (m_eMode != FeatureSafeCreateModeEnu.Write)
					throw new Exception("Cannot set app version");

				m_sAppVersion = value;
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		MachineName (get)
		//Description:	gets machine name
		///////////////////////////////////////////////////////////////////////////////
		public string MachineName
		{
			get { return m_sMachineName; }
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		Date (get)
		//Description:	gets date
		///////////////////////////////////////////////////////////////////////////////
		public DateTime Date
		{
			get { return m_oDate; }
		}

		#endregion

		///////////////////////////////////////////////////////////////////////////////
		//Function:		Save
		//Description:	saves the Safe to <config folder>/Features/Safe.enx
		//Returns:		bool //false for any errors
		//Parameters:	[I] pKey: Key to encrypt Safe with
		///////////////////////////////////////////////////////////////////////////////
		public bool Save(string pKey)
		{
			try
			{
				if (m_eMode != FeatureSafeCreateModeEnu.Write)
					throw new Exception("Cannot save feature safe");

				string sFileLocation = BuildFileLocation();

				string sFilePath = System.IO.Path.GetDirectoryName(sFileLocation);
				if (!Directory.Exists(sFilePath))
				{
					Directory.CreateDirectory(sFilePath);
				}

				MemoryStream oStream = new MemoryStream();
				XmlTextWriter oWriter = new XmlTextWriter(oStream, Encoding.ASCII);
				oWriter.Formatting = Formatting.Indented;
				oWriter.Indentation = 2;

				oWriter.WriteStartDocument();
				oWriter.WriteStartElement(KEY_MIRILIX_FEATURE_SAFE);

				oWriter.WriteAttributeString(KEY_VERSION, VERSION.ToString(NumberUtil.NFI));

				if (!string.IsNullOrEmpty(m_sAppVersion))
					oWriter.WriteElementString(KEY_APP_VERSION, m_sAppVersion);

				m_oDate = DateTime.Now;
				oWriter.WriteElementString(KEY_DATE, m_oDate.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ss.fffffffZ", CultureInfo.InvariantCulture));

				m_sMachineName = Environment.MachineName;
				if (!string.IsNullOrEmpty(m_sMachineName))
					oWriter.WriteElementString(KEY_MACHINE_NAME, m_sMachineName);

				oWriter.WriteElementString(KEY_FEATURES, ((int)m_eFeatures).ToString());

				oWriter.WriteEndElement();
				oWriter.WriteEndDocument();
				oWriter.Flush();

				byte[] pByte = oStream.ToArray();

				string sEncryptionKey = "FEATURE_SAFE_KEY_PLACEHOLDER";
				for (int i = 0; i < pByte.Length; i++)
				{
					pByte[i] = (byte)(((pByte[i] << 1) ^ (byte)(sEncryptionKey[i % sEncryptionKey.Length])));
				}

				if (ZipConstants.DefaultCodePage == 1 /* CP_ACP */) // PRI-96169 - SharpZipLib issue with 'MIME Charset Name of Default System CodePage'
					ZipConstants.DefaultCodePage = US_CODEPAGE;
				ZipOutputStream oZos = new ZipOutputStream(new FileStream(sFileLocation, FileMode.Create, FileAccess.ReadWrite, FileShare.None));

				oZos.SetLevel(9); oZos.Password = pKey;
				ZipEntry oEntry = new ZipEntry("Safe.dat");
				oEntry.DateTime = DateTime.Now;
				oZos.PutNextEntry(oEntry);

				oZos.Write(pByte, 0, pByte.Length);
				oZos.Finish();
				oZos.Close();

				return true;
			}
			catch
			{
				Debug.Assert(false);
				return false;
			}
			finally
			{
				m_eMode = FeatureSafeCreateModeEnu.Read;
			}
		}

		///////////////////////////////////////////////////////////////////////////////
		//Function:		Read
		//Description:	reads from the default file location
		//Parameters:	[I] pKey: key to decrypt safe with
		///////////////////////////////////////////////////////////////////////////////
		private void Read(string pKey)
		{
			try
			{
				string sFileLocation = BuildFileLocation();

				if (!File.Exists(sFileLocation))
				{
					m_eFeatures = FeatureSafeEnu.None;
					return;
				}

				if (ZipConstants.DefaultCodePage == 1 /* CP_ACP */) // PRI-96169 - SharpZipLib issue with 'MIME Charset Name of Default System CodePage'
					ZipConstants.DefaultCodePage = US_CODEPAGE;
				byte[] pByte = new byte[4096];
				MemoryStream oMem = new MemoryStream();
				using (ZipInputStream oZis = new ZipInputStream(new FileStream(sFileLocation, FileMode.Open, FileAccess.Read, FileShare.None)))
				{
					oZis.Password = pKey; oZis.GetNextEntry();
					int rb = -1;
					while (rb != 0)
					{
						rb = oZis.Read(pByte, 0, 4096);
						oMem.Write(pByte, 0, rb);
					}
				}

				pByte = oMem.ToArray();

				string sEncryptionKey = "FEATURE_SAFE_KEY_PLACEHOLDER";
				for (int i = 0; i < pByte.Length; i++)
				{
					pByte[i] = (byte)((pByte[i] ^ (byte)(sEncryptionKey[i % sEncryptionKey.Length])) >> 1);
				}

				XmlDocument oDoc = new XmlDocument();
				oDoc.Load(new MemoryStream(pByte));

				XmlNode oSafeNode = oDoc.SelectSingleNode(KEY_MIRILIX_FEATURE_SAFE);
				if (oSafeNode == null)
					throw new Exception("Invalid Safe");

				double dVersion = Double.Parse(oSafeNode.Attributes.GetNamedItem(KEY_VERSION).Value, NumberUtil.NFI);
				if (VERSION != dVersion)
					throw new Exception("Invalid Safe Version");

				XmlNode oNode = oSafeNode.SelectSingleNode(KEY_APP_VERSION);
				m_sAppVersion = oNode != null ? oNode.FirstChild.Value : null;

				oNode = oSafeNode.SelectSingleNode(KEY_DATE);
				m_oDate = oNode != null ? DateTime.Parse(oNode.FirstChild.Value) : DateTime.MinValue;

				oNode = oSafeNode.SelectSingleNode(KEY_MACHINE_NAME);
				m_sMachineName = oNode != null ? oNode.FirstChild.Value : null;

				oNode = oSafeNode.SelectSingleNode(KEY_FEATURES);
				m_eFeatures = (FeatureSafeEnu)(oNode != null ? int.Parse(oNode.FirstChild.Value) : 0);
			}
			catch
			{
				Debug.Assert(false);
				m_eFeatures = FeatureSafeEnu.None;
				m_sMachineName = null;
				m_sAppVersion = null;
				m_oDate = DateTime.MinValue;
			}
		}
		///////////////////////////////////////////////////////////////////////////////
		//Function:		BuildFileLocation
		//Description:	builds the template safe file location
		//Returns:		string; file location
		///////////////////////////////////////////////////////////////////////////////
		private string BuildFileLocation()
		{
			if (string.IsNullOrEmpty(_enxFilePath))
				_enxFilePath = System.IO.Path.Combine(PreferenceCan.PROGRAMDATA_FILES_LOCATION, @"Features\Safe.enx");

			return _enxFilePath;
		}
	}
}
