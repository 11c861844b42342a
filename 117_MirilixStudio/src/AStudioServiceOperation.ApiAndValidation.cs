using System.Collections.Generic;
using System.Net;
using Mirilix.Studio.Data.CacheModel;

namespace Mirilix.Studio
{
    public abstract partial class AStudioServiceOperation
    {
        /// <summary>
        /// Events the Web API event handlers send to the attendees, and the names they log under.
        /// </summary>
        protected static class API
        {
            public const string GOTOUSER = "GOTOUSER";
            public const string FOLLOWME = "FOLLOWME";
            public const string USERJOINEDSESSION = "USERJOINEDSESSION";
            public const string USERFOLLOWING = "USERFOLLOWING";
            public const string RAISEHAND = "RAISEHAND";
            public const string USERPOSITION = "USERPOSITION";
            public const string JOINSESSION = "JOINSESSION";
            public const string NOTIFYMARKUP = "NOTIFYMARKUP";
            public const string SESSIONEXPIRED = "SESSIONEXPIRED";
            public const string KILLSESSION = "KILLSESSION";
        }

        protected bool ValidateUdpUserAndSession( Dictionary<string, string> pData, out ServerUser pUser, out ServerSession pSession, out StudioErrorCode pErrorCode, out string pErrorMessage )
        {
            int errorCode;
            bool valid = ValidateUdpUserAndSession( pData, out pUser, out pSession, out errorCode, out pErrorMessage );
            pErrorCode = (StudioErrorCode)errorCode;
            return valid;
        }

        protected bool ValidateUserAndSession( EndPoint pEndPoint, Dictionary<string, string> pData, string pCommandResponse, out ServerUser pUser, out ServerSession pSession, out StudioErrorCode pErrorCode, out string pErrorMessage )
        {
            int errorCode;
            bool valid = ValidateUserAndSession( pEndPoint, pData, pCommandResponse, out pUser, out pSession, out errorCode, out pErrorMessage );
            pErrorCode = (StudioErrorCode)errorCode;
            return valid;
        }
    }
}
