/*
 * Results of uploading a batch of markups: one item per markup, pairing its new ID and sort key
 * with the names and IDs of its uploaded resources.
 */
using System.Collections.Generic;

namespace Mirilix.Studio.API.Model.SessionMarkups
{
    public class SessionUploadBatchMarkupItemResponseDto
    {
        public SessionUploadMarkupResponseDto Markup { get; set; }
        public List<SessionUploadMarkupResourceResponseDto> Resources { get; set; }
    }

    public class SessionUploadBatchMarkupResponseDto
    {
        public SessionUploadBatchMarkupResponseDto()
        {
            // Starts empty, so callers can add results without a null check.
            Responses = new List<SessionUploadBatchMarkupItemResponseDto>();
        }

        public List<SessionUploadBatchMarkupItemResponseDto> Responses { get; set; }
    }

    public class SessionUploadMarkupResourceResponseDto
    {
        public string Name { get; set; }
        public int MarkupResourceID { get; set; }
    }

    public class SessionUploadMarkupResponseDto
    {
        public int MarkupID { get; set; }
        public double SortKey { get; set; }
    }
}
