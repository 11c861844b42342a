/*
 * Extends the common job result with one XML string, XmlContent, which stays null until set.
 */
using System.Web.Script.Serialization;
using Mirilix.Q.API.DataModel.Operations.Base;

namespace Mirilix.Q.API.DataModel.Operations.Results
{
    public class CopyMarkupResult : JobResult
    {
        private string _xmlContent;
        public string XmlContent
        {
            get { return _xmlContent; }
            set { _xmlContent = value; }
        }
    }
}
