/*
 * Extends the common job result with a list of GetMarkupResult entries; the constructor creates an
 * empty list so callers can add to it without a null check.
 */
using System.Collections.Generic;
using System.Web.Script.Serialization;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    public class GetMarkupListExResult  : JobResult
    {
        private List<GetMarkupResult> _getMarkupResults;
        public List<GetMarkupResult> GetMarkupResults
        {
            get { return _getMarkupResults; }
            set { _getMarkupResults = value; }
        }

        public GetMarkupListExResult()
        {
           GetMarkupResults = new List<GetMarkupResult>();
        }
    }
}
