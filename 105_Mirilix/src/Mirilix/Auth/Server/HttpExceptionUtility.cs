/*
 * Turns integer result codes from operations into Web API HTTP failures. Zero passes; the listed
 * codes become 400 or 404 responses whose reason phrase is built from the code and its looked-up
 * text; any other nonzero code becomes a bare 500. The two formatting methods build that text, and
 * both overloads of the check run through the same path, with logging optional.
 */
using Mirilix.Core.Utilities.Collaboration;
using log4net;
using System.Net;
using System.Net.Http;
using System.Web.Http;


namespace Mirilix.Auth.Server
{
    public static class HttpExceptionUtility
    {
        public static string GetReasonPhraseFor(int errorCode)
        {
            return string.Format("HttpError: {0}", GetMessageFor(errorCode));
        }

        /// <summary>
        /// Produces "(code) text". For example, 12001 gives "(12001) " followed by whatever
        /// CErrorCodes.Lookup returns for 12001, and GetReasonPhraseFor wraps the same string as
        /// "HttpError: (12001) ...".
        /// </summary>
        public static string GetMessageFor(int errorCode)
        {
            return string.Format("({0}) {1}", errorCode, CErrorCodes.Lookup(errorCode));
        }

        public static void EnsureSuccessErrorCode(int errorCode)
        {
            // Passing null makes the overload below skip logging.
            EnsureSuccessErrorCode(errorCode, null);
        }

        // Adapted from https://msdn.microsoft.com/en-us/library/gg592973.aspx
        public static void EnsureSuccessErrorCode(int errorCode, ILog log)
        {
            // Zero is the only success value. Every nonzero code ends in a thrown
            // HttpResponseException, so callers continue past this call only on success.
            if (errorCode == 0)
                return;

            string reasonPhrase = GetMessageFor(errorCode);

            // Logging happens before the throw, so the failure is recorded whichever status is
            // chosen below.
            if (log != null)
            {
                log.ErrorFormat("Operation failed:  reason {0}", reasonPhrase);
            }

            switch (errorCode)
            {
                // 400 BadRequest cases
                case 10:
                case 30:
                case 3001:
                case 3002:
                case 11000:
                case 11002:
                case 11004:
                case 11005:
                case 11006:
                case 11007:
                case 11008:
                case 11009:
                case 11010:
                case 11011:
                case 12000:
                case 12002:
                case 12003:
                case 12004:
                case 12006:
                case 12007:
                case 12008:
                case 12009:
                case 12010:
                case 12011:
                case 12012:
                case 12013:
                case 12014:
                case 12015:
                case 13000:
                case 14000:
                case 14002:
                case 15002:
                case 15003:
                case 15004:
                case 16000:
                case 16002:
                case 16003:
                case 16004:
                case 19002:
                case 20000:
                case 21001:
                case 22001:
                case 22003:
                case 22004:
                case 22005:
                case 22006:
                case 30000:
                case 30001:
                case 30002:
                case 99994:
                case 99995:
                case 99996:
                case 99999:
                    {
                        // The reason phrase travels in the HTTP status line. For example, code
                        // 3001 yields a 400 whose ReasonPhrase is "(3001) " plus the looked-up
                        // text.
                        HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.BadRequest) { ReasonPhrase = reasonPhrase };
                        throw new HttpResponseException(response);
                    }

                // 404 NotFound cases
                case 11003:
                case 12001:
                case 13001:
                case 14001:
                case 15001:
                case 16001:
                case 17000:
                case 18000:
                case 19001:
                case 21000:
                case 22000:
                case 22002:
                    {
                        HttpResponseMessage response = new HttpResponseMessage(HttpStatusCode.NotFound) { ReasonPhrase = reasonPhrase };
                        throw new HttpResponseException(response);
                    }

                // Unlisted nonzero codes, negatives included, get a 500 with no custom reason
                // phrase. The text then appears only in the log, and only when a log was passed.
                default:
                    {
                        throw new HttpResponseException(HttpStatusCode.InternalServerError);
                    }
            }
        }
    }
}
