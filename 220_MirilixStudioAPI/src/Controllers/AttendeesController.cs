using System.Collections.Generic;
using System.Linq;
using Mirilix.Core.Utilities.Collaboration;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    using System.Web.Http;

    /// <summary>
    /// Set of API endpoint for working with session attendees
    /// </summary>
    [RoutePrefix("sessions")]
    [Authorize]
    public class AttendeesController : AStudioApiController
    {

        /// <summary>
        /// Return attendee information for a session
        /// </summary>
        /// <param name="sessionID">public session ID</param>
        [Route("{sessionID}/attendees")]
        [HttpGet]
        public IEnumerable<Model.SessionAttendeeDto> Get(string sessionID)
        {
            var request = new GetSessionAttendeesRequest
            {

                SessionID = sessionID
            };


            var response = this.Execute<StudioOperationGetSessionAttendees, GetSessionAttendeesRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {

                // A null response yields an empty list, but a non-null response with null
                // SessionAttendees would still throw once the deferred query is enumerated.
                var attendees = from s in response.Value.SessionAttendees
                                select dtoConverter.Convert<Model.SessionAttendeeDto>(s);

                return attendees;
            }
            else
                return new List<Model.SessionAttendeeDto>();
        }


        /// <summary>
        /// Set the status message for a session attendee using the email address of the attendee
        /// </summary>
        /// <param name="sessionID">public session ID</param>
        /// <param name="email">email address of the 'session attendee'</param>
        /// <param name="value"></param>
        [Route("{sessionID}/attendees/{email}/status")]
        [HttpPut]
        public IHttpActionResult Put(string sessionID, string email, Model.SessionAttendeeStatusUpdateDto value)
        {

            // The email segment is ignored, so this behaves exactly like the route without an
            // email: the status message goes to the current attendee.
            return SetAttendeeStatus(sessionID, value);


        }


        /// <summary>
        /// Set the status message for the current session attendee
        /// </summary>
        /// <param name="sessionID">public session ID</param>
        /// <param name="value"></param>
        [Route("{sessionID}/attendees/status")]
        [HttpPut]
        public IHttpActionResult Put(string sessionID, Model.SessionAttendeeStatusUpdateDto value)
        {
            return SetAttendeeStatus(sessionID, value);
        }

        /// <summary>
        /// Update the session attendee access
        /// </summary>
        /// <param name="sessionID">public session ID</param>
        /// <param name="email">If the session attendee is not a Studio user this is the email of the attendee</param>
        /// <param name="value"></param>
        [Route("{sessionID}/attendees/{email}")]
        [HttpPut]
        public IHttpActionResult Put(string sessionID, string email, Model.SessionAttendeeUpdateDto value)
        {

            // The email segment is decoded with RestStringDecode before use, unlike the status
            // route above, which never reads it.
            return UpdateAttendeeAccess(sessionID, RestStringEncoding.RestStringDecode(email), value);
        }

        private IHttpActionResult SetAttendeeStatus(string sessionID, SessionAttendeeStatusUpdateDto value)
        {
            var request = new SetAttendeeStatusMessageWebRequest
            {
                PublicSessionID = sessionID,
                AttendeeStatusMessage = value.StatusMessage
            };

            Execute<StudioOperationSetAttendeeStatusMessageWeb, SetAttendeeStatusMessageWebRequest>(request);


            return Ok();
        }

        private IHttpActionResult UpdateAttendeeAccess(string sessionID, string id, SessionAttendeeUpdateDto value)
        {
            // value.AttendeeAccess is nullable, so a body without AttendeeAccess is rejected
            // before .Value is read.
            if (!value.AttendeeAccess.HasValue)
                return BadRequest("AttendeeAccess is required");

            var attendeeAccess = (RestrictedUserStatus)value.AttendeeAccess.Value;

            int attendeeID;

            string email = null;

            if (int.TryParse(id, out attendeeID) == false)
            {
                email = id;
            }

            var request = new UpdateAttendeeAccessWebRequest
            {
                PublicSessionID = sessionID,
                AttendeeEmail = email,
                AttendeeUserID = attendeeID,
                AttendeeAccess = attendeeAccess
            };

            Execute<StudioOperationUpdateAttendeeAccessWeb, UpdateAttendeeAccessWebRequest>(request);


            // Ok is returned without checking the outcome of Execute.
            return Ok();
        }

    }
}
