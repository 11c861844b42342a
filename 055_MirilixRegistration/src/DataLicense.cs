/*
 * Keeps one product's licence and trial state in memory and saves it as a binary record, both to a
 * file with a backup copy beside it and as a binary value under HKEY_LOCAL_MACHINE. PopulateStream
 * turns the fields into bytes, adds a byte-sum checksum and XORs most of the record with a key
 * taken from m_CallCount1. UnpopulateStream reverses those steps and then calls ReadCheck, which
 * ties the licence to a computer id kept in the registry. WriteRegistration holds a mutex while it
 * writes the file and then the registry copy, and most setters only mark m_LicenseModified, so
 * changes reach storage only when some caller writes. Trial time is counted by ManageTimer,
 * CheckTimeChange and TrialDaysLeft, the licence kinds live as bits in m_LicenseFlags, and the
 * last region exposes these values to a registration-server client.
 */
using System;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Microsoft.Win32;
using Demeanor;
using System.Collections;
using Mirilix.Utilities.Interop;
using Mirilix.Core.Utilities.Interop;
using Mirilix.Registration.KeyCoder;
using Mirilix.Utilities.Brand;


namespace Mirilix.Registration
{
    #region Structures

	#region class DataLicense
	/// <summary>
	/// The bits of m_LicenseFlags used here are 0x1 Registered, 0x2 RegisteredAnnualSub, 0x4
	/// RegisteredEducational, 0x8 RegisteredEvaluation, 0x10 WebAuthMode and 0x20 the corruption
	/// flag read by CheckCorruptFlag. The bits are serialized with everything else, so a new bit
	/// needs no format change, but a new field must be added to PopulateStream and to both read
	/// branches of UnpopulateStream at the same position.
	/// </summary>
	internal class DataLicense
	{
        #region Variables

        #region Internal Variables

        // Calendar used for date calculations.
        private static System.Globalization.Calendar calendar = new System.Globalization.GregorianCalendar(System.Globalization.GregorianCalendarTypes.USEnglish);

        // Error messages
        internal static readonly string EnhancedCorruptionLow = Properties.Resources.CorruptionLow2;
        internal static readonly string EnhancedCorruptionHigh = Properties.Resources.CorruptionHigh2;
        internal static readonly string EnhancedNotFound = Properties.Resources.Shut19;
        internal static readonly string EnhancedWriteFailed = Properties.Resources.Shut20;
        internal static readonly string EnhancedNoLocalService = Properties.Resources.Shut21;
        internal static readonly string EnhancedAccessFailed = Properties.Resources.Shut26;
        internal static readonly string RegistrationExpiredInfo = Properties.Resources.TrialJibberJabber; 
        internal static readonly string RegistrationTrialLocked = Properties.Resources.TrialLocked1;
        internal static readonly string RegistrationTrial = Properties.Resources.TrialLocked2;
        internal static readonly string RegistrationTrialPurchased = Properties.Resources.TrialLocked3;

        /// <summary>
        /// Threshold for IsCorrupt and SetCorrupt: a user key that parses as an integer of at least
        /// 9900000 counts as corrupt, for example "9900000" is corrupt and "9899999" is not.
        /// </summary>
        private const int kMaxRandomNumber = 9900000;

        #endregion


        #region Local Variables

		// Registration File Path
		private string m_RegistrationFilePath;

		// Trial counting suspended
		private bool m_SuspendTrial;

		// Finish Registration
		private DataLicenseScreens m_checkForScreen;

		// Version Strings
		private double m_DataVersionNumber;
		private string m_CompanyName;
		private string m_ProductName;
		private ProductCodeEnum m_ProductCode;
		private ushort m_ProductVersionMajor;
		private ushort m_ProductVersionMinor;
		private ushort m_ProductVersionRevision;
		private string m_UserName;
		private string m_CompanyURL;

        /// <summary>
        /// Bit field, see the class comment; the getters test bits with "&gt; 0" and the setters
        /// use |= and &amp;= ~ so that other bits are kept.
        /// </summary>
        private int m_LicenseFlags;
        private DateTime m_LicenseExpires;

		// Authorization Data
		private string m_UserKey;
		private string m_KeyPart1;
		private string m_KeyPart2;
		private ComputerKey m_ComputerKey;
		private ComputerID m_ComputerID;
		/// <summary>
		/// 0 means no usable stored computer id, 1 means an id was generated but not yet stored, 2
		/// means the id was loaded from or written to the registry, or the product is Reader;
		/// ReadCheck sets it.
		/// </summary>
		private int m_CheckResult;
		private string m_KeyComputerID;
		/// <summary>
		/// The computer key last passed to SetComputerKey; KeyPart2A, KeyPart2B and KeyPart2C cut
		/// it into three 7-character pieces.
		/// </summary>
		private string m_DLQString;
		/// <summary>
		/// Computer keys retired by SetUnRegistered; SetComputerKey rejects any key found here, and
		/// the list is serialized with a count prefix.
		/// </summary>
		private ArrayList m_OldComputerKeys;	// of strings

        // Serial numbers
        private string m_SerialNumber;
        private string m_ProductVersion;
        private string m_CustomerCode;
        private string m_SalesCode;
        private string m_PromotionCode;
        private string m_CountryCode;
        private string m_CountryZone;
        private string m_ResellerCode;
        private string m_LicenseCode;
        private string m_TrackingCode;
        private string m_AuthorizationCode;
        private string m_DistributionCode;
        private string m_ExtraCode;

		// UI Use
        private DataLicenseDisplayAuthFlags m_CheckDisplayAuth;

		// Trial data
		private string m_RegistrationTrialSubtitle;
		private string m_RegistrationTrialNormalInfo;
		private string m_RegistrationTrialLastInfo;
		private string m_RegistrationTrialExpiredInfo;
		private string m_PurchaseURL;
		private DateTime m_RegistrationTrialExpires;
		/// <summary>
		/// Trial mode: 0 counts uses (days minus m_RegistrationTrialUses), 1 counts calendar days
		/// since m_RegistrationTrialLastUsed; the RegistrationTrialCount setter accepts only these
		/// two values.
		/// </summary>
		private int m_RegistrationTrialCount;
		/// <summary>
		/// With mode 1 ManageTimer overwrites this with the days still left each run, so it shrinks
		/// as time passes instead of staying the original allowance.
		/// </summary>
		private int m_RegistrationTrialDays;
		private int m_RegistrationTrialUses;
		private DateTime m_RegistrationTrialLastUsed;
		/// <summary>
		/// Set when TrialDaysLeft drops below 1 or by SetOverTrialDays; ClearLicense and the
		/// subscription setters reset it.
		/// </summary>
		private bool m_RegistrationTrialForever;

        // Checksum of the license stream
        private int m_CheckSum;

        // Random Bits
        private int m_CallCount1;
        /// <summary>
        /// Written as plain bytes at the head of the record next to m_CallCount1, which is also the
        /// XOR key in Crypt; both are re-drawn whenever trial state changes so the encrypted bytes
        /// change too.
        /// </summary>
        private int m_CallCount2;

        // Registry key holding the license copy
        private string m_RegistryKeyPath;

        /// <summary>
        /// Set by the public setters and SetKeys; ReadRegistrationFile and ReadRegistrationPList
        /// rewrite storage after a successful read while this is true.
        /// </summary>
        private bool m_LicenseModified;
        private string m_RegistrationEnhancedMessage;
        private string m_RegistrationTitle;
        /// <summary>
        /// True when CheckForScreen changed since RegistrationTitle was last read;
        /// RegistrationTitle recomputes the title only then and clears it.
        /// </summary>
        private bool m_bycheckForScreen;
        private bool m_showFinish;

        // Error state
        private bool m_errAssigned;
        private string m_errorMessage;
        private int m_errorCode;

        // Stream state
        private int m_StreamLength;
        /// <summary>
        /// Result of ReadStream's scan: stays true only when every byte read was zero, including an
        /// empty stream, and then UnpopulateStream falls back to the backup file.
        /// </summary>
        private bool m_EnhancedWorker;
        
        #endregion

        #endregion

		#region Constructor

		/// <summary>
		/// Default Constructor
		/// </summary>
		internal DataLicense( bool pInit )
		{
            // Created before the branch because ClearRegistrationData calls Clear on it and every
            // later method assumes it exists.
            m_OldComputerKeys = new ArrayList();
			// An uninitialised instance gets empty strings, no display flags and an empty registry
			// path from ClearRegistrationData instead of the brand defaults below;
			// m_RegistrationTitle is left null on both paths until a flag setter or
			// RegistrationTitle assigns it.
			if ( !pInit ) 
			{
                ClearRegistrationData();
				return;
			}

            m_errAssigned = false;
            m_errorMessage = String.Empty;
            m_errorCode = 0;
            m_bycheckForScreen = true;
            m_showFinish = false;
            m_RegistrationFilePath = String.Empty;
            m_SuspendTrial = false;
            m_checkForScreen = DataLicenseScreens.REGISTRATION;
            
            /*! Set the Random Bits */
            Random rnd = new Random();
            // Next(Int32.MaxValue) gives 0 to Int32.MaxValue - 1, so both values are non-negative;
            // the first becomes the XOR key of the saved record.
            m_CallCount1 = rnd.Next(Int32.MaxValue);
            m_CallCount2 = rnd.Next(Int32.MaxValue);

            // Version Strings
            m_DataVersionNumber = 2.0;
            m_CompanyName = BrandManager.CompanyNameLong;
            m_ProductName = BrandManager.ProductNameShort;
            m_ProductCode = ProductCodeEnum.Standard;
            m_ProductVersionMajor = 1;
            m_ProductVersionMinor = 0;
            m_ProductVersionRevision = 1;
            m_UserName = String.Empty;
            m_CompanyURL = BrandManager.CompanyURL;

            m_LicenseFlags = 0;
            // A year-3000 date stands for no licence expiry; TrialExpirationText only reports
            // expiry once DateTime.Now passes this date.
            m_LicenseExpires = new DateTime( 3000, 1, 1, calendar );

            // Authorization Data
            m_UserKey = String.Empty;
            m_KeyPart1 = String.Empty;
            m_KeyPart2 = String.Empty;
            m_ComputerKey = new ComputerKey();
            m_ComputerID = new ComputerID();
            m_CheckResult = 0;
            m_KeyComputerID = String.Empty;
            m_DLQString = String.Empty;

            // Trial Data
            m_RegistrationTrialSubtitle = BrandManager.RegTrialSubtitle;
            m_RegistrationTrialNormalInfo = BrandManager.RegTrialNormalInfo;
            m_RegistrationTrialLastInfo = BrandManager.RegTrialLastInfo;
            m_RegistrationTrialExpiredInfo = BrandManager.RegTrialExpiredInfo;
            m_PurchaseURL = BrandManager.PurchaseURL;
            m_RegistrationTrialExpires = new DateTime( 3000, 1, 1, calendar );
            m_RegistrationTrialCount = 0;
            m_RegistrationTrialDays = 10; // A "valid use" is one of the 10 days.
            m_RegistrationTrialUses = 0;  // How many valid uses there have been.
            // Zero ticks means never used; ManageTimer replaces it with DateTime.Now on its first
            // run.
            m_RegistrationTrialLastUsed = new DateTime( 0 ); // Last time the application was used.
            m_RegistrationTrialForever = false;

            m_CheckSum = 0;
            // Registry subkey under HKEY_LOCAL_MACHINE where WriteRegistrationPList keeps the
            // binary copy of the record; it is itself serialized, so a loaded record carries its
            // own path.
            m_RegistryKeyPath = StringEncryptor.Decrypt( "ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅᒹᒭᒯᓅᒪᓞᓝᓘᒬᒪᒭ" );
            m_LicenseModified = false;
            m_RegistrationEnhancedMessage = String.Empty;

            // Serial numbers
            m_SerialNumber = String.Empty;
            m_ProductVersion = String.Empty;
            m_CountryCode = String.Empty;
            m_CountryZone = String.Empty;
            m_CustomerCode = String.Empty;
            m_SalesCode = String.Empty;
            m_PromotionCode = String.Empty;
            m_ResellerCode = String.Empty;
            m_LicenseCode = String.Empty;
            m_TrackingCode = String.Empty;
            m_AuthorizationCode = String.Empty;
            m_DistributionCode = String.Empty;
            m_ExtraCode = String.Empty;

            // UI Use
            m_CheckDisplayAuth = DataLicenseDisplayAuthFlags.ALL;

            m_StreamLength = 0;
            m_EnhancedWorker = false;
        }

        /// <summary>
        /// Resets every serialized field to an empty or neutral value; unlike the initialising
        /// constructor it leaves the brand strings, purchase address and registry path empty and
        /// sets display flags to NONE, and it leaves m_RegistrationEnhancedMessage as it was so a
        /// caller can still read why data was cleared.
        /// </summary>
        internal void ClearRegistrationData()
        {
            m_OldComputerKeys.Clear();

            m_errAssigned = false;
            m_errorMessage = String.Empty;
            m_errorCode = 0;
            m_bycheckForScreen = true;
            m_showFinish = false;
            m_RegistrationFilePath = String.Empty;
            m_SuspendTrial = false;
            m_checkForScreen = DataLicenseScreens.REGISTRATION;

            /*! Set the Random Bits */
            Random rnd = new Random();
            m_CallCount1 = rnd.Next(Int32.MaxValue);
            m_CallCount2 = rnd.Next(Int32.MaxValue);

            // Version Strings
            m_DataVersionNumber = 2.0;
            m_CompanyName = String.Empty;
            m_ProductName = String.Empty;
            m_ProductCode = ProductCodeEnum.Standard;
            m_ProductVersionMajor = 1;
            m_ProductVersionMinor = 0;
            m_ProductVersionRevision = 1;
            m_UserName = String.Empty;
            m_CompanyURL = String.Empty;

            m_LicenseFlags = 0;
            m_LicenseExpires = new DateTime( 3000, 1, 1, calendar );

            // Authorization Data
            m_UserKey = String.Empty;
            m_KeyPart1 = String.Empty;
            m_KeyPart2 = String.Empty;
            m_ComputerKey = new ComputerKey();
            m_ComputerID = new ComputerID();
            m_CheckResult = 0;
            m_KeyComputerID = String.Empty;
            m_DLQString = String.Empty;

            // Trial Data
            m_RegistrationTrialSubtitle = String.Empty;
            m_RegistrationTrialNormalInfo = String.Empty;
            m_RegistrationTrialLastInfo = String.Empty;
            m_RegistrationTrialExpiredInfo = String.Empty;
            m_PurchaseURL = String.Empty;
            m_RegistrationTrialExpires = new DateTime( 3000, 1, 1, calendar );
            m_RegistrationTrialCount = 0;
            m_RegistrationTrialDays = 10; // A "valid use" is one of the 10 days.
            m_RegistrationTrialUses = 0;  // How many valid uses there have been.
            m_RegistrationTrialLastUsed = new DateTime( 0 ); // Last time the application was used.
            m_RegistrationTrialForever = false;

            m_CheckSum = 0;
            m_RegistryKeyPath = String.Empty;
            m_LicenseModified = false;

            // Serial numbers
            m_SerialNumber = String.Empty;
            m_ProductVersion = String.Empty;
            m_CountryCode = String.Empty;
            m_CountryZone = String.Empty;
            m_CustomerCode = String.Empty;
            m_SalesCode = String.Empty;
            m_PromotionCode = String.Empty;
            m_ResellerCode = String.Empty;
            m_LicenseCode = String.Empty;
            m_TrackingCode = String.Empty;
            m_AuthorizationCode = String.Empty;
            m_DistributionCode = String.Empty;
            m_ExtraCode = String.Empty;

            // UI Use
            m_CheckDisplayAuth = DataLicenseDisplayAuthFlags.NONE;

            m_StreamLength = 0;
            m_EnhancedWorker = false;
		}
		#endregion

        #region Registration Setups

        /// <summary>Writes a length prefixed ASCII string.</summary>
        private void WriteString( BinaryWriter bw, string value )
        {
            // Non-ASCII characters are encoded as '?', so they do not survive a save and load; the
            // prefix is the byte count as a 4-byte little-endian int, so "AB" becomes 02 00 00 00
            // 41 42.
            byte[] bytes = Encoding.ASCII.GetBytes( value );
            int length = bytes.Length;
            bw.Write( length );
            bw.Write( bytes, 0, length );
        }

        /// <summary>Reads a length prefixed ASCII string.</summary>
        private string ReadString( BinaryReader br )
        {
            // The length prefix must come from WriteString; ReadBytes returns fewer bytes at the
            // end of the stream, which leaves a shortened string and a stream at its end for the
            // next read.
            int length = br.ReadInt32();
            byte[] bytes = br.ReadBytes( length );
            return Encoding.ASCII.GetString( bytes );
        }

        /// <summary>Produces a stream of the registration datafile.</summary>
        private MemoryStream PopulateStream()
        {
            // Layout: two plain Int32 key values, a double format version, then the fields in a
            // fixed order, then an Int32 checksum; UnpopulateStream's version-2 branch must read
            // the same order or every later field shifts.
            MemoryStream memStream = new MemoryStream();
            BinaryWriter bw = new BinaryWriter( memStream );

            // Write random bit
            bw.Write( m_CallCount1 );
            bw.Write( m_CallCount2 );

            // Version
            m_DataVersionNumber = 2;
            // The version is stored as the double 2.0, which is what UnpopulateStream compares
            // against to pick its branch.
            bw.Write( m_DataVersionNumber );
            WriteString( bw, m_CompanyName );
            WriteString( bw, m_ProductName );
            // Product code and the three version parts are written as 16-bit values here, while
            // the 1.2 layout the reader also accepts used 32-bit values for them.
            bw.Write( (ushort)m_ProductCode );
            bw.Write( m_ProductVersionMajor );
            bw.Write( m_ProductVersionMinor );
            bw.Write( m_ProductVersionRevision );
            WriteString( bw, m_UserName );
            WriteString( bw, m_CompanyURL );

            bw.Write( m_LicenseFlags );
            bw.Write( m_LicenseExpires.Ticks );

            // Write data
            WriteString( bw, m_UserKey );
            WriteString( bw, m_KeyPart1 );
            WriteString( bw, m_KeyPart2 );
            // ComputerID writes its own byte form and ComputerID(BinaryReader) reads it back, so
            // the two classes must agree on that length.
            bw.Write( m_ComputerID.GetByteArray() );
            bw.Write( m_CheckResult );
            WriteString( bw, m_KeyComputerID );
            WriteString( bw, m_DLQString );
            bw.Write( m_ComputerKey.ToBytes() );

            bw.Write( (int)m_checkForScreen );

            // The old keys are stored as a count followed by that many length-prefixed strings, so
            // an empty list costs only the 4-byte count.
            int count = m_OldComputerKeys.Count;
            bw.Write( count );
            foreach ( string key in m_OldComputerKeys )
            {
                WriteString( bw, key );
            }

            WriteString( bw, m_SerialNumber );
            WriteString( bw, m_ProductVersion );
            WriteString( bw, m_CountryCode );
            WriteString( bw, m_CountryZone );
            WriteString( bw, m_CustomerCode );
            WriteString( bw, m_SalesCode );
            WriteString( bw, m_PromotionCode );
            WriteString( bw, m_ResellerCode );
            WriteString( bw, m_LicenseCode );
            WriteString( bw, m_TrackingCode );
            WriteString( bw, m_AuthorizationCode );
            WriteString( bw, m_DistributionCode );
            WriteString( bw, m_ExtraCode );

            bw.Write( (int)m_CheckDisplayAuth );
            WriteString( bw, m_RegistrationTrialSubtitle );
            WriteString( bw, m_RegistrationTrialNormalInfo );
            WriteString( bw, m_RegistrationTrialLastInfo );
            WriteString( bw, m_RegistrationTrialExpiredInfo );
            WriteString( bw, m_PurchaseURL );

            // Dates are stored as raw ticks and rebuilt with new DateTime(ticks), so DateTimeKind
            // is not kept.
            bw.Write( m_RegistrationTrialExpires.Ticks );
            bw.Write( m_RegistrationTrialCount );
            bw.Write( m_RegistrationTrialDays );
            bw.Write( m_RegistrationTrialUses );
            bw.Write( m_RegistrationTrialLastUsed.Ticks );
            bw.Write( m_RegistrationTrialForever );

            // Error state
            bw.Write( m_errAssigned );
            WriteString( bw, m_errorMessage );
            bw.Write( m_errorCode );
            WriteString( bw, m_RegistryKeyPath );

            // Flush so that ToArray in CreateChecksum sees every byte written so far.
            bw.Flush();

            // The checksum is the byte sum of the unencrypted record without the checksum itself;
            // ComparePassword recomputes it after decrypting, over all bytes but the last four.
            m_CheckSum = CreateChecksum( memStream );
            bw.Write( m_CheckSum );

            // Closing the writer closes the MemoryStream too, yet Crypt and the callers still read
            // its buffer through GetBuffer and ToArray.
            bw.Close();

            // Encrypts in place after the checksum, so the checksum covers plain bytes and the
            // caller receives the encrypted record.
            Crypt( memStream );
            return memStream;
        }

        /// <summary>
        /// Copies a whole stream into a new MemoryStream in 4096-byte chunks and records in
        /// m_EnhancedWorker whether all bytes were zero.
        /// </summary>
        private MemoryStream ReadStream( Stream inStream )
        {
            // Starts true so an empty stream also counts as all zeros.
            m_EnhancedWorker = true;
            int readlen = 0;
            byte[] thebuffer = new byte[4096];
            MemoryStream memStream = new MemoryStream();
            do
            {
                readlen = inStream.Read( thebuffer, 0, 4096 );
                if ( readlen > 0 )
                {
                    memStream.Write( thebuffer, 0, readlen );
                }

                // quick check if the content is all zero bytes
                if ( m_EnhancedWorker )
                {
                    for ( int i = 0; i < readlen; ++i )
                    {
                        // Once a non-zero byte is seen the flag stays false, because the outer
                        // check skips scanning the later chunks.
                        m_EnhancedWorker = ( thebuffer[i] == 0 );
                        if ( !m_EnhancedWorker ) break;
                    }
                }
            }
            while ( readlen > 0 );
            // Rewound so BinaryReader starts at the two key values.
            memStream.Position = 0;
            return memStream;
        }

        /// <summary>Reads the registration data from a stream.</summary>
        private bool UnpopulateStream( Stream inStream, string path )
        {
            // Returns true when the record is version 2 with a matching checksum, or version 1.2,
            // which has no check; the caller's stream is read to its end here.
            bool bRC = false;
            m_StreamLength = 0;
            m_EnhancedWorker = true;

            // The whole input is buffered so Crypt can decode it in place before the fields are
            // parsed.
            MemoryStream memStream = ReadStream( inStream );
            m_StreamLength = (int)memStream.Length;

            // A registration file of only zero bytes, or an empty one, is replaced by its backup:
            // the input is closed, the backup copied over the file and read, and if that read
            // fails the zero record is parsed as it is.
            if ( !string.IsNullOrEmpty( path ) && File.Exists( path ) && m_EnhancedWorker )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒹᓛᓘᓌᓎᓜᓜᒶᓎᓖᒼᓝᓛᓎᓊᓖ" ), m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒻᓎᓌᓘᓟᓎᓛᓢᒉᓏᓛᓘᓖᒉᓀᒬᒮ" ), null );
                inStream.Close();
                MemoryStream fileMemStream = RestoreBackup( path, true );
                if ( fileMemStream != null )
                    memStream = fileMemStream;
            }
            // BinaryReader reads from the same buffer that Crypt changes, so decoding the buffer
            // after the two key values are read affects every later read.
            BinaryReader br = new BinaryReader( memStream );

            // Read random string
            m_CallCount1 = br.ReadInt32();
            // The first 8 bytes are never encrypted by Crypt, so these two values can be read
            // before decoding; m_CallCount1 becomes the XOR key.
            m_CallCount2 = br.ReadInt32();

            // XOR with the same key undoes PopulateStream's Crypt, because applying it twice
            // restores the bytes.
            Crypt( memStream );

            // The double read here selects the layout: exactly 2 is the current layout, exactly
            // 1.2 the older one, and any other value clears the data.
            m_DataVersionNumber = br.ReadDouble();
            if ( m_DataVersionNumber == 2 )
            {
                // The stored company name, product name, company address and trial texts are read
                // only to move past them; the current brand values are used instead.
                m_CompanyName = BrandManager.CompanyNameLong;
                // Stored company name, read and discarded.
                ReadString( br );
                ReadString( br );
                m_ProductCode = (ProductCodeEnum)br.ReadUInt16();

                // Server and ServerNode share one product name; any code not listed, including
                // Standard, gets the plain long name.
                switch ( m_ProductCode )
                {
                    case ProductCodeEnum.Pro:
                        m_ProductName = BrandManager.ProductNameLongPro;
                        break;
                    case ProductCodeEnum.Extreme:
                        m_ProductName = BrandManager.ProductNameLongScript;
                        break;
                    case ProductCodeEnum.Reader:
                        m_ProductName = BrandManager.ProductNameLongReader;
                        break;
                    case ProductCodeEnum.Server:
                    case ProductCodeEnum.ServerNode:
                        m_ProductName = BrandManager.ProductNameLongServer;
                        break;
                    case ProductCodeEnum.Studio:
                        m_ProductName = BrandManager.ProductNameLongStudio;
                        break;
                    default:
                        m_ProductName = BrandManager.ProductNameLong;
                        break;
                }

                // These three parts feed ProductVersionStr, DataVersion and the ComputerID and
                // ProductKey checks.
                m_ProductVersionMajor = br.ReadUInt16();
                m_ProductVersionMinor = br.ReadUInt16();
                m_ProductVersionRevision = br.ReadUInt16();
                m_UserName = ReadString( br );
                m_CompanyURL = BrandManager.CompanyURL;
                // Stored company address, read and discarded.
                ReadString( br );
                m_LicenseFlags = br.ReadInt32();
                m_LicenseExpires = new DateTime( br.ReadInt64() );
                m_UserKey = ReadString( br );
                m_KeyPart1 = ReadString( br );
                m_KeyPart2 = ReadString( br );
                // ReadCheck later replaces this id with the one kept in the registry or a freshly
                // built one.
                m_ComputerID = new ComputerID( br );
                m_CheckResult = br.ReadInt32();
                m_KeyComputerID = ReadString( br );
                m_DLQString = ReadString( br );
                m_ComputerKey = new ComputerKey( br );

                // Enum values are cast from raw Int32 without range checks, so an unknown number
                // passes through as an undefined enum value.
                m_checkForScreen = (DataLicenseScreens)br.ReadInt32();

                m_OldComputerKeys.Clear();
                // Count prefix written by PopulateStream; each string follows it with its own
                // length prefix.
                int keycount = br.ReadInt32();
                for ( int i = 0; i < keycount; ++i )
                {
                    string key = ReadString( br );
                    m_OldComputerKeys.Add( key );
                }

                m_SerialNumber = ReadString( br );
                m_ProductVersion = ReadString( br );
                m_CountryCode = ReadString( br );
                m_CountryZone = ReadString( br );
                m_CustomerCode = ReadString( br );
                m_SalesCode = ReadString( br );
                m_PromotionCode = ReadString( br );
                m_ResellerCode = ReadString( br );
                m_LicenseCode = ReadString( br );
                m_TrackingCode = ReadString( br );
                m_AuthorizationCode = ReadString( br );
                m_DistributionCode = ReadString( br );
                m_ExtraCode = ReadString( br );

                // The four trial texts after this flag are skipped in favour of the brand texts,
                // as for the names above.
                m_CheckDisplayAuth = (DataLicenseDisplayAuthFlags)br.ReadInt32();
                m_RegistrationTrialSubtitle = BrandManager.RegTrialSubtitle;
                ReadString( br );
                m_RegistrationTrialNormalInfo = BrandManager.RegTrialNormalInfo;
                ReadString( br );
                m_RegistrationTrialLastInfo = BrandManager.RegTrialLastInfo;
                ReadString( br );
                m_RegistrationTrialExpiredInfo = BrandManager.RegTrialExpiredInfo;
                ReadString( br );
                // Read to keep the position right, then replaced in the switch below by the brand
                // address for the product.
                m_PurchaseURL = ReadString( br );

                // Reader and ServerNode fall to the default case and get the standard purchase
                // address.
                switch ( m_ProductCode )
                {
                    case ProductCodeEnum.Standard:
                    default:
                        m_PurchaseURL = BrandManager.PurchaseURL;
                        break;

                    case ProductCodeEnum.Pro:
                        m_PurchaseURL = BrandManager.PurchaseURLPro;
                        break;

                    case ProductCodeEnum.Extreme:
                        m_PurchaseURL = BrandManager.PurchaseURLExtreme;
                        break;

                    case ProductCodeEnum.Server:
                        m_PurchaseURL = BrandManager.PurchaseURLServer;
                        break;

                    case ProductCodeEnum.Studio:
                        m_PurchaseURL = BrandManager.PurchaseURLStudio;
                        break;

                }

                // Dates were written as ticks in the current layout, unlike the day counts in the
                // 1.2 branch.
                m_RegistrationTrialExpires = new DateTime( br.ReadInt64() );
                m_RegistrationTrialCount = br.ReadInt32();
                m_RegistrationTrialDays = br.ReadInt32();
                m_RegistrationTrialUses = br.ReadInt32();
                m_RegistrationTrialLastUsed = new DateTime( br.ReadInt64() );
                m_RegistrationTrialForever = br.ReadBoolean();

                // Error state
                m_errAssigned = br.ReadBoolean();
                m_errorMessage = ReadString( br );
                m_errorCode = br.ReadInt32();
                m_RegistryKeyPath = ReadString( br );

                // The stored checksum is read last; ComparePassword then sums the decoded buffer
                // without its final four bytes, so record bytes 1, 2, 3 followed by a stored 6
                // match.
                m_CheckSum = br.ReadInt32();

                //verify the license is unmodified
                bRC = ComparePassword( memStream );
                br.Close();
                // A mismatch leaves all fields as read but returns false with the high-corruption
                // message, and ReadCheck does not run.
                if ( !bRC )
                {
                    m_RegistrationEnhancedMessage = EnhancedCorruptionHigh;
                }
                else
                {
                    // Only a verified record binds to the computer id.
                    ReadCheck();
                }
            }
            else if ( m_DataVersionNumber == 1.2 )
            {
                // The 1.2 layout keeps the stored names and texts instead of replacing them with
                // brand values.
                m_CompanyName = ReadString( br );
                m_ProductName = ReadString( br );
                // Product code and version parts were 32-bit here and are narrowed to 16 bits.
                m_ProductCode = (ProductCodeEnum)(ushort)br.ReadUInt32();
                m_ProductVersionMajor = (ushort)br.ReadUInt32();
                m_ProductVersionMinor = (ushort)br.ReadUInt32();
                m_ProductVersionRevision = (ushort)br.ReadUInt32();
                // One token in the stored user name is replaced by another before use; UserInfo
                // later treats the name as a format string.
                m_UserName = ReadString( br ).Replace( StringEncryptor.Decrypt( "ᒎᓜ" ), StringEncryptor.Decrypt( "ᓤᒙᓦ" ) );
                m_CompanyURL = ReadString( br );
                m_LicenseFlags = br.ReadInt32();
                // Dates in this layout are day counts from 30 December 1899, the OLE Automation
                // epoch, truncated to whole days, so 45000.75 becomes 45000 and the time of day is
                // lost.
                int days = (int)br.ReadDouble();
                DateTime epoch = new DateTime( 1899, 12, 30, calendar );
                m_LicenseExpires = epoch.AddDays( days );
                m_UserKey = ReadString( br );
                m_KeyPart1 = ReadString( br );
                m_KeyPart2 = ReadString( br );
                m_ComputerID = new ComputerID( br );
                m_CheckResult = br.ReadInt32();
                m_KeyComputerID = ReadString( br );
                // The stored computer id string is read only to keep the position and is then
                // replaced by the id's own dashed form.
                m_KeyComputerID = m_ComputerID.GetDashedString();
                m_DLQString = ReadString( br );
                m_ComputerKey = new ComputerKey( br );

                m_checkForScreen = (DataLicenseScreens)br.ReadInt32();

                m_OldComputerKeys.Clear();
                int keycount = br.ReadInt32();
                for ( int i = 0; i < keycount; ++i )
                {
                    string key = ReadString( br );
                    m_OldComputerKeys.Add( key );
                }

                m_SerialNumber = ReadString( br );
                m_ProductVersion = ReadString( br );
                m_CountryCode = ReadString( br );
                m_CountryZone = ReadString( br );
                m_CustomerCode = ReadString( br );
                m_SalesCode = ReadString( br );
                m_PromotionCode = ReadString( br );
                m_ResellerCode = ReadString( br );
                m_LicenseCode = ReadString( br );
                m_TrackingCode = ReadString( br );
                m_AuthorizationCode = ReadString( br );
                m_DistributionCode = ReadString( br );
                m_ExtraCode = ReadString( br );

                m_CheckDisplayAuth = (DataLicenseDisplayAuthFlags)br.ReadInt32();
                m_RegistrationTrialSubtitle = ReadString( br );
                // Two tokens in each trial template are replaced by two others, so the old texts
                // become templates for the AppendFormat calls in TrialDaysInfo and
                // TrialLastInfoText.
                m_RegistrationTrialNormalInfo = ReadString( br ).Replace( StringEncryptor.Decrypt( "ᒎᓒ" ), StringEncryptor.Decrypt( "ᓤᒙᓦ" ) ).Replace( StringEncryptor.Decrypt( "ᒎᓜ" ), StringEncryptor.Decrypt( "ᓤᒚᓦ" ) );
                m_RegistrationTrialLastInfo = ReadString( br ).Replace( StringEncryptor.Decrypt( "ᒎᓒ" ), StringEncryptor.Decrypt( "ᓤᒙᓦ" ) ).Replace( StringEncryptor.Decrypt( "ᒎᓜ" ), StringEncryptor.Decrypt( "ᓤᒚᓦ" ) );
                m_RegistrationTrialExpiredInfo = ReadString( br );
                m_PurchaseURL = ReadString( br );
                days = (int)br.ReadDouble();
                m_RegistrationTrialExpires = epoch.AddDays( days );
                m_RegistrationTrialCount = br.ReadInt32();
                m_RegistrationTrialDays = br.ReadInt32();
                m_RegistrationTrialUses = br.ReadInt32();
                days = (int)br.ReadDouble();
                m_RegistrationTrialLastUsed = epoch.AddDays( days );
                m_RegistrationTrialForever = br.ReadBoolean();

                // Error state
                m_errAssigned = br.ReadBoolean();
                m_errorMessage = ReadString( br );
                m_errorCode = br.ReadInt32();
                m_RegistryKeyPath = ReadString( br );

                // The 1.2 checksum is read to finish the record but not checked, and m_CheckSum is
                // then reset to 0.
                m_CheckSum = br.ReadInt32();

                br.Close();

                m_CheckSum = 0;

                // The older layout is accepted without a checksum test and still binds to the
                // computer id through ReadCheck.
                bRC = true;
                ReadCheck();
            }
            else
            {
                // Unknown version: the message is set before ClearRegistrationData, which leaves
                // it untouched, and the method returns false.
                m_RegistrationEnhancedMessage = EnhancedCorruptionLow;
                ClearRegistrationData();
            }
            return bRC;
        }

        /// <summary>
        /// Writes the file first and the registry copy only if the file write worked; it returns
        /// false when the mutex is not acquired, when no file path is known yet or when either
        /// write fails.
        /// </summary>
        internal bool WriteRegistration()
        {
            bool bRC = true;
            RegSteinMutex steinmutex = new RegSteinMutex();
			// The argument 3 is passed to RegSteinMutex.Acquire; without the mutex nothing is
			// written.
			if ( steinmutex.Acquire( 3 ) )
			{
                try
                {
                    // m_RegistrationFilePath is set only by ReadRegistrationFile or a successful
                    // WriteRegistrationFile, so writing before either returns false; the finally
                    // block still releases the mutex.
                    if ( m_RegistrationFilePath.Length > 0 )
                    {
                        bRC &= WriteRegistrationFile( m_RegistrationFilePath );
                    }
                    else
                    {
                        return false;
                    }

                    // The registry copy is skipped after a failed file write, which also replaces
                    // the exception text WriteRegistrationFile stored with the generic
                    // write-failed message.
                    if ( bRC )
                    {
                        bRC &= WriteRegistrationPList();
                    }
                    else
                    {
                        m_RegistrationEnhancedMessage = EnhancedWriteFailed;
                    }
                }
                finally
                {
                    steinmutex.Release();
                }
            }
            else
            {
                bRC = false;
            }
            return bRC;
        }

        /// <summary>Restores the backup copy of the registration file and optionally reads it.</summary>
        private MemoryStream RestoreBackup( string path, bool read )
        {
            // Stays null when no backup exists, when read is false, or when copying or reading
            // throws.
            MemoryStream memStream = null;
            try
            {
                // The backup sits in the same directory with the same base name and a fixed
                // decoded extension; ExternalFileHide builds the same path.
                string backupPath = Path.Combine( Path.GetDirectoryName( path ), Path.GetFileNameWithoutExtension( path ) + StringEncryptor.Decrypt( "ᒗᓋᓔᓢ" ) );
                if ( File.Exists( backupPath ) )
                {
                    // The backup is copied, not moved, so it stays available for a later restore.
                    File.Copy( backupPath, path, true );
                    // ReadRegistrationFile passes false because it opens the restored file itself.
                    if ( read )
                    {
                        FileStream fs = null;
                        try
                        {
                            fs = new FileStream( path, FileMode.Open, FileAccess.Read, FileShare.Read );
                            memStream = ReadStream( fs );
                        }
                        finally
                        {
                            if ( fs != null )
                            {
                                fs.Close();
                            }
                        }
                    }
                }
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒫᓊᓌᓔᓞᓙᒵᓒᓌᓎᓗᓜᓎᒯᓒᓕᓎ" ), m_ProductCode.ToString(), e );
            }
            return memStream;
        }

        /// <summary>Moves the current registration file to its backup copy.</summary>
        private void ExternalFileHide( string path )
        {
            // Failures are logged and swallowed, so WriteRegistrationFile goes on writing even if
            // the old file could not be moved.
            try
            {
                if ( File.Exists( path ) )
                {
                    string backupPath = Path.Combine( Path.GetDirectoryName( path ), Path.GetFileNameWithoutExtension( path ) + StringEncryptor.Decrypt( "ᒗᓋᓔᓢ" ) );
                    if ( File.Exists( backupPath ) )
                    {
                        // File.Move fails when the target exists, so an older backup is deleted
                        // first.
                        File.Delete( backupPath );
                    }
                    // The current file becomes the backup, so a write that fails next still leaves
                    // the last good record for RestoreBackup.
                    File.Move( path, backupPath );
                }
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒫᓊᓌᓔᓞᓙᒵᓒᓌᓎᓗᓜᓎᒯᓒᓕᓎ" ), m_ProductCode.ToString(), e );
            }
        }

        /// <summary>
        /// Serializes the current state to path after turning the old file into the backup; the
        /// path is remembered only on success, and on failure the exception text goes to
        /// RegistrationMessage.
        /// </summary>
        internal bool WriteRegistrationFile( string path )
        {
            try
            {
                ExternalFileHide( path );
                byte[] byarray = PopulateStream().ToArray();
                // FileMode.Create truncates any file at path, and FileShare.None blocks other
                // readers during the write.
                FileStream fs = new FileStream( path, FileMode.Create, FileAccess.ReadWrite, FileShare.None );
                fs.Write( byarray, 0, byarray.Length );
                fs.Flush();
                fs.Close();
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒼᓊᓟᓎᒽᓘᒯᓒᓕᓎ" ), m_ProductCode.ToString(), e );
                m_RegistrationEnhancedMessage = e.ToString();
                return false;
            }
            m_RegistrationFilePath = path;
            return true;
        }

        /// <summary>
        /// Writes an already serialized record as it is: no backup move, no new serialization, and
        /// m_RegistrationFilePath is left unchanged.
        /// </summary>
        internal bool WriteRegistrationFile( string path, MemoryStream memStream )
        {
            try
            {
                byte[] byarray = memStream.ToArray();
                FileStream fs = new FileStream( path, FileMode.Create, FileAccess.ReadWrite, FileShare.None );
                fs.Write( byarray, 0, byarray.Length );
                fs.Flush();
                fs.Close();
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒼᓊᓟᓎᒽᓘᒯᓒᓕᓎ" ), m_ProductCode.ToString(), e );
                m_RegistrationEnhancedMessage = e.ToString();
                return false;
            }
            return true;
        }

        /// <summary>
        /// Returns what UnpopulateStream returns; a missing file with no backup makes the
        /// FileStream constructor throw, and that is caught, logged and returned as false.
        /// </summary>
        internal bool ReadRegistrationFile( string path )
        {
            bool readSuccess = false;
            try
            {
                // Stored before the read so a later WriteRegistration targets this file even when
                // reading fails.
                m_RegistrationFilePath = path;
                // A missing file is restored from its backup without being read here.
                if ( !File.Exists( path ) )
                {
                    RestoreBackup( path, false );
                }
                FileStream fileStream = new FileStream( m_RegistrationFilePath, FileMode.Open, FileAccess.Read, FileShare.Read );
                readSuccess = UnpopulateStream( fileStream, path );
                fileStream.Close();

                // True only if a setter marked the licence changed before this read; the refreshed
                // state is then written back so the file matches memory.
                if ( m_LicenseModified )
                {
                    if ( readSuccess )
                    {
                        WriteRegistrationFile( m_RegistrationFilePath );
                    }
                }
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒻᓎᓊᓍᒯᓛᓘᓖᒯᓒᓕᓎ" ), path, e );
                m_RegistrationEnhancedMessage = e.Message;
                return false;
            }
            return readSuccess;
        }

        /// <summary>Stores the user key in the registry, or removes it when empty.</summary>
        internal bool WriteRegistrationKey( string userKey )
        {
            // PopulateStream runs only for its side effects on m_CheckSum and m_DataVersionNumber;
            // its result is not used.
            PopulateStream();
            try
            {
                int dispos;
                IntPtr key;
                // KEY_WOW64_64KEY makes a 32-bit process reach the 64-bit registry view, where the
                // other registry methods here also look.
                AdvApi32.SAREnum samDesired = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE | AdvApi32.SAREnum.KEY_WOW64_64KEY;
                int result = AdvApi32.RegCreateKeyEx( AdvApi32.HkeyLocalMachine,
                    StringEncryptor.Decrypt( "ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅᒵᓒᓌᓎᓗᓜᓎᓜ" ), 0, null, 0,
                    samDesired, IntPtr.Zero, out key, out dispos );

                // Errors from creating the key are ignored, and only an exception makes the method
                // return false.
                if ( ( result == 0 ) && ( key != IntPtr.Zero ) )
                {
                    // An empty or null user key deletes the registry value; WebAuthMode's setter
                    // relies on this when it turns authorization off.
                    if ( string.IsNullOrEmpty( userKey ) )
                    {
                        result = AdvApi32.RegDeleteValue( key, StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓎᓛᓎᓍ" ) );
                    }
                    else
                    {
                        // A fixed decoded character is appended before storing; the length passed
                        // is the character count after that append.
                        userKey += StringEncryptor.Decrypt( "ᑩ" );
                        result = AdvApi32.RegSetValueEx( key, StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓎᓛᓎᓍ" ), 0, (uint)RegistryValueKind.String, userKey, userKey.Length );
                    }
                    AdvApi32.RegFlushKey( key );
                    AdvApi32.RegCloseKey( key );
                }
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒼᓊᓟᓎᒼᒷᒽᓘᒻᓎᓐ" ), m_ProductCode.ToString(), e );
                return false;
            }
            return true;
        }

        /// <summary>Stores a copy of the registration data in the registry.</summary>
        internal bool WriteRegistrationPList()
        {
            // Serialized first so the copy matches the file written just before in
            // WriteRegistration.
            MemoryStream memStream = PopulateStream();
            try
            {
                int dispos;
                IntPtr key;
                // Same 64-bit view as WriteRegistrationKey, so the copy is found by
                // ReadRegistrationPList from 32-bit and 64-bit processes alike.
                AdvApi32.SAREnum samDesired = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE | AdvApi32.SAREnum.KEY_WOW64_64KEY;
                int result = AdvApi32.RegCreateKeyEx( AdvApi32.HkeyLocalMachine, m_RegistryKeyPath, 0, null, 0,
                    samDesired, IntPtr.Zero, out key, out dispos );

                // A disposition of 1 is REG_CREATED_NEW_KEY, that is, no copy existed before; it
                // is only logged.
                if ( ( result == 0 ) && ( key != IntPtr.Zero ) )
                {
                    // a new key was created
                    if ( dispos == 1 )
                    {
                        RegStein.getLog().Debug( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒼᓊᓟᓎᒽᓘᒻᓎᓐᓒᓜᓝᓛᓢ" ),
                            m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒬᓛᓎᓊᓝᓎᓍᒉᓗᓎᓠᒉᓟᓊᓕᓞᓎᒊ" ) );
                    }
                    // Stored as REG_BINARY in the encrypted form PopulateStream returns; the
                    // status of the set call is not checked.
                    byte[] byarray = memStream.ToArray();
                    result = AdvApi32.RegSetValueEx( key, StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓎᓛᒗᒴᓎᓢ" ), 0, (uint)RegistryValueKind.Binary, byarray, byarray.Length );
                    AdvApi32.RegFlushKey( key );
                    AdvApi32.RegCloseKey( key );
                }
                else
                {
                    RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒼᓊᓟᓎᒽᓘᒻᓎᓐᓒᓜᓝᓛᓢ" ),
                        m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒼᓝᓊᓝᓞᓜᒉᒦᒉ" ) + result.ToString(), null );
                }
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒼᓊᓟᓎᒽᓘᒻᓎᓐᓒᓜᓝᓛᓢ" ), m_ProductCode.ToString(), e );
                return false;
            }
            return true;
        }

        /// <summary>Reads the registration data copy from the registry.</summary>
        internal bool ReadRegistrationPList( string keyPath )
        {
            // False when the key or value is missing or the record fails UnpopulateStream; a
            // missing key also sets the not-found message.
            bool readSuccess = false;
            try
            {
                IntPtr key;
                // IntPtr.Size == 4 means a 32-bit process, which needs KEY_WOW64_64KEY to see the
                // 64-bit view; a 64-bit process sees it by default.
                AdvApi32.SAREnum samDesired = IntPtr.Size == 4 ? AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY : AdvApi32.SAREnum.KEY_READ;
                int result = AdvApi32.RegOpenKeyEx( AdvApi32.HkeyLocalMachine, keyPath, 0, samDesired, out key );
                if ( ( result == 0 ) && ( key != IntPtr.Zero ) )
                {
                    uint type = 0;
                    // The first query passes no buffer, only to learn the value size; starting at
                    // -1 means a failed query leaves size not above zero and the read is skipped.
                    int size = -1;
                    result = AdvApi32.RegQueryValueEx( key, StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓎᓛᒗᒴᓎᓢ" ), 0, ref type, IntPtr.Zero, ref size );
                    if ( size > 0 )
                    {
                        byte[] data = new byte[size];
                        result = AdvApi32.RegQueryValueEx( key, StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓎᓛᒗᒴᓎᓢ" ), 0, ref type, data, ref size );
                        // The id built from the whole record is replaced again by UnpopulateStream
                        // and then by ReadCheck.
                        m_ComputerID = new ComputerID( data );
                        MemoryStream memStream = new MemoryStream( data );
                        // A null path turns off the backup-file fallback, which applies only to
                        // files.
                        readSuccess = UnpopulateStream( memStream, null );
                    }
                    AdvApi32.RegCloseKey( key );

                    // As in ReadRegistrationFile, pending changes are written back after a
                    // successful read.
                    if ( m_LicenseModified )
                    {
                        if ( readSuccess )
                        {
                            RegStein.getLog().Log( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒻᓎᓊᓍᒯᓛᓘᓖᒻᓎᓐᓒᓜᓝᓛᓢ" ), StringEncryptor.Decrypt( "ᒼᓊᓟᓎᒉᒻᓎᓚᓞᓒᓛᓎᓍᒊ" ) );
                            WriteRegistrationPList();
                        }
                    }
                }
                else
                {
                    // Without the key, the fields keep whatever values they held before the call.
                    m_RegistrationEnhancedMessage = EnhancedNotFound;
                    RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒻᓎᓊᓍᒯᓛᓘᓖᒻᓎᓐᓒᓜᓝᓛᓢ" ),
                        m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒼᓝᓊᓝᓞᓜᒉᒦᒉ" ) + result.ToString(), null );
                }
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒻᓎᓊᓍᒯᓛᓘᓖᒻᓎᓐᓒᓜᓝᓛᓢ" ), m_ProductCode.ToString(), e );
                return false;
            }
            return readSuccess;
        }

        /// <summary>
        /// Plain sum of every byte in an int, for example 1 + 2 + 3 = 6; the order of bytes does
        /// not change it, and overflow wraps silently in unchecked arithmetic.
        /// </summary>
        private int CreateChecksum( MemoryStream memStream )
        {
            int count = 0;
            byte[] byarray = memStream.ToArray();
            foreach ( byte bt in byarray )
            {
                count += (int)bt;
            }
            return count;
        }

        /// <summary>
        /// Sums all bytes except the final four, which hold the stored checksum, and compares with
        /// m_CheckSum, which UnpopulateStream must have read first.
        /// </summary>
        private bool ComparePassword( MemoryStream testStream )
        {
            int count = 0;
            byte[] byarray = testStream.ToArray();
            for ( int i = 0; i < byarray.Length - 4; ++i )
            {
                count += (int)byarray[i];
            }
            return ( count == m_CheckSum );
        }

        private void Crypt( MemoryStream memStream )
        {
            // The 4 bytes of m_CallCount1 are the key, applied to each 4-byte group.
            byte[] keybytes = BitConverter.GetBytes( m_CallCount1 );
            // GetBuffer is the live array behind the stream, so the stream's contents change in
            // place with no copy.
            byte[] inbytes = memStream.GetBuffer();
            int cl = 0;
            // Starting at group 2 leaves bytes 0 to 7, the two key values, unchanged so the reader
            // can get the key before decoding.
            for ( int i = 2; i < inbytes.Length / 4; ++i )
            {
                cl = i * 4;

                inbytes[cl] ^= keybytes[0];
                inbytes[cl + 1] ^= keybytes[1];
                inbytes[cl + 2] ^= keybytes[2];
                inbytes[cl + 3] ^= keybytes[3];
            }

            // After the loop cl is the start of the last full group; stepping 4 further reaches
            // the bytes left over when the buffer length is not a multiple of 4.
            cl += 4;
            for ( int i = 0; i < inbytes.Length % 4; ++i )
            {
                inbytes[cl + i] ^= keybytes[i];
            }
        }

        /// <summary>Returns the registry value named by the given version.</summary>
        internal string QueryRegistration( int pversion )
        {
            // Returned when the subkey cannot be opened; an exception during the read also leaves
            // it in place.
            string regcode = StringEncryptor.Decrypt( "ᒷᒸᓈᒯᒲᒵᒮᒗᒴᒮᓂ" );
            string keyPath = StringEncryptor.Decrypt( "ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅᒵᓒᓌᓎᓗᓜᓎᓜ" );
            try
            {
                // Uses the managed Registry API without a view flag, so the process's own registry
                // view is read.
                RegistryKey regkey = Registry.LocalMachine.OpenSubKey( keyPath );
                if ( regkey != null )
                {
                    // The value name is the decimal number, so pversion 5 reads value "5"; a
                    // missing value gives null rather than the default.
                    regcode = (string)regkey.GetValue( pversion.ToString() );
                    regkey.Close();
                }
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᓐᓎᓝᒯᓒᓕᓎᒷᓊᓖᓎᒯᓛᓘᓖᒻᓎᓐ" ), m_ProductCode.ToString(), e );
            }
            return regcode;
        }

        /// <summary>Loads or creates the computer id stored for this product.</summary>
        private void ReadCheck()
        {
            // Produces m_ComputerID and m_CheckResult; only a verified or 1.2 record reaches this
            // method.
            m_ComputerID.Clear();
            // Reader is never tied to stored hardware: it always gets a fresh id and counts as
            // bound.
            if ( m_ProductCode == ProductCodeEnum.Reader )
            {
                m_ComputerID = new ComputerID();
                m_ComputerID.Initialize( m_ProductCode, m_ProductVersionMajor );
                m_CheckResult = 2;
            }
            else
            {
                m_CheckResult = 0;
                // The value name is the numeric product code, a decoded separator, then the major
                // version, so each edition and major version keeps its own id.
                string valueName = ((int)m_ProductCode).ToString() + StringEncryptor.Decrypt( "ᒗ" ) + m_ProductVersionMajor.ToString();
                AdvApi32.SAREnum samDesired = IntPtr.Size == 4 ? AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WOW64_64KEY : AdvApi32.SAREnum.KEY_READ;
                IntPtr key;
                int result = AdvApi32.RegOpenKeyEx( AdvApi32.HkeyLocalMachine, StringEncryptor.Decrypt( "ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒫᒫᒼᒲ" ), 0, samDesired, out key );
                if ( ( result == 0 ) && ( key != IntPtr.Zero ) )
                {
                    uint type = 0;
                    int size = -1;
                    result = AdvApi32.RegQueryValueEx( key, valueName, 0, ref type, IntPtr.Zero, ref size );
                    if ( size > 0 )
                    {
                        byte[] data = new byte[size];
                        result = AdvApi32.RegQueryValueEx( key, valueName, 0, ref type, data, ref size );
                        // Only a successful second query counts as a stored id.
                        if ( result == 0 )
                        {
                            m_ComputerID = new ComputerID( data );
                            m_CheckResult = 2;
                        }
                    }
                    AdvApi32.RegCloseKey( key );
                }
            }

            if ( m_ProductCode != ProductCodeEnum.Reader )
            {
                // While authorized, a stored id that no longer matches this computer is kept;
                // otherwise a mismatch with a freshly computed id forces a rebind below.
                if ( !WebAuthMode )
                {
                    ComputerID currentID = new ComputerID();
                    currentID.Initialize( m_ProductCode, m_ProductVersionMajor );
                    if ( currentID.GetDashedString() != m_ComputerID.GetDashedString() )
                    {
                        m_CheckResult = 0;
                    }
                }

                // Reached with no stored id or after a mismatch: the id is rebuilt for this
                // computer and stored, 1 becoming 2 once the key opens.
                if ( m_CheckResult != 2 )
                {
                    m_ComputerID.Initialize( m_ProductCode, m_ProductVersionMajor );
                    m_CheckResult = 1;
                    try
                    {
                        string valueName = ((int)m_ProductCode).ToString() + StringEncryptor.Decrypt( "ᒗ" ) + m_ProductVersionMajor.ToString();
                        AdvApi32.SAREnum samDesired = AdvApi32.SAREnum.KEY_READ | AdvApi32.SAREnum.KEY_WRITE | AdvApi32.SAREnum.KEY_WOW64_64KEY;
                        IntPtr key;
                        int dispos;
                        int result = AdvApi32.RegCreateKeyEx( AdvApi32.HkeyLocalMachine, StringEncryptor.Decrypt( "ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒫᒫᒼᒲ" ), 0, null, 0,
                            samDesired, IntPtr.Zero, out key, out dispos );
                        if ( ( result == 0 ) && ( key != IntPtr.Zero ) )
                        {
                            byte[] data = m_ComputerID.GetByteArray();
                            result = AdvApi32.RegSetValueEx( key, valueName, 0, (uint)RegistryValueKind.Binary, data, data.Length );
                            // Set as soon as the key opened, without checking the status of the
                            // set call.
                            m_CheckResult = 2;
                            AdvApi32.RegCloseKey( key );
                        }
                    }
                    catch ( Exception e )
                    {
                        RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᓕᓘᓊᓍᒶᒪᒖᒛ" ), m_ProductCode.ToString(), e );
                    }
                }
            }
            // KeyComputerID always shows the id that ReadCheck ended with.
            m_KeyComputerID = m_ComputerID.GetDashedString();
        }

        #endregion

        #region "Methods"

        /// <summary>Sets the computer key and writes the registration.</summary>
        internal bool SetComputerKey( string computerKey )
        {
            // A key retired by SetUnRegistered cannot be used again; it is refused without
            // changing state.
            if ( m_OldComputerKeys.IndexOf( computerKey ) > -1 )
            {
                return false;
            }
            // Offering the current key again, in any case, while authorized and not on the finish
            // screen succeeds without validating or writing.
            if ( string.Compare( m_DLQString, computerKey, StringComparison.OrdinalIgnoreCase ) == 0 && WebAuthMode && !m_showFinish )
            {
                return true;
            }
            m_DLQString = computerKey;
            // The key must be well formed and must match this computer's id; the result decides
            // WebAuthMode, which stores or removes the user key in the registry before the full
            // write.
            bool bResult = m_ComputerKey.IsValid( computerKey ) && m_ComputerKey.Matches( m_ComputerID );
            WebAuthMode = bResult;
            bResult &= WriteRegistration();
            return bResult;
        }

        internal bool IsOldComputerKey( string computerKey )
        {
            return m_OldComputerKeys.IndexOf( computerKey ) > -1;
        }

        /// <summary>returns true if the user key exceeds kMaxRandomNumber</summary>
        internal bool IsCorrupt()
        {
            // Parse throws on an empty, non-numeric or over-large key, and the empty catch turns
            // all of those into false.
            try
            {
                if ( Int32.Parse( m_UserKey ) >= kMaxRandomNumber )
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>sets the corruption bit.</summary>
        internal bool SetCorrupt()
        {
            try
            {
                if ( Int32.Parse( m_UserKey ) >= kMaxRandomNumber )
                {
                    // Sets the corruption bit 0x20 and saves; WebAuthMode then reads as true while
                    // that bit is set.
                    m_LicenseFlags |= 0x0020;
                    return WriteRegistration();
                }
            }
            catch ( Exception )
            {
            }
            return false;
        }

        internal void SetOverTrialDays( int daysBomb, bool write )
        {
            // New key values make the next saved record differ in its bytes even where no other
            // field changed.
            Random rnd = new Random();
            m_CallCount1 = rnd.Next( Int32.MaxValue );
            m_CallCount2 = rnd.Next( Int32.MaxValue );

            // Zero days plus the forever flag leave the trial expired whatever the mode.
            m_RegistrationTrialDays = 0;
            m_RegistrationTrialForever = true;

            RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒶᓊᓛᓔᒮᓡᓙᓒᓛᓎᓍ" ),
                m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒵᓒᓌᓎᓗᓜᓎᒉᓑᓊᓜᒉᓋᓎᓎᓗᒉᓖᓊᓛᓔᓎᓍᒉᒮᓡᓙᓒᓛᓎᓍᒣᒉ" ) + daysBomb.ToString(), null );

            // The expiry event fires before the optional write, so listeners see the new state
            // before it is saved.
            RegStein.OnRegEventMarkedExpired();

            if ( write )
            {
                WriteRegistration();
            }
        }

        /// <summary>Counts one trial use.</summary>
        /// <param name="write">If true, WriteRegistration() will be called.</param>
        internal bool CheckTimeChange( bool write )
        {
            bool result = true;
            if ( !m_SuspendTrial )
            {
                // In use-counting mode each call counts one use; in calendar mode ManageTimer does
                // the counting, so only the key values change.
                if ( m_RegistrationTrialCount == 0 )
                {
                    ++m_RegistrationTrialUses;
                }

                // New key values are drawn even when nothing is written, so the next save uses
                // them.
                Random rnd = new Random();
                m_CallCount1 = rnd.Next( Int32.MaxValue );
                m_CallCount2 = rnd.Next( Int32.MaxValue );
                if ( write )
                {
                    result &= WriteRegistration();
                }
            }
            return result;
        }

        /// <summary>Compares registration to current registration.</summary>
        internal int DatesEqual( DataLicense important )
        {
            // Compares this licence with another copy: last-used times within 3 days are aligned,
            // larger gaps return -4 or -5, and then both serialized records are compared byte by
            // byte.
            if ( important.m_RegistrationTrialLastUsed != m_RegistrationTrialLastUsed )
            {
                // Here this copy is the later one; with a gap under 3 days the other copy is moved
                // forward to it.
                if ( important.m_RegistrationTrialLastUsed < m_RegistrationTrialLastUsed )
                {
                    System.TimeSpan difference = m_RegistrationTrialLastUsed - important.m_RegistrationTrialLastUsed;
                    double days = difference.TotalDays;
                    // For example a gap of 2.5 days aligns the other copy, while 3 days or more
                    // returns -4 without comparing records.
                    if ( days < 3 ) // we don't want to punish people who are taking a plane trip over a time zone boundry.
                    {
                        important.m_RegistrationTrialLastUsed = m_RegistrationTrialLastUsed;
                        RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒮᓚᓞᓊᓕ" ),
                            m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒪᓍᓓᓞᓜᓝᒉᒔᒜᒉᒣᒉ" ) + days.ToString(), null );
                    }
                    else
                    {
                        RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒮᓚᓞᓊᓕ" ),
                            m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒖᒝᒉᒣᒉ" ) + days.ToString(), null );
                        return -4;
                    }
                }
                else if ( important.m_RegistrationTrialLastUsed > m_RegistrationTrialLastUsed )
                {
                    double ndays = ( important.m_RegistrationTrialLastUsed - m_RegistrationTrialLastUsed ).TotalDays;
                    // The other copy is later here: under 3 days this copy is moved forward,
                    // otherwise -5 is returned.
                    if ( ndays < 3 ) // we don't want to punish people who are taking a plane trip over a time zone boundry.
                    {
                        m_RegistrationTrialLastUsed = important.m_RegistrationTrialLastUsed;
                        RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒮᓚᓞᓊᓕ" ),
                            m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒪᓍᓓᓞᓜᓝᒉᒖᒜᒉᒣᒉ" ) + ndays.ToString(), null );
                    }
                    else
                    {
                        RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒮᓚᓞᓊᓕ" ),
                            m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒖᒞᒉᒣᒉ" ) + ndays.ToString(), null );
                        return -5;
                    }
                }
            }

            // Both objects are serialized with their own key values, so records match only when
            // both hold the same TrialCacheCKX and TrialCacheCKY values as well as the same
            // fields.
            MemoryStream importantStream = important.PopulateStream();
            MemoryStream myStream = PopulateStream();
            byte[] myArray = myStream.ToArray();
            byte[] importantArray = importantStream.ToArray();
            int result = 0;

            // Equal lengths give 0 when identical, else -10000 minus the first differing index, so
            // a difference at byte 37 returns -10037 and one at byte 0 returns -10000.
            if ( myArray.Length == importantArray.Length )
            {
                for ( int i = 0; i < myArray.Length; ++i )
                {
                    if ( myArray[i] != importantArray[i] )
                    {
                        result = -i - 10000;
                        break;
                    }
                }
            }
            else if ( myArray.Length < importantArray.Length )
            {
                int bufferlen = Math.Min(myArray.Length, importantArray.Length);
                int index = 0;
                for ( ; index < bufferlen; ++index )
                {
                    if ( myArray[index] != importantArray[index] )
                    {
                        break;
                    }
                }

                // This record is shorter: -2, with the first differing index and both lengths
                // logged.
                result = -2;
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒮᓚᓞᓊᓕ" ),
                    m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒖᒛᒉᒩᒉ" ) + index + StringEncryptor.Decrypt( "ᒣᒉ" ) + myArray.Length + StringEncryptor.Decrypt( "ᒉᒥᒉ" ) + importantArray.Length, null );
            }
            else
            {
                int bufferlen = Math.Min(myArray.Length, importantArray.Length);
                int index = 0;
                for ( ; index < bufferlen; ++index )
                {
                    if ( myArray[index] != importantArray[index] )
                    {
                        break;
                    }
                }

                // This record is longer: -3, logged the same way.
                result = -3;
                RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒮᓚᓞᓊᓕ" ),
                    m_ProductCode.ToString() + StringEncryptor.Decrypt( "ᒉᒖᒜᒉᒩᒉ" ) + index + StringEncryptor.Decrypt( "ᒣᒉ" ) + myArray.Length + StringEncryptor.Decrypt( "ᒉᒧᒉ" ) + importantArray.Length, null );
            }

            return result;
        }

        /// <summary>Validates a license key and stores its parts.</summary>
        /// <param name="pkeyPart">partial key to validate against</param>
        /// <returns>returns true or false based on validation</returns>
        internal bool ValLicense( string pkeyPart, uint loadCheck )
        {
            // Only the format of the key is checked here; product and version are not, unlike
            // SetKeys.
            ProductKey keyc = new ProductKey();
            if ( !keyc.Load( pkeyPart.Trim() ) )
            {
                return false;
            }
            string keyString = keyc.ToKeyString();
            // The canonical key text is cut into characters 0 to 4 and 6 to 12, leaving out index
            // 5; a string shorter than 13 characters makes Substring throw.
            m_KeyPart1 = keyString.Substring( 0, 5 );
            m_KeyPart2 = keyString.Substring( 6, 7 );
            return true;
        }

        /// <summary>Returns true if the keys are valid for another product.</summary>
        internal bool IsValidForOtherProduct( string pUserKey, string pKeyPart1, string pKeyPart2, List<ProductCodeEnum> products )
        {
            // The two parts are trimmed and joined with a decoded separator in the form
            // ProductKey.Load accepts.
            string pTestKeyString = pKeyPart1.Trim() + StringEncryptor.Decrypt( "ᒖ" ) + pKeyPart2.Trim();
            pUserKey = pUserKey.Trim();
            // The caller's list gains the current product code, so the current edition is never
            // tried and the caller sees the added entry.
            products.Add( m_ProductCode );
            bool bRetVal = true;
            ProductKey keyc = new ProductKey();
            if ( keyc.Load( pTestKeyString ) )
            {
                // Only Standard, Pro, Extreme, Server and Studio can be tried, so Reader and
                // ServerNode never count as other products.
                HashSet<ProductCodeEnum> others = new HashSet<ProductCodeEnum>();
                if ( !products.Contains( ProductCodeEnum.Standard ) )
                    others.Add( ProductCodeEnum.Standard );
                if ( !products.Contains( ProductCodeEnum.Pro ) )
                    others.Add( ProductCodeEnum.Pro );
                if ( !products.Contains( ProductCodeEnum.Extreme ) )
                    others.Add( ProductCodeEnum.Extreme );
                if ( !products.Contains( ProductCodeEnum.Server ) )
                    others.Add( ProductCodeEnum.Server );
                if ( !products.Contains( ProductCodeEnum.Studio ) )
                    others.Add( ProductCodeEnum.Studio );

                // The first edition whose Validate succeeds ends the search with true; the out
                // value is not used here.
                foreach ( ProductCodeEnum code in others )
                {
                    if ( keyc.Validate( code, m_ProductVersionMajor, m_ProductVersionMinor, pUserKey, out bRetVal ) )
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>Sets registration data.</summary>
        internal bool SetKeys( string pUserKey, string pKeyPart1, string pKeyPart2 )
        {
            // Clears the title first; the flag setters below may set a new one.
            m_RegistrationTitle = String.Empty;
            string pTestKeyString = pKeyPart1.Trim() + StringEncryptor.Decrypt( "ᒖ" ) + pKeyPart2.Trim();

            bool bRetVal = true;

            ProductKey keyc = new ProductKey();
            // Load failing skips Validate, so bRetVal stays true and no message is set in that
            // case.
            if ( !keyc.Load( pTestKeyString ) ||
                !keyc.Validate( m_ProductCode, m_ProductVersionMajor, m_ProductVersionMinor, pUserKey.Trim(), out bRetVal ) )
            {
                // Validate reported through its out value that no local service was reachable, so
                // the user gets that message instead of a plain rejection.
                if ( !bRetVal )
                    m_RegistrationEnhancedMessage = EnhancedNoLocalService;
                return false;
            }

            // The key's Divisor chooses the licence kind; only 1 to 4 are accepted.
            uint licensenum = keyc.Divisor;
            switch ( licensenum )
            {
                case 1:
                    // Only a full registration stores the keys, with the user key trimmed and the
                    // parts kept exactly as given.
                    Registered = true;
                    m_UserKey = pUserKey.Trim();
                    m_KeyPart1 = pKeyPart1;
                    m_KeyPart2 = pKeyPart2;
                    break;
                case 2:
                    RegisteredEducational = true;
                    break;
                case 3:
                    RegisteredAnnualSub = true;
                    break;
                case 4:
                    RegisteredEvaluation = true;
                    break;
                // Any other divisor returns false without marking the licence modified or writing
                // it.
                default:
                    return false;
            }

            // Each accepted kind is saved right away through WriteRegistration.
            m_LicenseModified = true;
            return WriteRegistration();
        }

        /// <summary>Change registration state.</summary>
        internal void SetUnRegistered()
        {
            // The current computer key is retired so SetComputerKey refuses it later; an empty key
            // is not added.
            if ( m_DLQString.Length > 0 )
                m_OldComputerKeys.Add( m_DLQString );

            m_DLQString = String.Empty;
            m_ComputerKey = new ComputerKey();

            // Setting WebAuthMode to false also clears the corruption bit and deletes the user key
            // from the registry before the write.
            Registered = false;
            WebAuthMode = false;

            WriteRegistration();
        }

        /// <summary>Clears the license and authorization data.</summary>
        internal void ClearLicense()
        {
            // Resets the licence and trial-use fields in memory only; nothing is written and
            // m_LicenseModified is not set.
            m_LicenseFlags = 0;
            m_RegistrationTrialUses = 0;
            m_LicenseExpires = new DateTime( 3000, 1, 1, calendar );
            m_UserKey = String.Empty;
            m_KeyPart1 = String.Empty;
            m_KeyPart2 = String.Empty;
            m_CheckResult = 0;
            m_KeyComputerID = String.Empty;
            m_DLQString = String.Empty;
            m_RegistrationTrialLastUsed = new DateTime( 0 );
            m_RegistrationTrialForever = false;
        }

        /// <summary>
        /// Lets retired computer keys be accepted again by SetComputerKey.
        /// </summary>
        internal void ClearOldKeys()
        {
            m_OldComputerKeys.Clear();
        }

        /// <summary>
        /// The error fields are serialized, so a set error survives a save and load.
        /// </summary>
        internal void SetErrorMsg( string inErrorMsg, int pcode )
        {
            m_errAssigned = true;
            m_errorMessage = inErrorMsg;
            m_errorCode = pcode;
        }

        internal void ClearErrorMsg()
        {
            m_errAssigned = false;
            m_errorMessage = String.Empty;
            m_errorCode = 0;
        }

        /// <summary>
        /// Reports success without copying anything; the backup is made by ExternalFileHide inside
        /// WriteRegistrationFile.
        /// </summary>
        internal bool BackupRegistrationFile()
        {
            return true;
        }

        /// <summary>Updates the trial timer.</summary>
        internal void ManageTimer( bool write )
        {
            // An authorized licence uses no trial time.
            if ( WebAuthMode )
            {
                return;
            }

            // The first run starts the clock so the day count below has a base.
            if ( m_RegistrationTrialLastUsed.Ticks == 0 )
                m_RegistrationTrialLastUsed = DateTime.Now;

            // Only calendar mode is advanced here; use-counting mode is counted by
            // CheckTimeChange.
            if ( m_RegistrationTrialCount == 1 )
            {
                // The clock counts as not set back when now is no more than an hour before the
                // last use; days left then become the new allowance, so 30 days with the last use
                // 3 days ago becomes 27.
                if ( m_RegistrationTrialLastUsed.AddHours( -1 ) <= DateTime.Now )
                {
                    m_RegistrationTrialDays = TrialDaysLeft;
                    m_RegistrationTrialUses = 0;
                }
                else
                {
                    // The clock was set back more than an hour: a day is taken off and the write
                    // is forced whatever the caller passed.
                    --m_RegistrationTrialDays;
                    write = true;
                    RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒷᓘᓛᓖᓊᓕᓒᓣᓎᒽᓛᓒᓊᓕᒵᓒᓖᓒᓝ" ),
                        StringEncryptor.Decrypt( "ᒻᓎᓍᓞᓌᓝᓒᓘᓗ" ), null );
                }
                // Both branches move the last-used time to now, so the next call measures from
                // this run.
                m_RegistrationTrialLastUsed = DateTime.Now;
            }

            // A forced write happens even when the caller passed false.
            if ( write )
            {
                WriteRegistration();
            }
        }

        /// <summary>Returns true if the corruption flag is set; optionally clears it at random.</summary>
        internal bool CheckCorruptFlag( bool roll )
        {
            // Returns whether bit 0x20 is set; roll gives one chance in 50 of clearing it, which
            // is then saved and reported as false.
            if ( ( m_LicenseFlags & 0x20 ) > 0 )
            {
                if ( roll )
                {
                    // Seeded with the current millisecond, 0 to 999, so at most 1000 different
                    // outcomes are possible.
                    Random rnd = new Random( DateTime.Now.Millisecond );
                    // Next(50) returns 0 to 49, so the flag is cleared only when it returns 0.
                    bool keep = !( rnd.Next( 50 ) == 0 );
                    if ( !keep )
                    {
                        m_LicenseFlags &= ~0x20;
                        WriteRegistration();
                        return false;
                    }
                    return true;
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when any of the given flags is set, not necessarily all of them.
        /// </summary>
        internal bool DisplayAuth( DataLicenseDisplayAuthFlags aflags )
        {
            return ( ( m_CheckDisplayAuth & aflags ) > 0 );
        }

        internal void SetDisplayAuth( DataLicenseDisplayAuthFlags aflags, bool show )
        {
            if ( show )
            {
                m_CheckDisplayAuth |= aflags;
                return;
            }
            // ALL XOR aflags keeps every flag in ALL except the given ones, so the AND clears
            // those bits and also any bits outside ALL.
            m_CheckDisplayAuth &= DataLicenseDisplayAuthFlags.ALL ^ aflags;
        }

        internal bool ShowExpiration( bool force )
        {
            if ( force )
            {
                return true;
            }
            // Eight or more days left hides the expiry notice; seven or fewer, including negative
            // counts, shows it, and reading TrialDaysLeft may set the forever flag.
            if ( TrialDaysLeft > 7 )
            {
                return false;
            }
            return true;
        }

        internal void ClearRegistrationMessage()
        {
            // Null, not empty, so readers of RegistrationMessage must allow null.
            m_RegistrationEnhancedMessage = null;
        }

        #endregion

        #region Properties

		#region Register Value Properties

        internal DataLicenseScreens CheckForScreen
        {
            get
            {
                return m_checkForScreen;
            }
            set
            {
                // Only a real change marks the title for recomputing, and the finish screen is
                // shown only when switching to FINISH_REG; setting the current value again clears
                // both flags, so REGISTRATION twice in a row leaves both false.
                m_bycheckForScreen = ( m_checkForScreen == value ) ? false : true;
                m_showFinish = ( m_bycheckForScreen && ( value == DataLicenseScreens.FINISH_REG ) ) ? true : false;
                m_checkForScreen = value;
            }
        }

        internal bool ShowFinish
        {
            get
            {
                return m_showFinish;
            }
            set
            {
                m_showFinish = value;
            }
        }

        internal double DataVersion
        {
            get
            {
                // Major weighs 1000, minor 1 and revision 1/1000, so 1.0.1 gives 1000.001 and
                // 2.5.12 gives 2005.012.
                return ( (double)m_ProductVersionMajor * 1000.0 + (double)m_ProductVersionMinor + (double)m_ProductVersionRevision / 1000.0 );
            }
        }

        /// <summary>
        /// The DataVersion attribute will be set while reading streams.
        /// </summary>
        internal double DataVersionNumber
        {
            get
            {
                return m_DataVersionNumber;
            }
        }

        internal string CompanyName
        {
            get
            {
                return m_CompanyName;
            }
            set
            {
                m_LicenseModified = true;
                m_CompanyName = value;
            }
        }

        internal string ProductName
        {
            get
            {
                RegistryKey key;
                switch ( m_ProductCode )
                {
                    case ProductCodeEnum.Reader:
                    case ProductCodeEnum.Standard:
                    case ProductCodeEnum.Extreme:
                    case ProductCodeEnum.Pro:
                        {
                            // Only while not registered (bit 0x1 clear) may a registry edition
                            // number override the stored name.
                            if ( ( m_LicenseFlags & 0x0001 ) == 0 )
                            {
                                try
                                {
                                    key = Registry.LocalMachine.OpenSubKey( StringEncryptor.Decrypt( "ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ" ) );
                                    if ( key != null )
                                    {
                                        // A missing value or a non-integer throws inside the try
                                        // and falls back to the stored name.
                                        int num = (int)key.GetValue( StringEncryptor.Decrypt( "ᒮᓍᓒᓝᓒᓘᓗ" ) );
                                        key.Close();
                                        // 0, 1, 2 and 98 pick brand names; any other number falls
                                        // back to m_ProductName.
                                        switch (num)
                                        {
                                            case 0:
                                                return BrandManager.ProductNameLong;
                                            case 1:
                                                return BrandManager.ProductNameLongPro;
                                            case 2:
                                                return BrandManager.ProductNameLongScript;
                                            case 98:
                                                return BrandManager.ProductNameLongReader;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        break;
                }
                return m_ProductName;
            }
            set
            {
                m_LicenseModified = true;
                m_ProductName = value;
            }
        }

        internal ProductCodeEnum ProductCode
        {
            get
            {
                return m_ProductCode;
            }
            set
            {
                m_LicenseModified = true;
                m_ProductCode = value;
            }
        }

        internal ushort ProductVersionMajor
        {
            get
            {
                return m_ProductVersionMajor;
            }
            set
            {
                m_LicenseModified = true;
                m_ProductVersionMajor = value;
            }
        }

        internal ushort ProductVersionMinor
        {
            get
            {
                return m_ProductVersionMinor;
            }
            set
            {
                m_LicenseModified = true;
                m_ProductVersionMinor = value;
            }
        }
        internal ushort ProductVersionRevision
        {
            get
            {
                return m_ProductVersionRevision;
            }
            set
            {
                m_LicenseModified = true;
                m_ProductVersionRevision = value;
            }
        }

        internal string ProductVersionStr
        {
            get
            {
                // Dotted form of the three parts, so 1, 0, 1 gives "1.0.1".
                StringBuilder value = new StringBuilder();
                value.Append( m_ProductVersionMajor );
                value.Append( '.' );
                value.Append( m_ProductVersionMinor );
                value.Append( '.' );
                value.Append( m_ProductVersionRevision );
                return value.ToString();
            }
        }

        internal string InstallPath
        {
            get
            {
                string path = StringEncryptor.Decrypt( "ᒬᒣᓅᓙᓛᓘᓐᓛᓊᓖᒉᓏᓒᓕᓎᓜᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅ" );
                RegistryKey key = Registry.LocalMachine.OpenSubKey( StringEncryptor.Decrypt( "ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ" ) );
                if ( key != null )
                {
                    // The registry value, when present, replaces the built-in default path.
                    path = (string)key.GetValue( StringEncryptor.Decrypt( "ᒲᓗᓜᓝᓊᓕᓕᒯᓘᓕᓍᓎᓛ" ), path );
                    key.Close();
                }
                return path;
            }
        }

        internal static string CommonInstallPath
        {
            get
            {
                string path = StringEncryptor.Decrypt( "ᒬᒣᓅᒹᓛᓘᓐᓛᓊᓖᒉᒯᓒᓕᓎᓜᓅᒬᓘᓖᓖᓘᓗᒉᒯᓒᓕᓎᓜᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅᒻᓎᓐᓜᓝᓎᓒᓗᓅᒿᒝᓅ" );
                // Same lookup as InstallPath, static and under a different subkey and default.
                RegistryKey key = Registry.LocalMachine.OpenSubKey( StringEncryptor.Decrypt( "ᒼᒸᒯᒽᓀᒪᒻᒮᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎᓅᒻᓎᓐᒼᓝᓎᓒᓗᓅᒿᒝ" ) );
                if ( key != null )
                {
                    path = (string)key.GetValue( StringEncryptor.Decrypt( "ᒲᓗᓜᓝᓊᓕᓕᒯᓘᓕᓍᓎᓛ" ), path );
                    key.Close();
                }
                return path;
            }
        }

        internal string UserName
        {
            get
            {
                return m_UserName;
            }
            set
            {
                m_LicenseModified = true;
                m_UserName = value;
            }
        }

        internal string UserInfo
        {
            get
            {
                if ( m_UserName.Length > 0 )
                {
                    string path = InstallPath;

                    StringBuilder result = new StringBuilder();
                    // The stored user name is used as a format string with the install path as
                    // {0}, so braces in the name are read as format items.
                    result.AppendFormat( m_UserName, path );
                    return result.ToString();
                }
                return m_UserName;
            }
        }

        internal string CompanyURL
        {
            get
            {
                return m_CompanyURL;
            }
            set
            {
                m_LicenseModified = true;
                m_CompanyURL = value;
            }
        }
        #endregion

        #region Registration Flags

        internal bool Registered
        {
            get
            {
                if ( ( m_LicenseFlags & 0x1 ) > 0 )
                    return true;
                return false;
            }
            set
            {
                if ( value )
                {
                    m_RegistrationTitle = String.Empty;
                    // Registering clears the title; unregistering only clears the bit.
                    m_LicenseFlags |= 0x1;
                    return;
                }
                m_LicenseFlags &= ~0x1;
            }
        }

        internal bool RegisteredAnnualSub
        {
            get
            {
                return ( m_LicenseFlags & 0x2 ) > 0;
            }
            set
            {
                // Setting a flag that is already set only changes the title; the trial fields keep
                // their values.
                if ( value && ( m_LicenseFlags & 0x2 ) > 0 )
                {
                    m_RegistrationTitle = RegistrationTrial;
                    return;
                }
                if ( value )
                {
                    m_LicenseFlags |= 0x2;
                    // The annual subscription starts a calendar-mode trial of 30 days, with expiry
                    // 90 days from today.
                    m_RegistrationTrialExpires = DateTime.Now.Date.AddDays( 90 );
                    m_RegistrationTrialCount = 1;
                    m_RegistrationTrialDays = 30;
                    m_RegistrationTrialUses = 0;
                    // One second in the past so the calendar count starts from now without
                    // counting a clock set-back.
                    m_RegistrationTrialLastUsed = DateTime.Now.AddSeconds( -1 );
                    m_RegistrationTrialForever = false;
                    m_RegistrationTitle = RegistrationExpiredInfo;
                    return;
                }
                m_LicenseFlags &= ~0x2;
            }
        }

        internal bool RegisteredEducational
        {
            get
            {
                return ( m_LicenseFlags & 0x4 ) > 0;
            }
            set
            {
                if ( value && ( m_LicenseFlags & 0x4 ) > 0 )
                {
                    m_RegistrationTitle = RegistrationTrial;
                    return;
                }
                if ( value )
                {
                    m_LicenseFlags |= 0x4;
                    m_RegistrationTrialExpires = DateTime.Now.Date.AddDays( 90 );
                    m_RegistrationTrialCount = 1;
                    // Educational uses the same set-up as the annual subscription, but with 60
                    // days and another title.
                    m_RegistrationTrialDays = 60;
                    m_RegistrationTrialUses = 0;
                    m_RegistrationTrialLastUsed = DateTime.Now.AddSeconds( -1 );
                    m_RegistrationTrialForever = false;
                    m_RegistrationTitle = EnhancedAccessFailed;
                    return;
                }
                m_LicenseFlags &= ~0x4;
            }
        }

        internal bool RegisteredEvaluation
        {
            get
            {
                return ( m_LicenseFlags & 0x8 ) > 0;
            }
            set
            {
                if ( value && ( m_LicenseFlags & 0x8 ) > 0 )
                {
                    m_RegistrationTitle = RegistrationTrial;
                }
                if ( value )
                {
                    // Evaluation sets expiry and resets the use count but leaves trial mode and
                    // days unchanged.
                    m_LicenseFlags |= 0x8;
                    m_RegistrationTrialExpires = DateTime.Now.Date.AddDays( 90 );
                    m_RegistrationTrialUses = 0;
                    m_RegistrationTrialForever = false;
                    m_RegistrationTitle = RegistrationTrialLocked;
                    return;
                }
                m_LicenseFlags &= ~0x8;
            }
        }

        internal bool WebAuthMode
        {
            get
            {
                // Authorized when bit 0x10 is set or the corruption bit 0x20 is set.
                if ( ( m_LicenseFlags & 0x10 ) > 0 )
                    return true;
                return CheckCorruptFlag( false );
            }
            set
            {
                if ( value )
                {
                    // Turning authorization on stores the current user key in the registry at
                    // once; the full record is saved only by a later write.
                    m_LicenseFlags |= 0x10;
                    m_RegistrationTitle = String.Empty;
                    WriteRegistrationKey( m_UserKey );
                    return;
                }
                m_LicenseFlags &= ~0x10;
                // Turning it off also clears the corruption bit, which otherwise keeps WebAuthMode
                // true, and deletes the stored user key.
                m_LicenseFlags &= ~0x20;
                m_RegistrationTitle = String.Empty;
                WriteRegistrationKey( string.Empty );
            }
        }

        internal DateTime LicenseExpires
        {
            get
            {
                return m_LicenseExpires;
            }
            set
            {
                // Unlike most setters, this one does not set m_LicenseModified.
                m_LicenseExpires = value;
            }
        }

        internal string LicenseFlagsString
        {
            get
            {
                // Builds six fixed entries, one per bit from 0x1 to 0x20 in that order, each a
                // decoded marker when set or a shared decoded marker when clear.
                StringBuilder result = new StringBuilder();
                if ( ( m_LicenseFlags & 0x1 ) > 0 )
                    result.Append( StringEncryptor.Decrypt( "ᒻᒖ" ) );
                else
                    result.Append( StringEncryptor.Decrypt( "ᒉᒖ" ) );
                if ( ( m_LicenseFlags & 0x2 ) > 0 )
                    result.Append( StringEncryptor.Decrypt( "ᒭᒖ" ) );
                else
                    result.Append( StringEncryptor.Decrypt( "ᒉᒖ" ) );
                if ( ( m_LicenseFlags & 0x4 ) > 0 )
                    result.Append( StringEncryptor.Decrypt( "ᒹᒖ" ) );
                else
                    result.Append( StringEncryptor.Decrypt( "ᒉᒖ" ) );
                if ( ( m_LicenseFlags & 0x8 ) > 0 )
                    result.Append( StringEncryptor.Decrypt( "ᒮᒖ" ) );
                else
                    result.Append( StringEncryptor.Decrypt( "ᒉᒖ" ) );
                if ( ( m_LicenseFlags & 0x10 ) > 0 )
                    result.Append( StringEncryptor.Decrypt( "ᒪᒖ" ) );
                else
                    result.Append( StringEncryptor.Decrypt( "ᒉᒖ" ) );
                if ( ( m_LicenseFlags & 0x20 ) > 0 )
                    result.Append( StringEncryptor.Decrypt( "ᒽᒖ" ) );
                else
                    result.Append( StringEncryptor.Decrypt( "ᒉᒖ" ) );
                return result.ToString();
            }
        }
        #endregion

        #region Registration Information

        internal string UserKey
        {
            get
            {
                return m_UserKey;
            }
            set
            {
                m_LicenseModified = true;
                // The value is trimmed, so it must not be null.
                m_UserKey = value.Trim();
            }
        }

        internal string KeyPart1
        {
            get
            {
                return m_KeyPart1;
            }
            set
            {
                m_LicenseModified = true;
                m_KeyPart1 = value;
            }
        }

        internal string KeyPart2
        {
            get
            {
                return m_KeyPart2;
            }
            set
            {
                m_LicenseModified = true;
                m_KeyPart2 = value;
            }
        }

        internal string FullKey
        {
            get
            {
                // The two parts are joined with a decoded separator when either is present.
                if ( m_KeyPart1.Length > 0 || m_KeyPart2.Length > 0 )
                {
                    return m_KeyPart1 + StringEncryptor.Decrypt( "ᒖ" ) + m_KeyPart2;
                }
                return string.Empty;
            }
        }

        internal string MaskedKey
        {
            get
            {
                if ( m_KeyPart1.Length > 0 || m_KeyPart2.Length > 0 )
                {
                    // A fixed decoded mask is shown instead of the key whenever a key exists.
                    return StringEncryptor.Decrypt( "ᒓᒓᒓᒓᒓᒖᒓᒓᒓᒓᒓᒓᒓ" );
                }
                return string.Empty;
            }
        }

        internal string KeyComputerID
        {
            get
            {
                return m_KeyComputerID;
            }
        }

        internal string KeyPart2A
        {
            get
            {
                // KeyPart2A, KeyPart2B and KeyPart2C take characters 1 to 7, 9 to 15 and 17 to 23
                // of the computer key, skipping indexes 0, 8 and 16; a key shorter than 24
                // characters makes Substring throw.
                return m_DLQString.Substring( 1, 7 );
            }
        }

        internal string KeyPart2B
        {
            get
            {
                return m_DLQString.Substring( 9, 7 );
            }
        }

        internal string KeyPart2C
        {
            get
            {
                return m_DLQString.Substring( 17, 7 );
            }
        }

        internal string DLQString
        {
            get
            {
                return m_DLQString;
            }
        }

        internal int OldKeys
        {
            get
            {
                // Number of retired computer keys.
                return m_OldComputerKeys.Count;
            }
        }
        #endregion

        #region Serial Numbers

		/// <summary>
		/// Registration Code in the License
		/// </summary>
        internal string SerialNumber
        {
            get
            {
                return m_SerialNumber;
            }
            // Each serial-code setter only stores the value and marks the licence modified; the
            // codes are saved in PopulateStream order.
            set
            {
                m_LicenseModified = true;
                m_SerialNumber = value;
            }
        }
        internal string ProductVersion
        {
            get
            {
                return m_ProductVersion;
            }
            set
            {
                m_LicenseModified = true;
                m_ProductVersion = value;
            }
        }
        internal string CustomerCode
        {
            get
            {
                return m_CustomerCode;
            }
            set
            {
                m_LicenseModified = true;
                m_CustomerCode = value;
            }
        }
        internal string SalesCode
        {
            get
            {
                return m_SalesCode;
            }
            set
            {
                m_LicenseModified = true;
                m_SalesCode = value;
            }
        }
        internal string PromotionCode
        {
            get
            {
                return m_PromotionCode;
            }
            set
            {
                m_LicenseModified = true;
                m_PromotionCode = value;
            }
        }
        internal string CountryCode
        {
            get
            {
                return m_CountryCode;
            }
            set
            {
                m_LicenseModified = true;
                m_CountryCode = value;
            }
        }
        internal string CountryZone
        {
            get
            {
                return m_CountryZone;
            }
            set
            {
                m_LicenseModified = true;
                m_CountryZone = value;
            }
        }
        internal string ResellerCode
        {
            get
            {
                return m_ResellerCode;
            }
            set
            {
                m_LicenseModified = true;
                m_ResellerCode = value;
            }
        }
        internal string LicenseCode
        {
            get
            {
                return m_LicenseCode;
            }
            set
            {
                m_LicenseModified = true;
                m_LicenseCode = value;
            }
        }
        internal string TrackingCode
        {
            get
            {
                return m_TrackingCode;
            }
            set
            {
                m_LicenseModified = true;
                m_TrackingCode = value;
            }
        }
        internal string AuthorizationCode
        {
            get
            {
                return m_AuthorizationCode;
            }
            set
            {
                m_LicenseModified = true;
                m_AuthorizationCode = value;
            }
        }
        internal string DistributionCode
        {
            get
            {
                return m_DistributionCode;
            }
            set
            {
                m_LicenseModified = true;
                m_DistributionCode = value;
            }
        }
        internal string ExtraCode
        {
            get
            {
                return m_ExtraCode;
            }
            set
            {
                m_LicenseModified = true;
                m_ExtraCode = value;
            }
        }
        #endregion

        #region Trial Time Information

        internal string TrialSubTitle
        {
            get
            {
                return m_RegistrationTrialSubtitle;
            }
            set
            {
                m_LicenseModified = true;
                m_RegistrationTrialSubtitle = value;
            }
        }

        internal string TrialNormalInfo
        {
            get
            {
                return m_RegistrationTrialNormalInfo;
            }
            set
            {
                m_LicenseModified = true;
                m_RegistrationTrialNormalInfo = value;
            }
        }

        internal string TrialLastInfo
        {
            get
            {
                return m_RegistrationTrialLastInfo;
            }
            set
            {
                m_LicenseModified = true;
                m_RegistrationTrialLastInfo = value;
            }
        }

        internal string TrialDaysExpiredInfo
        {
            get
            {
                return m_RegistrationTrialExpiredInfo;
            }
            set
            {
                m_LicenseModified = true;
                m_RegistrationTrialExpiredInfo = value;
            }
        }

        internal string TrialDaysInfo
        {
            get
            {
                try
                {
                    StringBuilder result = new StringBuilder();
                    if ( m_RegistrationTrialNormalInfo.Length > 0 )
                    {
                        // The template gets {0} as days left and {1} as the unit text; an empty
                        // template gives an empty string.
                        result.AppendFormat( m_RegistrationTrialNormalInfo, TrialDaysLeft, RegistrationTrialCountStr );
                    }
                    return result.ToString();
                }
                catch ( Exception e )
                {
                    RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒷᓘᓛᓖᓊᓕᒲᓗᓏᓘᒯᓘᓛᓖᓊᓝᓎᓍ" ), null, e );
                    // A template whose placeholders do not fit makes AppendFormat throw, and a
                    // fixed decoded text is returned instead.
                    return StringEncryptor.Decrypt( "ᒮᒻᒻᒸᒻ" );
                }
            }
        }

        internal string TrialLastInfoText
        {
            get
            {
                try
                {
                    StringBuilder result = new StringBuilder();
                    if ( m_RegistrationTrialLastInfo.Length > 0 )
                    {
                        result.AppendFormat( m_RegistrationTrialLastInfo, TrialDaysLeft, RegistrationTrialCountStr );
                    }
                    return result.ToString();
                }
                catch ( Exception e )
                {
                    RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒵᓊᓜᓝᒲᓗᓏᓘᒯᓘᓛᓖᓊᓝᓎᓍ" ), null, e );
                    return StringEncryptor.Decrypt( "ᒮᒻᒻᒸᒻ" );
                }
            }
        }

        internal string TrialDaysExpiredInfoText
        {
            get
            {
                try
                {
                    StringBuilder result = new StringBuilder();
                    if ( m_RegistrationTrialExpiredInfo.Length > 0 )
                    {
                        result.AppendFormat( m_RegistrationTrialExpiredInfo, TrialDaysLeft, RegistrationTrialCountStr );
                    }
                    return result.ToString();
                }
                catch ( Exception e )
                {
                    RegStein.getLog().Err( StringEncryptor.Decrypt( "ᒻᓎᓐᓒᓜᓝᓛᓊᓝᓒᓘᓗᒗᒭᓊᓝᓊᒵᓒᓌᓎᓗᓜᓎᒗᒮᓡᓙᓒᓛᓎᓍᒲᓗᓏᓘᒯᓘᓛᓖᓊᓝᓎᓍ" ), null, e );
                    return StringEncryptor.Decrypt( "ᒮᒻᒻᒸᒻ" );
                }
            }
        }

        internal string TrialExpirationText
        {
            get
            {
                // The ticks become a span since year 1, so the 100-day test only leaves out dates
                // near DateTime.MinValue.
                System.TimeSpan difference = new System.TimeSpan( m_LicenseExpires.Ticks );
                // A real expiry date in the past wins over any trial text; the default year 3000
                // never passes this test.
                if ( ( difference.TotalDays > 100 ) && ( DateTime.Now > m_LicenseExpires ) )
                {
                    return string.Format( Properties.Resources.LicenseExpiration1, m_LicenseExpires.ToShortDateString() );
                }

                // More than one day left gives the normal text, exactly one the last-day text, and
                // zero or less the expired text.
                int pDaysLeft = TrialDaysLeft;
                if ( pDaysLeft > 1 )
                    return TrialDaysInfo;
                else if ( pDaysLeft == 1 )
                    return TrialLastInfoText;

                return TrialDaysExpiredInfoText;
            }
        }

        internal string TrialPurchaseURL
        {
            get
            {
                switch ( m_ProductCode )
                {
                    case ProductCodeEnum.Standard:
                    case ProductCodeEnum.Extreme:
                    case ProductCodeEnum.Pro:
                        {
                            // As in ProductName, only while unregistered may a registry edition
                            // number pick the purchase address; Reader is not included here.
                            if ( ( m_LicenseFlags & 0x0001 ) == 0 )
                            {
                                RegistryKey key;

                                try
                                {
                                    key = Registry.LocalMachine.OpenSubKey( StringEncryptor.Decrypt( "ᒼᓘᓏᓝᓠᓊᓛᓎᓅᒫᓕᓞᓎᓋᓎᓊᓖᒉᒼᓘᓏᓝᓠᓊᓛᓎ" ) );
                                    if ( key != null )
                                    {
                                        int num = (int)key.GetValue( StringEncryptor.Decrypt( "ᒮᓍᓒᓝᓒᓘᓗ" ) );
                                        key.Close();
                                        switch (num)
                                        {
                                            case 0:
                                                return BrandManager.PurchaseURL;
                                            case 1:
                                                return BrandManager.PurchaseURLPro;
                                            case 2:
                                                return BrandManager.PurchaseURLExtreme;
                                        }
                                    }
                                }
                                catch
                                {
                                }
                            }
                        }
                        break;
                }
                return m_PurchaseURL;
            }
            set
            {
                m_LicenseModified = true;
                m_PurchaseURL = value;
            }
        }
        #endregion

        #region Extended Trial Functions

        internal DateTime RegistrationTrialExpires
        {
            get
            {
                return m_RegistrationTrialExpires;
            }
            set
            {
                m_LicenseModified = true;
                m_RegistrationTrialExpires = value;
            }
        }

        internal int RegistrationTrialCount
        {
            get
            {
                return m_RegistrationTrialCount;
            }
            set
            {
                // Only 0 and 1 are stored; other values are ignored without marking the licence
                // modified.
                switch (value)
                {
                    case 0:
                        {
                            m_LicenseModified = true;
                            m_RegistrationTrialCount = 0;
                        }
                        break;
                    case 1:
                        {
                            m_LicenseModified = true;
                            m_RegistrationTrialCount = 1;
                        }
                        break;
                }
            }
        }

        internal string RegistrationTrialCountStr
        {
            get
            {
                switch ( m_RegistrationTrialCount )
                {
                    case 0:
                        return Properties.Resources.TrialUnitDays;
                    case 1:
                        return Properties.Resources.TrialUnitDays;
                }
                return Properties.Resources.TrialUnitUnknown;
            }
        }

        internal int TrialDaysMax
        {
            get
            {
                return m_RegistrationTrialDays;
            }
            set
            {
                m_LicenseModified = true;
                m_RegistrationTrialDays = value;
            }
        }

        internal int TrialUsedDays
        {
            get
            {
                return m_RegistrationTrialUses;
            }
        }

        internal int TrialDaysLeft
        {
            get
            {
                // -1 stays for any mode other than 0 and 1.
                int daysleft = -1;
                switch (m_RegistrationTrialCount)
                {
                    case 0:
                        // Use-counting mode: for example 10 days with 3 uses leaves 7.
                        daysleft = m_RegistrationTrialDays - m_RegistrationTrialUses;
                        break;
                    case 1:
                        // Calendar mode counts whole dates, so 30 days with the last use two
                        // calendar days ago leaves 28, whatever the time of day.
                        TimeSpan difference = DateTime.Now.Date - m_RegistrationTrialLastUsed.Date;
                        daysleft = m_RegistrationTrialDays - (int)difference.TotalDays;
                        break;
                }

                // Reading this getter sets the forever flag once the count drops below 1, and
                // nothing clears it again here.
                if (daysleft < 1)
                {
                    m_RegistrationTrialForever = true;
                }

                return daysleft;
            }
        }

        internal DateTime RegistrationTrialLastUsed
        {
            get
            {
                // return the last used date.
                return m_RegistrationTrialLastUsed;
            }
        }

        internal int StoredCheckSum
        {
            get
            {
                return m_CheckSum;
            }
        }

        internal int TrialCacheCKX
        {
            get
            {
                return m_CallCount1;
            }
            set
            {
                // This value is the XOR key for the next save; DatesEqual needs both objects to
                // share it for a byte match.
                m_LicenseModified = true;
                m_CallCount1 = value;
            }
        }

        internal int TrialCacheCKY
        {
            get
            {
                return m_CallCount2;
            }
            set
            {
                m_LicenseModified = true;
                m_CallCount2 = value;
            }
        }

        internal string RegistryKeyPath
        {
            get
            {
                return m_RegistryKeyPath;
            }
            set
            {
                m_LicenseModified = true;
                m_RegistryKeyPath = value;
            }
        }

        internal bool SuspendTrial
        {
            set
            {
                // While true, CheckTimeChange neither counts a use nor draws new key values.
                m_SuspendTrial = value;
            }
        }
        #endregion

        #region Enhanced Registration
        internal string RegistrationMessage
        {
            get
            {
                return m_RegistrationEnhancedMessage;
            }
        }

        internal string RegistrationTitle
        {
            get
            {
                // The title is recomputed only when the screen changed, then cached until the next
                // change.
                if ( m_bycheckForScreen )
                {
                    switch ( m_checkForScreen )
                    {
                        case DataLicenseScreens.REGISTRATION:
                            m_RegistrationTitle = Registered ? String.Empty : String.Empty;
                            break;
                        case DataLicenseScreens.AUTHORIZATION:
                        case DataLicenseScreens.MANUAL_AUTH:
                        case DataLicenseScreens.WEB_AUTH:
                            m_RegistrationTitle = WebAuthMode ? String.Empty : String.Empty;
                            break;
                        case DataLicenseScreens.FINISH_REG:
                            m_RegistrationTitle = String.Empty;
                            break;
                        default:
                            // Screens not listed get the purchased-trial text.
                            m_RegistrationTitle = RegistrationTrialPurchased;
                            break;
                    }
                }
                // Cleared after each read, so a second read returns the cached title even if flags
                // changed.
                m_bycheckForScreen = false;
                return m_RegistrationTitle;
            }
        }

        internal bool HasError
        {
            get
            {
                return m_errAssigned;
            }
        }

        internal string ErrorMessage
        {
            get
            {
                return m_errorMessage;
            }
        }

        internal int ErrorCode
        {
            get
            {
                return m_errorCode;
            }
        }
        #endregion
        #endregion

        #region Registration Server

        /// <summary>
        /// Base address of the registration server that the ping, update, authorization and
        /// unregister requests go to; when empty, the company address the licence holds is used.
        /// </summary>
        internal static string ServerAddress = String.Empty;

        internal const string INVALID_ACTIVATION_COUNT = "INVALID_ACTIVATION_COUNT";
        internal const string ACTIVATION_EXPIRED = "ACTIVATION_EXPIRED";
        internal const int INSUFFICIENT_UPGRADE_FROM_OTHER = 1;
        internal const int BOOST = 1;

        internal string Id
        {
            get
            {
                // An empty ServerAddress falls back to the company address stored in the licence.
                return String.IsNullOrEmpty( ServerAddress ) ? m_CompanyURL : ServerAddress;
            }
        }

        internal string Sn
        {
            get
            {
                // Goes through ProductName, so an unregistered licence may read the edition from
                // the registry.
                return ProductName;
            }
        }

        internal string Edition
        {
            get
            {
                return m_ProductCode.ToString();
            }
        }

        internal string Version
        {
            get
            {
                return ProductVersionStr;
            }
        }

        /// <summary>Build date of the registration assembly, as yyyyMMdd.</summary>
        internal string BuildDate
        {
            get
            {
                // Uses the file's last write time in local time, so copying or touching the
                // assembly changes it.
                return File.GetLastWriteTime( typeof( DataLicense ).Assembly.Location ).ToString( "yyyyMMdd" );
            }
        }

        /// <summary>A licence is valid for the server once its keys are accepted and this computer is authorized.</summary>
        internal bool LicenseValid
        {
            get
            {
                // Both the keys (bit 0x1) and authorization are required; the corruption bit also
                // makes WebAuthMode true.
                return Registered && WebAuthMode;
            }
        }

        internal string RouteKeyString()
        {
            return Id;
        }

        internal bool UseHttps()
        {
            // A prefix test on Id against Uri.UriSchemeHttps, ignoring case.
            return Id.StartsWith( Uri.UriSchemeHttps, StringComparison.OrdinalIgnoreCase );
        }

        internal bool IsAffiliatedSoftware()
        {
            // Uses the culture-sensitive StartsWith overload on the product name.
            return Sn.StartsWith( "Mirilix Affiliate" );
        }

        /// <summary>Keys accepted but this computer not yet authorized: the flow goes on to authorization.</summary>
        internal bool RestartLicense()
        {
            return Registered && !WebAuthMode;
        }

        /// <summary>The error the registration server reported for the last activation, if any.</summary>
        internal string ActivationCount()
        {
            // Returns the message last stored through SetErrorMsg, which is empty after
            // ClearErrorMsg.
            return m_errorMessage;
        }

        internal string Permanent()
        {
            return m_UserKey;
        }

        internal string ProgramVersion()
        {
            return ProductVersionStr;
        }

        /// <summary>The network adapter address as hex digits, or empty when none is found.</summary>
        internal string MACAddress()
        {
            // Starts empty so a failed lookup still yields an empty result.
            byte[] address = new byte[0];
            try
            {
                HardwareID.GetAdapterAddress( ref address );
            }
            catch ( Exception e )
            {
                RegStein.getLog().Err( "DataLicense.MACAddress", null, e );
            }
            // BitConverter gives hyphen-separated hex and the hyphens are removed, so bytes 00 1A
            // 2B give "001A2B" and no bytes give "".
            return BitConverter.ToString( address ).Replace( "-", String.Empty );
        }

        /// <summary>Authorization stays on this computer when online authorization is not offered.</summary>
        internal bool ForceLocalAuthentication()
        {
            // Reads the ONLINE display flag, so hiding online authorization through SetDisplayAuth
            // forces local authorization.
            return !DisplayAuth( DataLicenseDisplayAuthFlags.ONLINE );
        }

        /// <summary>Certificate errors of the registration server are never ignored.</summary>
        internal bool IgnoreCertErrors()
        {
            return false;
        }

        /// <summary>The code was already used for this licence on another computer.</summary>
        internal bool IsUseMarked( string code )
        {
            return IsOldComputerKey( code );
        }

        /// <summary>The code is a well-formed computer key that was never used for this licence.</summary>
        internal bool IsNonUseMarked( string code )
        {
            // The key must be unused here and well formed; a new ComputerKey is used only to check
            // the format.
            return !IsOldComputerKey( code ) && new ComputerKey().IsValid( code );
        }

        internal int LicenseSerialType()
        {
            // 1 when the registered bit is set, otherwise 0; no other bits are reported.
            return m_LicenseFlags & 0x1;
        }

        /// <summary>A server that cannot be reached gives no answer: the request is not accepted.</summary>
        internal bool Respond()
        {
            return false;
        }

        #endregion

        #region Manual Authorization Contacts

        // The telephone and postal contacts for manual authorization; this licence carries none.
        internal string GetNameOne() { return String.Empty; }
        internal string GetNumberOne() { return String.Empty; }
        internal string GetNameTwo() { return String.Empty; }
        internal string GetNumberTwo() { return String.Empty; }
        internal string GetNameThree() { return String.Empty; }
        internal string GetNumberThree() { return String.Empty; }
        internal string GetAddressLineOne() { return String.Empty; }
        internal string GetAddressLineTwo() { return String.Empty; }
        internal string GetAddressLineThree() { return String.Empty; }
        internal string GetAddressLineFour() { return String.Empty; }
        internal string GetAddressLineFive() { return String.Empty; }

        /// <summary>
        /// The support address comes from BrandManager, while every other contact getter returns an
        /// empty string.
        /// </summary>
        internal string GetLicenseMail()
        {
            return BrandManager.SupportEmail;
        }

        #endregion
    }
	#endregion
}
#endregion
