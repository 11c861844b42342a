using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using Mirilix.Core.Logger;
using Mirilix.Core.Registration.Cryptography;
using static Mirilix.Licensing.Client.Provider;
using System.Linq;
using Mirilix.Core.Brand;

namespace Mirilix.Core.Registration
{
    /// <summary>
    /// ToBytes and ToStruct write and read these fields positionally, so both must keep the same
    /// order and binary types.
    /// </summary>
    public struct FLOfflineData
    {
        // The fields order and their type cannot change
        public string m_SerialNumber;
        public string m_ProductKey;
        public string m_ProductVersion;
        public string m_ComputerID;
        public string m_UserName;
        public string m_AppName;
        public DeviceContextType m_AppType;
        public bool m_OfflineModeExpired;

        public ActionType m_ActionType;
        public string m_ActionDataPrefix;
        public string m_ActionData;
        public DateTime m_ActionTimestamp;

        public bool m_bAcquireSuceeded;
        public bool m_InetConnectRequired;

        private string FLDataStoreEncDecrKey
        {
            get { return "<offline-data-store-key>"; }
        }

        public FLOfflineData(IDataLicense pDataLicense, string szUserName, DateTime ActionTimestamp, ActionType ActionType, string ActionData, string AppName, DeviceContextType AppType, bool isOfflineModeExpired, bool bAcquireSuceeded, bool InetConnectRequired, String productVersion)
        {
            m_SerialNumber = pDataLicense.SerialNumber;
            m_ProductKey = pDataLicense.ProductKeyFormatted;
            m_ProductVersion = productVersion;
            m_ComputerID = pDataLicense.ComputerID;
            m_UserName = szUserName;
            m_AppName = AppName;
            m_AppType = AppType;
            m_OfflineModeExpired = isOfflineModeExpired;
            m_ActionType = ActionType;
            // The prefix starts empty and is only filled later, for example when clock tampering
            // is detected.
            m_ActionDataPrefix = "";
            m_ActionData = ActionData;
            m_ActionTimestamp = ActionTimestamp;
            m_bAcquireSuceeded = bAcquireSuceeded;
            m_InetConnectRequired = InetConnectRequired;
        }

        // Encode the Fields' Strings to bytes, based on a known key
        public byte[] ToBytes()
        {
            MemoryStream ms = new MemoryStream();
            using (BinaryWriter bw = new BinaryWriter(ms))
            {
                bw.Write(m_SerialNumber);
                bw.Write(m_ProductKey);
                bw.Write(m_ProductVersion);
                bw.Write(m_ComputerID);
                bw.Write(m_UserName);
                bw.Write(m_AppName);
                bw.Write((int)m_AppType);
                bw.Write(m_OfflineModeExpired);
                bw.Write((int)m_ActionType);

                // Prefix and data are joined with a space into one string. ToStruct reads that
                // whole string back into m_ActionData and leaves m_ActionDataPrefix unchanged.
                bw.Write(m_ActionDataPrefix + " " + m_ActionData);
                bw.Write(m_ActionTimestamp.ToBinary());
            }
            // The plaintext is encrypted with the fixed key before it leaves this struct, so
            // stored bytes are never plain field data.
            return new MS_AES().EncryptAES(ms.ToArray(), FLDataStoreEncDecrKey);
        }

        // Decode the bytes to Fields' Strings, based on a known key
        public void ToStruct(byte[] data)
        {
            long tempLong;
            // Reads must mirror the write order in ToBytes: six strings, an Int32 enum, a Boolean,
            // an Int32 enum, the combined action string, then the Int64 timestamp.
            using (BinaryReader br = new BinaryReader(new MemoryStream((new MS_AES()).DecryptAES(data, FLDataStoreEncDecrKey))))
            {
                m_SerialNumber = br.ReadString();
                m_ProductKey = br.ReadString();
                m_ProductVersion = br.ReadString();
                m_ComputerID = br.ReadString();
                m_UserName = br.ReadString();
                m_AppName = br.ReadString();
                m_AppType = (DeviceContextType)br.ReadInt32();
                m_OfflineModeExpired = br.ReadBoolean();
                m_ActionType = (ActionType)br.ReadInt32();

                m_ActionData = br.ReadString();
                tempLong = br.ReadInt64();
                m_ActionTimestamp = DateTime.FromBinary(tempLong);
            }
        }

    }

    public class OfflineTimeoutData
    {
        private const string CLASS_NAME = "Core.Registration.OfflineTimeoutData.";
        private ILogger _logger;

        /// <summary>
        /// These tiny spans act as markers rather than real durations: +1 ms means just online, -1
        /// ms clock moved back, -3 ms tampered. ElapsedPeriod returns them unchanged, so callers
        /// can tell these states apart from a real remaining time.
        /// </summary>
        public static TimeSpan m_RemainingTimeAtOnline = new TimeSpan(0, 0, 0, 0, 00001);
        public static TimeSpan m_NegativeTime = new TimeSpan(0, 0, 0, 0, -00001);
        public static TimeSpan m_BeyondCushion = new TimeSpan(0, 0, 0, 0, -00002);
        public static TimeSpan m_DataTampered = new TimeSpan(0, 0, 0, 0, -00003);


        // the garbage members are stored alongside the valid ones to lure the hacker due to member names and types
        private DateTime m_OfflineStartDate;//* Valid = Utc Date when the Offline sequence is established. 
        private DateTime m_Garbage1;//*
        private bool m_Garbage2;//*
        private bool m_IsOffline;//* Valid = Flag to know the we are on Offline mode
        private bool m_Garbage3;//*
        private bool m_IsOfflineExpired;//* Valid = Flag to know that the offline data cannot be used anymore/expired
        private TimeSpan m_LastCalculatedTimeRemaing;//* Valid = Timespan of the remaing offline grace period
        private DateTime m_OfflineUpdateDate;//* Valid = Utc Date when the data was updated
        private DateTime m_Garbage4;//*
        private DateTime m_OfflineEndDate;//* Valid = Utc Date when the Offline sequence ends if grace period is not consumed. 
        private TimeSpan m_OfflineGracePeriod;//* Valid = value of the offline grace period

        private string FLOfflineDataStoreEncDecrKey
        {
            get { return "<offline-timeout-data-key>"; }
        }

        // Offsets of the encrypted data length and of the encrypted data in the padded block
        private int safeRWOffsetLen = 2;
        private int safeRWOffset = 16;

        //tampering cushion wiggle delta
        private TimeSpan m_CusionHours = new TimeSpan(4, 0, 0);


        // Initialize the offline time data, either fresh or from stored bytes
        public OfflineTimeoutData(byte[] data, ILogger logger)
        {
            try
            {
                _logger = logger;
                // The default is set first so a fresh instance has a grace period. ToStruct
                // replaces it with the stored value, or with zero if reading fails.
                m_OfflineGracePeriod = FloatLicense.OfflineTimeoutPeriod_Default;
                if (data == null)
                {
                    //* Signal started offline mode
                    SetOffline();
                }
                else
                {
                    //* Reading existing data as specified
                    ToStruct(data);
                }
            }
            catch (System.Exception ex)
            {
                // Construction never throws. A failure leaves whatever fields were already set,
                // and a failed read has already marked the data expired.
                _logger?.Debug(string.Format("{0}{1}", CLASS_NAME, "'Ctr"), string.Format("{0}\n{1}", ex.Message, ex.InnerException));
            }
        }

        public void SetOnline()
        {
            // mark it online for grace period
            m_IsOffline = false;
            // Going online clears expiry, so a later SetOffline starts a full new grace period.
            m_IsOfflineExpired = false;
            //* Signal the very refresh time so that if at any point we lose connection quickly, we can utilize this value 
            //* to establish zero offline period
            m_LastCalculatedTimeRemaing = m_RemainingTimeAtOnline;

            // These values are recomputed from the current clock on every state change, so two
            // saves of the same state produce different plaintext.
            m_Garbage1 = DateTime.Today + new TimeSpan(1, 8, 2, 4);
            m_Garbage4 = DateTime.Now + new TimeSpan(0, 21, 3, 7);
            m_Garbage2 = (m_Garbage1.Minute % 4) == 0;
            m_Garbage3 = (m_Garbage4.Hour % 3) == 0;
        }


        // Signal we go offline.
        public void SetOffline()
        {
            m_OfflineStartDate = DateTime.UtcNow;
            // The end date is fixed when offline mode starts. Changing OfflineGracePeriod
            // afterwards moves the expiry limit check but not this end date.
            m_OfflineEndDate = m_OfflineStartDate + m_OfflineGracePeriod;

            //* Initial point for estimating how long users have been operating offline 
            m_LastCalculatedTimeRemaing = m_OfflineEndDate - DateTime.UtcNow;
            m_OfflineUpdateDate = DateTime.UtcNow;

            m_IsOffline = true;
            m_IsOfflineExpired = false;

            m_Garbage1 = DateTime.Now + new TimeSpan(-2, 12, 6, 3);
            m_Garbage2 = (m_Garbage1.Millisecond % 10) == 0;
            m_Garbage3 = (m_Garbage1.Minute % 6) == 0;
            m_Garbage4 = DateTime.Today + new TimeSpan(1, 5, 10, 20);
        }

        // Signal the data was tampered with.
        public void SetDataTampered()
        {
            // Tampered data is both offline and expired, so every check fails until SetOnline or
            // SetOffline runs.
            m_IsOffline = true;
            m_IsOfflineExpired = true;
            m_LastCalculatedTimeRemaing = m_DataTampered;

            m_Garbage1 = DateTime.Today + new TimeSpan(1, 8, 2, 4);
            m_Garbage4 = DateTime.Now + new TimeSpan(0, 21, 3, 7);
            m_Garbage2 = (m_Garbage1.Minute % 4) == 0;
            m_Garbage3 = (m_Garbage4.Hour % 3) == 0;
        }

        // Update how long users been offline for.
        public void UpdateOffline()
        {
            m_Garbage1 = DateTime.Today + new TimeSpan(1, 5, 10, 20);
            m_Garbage4 = DateTime.Now + new TimeSpan(-1, 4, 8, 16);
            m_Garbage2 = (m_Garbage4.Second % 12) == 0;
            m_Garbage3 = (m_Garbage1.Minute % 3) == 0;

            // Once expired, this state is only cleared by SetOnline or SetOffline, so later
            // updates cannot revive it.
            if (m_IsOfflineExpired == true)
                return;

            //* Remaining time until the end of the offline sequence
            TimeSpan remainingTimeNow = m_OfflineEndDate - DateTime.UtcNow;
            //* Calculate how long we have been offline since the last update/refresh
            TimeSpan elapsedOfflinePeriod = m_LastCalculatedTimeRemaing - remainingTimeNow;
            if (elapsedOfflinePeriod < new TimeSpan(0L))
            {
                //* Date time tampering intent
                elapsedOfflinePeriod = elapsedOfflinePeriod.Negate();

                //* if time tampering, we allow a 4 hour wiggle room
                if (elapsedOfflinePeriod > m_CusionHours)
                {
                    m_IsOfflineExpired = true;
                    // This writes into the shared release record, so the reason travels with the
                    // next recorded licence action.
                    FloatLicense.m_OfflineData4Release.m_ActionDataPrefix = "Time altered possibly to gain more offline period.";
                    m_LastCalculatedTimeRemaing = OfflineTimeoutData.m_NegativeTime;
                    return;
                }
            }

            // re-calculate based on new refresh
            m_LastCalculatedTimeRemaing = remainingTimeNow;

            //* Signal the a current update/refresh time
            m_OfflineUpdateDate = DateTime.UtcNow;

            m_IsOffline = true;

            // are we beyond grace period?
            if (m_LastCalculatedTimeRemaing > m_OfflineGracePeriod || m_LastCalculatedTimeRemaing < new TimeSpan(0L))
            {
                m_IsOfflineExpired = true;
            }

        }


        /// <summary>
        /// Returns the last calculated remaining grace time or one of the marker values above, not
        /// the time spent offline.
        /// </summary>
        public TimeSpan ElapsedPeriod() { return m_LastCalculatedTimeRemaing; }


        // AES encryption into a fixed-size block padded with random bytes
        public byte[] ToBytes()
        {
            // 128 length physical byte[] which includes the actual encrypted data
            byte[] data128 = new byte[Size];
            // The block is always Size bytes. Random fill means the bytes around the length and
            // the ciphertext differ on every save.
            new System.Random().NextBytes(data128);

            try
            {
                //* put actual data
                MemoryStream ms = new MemoryStream();

                byte[] encrData;
                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    // Field order here must match ToStruct exactly. Dates use ToBinary so their
                    // DateTimeKind survives the round trip.
                    bw.Write(m_OfflineStartDate.ToBinary());
                    bw.Write(m_Garbage1.ToBinary());
                    bw.Write(m_Garbage2);
                    bw.Write(m_IsOffline);
                    bw.Write(m_Garbage3);
                    bw.Write(m_IsOfflineExpired);
                    bw.Write(m_LastCalculatedTimeRemaing.Ticks);
                    bw.Write(m_OfflineUpdateDate.ToBinary());
                    bw.Write(m_Garbage4.ToBinary());
                    bw.Write(m_OfflineEndDate.ToBinary());
                    bw.Write(m_OfflineGracePeriod.Ticks);
                }
                encrData = ms.ToArray();
                byte[] actualEncrData = (new MS_AES()).EncryptAES(encrData, FLOfflineDataStoreEncDecrKey);

                //* put the actual encrypted data length at offset safeRWOffsetLen
                BitConverter.GetBytes(actualEncrData.Length).CopyTo(data128, safeRWOffsetLen);

                //* put the encrypted data at the safeRWOffset
                actualEncrData.CopyTo(data128, safeRWOffset);
            }
            catch (System.Exception ex)
            {
                _logger?.Debug(string.Format("{0}{1}", CLASS_NAME, nameof(ToBytes)), string.Format("{0}\n{1}", ex.Message, ex.InnerException));
            }

            return data128;
        }

        // Decode the byte[] into seprated struct members
        public void ToStruct(byte[] encrdata)
        {
            try
            {
                // actual encrypted data length
                int actualEncrDataLen = BitConverter.ToInt32(encrdata, safeRWOffsetLen);

                //* copy actual encrypted data
                byte[] actualEncrData = new byte[actualEncrDataLen];
                Array.Copy(encrdata, safeRWOffset, actualEncrData, 0, actualEncrDataLen);
                byte[] decrData = (new MS_AES()).DecryptAES(actualEncrData, FLOfflineDataStoreEncDecrKey);


                long tempLong = 0;
                using (BinaryReader br = new BinaryReader(new MemoryStream(decrData)))
                {
                    // Each read must follow the write order in ToBytes. The Boolean reads for the
                    // garbage slots only keep the stream aligned.
                    tempLong = br.ReadInt64();
                    m_OfflineStartDate = DateTime.FromBinary(tempLong);
                    tempLong = br.ReadInt64();
                    m_Garbage1 = DateTime.FromBinary(tempLong);
                    tempLong = 0;
                    bool bGarbage2 = br.ReadBoolean();
                    m_IsOffline = br.ReadBoolean();
                    bool bGarbage3 = br.ReadBoolean();
                    m_IsOfflineExpired = br.ReadBoolean();
                    tempLong = br.ReadInt64();
                    m_LastCalculatedTimeRemaing = new TimeSpan(tempLong);
                    tempLong = 0;
                    tempLong = br.ReadInt64();
                    m_OfflineUpdateDate = DateTime.FromBinary(tempLong);
                    tempLong = br.ReadInt64();
                    m_Garbage4 = DateTime.FromBinary(tempLong);
                    tempLong = 0;
                    tempLong = br.ReadInt64();
                    m_OfflineEndDate = DateTime.FromBinary(tempLong);
                    tempLong = 0;
                    tempLong = br.ReadInt64();
                    m_OfflineGracePeriod = new TimeSpan(tempLong);
                    tempLong = 0;
                }
            }
            catch (System.Exception ex)
            {
                _logger?.Debug(string.Format("{0}{1}", CLASS_NAME, nameof(ToBytes)), string.Format("{0}\n{1}", ex.Message, ex.InnerException));
                // Unreadable data is treated as expired, with no grace left, instead of restarting
                // a fresh offline period.
                m_IsOfflineExpired = true;
                m_OfflineGracePeriod = new TimeSpan(0L);
            }

        }

        /// <summary>
        /// Compares only the fields GetBasicBytes writes. The garbage members change on every state
        /// call, so including them would make equal states differ.
        /// </summary>
        public bool Equals(OfflineTimeoutData data)
        {
            if (data == null)
                return false;

            byte[] originalBasicData = GetBasicBytes();  // grab the basic portion of the data
            byte[] incomingBasicData = data.GetBasicBytes();


            return originalBasicData.SequenceEqual(incomingBasicData);
        }

        public byte[] GetBasicBytes()
        {
            byte[] basicData = null;
            try
            {
                //* put actual data
                MemoryStream ms = new MemoryStream();

                using (BinaryWriter bw = new BinaryWriter(ms))
                {
                    bw.Write(m_OfflineStartDate.ToBinary());
                    bw.Write(m_IsOffline);
                    bw.Write(m_IsOfflineExpired);
                    bw.Write(m_LastCalculatedTimeRemaing.Ticks);
                    bw.Write(m_OfflineUpdateDate.ToBinary());
                    bw.Write(m_OfflineEndDate.ToBinary());
                    bw.Write(m_OfflineGracePeriod.Ticks);
                }
                basicData = ms.ToArray();
            }
            catch (System.Exception ex)
            {
                _logger?.Debug(string.Format("{0}{1}", CLASS_NAME, nameof(ToBytes)), string.Format("{0}\n{1}", ex.Message, ex.InnerException));
            }

            return basicData;
        }
        public bool IsOffline { get { return m_IsOffline; } }
        public bool IsOfflineExpired { get { return m_IsOfflineExpired; } }
        public TimeSpan OfflineGracePeriod { get { return m_OfflineGracePeriod; } set { m_OfflineGracePeriod = value; } }
        public static int Size { get { return 128; } }
    }

    public class PingCommandStatus
    {
        private static PingCommandStatus _pingCommandStatus;
        /// <summary>
        /// Every caller shares one instance, created on the first call.
        /// </summary>
        public static PingCommandStatus Create()
        {
            if (_pingCommandStatus == null)
            {
                _pingCommandStatus = new PingCommandStatus();
            }
            return _pingCommandStatus;
        }

        EnumLicenseTransitionState m_eLicenseStatus;
        private string m_szSerialNumber = string.Empty;
        private string m_szMessage = string.Empty;

        private PingCommandStatus()
        { }

        /// <summary>
        /// Both Ready and Verified count as OK, though SetOK only ever stores Verified.
        /// </summary>
        public bool IsOK { get { return (m_eLicenseStatus == EnumLicenseTransitionState.Ready || m_eLicenseStatus == EnumLicenseTransitionState.Verified); } }
        /// <summary>
        /// Connected means the server was reached but the licence is not yet confirmed.
        /// </summary>
        public bool IsPending { get { return (m_eLicenseStatus == EnumLicenseTransitionState.Connected); } }
        public bool IsRevoked { get { return (m_eLicenseStatus == EnumLicenseTransitionState.Revoked); } }
        public string Message { get { return m_szMessage; } }

        public void SetOK()
        {
            Set(string.Empty, EnumLicenseTransitionState.Verified, string.Empty);
        }

        public void SetPending()
        {
            Set(string.Empty, EnumLicenseTransitionState.Connected, string.Empty);
        }

        public void Reset()
        {
            // Unknown matches none of IsOK, IsPending or IsRevoked, so all three report false
            // after a reset.
            Set(string.Empty, EnumLicenseTransitionState.Unknown, string.Empty);
        }

        public void Set(string szSerialNumber, EnumLicenseTransitionState eLicenseStatus, string szMessage)
        {
            m_szSerialNumber = szSerialNumber;
            m_eLicenseStatus = eLicenseStatus;
            m_szMessage = szMessage;
        }
    }
}
