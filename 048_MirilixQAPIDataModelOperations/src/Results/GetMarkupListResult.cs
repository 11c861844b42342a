/*
 * Extends the common job result with a list of markup id strings, started empty so that no ids
 * reads as an empty list rather than null.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    public class GetMarkupListResult : JobResult
    {
        private List<string> _markupIds;
        public List<string> MarkupIds
        {
            get { return _markupIds; }
            set { _markupIds = value  ; }
        }

        public GetMarkupListResult()
        {
            MarkupIds = new List<string>();
        }
    }
}
