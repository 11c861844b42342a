/*
 * Defines short string codes for client and server commands and for the field keys inside a
 * message, plus small enums carried as field values, and static helpers that read and write typed
 * values in a flat Dictionary<string, string> message. Scalars are stored as text under one key.
 * Arrays and dictionaries are flattened into a count under the base key plus suffixed entries:
 * base_i for array items, and base_i_K and base_i_V for dictionary pairs. A Get or TryGet reader
 * undoes its matching Set writer when both use the same key and number format. The helpers keep no
 * state and work only on the dictionary passed in.
 */
namespace Mirilix.Utilities.Collaboration
{
	using System;
	using System.Collections.Generic;
	using Mirilix.Utilities.Stamp;

	/// <summary>A static class for CCommand strings</summary>
	public static class CCommands
	{

#region  Commands in camelCase and keys in HungarianCase 

#region  client commands 
		/// <summary>CCommands.CMD_EXIT</summary>
		public const string CMD_EXIT = "Q";
		/// <summary>CCommands.CMD_HEARTBEAT</summary>
		public const string CMD_HEARTBEAT = "HB";
		/// <summary>CCommands.CMD_HEARTBEAT_SET</summary>
		public const string CMD_HEARTBEAT_SET = "HBS";
		/// <summary>CCommands.CMD_TIMEOUT_SET</summary>
		public const string CMD_TIMEOUT_SET = "TOS";
		/// <summary>CCommands.CMD_UDP_INITIALIZE</summary>
		public const string CMD_UDP_INITIALIZE = "UDP";
		/// <summary>CCommands.CMD_UDP_INITIALIZE_RESPOND</summary>
		public const string CMD_UDP_INITIALIZE_RESPONSE = "UDPR";
		/// <summary>CCommands.CMD_UDP_KEEPALIVE</summary>
		public const string CMD_UDP_KEEPALIVE = "UKA";
		/// <summary>CCommands.CMD_TEST</summary>
		public const string CMD_TEST = "T";
		/// <summary>CCommands.CMD_TEST_RESP</summary>
		public const string CMD_TEST_RESPONSE = "TR";
		/// <summary>CCommands.CMD_CREATE_ACCOUNT</summary>
		public const string CMD_CREATE_ACCOUNT = "CA";
		/// <summary>CCommands.CMD_CREATE_ACCOUNT_RESP</summary>
		public const string CMD_CREATE_ACCOUNT_RESPONSE = "CAR";
		/// <summary>CCommands.CMD_UPDATE_ACCOUNT</summary>
		public const string CMD_UPDATE_ACCOUNT = "UA";
		/// <summary>CCommands.CMD_UPDATE_ACCOUNT_RESP</summary>
		public const string CMD_UPDATE_ACCOUNT_RESPONSE = "UAR";
		/// <summary>CCommands.CMD_CHANGE_PASSWORD</summary>
		public const string CMD_CHANGE_PASSWORD = "CP";
		/// <summary>CCommands.CMD_CHANGE_PASSWORD_RESP</summary>
		public const string CMD_CHANGE_PASSWORD_RESPONSE = "CPR";
		/// <summary>CCommands.CMD_LOGIN</summary>
		public const string CMD_LOGIN = "L";
		/// <summary>CCommands.CMD_LOGIN_RESP</summary>
		public const string CMD_LOGIN_RESPONSE = "LR";
		/// <summary>CCommands.CMD_LOGIN_FROM_SERVER</summary>
		public const string CMD_LOGIN_FROM_SERVER = "LFS";
		/// <summary>CCommands.CMD_LOGIN_FROM_SERVER_RESP</summary>
		public const string CMD_LOGIN_FROM_SERVER_RESPONSE = "LFSR";
		/// <summary>CCommands.CMD_LOGOUT</summary>
		public const string CMD_LOGOUT = "LO";
		/// <summary>CCommands.CMD_LOGOUT_SYNC</summary>
		public const string CMD_LOGOUT_SYNC = "LOSYNC";
		/// <summary>CCommands.CMD_LOGOUT_SYNC_RESP</summary>
		public const string CMD_LOGOUT_SYNC_RESPONSE = "LOSYNCR";
		/// <summary>CCommands.CMD_LOGOUT_FROM_SERVER</summary>
		public const string CMD_LOGOUT_FROM_SERVER = "LOFS";
		/// <summary>CCommands.CMD_CREATE_SESSION</summary>
		public const string CMD_CREATE_SESSION = "CM";
		/// <summary>CCommands.CMD_CREATE_SESSION_RESP</summary>
		public const string CMD_CREATE_SESSION_RESPONSE = "CMR";
		/// <summary>CCommands.CMD_JOIN_SESSION</summary>
		public const string CMD_JOIN_SESSION = "JM";
		/// <summary>CCommands.CMD_JOIN_SESSION_RESP</summary>
		public const string CMD_JOIN_SESSION_RESPONSE = "JMR";
		/// <summary>CCommands.CMD_EXIT_SESSION</summary>
		public const string CMD_EXIT_SESSION = "EM";
		/// <summary>CCommands.CMD_EXIT_SESSION_SYNC</summary>
		public const string CMD_EXIT_SESSION_SYNC = "EMSYNC";
		/// <summary>CCommands.CMD_EXIT_SESSION_SYNC_RESP</summary>
		public const string CMD_EXIT_SESSION_SYNC_RESPONSE = "EMSYNCR";
		/// <summary>CCommands.CMD_GET_SESSION_NAME</summary>
		public const string CMD_GET_SESSION_NAME = "GMN";
		/// <summary>CCommands.CMD_GET_SESSION_NAME_RESPONSE</summary>
		public const string CMD_GET_SESSION_NAME_RESPONSE = "GMNR";
		/// <summary>CCommands.CMD_UPDATE_SESSION</summary>
		public const string CMD_UPDATE_SESSION = "UM";
		/// <summary>CCommands.CMD_UPDATE_SESSION_RESP</summary>
		public const string CMD_UPDATE_SESSION_RESPONSE = "UMR";
		/// <summary>CCommands.CMD_FINISH_SESSION</summary>
		public const string CMD_FINISH_SESSION = "FM";
		/// <summary>CCommands.CMD_FINISH_SESSION_RESP</summary>
		public const string CMD_FINISH_SESSION_RESPONSE = "FMR";
		/// <summary>CCommands.CMD_CHAT</summary>
		public const string CMD_CHAT = "C";
		/// <summary>CCommands.CMD_REFRESH_DOCUMENTS</summary>
		public const string CMD_REFRESH_DOCUMENTS = "RD";
		/// <summary>CCommands.CMD_REFRESH_POSITION</summary>
		public const string CMD_REFRESH_POSITION = "RP";
		/// <summary>CCommands.CMD_SET_FOLLOWEE</summary>
		public const string CMD_SET_FOLLOWEE = "SF";
		/// <summary>CCommands.CMD_SET_FOLLOWEE_RESP</summary>
		public const string CMD_SET_FOLLOWEE_RESPONSE = "SFR";   
		/// <summary>CCommands.CMD_FOLLOW_ME</summary>
		public const string CMD_FOLLOW_ME = "SFM";
		/// <summary>CCommands.CMD_INVITE</summary>
		public const string CMD_INVITE = "I";
		/// <summary>CCommands.CMD_INVITE_RESP</summary>
		public const string CMD_INVITE_RESPONSE = "IR";
		/// <summary>CCommands.CMD_LOST_PASSWORD</summary>
		public const string CMD_LOST_PASSWORD = "LP";
		/// <summary>CCommands.CMD_LOST_PASSWORD_RESP</summary>
		public const string CMD_LOST_PASSWORD_RESPONSE = "LPR";
        /// <summary>CCommands.CMD_UPDATE_ATTENDEE_ACCESS</summary>
        public const string CMD_UPDATE_ATTENDEE_ACCESS = "UAA";
        /// <summary>CCommands.CMD_UPDATE_ATTENDEE_ACCESS_RESPONSE</summary>
        public const string CMD_UPDATE_ATTENDEE_ACCESS_RESPONSE = "UAAR";
        /// <summary>CCommands.CMD_SET_ATTENDEE_STATUS_MESSAGE</summary>
        public const string CMD_SET_ATTENDEE_STATUS_MESSAGE = "SAS";
        /// <summary>CCommands.CMD_SET_ATTENDEE_STATUS_MESSAGE_RESPONSE</summary>
        public const string CMD_SET_ATTENDEE_STATUS_MESSAGE_RESPONSE = "SASR";
        /// <summary>CCommands.CMD_BROADCAST_MESSAGE</summary>
        public const string CMD_BROADCAST_MESSAGE = "BM";
#endregion

#region  server commands 
		/// <summary>CCommands.CMD_EVENT_CHAT</summary>
		public const string CMD_EVENT_CHAT = "EC";
		/// <summary>CCommands.CMD_EVENT_ATTENDEE_UPDATE</summary>
		public const string CMD_EVENT_ATTENDEE_UPDATE = "EAU";
		/// <summary>CCommands.CMD_EVENT_DOCUMENT_UPDATE</summary>
		public const string CMD_EVENT_DOCUMENT_UPDATE = "EDU";
		/// <summary>CCommands.CMD_EVENT_SESSION_UPDATE</summary>
		public const string CMD_EVENT_SESSION_UPDATE = "EMU";
		/// <summary>CCommands.CMD_EVENT_ATTENDEE_PENDING</summary>
		public const string CMD_EVENT_ATTENDEE_PENDING = "EAP";
        /// <summary>CCommands.CMD_EVENT_ATTENDEE_ACCESS_CHANGED</summary>
        public const string CMD_EVENT_ATTENDEE_ACCESS_CHANGED = "EAAC";
        /// <summary>CCommands.CMD_EVENT_ATTENDEE_POSITION_UPDATE</summary>
        public const string CMD_EVENT_ATTENDEE_POSITION_UPDATE = "EAPU";
        /// <summary>CCommands.CMD_EVENT_FOLLOWEE_UPDATE</summary>
        public const string CMD_EVENT_FOLLOWEE_UPDATE = "EFU";
        /// <summary>CCommands.CMD_EVENT_FOLLOW_REQUEST</summary>
        public const string CMD_EVENT_FOLLOW_REQUEST = "EFQ";
        /// <summary>CCommands.CMD_EVENT_ATTENDEE_BOOT</summary>
        public const string CMD_EVENT_ATTENDEE_BOOT = "EAB";
        /// <summary>CCommands.CMD_EVENT_MARKUP_NOTIFY</summary>
        public const string CMD_EVENT_MARKUP_NOTIFY = "EMA";
        /// <summary>CCommand.CMD_EVENT_MARKUP_NOTIFY_BATCH</summary>
        public const string CMD_EVENT_MARKUP_NOTIFY_BATCH = "EMNB";
        /// <summary>CCommands.CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY</summary>
        public const string CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY = "EMOUN";
        /// <summary>CCommands.CMD_EVENT_POPUP_UPDATE_NOTIFY</summary>
        public const string CMD_EVENT_POPUP_UPDATE_NOTIFY = "EPUN";
        /// <summary>CCommands.CMD_EVENT_SERVER_SHUTDOWN</summary>
        public const string CMD_EVENT_SERVER_SHUTDOWN = "ESS"; 
        /// <summary>CCommands.CMD_EVENT_BROADCAST_MESSAGE</summary>
        public const string CMD_EVENT_BROADCAST_MESSAGE = "EBM";
        /// <summary>CCommands.CMD_EVENT_SEQUENCES_NOTIFY</summary>
        public const string CMD_EVENT_SEQUENCES_NOTIFY = "ESN";
        /// <summary>CCommands.CMD_EVENT_3D_VIEW_NOTIFY</summary>
        public const string CMD_EVENT_3D_VIEW_NOTIFY = "E3DVN";
        /// <summary>CCommands.CMD_EVENT_VIEW_3D_UPDATE_2D</summary>
        public const string CMD_EVENT_VIEW_3D_UPDATE_2D = "EV3DU2D";
        /// <summary>CCommands.CMD_INITIALIZE_SERVER</summary>
        public const string CMD_INITIALIZE_SERVER = "IS"; 
        /// <summary>CCommands.CMD_NOTIFY_MARKUP</summary>
        public const string CMD_NOTIFY_MARKUP = "NM"; 
        /// <summary>CCommand.CMD_NOTIFY_MARKUP_BATCH</summary>
        public const string CMD_NOTIFY_MARKUP_BATCH = "NMB";
        /// <summary>CCommands.CMD_NOTIFY_MARKUP_ORDER_UPDATE</summary>
        public const string CMD_NOTIFY_MARKUP_ORDER_UPDATE = "NMOU";
        /// <summary>CCommands.CMD_NOTIFY_POPUP</summary>
        public const string CMD_NOTIFY_POPUP = "NP";
        /// <summary>CCommands.CMD_NOTIFY_SEQUENCES</summary>
        public const string CMD_NOTIFY_SEQUENCES = "NS";
        /// <summary>CCommands.CMD_NOTIFY_3D_VIEW</summary>
        public const string CMD_NOTIFY_3D_VIEW = "N3DV";
        /// <summary>CCommands.CMD_NOTIFY_VIEW_2D_UPDATE_2D</summary>
        public const string CMD_NOTIFY_VIEW_3D_UPDATE_2D = "NV3DU2D";
#endregion

#region  general keys 
        /// <summary>CCommands.KEY_ERROR</summary>
        public const string KEY_ERROR = "E";
        /// <summary>CCommands.KEY_ERROR_CODE</summary>
        public const string KEY_ERROR_CODE = "EC";
#endregion

#region  user/login keys 
		/// <summary>CCommands.KEY_USERID</summary>
		public const string KEY_USER_ID = "UI";
		/// <summary>CCommands.KEY_USER_TOKEN</summary>
		public const string KEY_USER_TOKEN = "UT";
		/// <summary>CCommands.KEY_USER_EMAIL</summary>
		public const string KEY_USER_EMAIL = "UE";
		/// <summary>CCommands.KEY_USER_PASSWORD</summary>
		public const string KEY_USER_PASSWORD = "UP";
		/// <summary>CCommands.KEY_USER_PASSWORD_OLD</summary>
		public const string KEY_USER_PASSOWRD_OLD = "UPO";
        /// <summary>CCommands.KEY_USER_DEFAULT_NAME</summary>
        public const string KEY_USER_DEFAULT_NAME = "UserDefaultName";
        /// <summary>CCommands.KEY_USER_SHOW_EMAIL</summary>
        public const string KEY_USER_SHOW_EMAIL = "USE";
		/// <summary>CCommands.KEY_USER_IS_HOST</summary>
		public const string KEY_USER_IS_HOST = "UIH";
		/// <summary>CCommands.KEY_USER_LANGUAGE</summary>
		public const string KEY_USER_LANUAGE = "UL";
        /// <summary>CCommands.KEY_USER_VERSION</summary>
        public const string KEY_USER_VERSION = "UV";
        /// <summary>CCommands.KEY_USER_AGENT</summary>
        public const string KEY_USER_AGENT = "UAGENT";
#endregion

#region  session keys 
		/// <summary>CCommands.KEY_SESSION_ID</summary>
		public const string KEY_SESSION_ID = "MID";
		/// <summary>CCommands.KEY_SESSION_NAME</summary>
		public const string KEY_SESSION_NAME = "MN";
        /// <summary>CCommands.KEY_SESSION_RESTRICT_ATTENDEES</summary>
        public const string KEY_SESSION_RESTRICT_ATTENDEES = "MRA";
		/// <summary>CCommands.KEY_SESSION_PERMISSIONS</summary>
		public const string KEY_SESSION_PERMISSIONS = "MP";
		/// <summary>CCommands.KEY_SESSION_HOST</summary>
		public const string KEY_SESSION_HOST_NAME = "MHN";
		/// <summary>CCommands.KEY_SESSION_EMAIL_NOTIFICATIONS</summary>
		public const string KEY_SESSION_EMAIL_NOTIFICATIONS = "MEN";
        /// <summary>CCommands.KEY_SESSION_VERSION</summary>
        public const string KEY_SESSION_VERSION = "MVER";
        /// <summary>CCommands.KEY_SESSION_CONTENT_HOST</summary>
        public const string KEY_SESSION_CONTENT_HOST = "MLOC";
#endregion

#region  attendee keys 
		/// <summary>CCommands.KEY_ATTENDEE_NAME</summary>
		public const string KEY_ATTENDEE_NAME = "AN";
        /// <summary>CCommands.KEY_ATTENDEE_ACCESS</summary>
        public const string KEY_ATTENDEE_ACCESS = "AA";
        /// <summary>CCommands.KEY_ATTENDEE_BOOT_TYPE</summary>
        public const string KEY_ATTENDEE_BOOT_TYPE = "ABT";
        /// <summary>AtteendeeBootTypes</summary>
        public enum AttendeeBootTypeEnum
        {
            /// <summary>AttendeeBootType.Finalize</summary>
            Finalize = 0,
            /// <summary>AttendeeBootType.DuplicateLogin</summary>
            DuplicateLogin = 1
        }
		/// <summary>CCommands.KEY_EMAIL_LIST</summary>
		public const string KEY_EMAIL_LIST = "EML";
		/// <summary>CCommands.KEY_EMAIL</summary>
		public const string KEY_EMAIL = "EM";
		/// <summary>CCommands.KEY_MESSAGE</summary>
		public const string KEY_MESSAGE = "M";
		/// <summary>CCommands.KEY_ATTENDEE_STATUS_MESSAGE</summary>
		public const string KEY_ATTENDEE_STATUS_MESSAGE = "AS";
#endregion

#region  chat keys 
		/// <summary>CCommands.KEY_CHAT_MESSAGE</summary>
		public const string KEY_CHAT_MESSAGE = "CM";
		/// <summary>CCommands.KEY_CHAT_TYPE</summary>
		public const string KEY_CHAT_TYPE = "CT";
		/// <summary>CCommands.KEY_CHAT_ID</summary>
		public const string KEY_CHAT_ID = "CID";
		/// <summary>CCommands.KEY_CHATTYPES</summary>
		public enum ChatTypeEnum
		{
			/// <summary>CCommands.ChatTypeEnum.Chat</summary>
			Chat = 0,
			/// <summary>CCommands.ChatTypeEnum.Markup</summary>
			Markup = 1,
			/// <summary>CCommands.ChatTypeEnum.Document</summary>
			Document = 2,
			/// <summary>CCommands.ChatTypeEnum.Attendee</summary>
			Attendee = 3
		}
#endregion

#region  document keys 
		/// <summary>CCommands.KEY_DOCUMENT_ID</summary>
		public const string KEY_DOCUMENT_ID = "DID";
		/// <summary>CCommands.KEY_PAGE_POSITION</summary>
		public const string KEY_PAGE_POSITION = "PP";
		/// <summary>CCommands.KEY_3D_POSITION</summary>
		public const string KEY_3D_POSITION = "DP";
		/// <summary>CCommands.KEY_CURRENT_PAGE</summary>
		public const string KEY_PAGE_NUMBER = "PN";
		/// <summary>CCommands.KEY_CURSOR_POSITION</summary>
		public const string KEY_CURSOR_POSITION = "CURP";
		/// <summary>CCommands.KEY_ANNOTATION_ID</summary>
		public const string KEY_ANNOTATION_ID = "AID";
		/// <summary>CCommands.KEY_VIEW_ID</summary>
		public const string KEY_VIEW_ID = "3DVID";
		/// <summary>CCommands.KEY_XREF_ID</summary>
		public const string KEY_XREF_ID = "XREFID";
		/// <summary>CCommands.KEY_SHOW_2D_MARKUP_MODE</summary>
		public const string KEY_SHOW_2D_MARKUP_MODE = "S2DMM";
        /// <summary>CCommands.KEY_SIZE</summary>
        public const string KEY_SIZE = "SIZE";
#endregion

#region  followee keys 
		/// <summary>CCommands.KEY_FOLLOWEE_ID</summary>
		public const string KEY_FOLLOWEE_ID = "FID";
#endregion

#region  initilaize keys 
        /// <summary>CCommands.KEY_SERVER_TOKEN</summary>
        public const string KEY_SERVER_TOKEN = "ST";
        /// <summary>CCommands.KEY_MARKUP_NOTIFY_TYPE</summary>
        public const string KEY_MARKUP_NOTIFY_TYPE = "MNT";
		/// <summary>CCommands.KEY_MARKUP_NOTIFY_TYPE_ADD</summary>
        public enum MarkupNotifyTypeEnum
        {
            /// <summary>MarkupNotifyTypes.Add</summary>
            Add = 0,
            /// <summary>MarkupNotifyTypes.Update</summary>
            Update = 1,
            /// <summary>MarkupNotifyTypes.Delete</summary>
            Delete = 2,
			/// <summary>CCommands.MarkupNotifyTypes.ParentUpdate</summary>
			ParentUpdate = 3
        }
        /// <summary>CCommands.KEY_MARKUP_ID</summary>
        public const string KEY_MARKUP_ID = "MKID";
        /// <summary>CCommands.KEY_MARKUP_SIZE</summary>
        public const string KEY_MARKUP_SIZE = "MS";
		/// <summary>CCommands.KEY_MARKUP_TYPE</summary>
		public const string KEY_MARKUP_TYPE = "MT";
        /// <summary>CCommands.KEY_MARKUP_NOTIFY_BATCH_TYPE</summary>
        public const string KEY_MARKUP_NOTIFY_BATCH_TYPE = "MNBT";
        /// <summary>CCommands.KEY_MARKUP_RES_COUNT</summary>
        public const string KEY_MARKUP_RES_COUNT = "MRC";
        /// <summary>CCommand.MarkupNotifyBatchTypes</summary>
        public enum MarkupNotifyBatchTypeEnum
        {
            /// <summary>CCommands.MarkupNotifyBatchTypes.Begin</summary>
            Begin = 0,
            /// <summary>CCommands.MarkupNotifyBatchTypes.End</summary>
            End = 1
        }
        /// <summary>CCommands.KEY_MARKUP_SORT_KEY</summary>
        public const string KEY_MARKUP_SORT_KEY = "MSK";
		/// <summary>CCommands.KEY_MARKUP_LIST</summary>
		public const string KEY_MARKUP_LIST = "ML";
        /// <summary>CCommands.KEY_POPUP</summary>
        public const string KEY_POPUP = "POP";
		/// <summary>CCommands.KEY_ICON_TYPE</summary>
		public const string KEY_ICON_TYPE = "IT";
        /// <summary>CCommands.KEY_MARKUP_ORDER_CACHE</summary>
        public const string KEY_MARKUP_ORDER_CACHE = "MOC";
        /// <summary>CCommands.KEY_CRC</summary>
        public const string KEY_CRC = "CRC";
        /// <summary>CCommands.KEY_MODIFIED</summary>
        public const string KEY_MODIFIED = "MOD";
#endregion

#region  heartbeat keys 
		/// <summary>CCommands.KEY_PARAM</summary>
		public const string KEY_PARAM = "K";
		/// <summary>CCommands.KEY_TS</summary>
		public const string KEY_TIME_STAMP = "TS";
		/// <summary>CCommands.KEY_UDP_KEY</summary>
		public const string KEY_UDP_KEY = "UK";
#endregion

#endregion

		#region DictionaryUtilities

		/// <summary>
		/// Reports whether a reply dictionary carries an error. A null dictionary counts as an
		/// error, and so does any dictionary that contains KEY_ERROR_CODE. Otherwise it returns
		/// false with code 0 and a null message.
		/// </summary>
		public static bool IsError( Dictionary<string, string> pData, out int pErrorCode, out string pErrorMessage )
		{
			// Both out values start at their no-error defaults, so callers get 0 and null whenever
			// false is returned.
			pErrorCode = 0;
			pErrorMessage = null;

			// A null dictionary is treated as no reply at all. It is reported with the fixed code
			// 99997 and the resource offline message, so the method never throws on it.
			if ( pData == null )
			{
				pErrorCode = 99997;
				pErrorMessage = Properties.Resources.OfflineErrorMessage;
				return true;
			}

			string errorCode = null;
            // Only the presence of the code key decides the outcome. A message under KEY_ERROR
            // without a code is not treated as an error.
            if ( pData.TryGetValue( CCommands.KEY_ERROR_CODE, out errorCode ) )
			{
				// Int32.Parse throws FormatException or OverflowException when the code text is
				// not a 32-bit integer. The exception reaches the caller instead of a return
				// value.
				pErrorCode = Int32.Parse( errorCode );

                // The message is optional. When KEY_ERROR is absent, TryGetValue leaves
                // pErrorMessage null and the result is still true.
                pData.TryGetValue( CCommands.KEY_ERROR, out pErrorMessage );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Reads a date written by SetDate, where the stored text is a tick count. A missing key,
		/// or text that does not parse as Int64, yields DateTime.MinValue instead of an exception.
		/// </summary>
		public static DateTime GetDate( Dictionary<string, string> pData, string pKey )
		{
			string strVal;
			long ticks;
			if ( pData.TryGetValue( pKey, out strVal ) && Int64.TryParse( strVal, out ticks ) )
			{
				// The result is always marked Utc, whatever Kind the written value had, because
				// only ticks are stored. The DateTime constructor still throws
				// ArgumentOutOfRangeException for tick counts below zero or above
				// DateTime.MaxValue.Ticks.
				return new DateTime( ticks, DateTimeKind.Utc );
			}
			else
			{
				// DateTime.MinValue acts as the "no date" result, so callers compare against it to
				// detect a missing or unreadable value.
				return DateTime.MinValue;				
			}
		}

		/// <summary>
		/// Stores the date as its Ticks text only, dropping Kind. A local time written here comes
		/// back from GetDate with the same ticks but labelled Utc, so a value that must mean UTC
		/// has to be converted before it is written.
		/// </summary>
		public static void SetDate( Dictionary<string, string> pData, string pKey, DateTime pDate )
		{
			pData[pKey] = pDate.Ticks.ToString();
		}

		/// <summary>
		/// Returns pDefaultValue only when the key is absent. Present text must be accepted by
		/// Boolean.Parse, such as "True" or "false" in any case with surrounding spaces, or a
		/// FormatException is thrown.
		/// </summary>
		public static bool GetBool( Dictionary<string, string> pData, string pKey, bool pDefaultValue )
		{
			string strVal;
			if ( pData.TryGetValue( pKey, out strVal ) )
			{
				return Boolean.Parse( strVal );
			}
			return pDefaultValue;
		}
		/// <summary>
		/// Bool form of the TryGet overloads. True means the key was present and parsed, and false
		/// leaves pBool false. Unlike Boolean.TryParse, it throws on unparsable text instead of
		/// returning false.
		/// </summary>
		public static bool TryGet( Dictionary<string, string> pData, string pKey, out bool pBool )
		{
			pBool = false;
			string strVal;
			if ( pData.TryGetValue( pKey, out strVal ) )
			{
				pBool = Boolean.Parse( strVal );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns pDefaultValue only when the key is absent. Present text is parsed with
		/// Int32.Parse under the current culture, so non-numeric or out-of-range text throws.
		/// GetArray, GetArrayInt and both dictionary readers use this call to read their stored
		/// counts.
		/// </summary>
		public static int GetInt( Dictionary<string, string> pData, string pKey, int pDefaultValue )
		{
			string strVal;
			if ( pData.TryGetValue( pKey, out strVal ) )
			{
				return Int32.Parse( strVal );
			}
			return pDefaultValue;
		}

        /// <summary>
        /// Separates a missing key, returned as null, from any stored integer including 0, which
        /// GetInt with a default cannot do. Present text that does not parse still throws.
        /// </summary>
        public static int? GetOptionalInt(Dictionary<string, string> pData, string pKey)
        {
            string strVal;
            if (pData.TryGetValue(pKey, out strVal))
            {
                return Int32.Parse(strVal);
            }
            return null;
        }

        /// <summary>
        /// Parses with TSAnnotation.NFI rather than the current culture, using Double.Parse's
        /// default styles of float plus thousands separators. A value reads back as written only
        /// when it was formatted with that same provider, as the Dictionary&lt;int, double&gt;
        /// overload of SetDictionary does.
        /// </summary>
        public static double GetDouble( Dictionary<string, string> pData, string pKey, double pDefaultValue )
		{
			string strVal;
			if ( pData.TryGetValue( pKey, out strVal ) )
			{
				return Double.Parse( strVal, TSAnnotation.NFI );
			}
			return pDefaultValue;
		}

		/// <summary>
		/// Int form of TryGet. False with pInt 0 means the key was missing; present but unparsable
		/// text throws rather than returning false.
		/// </summary>
		public static bool TryGet( Dictionary<string, string> pData, string pKey, out int pInt )
		{
			pInt = 0;
			string strVal;
			if ( pData.TryGetValue( pKey, out strVal ) )
			{
				pInt = Int32.Parse( strVal );
				return true;
			}
			return false;
		}

		/// <summary>
		/// Returns the stored text, which may itself be null if null was stored under the key.
		/// pDefaultValue is used only when the key is absent.
		/// </summary>
		public static string GetString( Dictionary<string, string> pData, string pKey, string pDefaultValue )
		{
			string stringval;
			if ( pData.TryGetValue( pKey, out stringval ) )
			{
				return stringval;
			}
			return pDefaultValue;
		}

		/// <summary>
		/// Lets string reads share the TryGet overload set. On a missing key pString is null and
		/// the result is false.
		/// </summary>
		public static bool TryGet( Dictionary<string, string> pData, string pKey, out string pString )
		{
			return pData.TryGetValue( pKey, out pString );
		}


		/// <summary>
		/// Reads an array written by SetArray: the base key holds the item count and each item sits
		/// under base_i. For pKey "ML" holding "3" plus ML_0, ML_1 and ML_2, pData.Count is 4, so
		/// arSize is min(3, 4) = 3 and the three strings come back in index order.
		/// </summary>
		public static string[] GetArray( Dictionary<string, string> pData, string pKey )
		{
			string[] rtnArray = null;

			// The count is capped at pData.Count because the dictionary cannot hold more items
			// than entries, so a large or wrong count cannot allocate a huge array. A missing
			// count defaults to 0.
			int arSize = Math.Min( CCommands.GetInt( pData, pKey, 0 ), pData.Count );
			// A missing, zero or negative count returns null, not an empty array. An empty array
			// written by SetArray therefore reads back as null, and callers have to handle null.
			if ( arSize > 0 )
			{
				rtnArray = new string[arSize];
				for ( int i = 0; i < arSize; i++ )
				{
					// An absent item key leaves a null entry at that index rather than shortening
					// the array.
					rtnArray[i] = CCommands.GetString( pData, pKey + "_" + i.ToString(), null );
				}
			}
			return rtnArray;
		}

		/// <summary>
		/// Same layout and count capping as GetArray, but each item is parsed as Int32. An absent
		/// item becomes -1, while an item that is present but not numeric throws.
		/// </summary>
		public static int[] GetArrayInt( Dictionary<string, string> pData, string pKey )
		{
			int[] rtnArray = null;

			int arSize = Math.Min( CCommands.GetInt( pData, pKey, 0 ), pData.Count );
			if ( arSize > 0 )
			{
				rtnArray = new int[arSize];
				for ( int i = 0; i < arSize; i++ )
				{
					rtnArray[i] = CCommands.GetInt( pData, pKey + "_" + i.ToString(), -1 );
				}
			}
			return rtnArray;
		}


		/// <summary>
		/// Writes the count under pKey and each item under pKey_i, overwriting any entries with
		/// those keys. A null array writes nothing, so the reader finds no count and returns null.
		/// Items left from an earlier, longer array under the same key stay in pData, but readers
		/// stop at the new count.
		/// </summary>
		public static void SetArray( Dictionary<string, string> pData, string pKey, string[] pArray )
		{
			if ( pArray != null )
			{
				pData[pKey] = pArray.Length.ToString();
				for ( int i = 0; i < pArray.Length; i++ )
				{
					pData[pKey + "_" + i.ToString()] = pArray[i];
				}
			}
		}


		public static void SetArray( Dictionary<string, string> pData, string pKey, int[] pArray )
		{
			if ( pArray != null )
			{
				pData[pKey] = pArray.Length.ToString();
				for ( int i = 0; i < pArray.Length; i++ )
				{
					// Items are written with current-culture ToString, matching the
					// current-culture Int32.Parse that GetInt applies in GetArrayInt.
					pData[pKey + "_" + i.ToString()] = pArray[i].ToString();
				}
			}
		}


		/// <summary>
		/// Rebuilds a string dictionary written by SetDictionary, reading pairs from pKey_i_K and
		/// pKey_i_V for i from 0 up to count - 1. For pKey "P" holding "2" with four pair entries,
		/// pData.Count is 5 and 5 / 2 is 2, so both pairs are read.
		/// </summary>
		public static Dictionary<string, string> GetDictionary( Dictionary<string, string> pData, string pKey )
		{
			// Each pair takes two entries, so the count is capped at half of pData.Count (integer
			// division). This bounds the loop and the capacity against a wrong count.
			int count = Math.Min( CCommands.GetInt( pData, pKey, 0 ), pData.Count / 2 );
			// Math.Max keeps the capacity at zero or more, because a negative count from the data
			// would make the Dictionary constructor throw ArgumentOutOfRangeException. With a
			// count of 0 or less, an empty dictionary is returned, never null.
			Dictionary<string, string> dict = new Dictionary<string, string>( Math.Max( count, 0 ) );

			if ( count > 0 )
			{
				for ( int i = 0; i < count; i++ )
				{
					string key = CCommands.GetString( pData, pKey + "_" + i.ToString() + "_K", null );
					string val = CCommands.GetString( pData, pKey + "_" + i.ToString() + "_V", null );

					// Indexer assignment means a repeated key keeps the value from the highest
					// index instead of throwing. A missing _K entry gives a null key, which
					// Dictionary rejects with ArgumentNullException.
					dict[key] = val;
				}
			}
			return dict;
		}

		/// <summary>
		/// Int-to-double form of GetDictionary, with the same layout and caps. A pair is skipped
		/// when its key does not parse as Int32 or its value does not parse under TSAnnotation.NFI.
		/// The result can therefore hold fewer than count entries, and bad pair text never throws
		/// here.
		/// </summary>
		public static Dictionary<int, double> GetDictionaryIntDouble( Dictionary<string, string> pData, string pKey )
		{
			int count = Math.Min( CCommands.GetInt( pData, pKey, 0 ), pData.Count / 2 );
			Dictionary<int, double> dict = new Dictionary<int, double>( Math.Max( count, 0 ) );

			if ( count > 0 )
			{
				for ( int i = 0; i < count; i++ )
				{
					string key = CCommands.GetString( pData, pKey + "_" + i.ToString() + "_K", null );
					string val = CCommands.GetString( pData, pKey + "_" + i.ToString() + "_V", null );

					int intKey;
					double doubleVal;
					// NumberStyles.Number with AllowExponent accepts a sign, thousands separators,
					// a decimal point and an exponent such as 1.5E+20. Default ToString output for
					// very large or very small doubles takes that exponent form.
					if ( Int32.TryParse( key, out intKey ) && Double.TryParse( val, System.Globalization.NumberStyles.Number | System.Globalization.NumberStyles.AllowExponent, TSAnnotation.NFI, out doubleVal ) )
					{
						dict[intKey] = doubleVal;
					}
				}
			}
			return dict;
		}


		/// <summary>
		/// Writes the pair count under pKey, then each pair under pKey_i_K and pKey_i_V, numbered
		/// in the order pDict enumerates its keys. A null dictionary writes nothing, and
		/// GetDictionary then returns an empty dictionary.
		/// </summary>
		public static void SetDictionary( Dictionary<string, string> pData, string pKey, Dictionary<string, string> pDict )
		{
			if ( pDict != null )
			{
				pData[pKey] = pDict.Count.ToString();
				
				int i = 0;
				// pData and pDict must be different objects. Writing into the dictionary being
				// enumerated would change it mid-loop and throw InvalidOperationException.
				foreach ( string key in pDict.Keys )
				{
					pData[pKey + "_" + i.ToString() + "_K"] = key;
					pData[pKey + "_" + i.ToString() + "_V"] = pDict[key];
					i++;
				}
			}
		}

		/// <summary>
		/// Int-to-double form of SetDictionary. Keys are written with current-culture ToString and
		/// values with TSAnnotation.NFI, the same providers GetDictionaryIntDouble uses in
		/// Int32.TryParse and Double.TryParse.
		/// </summary>
		public static void SetDictionary( Dictionary<string, string> pData, string pKey, Dictionary<int, double> pDict )
		{
			if ( pDict != null )
			{
				pData[pKey] = pDict.Count.ToString();

				int i = 0;
				foreach ( int key in pDict.Keys )
				{
					pData[pKey + "_" + i.ToString() + "_K"] = key.ToString();
					// Formatting values with the provider the reader parses with keeps decimal
					// separators the same on both sides. For example, 2.5 written as "2.5" under
					// NFI parses back to 2.5.
					pData[pKey + "_" + i.ToString() + "_V"] = pDict[key].ToString( TSAnnotation.NFI );
					i++;
				}
			}
		}

		#endregion 
	}



}
