/*
 * Defines short string codes that name protocol commands and the keys of the flat string-to-string
 * dictionaries those commands carry, plus helpers that read and write typed values in such a
 * dictionary. Every value is stored as text: numbers and booleans are parsed on read, and dates
 * are kept as tick counts. Arrays and nested dictionaries are flattened into a count entry under a
 * base key, followed by indexed entries whose keys are built from that base key. Readers trust the
 * count entry, so a Set call and its matching Get call must use the same base key. IsError checks
 * a received dictionary for the error-code key.
 */
using System;
using Mirilix.Core.SharedUtilities;
using System.Collections.Generic;
using System.Globalization;

namespace Mirilix.Core.Utilities.Collaboration
{
    /// <summary>
    /// All fields are compile-time constants. A const string is copied into every assembly that
    /// references it at build time, so changing a value here reaches other assemblies only after
    /// they are rebuilt.
    /// </summary>
    public static class CCommands
    {
        #region Commands
        public const string CMD_EXIT = "Q";
        public const string CMD_HEARTBEAT = "HB";
        public const string CMD_HEARTBEAT_SET = "HBS";
        public const string CMD_TIMEOUT_SET = "TOS";

        public const string CMD_UDP_INITIALIZE = "UDP";
        public const string CMD_UDP_INITIALIZE_RESPONSE = "UDPR";
        public const string CMD_UDP_KEEPALIVE = "UKA";

        public const string CMD_TEST = "T";
        public const string CMD_TEST_RESPONSE = "TR";

        public const string CMD_CREATE_ACCOUNT = "CA";
        public const string CMD_CREATE_ACCOUNT_RESPONSE = "CAR";

        public const string CMD_UPDATE_ACCOUNT = "UA";
        public const string CMD_UPDATE_ACCOUNT_RESPONSE = "UAR";

        public const string CMD_CHANGE_PASSWORD = "CP";
        public const string CMD_CHANGE_PASSWORD_RESPONSE = "CPR";

        public const string CMD_LOGIN = "L";
        public const string CMD_LOGIN_RESPONSE = "LR";

        public const string CMD_LOGIN_FROM_SERVER = "LFS";
        public const string CMD_LOGIN_FROM_SERVER_RESPONSE = "LFSR";

        public const string CMD_LOGOUT = "LO";

        public const string CMD_LOGOUT_SYNC = "LOSYNC";
        public const string CMD_LOGOUT_SYNC_RESPONSE = "LOSYNCR";

        public const string CMD_LOGOUT_FROM_SERVER = "LOFS";

        public const string CMD_CREATE_SESSION = "CM";
        public const string CMD_CREATE_SESSION_RESPONSE = "CMR";

        public const string CMD_JOIN_SESSION = "JM";
        public const string CMD_JOIN_SESSION_RESPONSE = "JMR";

        public const string CMD_EXIT_SESSION = "EM";

        public const string CMD_EXIT_SESSION_SYNC = "EMSYNC";
        public const string CMD_EXIT_SESSION_SYNC_RESPONSE = "EMSYNCR";

        public const string CMD_GET_SESSION_NAME = "GMN";
        public const string CMD_GET_SESSION_NAME_RESPONSE = "GMNR";

        public const string CMD_UPDATE_SESSION = "UM";
        public const string CMD_UPDATE_SESSION_RESPONSE = "UMR";

        public const string CMD_FINISH_SESSION = "FM";
        public const string CMD_FINISH_SESSION_RESPONSE = "FMR";

        public const string CMD_CHAT = "C";

        public const string CMD_REFRESH_DOCUMENTS = "RD";
        public const string CMD_REFRESH_POSITION = "RP";

        public const string CMD_SET_FOLLOWEE = "SF";
        public const string CMD_SET_FOLLOWEE_RESPONSE = "SFR";

        public const string CMD_FOLLOW_ME = "SFM";

        public const string CMD_INVITE = "I";
        public const string CMD_INVITE_RESPONSE = "IR";

        public const string CMD_LOST_PASSWORD = "LP";
        public const string CMD_LOST_PASSWORD_RESPONSE = "LPR";

        public const string CMD_UPDATE_ATTENDEE_ACCESS = "UAA";
        public const string CMD_UPDATE_ATTENDEE_ACCESS_RESPONSE = "UAAR";

        public const string CMD_SET_ATTENDEE_STATUS_MESSAGE = "SAS";
        public const string CMD_SET_ATTENDEE_STATUS_MESSAGE_RESPONSE = "SASR";

        public const string CMD_BROADCAST_MESSAGE = "BM";

        /// <summary>
        /// Holds the same string as KEY_ERROR_CODE. Likewise, CMD_CREATE_SESSION equals
        /// KEY_CHAT_MESSAGE and CMD_EXIT_SESSION equals KEY_EMAIL, so the string alone does not
        /// tell a command from a key.
        /// </summary>
        public const string CMD_EVENT_CHAT = "EC";
        public const string CMD_EVENT_ATTENDEE_UPDATE = "EAU";
        public const string CMD_EVENT_DOCUMENT_UPDATE = "EDU";
        public const string CMD_EVENT_SESSION_UPDATE = "EMU";
        public const string CMD_EVENT_ATTENDEE_PENDING = "EAP";
        public const string CMD_EVENT_ATTENDEE_ACCESS_CHANGED = "EAAC";
        public const string CMD_EVENT_ATTENDEE_POSITION_UPDATE = "EAPU";
        public const string CMD_EVENT_FOLLOWEE_UPDATE = "EFU";
        public const string CMD_EVENT_FOLLOW_REQUEST = "EFQ";
        public const string CMD_EVENT_ATTENDEE_BOOT = "EAB";
        public const string CMD_EVENT_MARKUP_NOTIFY = "EMA";
        public const string CMD_EVENT_MARKUP_NOTIFY_BATCH = "EMNB";
        public const string CMD_EVENT_MARKUP_ORDER_UPDATE_NOTIFY = "EMOUN";
        public const string CMD_EVENT_POPUP_UPDATE_NOTIFY = "EPUN";
        public const string CMD_EVENT_SERVER_SHUTDOWN = "ESS";
        public const string CMD_EVENT_BROADCAST_MESSAGE = "EBM";
        public const string CMD_EVENT_SEQUENCES_NOTIFY = "ESN";
        public const string CMD_EVENT_3D_VIEW_NOTIFY = "E3DVN";
        public const string CMD_EVENT_VIEW_3D_UPDATE_2D = "EV3DU2D";

        #endregion

        #region Commands - Special (used to tell Studio Prime about the Markup *Sender*)
        public const string CMD_INITIALIZE_SERVER = "IS"; // Tells Studio Prime that the Notify Markup packet came from the server
        public const string CMD_NOTIFY_MARKUP = "NM";
        public const string CMD_NOTIFY_MARKUP_BATCH = "NMB";
        public const string CMD_NOTIFY_MARKUP_ORDER_UPDATE = "NMOU";
        public const string CMD_NOTIFY_POPUP = "NP";
        public const string CMD_NOTIFY_SEQUENCES = "NS";
        public const string CMD_NOTIFY_3D_VIEW = "N3DV";
        public const string CMD_NOTIFY_VIEW_3D_UPDATE_2D = "NV3DU2D";
        #endregion

        #region Error Keys
        /// <summary>
        /// IsError treats the presence of KEY_ERROR_CODE as the error signal, and KEY_ERROR carries
        /// the optional message text.
        /// </summary>
        public const string KEY_ERROR = "E";
        public const string KEY_ERROR_CODE = "EC";
        #endregion

        #region User Keys
        public const string KEY_USER_ID = "UI";
        public const string KEY_USER_TOKEN = "UT";
        public const string KEY_USER_EMAIL = "UE";
        public const string KEY_USER_PASSWORD = "UP";
        public const string KEY_USER_PASSOWRD_OLD = "UPO";
        public const string KEY_USER_DEFAULT_NAME = "UserDefaultName";
        public const string KEY_USER_SHOW_EMAIL = "USE";
        public const string KEY_USER_IS_HOST = "UIH";
        public const string KEY_USER_LANUAGE = "UL";
        public const string KEY_USER_VERSION = "UV";
        public const string KEY_USER_AGENT = "UAGENT";
        #endregion

        #region Session Keys
        public const string KEY_SESSION_ID = "MID";
        public const string KEY_SESSION_NAME = "MN";
        public const string KEY_SESSION_RESTRICT_ATTENDEES = "MRA";
        public const string KEY_SESSION_PERMISSIONS = "MP";
        public const string KEY_SESSION_HOST_NAME = "MHN";
        public const string KEY_SESSION_EMAIL_NOTIFICATIONS = "MEN";
        public const string KEY_SESSION_VERSION = "MVER";
        public const string KEY_SESSION_CONTENT_HOST = "MLOC";
        #endregion

        #region Attendee Keys
        public const string KEY_ATTENDEE_NAME = "AN";
        public const string KEY_ATTENDEE_ACCESS = "AA";
        public const string KEY_ATTENDEE_BOOT_TYPE = "ABT";
        /// <summary>
        /// Members take implicit values from 0 in declaration order (Finalize is 0, DuplicateLogin
        /// is 1), so inserting or reordering members changes the number of every member after the
        /// change.
        /// </summary>
        public enum AttendeeBootTypeEnum
        {
          Finalize,
          DuplicateLogin
        }
        public const string KEY_EMAIL_LIST = "EML";
        #endregion

        #region Chat Keys
        public const string KEY_EMAIL = "EM";
        public const string KEY_MESSAGE = "M";
        public const string KEY_ATTENDEE_STATUS_MESSAGE = "AS";
        public const string KEY_CHAT_MESSAGE = "CM";
        public const string KEY_CHAT_TYPE = "CT";

        public const string KEY_CHAT_ID = "CID";

        /// <summary>
        /// Implicit values run from Chat = 0 to Public = 6; the trailing comma after Public is
        /// allowed and adds no member.
        /// </summary>
        public enum ChatTypeEnum
        {
            Chat,
            Markup,
            Document,
            Attendee,
            Alert,
            System,
            Public,
        }
        #endregion

        #region Content Keys
        public const string KEY_DOCUMENT_ID = "DID";
        public const string KEY_PAGE_POSITION = "PP";
        public const string KEY_3D_POSITION = "DP";
        public const string KEY_PAGE_NUMBER = "PN"; // Page number attendees are on
        public const string KEY_CURSOR_POSITION = "CURP";
        public const string KEY_ANNOTATION_ID = "AID";
        public const string KEY_VIEW_ID = "3DVID";
        public const string KEY_XREF_ID = "XREFID";
        public const string KEY_SHOW_2D_MARKUP_MODE = "S2DMM";
        #endregion

        #region 3D Keys
        public const string KEY_SIZE = "SIZE";

        #endregion

        #region Collaboration Keys
        public const string KEY_FOLLOWEE_ID = "FID";
        public const string KEY_SERVER_TOKEN = "ST";
        #endregion

          #region Markup Keys
        public const string KEY_MARKUP_NOTIFY_TYPE = "MNT";
        public const string KEY_MARKUP_ID = "MKID";
        public const string KEY_MARKUP_SIZE = "MS";
        public const string KEY_MARKUP_TYPE = "MT";
        public const string KEY_MARKUP_NOTIFY_BATCH_TYPE = "MNBT";
        public const string KEY_MARKUP_RES_COUNT = "MRC";
        public const string KEY_MARKUP_SORT_KEY = "MSK";
        public const string KEY_MARKUP_LIST = "ML";
        public const string KEY_POPUP = "POP";
        public const string KEY_ICON_TYPE = "IT";
        public const string KEY_MARKUP_ORDER_CACHE = "MOC";
        public const string KEY_CRC = "CRC";
        public const string KEY_MODIFIED = "MOD";

        /// <summary>
        /// Implicit values run from Add = 0 to PlaceHolder = 7; new members appended at the end
        /// leave the existing numbers unchanged.
        /// </summary>
        public enum MarkupNotifyTypeEnum
        {
            Add,
            Update,
            Delete,
            ParentUpdate,
            ZorderUpdate,
            Correction,
            ResourceUpdated,
            PlaceHolder
        }

        /// <summary>
        /// Begin is 0 and End is 1.
        /// </summary>
        public enum MarkupNotifyBatchTypeEnum
        {
            Begin,
            End
        }

        #endregion

        #region Parameters
        public const string KEY_PARAM = "K";
        public const string KEY_TIME_STAMP = "TS";
        public const string KEY_UDP_KEY = "UK";
        #endregion

        #region Server Handler Names
        /// <summary>
        /// Most names in this region and the next are aliases of the command and key constants
        /// above, so they always carry the same string, and changing a KEY_ or CMD_ value also
        /// changes each alias. Several aliases share one string; for example, CN_GENERIC_INT and
        /// CN_ACCESS are both KEY_ATTENDEE_ACCESS.
        /// </summary>
        public const string CN_SERVER = "server";
        public const string CN_ECHO = "echo";
        public const string CN_TEST = CMD_TEST_RESPONSE;
        public const string CN_TEST_SIGNALR = "TSR";
        public const string CN_DISCONNECT = "disconnect";
        public const string CN_TERMINATE_SIGNALR_CONNECTION = "terminate signalr connection";
        public const string CN_UPDATE_ACCOUNT = CMD_UPDATE_ACCOUNT_RESPONSE;
        public const string CN_UPDATE_ATTENDEE_ACCESS = CMD_UPDATE_ATTENDEE_ACCESS_RESPONSE;
        public const string CN_SET_FOLLOWEE = CMD_SET_FOLLOWEE_RESPONSE;
        public const string CN_FOLLOWEE = CMD_EVENT_FOLLOWEE_UPDATE;
        public const string CN_ATTENDEE_RESTRICTED = CMD_EVENT_ATTENDEE_ACCESS_CHANGED;
        public const string CN_SESSION_USERS_UPDATE = CMD_EVENT_ATTENDEE_UPDATE;
        public const string CN_RESULT = KEY_ERROR_CODE;
        public const string CN_ERROR_MSG = KEY_ERROR;
        public const string CN_ID = KEY_FOLLOWEE_ID;
        public const string CN_USER_ID = KEY_USER_ID;
        public const string CN_SESSION_USER_ID = "session user id";
        public const string CN_USERNAME = "username";
        public const string CN_SESSION_USERNAME = KEY_USER_DEFAULT_NAME;
        public const string CN_SHOW_EMAIL = KEY_USER_SHOW_EMAIL;
        public const string CN_EMAIL = KEY_EMAIL;
        public const string CN_GENERIC_INT = KEY_ATTENDEE_ACCESS;
        public const string CN_ATTENDEE = "attendee";
        public const string CN_ACCESS = KEY_ATTENDEE_ACCESS;
        public const string CN_PUBLIC_ID = KEY_SESSION_ID;
        public const string CN_UPDATE_SESSION = CMD_UPDATE_SESSION_RESPONSE;
        public const string CN_SESSION_UPDATE = CMD_EVENT_SESSION_UPDATE;
        public const string CN_RESTRICT_ATTENDEES = KEY_SESSION_RESTRICT_ATTENDEES;
        public const string CN_SESSION_RESTRICT_ATTENDEES = KEY_SESSION_RESTRICT_ATTENDEES;
        public const string CN_SESSION_NAME = KEY_SESSION_NAME;
        public const string CN_SESSION_PERMISSIONS = KEY_SESSION_PERMISSIONS;
        public const string CN_EMAIL_NOTIFICATIONS = KEY_SESSION_EMAIL_NOTIFICATIONS;
        public const string CN_SESSION_EMAIL_NOTIFICATIONS = KEY_SESSION_EMAIL_NOTIFICATIONS;
        public const string CN_SESSION_LEADER_FLAG = "CN_SESSION_LEADER_FLAG";
        public const string CS_SESSION_LEADER_FLAG_TECH = "CS_SESSION_LEADER_FLAG_TECH";
        #endregion

        #region Server Notify Keys
        /// <summary>
        /// STR_ID is KEY_VIEW_ID and STR_STATE is KEY_POPUP, so their strings are the view and
        /// popup keys.
        /// </summary>
        public const string STR_EMAIL = KEY_USER_EMAIL;
        public const string STR_REFERER = KEY_USER_AGENT;
        public const string STR_ERROR_CODE = KEY_ERROR_CODE;
        public const string STR_ERROR_MSG = KEY_ERROR;
        public const string STR_LOGOUT = "logout";
        public const string STR_LOST_PASSWORD = "lost password";
        public const string STR_USER_ID = KEY_USER_ID;
        public const string STR_FILE_ID = KEY_DOCUMENT_ID;
        public const string STR_REVISION = "REV";
        public const string STR_OID = KEY_MARKUP_ID;
        public const string STR_ID = KEY_VIEW_ID;
        public const string STR_X = "X";
        public const string STR_Y = "Y";
        public const string STR_Z = "Z";
        public const string STR_Q0 = "Q0";
        public const string STR_Q1 = "Q1";
        public const string STR_STATE = KEY_POPUP;
        public const string STR_LOCK_STATE = "lock state";
        public const string STR_NAME = "NAME";
        public const string STR_RECEIPT = "RCPT";
        public const string STR_SUBTYPE = "SUBT";
        public const string STR_ASSIGNEDTO = "ASGN";
        public const string STR_VERSION_TS = "VTS";
        public const string STR_NOTIFY_CHANGE_TYPE = KEY_MARKUP_TYPE;
        public const string STR_NOTIFY_MARKUP_OPERATION = KEY_MARKUP_NOTIFY_TYPE;
        public const string STR_OCLS = KEY_MARKUP_ORDER_CACHE;
        public const string STR_NOTIFY_MARKUP = CMD_NOTIFY_MARKUP;
        public const string STR_NOTIFY_MARKUP_BATCH = CMD_NOTIFY_MARKUP_BATCH;
        public const string STR_NOTIFY_MARKUP_ORDER_UPDATE = CMD_NOTIFY_MARKUP_ORDER_UPDATE;
        public const string STR_NOTIFY_POPUP_STATE = CMD_NOTIFY_POPUP;
        public const string STR_NOTIFY_3D_VIEW = CMD_NOTIFY_3D_VIEW;
        #endregion

        /// <summary>
        /// Returns true when the dictionary is null or holds KEY_ERROR_CODE, filling pErrorCode and
        /// pErrorMessage; otherwise it returns false with code 0 and a null message. A present code
        /// counts as an error whatever its number, so KEY_ERROR_CODE = "0" still returns true with
        /// pErrorCode 0.
        /// </summary>
        public static bool IsError(Dictionary<string, string> pData, out int pErrorCode, out string pErrorMessage)
        {
          pErrorCode    = 0;
          pErrorMessage = null;

          // A null dictionary is reported as an error with the fixed code 99997 and a resource
          // message, instead of reaching the lookups below.
          if (pData == null)
          {
            pErrorCode    = 99997;
            pErrorMessage = Mirilix.Core.Utilities.Properties.Resources.ErrorNullDictionary;
            return true;
          }

          string lErrorCode;
          if (pData.TryGetValue(CCommands.KEY_ERROR_CODE, out lErrorCode))
          {
            // int.Parse uses the current culture and throws FormatException or OverflowException
            // if the code text is not a 32-bit integer, so a malformed code escapes as an
            // exception rather than a false return.
            pErrorCode = int.Parse(lErrorCode);
            // The lookup result is ignored: when KEY_ERROR is absent, pErrorMessage is set to null
            // and the method still returns true.
            pData.TryGetValue(CCommands.KEY_ERROR, out pErrorMessage);
            return true;
          }

          return false;
        }

        /// <summary>
        /// Reads a value written by SetDate: the text is parsed as a tick count and wrapped as a
        /// UTC DateTime, so "0" gives the DateTime.MinValue instant with Kind Utc.
        /// </summary>
        public static DateTime GetDate(Dictionary<string, string> pData, string pKey)
        {
          string lValue;
          long lTicks;

          // A missing key and text that does not parse as a long both fall through to
          // DateTime.MinValue with Kind Unspecified, so the return value does not show which case
          // occurred.
          if (pData.TryGetValue(pKey, out lValue) && long.TryParse(lValue, out lTicks))
            return new DateTime(lTicks, DateTimeKind.Utc);

          return DateTime.MinValue;
        }

        /// <summary>
        /// Stores only the tick count and drops the Kind. GetDate always reads it back as Utc, so a
        /// local time returns with the same ticks and is marked Utc.
        /// </summary>
        public static void SetDate(Dictionary<string, string> pData, string pKey, DateTime pDate)
        {
          pData[pKey] = pDate.Ticks.ToString();
        }

        /// <summary>
        /// bool.Parse accepts "True" or "False" in any letter case, with surrounding white space,
        /// and throws FormatException for anything else, such as "1". The default is used only when
        /// the key is absent.
        /// </summary>
        public static bool GetBool(Dictionary<string, string> pData, string pKey, bool pDefaultValue)
        {
          string lValue;
          if (pData.TryGetValue(pKey, out lValue))
            return bool.Parse(lValue);

          return pDefaultValue;
        }

        /// <summary>
        /// Returns true whenever the key exists, and the parse can still throw on unrecognized
        /// text. pBool is false when the key is absent.
        /// </summary>
        public static bool TryGet(Dictionary<string, string> pData, string pKey, out bool pBool)
        {
          pBool = false;

          string lValue;
          if (pData.TryGetValue(pKey, out lValue))
          {
            pBool = bool.Parse(lValue);
            return true;
          }

          return false;
        }

        /// <summary>
        /// Returns pDefaultValue only for a missing key. Text that is present must parse with
        /// int.Parse under the current culture, or an exception is thrown.
        /// </summary>
        public static int GetInt(Dictionary<string, string> pData, string pKey, int pDefaultValue)
        {
          string lValue;
          if (pData.TryGetValue(pKey, out lValue))
            return int.Parse(lValue);

          return pDefaultValue;
        }

        /// <summary>
        /// Distinguishes a missing key (null) from any present integer, including 0, which GetInt
        /// with a 0 default cannot do.
        /// </summary>
        public static int? GetOptionalInt(Dictionary<string, string> pData, string pKey)
        {
          string lValue;
          if (pData.TryGetValue(pKey, out lValue))
            return int.Parse(lValue);

          return null;
        }

        /// <summary>
        /// Parses with NumberUtil.NFI, the same provider SetDictionary uses for doubles, so reader
        /// and writer share one number format instead of the thread's culture. Unparsable text
        /// throws.
        /// </summary>
        public static double GetDouble(Dictionary<string, string> pData, string pKey, double pDefaultValue)
        {
          string lValue;
          if (pData.TryGetValue(pKey, out lValue))
            return double.Parse(lValue, NumberUtil.NFI);

          return pDefaultValue;
        }

        /// <summary>
        /// Same contract as the bool overload: true for any present key, 0 when the key is absent,
        /// and an exception when the text is not an integer.
        /// </summary>
        public static bool TryGet(Dictionary<string, string> pData, string pKey, out int pInt)
        {
          pInt = 0;

          string lValue;
          if (pData.TryGetValue(pKey, out lValue))
          {
            pInt = int.Parse(lValue);
            return true;
          }

          return false;
        }

        /// <summary>
        /// A key that is present with a null value returns null, not pDefaultValue.
        /// </summary>
        public static string GetString(Dictionary<string, string> pData, string pKey, string pDefaultValue = null)
        {
          string lValue;
          if (pData.TryGetValue(pKey, out lValue))
            return lValue;

          return pDefaultValue;
        }

        /// <summary>
        /// No parsing is done here, so the content cannot cause an exception; pString is null when
        /// the key is absent.
        /// </summary>
        public static bool TryGet(Dictionary<string, string> pData, string pKey, out string pString)
        {
          return pData.TryGetValue(pKey, out pString);
        }

        /// <summary>
        /// Reads an array written by SetArray. The base key holds the element count, and element i
        /// is stored under the base key plus "+" plus i. Returns null, not an empty array, when the
        /// count is missing, zero or negative.
        /// </summary>
        public static string[] GetArray(Dictionary<string, string> pData, string pKey)
        {
          string[] lArray = null;

          // The count is capped at the dictionary's entry count. A well-formed n-element array
          // occupies n + 1 entries, so the cap never trims it, but a count of 1000000 in a
          // five-entry dictionary allocates only five slots.
          int lCount = Math.Min(GetInt(pData, pKey, 0), pData.Count);

          if (lCount > 0)
          {
            lArray = new string[lCount];

            for (int i = 0; i < lCount; i++)
              lArray[i] = GetString(pData, pKey + "+" + i, null);
          }

          return lArray;
        }

        /// <summary>
        /// Same layout as GetArray, with elements parsed as integers. An absent element becomes -1
        /// rather than 0, and a present non-integer element throws.
        /// </summary>
        public static int[] GetArrayInt(Dictionary<string, string> pData, string pKey)
        {
          int[] lArray = null;

          int lCount = Math.Min(GetInt(pData, pKey, 0), pData.Count);

          if (lCount > 0)
          {
            lArray = new int[lCount];

            for (int i = 0; i < lCount; i++)
              lArray[i] = GetInt(pData, pKey + "+" + i, -1);
          }

          return lArray;
        }

        /// <summary>
        /// A null array writes nothing, so the base key keeps any previous count. An empty array
        /// writes a count of "0", which GetArray reads back as null.
        /// </summary>
        public static void SetArray(Dictionary<string, string> pData, string pKey, string[] pArray)
        {
          if (pArray == null)
            return;

          // Example: key "ML" with ["a","b"] writes ML = "2", ML+0 = "a" and ML+1 = "b". Writing a
          // shorter array under a reused key leaves the old higher-index entries in place; readers
          // skip them because they stop at the count.
          pData[pKey] = pArray.Length.ToString();

          for (int i = 0; i < pArray.Length; i++)
            pData[pKey + "+" + i] = pArray[i];
        }

        /// <summary>
        /// Same layout as the string overload, with each element written by int.ToString under the
        /// current culture, which GetInt parses back.
        /// </summary>
        public static void SetArray(Dictionary<string, string> pData, string pKey, int[] pArray)
        {
          if (pArray == null)
            return;

          pData[pKey] = pArray.Length.ToString();

          for (int i = 0; i < pArray.Length; i++)
            pData[pKey + "+" + i] = pArray[i].ToString();
        }

        /// <summary>
        /// Reads a dictionary written by SetDictionary. The base key holds the pair count, and pair
        /// i is stored under base + "+" + i + "K" for the key and + "V" for the value. Returns an
        /// empty dictionary, never null, when the count is missing or not positive.
        /// </summary>
        public static Dictionary<string, string> GetDictionary(Dictionary<string, string> pData, string pKey)
        {
          // As in GetArray, the count is capped by the outer dictionary's size. A valid n-pair
          // dictionary uses 2n + 1 entries, so the cap only limits oversized counts.
          int lDictCount = Math.Min(GetInt(pData, pKey, 0), pData.Count);
          Dictionary<string, string> lDict = new Dictionary<string, string>(lDictCount);

          if (lDictCount > 0)
          {
            for (int i = 0; i < lDictCount; i++)
            {
              string lKey = GetString(pData, pKey + "+" + i + "K", null);
              string lVal = GetString(pData, pKey + "+" + i + "V", null);
              // Assigning through the indexer means a repeated key keeps the last value; a missing
              // V entry is stored as null.
              lDict[lKey] = lVal;
            }
          }

          return lDict;
        }

        /// <summary>
        /// Same layout as GetDictionary, but a pair is kept only if its key parses as an int and
        /// its value parses as a double with NumberStyles.Any and NumberUtil.NFI. A pair that fails
        /// either parse is skipped silently, so the result can hold fewer pairs than the count.
        /// </summary>
        public static Dictionary<int, double> GetDictionaryIntDouble(Dictionary<string, string> pData, string pKey)
        {
          int lDictCount = Math.Min(GetInt(pData, pKey, 0), pData.Count);
          Dictionary<int, double> lDict = new Dictionary<int, double>(lDictCount);

          if (lDictCount > 0)
          {
            for (int i = 0; i < lDictCount; i++)
            {
              string lKey = GetString(pData, pKey + "+" + i + "K", null);
              string lVal = GetString(pData, pKey + "+" + i + "V", null);

              int lIntKey;
              double lDoubleVal;
              if (int.TryParse(lKey, out lIntKey) && double.TryParse(lVal, System.Globalization.NumberStyles.Any, NumberUtil.NFI, out lDoubleVal))
              {
                lDict[lIntKey] = lDoubleVal;
              }
            }
          }

          return lDict;
        }

        /// <summary>
        /// Pair numbers follow the dictionary's enumeration order and only match each K entry to
        /// its V entry. A null dictionary writes nothing.
        /// </summary>
        public static void SetDictionary(Dictionary<string, string> pData, string pKey, Dictionary<string, string> pDict)
        {
          if (pDict == null)
            return;

          pData[pKey] = pDict.Count.ToString();

          int i = 0;
          foreach (string lDictKey in pDict.Keys)
          {
            pData[pKey + "+" + i + "K"] = lDictKey;
            pData[pKey + "+" + i + "V"] = pDict[lDictKey];
            i++;
          }
        }

        /// <summary>
        /// Keys are written with int.ToString and values with NumberUtil.NFI, matching the parsing
        /// in GetDictionaryIntDouble. Example: {3: 0.5} under "SIZE" writes SIZE = "1", SIZE+0K =
        /// "3", and SIZE+0V holding 0.5 formatted with NumberUtil.NFI.
        /// </summary>
        public static void SetDictionary(Dictionary<string, string> pData, string pKey, Dictionary<int, double> pDict)
        {
          if (pDict == null)
            return;

          pData[pKey] = pDict.Count.ToString();

          int i = 0;
          foreach (int lDictKey in pDict.Keys)
          {
            pData[pKey + "+" + i + "K"] = lDictKey.ToString();
            pData[pKey + "+" + i + "V"] = pDict[lDictKey].ToString(NumberUtil.NFI);
            i++;
          }
        }
    }
}
