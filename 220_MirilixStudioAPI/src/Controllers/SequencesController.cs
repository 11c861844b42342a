/*
 * Exposes a document's sequences over HTTP: it lists them, uploads new or replacement sequence
 * XML, and deletes one. Each action builds a request object from route and body values and passes
 * it to the inherited Execute with a matching operation type. Results are cast with as, so a
 * result of any other type is treated the same as no result. Results become DTOs through the
 * inherited dtoConverter, and POST and PUT share the same upload operation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Web.Http;
using Mirilix.Studio.API.Model;
using Mirilix.Studio.Data;
using Mirilix.Studio.Data.ResponseObjects;

namespace Mirilix.Studio.API.Controllers
{
    [RoutePrefix("documents")]
    [System.Web.Http.Authorize]
    public class SequencesController : AStudioApiController
    {
        [Route("{documentID}/sequences")]
        [HttpGet]
        public IEnumerable<SequenceDto> Get(int documentID, string format = "byteArray")
        {
            var request = new GetDocumentSequencesRequest
            {
                DocumentID = documentID
            };

            // The as cast yields null instead of throwing when the result is not a
            // BasicStudioResponse of MirilixCollaborationResponse, and that sends control to the
            // empty list below.
            var response = Execute<StudioOperationGetDocumentSequences, GetDocumentSequencesRequest>(request) as BasicStudioResponse<MirilixCollaborationResponse>;

            if (response != null)
            {
                var data = response.Value.Sequences;

                // Select is deferred, so each sequence is converted only when the caller or the
                // serializer enumerates the returned sequence.
                var collection = data.Select(s => dtoConverter.Convert<SequenceDto>(s));

                return collection;
            }

            return new List<SequenceDto>();
        }

        [HttpPost]
        [Route("{documentID}/sequences")]
        public SequenceCreateResponseDto Post(int documentID, [FromBody]SequenceCreateDto value)
        {
            // A SequenceID of -1 is the only thing that separates this request from the one Put
            // builds; both run the same upload operation.
            var request = new UploadSequenceRequest
            {
                DocumentID = documentID,
                Xml = value.Xml,
                SequenceID = -1
            };

            var response = Execute<StudioOperationUploadSequence, UploadSequenceRequest>(request) as BasicStudioResponse<Int32>;

            if (response != null)
            {
                var data = response.Value;

                return new SequenceCreateResponseDto
                {
                    SequenceID = data
                };
            }

            // A missing or differently typed result gives a null body, not an error.
            return null;
        }

        [Route("{documentID}/sequences/{sequenceID}")]
        [HttpPut]
        public SequenceCreateResponseDto Put(int documentID, int sequenceID, [FromBody] SequenceCreateDto value)
        {
            var request = new UploadSequenceRequest
            {
                DocumentID = documentID,
                Xml = value.Xml,
                SequenceID = sequenceID
            };

            var response = Execute<StudioOperationUploadSequence, UploadSequenceRequest>(request) as BasicStudioResponse<Int32>;

            if (response != null)
            {
                var data = response.Value;

                return new SequenceCreateResponseDto
                {
                    SequenceID = data
                };
            }

            return null;
        }

        [HttpDelete]
        [Route("{documentID}/sequences/{id}")]
        public IHttpActionResult Delete(int documentID, int id)
        {
            var request = new DeleteSequenceRequest
            {
                SequenceID = id
            };

            // The value Execute returns is discarded, so this action answers Ok whenever Execute
            // returns without throwing.
            Execute<StudioOperationDeleteSequence, DeleteSequenceRequest>(request);

            return Ok();
        }
    }
}
