using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{


    [Authorize]
    [RoutePrefix("sessions")]
    public class HistoryController : AStudioApiController
    {

        /// <summary>
        /// Get chat history for a session
        /// </summary>
        /// <param name="fromID">starting chat ID to retrieve</param>
        /// <param name="count">page size</param>
        /// <param name="desc">If true returned records are ordered in descending order.  Otherwise they are ordered by ascending order by ChatID</param>
        /// <param name="sessionID">Public session ID</param>
        [Route("{sessionID}/history")]
        [HttpGet]
        public IEnumerable<Model.ChatDto> Get(string sessionID, int? fromID=null, int? count=null, bool? desc=null)
        {
            // All paging options pass through unchanged as nulls when they are omitted; the
            // defaults for the start ID, page size and order are left to the operation.
            var request = new GetSessionChatHistoryRequest { SessionID = sessionID,fromID=fromID,count=count,desc=desc};
            var response = this.Execute<StudioOperationGetSessionChatHistory, GetSessionChatHistoryRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            // A response of an unexpected type yields an empty history rather than an error.
            if (response != null)
            {

                // Deferred query: a null Chats collection would throw during serialization, not
                // here.
                var chats = from s in response.Value.Chats
                            select dtoConverter.Convert<Model.ChatDto>(s);

                return chats;
            }
            else
                return new List<Model.ChatDto>();
        }


        /// <summary>
        /// Post a chat to a session
        /// </summary>
        /// <param name="sessionID">public session ID</param>
        /// <param name="value"></param>
        /// <returns></returns>
        [Route("{sessionID}/history")]
        [HttpPost]
        public ChatCreateResponseDto Post(string sessionID, [FromBody] ChatCreateDto value)
        {            
            var request = dtoConverter.Convert<ChatWebRequest>(value);            
            // The route session ID is set after conversion, so it always overrides any session ID
            // carried in the body.
            request.PublicSessionID = sessionID;

            var response = this.Execute<StudioOperationChatWeb, ChatWebRequest>(request) as BasicStudioResponse<ChatResponse>;

            if (response != null)
            {
                var chatResponse = response.Value;

                var chatresult = dtoConverter.Convert<ChatCreateResponseDto>(chatResponse);

                return chatresult;
            }

            // A response of the wrong type returns null, which Web API sends as a success status
            // with an empty body.
            return null;


     }



    }
}
