/*
 * Forwards the 2D view state of one session member's 3D view to every other member of the same
 * session. The request fields are read with defaults and packed, together with the sender's user
 * id, into one dictionary. That dictionary is sent as "update_vw3d_2d" to each remaining user's
 * parsed endpoint. Exceptions become an unexpected-error code, and the finally block always logs
 * the outcome.
 */
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.Collaboration;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.CacheModel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace Mirilix.Studio
{
    public class NotifyView3DUpdate2DHandler : AStudioServiceOperation
    {
        public NotifyView3DUpdate2DHandler(IServer server, EndPoint pEndPoint, Dictionary<string, string> pData) : base(server, pEndPoint, pData) { }

        protected override void ExecuteInternal()
        {
            StudioErrorCode studioErrorCode = StudioErrorCode.ENoErrors;
            string strError = null;
            string[] requestLogParams = null;
            try
            {
                ServerUser user;
                ServerSession session;
                // On a failed validation the early return still reaches finally, which logs the
                // validation's code and error text.
                if (!ValidateUserAndSession(EndPoint, Data, null, out user, out session, out studioErrorCode, out strError)) { return; }

                string sSourceFile;
                int nDocumentId;
                int nPageOffset;
                int nPageIndex;
                int nPageRotation;
                int nFlattenRevision;
                string sBookmarks;
                string sPageState;
                string sPdfmarks;
                bool bIncludeComments;

                // Missing string keys become empty strings, missing integers become -1 and a
                // missing flag becomes false. Receivers therefore always get every key, for
                // example "po" = "-1" when no page offset was sent.
                sSourceFile = CCommands.GetString(Data, "sf", string.Empty);
                nDocumentId = CCommands.GetInt(Data, "did", -1);
                nPageOffset = CCommands.GetInt(Data, "po", -1);
                nPageIndex = CCommands.GetInt(Data, "pi", -1);
                nPageRotation = CCommands.GetInt(Data, "pr", -1);
                nFlattenRevision = CCommands.GetInt(Data, "fr", -1);
                sBookmarks = CCommands.GetString(Data, "bks", string.Empty);
                sPageState = CCommands.GetString(Data, "ps", string.Empty);
                sPdfmarks = CCommands.GetString(Data, "pms", string.Empty);
                bIncludeComments = CCommands.GetBool(Data, "ic", false);

                List<ServerUser> serverUserList = session.Users.ToList( );
                // Entries are removed by UserID rather than by reference, so every entry with the
                // caller's id is dropped, including any second entry with the same id.
                serverUserList.RemoveAll((ServerUser p) => { return p.UserID == user.UserID; });

                // The dictionary is built once and shared by every send. The flag is written with
                // bool.ToString, so it travels as "True" or "False".
                Dictionary<string, string> eventData = new Dictionary<string, string>    {
                        { "uid",    user.UserID.ToString( )     },
                        { "sf",     sSourceFile                 },
                        { "did",    nDocumentId.ToString( )     },
                        { "po",     nPageOffset.ToString( )     },
                        { "pi",     nPageIndex.ToString( )      },
                        { "pr",     nPageRotation.ToString( )   },
                        { "fr",     nFlattenRevision.ToString( )},
                        { "bks",    sBookmarks                  },
                        { "ps",     sPageState                  },
                        { "pms",    sPdfmarks                   },
                        { "ic",     bIncludeComments.ToString() }
                    };
                // When the caller is the only member, the list is empty and nothing is sent.
                serverUserList.ForEach(delegate (ServerUser p)
                {
                    EndPoint ep = Encoder.ParseEndPoint(p.EndPoint);
                    Server.Send(ep, "update_vw3d_2d", eventData);
                });
            }
            catch (Exception ex)
            {
                strError = string.Format(this.strUnexpectedError, ex);
                studioErrorCode = StudioErrorCode.EUnexpectedError;
            }
            finally
            {
                this.Log(THandlerName.notify_vw3d_2d, (int)studioErrorCode, strError, requestLogParams);
            }
        }
    }
}
