/*
 * Static helpers for the studio data layer. Random IDs and user tokens come from a cryptographic
 * generator through rejection sampling and are formatted into hyphen-separated digit groups; user
 * tokens are also checked against the Users table for uniqueness. Other helpers build three-day
 * email validation tokens, convert between strings, ASCII bytes and a flat Provision XML, and
 * report on, start or stop Windows services. The session and chat helpers work on a
 * StudioDbContext the caller passes in, and the helpers that change data call SaveChanges
 * themselves.
 */
using Mirilix.Core.PDF;
using Mirilix.Core.Utilities;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Data.EntityModel;
using Mirilix.Utilities;
using log4net;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.ServiceProcess;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Mirilix.Studio.Data
{
    public static partial class StudioUtilities
    {
        // A public ID ("123-456-789", as FormatToken writes it) with whatever was typed or pasted
        // around it; the three groups keep the ID alone.
        private static readonly Regex ajt = new Regex(@"^\D*(\d{3}-)(\d{3}-)(\d{3})\D*$", RegexOptions.Compiled);

        /// <summary>
        /// Generate a unique user token
        /// </summary>
        /// <param name="dbContext">The db context.</param>
        /// <returns>
        /// user token
        /// </returns>
        public static string GenerateUniqueUserToken(StudioDbContext dbContext)
        {
            // The search starts at a random value from GenerateUserTokenValue and moves up by one
            // until no row in Users holds the formatted token, so each collision costs one more
            // database query.
            long generatedToken = GenerateUserTokenValue();
            string userToken;
            do
            {
                // The postfix increment formats the current value before advancing it, so the
                // random value itself is the first candidate: if "543-854-2942" is taken,
                // 5438542943 gives "543-854-2943" next.
                userToken = FormatToken(generatedToken++);
            }
            while (dbContext.Users.FirstOrDefault(u => u.Token == userToken) != null);

            return userToken;
        }

        /// <summary>
        /// Generates the public ID. The uniqueness in this case won't be checked yet since the
        /// public ID has a billion possibilities.
        /// </summary>
        /// <returns></returns>
        public static int GeneratePublicID()
        {
            // The result is an int from 0 to 999999999 and may have fewer than nine digits; no
            // formatting is applied here.
            return NextRandomValue(1000000000);
        }

        /// <summary>
        /// Returns a uniformly distributed value in [0, maxValue) from a cryptographic random source.
        /// </summary>
        private static int NextRandomValue(int maxValue)
        {
            // maxValue must be positive, because a zero range makes the modulo below throw
            // DivideByZeroException.
            uint range = (uint)maxValue;
            // The limit is the largest multiple of range that fits in a uint. For range
            // 1000000000, uint.MaxValue % range is 294967295, so the limit is 4000000000 and raw
            // values from 4000000000 up are drawn again.
            uint limit = uint.MaxValue - (uint.MaxValue % range);
            byte[] buffer = new byte[4];
            using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
            {
                uint value;
                do
                {
                    rng.GetBytes(buffer);
                    value = BitConverter.ToUInt32(buffer, 0);
                }
                while (value >= limit);

                // Every accepted value lies below a multiple of range, so each result in [0,
                // range) is reached by the same number of raw values and none is favoured.
                return (int)(value % range);
            }
        }

        /// <summary>
        /// Formats an integer into our 4 batch token system.
        /// </summary>
        /// <param name="a">The integer.</param>
        /// <returns>String</returns>
        private static string FormatToken(Int32 a)
        {
            //a = 543854294 
            int v1 = (int)(a / Math.Pow(10, 6));
            // Math.Pow makes these double operations, and the int casts truncate them. For
            // 543854294, v1 is 543, v2 is 854294 / 1000 truncated to 854 and v3 is 294, giving
            // "543-854-294".
            int v2 = (int)(((a) % (Math.Pow(10, 6))) / 1000.0);
            int v3 = (int)((a) % (1000.0));

            return string.Format("{0:000}-{1:000}-{2:000}", v1, v2, v3);
        }

        /// <summary>
        /// Cleanses the public ID.  This is necessary to convert what the user has input into something we can use while still preserving their input.
        /// </summary>
        /// <param name="publicID">The public ID.</param>
        /// <returns></returns>
        public static string CleansePublicID(string publicID)
        {
            // Groups 1 and 2 keep their hyphens, so the replacement puts back "123-456-789" and
            // drops only the non-digits around it: " ID 123-456-789. " becomes "123-456-789".
            // Input that does not match is returned unchanged.
            return ajt.Replace(publicID, match => string.Format("{0}{1}{2}", match.Groups[1].Value, match.Groups[2].Value, match.Groups[3].Value));
        }

        /// <summary>
        /// Generates the user token value.
        /// </summary>
        /// <returns></returns>
        public static long GenerateUserTokenValue()
        {
            int iterations = 4;
            int complement = 1410065412; //Total amount of tokens
            long addedValues = 0; //Wasn't working with int

            // Each of the four draws lies in [0, int.MaxValue - 1], and their sum can pass
            // int.MaxValue, which is why it is held in a long.
            for (int i = 0; i < iterations; i++)
            {
                addedValues += NextRandomValue(int.MaxValue);
            }

            if (complement != 0)
            {
                // The last draw adds a value below complement, so the result is never negative.
                addedValues += NextRandomValue(complement);
            }

            return addedValues;
        }

        /// <summary>
        /// Formats an long into our 4 batch token system.
        /// </summary>
        /// <param name="a">The integer.</param>
        /// <returns>String</returns>
        private static string FormatToken(Int64 a)
        {
            //a = 5438542942 
            int v1 = (int)(a / Math.Pow(10, 7));
            // For 5438542942, v1 is 5438542942 / 10^7 truncated to 543, v2 is 8542942 / 10000
            // truncated to 854 and v3 is 2942.
            int v2 = (int)(((a) % (Math.Pow(10, 7))) / 10000.0);
            int v3 = (int)((a) % (10000.0));

            // The last group is padded to four digits and the first two to at least three, so v3 =
            // 42 prints as "0042".
            return string.Format("{0:000}-{1:000}-{2:0000}", v1, v2, v3);
        }

        public static string GenerateValidationKey(User user, EmailAction action)
        {
            // Expires is set in UTC, three days ahead, so whatever reads the token back has to
            // compare it with UTC time.
            var tokenInfo = new EmailTokenContent()
            {
                Action = action,
                Email = user.Email,
                UserID = user.UserID,
                Expires = DateTime.UtcNow + TimeSpan.FromDays(3)
            };

            var token = new Token<EmailTokenContent>(tokenInfo);
            // The string produced by Token.Serialize is the validation key itself; nothing is
            // stored here.
            return token.Serialize();
        }

        public static string GenerateChangeEmailValidationKey(User user, string newEmail)
        {
            // The token carries both the current email and the requested new one, so the change
            // can be matched to the account it was issued for.
            var tokenInfo = new EmailChangeTokenContent()
            {
                Email = user.Email,
                UserID = user.UserID,
                NewEmail = newEmail,
                Expires = DateTime.UtcNow + TimeSpan.FromDays(3)
            };

            var token = new Token<EmailChangeTokenContent>(tokenInfo);
            return token.Serialize();
        }

        public static string ByteArray2String(byte[] byteArray)
        {
            if (byteArray == null)
            {
                return null;
            }

            // ASCII covers only characters 0 to 127; bytes above 127 decode to '?'.
            ASCIIEncoding myEncode = new ASCIIEncoding();
            string strMessage = myEncode.GetString(byteArray);

            return strMessage;
        }

        public static byte[] String2ByteArray(string str)
        {
            // An empty string gives null rather than an empty array, so "" does not survive a
            // round trip through ByteArray2String.
            if (string.IsNullOrEmpty(str))
            {
                return null;
            }

            ASCIIEncoding myEncode = new ASCIIEncoding();
            byte[] byteArray = myEncode.GetBytes(str);

            return byteArray;
        }

        public static string Data2XML(Dictionary<string, string> data)
        {
            string xmlData = string.Empty;
            StringBuilder sbData = new StringBuilder();

            // Keys become element names as they stand, so each key must already be a valid XML
            // name; an empty dictionary yields "<Provision></Provision>".
            sbData.Append(@"<Provision>");
            foreach (string tag in data.Keys)
            {
                sbData.Append(@"<" + tag + ">");
                // Values go through WebUtil.BBUrlEncode, which XML2Data undoes with BBUrlDecode;
                // the two must stay paired.
                sbData.Append(WebUtil.BBUrlEncode(data[tag]));
                sbData.Append(@"</" + tag + ">");
            }
            sbData.Append(@"</Provision>");
            xmlData = sbData.ToString();

            return xmlData;
        }

        public static Dictionary<string, string> XML2Data(string xmlData)
        {
            Dictionary<string, string> dictData = new Dictionary<string, string>();

            XmlDocument xmlDoc = new XmlDocument();
            // With no resolver, external resources named in the document are not fetched while it
            // loads.
            xmlDoc.XmlResolver = null;
            xmlDoc.LoadXml(xmlData);

            // The root element must be named Provision; otherwise the list is empty, [0] gives
            // null and reading ChildNodes throws NullReferenceException.
            XmlNodeList xmlNodeProvision = xmlDoc.SelectNodes("Provision");
            XmlNode xmlNode = xmlNodeProvision[0];

            XmlNodeList xmlNodeChildrens = xmlNode.ChildNodes;
            foreach (XmlNode childrenNode in xmlNodeChildrens)
            {
                // A repeated element name overwrites the earlier entry, so the last occurrence
                // wins.
                dictData[childrenNode.Name] = WebUtil.BBUrlDecode(childrenNode.InnerText);
            }

            return dictData;
        }

        #region Student Behavour Alert
        public static string GetServiceStatus(string serviceName)
        {
            ServiceController service = new ServiceController(serviceName);
            try
            {
                // Status is read inside the try, so any failure, such as an unknown service name,
                // comes back as "CANT-DETECT" instead of an exception.
                switch (service.Status)
                {
                    case ServiceControllerStatus.Running:
                        return "RUNNING";

                    case ServiceControllerStatus.Stopped:
                        return "STOPPED";

                    case ServiceControllerStatus.Paused:
                        return "PAUSED";

                    case ServiceControllerStatus.StopPending:
                        return "STOPPING";

                    case ServiceControllerStatus.StartPending:
                        return "STARTING";

                    // This default covers the remaining states, such as ContinuePending and
                    // PausePending.
                    default:
                        return "STATUS-CHANGING";
                }
            }
            catch
            {
                return "CANT-DETECT";
            }
            finally
            {
                // The finally block disposes the controller on every return path, including the
                // catch.
                service.Dispose();
            }
        }
        
        public static void StartService(string serviceName)
        {
            using (ServiceController service = new ServiceController(serviceName))
            {
                // GetServiceStatus opens its own controller; only its text result is used,
                // lower-cased and compared with "stopped".
                string status = GetServiceStatus(serviceName);

                if (status.ToLower() == "stopped")
                {
                    // Only a STOPPED service is started, so paused, pending or undetectable
                    // services are left alone; Start returns without waiting for the service to
                    // run.
                    service.Start();
                }
            }
        }

        public static void StopService(string serviceName)
        {
            using (ServiceController service = new ServiceController(serviceName))
            {
                string status = GetServiceStatus(serviceName);

                // Any other status, including "CANT-DETECT", goes on to the CanStop check before
                // Stop is called.
                if (status.ToLower() != "stopped" && service.CanStop)
                {
                    service.Stop();
                }
            }
        }
        #endregion

        #region Common Methods
        public static string EscapeChars(string input)
        {
            // "&" is replaced first so the ampersands in "&lt;" and "&gt;" are not escaped again;
            // quotes are left unchanged.
            return input.Replace("&", "&amp;").Replace("<", "&lt;").Replace(">", "&gt;");
        }

        public static string GetErrorMessage(int errorCode, string errorMessage, string language)
        {
            ErrorManager errorMan = new ErrorManager();
            string localErrorMessage = errorMan.GetErrorMessage(errorCode, language);

            // The localized text from ErrorManager wins whenever it is non-empty; otherwise the
            // caller's message is returned unchanged.
            if (string.IsNullOrEmpty(localErrorMessage) == false)
            {
                errorMessage = localErrorMessage;
            }

            return errorMessage;
        }

        #endregion

        public static void ExitSession(StudioDbContext dbContext, int userID, Session session)
        {
            Attendee attendee = dbContext.Attendees.FirstOrDefault(s => s.User.UserID == userID && s.Session.SessionID == session.SessionID && s.Session.SessionID == session.SessionID);
            if (attendee == null)
            {
                // Error code 13001 marks a user with no attendee row in this session.
                throw new StudioException(13001, "Cannot find attendee with specified userID and sessionID");
            }

            attendee.Status = AttendeeStatus.Out;
            attendee.LastConnected = DateTime.UtcNow;
            // Both the attendee and the session receive a new LastConnected time, and the single
            // SaveChanges writes them together with the Out status.
            session.LastConnected = DateTime.UtcNow;

            dbContext.SaveChanges();
        }

        public static bool IsTechnician(User user)
        {
            // The role name must match "Technician" exactly as stored.
            return user.UserRoles.FirstOrDefault(u => u.Role.RoleName == "Technician") != null;
        }

        public static bool IsStudioServiceAccount(User user)
        {
            // The answer is the same as IsTechnician, so changing the technician rule changes this
            // one too.
            return IsTechnician(user);
        }

        /// <summary>
        /// Determines whether the specified session is an attendee or creator.
        /// </summary>
        /// <param name="dbContext">The db context.</param>
        /// <param name="pSession">The p session.</param>
        /// <param name="userID">The user ID.</param>
        /// <returns>
        ///   <c>true</c> if the specified session is an attendee or creator; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsAttendeeOrCreator(StudioDbContext dbContext, Session pSession, int userID)
        {
            // Membership needs an attendee row; the creator test below compares only the session's
            // UserID and needs no row.
            bool isFileAttendee = dbContext.Attendees.Any(a => a.User.UserID == userID && a.Session.SessionID == pSession.SessionID);
            bool isSessionCreator = pSession.UserID == userID;

            if (isFileAttendee ||
                isSessionCreator)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks a value read back from its row just before it is overwritten: a missing value means
        /// the row was changed underneath the caller.
        /// </summary>
        public static void DatabaseValueValidator(string value)
        {
            // Only null counts as changed; an empty string passes.
            if (value == null)
            {
                throw new System.Data.DBConcurrencyException("The stored value was changed by another user.");
            }
        }

        public static int AppendChatHistory(StudioDbContext dbContext, int userID, Session session, string chatText, int documentID, string pagePosition, int type, int[] markupIDs, string threeDPosition)
        {
            string userName = string.Empty;

            Attendee attendee = dbContext.Attendees.FirstOrDefault(a => a.User.UserID == userID && a.Session.SessionID == session.SessionID);
            if (attendee != null)
            {
                // Users with no attendee row, such as an admin or the creator, are saved with an
                // empty UserName.
                userName = attendee.Name;
            }

            // With no markups, string.Join gives "", which String2ByteArray turns into null, so
            // MarkupIDs is stored as null; {4, 7} is stored as the ASCII bytes of "4,7".
            markupIDs = markupIDs ?? new int[0];

            // A StudioAdmin skips the attendee-or-creator check; anyone else who fails it gets -1
            // and nothing is saved.
            bool userIsStudioAdmin = dbContext.UserRoles.FirstOrDefault(ur => ur.User.UserID == userID && ur.Role.RoleName == "StudioAdmin") != null;
            if (userIsStudioAdmin == false)
            {
                if (IsAttendeeOrCreator(dbContext, session, userID) == false)
                {
                    return -1; //do not save the chat from any poser
                }
            }

            var historyDb = new HistoryChat
            {
                UserID = userID,
                Session = session,
                UserName = userName,
                ChatText = chatText,
                DocumentID = documentID,
                PagePosition = pagePosition,
                Type = type,
                MarkupIDs = StudioUtilities.String2ByteArray(string.Join(",", markupIDs)),
                ThreeDPosition = threeDPosition
            };

            var iIconType = IconType.GenericComment;
            // The icon type is only set when markup IDs are present; a chat with none keeps
            // HistoryChat's own default.
            if (markupIDs.Count() != 0)
            {
                try
                {
                    iIconType = MarkupParseUtilities.ExtractIconType(dbContext, markupIDs);

                    historyDb.IconType = iIconType;
                }
                catch (CantParseMarkupException ex)
                {
                    m_log.Error("Couldn't parse the Markup to retrieve the Icon type!", ex);
                    // A parse failure is logged and the chat is still saved, falling back to
                    // GenericComment.
                    historyDb.IconType = IconType.GenericComment; //For whatever reason? we cant change the markup types?
                }
            }

            dbContext.HistoryChats.Add(historyDb);
            dbContext.SaveChanges();
            // HistoryID is read after SaveChanges has written the row.
            return historyDb.HistoryID;
        }

        public static string CreateStudioErrorXml(int errorCode)
        {
            StringBuilder errorXml = new StringBuilder();
            errorXml.Append("<Response><StudioError><ErrorCode>");
            // Code 13001 produces
            // "<Response><StudioError><ErrorCode>13001</ErrorCode></StudioError></Response>".
            errorXml.Append(errorCode);
            errorXml.Append("</ErrorCode></StudioError></Response>");

            return errorXml.ToString();
        }

        public static bool IsEmailAddressValid(string address)
        {
            bool valid = Regex.IsMatch(address, @"^(?("")("".+?""@)|(([0-9a-z]((\.(?!\.))|[-!#\$%&'\*\+/=\?\^`\{\}\|~\w])*)(?<=[0-9a-z])@))" + @"(?(\[)(\[(\d{1,3}\.){3}\d{1,3}\])|(([0-9a-z][-\w]*[0-9a-z]*\.)+[a-z0-9][\-a-z0-9]{0,22}[a-z0-9]))$", RegexOptions.IgnoreCase);
            return valid;
        }
    }
}
