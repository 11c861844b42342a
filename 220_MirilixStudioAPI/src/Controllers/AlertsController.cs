using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;

namespace Mirilix.Studio.API.Controllers
{
    /// <summary>
    /// accessed via /alerts
    /// </summary>
    [RoutePrefix("alerts")]
    [Authorize]
    public class AlertsController : AStudioApiController
    {
        /// <summary>
        /// Gets the alerts for the current user
        /// </summary>
        /// <returns>alert dtos</returns>
        [Route("")]
        [HttpGet]
        public IEnumerable<AlertDto> Get()
        {
            var request = new GetAlertsRequest();
            // If the response is not this exact type, response is null and the next line throws.
            var response = this.Execute<StudioOperationGetAlerts, GetAlertsRequest>(request) as BasicStudioResponse<List<AlertResponse>>;
            // Deferred: conversion runs while the result is serialized, after this method returns.
            var alerts = response.Value.Select(a => this.dtoConverter.Convert<AlertDto>(a));
            return alerts;
        }

        /// <summary>
        /// Sends a new alert
        /// </summary>
        /// <param name="value">new alert parameters</param>
        /// <returns>action result</returns>
        [Route("")]
        [HttpPost]
        public IHttpActionResult Post([FromBody]AlertCreateDto value)
        {
            if (!this.ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            var request = this.dtoConverter.Convert<SendAlertRequest>(value);
            this.Execute<StudioOperationSendAlert, SendAlertRequest>(request);

            return this.Ok();
        }

        /// <summary>
        /// Updates an alert
        /// </summary>
        /// <remarks>
        /// id should be the id of an alert subject
        /// </remarks>
        /// <param name="id">alert id</param>
        /// <param name="value">operation to perform</param>
        /// <returns>http action result</returns>
        [Route("{id}")]
        [HttpPut]
        public IHttpActionResult Put(int id, [FromBody] AlertUpdateDto value)
        {
            if (!this.ModelState.IsValid)
            {
                return BadRequest(ModelState);
            }

            // read
            if (value.Read.GetValueOrDefault(default(bool)) && value.Read != null)
            {
                // Read is true here.
                return MarkAlertRead(id);
            }
            // unread
            else if ((!value.Read.GetValueOrDefault(default(bool))) && value.Read != null)
            {
                return MarkAlertUnread(id);
            }
            // dismiss
            else if (value.Dismissed.GetValueOrDefault(default(bool)) && value.Dismissed != null)
            {
                return DismissAlert(id);
            }
            // update alert subjects
            else if (value.Subjects != null)
            {
                return UpdateAlertSubjects(id, value);
            }

            // No recognised operation in the body.
            return this.BadRequest();
        }

        /// <summary>
        /// Marks an alert as read
        /// </summary>
        /// <param name="id">alert id</param>
        /// <returns>action result</returns>
        private IHttpActionResult MarkAlertRead(int id)
        {
            // Single id wrapped in a list because the operation accepts a batch.
            var request = new MarkAlertReadRequest { AlertIDs = new List<int> { id } };
            this.Execute<StudioOperationMarkAlertRead, MarkAlertReadRequest>(request);
            return this.Ok();
        }

        /// <summary>
        /// Marks an alert as unread
        /// </summary>
        /// <param name="id">alert id</param>
        /// <returns>action result</returns>
        private IHttpActionResult MarkAlertUnread(int id)
        {
            var request = new MarkAlertUnreadRequest { AlertIDs = new List<int> { id } };
            this.Execute<StudioOperationMarkAlertUnread, MarkAlertUnreadRequest>(request);
            return this.Ok();
        }

        /// <summary>
        /// Dismiss alert
        /// </summary>
        /// <param name="id">alert id</param>
        /// <returns>action result</returns>
        private IHttpActionResult DismissAlert(int id)
        {
            var request = new DismissAlertRequest { AlertIDs = new List<int> { id } };
            this.Execute<StudioOperationDismissAlert, DismissAlertRequest>(request);
            return this.Ok();
        }

        /// <summary>
        /// Update alert subjects
        /// </summary>
        /// <param name="id">alert id</param>
        /// <param name="value">update values</param>
        /// <returns>action result</returns>
        private IHttpActionResult UpdateAlertSubjects(int id, AlertUpdateDto value)
        {
            // Here id is used as the alert id, while the Put remarks call it an alert subject id.
            var request = new UpdateAlertSubjectRequest
            {
                AlertID = id,
                Subjects = value.Subjects.Select(a => this.dtoConverter.Convert<AlertSubjectUpdateData>(a)).ToList()
            };
            this.Execute<StudioOperationUpdateAlertSubject, UpdateAlertSubjectRequest>(request);
            return this.Ok();
        }
    }
}
